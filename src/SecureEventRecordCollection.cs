using System;
using System.Collections.Generic;

namespace Torritix.TrustedDevice.Sel.Interfaces
{
    /// <summary>
    /// implementation of the ICollection<IEventData> interface
    /// wrapper around a List. 
    /// Main purpose is to ensure that items being added
    /// are of a type that can be serialized. It will basically
    /// attempt to convert items to SecureEventRecord objects. Any non-decorated
    /// IEventData objects will end up in the base SecureEventRecord object type, where
    /// they will be stored in the data blob 
    /// </summary>
    public class SecureEventRecordCollection : ICollection<IEventData>
    {
        /// <summary>
        /// the queue id
        /// </summary>
        public Guid EventQueueId { get; set; }

        /// <summary>
        /// Every item stored here has passed through SecureEventRecord.FromGenericEvent, whether it
        /// came in through a constructor, Add or the indexer setter.
        /// </summary>
        private List<IEventData> _list = new List<IEventData>();

        /// <summary>
        /// Initializes a new instance of the SecureEventRecordCollection class.
        /// </summary>
        public SecureEventRecordCollection() { }

        /// <summary>
        /// Initializes a new instance of the SecureEventRecordCollection class.
        /// </summary>
        public SecureEventRecordCollection(Guid eventQueueId)
        {
            this.EventQueueId = eventQueueId;
        }

        /// <summary>
        /// Initializes a new instance of the SecureEventRecordCollection class.
        /// </summary>
        /// <param name="list">List of IEventData objects</param>
        /// <exception cref="ArgumentNullException">thrown if list is null</exception>
        public SecureEventRecordCollection(Guid eventQueueId, IEnumerable<IEventData> list)
        {
            // The queue id is set before the loop because FromGenericEvent uses it to pick the
            // record type for each item.
            if (list == null)
            {
                throw new ArgumentNullException(nameof(list));
            }
            this.EventQueueId = eventQueueId;
            foreach (IEventData rec in list)
            {
                // A type already decorated with EventRecordAttribute is stored as given; any other
                // type becomes a new record of the type matched by queue, component and message
                // id, or the base SecureEventRecord if none matches.
                this._list.Add(SecureEventRecord.FromGenericEvent(this.EventQueueId, rec));
            }
        }

        /// <summary>
        /// Gets the count
        /// </summary>
        public int Count
        {
            get
            {
                return this._list.Count;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the IsReadOnly property returns true.
        /// </summary>
        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Adds an item to the, ICollection&lt;IRawEventData;&gt;.
        /// </summary>
        /// <param name="item"></param>
        public void Add(IEventData item)
        {
            // Add uses whatever EventQueueId holds at this moment, so setting EventQueueId later
            // does not re-type items that were added earlier.
            this._list.Add(SecureEventRecord.FromGenericEvent(this.EventQueueId, item));
        }

        /// <summary>
        /// Removes all items from the, ICollection&lt;IRawEventData;&gt;.
        /// </summary>
        public void Clear()
        {
            this._list.Clear();
        }
        
        /// <summary>
        /// Determines whether the, ICollection&lt;IRawEventData;&gt;contains a specific value.
        /// </summary>
        /// <param name="item"></param>
        /// <returns>true or false based on whether it contains or not</returns>
        public bool Contains(IEventData item)
        {
            // Contains and Remove compare against the stored, possibly converted, objects. An
            // undecorated item that was passed to Add is usually not the object stored, so it can
            // only match through that record type's Equals.
            return this._list.Contains(item);
        }

        /// <summary>
        /// Copies to.
        /// </summary>
        /// <param name="array"></param>
        /// <param name="arrayIndex"></param>
        public void CopyTo(IEventData[] array, int arrayIndex)
        {
            this._list.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Returns an enumerator that iterates through the, IEnumerable&lt;IRawEventData;&gt;.
        /// </summary>
        /// <returns></returns>
        public IEnumerator<IEventData> GetEnumerator()
        {
            return this._list.GetEnumerator();
        }

        /// <summary>
        /// Removes the first occurrence of a specific of the ICollection&lt;IRawEventData;&gt;.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool Remove(IEventData item)
        {
            return this._list.Remove(item);
            
        }

        /// <summary>
        /// Non-generic enumeration goes straight to the backing list, so it sees the same items in
        /// the same order as the generic enumerator.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this._list?.GetEnumerator();
        }

        /// <summary>
        /// Indexer for the list object
        /// this private backer list is all that you really have to worry about
        /// </summary>
        /// <param name="index">index into the list of objects</param>
        /// <returns>The IEventData of the object at the index</returns>
        public IEventData this[int index] 
        {
            get
            {
                return this._list[index];
            }
            set
            {
                // The setter converts the value the same way Add does, so the list keeps only
                // converted records.
                this._list[index] = SecureEventRecord.FromGenericEvent(this.EventQueueId, value);
            }
        }
    }
}
