using System;

namespace Torritix.TrustedDevice.Sel.Interfaces
{
    /// <summary>
    /// Attribute for an event queue, which contains a unique event and contains a GUID of the event queue, the component id, and message id.
    /// These will be linked via metadata.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class EventRecordAttribute : Attribute
    {
        /// <summary>
        /// The all-zero queue id acts as a wildcard in SecureEventRecord.MatchType, so a record
        /// type decorated with it matches any queue.
        /// </summary>
        public const string SystemEventQueueImplicitMatchValue = "{00000000-0000-0000-0000-000000000000}";
        /// <summary>
        /// Gets or sets the QueueId of the event.
        /// </summary>
        public Guid QueueId { get; private set; }

        /// <summary>
        /// Gets or sets the component id.
        /// </summary>
        public ushort ComponentId { get; private set; }

        /// <summary>
        /// Gets or sets the message id.
        /// </summary>
        public ushort MessageId { get; private set; }

        /// <summary>
        /// Creates a new instance of EventRecordAttribute.
        /// </summary>
        /// <param name="queueId">Queue id of the event</param>
        /// <param name="componentId">Component id for the event.</param>
        /// <param name="messageId">Message id for the event.</param>
        public EventRecordAttribute(string queueId, ushort componentId, ushort messageId)
        {
            // new Guid(string) throws FormatException on a malformed id when the attribute is read
            // through reflection.
            this.QueueId = new Guid(queueId);
            this.ComponentId = componentId;
            this.MessageId = messageId;
        }
    }
}
