/*
 * Recursively deletes the directory named by the second argument when the first is DELTREE,
 * ignoring case.
 */
using System;
using System.IO;

namespace FileIO
{
    internal class Program
    {
        private static void Main(string[] args)
        {
            // Fewer than two arguments, or a missing directory, does nothing.
            if (args.Length > 1 && args[ 0 ].ToUpper( ) == "DELTREE")
                if (Directory.Exists(args[1]))
                {
                    Directory.Delete(args[1], true);
                }
        }
    }
}
