/*
 * Tests SecureEventRecord against record types declared with EventRecord attributes. The
 * constructor should take its ids and severity from the attribute that matches the message id.
 * GetBytes should write a fixed binary layout, and Deserialize should read it back as the most
 * specific class it can find for the queue, component and message. The tests also cover conversion
 * from raw and generic events, ToString formats, equality across IEventData types, and JSON and
 * XML serialization.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Torritix.TrustedDevice.Sel.Interfaces.Tests
{
    public class SecureEventRecordTests
    {
        /// <summary>
        /// One fixed time down to milliseconds, so that ticks, equality and the timestamp text in
        /// ToString can be compared exactly.
        /// </summary>
        private static readonly DateTime Time = new DateTime(2026, 12, 13, 10, 30, 15, 123);

        [Fact]
        public void ConstructorTakesIdsFromTheAttributeThatMatchesTheMessageId()
        {
            var first = new SensorRecord();
            // Message id 2 selects its own attribute, which also sets severity to Error; the
            // default constructor takes message 1.
            var second = new SensorRecord(2);

            Assert.Equal(7, first.ComponentId);
            Assert.Equal(1, first.MessageId);
            Assert.Equal(2, second.MessageId);
            Assert.Equal(EventSeverity.Error, second.Severity);
        }

        [Fact]
        public void ConstructorRefusesUndecoratedClassesAndUnknownMessageIds()
        {
            Assert.Throws<Exception>(() => new UndecoratedRecord());
            // Message 5 has no matching attribute on SensorRecord, so the constructor is expected
            // to throw, as it does for a class with no attribute.
            Assert.Throws<Exception>(() => new SensorRecord(5));
        }

        [Fact]
        public void GetBytesAndDeserializeRoundTripTheDerivedRecord()
        {
            var record = new SensorRecord(2) { Text = "hot", Timestamp = Time, Severity = EventSeverity.Warning };

            var read = SecureEventRecord.Deserialize(TestQueue.Guid, record.GetBytes());

            var sensor = Assert.IsType<SensorRecord>(read);
            Assert.Equal("hot", sensor.Text);
            // Equality across the round trip covers the header fields and Data, which holds the
            // encoded Text.
            Assert.Equal(record, sensor);
        }

        [Fact]
        public void GetBytesWritesTheFixedLayout()
        {
            var record = new SecureEventRecord { Timestamp = Time, Severity = EventSeverity.Verbose, ComponentId = 0x0102, MessageId = 0x0304, Data = new byte[] { 0xAA, 0xBB, 0xCC } };

            var bytes = record.GetBytes();

            // The layout is timestamp ticks (8 bytes), severity as a uint (4), component id (2),
            // message id (2), then a data length as an int (4) and the data. For 3 data bytes that
            // gives 8+4+2+2+4+3 = 23.
            Assert.Equal(23, bytes.Length);
            Assert.Equal(Time.Ticks, BitConverter.ToInt64(bytes, 0));
            Assert.Equal(4u, BitConverter.ToUInt32(bytes, 8));
            Assert.Equal(0x0102, BitConverter.ToUInt16(bytes, 12));
            Assert.Equal(0x0304, BitConverter.ToUInt16(bytes, 14));
            Assert.Equal(3, BitConverter.ToInt32(bytes, 16));
            Assert.Equal(new byte[] { 0xAA, 0xBB, 0xCC }, bytes.Skip(20));
        }

        [Fact]
        public void DeserializeMatchesWildcardQueueAndFallsBackToTheBaseRecord()
        {
            // The record attribute is expected to match a new random queue Guid, while
            // SensorRecord under such a queue falls back to the base class.
            var anyQueue = SecureEventRecord.Deserialize(Guid.NewGuid(), new AnyQueueRecord().GetBytes());
            var otherQueue = SecureEventRecord.Deserialize(Guid.NewGuid(), new SensorRecord().GetBytes());
            // Message 99 has no record type, so the base class is used and keeps the raw Data.
            var unknown = SecureEventRecord.Deserialize(TestQueue.Guid,
                new SecureEventRecord { ComponentId = 7, MessageId = 99, Data = new byte[] { 5 } }.GetBytes());

            Assert.IsType<AnyQueueRecord>(anyQueue);
            Assert.Equal(typeof(SecureEventRecord), otherQueue.GetType());
            Assert.Equal(typeof(SecureEventRecord), unknown.GetType());
            Assert.Equal(new byte[] { 5 }, unknown.Data);
        }

        [Fact]
        public void DeserializeRefusesNullAndShortBuffers()
        {
            Assert.Throws<ArgumentNullException>(() => SecureEventRecord.Deserialize(TestQueue.Guid, null));
            // Fifteen bytes cannot hold the 16-byte header of ticks, severity and both ids, so
            // reading is expected to fail.
            Assert.Throws<ArgumentOutOfRangeException>(() => SecureEventRecord.Deserialize(TestQueue.Guid, new byte[15]));
            // Exactly 16 bytes, with no length field, is expected to read as a record whose Data
            // is null.
            Assert.Null(SecureEventRecord.Deserialize(TestQueue.Guid, new byte[16]).Data);
        }

        [Fact]
        public void DeserializeFindsRecordTypesInModuleAssemblies()
        {
            // The const is compiled in, so naming it does not load the module assembly.
            var queue = new Guid(SampleModule.SampleRecord.SampleQueueId);
            // Component 21 and message 4 match the attribute on SampleRecord, which lives only in
            // the module assembly.
            var bytes = new SecureEventRecord { ComponentId = 21, MessageId = 4 }.GetBytes();

            var read = SecureEventRecord.Deserialize(queue, bytes);

            Assert.Equal("Torritix.TrustedDevice.Sel.SampleModule.SampleRecord", read.GetType().FullName);
            Assert.Equal(queue, read.GetQueueGuid());
        }

        [Fact]
        public void ConvertersBuildTypedRecordsAndKeepTypedOnes()
        {
            var data = Encoding.UTF8.GetBytes("cold");
            var raw = new RawEvent { Timestamp = Time, Severity = EventSeverity.Information, ComponentId = 7, MessageId = 2, Data = data };
            var typed = new SensorRecord();

            // Translate should keep severity and timestamp from the raw event and decode Text from
            // its Data.
            var translated = Assert.IsType<SensorRecord>(SecureEventRecord.Translate(TestQueue.Guid, raw));
            var built = Assert.IsType<SensorRecord>(SecureEventRecord.GetEventObject(TestQueue.Guid, 7, 1, EventSeverity.Debug, Time, data));
            var converted = Assert.IsType<SensorRecord>(SecureEventRecord.FromGenericEvent(TestQueue.Guid, new EventData(raw)));

            Assert.Equal("cold", translated.Text);
            Assert.Equal(EventSeverity.Information, translated.Severity);
            Assert.Equal(Time, translated.Timestamp);
            Assert.Equal("cold", built.Text);
            Assert.Equal(1, built.MessageId);
            Assert.Equal("cold", converted.Text);
            // An event that is already a typed record is expected back as the same instance, not a
            // copy.
            Assert.Same(typed, SecureEventRecord.FromGenericEvent(TestQueue.Guid, typed));
        }

        [Fact]
        public void ToStringShowsDataAndHeader()
        {
            var record = new SensorRecord { Text = "hot", Timestamp = Time };

            // A record without data prints "<empty>", and raw data prints as dash-separated hex.
            Assert.Equal("<empty>", new SecureEventRecord().ToString());
            Assert.Equal("0A-FF", new SecureEventRecord { Data = new byte[] { 0x0A, 0xFF } }.ToString());
            Assert.Equal("text=hot", record.ToString());
            // The header adds component, id and severity before the data text; passing true alone
            // also puts the timestamp first.
            Assert.Equal("Component: 7 Id: 1 Error text=hot", record.ToString(true, false));
            Assert.Equal($"{Time} Component: 7 Id: 1 Error text=hot", record.ToString(true));
        }

        [Fact]
        public void EqualsAndHashCodeCompareAnyEventData()
        {
            var record = new SecureEventRecord { Timestamp = Time, ComponentId = 3, MessageId = 4, Data = new byte[] { 1, 2 } };
            // Severity differs from the record (Fatal), yet Equals is expected true, so severity
            // takes no part in equality.
            var same = new EventData { Timestamp = Time, Severity = EventSeverity.Fatal, ComponentId = 3, MessageId = 4, Data = new byte[] { 1, 2 } };
            var copy = SecureEventRecord.FromGenericEvent(Guid.Empty, same);

            Assert.True(record.Equals(same));
            Assert.True(record.Equals((object)copy));
            Assert.Equal(record.GetHashCode(), copy.GetHashCode());
            same.Data = new byte[] { 1, 3 };
            Assert.False(record.Equals(same));
            same.Data = null;
            // Null Data against a two-byte array is expected to compare unequal, not throw.
            Assert.False(record.Equals(same));
        }

        [Fact]
        public void RecordsSerializeToJsonAndXml()
        {
            var record = new SecureEventRecord { Timestamp = Time, Severity = EventSeverity.Warning, ComponentId = 3, MessageId = 4, Data = new byte[] { 1 } };

            var json = JObject.Parse(JsonConvert.SerializeObject(record));
            var serializer = new XmlSerializer(typeof(SecureEventRecord));
            var xml = new StringWriter();
            serializer.Serialize(xml, record);
            var fromXml = (SecureEventRecord)serializer.Deserialize(new StringReader(xml.ToString()));

            // JSON is expected to hold only these four camel-case header names; Data does not
            // appear among them.
            Assert.Equal(new[] { "timestamp", "severity", "componentId", "messageId" }, json.Properties().Select(p => p.Name));
            Assert.Equal(3, JsonConvert.DeserializeObject<SecureEventRecord>(json.ToString()).ComponentId);
            Assert.Equal(record, fromXml);
        }
    }
}
