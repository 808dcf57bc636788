using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi.Events
{
    /// <summary>
    /// Android: Visibility of events.  Events may be hidden.
    /// </summary>
    public enum EventVisibility
    {
        /// <summary>
        /// Numbering starts at 1, so a default EventVisibility (zero) is neither Hidden nor
        /// Revealed.
        /// </summary>
        Hidden = 1,
        /// <summary>
        /// Implicitly 2, following Hidden.
        /// </summary>
        Revealed,
    }

    /// <summary>
    /// Handy interface for the PlayGames Events client.
    /// </summary>
    public interface IEventsClient
    {
        /// <summary>
        /// Fetch all the events for current player.
        /// </summary>
        /// <param name="source">Data source to fetch from.</param>
        /// <param name="callback">Response callback.</param>
        void FetchAllEvents(
            DataSource source,
            Action<ResponseStatus, List<IEvent>> callback);

        /// <summary>
        /// Fetch the event with the specified event identifier.
        /// </summary>
        /// <param name="source">Data source to fetch from.</param>
        /// <param name="eventId">Event identifier.</param>
        /// <param name="callback">Response callback.</param>
        void FetchEvent(
            DataSource source,
            string eventId,
            Action<ResponseStatus, IEvent> callback);

        /// <summary>
        /// Increment the event with the specified eventId by the specified amount.
        /// </summary>
        /// <param name="eventId">Event identifier.</param>
        /// <param name="stepsToIncrement">The amount to increment the event's count
        /// by.</param>
        void IncrementEvent(string eventId, uint stepsToIncrement);
    }
}
