/*
 * Stand-in for the AgileObjects.AgileMapper package: the project imports this namespace and
 * uses nothing from it.
 */
namespace AgileObjects.AgileMapper.Extensions
{
    internal static class Extensions
    {
    }
}
