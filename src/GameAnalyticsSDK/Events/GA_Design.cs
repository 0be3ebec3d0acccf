/*
 * Design-event entry points that take a name and an optional numeric value; every body is empty,
 * so calls do nothing.
 */
using System;
using GameAnalyticsSDK.Events;

namespace GameAnalyticsSDK.Events
{
    public static class GA_Design
    {
        public static void NewEvent(String eventName, float eventValue)
        {
        }

        public static void NewEvent(String eventName)
        {
        }

        private static void CreateNewEvent(String eventName, Nullable<float> eventValue)
        {
        }
    }
}
