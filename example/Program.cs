using System;
using System.Linq;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The host's part: builds the scenes the game names, then runs frames on commands typed one a line.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            Host.EchoLog = true;
            Commands.Start(gameplay: args.Contains("gameplay"));
            string line;
            while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
            {
                var output = Commands.Run(line);
                if (output.Length > 0) Console.WriteLine(output);
            }
            if (!Host.QuitRequested) Host.Quit();
        }
    }
}
