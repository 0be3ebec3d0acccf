/*
 * Events API: fetches all events, or one event by id, from the cache or the network, and answers
 * each by callback with a status. IncrementEvent adds steps and takes no callback.
 */
using System;
using System.Collections.Generic;

namespace GooglePlayGames.BasicApi.Events
{
    public enum EventVisibility : int {
        Hidden = 1,
        Revealed = 2,
    }

    public interface IEventsClient {
        void FetchAllEvents(DataSource source, Action<ResponseStatus, List<IEvent>> callback);
        void FetchEvent(DataSource source, string eventId, Action<ResponseStatus, IEvent> callback);
        void IncrementEvent(string eventId, uint stepsToIncrement);
    }
}
