using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Torritix.TrustedDevice.Sel.Interfaces
{
    /// <summary>
    /// Type of an event queue.
    /// </summary>
    public enum EventQueueType
    {
        /// <summary>
        /// Secure queue.
        /// </summary>
        Secure = 0,

        /// <summary>
        /// Insecure queue.
        /// </summary>
        Insecure = 1,
    }

    /// <summary>
    /// Event severity levels.
    /// </summary>
    [SuppressMessage("Design", "CA1028:Enum Storage should be Int32", Justification = "Underlying type must be uint for serialization purposes")]
    public enum EventSeverity : uint
    {
        /// <summary>
        /// Severe error.
        /// </summary>
        Fatal = 0,

        /// <summary>
        /// Error.
        /// </summary>
        Error = 1,

        /// <summary>
        /// Warning.
        /// </summary>
        Warning = 2,

        /// <summary>
        /// Informational only.
        /// </summary>
        Information = 3,

        /// <summary>
        /// Information useful for diagnostics.
        /// </summary>
        Verbose = 4,

        /// <summary>
        /// Granular information for debugging.
        /// Not generally persisted.
        /// </summary>
        Debug = 5,

        /// <summary>
        /// Unknown severity.
        /// </summary>
        Unknown = uint.MaxValue,
    }

    /// <summary>
    /// Defines the interface to a class that encapsulates an event.
    /// </summary>
    public interface IEventData
    {
        /// <summary>
        /// Gets the timestamp of the event.
        /// </summary>
        DateTime Timestamp { get; }

        /// <summary>
        /// Gets the minimum severity level that should trigger the event.
        /// </summary>
        EventSeverity Severity { get; }

        /// <summary>
        /// Gets the subsystem that triggered the event.
        /// </summary>
        ushort ComponentId { get; }

        /// <summary>
        /// Gets the event id.
        /// </summary>
        ushort MessageId { get; }

        /// <summary>
        /// Gets the extended event data.
        /// </summary>
        [SuppressMessage("Performance", "CA1819:Properties should not return arrays", Justification = "Data should work like an array of bytes")]
        byte[] Data { get; }
    }

    /// <summary>
    /// This interface describes the format of Raw Event data that then will make
    /// it into the IEventData.
    /// 
    /// The IEvenQueue will create event objects that supply read-only access
    /// to the underlying data.
    /// </summary>
    public interface IRawEventData
    {
        /// <summary>
        /// Gets the timestamp of the event.
        /// </summary>
        DateTime Timestamp { get; }

        /// <summary>
        /// Gets the minimum severity level that should trigger the event.
        /// </summary>
        EventSeverity Severity { get; }

        /// <summary>
        /// Gets the subsystem that triggered the event.
        /// </summary>
        ushort ComponentId { get; }

        /// <summary>
        /// Gets the event id.
        /// </summary>
        ushort MessageId { get; }

        /// <summary>
        /// Gets the extended event data.
        /// </summary>
        [SuppressMessage("Performance", "CA1819:Properties should not return arrays", Justification = "Data should work like an array of bytes")]
        byte[] Data { get; }
    }

    /// <summary>
    /// Defines the interface for a queue of event data, and where events can be added into the queue.
    /// </summary>
    public interface IEventQueue : IDisposable
    {
        /// <summary>
        /// Closes the event queue.
        /// </summary>
        void Close();

        /// <summary>
        /// Gets the guid of the event.
        /// </summary>
        Guid EventQueueGuid { get; }

        /// <summary>
        /// Gets the type of the event queue
        /// </summary>
        EventQueueType Type { get; }

        /// <summary>
        /// Posts a multiple entries the event queue.
        /// </summary>
        /// <param name="source">The source of the event.</param>
        /// <param name="severity">The minimum severity of the event.</param>
        /// <param name="eventFormat">The details of the event.</param>
        /// <param name="rawEventData">Extended event data.</param>
        void Post(string source, EventSeverity severity, ushort eventFormat, byte[] rawEventData);

        /// <summary>
        /// Posts a single event to the event queue.
        /// </summary>
        /// <param name="eventData">The event data to post.</param>
        void Post(IEventData eventData);


        /// <summary>
        /// Posts a set of events to the event queue.
        /// </summary>
        /// <param name="multipleEvents">Events to post.</param>
        void Post(IEnumerable<IEventData> multipleEvents);

        /// <summary>
        /// Validates the event log queue.
        /// </summary>
        void ProviderValidate();
    }

    /// <summary>
    /// Defines the interface for a component that subscribes to event queues.
    /// </summary>
    public interface IConsumerEventQueue : IDisposable
    {
        /// <summary>
        /// Closes the event queue.
        /// </summary>
        void Close();


        /// <summary>
        /// Gets the guid of the event queue.
        /// </summary>
        Guid EventQueueGuid { get; }

        /// <summary>
        /// Gets the event queue type
        /// </summary>
        EventQueueType Type { get; }

        /// <summary>
        /// Fetches all events of the requested minimum severity from the given source.
        /// </summary>
        /// <param name="source">Optional.  The event source of interest.  All sources are used if not supplied.</param>
        /// <param name="severity">Optional.  The minimum severity of interest.  All severities are used if not supplied.</param>
        /// <returns>The collection of events of the requested type.</returns>
        IEnumerable<IEventData> Fetch(string source = null, SeverityLevel severity = SeverityLevel.All);

        /// <summary>
        /// Fetches events of the requested minimum severity from the given source 
        /// in the specified preceding period.
        /// </summary>
        /// <param name="period">The period up to the present time to fetch events from.</param>
        /// <param name="source">Optional.  The event source of interest.  All sources are used if not supplied.</param>
        /// <param name="severity">Optional.  The minimum severity of interest.  All severities are used if not supplied.</param>
        /// <returns>The collection of events of the requested type from the requested period.</returns>
        IEnumerable<IEventData> Fetch(TimeSpan period, string source = null, SeverityLevel severity = SeverityLevel.All);

        /// <summary>
        /// Fetches all events of the requested minimum severity from a given source back
        /// to the specified date.
        /// </summary>
        /// <param name="earliest">All events from this date to the present time will be returned.</param>
        /// <param name="source">Optional.  The event source of interest.  All sources are used if not supplied.</param>
        /// <param name="severity">Optional.  The minimum severity of interest.  All severities are used if not supplied.</param>
        /// <returns>The collection of events of the requested type from the requested start time.</returns>
        IEnumerable<IEventData> Fetch(DateTime earliest, string source = null, SeverityLevel severity = SeverityLevel.All);

        /// <summary>
        /// Fetches all events of the requested minimum severity from a given source back
        /// to the specified date.
        /// </summary>
        /// <param name="startIndex">Sets the start index of the fetch.  Records closest to the startIndex will be fetched.</param>
        /// <param name="source">Optional.  The event source of interest.  All sources are used if not supplied.</param>
        /// <param name="severity">Optional.  The minimum severity of interest.  All severities are used if not supplied.</param>
        /// <returns>The collection of events of the requested type from the requested start time.</returns>
        IEnumerable<IEventData> Fetch(int startIndex, string source = null, SeverityLevel severity = SeverityLevel.All);

        /// <summary>
        /// Validates the event log queue.
        /// </summary>
        void Validate();
    }

    /// <summary>
    /// Defines the interface to a Subscriber
    /// </summary>
    public interface ISubscriberEventQueue
    {
        /// <summary>
        /// Gets the queue's unique identifier,
        /// </summary>
        Guid QueueId { get; }


        /// <summary>
        /// Gets the name of the event log.
        /// </summary>
        string LogName { get; }

        /// <summary>
        /// gets the record length of the file
        /// </summary>
        uint RecordLength { get; }

        /// <summary>
        /// Gets a list of the sources in the event log.
        /// </summary>
        Dictionary<string, ushort> Sources { get; }
    }

    /// <summary>
    /// Opens or creates a queue for posting. The signing parameters are only needed while the queue
    /// is being created.
    /// </summary>
    public interface IProvider
    {
        IEventQueue OpenQueue(bool create, Guid queueId, string Name, EventQueueSigningParameters signingParameters, EventQueueMetadata metadata);
    }

    /// <summary>
    /// Read-side access: a subscription handle for one queue, and the ids of the available queues.
    /// </summary>
    public interface IConsumer
    {
        ISubscriberEventQueue OpenQueue(Guid eventQueueId);
        List<Guid> ListQueues();
    }

    /// <summary>
    /// Combines posting and reading with file-level access to the queues. The recordLength given to
    /// GetEventFileBytes is meant to match the queue's RecordLength.
    /// </summary>
    public interface IEventQueueController : IProvider, IConsumer
    {
        List<ISubscriberEventQueue> ListSubscriptions();

        ISubscriberEventQueue GetQueueSubscription(Guid qID);

        List<string> GetEventQueueFileList(Guid qID);

        byte[] GetEventFileBytes(string eventFile, int recordLength);

        int GetEventLogCount();
    }

}
