using MotorControl.Core.Models;

namespace MotorControl.Core.Interfaces
{
    /// <summary>
    /// Saves one ViewField value per call and returns nothing to the caller.
    /// </summary>
    public interface ISessionSaver
    {
        void SaveFieldValue(ViewField field);
    }
}
