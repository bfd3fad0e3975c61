/*
 * Helpers for the command-line tool. One prints colour-coded usage text through ConsoleUtilities,
 * and two turn text into System.IO.Ports enums for a serial connection. Parity conversion throws
 * on text it does not know, while stop-bit conversion falls back to one, so an unrecognised
 * stop-bit setting never fails.
 */
using System;
using System.IO.Ports;

namespace Gen4ConfigurationLoader
{
    class Gen4SoftwareTools
    {
        /// <summary>
        /// Headings print in cyan, descriptions in yellow and sample arguments in white. The bare
        /// Console.Write("\n") calls add blank lines between the four sections.
        /// </summary>
        public static void ShowFirmwareLoaderHelp()
        {
            ConsoleUtilities.ConsoleWriteLine("1.) Syntax", ConsoleColor.Cyan);
            ConsoleUtilities.ConsoleWriteLine("       Gen4ConfigurationLoader.exe [ConnectionSwitch] [CommandSwitch] [FactorySettingsFile]", ConsoleColor.Yellow);
            Console.Write("\n");

            ConsoleUtilities.ConsoleWriteLine("2.) Connection Switch", ConsoleColor.Cyan);
            ConsoleUtilities.ConsoleWriteLine("       Required connection type, either (-tcp for Modbus-TCP) or (-rtu for Modbus-RTU)", ConsoleColor.Yellow);
            ConsoleUtilities.ConsoleWriteLine("       a.) -tcp    Connects to target via Modbus-TCP", ConsoleColor.Yellow);
            ConsoleUtilities.ConsoleWriteLine("                   Examples:", ConsoleColor.Yellow);
            ConsoleUtilities.ConsoleWriteLine("                       -tcp", ConsoleColor.White);
            ConsoleUtilities.ConsoleWriteLine("                       -tcp:address=192.168.10.165", ConsoleColor.White);
            ConsoleUtilities.ConsoleWriteLine("                       -tcp:address=192.168.10.165;port=632", ConsoleColor.White);
            ConsoleUtilities.ConsoleWriteLine("       b.) -rtu    Connects to target via Modbus-RTU", ConsoleColor.Yellow);
            ConsoleUtilities.ConsoleWriteLine("                   Examples:", ConsoleColor.Yellow);
            ConsoleUtilities.ConsoleWriteLine("                       -rtu", ConsoleColor.White);
            ConsoleUtilities.ConsoleWriteLine("                       -rtu:comport=COM5;baudrate=38400", ConsoleColor.White);
            ConsoleUtilities.ConsoleWriteLine("                       -rtu:parity=even;slaveaddress=32;stopbits=one", ConsoleColor.White);
            Console.Write("\n");

            ConsoleUtilities.ConsoleWriteLine("3.) Command Switch", ConsoleColor.Cyan);
            ConsoleUtilities.ConsoleWriteLine("       Required command switch, either (-wrt for Write settings to motor) or (-cmp for Compare motor to file)", ConsoleColor.Yellow);
            ConsoleUtilities.ConsoleWriteLine("       a.) -wrt    Writes the factory settings file to the motor", ConsoleColor.Yellow);
            ConsoleUtilities.ConsoleWriteLine("       b.) -cmp    Compares the motor's registers to the factory settings file", ConsoleColor.Yellow);
            Console.Write("\n");

            ConsoleUtilities.ConsoleWriteLine("4.) Factory Settings File", ConsoleColor.Cyan);
            ConsoleUtilities.ConsoleWriteLine("       Required path to a factory settings file that will be loaded to the motor", ConsoleColor.Yellow);
        }

        /// <summary>
        /// Case-sensitive: only the listed spellings match, so "EVEN" or "Space" fall to default
        /// and throw ArgumentOutOfRangeException. The parity values Gen4AppConfigFile stores
        /// ("Even", "Odd", "None") all map here.
        /// </summary>
        public static Parity StringToParity(string rtuParity)
        {
            switch (rtuParity)
            {
                case "None":
                case "none":
                    return Parity.None;
                case "Odd":
                case "odd":
                    return Parity.Odd;
                case "Even":
                case "even":
                    return Parity.Even;
                case "Mark":
                case "mark":
                    return Parity.Mark;
                case "space":
                    return Parity.Space;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Compares case-insensitively after ToUpper: "2", "two" and "Two" give StopBits.Two, while
        /// anything else, including "1.5" or an empty string, gives StopBits.One. A null argument
        /// throws from ToUpper.
        /// </summary>
        public static StopBits StringToStopBits(string rtuStopBits)
        {
            string rtuStopUpper = rtuStopBits.ToUpper();
            if (rtuStopUpper == "2" || rtuStopUpper == "TWO")
            {
                return StopBits.Two;
            }

            //default to one
            return StopBits.One;
        }
    }
}
