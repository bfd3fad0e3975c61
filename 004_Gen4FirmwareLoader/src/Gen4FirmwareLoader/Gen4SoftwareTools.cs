/*
 * Prints the command-line usage for the loader. The text describes three arguments in order: a
 * connection switch, a command switch and a firmware file path. Connection switches -tcp and -rtu
 * may carry key=value overrides after a colon, separated by semicolons; the command is -wrt to
 * write firmware or -ver to check the loaded version. Section titles print in cyan, explanations
 * in yellow and literal examples in white.
 */
using System;

namespace Gen4FirmwareLoader
{
    class Gen4SoftwareTools
    {
        public static void ShowFirmwareLoaderHelp()
        {
            ConsoleUtilities.ConsoleWriteLine("1.) Syntax", ConsoleColor.Cyan);
            ConsoleUtilities.ConsoleWriteLine("       Gen4FirmwareLoader.exe [ConnectionSwitch] [CommandSwitch] [FirmwareFile]", ConsoleColor.Yellow);
            // ConsoleWriteLine has already ended the line, so this extra newline leaves a blank
            // line between sections.
            Console.Write("\n");
            ConsoleUtilities.ConsoleWriteLine("2.) Connection Switch", ConsoleColor.Cyan);
            ConsoleUtilities.ConsoleWriteLine("       Required connection type, either (-tcp for Modbus-TCP) or (-rtu for Modbus-RTU)", ConsoleColor.Yellow);
            ConsoleUtilities.ConsoleWriteLine("       a.) -tcp    Connects to target via Modbus-TCP", ConsoleColor.Yellow);
            ConsoleUtilities.ConsoleWriteLine("                   Examples:", ConsoleColor.Yellow);
            ConsoleUtilities.ConsoleWriteLine("                       -tcp", ConsoleColor.White);
            // Examples print in white so they can be copied apart from the yellow explanation
            // text.
            ConsoleUtilities.ConsoleWriteLine("                       -tcp:address=192.168.10.165", ConsoleColor.White);
            ConsoleUtilities.ConsoleWriteLine("                       -tcp:address=192.168.10.165;port=632", ConsoleColor.White);
            ConsoleUtilities.ConsoleWriteLine("       b.) -rtu    Connects to target via Modbus-RTU", ConsoleColor.Yellow);
            ConsoleUtilities.ConsoleWriteLine("                   Examples:", ConsoleColor.Yellow);
            ConsoleUtilities.ConsoleWriteLine("                       -rtu", ConsoleColor.White);
            ConsoleUtilities.ConsoleWriteLine("                       -rtu:comport=5;baudrate=38400", ConsoleColor.White);
            // Shows that RTU overrides can be combined in one argument by separating key=value
            // pairs with semicolons.
            ConsoleUtilities.ConsoleWriteLine("                       -rtu:parity=even;slaveaddress=32;stopbits=one", ConsoleColor.White);
            Console.Write("\n");
            ConsoleUtilities.ConsoleWriteLine("3.) Command Switch", ConsoleColor.Cyan);
            ConsoleUtilities.ConsoleWriteLine("       Required command switch, either (-wrt for Write FW to motor) or (-ver for Verify version)", ConsoleColor.Yellow);
            ConsoleUtilities.ConsoleWriteLine("       a.) -wrt    Writes the firmware file to the motor", ConsoleColor.Yellow);
            ConsoleUtilities.ConsoleWriteLine("       b.) -ver    Verify the firmware version is loaded", ConsoleColor.Yellow);
            Console.Write("\n");
            ConsoleUtilities.ConsoleWriteLine("4.) Firmware File", ConsoleColor.Cyan);
            ConsoleUtilities.ConsoleWriteLine("       Required path to a firmware file that will be loaded to the motor", ConsoleColor.Yellow);
        }
    }
}
