/*
 * Parent process message model: a command, an optional IP string, a nullable Protocol and a
 * FilePathes set.
 */
using MotorControl.Core.Enums;

namespace MotorControl.Core.Models.IPCPipeModels
{
    public class ParentProcessRequest
    {
        public ParentProcessRequestCommand Command { get; set; }

        public string Ip { get; set; }

        public Protocol? Protocol { get; set; }

        public FilePathes Files { get; set; }
    }
}
