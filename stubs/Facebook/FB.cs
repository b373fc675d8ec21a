// Stand-in for the Facebook SDK for Unity, an analytics and sign-in service that is not rebuilt
// here: Init marks it initialized, and each app event is kept and printed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Facebook.Unity
{
    public static class FB
    {
        /// <summary>Every event logged, as "name" or "name {key=value, ...}".</summary>
        public static readonly List<string> Events = new List<string>();

        public static bool IsInitialized { get; private set; }

        public static void Init() { IsInitialized = true; }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            string e = logEvent + (valueToSum.HasValue ? " " + valueToSum : "")
                + (parameters == null ? "" : " {" + string.Join(", ", parameters.Select(kv => kv.Key + "=" + kv.Value)) + "}");
            Events.Add(e);
            Console.WriteLine("[facebook] event " + e);
        }
    }
}
