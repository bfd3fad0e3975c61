/*
 * Pairs a CancelEventArgs with a Skip flag; the wrapping constructor defaults Skip to true, while
 * the parameterless one leaves it false.
 */
using System.ComponentModel;

namespace MotorControl.Core.Models
{
    public class CloseEventArgs
    {
        public bool Skip { get; set; }
        public CancelEventArgs Args { get; set; }

        public CloseEventArgs(CancelEventArgs e, bool skip = true)
        {
            Args = e;
            Skip = skip;
        }

        public CloseEventArgs() { }
    }
}
