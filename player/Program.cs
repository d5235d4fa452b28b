// The start: opens LOGIN and runs the player's commands from standard input, one a line.
using System;
using UnityEngine;

namespace PlayerHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            using (Backend.Server server = Host.Start())
            {
                string line;
                while (!EngineHost.quitRequested && (line = Console.ReadLine()) != null)
                {
                    Host.Run(line);
                }
                PlayerPrefs.Save();
            }
            return 0;
        }
    }
}
