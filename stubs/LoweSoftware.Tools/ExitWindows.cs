// Stand-in for LoweSoftware.Tools.ExitWindows, the library that shuts Windows down.
// It only prints that a shutdown was asked for; it never shuts anything down.
using System;

namespace LoweSoftware.Tools
{
    public class ExitWindows
    {
        public enum ShutdownMethod { ShutDown }

        public static void Shutdown(ShutdownMethod method)
        {
            Console.WriteLine("ExitWindows: " + method + " asked for, nothing is shut down");
        }
    }
}
