/*
 * Mutable struct pairing a ReprogTask value with a file name string.
 */
using MotorControl.Core.Enums;

namespace MotorControl.Core.Structs
{
    public struct ReprogTaskArgs
    {
        public ReprogTask task;

        public string filename;
    }
}
