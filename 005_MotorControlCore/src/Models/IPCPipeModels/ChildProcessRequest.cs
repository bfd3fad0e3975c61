/*
 * Message model for a child process: Type gives its kind, and every other member is nullable, so a
 * message can leave any of them unset.
 */
using MotorControl.Core.Enums;

namespace MotorControl.Core.Models.IPCPipeModels
{
    public class ChildProcessRequest
    {
        public ChildProcessRequestType Type { get; set; }

        public bool? Connected { get; set; }

        public string Message { get; set; }

        public int? Progress { get; set; }

        public ReprogTask? Task { get; set; }

        public bool? Completed { get; set; }
    }
}
