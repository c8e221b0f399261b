/*
 * Static time helpers: a persisted time-boost value cached in memory, seconds since the start of
 * 2014 as a float, and conversions between DateTime and Java-style milliseconds since the Unix
 * epoch.
 */
using System;
namespace Game.Code.Core.AppData {
    public static class TimeManagment {
        /// <summary>
        /// -1 means not yet loaded. The first read loads the stored value (0 if absent) and,
        /// through the setter, writes it back.
        /// </summary>
        private static float _timeBoost = -1;
        private static readonly DateTime Jan1st1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static float TimeBoost {
            get {
                if (_timeBoost == -1) {
                    TimeBoost = UnityEngine.PlayerPrefs.GetFloat("TIME_BOOST_VALUE");
                }
                return _timeBoost;
            }
            set {
                _timeBoost = value;
                UnityEngine.PlayerPrefs.SetFloat("TIME_BOOST_VALUE", _timeBoost);
            }
        }

        public static float GetSystemTime () {
            // About ten years past the base (roughly 3.2e8 seconds), a float can only hold
            // multiples of 32 seconds.
            TimeSpan t = DateTime.UtcNow - new DateTime(2014, 1, 1);
            return (float) t.TotalSeconds;
        }

        public static long JavaCurrentTimeMillis () {
            return (long) (DateTime.UtcNow - Jan1st1970).TotalMilliseconds;
        }

        public static long DateToJavaCurrentTimeMillis (DateTime date) {
            // Subtraction ignores DateTimeKind, so a local-time date is measured as if it were
            // UTC.
            return (long) (date - Jan1st1970).TotalMilliseconds;
        }

        /// <summary>
        /// The inverse of DateToJavaCurrentTimeMillis: milliseconds since the Unix epoch.
        /// </summary>
        public static DateTime JavaCurrentTimeMillisToDate (long millis) {
            return Jan1st1970.AddMilliseconds(millis);
        }
    }
}
