using System;

namespace Torritix.TrustedDevice.Sel.Interfaces
{
    /// <summary>
    /// Attribute for one or more enum classes that represent component ids
    /// These will be linked back to the event queue through the decorated
    /// event queue attribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Enum, AllowMultiple = true)]
    public class ComponentIdAttribute : Attribute
    {
        /// <summary>
        /// Gets the QueueId of the event.
        /// </summary>
        public Guid QueueId { get; }

        /// <summary>
        /// Creates a new instance of ComponentIdAttribute.
        /// </summary>
        /// <param name="queueId">Queue Id for the event.</param>
        public ComponentIdAttribute(string queueId)
        {
            // Guid.Parse throws when the attribute string is not a valid GUID. Attribute
            // constructors run when the attribute is read through reflection, so a bad value fails
            // at lookup time.
            this.QueueId = Guid.Parse(queueId);
        }
    }
}
