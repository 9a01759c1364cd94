// Stand-in for Unity Remote Settings (UnityEngine.RemoteSettings): values come from the in-memory table Values, else the default passed.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public static class RemoteSettings
    {
        public delegate void UpdatedEventHandler();

        public static event UpdatedEventHandler Updated;

        // The "server" side: set a key here to change what the game reads.
        public static Dictionary<string, object> Values = new Dictionary<string, object>();

        public static void ForceUpdate()
        {
            Console.WriteLine("[RemoteSettings] updated, " + Values.Count + " key(s)");
            if (Updated != null)
                Updated();
        }

        public static bool GetBool(string key, bool defaultValue = false)
        {
            object v;
            return Values.TryGetValue(key, out v) ? Convert.ToBoolean(v, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            object v;
            return Values.TryGetValue(key, out v) ? Convert.ToInt32(v, CultureInfo.InvariantCulture) : defaultValue;
        }
    }
}
