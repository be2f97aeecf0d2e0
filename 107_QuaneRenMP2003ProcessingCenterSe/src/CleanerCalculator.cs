/*
 * On each call, Step decides whether the daily cleaner should run now, given a start time of day
 * set by Init. The state lives in lastCleaningTime and nextCleanerStartDateTime, and the process
 * start time is captured once for the type.
 */
using System;

namespace QuaneRen.MP2003.ProcessingCenter.Service {
    class CleanerCalculator {
        /// <summary>
        /// Captured when the class is first used; only Step's first call compares against it.
        /// </summary>
        private static readonly DateTime appStartedDateTime;

        static CleanerCalculator() {
            appStartedDateTime = DateTime.Now;
        }

        DateTime lastCleaningTime = emptyTime;

        TimeSpan cleanerStartTime = new TimeSpan(0);
        DateTime nextCleanerStartDateTime = DateTime.Now;

        public CleanerCalculator() {
            lastCleaningTime = emptyTime;
        }

        public void Init(TimeSpan cleanerStartTime) {
            this.cleanerStartTime = cleanerStartTime;

            // Rolls forward when today's slot has passed: a start of 03:00 at 10:00 now gives
            // tomorrow 03:00.
            nextCleanerStartDateTime = DateTime.Today.Add(cleanerStartTime);
            if (nextCleanerStartDateTime < DateTime.Now) {
                nextCleanerStartDateTime = DateTime.Today.AddDays(1).Add(cleanerStartTime);
            }
        }

        /// <summary>
        /// Sentinel meaning Step has never run.
        /// </summary>
        static readonly DateTime emptyTime = new DateTime(0);

        public bool Step() {
            DateTime startTime = DateTime.Today.Add(cleanerStartTime);

            TimeSpan diffFirstTime = startTime - appStartedDateTime;
            TimeSpan diffNextTime = appStartedDateTime - startTime;

            TimeSpan offsetTime = TimeSpan.FromHours(1);

            // On the first call, cleaning runs at once if the process started within an hour
            // either side of today's start time; with a 03:00 start, a launch at 02:30 or 03:40
            // qualifies.
            if (lastCleaningTime == emptyTime) {
                if ((diffFirstTime.TotalSeconds > 0 && diffFirstTime < offsetTime)
                    || (diffNextTime.TotalSeconds > 0 && diffNextTime < offsetTime)) {
                    lastCleaningTime = DateTime.Now;
                    nextCleanerStartDateTime = DateTime.Today.AddDays(1).Add(cleanerStartTime);
                    return true;
                }
            }

            // Otherwise the first call only records a baseline and waits for the next scheduled
            // time.
            if (lastCleaningTime == emptyTime) {
                lastCleaningTime = DateTime.Now;
                nextCleanerStartDateTime = DateTime.Today.AddDays(1).Add(cleanerStartTime);
                return false;
            }

            // Later calls return true at most once per calendar day, and only after the scheduled
            // time has passed.
            if (lastCleaningTime.Date < DateTime.Now.Date && nextCleanerStartDateTime < DateTime.Now) {
                lastCleaningTime = DateTime.Now;
                nextCleanerStartDateTime = DateTime.Today.AddDays(1).Add(cleanerStartTime);
                return true;
            } else {
                return false;
            }
        }
    }
}
