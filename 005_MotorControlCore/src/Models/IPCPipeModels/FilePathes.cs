/*
 * Carries three file path strings, one each for Kernel, INV and CIM.
 */
namespace MotorControl.Core.Models.IPCPipeModels
{
    public class FilePathes
    {
        public string Kernel { get; set; }
        public string INV { get; set; }
        public string CIM { get; set; }
    }
}
