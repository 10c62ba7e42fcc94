using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Torritix.TrustedDevice.Sel.Interfaces
{
    /// <summary>
    /// Event data implementation.
    /// </summary>
    public sealed class EventData : IEventData, IEquatable<EventData>
    {
        /// <summary>
        /// Gets or sets the timestamp of the event.
        /// </summary>
        public DateTime Timestamp { get; set; }

        /// <summary>
        /// Gets or sets the minimum severity level of the event.
        /// </summary>
        public EventSeverity Severity { get; set; }

        /// <summary>
        /// Gets or sets the component id for the event.
        /// </summary>
        public ushort ComponentId { get; set; }

        /// <summary>
        /// Gets or sets the message id for the event.
        /// </summary>
        public ushort MessageId { get; set; }

        /// <summary>
        /// Gets or sets additional event data.
        /// </summary>
        [SuppressMessage("Performance", "CA1819:Properties should not return arrays", Justification = "Data should work like an array of bytes")]
        public byte[] Data { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="EventData"/> class.
        /// </summary>
        public EventData()
        {
            // A new event is stamped with local time; Data stays null until a caller sets it.
            this.Timestamp = DateTime.Now;
            this.Data = null;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EventData"/> class.
        /// </summary>
        /// <param name="rec">Raw Record.</param>
        public EventData(IRawEventData rec)
        {
            if (rec == null)
            {
                throw new ArgumentNullException(nameof(rec));
            }

            this.Timestamp = rec.Timestamp;
            this.Severity = rec.Severity;
            this.ComponentId = rec.ComponentId;
            this.MessageId = rec.MessageId;
            // The data bytes are copied so that later changes to the raw record's array do not
            // show up in this event.
            if (rec.Data != null)
            {
                this.Data = new byte[rec.Data.Length];
                rec.Data.CopyTo(this.Data, 0);
            }
        }

        /// <summary>
        /// Equals implementation.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(EventData other)
        {
            if (object.ReferenceEquals(this, other))
            {
                return true;
            }
            if (other == null)
            {
                return false;
            }
            // A null Data and an empty Data are not equal. Only a pair where both are null skips
            // the byte comparison.
            if ((this.Data == null) && (other.Data != null))
            {
                return false;
            }
            if ((this.Data != null) && (other.Data == null))
            {
                return false;
            }
            return (this.Timestamp == other.Timestamp) &&
                    (this.Severity == other.Severity) &&
                    (this.ComponentId == other.ComponentId) &&
                    (this.MessageId == other.MessageId) &&
                    (this.Data?.SequenceEqual(other.Data) ?? true);
        }

        /// <summary>
        /// Equals implementation.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            return this.Equals(obj as EventData);
        }

        /// <summary>
        /// GetHashCode implementation.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Severity and the data contents are left out of the hash. That stays consistent with
            // Equals, since events that are equal always hash the same, but it gives more
            // collisions.
            int hash = 0;

            hash ^= this.Timestamp.GetHashCode();
            hash ^= this.ComponentId.GetHashCode();
            hash ^= this.MessageId.GetHashCode();

            if (this.Data != null)
            {
                hash ^= this.Data.Length.GetHashCode();
            }

            return hash;
        }
    }
}
