/*
 * Resource-flow entry point for a currency amount and an item; its body is empty, so calling it
 * does nothing.
 */
using System;
using GameAnalyticsSDK.Events;

namespace GameAnalyticsSDK.Events
{
    public static class GA_Resource
    {
        public static void NewEvent(GAResourceFlowType flowType, String currency, float amount, String itemType, String itemId)
        {
        }
    }
}
