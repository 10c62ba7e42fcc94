using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Serialization;

namespace Torritix.TrustedDevice.Sel.Interfaces
{
    /// <summary>
    /// Abstract class representing an event record.  
    /// Derived classes will represent specific events from an event queue of some sort.
    ///
    /// All event queues are considered secure, but the source can be used to filter to the type of event queue
    /// the logs should be folded into.
    ///
    /// used polymorphically in lists, and in the event log 
    ///
    ///  DO NOT ADD OR REMOVE FIELDS TO THIS CLASS - This class needs to match the TDOS _pre_command_response_t structure in upstream NVRAM code
    /// </summary>
    [XmlRoot]
    [JsonObject]
    public class SecureEventRecord : IEventData, IEquatable<IEventData>
    {
        #region Fields

        /// <summary>
        /// The fixed binary layout is ticks (8 bytes) at 0, severity (4) at 8, component id (2) at
        /// 12, message id (2) at 14, then the data length (4) at 16 and the data bytes from 20. The
        /// header is therefore 16 bytes.
        /// </summary>
        private const int timeStampOffset = 0;
        private const int severityOffset = timeStampOffset + 8;
        private const int componentIdOffset = severityOffset + sizeof(uint);
        private const int messageIdOffset = componentIdOffset + sizeof(ushort);
        private const int dataOffset = messageIdOffset + sizeof(ushort);

        /// <summary>
        /// Cache of every type seen that implements IEventData, not only matching ones. Access goes
        /// through _resolveLock.
        /// </summary>
        private static readonly List<Type> eventRecordTypes = new List<Type>();
        private static bool _loadedAssemblies = false;
        private static Object _resolveLock = new Object();
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the SecureEventRecord class.
        /// Invoked by derived classes.
        /// </summary>
        public SecureEventRecord()
            : this(UInt16.MaxValue)
        {
        }

        /// <summary>
        /// Initializes a new instance of the SecureEventRecord class.
        /// </summary>
        /// <param name="messageId">Event id, as specified in event decoder config file.</param>
        /// <param name="severity">Optional.  Severity of the event.  Overrides
        /// the default in the event descriptor.</param>
        /// <param name="timeStamp">Optional.  Timestamp of the event.  The
        /// current time is used if not supplied.</param>
        public SecureEventRecord(UInt16 messageId, EventSeverity? severity = null, DateTime? timeStamp = null)
        {
            // A messageId of UInt16.MaxValue, which the parameterless constructor passes, selects
            // the first EventRecordAttribute; any other value must equal that attribute's message
            // id.
            foreach (Attribute attribute in Attribute.GetCustomAttributes(this.GetType()))
            {
                if (attribute is EventRecordAttribute)
                {
                    EventRecordAttribute qAttribute = attribute as EventRecordAttribute;
                    if (messageId == UInt16.MaxValue || messageId == qAttribute.MessageId)
                    {
                        this.ComponentId = qAttribute.ComponentId;
                        this.MessageId = qAttribute.MessageId;
                        // Default severity is Error and the default timestamp is local now; both
                        // are later replaced by SetRecordData when the record is built from stored
                        // data.
                        this.Severity = severity != null ? (EventSeverity)severity : EventSeverity.Error;
                        this.Timestamp = timeStamp != null ? (DateTime)timeStamp : DateTime.Now;
                        return;  // We found the correct attribute, so it is safe to return
                    }
                }
            }

            //This class should never be instantiated if it doesn't have a decorated type with the component/message ids
            if (!this.GetType().Equals(typeof(SecureEventRecord)))
            {
                // A derived class with no matching EventRecordAttribute throws here. The base
                // class is allowed so that unmatched events can fall back to it.
                throw new Exception($"class {this.GetType()} is not decorated for use as an event record");
            }
        }


        /// <summary>
        /// Overwrites the ids from the attribute with the actual values, then calls DeserializeData
        /// so that derived classes can parse Data into their own fields. Data is copied and not
        /// shared with the caller. A null data argument leaves Data as it was.
        /// </summary>
        protected void SetRecordData(DateTime timeStamp, EventSeverity severity,
            UInt16 componentId, UInt16 messageId,
            byte[] data)
        {
            this.Timestamp = timeStamp;
            this.Severity = severity;
            this.ComponentId = componentId;
            this.MessageId = messageId;
            if (data != null)
            {
                this.Data = new byte[data.Length];
                data.CopyTo(this.Data, 0);
            }
            DeserializeData();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the Timestamp of the event.
        /// </summary>
        [XmlElement]
        [JsonProperty(PropertyName = "timestamp")]
        public DateTime Timestamp { get; set; }

        /// <summary>
        /// Gets or sets the minimum severity level of the event.
        /// </summary>
        [XmlElement]
        [JsonProperty(PropertyName = "severity")]
        public EventSeverity Severity { get; set; }

        /// <summary>
        /// Gets or sets the Event identifier.
        /// </summary>
        [XmlElement]
        [JsonProperty(PropertyName = "componentId")]
        public UInt16 ComponentId { get; set; }

        /// <summary>
        /// Gets or sets the Event id.
        /// </summary>
        [XmlElement]
        [JsonProperty(PropertyName = "messageId")]
        public UInt16 MessageId { get; set; }

        /// <summary>
        /// Gets or sets additional event data.
        /// </summary>
        [XmlElement]
        [JsonIgnore]
        [SuppressMessage("Performance", "CA1819:Properties should not return arrays", Justification = "Data should work like an array of bytes")]
        public byte[] Data { get; set; }
        #endregion

        #region API

        private static SecureEventRecord GetEventRecordObject(
            Guid queueGuid,
            ushort componentId,
            ushort messageId)
        {
            Type rType = GetRecordType(queueGuid, componentId, messageId);
            // The resolved type must have a public parameterless constructor, otherwise
            // GetConstructor returns null and Invoke throws NullReferenceException.
            return rType.GetConstructor(System.Type.EmptyTypes).Invoke(new object[0]) as SecureEventRecord;
        }

        public static IEventData Translate(Guid eventQueueId, IRawEventData rec)
        {
            if (rec == null)
            {
                throw new ArgumentNullException(nameof(rec));
            }
            // With ?. a resolved type that does not derive from SecureEventRecord yields null
            // instead of throwing.
            var ret = GetRecordType(eventQueueId, rec.ComponentId, rec.MessageId).GetConstructor(System.Type.EmptyTypes).Invoke(new object[0]) as SecureEventRecord;
            ret?.SetRecordData(rec.Timestamp, rec.Severity, rec.ComponentId, rec.MessageId, rec.Data);
            return ret;
        }

        public static IEventData GetEventObject(Guid queueId, ushort componentId, ushort messageId, EventSeverity severity, DateTime timeStamp, byte[] data)
        {
            var ret = GetEventRecordObject(queueId, componentId, messageId);
            ret.SetRecordData(timeStamp, severity, componentId, messageId, data);
            return ret;
        }

        private static bool IsDecoded(IEventData rec)
        {
            // Only attributes placed directly on the runtime type count, so a subclass of a
            // decorated record that has no attribute of its own is re-created here.
            foreach (var attr in rec.GetType().CustomAttributes)
            {
                if (attr.AttributeType.Equals(typeof(EventRecordAttribute)))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Converts an IEvent object to a SecureEventRecord
        /// </summary>
        /// <param name="eventQueueId"></param>
        /// <param name="rec"></param>
        /// <returns></returns>
        public static IEventData FromGenericEvent(Guid eventQueueId, IEventData rec)
        {
            if (rec == null) throw new ArgumentNullException(nameof(rec));

            if (IsDecoded(rec))
            {
                // A record that is already typed is returned as the same instance, not a copy.
                return rec;
            }

            var ret = GetEventRecordObject(eventQueueId, rec.ComponentId, rec.MessageId);
            ret.SetRecordData(rec.Timestamp, rec.Severity, rec.ComponentId, rec.MessageId, rec.Data);
            return ret;
        }

        /// <summary>
        /// Creates an SecureEventRecord object from serialized bytes
        /// </summary>
        /// <param name="eventQueueId"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static IEventData Deserialize(
            Guid eventQueueId,
            byte[] data)
        {
            if (data == null) throw new ArgumentNullException(nameof(data));
            // Checks only the 16-byte header; the 4-byte length field is optional.
            if (data.Length < dataOffset) throw new ArgumentOutOfRangeException($"data length of {data.Length} is not long enough for an event record");

            DateTime timeStamp = new DateTime(BitConverter.ToInt64(data, timeStampOffset));
            int intSeverity = BitConverter.ToInt32(data, severityOffset);
            // The message id sits at offset 14 and the component id at offset 12, even though they
            // are read in this order.
            ushort mId = BitConverter.ToUInt16(data, messageIdOffset);
            ushort cId = BitConverter.ToUInt16(data, componentIdOffset);
            byte[] recordData = null;
            if (data.Length >= dataOffset + sizeof(int))
            {
                UInt32 dataLength = BitConverter.ToUInt32(data, dataOffset);
                // The length is checked in 64-bit arithmetic, so a claimed length longer than
                // the buffer leaves Data null instead of throwing. For example, a 24-byte buffer
                // with length 4 gives 4 data bytes.
                if( dataLength != 0 && ((long)dataLength + dataOffset + sizeof(int)) <= data.Length)
                {
                    recordData = new byte[dataLength];
                    // Data starts at offset 20, right after the 4-byte length field.
                    Array.Copy(data, dataOffset + sizeof(int), recordData, 0, dataLength);
                }
            }


            var ret = GetEventRecordObject(eventQueueId, cId, mId);
            // The severity is cast without validation, so values outside EventSeverity are kept as
            // they are.
            ret?.SetRecordData(timeStamp, (EventSeverity)intSeverity, cId, mId, recordData);

            return ret;
        }

        private static bool MatchType(Type e, Guid eventQueueId, ushort componentId, ushort messageId)
        {
            foreach (Attribute attribute in Attribute.GetCustomAttributes(e))
            {
                if (attribute is EventRecordAttribute)
                {
                    EventRecordAttribute qAttribute = attribute as EventRecordAttribute;
                    // An attribute passes when its queue id is the requested one or Guid.Empty.
                    // After that, component and message ids must both match.
                    if (!(qAttribute.QueueId.Equals(eventQueueId)))
                    {
                        if (!qAttribute.QueueId.Equals(Guid.Empty))
                        {
                            continue;
                        }
                    }
                    if (qAttribute.ComponentId == componentId && qAttribute.MessageId == messageId)
                    {
                        return true;  // We found the correct attribute, so it is safe to return
                    }
                }
            }
            return false;
        }

        private static Type GetRecordType(Guid eventQueueId, UInt16 componentId, UInt16 messageId)
        {
            // locked for thread safety, since all the tests run simultaneously
            lock (_resolveLock)
            {
                //First just check the interfaces in the currently loaded assemblies
                foreach (Type e in eventRecordTypes)
                {
                    // Cached types are checked first, so a type found earlier wins over later
                    // assembly scans.
                    if (MatchType(e, eventQueueId, componentId, messageId))
                    {
                        return e;
                    }
                }

                // now check all the IEventData types and look for a decorator
                Assembly[] arrAssemblies = AppDomain.CurrentDomain.GetAssemblies();
                foreach (Assembly a in arrAssemblies)
                {
                    try
                    {
                        Type[] types = a.GetTypes();
                        foreach (Type t in types)
                        {
                            // Every IEventData type seen is cached, even when it does not match,
                            // so later lookups can find it without scanning again.
                            if (t.GetInterface("IEventData") != null &&
                                !(eventRecordTypes.Contains(t)))
                            {
                                eventRecordTypes.Add(t);
                                if (MatchType(t, eventQueueId, componentId, messageId))
                                {
                                    return t;
                                }
                            }
                        }
                    }
                    catch (ReflectionTypeLoadException) { /* assembly can't be reflected */}
                }
                // The directory scan for module DLLs runs at most once per process, after which
                // the flag is set.
                if (!_loadedAssemblies)
                {
                    // if running from IoA, suppress the load of additional assemblies that could conflict
                    // with the real event queue schemas that IoA depends on
                    bool? bIoA = Assembly.GetEntryAssembly()?.GetName()?.Name?.Equals("Torritix.TrustedDevice.Service", StringComparison.InvariantCulture);
                    if (!bIoA.GetValueOrDefault())
                    {
                        List<string> trustedDeviceModuleDLLs = new List<string>();
                        // Searches the folder of this assembly and all its subfolders for module
                        // DLLs.
                        foreach (var f in System.IO.Directory.EnumerateFiles(System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
                            "Torritix.TrustedDevice.*.dll",
                            System.IO.SearchOption.AllDirectories))
                        {
                            trustedDeviceModuleDLLs.Add(f);
                        }
                        // Reflection-only loading does not resolve dependencies by itself; this
                        // handler resolves them so that GetExportedTypes can work.
                        AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve += CurrentDomain_ReflectionOnlyAssemblyResolve;
                        try
                        {
                            foreach (var f in trustedDeviceModuleDLLs)
                            {
                                try
                                {
                                    // Types are inspected reflection-only, and only matching
                                    // candidates are loaded for execution through Assembly.Load,
                                    // because a reflection-only Type cannot be constructed.
                                    var key = AssemblyName.GetAssemblyName(f);
                                    var mod = Assembly.ReflectionOnlyLoad(key.FullName);

                                    var exported = mod.GetExportedTypes();
                                    foreach (Type t in exported)
                                    {
                                        if (t.GetInterface("IEventData") != null &&
                                            !(eventRecordTypes.Contains(t.Name)))
                                        {
                                            Type t2 = Assembly.Load(key).GetType(t.FullName);
                                            eventRecordTypes.Add(t2);
                                            if (MatchType(t2, eventQueueId, componentId, messageId))
                                            {
                                                return t2;
                                            }
                                        }
                                    }
                                }
                                catch (Exception) { }
                            }
                            // Set only after the scan finishes; a return from inside the loop
                            // leaves it false, so the next unmatched lookup scans the directory
                            // again.
                            _loadedAssemblies = true;
                        }
                        finally
                        {
                            // The handler is always removed, so it does not stay attached to the
                            // AppDomain after the scan.
                            AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve -= CurrentDomain_ReflectionOnlyAssemblyResolve;
                        }
                    }
                    else
                    {
                        _loadedAssemblies = true;
                    }
                }
            }

            // Just return the base if no match is found
            return typeof(SecureEventRecord);
        }

        static Assembly CurrentDomain_ReflectionOnlyAssemblyResolve(object sender, ResolveEventArgs args)
        {
            return Assembly.ReflectionOnlyLoad(args.Name);
        }

        /// <summary>
        /// Converts the instance to a string.
        /// </summary>
        /// <returns>The string representation of the instance.</returns>
        sealed override public string ToString()
        {
            // Sealed, so derived records change their text through StringData instead.
            return this.StringData() ?? "<empty>";
        }

        /// <summary>
        /// Gets the underlying representation of the event
        /// </summary>
        /// <returns></returns>
        public byte[] GetBytes()
        {
            // SerializeData runs first so a derived class can write its fields into Data before
            // the buffer size is worked out. For example, 3 data bytes give a 23-byte buffer.
            this.SerializeData();
            byte[] buffer = new byte[dataOffset + sizeof(UInt32) + ((this.Data == null) ? 0 : this.Data.Length)];
            BitConverter.GetBytes(this.Timestamp.Ticks).CopyTo(buffer, timeStampOffset);
            BitConverter.GetBytes((UInt32)this.Severity).CopyTo(buffer, severityOffset);
            BitConverter.GetBytes(this.ComponentId).CopyTo(buffer, componentIdOffset);
            BitConverter.GetBytes(this.MessageId).CopyTo(buffer, messageIdOffset);
            BitConverter.GetBytes((this.Data == null) ? 0 : this.Data.Length).CopyTo(buffer, dataOffset);
            this.Data?.CopyTo(buffer, dataOffset + sizeof(int));
            return buffer;
        }

        /// <summary>
        /// virtual method called when the object data needs to be serialized.
        ///
        /// This allows derived
        /// classes to serialize derived variable if required
        /// </summary>
        protected virtual void SerializeData()
        {
            ;
        }

        /// <summary>
        /// virtual method called when the object data needs to be Deserialized.
        ///
        /// This allows derived
        /// classes to Deserialize derived variable if required
        /// </summary>
        protected virtual void DeserializeData()
        {
            ;
        }

        /// <summary>
        /// Virtual method to convert the data into a string.  Intended
        /// to be overridden by derived classes.
        /// </summary>
        /// <returns>The string data.</returns>
        protected virtual string StringData()
        {
            if (this.Data == null) return null;

            return BitConverter.ToString(this.Data);
        }

        /// <summary>
        /// Compares against any IEventData, so a SecureEventRecord and an EventData with the same
        /// fields are equal here. EventData.Equals only accepts EventData, so the two are not
        /// symmetric.
        /// </summary>
        public bool Equals(IEventData other)
        {
            if (other == null)
            {
                return false;
            }
            if (this.ComponentId != other.ComponentId)
            {
                return false;
            }
            if (this.MessageId != other.MessageId)
            {
                return false;
            }
            if (this.Severity != other.Severity)
            {
                return false;
            }
            if (this.Timestamp != other.Timestamp)
            {
                return false;
            }
            if ((this.Data != null && other.Data == null) ||
                (this.Data == null && other.Data != null))
            {
                return false;
            }
            if (this.Data == null)
            {
                return true;
            }
            if (this.Data.Length != other.Data.Length)
            {
                return false;
            }
            for (int x = 0; x < this.Data.Length; x++)
            {
                if (this.Data[x] != other.Data[x])
                {
                    return false;
                }
            }
            return true;
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as IEventData);
        }

        public override int GetHashCode()
        {
            int ret = -1384037336;
            ret = ret * -1521134295 + this.Timestamp.GetHashCode();
            ret = ret * -1521134295 + this.Severity.GetHashCode();
            ret = ret * -1521134295 + this.ComponentId.GetHashCode();
            ret = ret * -1521134295 + this.MessageId.GetHashCode();
            // Only the data length is hashed, not its bytes, which keeps the hash consistent with
            // Equals.
            return (ret * -1521134295) + (this.Data?.Length ?? 0);
        }
        #endregion
    }

    /// <summary>
    /// Defines the interface to a class that encapsulates the metadata for an event queue.
    /// </summary>
    public class EventQueueMetadata
    {
        /// <summary>
        /// Gets or sets the type of the queue, enum containing Secure and Insecure currently
        /// </summary>
        public EventQueueType QueueType { get; set; }

        /// <summary>
        /// Gets or sets the length of the record in the secure queue
        /// </summary>
        public uint RecordLength { get; set; }

        public EventQueueMetadata()
        {
        }
    }

    /// <summary>
    /// Defines the interface to a class that represents the signing key and the cryptographic parameters
    /// used when creating the queue.  Not needed after the queue object has been created, so don't
    /// keep objects of this type around - destroy it after the queue is created.
    /// </summary>
    public class EventQueueSigningParameters
    {
        /// <summary>
        /// gets or sets the signing algorithm for the queue to use
        /// </summary>
        public SecureEventLogSigningAlgorithm SigningAlgorithm { get; set; }

        /// <summary>
        /// gets or sets the signature padding algorithm to use
        /// </summary>
        public SecureEventLogSignaturePaddingAlgorithm SignaturePadding { get; set; }

        /// <summary>
        /// gets or sets the hash algorithm to use in generating the signature
        /// </summary>
        public SecureEventLogHashAlgorithm HashAlgorithm { get; set; }

        /// <summary>
        /// gets or sets the signing key
        /// </summary>
        [SuppressMessage("Performance", "CA1819:Properties should not return arrays", Justification = "need to be an array for serialization")]
        public byte[] SigningKey { get; set; }

        /// <summary>
        /// gets or set the signing key length in bytes
        /// </summary>
        public int SigningKeyLengthInBytes { get; set; }

        public EventQueueSigningParameters()
        {
        }
    }
}
