/*
 * Tests the helpers around SecureEventRecord. A collection built for one queue is expected to keep
 * every event it is given as a typed record. The ushort ToString extensions are expected to print
 * enum names for a known queue and component, and plain numbers otherwise. The tests also cover
 * conversion of events to IoA event data, and the exception messages, including one kept through
 * BinaryFormatter.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;

namespace Torritix.TrustedDevice.Sel.Interfaces.Tests
{
    public class HelperTests
    {
        [Fact]
        public void CollectionStoresConvertedRecords()
        {
            var reading = new EventData { ComponentId = 7, MessageId = 1 };
            // The same reading goes in twice, so the collection starts with message ids 1, 1.
            var collection = new SecureEventRecordCollection(TestQueue.Guid, new IEventData[] { reading, reading });

            collection.Add(new EventData { ComponentId = 7, MessageId = 2 });
            // Add gives 1, 1, 2, and the setter then replaces index 1, giving the expected 1, 2,
            // 2.
            collection[1] = new EventData { ComponentId = 7, MessageId = 2 };
            var copy = new IEventData[3];
            collection.CopyTo(copy, 0);

            Assert.All(collection, r => Assert.IsType<SensorRecord>(r));
            Assert.Equal(new ushort[] { 1, 2, 2 }, copy.Select(r => r.MessageId));
            // A plain EventData is looked up among SensorRecord items, so Contains must compare
            // event fields, not types or references.
            var found = collection.Contains(reading);
            Assert.True(found);
            // Removes one of the three items, which leaves the count of 2 checked next.
            Assert.True(collection.Remove(copy[0]));
            Assert.Equal(2, collection.Count);
        }

        [Fact]
        public void IdsPrintTheirEnumNamesOrNumbers()
        {
            Assert.Equal("Sensor", ((ushort)7).ToString(TestQueue.Guid));
            Assert.Equal("Alarm", ((ushort)2).ToString(TestQueue.Guid, 7));
            // Component 8 has no enum name in the test queue, so the number itself is printed.
            Assert.Equal("8", ((ushort)8).ToString(TestQueue.Guid));
            Assert.Equal("2", ((ushort)2).ToString(TestQueue.Guid, 8));
            // An unknown queue Guid falls back to the number even for component 7.
            Assert.Equal("7", ((ushort)7).ToString(Guid.NewGuid()));
            Assert.Equal(TestQueue.Guid, new SensorRecord().GetQueueGuid());
            // A plain EventData has no queue attribute, so Guid.Empty is expected.
            Assert.Equal(Guid.Empty, new EventData().GetQueueGuid());
        }

        [Fact]
        public void EventsConvertToIoAEventData()
        {
            var raw = new RawEvent { Timestamp = DateTime.Now, Severity = EventSeverity.Debug, ComponentId = 7, MessageId = 2, Data = new byte[] { 4 } };
            var copied = new EventData(raw);
            // Changes the source array after the copy; the later assertion expects EventData to
            // hold its own copy of Data.
            raw.Data[0] = 5;

            var converted = IoAEventConversionHelpers.FromIEventData(new IEventData[] { new SensorRecord(2) { Text = "x" }, copied });

            Assert.Equal(new byte[] { 4 }, copied.Data);
            // A plain EventData is expected back equal to the input, while a SensorRecord keeps
            // its MessageId.
            Assert.Equal(copied, converted[1]);
            Assert.Equal(2, converted[0].MessageId);
            // Null input is expected to give an empty result rather than throw.
            Assert.Empty(IoAEventConversionHelpers.FromIEventData(null));
        }

        [Fact]
        public void ExceptionsCarryDefaultAndComposedMessages()
        {
            const string unknown = "An unknown secure event log error occurred.";

            Assert.Equal(unknown, new SecureEventLogException().Message);
            Assert.Equal(unknown, new SecureEventLogQueueNotFoundException().Message);
            // An inner exception does not change the default message.
            Assert.Equal(unknown, new SecureEventLogException(new IOException()).Message);
            Assert.Equal("Unsupported option: v for p is not supported", new SecureEventLogUnsupportedOptionException("p", "v").Message);
            Assert.Equal("queue q already exists", new SecureEventLogQueueExistsException("q").Message);
            Assert.Equal("queue q not found", new SecureEventLogQueueNotFoundException("q").Message);

            var stream = new MemoryStream();
            // Round-trips through BinaryFormatter, so the exception must keep its message when
            // serialized.
            new BinaryFormatter().Serialize(stream, new SecureEventLogGeneralException("broken"));
            stream.Position = 0;
            var read = Assert.IsType<SecureEventLogGeneralException>(new BinaryFormatter().Deserialize(stream));
            Assert.Equal("broken", read.Message);
        }
    }
}
