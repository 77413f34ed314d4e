/*
 * Boots the host, then passes each console line to HostApp.Run until input ends, Run returns
 * false, or quit is requested.
 */
using System;

namespace Host
{
    public static class Program
    {
        public static void Main()
        {
            HostApp.Boot();
            string line;
            while (!UnityEngine.Engine.QuitRequested && (line = Console.ReadLine()) != null)
                if (!HostApp.Run(line, Console.Out)) break;
            UnityEngine.Engine.Quit();
        }
    }
}
