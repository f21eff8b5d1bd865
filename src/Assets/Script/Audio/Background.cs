/*
 * Keeps lists of background track names keyed by time of day and returns a random pick, as a bare
 * name or prefixed with the Sound/background path, through one shared instance.
 */
using System;
using System.Collections.Generic;

namespace Assets.Script.Audio
{
    public class Background
    {
        private Background()
        {
            Day["morning"] = new List<string> {"catchy-comedy-jazz"};
            Day["afternoon"] = new List<string> {"grenadier-jazz"};
            Day["night"] = new List<string> { "grenadier-jazz" };
        }

        public static Background GetBackground() {
            return ThisBackground;
        }

        public string GetBackgroundAudioName(string day) {
            // Only morning, afternoon and night are keys; any other string throws
            // KeyNotFoundException.
            int count = Background.Day[day].Count;
            // The int overload excludes the upper bound, so with one track per key the index is
            // always 0.
            int number = UnityEngine.Random.Range(0, count);
            return Background.Day[day][number];
        }

        public string GetBackgroundAudioUrl(string day)
        {
            int count = Background.Day[day].Count;
            int number = UnityEngine.Random.Range(0, count);
            // E.g. "night" yields Sound/background/grenadier-jazz.
            return Background.Url + "/" + Background.Day[day][number];
        }

        private static Dictionary<string, List<string>> Day = new Dictionary<string, List<string>>();
        /// <summary>
        /// Static initializers run in textual order, so Day exists before this constructor writes
        /// to it.
        /// </summary>
        private static readonly Background ThisBackground = new Background();
        private const string Url = "Sound/background";
    }
}
