// Stand-in for the haptics (Taptic Engine) plugin: each impact is printed.
using System;

namespace Services
{
    public static class Haptics
    {
        public static void Impact(string style)
        {
            Console.WriteLine("[Haptics] " + style);
        }
    }
}
