/*
 * Builds a door-opened record from the first command-line argument, or "admin" when none is given,
 * and turns it into bytes. It then reads the bytes back through SecureEventRecord.Deserialize
 * under the queue Guid and prints the class that was chosen, the full text with header, and the
 * component and message ids as text looked up for that queue.
 */
using System;
using System.Text;
using Torritix.TrustedDevice.Sel.Interfaces;

namespace Example
{
    [ComponentId(Program.QueueId)]
    public enum Component : ushort
    {
        Door = 1,
    }

    [MessageId(Program.QueueId, 1)]
    public enum DoorMessage : ushort
    {
        Opened = 1,
    }

    /// <summary>
    /// A door event that keeps the user who opened the door in Data.
    /// </summary>
    [EventRecord(Program.QueueId, 1, 1)]
    public class DoorOpenedRecord : SecureEventRecord
    {
        /// <summary>
        /// Kept only in Data as UTF-8 bytes, with no length or other framing of its own.
        /// </summary>
        public string User { get; set; }

        protected override void SerializeData()
        {
            // A null User is written as an empty array, so it reads back as "" rather than null.
            this.Data = Encoding.UTF8.GetBytes(this.User ?? "");
        }

        protected override void DeserializeData()
        {
            // Null Data also yields "", so User is never null after reading.
            this.User = this.Data == null ? "" : Encoding.UTF8.GetString(this.Data);
        }

        protected override string StringData()
        {
            return $"opened by {this.User}";
        }
    }

    public static class Program
    {
        /// <summary>
        /// Must stay a const string, because attribute arguments in C# have to be compile-time
        /// constants.
        /// </summary>
        public const string QueueId = "{3f2c8a10-94b7-4d21-a6e5-0c7d9e1b2a43}";

        public static void Main(string[] args)
        {
            var queue = new Guid(QueueId);
            var record = new DoorOpenedRecord { User = args.Length > 0 ? args[0] : "admin" };

            var read = SecureEventRecord.Deserialize(queue, record.GetBytes());

            Console.WriteLine(read.GetType().Name);
            Console.WriteLine(read.ToString(true));
            Console.WriteLine($"{read.ComponentId.ToString(queue)} {read.MessageId.ToString(queue, read.ComponentId)}");
        }
    }
}
