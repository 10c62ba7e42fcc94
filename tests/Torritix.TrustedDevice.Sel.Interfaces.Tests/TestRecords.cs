/*
 * Test fixtures for the event-record library: one queue id and its Guid, component and message
 * enums tagged with that id, record types with and without EventRecord attributes, and a settable
 * raw event. SensorRecord keeps its Text as UTF-8 bytes in Data.
 */
using System;
using System.Text;

namespace Torritix.TrustedDevice.Sel.Interfaces.Tests
{
    public static class TestQueue
    {
        public const string Id = "{0b9c4f0e-1d2a-4e3b-8c5d-6e7f8091a2b3}";
        /// <summary>
        /// Parsed from Id once, when the type is first used; a malformed Id would make that type
        /// initialization throw.
        /// </summary>
        public static readonly Guid Guid = new Guid(Id);
    }

    [ComponentId(TestQueue.Id)]
    public enum TestComponent : ushort
    {
        Sensor = 7,
    }

    /// <summary>
    /// The 7 here matches TestComponent.Sensor, tying these message values to that component.
    /// </summary>
    [MessageId(TestQueue.Id, 7)]
    public enum SensorMessage : ushort
    {
        Reading = 1,
        Alarm = 2,
    }

    /// <summary>
    /// A record type as callers write them: two messages of one component, with a text field kept
    /// in Data.
    /// </summary>
    [EventRecord(TestQueue.Id, 7, 1)]
    [EventRecord(TestQueue.Id, 7, 2)]
    public class SensorRecord : SecureEventRecord
    {
        public SensorRecord() { }

        public SensorRecord(ushort messageId) : base(messageId) { }

        public string Text { get; set; }

        protected override void SerializeData()
        {
            // A null Text is written as an empty byte array, so reading it back gives "" rather
            // than null.
            this.Data = Encoding.UTF8.GetBytes(this.Text ?? "");
        }

        protected override void DeserializeData()
        {
            // Only a null Data gives a null Text; an empty array gives "".
            this.Text = this.Data == null ? null : Encoding.UTF8.GetString(this.Data);
        }

        protected override string StringData()
        {
            return $"text={this.Text}";
        }
    }

    /// <summary>
    /// Carries the implicit-match value instead of TestQueue.Id, with component 9 and message 9.
    /// </summary>
    [EventRecord(EventRecordAttribute.SystemEventQueueImplicitMatchValue, 9, 9)]
    public class AnyQueueRecord : SecureEventRecord
    {
    }

    public class UndecoratedRecord : SecureEventRecord
    {
    }

    /// <summary>
    /// A raw event as the event log service hands it in.
    /// </summary>
    public class RawEvent : IRawEventData
    {
        public DateTime Timestamp { get; set; }
        public EventSeverity Severity { get; set; }
        public ushort ComponentId { get; set; }
        public ushort MessageId { get; set; }
        public byte[] Data { get; set; }
    }
}
