/*
 * Error-event entry point that takes a severity and a message; both methods are empty and have no
 * effect.
 */
using System;
using GameAnalyticsSDK.Events;

namespace GameAnalyticsSDK.Events
{
    public static class GA_Error
    {
        public static void NewEvent(GAErrorSeverity severity, String message)
        {
        }

        private static void CreateNewEvent(GAErrorSeverity severity, String message)
        {
        }
    }
}
