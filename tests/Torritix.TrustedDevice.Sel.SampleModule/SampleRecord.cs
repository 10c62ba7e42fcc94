using Torritix.TrustedDevice.Sel.Interfaces;

namespace Torritix.TrustedDevice.Sel.SampleModule
{
    /// <summary>
    /// A record type of a module assembly, found by SecureEventRecord only through its scan of the
    /// module DLLs beside the library.
    /// </summary>
    [EventRecord(SampleQueueId, 21, 4)]
    public class SampleRecord : SecureEventRecord
    {
        public const string SampleQueueId = "{5a3e0c4e-7d0b-4c52-9f6e-2b1f3c4d5e60}";
    }
}
