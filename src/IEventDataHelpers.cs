using System;

namespace Torritix.TrustedDevice.Sel.Interfaces
{
    /// <summary>
    /// Helper functions for the IEventData interface.  Basically
    /// adds features to the interface.
    /// </summary>
    public static class IEventDataHelpers
    {
        /// <summary>
        /// Converts the instance to a string.
        /// </summary>
        /// <returns>The string representation of the instance.</returns>
        public static string ToString(this IEventData record, bool eventData, bool includeTimeStamp = true)
        {
            // A null record throws here instead of falling through to a string with empty fields.
            if (record == null)
                throw new ArgumentNullException(nameof(record));

            if (eventData)
            {
                string timeStamp = includeTimeStamp ? $"{record.Timestamp} " : "";
                // record.ToString() is the instance override, not this extension, so the event
                // data text is printed after the header and no recursion occurs. For a
                // SecureEventRecord that text is the data bytes in hex, or "<empty>".
                return $"{timeStamp}Component: {record.ComponentId} " +
                    $"Id: {record.MessageId} {record.Severity} {record.ToString()}";
            }
            else
            {
                return record.ToString();
            }
        }
    }
}
