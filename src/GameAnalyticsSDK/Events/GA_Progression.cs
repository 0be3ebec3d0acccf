/*
 * Progression-event entry points that take a status, one to three progression names and an
 * optional score. Every overload hands its event on to the native wrapper through CreateEvent.
 */
using System;
using GameAnalyticsSDK.Events;
using GameAnalyticsSDK.Wrapper;

namespace GameAnalyticsSDK.Events
{
    public static class GA_Progression
    {
        public static void NewEvent(GAProgressionStatus progressionStatus, String progression01)
        {
            CreateEvent(progressionStatus, progression01, null, null, null);
        }

        public static void NewEvent(GAProgressionStatus progressionStatus, String progression01, String progression02)
        {
            CreateEvent(progressionStatus, progression01, progression02, null, null);
        }

        public static void NewEvent(GAProgressionStatus progressionStatus, String progression01, String progression02, String progression03)
        {
            CreateEvent(progressionStatus, progression01, progression02, progression03, null);
        }

        /// <summary>
        /// The score overloads mirror the name-only ones and add an int score.
        /// </summary>
        public static void NewEvent(GAProgressionStatus progressionStatus, String progression01, int score)
        {
            CreateEvent(progressionStatus, progression01, null, null, score);
        }

        public static void NewEvent(GAProgressionStatus progressionStatus, String progression01, String progression02, int score)
        {
            CreateEvent(progressionStatus, progression01, progression02, null, score);
        }

        public static void NewEvent(GAProgressionStatus progressionStatus, String progression01, String progression02, String progression03, int score)
        {
            CreateEvent(progressionStatus, progression01, progression02, progression03, score);
        }

        /// <summary>
        /// Its parameters span every public overload's arguments, with a nullable score; it hands
        /// the event to the wrapper.
        /// </summary>
        private static void CreateEvent(GAProgressionStatus progressionStatus, String progression01,
            String progression02, String progression03, Nullable<int> score)
        {
            GA_Wrapper.AddProgressionEvent(progressionStatus, progression01, progression02, progression03, score);
        }
    }
}
