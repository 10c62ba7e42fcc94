using System;

namespace Torritix.TrustedDevice.Sel.Interfaces
{
    /// <summary>
    /// Attribute for one or more enum classes that represent message ids
    /// These will be linked back to the event queue through the decorated
    /// event queue attribute, and the decorated component id attribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Enum, AllowMultiple = true)]
    public class MessageIdAttribute : Attribute
    {
        /// <summary>
        /// Gets the QueueId of the event.
        /// </summary>
        public Guid QueueId { get; }

        /// <summary>
        /// Gets the ComponentId of the event.
        /// </summary>
        public ushort ComponentId { get; }

        /// <summary>
        /// Creates a new instance of MessageIdAttribute.
        /// </summary>
        /// <param name="queueId">Queue Id for the event.</param>
        /// <param name="componentId">Component Id for the event.</param>
        public MessageIdAttribute(string queueId, ushort componentId)
        {
            // Throws on a malformed GUID string when the attribute is read through reflection.
            this.QueueId = Guid.Parse(queueId);
            this.ComponentId = componentId;
        }
    }
}
