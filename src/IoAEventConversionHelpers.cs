using System.Collections.Generic;

namespace Torritix.TrustedDevice.Sel.Interfaces
{
    /// <summary>
    /// Utility class to convert events from the Event Logging format to the IoA event format,
    /// that it uses to send events to IoA for persistence
    /// </summary>
    public static class IoAEventConversionHelpers
    {
        /// <summary>
        /// Converts a list of IEventData objects, which contain data in EL format for uploading etc. to the IoA event
        /// format for persistence in IoA.
        /// </summary>
        /// <param name="events">The IEventData objects to convert, typically obtained from a Fetch call.</param>
        /// <returns>A list of EventData objects containing event data in IoA format.</returns>
        public static List<EventData> FromIEventData(IEnumerable<IEventData> events)
        {
            // The result is always a new list, empty rather than null when events is null, so
            // callers can iterate it without a null check.
            List<EventData> retEventsList = new List<EventData>();

            if (events != null)
            {
                foreach (IEventData curEvent in events)
                {
                    // Data is assigned by reference, not copied, so the converted event shares its
                    // byte array with the source event.
                    EventData convertedEvent = new EventData
                    {
                        Timestamp = curEvent.Timestamp,
                        Severity = curEvent.Severity,
                        ComponentId = curEvent.ComponentId,
                        MessageId = curEvent.MessageId,
                        Data = curEvent.Data
                    };
                    retEventsList.Add(convertedEvent);
                }
            }

            return retEventsList;
        }

    }
}
