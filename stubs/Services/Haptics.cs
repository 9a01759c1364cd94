// Stand-in for the haptics (Taptic Engine) plugin: each impact is kept in memory and printed.
using System;
using System.Collections.Generic;

namespace Services
{
    public static class Haptics
    {
        // Every impact played, by style name ("Light", "Heavy").
        public static List<string> Impacts = new List<string>();

        public static void Impact(string style)
        {
            Impacts.Add(style);
            Console.WriteLine("[Haptics] " + style);
        }
    }
}
