using MotorControl.Core.Models;
using System.Threading.Tasks;

namespace MotorControl.Core.Interfaces
{
    /// <summary>
    /// Loads saved fields asynchronously and returns them as one AppState.
    /// </summary>
    public interface ISessionLoader
    {
        Task<AppState> LoadFields();
    }
}
