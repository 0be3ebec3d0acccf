/*
 * Design-event entry points that take a name and an optional numeric value; each hands the event
 * on to the native wrapper.
 */
using System;
using GameAnalyticsSDK.Events;
using GameAnalyticsSDK.Wrapper;

namespace GameAnalyticsSDK.Events
{
    public static class GA_Design
    {
        public static void NewEvent(String eventName, float eventValue)
        {
            CreateNewEvent(eventName, eventValue);
        }

        public static void NewEvent(String eventName)
        {
            CreateNewEvent(eventName, null);
        }

        private static void CreateNewEvent(String eventName, Nullable<float> eventValue)
        {
            GA_Wrapper.AddDesignEvent(eventName, eventValue);
        }
    }
}
