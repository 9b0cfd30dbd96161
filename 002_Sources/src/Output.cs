/*
 * Prints coloured progress lines to the console: writeEvent starts a new line of white text, and
 * status then appends a tab-indented bracketed OK in green or FAILURE in red on that same line.
 * Each method resets the console colours when it finishes.
 */
using System;

namespace RemoteControllUtils
{
    public class Output
    {
        public static void writeEvent(string str)
        {
            Console.ForegroundColor = ConsoleColor.White;
            // The newline comes before the text rather than after it, so a later status marker
            // lands on the same line.
            Console.Write("\n"+str);
            Console.ResetColor();
        }
        public static void writeStatusOk()
        {
            Console.ForegroundColor = ConsoleColor.White;
            Console.Write("\t\t\t[");
            Console.ForegroundColor = ConsoleColor.Green;
            Console.Write("OK");
            Console.ForegroundColor = ConsoleColor.White;
            Console.Write("]");
            Console.ResetColor();

        }

        public static void writeStatusFail()
        {
            Console.ForegroundColor = ConsoleColor.White;
            Console.Write("\t\t\t[");
            Console.ForegroundColor = ConsoleColor.Red;
            Console.Write("FAILURE");
            Console.ForegroundColor = ConsoleColor.White;
            Console.Write("]");
            Console.ResetColor();
        }

        public static void status(bool b)
        {
            if (b) writeStatusOk();
            else writeStatusFail();
        }

    }
}
