using MotorControl.Core.Structs;

namespace MotorControl.Core.Models.IPCPipeModels
{
    /// <summary>
    /// Send type of request from parent to child process
    /// </summary>
    public enum ChildProcessRequestType
    {
        /// <summary>
        /// Kinds of message the helper process sends back: link state, text, progress and
        /// completion.
        /// </summary>
        ConnectionState,
        Message,
        Progress,
        Completed
    };

    /// <summary>
    /// Commands the tool sends to the helper process.
    /// </summary>
    public enum ParentProcessRequestCommand
    {
        Connect,
        Upload,
        Cancel,
        Quit = Cancel
    };
}
