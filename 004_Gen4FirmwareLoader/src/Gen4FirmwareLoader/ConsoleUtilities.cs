/*
 * Writes text in a chosen foreground color, then restores the console's default colors. The line
 * variant resets the colors before it writes the newline, so the break itself is not colored.
 */
using System;

namespace Gen4FirmwareLoader
{
    class ConsoleUtilities
    {
        public static void ConsoleWrite(string message, ConsoleColor textColor)
        {
            Console.ForegroundColor = textColor;
            Console.Write(message);
            Console.ResetColor();
        }

        public static void ConsoleWriteLine(string message, ConsoleColor textColor)
        {
            Console.ForegroundColor = textColor;
            Console.Write(message);
            Console.ResetColor();
            Console.Write("\n");
        }
    }
}
