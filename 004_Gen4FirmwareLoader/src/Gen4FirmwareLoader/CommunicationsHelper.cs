/*
 * Turns configuration text for serial parity and stop bits into the System.IO.Ports enum values
 * used to set up an RTU link. Parity accepts only an exact lower-case or capitalized name and
 * throws on anything else. Stop bits are matched case-insensitively and fall back to one.
 */
using System;
using System.IO.Ports;   // System.IO.Ports

namespace Gen4FirmwareLoader
{
    class CommunicationsHelper
    { 
        // Convert Strings
        // Convert Strings to Serial Port Types
        public static Parity StringToParity(string rtuParity)
        {
            UInt16 returnValue;

            // Find Parity
            switch (rtuParity)
            {
                case "None":
                case "none":
                    // The numbers 0 to 4 follow the order of the Parity enum members None, Odd,
                    // Even, Mark and Space, so the final cast yields the matching named value.
                    returnValue = 0;
                    break;
                case "odd":
                case "Odd":
                    returnValue = 1;
                    break;
                case "even":
                case "Even":
                    returnValue = 2;
                    break;
                case "Mark":
                case "mark":
                    returnValue = 3;
                    break;
                case "Space":
                case "space":
                    returnValue = 4;
                    break;
                default:
                    // Other spellings such as "EVEN" reach this default and throw
                    // ArgumentOutOfRangeException. A null string also lands here, because no case
                    // matches null.
                    throw new System.ArgumentOutOfRangeException();

            }

            // Return Type Parity
            return (Parity)returnValue;
        }
        public static StopBits StringToStopBits(string rtuStopBits)
        {
            UInt16 returnValue;
            // Upper-casing makes "two", "Two" and "TWO" all match. It also throws on a null
            // string, where StringToParity would throw ArgumentOutOfRangeException instead.
            String tmpStopBits = rtuStopBits.ToUpper();

            if ((tmpStopBits == "2") || (tmpStopBits == "TWO"))
            {
                returnValue = (UInt16)StopBits.Two;       // Two Stop Bits
            }
            else
            {
                // Any text other than "2" or "TWO", including "1.5" or a typo, quietly becomes one
                // stop bit.
                returnValue = (UInt16)StopBits.One;       // One Stop Bits
            }

            return (StopBits)returnValue;
        }
    }
}
