/*
 * Writes text to the console in a given colour and then restores the default colours. The line
 * variant resets the colour before writing the newline, so the line break itself is never
 * coloured.
 */
using System;

namespace Gen4ConfigurationLoader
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
