// Stands in for the Tapjoy analytics SDK (namespace TapjoyUnity): nothing is sent anywhere; each
// call is kept in Sent, where the host reads it, and logged.
using System.Collections.Generic;
using UnityEngine;

namespace TapjoyUnity
{
    public static class Tapjoy
    {
        /// <summary>
        /// What the game sent, one line a call, e.g. "TrackEvent Location Home 1".
        /// </summary>
        public static readonly List<string> Sent = new List<string>();

        public static bool IsConnected { get; private set; }

        public static void Connect()
        {
            IsConnected = true;
            Keep("Connect");
        }

        public static void TrackEvent(string category, string name, long value)
        {
            Keep("TrackEvent " + category + " " + name + " " + value);
        }

        public static void TrackEvent(string category, string name, string value)
        {
            Keep("TrackEvent " + category + " " + name + " " + value);
        }

        public static void SetUserLevel(int level)
        {
            Keep("SetUserLevel " + level);
        }

        private static void Keep(string line)
        {
            Sent.Add(line);
            Debug.Log("Tapjoy: " + line);
        }
    }
}
