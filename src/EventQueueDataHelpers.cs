/*
 * Turns numeric component and message ids into enum member names for a given queue. It finds enums
 * marked with ComponentIdAttribute and MessageIdAttribute in the loaded assemblies and caches them
 * per queue Guid. Both ToString overloads load the cache when the queue is missing and then
 * convert the id with Enum.ToObject. If no name can be found, they fall back to the decimal text.
 * GetQueueGuid reads the queue Guid from the EventRecordAttribute on the event's runtime type.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;

namespace Torritix.TrustedDevice.Sel.Interfaces
{
    /// <summary>
    /// Holds one queue's component enum type and, for each component id, the enum type that names
    /// its messages.
    /// </summary>
    internal class EventQueueData
    {
        internal Guid QueueId { get; }
        internal Type ComponentIdType { get; }
        internal IDictionary<ushort, Type> MessageIdTypes { get; }

        internal EventQueueData(Guid queueId, Type compIdType)
        {
            this.QueueId = queueId;
            this.ComponentIdType = compIdType;
            this.MessageIdTypes = new Dictionary<ushort, Type>();
        }

        /// <summary>
        /// The first message enum registered for a component id is kept, and later ones for the
        /// same id are ignored.
        /// </summary>
        internal void AddMessageIdType(ushort componentId, Type messageIdType)
        {
            if (!this.MessageIdTypes.ContainsKey(componentId))
            {
                this.MessageIdTypes.Add(componentId, messageIdType);
            }
        }
    }

    public static class EventQueueDataHelpers
    {
        /// <summary>
        /// The cache is filled lazily and locked, like the record type cache in SecureEventRecord.
        /// </summary>
        private static Dictionary<Guid, EventQueueData> _eventData = new Dictionary<Guid, EventQueueData>();
        /// <summary>
        /// Every read and write of _eventData happens inside the ToString overloads while they hold
        /// this lock. LoadEventData does not lock, so it must only be called with the lock held.
        /// </summary>
        private static readonly object _eventDataLock = new object();
        /// <summary>
        /// Reflects over each assembly twice: once to register component enums and once to attach
        /// message enums. A message enum is attached only if its queue is already registered, so a
        /// queue must be registered before its message enums are scanned.
        /// </summary>
        private static void LoadEventData()
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                try
                {
                    foreach (var type in asm.GetTypes())
                    {
                        // AllowMultiple lets one enum serve several queues. If two enums claim the
                        // same queue, the first one found stays.
                        foreach (ComponentIdAttribute attribute in type.GetCustomAttributes(typeof(ComponentIdAttribute), false))
                        {
                            if (!_eventData.ContainsKey(attribute.QueueId))
                            {
                                _eventData.Add(attribute.QueueId, new EventQueueData(attribute.QueueId, type));
                            }
                        }
                    }
                    foreach (var type in asm.GetTypes())
                    {
                        foreach (MessageIdAttribute attribute in type.GetCustomAttributes(typeof(MessageIdAttribute), false))
                        {
                            if (_eventData.ContainsKey(attribute.QueueId))
                            {
                                _eventData[attribute.QueueId].AddMessageIdType(attribute.ComponentId, type);
                            }
                        }
                    }
                }
                catch (ReflectionTypeLoadException) { /* assembly can't be reflected */}
            }
        }

        /// <summary>
        /// For example, a component id of 3 returns the name of member 3 of the queue's component
        /// enum. It returns "3" if the queue is unknown.
        /// </summary>
        public static string ToString(this ushort componentId, Guid eventQueueGuid)
        {
            lock (_eventDataLock)
            {
                // A queue that is still missing after a load is not cached as absent. Each call
                // for an unknown queue scans every assembly again.
                if (!_eventData.ContainsKey(eventQueueGuid))
                {
                    LoadEventData();
                }
                // The en-US culture fixes the fallback text to plain decimal digits, whatever the
                // thread culture is.
                string ret = componentId.ToString(new System.Globalization.CultureInfo("en-US"));
                EventQueueData qData = null;
                if (!_eventData.TryGetValue(eventQueueGuid, out qData))
                {
                    LoadEventData();
                    if (!_eventData.TryGetValue(eventQueueGuid, out qData))
                    {
                        qData = null;
                    }
                }
                if (qData != null)
                {
                    try
                    {
                        // An undefined value still converts and prints as its number. If the call
                        // throws ArgumentException, the decimal fallback is kept.
                        ret = Enum.ToObject(qData.ComponentIdType, componentId).ToString();
                    }
                    catch (ArgumentException)
                    {
                        // not a valid enum value,
                    }
                }

                return ret;
            }
        }

        /// <summary>
        /// Lookup goes by queue Guid first and then by component id. A component with no registered
        /// message enum returns the message id as decimal text.
        /// </summary>
        public static string ToString(this ushort messageId, Guid eventQueueGuid, ushort componentId)
        {
            lock (_eventDataLock)
            {
                if (!_eventData.ContainsKey(eventQueueGuid))
                {
                    LoadEventData();
                }
                string ret = messageId.ToString(new System.Globalization.CultureInfo("en-US"));
                EventQueueData qData = null;
                if (!_eventData.TryGetValue(eventQueueGuid, out qData))
                {
                    LoadEventData();
                    if (!_eventData.TryGetValue(eventQueueGuid, out qData))
                    {
                        qData = null;
                    }
                }
                if (qData != null && qData.MessageIdTypes.ContainsKey(componentId))
                {
                    try
                    {
                        ret = Enum.ToObject(qData.MessageIdTypes[componentId], messageId).ToString();
                    }
                    catch (ArgumentException)
                    {
                        // not a valid enum value,
                    }
                }

                return ret;
            }
        }

        /// <summary>
        /// Reads the first EventRecordAttribute returned for the runtime type, including inherited
        /// ones. It returns Guid.Empty when the type has no such attribute.
        /// </summary>
        public static Guid GetQueueGuid(this IEventData data)
        {
            if (data == null)
                throw new ArgumentNullException(nameof(data));

            var eventRecAttribute = data.GetType().GetCustomAttributes(typeof(EventRecordAttribute), true).FirstOrDefault() as EventRecordAttribute;
            
            if (eventRecAttribute == null)
                return Guid.Empty;
            else
                return eventRecAttribute.QueueId;
        }
    }
}
