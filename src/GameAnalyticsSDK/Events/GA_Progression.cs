/*
 * Progression-event entry points that take a status, one to three progression names and an
 * optional score. Every method body is empty, so no call sends or stores anything.
 */
using System;
using GameAnalyticsSDK.Events;

namespace GameAnalyticsSDK.Events
{
    public static class GA_Progression
    {
        public static void NewEvent(GAProgressionStatus progressionStatus, String progression01)
        {
        }

        public static void NewEvent(GAProgressionStatus progressionStatus, String progression01, String progression02)
        {
        }

        public static void NewEvent(GAProgressionStatus progressionStatus, String progression01, String progression02, String progression03)
        {
        }

        /// <summary>
        /// The score overloads mirror the name-only ones and add an int score.
        /// </summary>
        public static void NewEvent(GAProgressionStatus progressionStatus, String progression01, int score)
        {
        }

        public static void NewEvent(GAProgressionStatus progressionStatus, String progression01, String progression02, int score)
        {
        }

        public static void NewEvent(GAProgressionStatus progressionStatus, String progression01, String progression02, String progression03, int score)
        {
        }

        /// <summary>
        /// Its parameters span every public overload's arguments, with a nullable score; like the
        /// overloads, its body is empty.
        /// </summary>
        private static void CreateEvent(GAProgressionStatus progressionStatus, String progression01,
            String progression02, String progression03, Nullable<int> score)
        {
        }
    }
}
