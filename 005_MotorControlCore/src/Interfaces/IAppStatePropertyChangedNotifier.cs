/*
 * Gives access to a replaceable ISessionSaver, which saves one ViewField per call.
 */
namespace MotorControl.Core.Interfaces
{
    public interface IAppStatePropertyChangedNotifier
    {
        ISessionSaver SessionSaver { get; set; }
    }
}
