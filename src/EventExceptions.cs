/*
 * Defines the exception hierarchy for the secure event log, rooted at SecureEventLogException, so
 * callers can catch the base type to handle every log failure. Subclasses either build a message
 * from their arguments or pass one through. Parameterless constructors fall back to the localized
 * resource text. Each type has a protected constructor that rebuilds the exception from
 * SerializationInfo, as [Serializable] types need.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Torritix.TrustedDevice.Sel.Interfaces.Properties;

namespace Torritix.TrustedDevice.Sel.Interfaces
{
    // some exceptions for the event logger
    #region Exceptions

    /// <summary>
    /// Base class for exceptions to Secure Event Log interface
    /// </summary>
    [Serializable]
    public class SecureEventLogException : Exception
    {
        public SecureEventLogException(string parameter) : base(parameter)
        {
        }

        public SecureEventLogException(string parameter, Exception ex) : base(parameter, ex)
        {
        }


        /// <summary>
        /// With no message given, the text comes from the UnknownSecureEventLogException resource,
        /// looked up through the resource manager with the current resource culture.
        /// </summary>
        public SecureEventLogException() : base(Resources.UnknownSecureEventLogException) { ;}

        /// <summary>
        /// Keeps the same resource message as the parameterless constructor and records the inner
        /// exception as the cause.
        /// </summary>
        public SecureEventLogException(Exception ex) :
            base(Resources.UnknownSecureEventLogException, ex)
        {
            ;
        }

        /// <summary>
        /// Passes the serialized state to the base Exception, so the message and inner exception
        /// survive a round trip.
        /// </summary>
        protected SecureEventLogException(
            SerializationInfo serializationInfo,
            StreamingContext streamingContext)
            : base(serializationInfo, streamingContext)
        {
        }
    }

    /// <summary>
    /// An unsupported option was specified for a method invocation
    /// </summary>
    [Serializable]
    public class SecureEventLogUnsupportedOptionException : SecureEventLogException
    {
        /// <summary>
        /// Builds the message from both arguments in a fixed order, for example parameter "mode"
        /// and value "x" give "Unsupported option: x for mode is not supported".
        /// </summary>
        public SecureEventLogUnsupportedOptionException(
            string parameter, string value)
            : base("Unsupported option: " + value + " for " + parameter + " is not supported")
        {
        }

        /// <summary>
        /// Chains to the base parameterless constructor, so the message is the resource text for an
        /// unknown log exception.
        /// </summary>
        public SecureEventLogUnsupportedOptionException() { ;}
        public SecureEventLogUnsupportedOptionException(string message) : base(message) { ;}
        public SecureEventLogUnsupportedOptionException(string message, Exception innerException) :
            base(message, innerException)
        { ;}

        protected SecureEventLogUnsupportedOptionException(
            SerializationInfo serializationInfo,
            StreamingContext streamingContext)
            : base(serializationInfo, streamingContext)
        {
        }
    }

    /// <summary>
    /// A general event log service exception
    /// </summary>
    [Serializable]
    public class SecureEventLogGeneralException : SecureEventLogException
    {
        public SecureEventLogGeneralException(string message)
            : base(message)
        {
        }

        protected SecureEventLogGeneralException(
            SerializationInfo serializationInfo,
            StreamingContext streamingContext)
            : base(serializationInfo, streamingContext)
        {
        }
        /// <summary>
        /// Like the other parameterless constructors, this takes its message from the resource
        /// string.
        /// </summary>
        public SecureEventLogGeneralException() { ;}
        public SecureEventLogGeneralException(string message, Exception innerException) :
            base(message, innerException)
        { ;}
    }

    /// <summary>
    /// Queue exists exception.
    /// </summary>
    [Serializable]
    public class SecureEventLogQueueExistsException : SecureEventLogException
    {
        /// <summary>
        /// A queue name "alpha" gives the message "queue alpha already exists"; a null name leaves
        /// a gap between the two words.
        /// </summary>
        public SecureEventLogQueueExistsException(string queueName) : base("queue " + queueName + " already exists") { ;}
        public SecureEventLogQueueExistsException() { ;}
        public SecureEventLogQueueExistsException(string message, Exception innerException) : base(message, innerException) { ;}
        protected SecureEventLogQueueExistsException(
            SerializationInfo serializationInfo,
            StreamingContext streamingContext)
            : base(serializationInfo, streamingContext)
        {
        }
    }

    [Serializable]
    public class SecureEventLogQueueNotFoundException : SecureEventLogException
    {
        /// <summary>
        /// A queue name "alpha" gives the message "queue alpha not found".
        /// </summary>
        public SecureEventLogQueueNotFoundException(string queueName) : base("queue " + queueName + " not found") { ;}
        public SecureEventLogQueueNotFoundException() { ;}
        public SecureEventLogQueueNotFoundException(string message, Exception innerException) : base(message, innerException) { ;}
        protected SecureEventLogQueueNotFoundException(
            SerializationInfo serializationInfo,
            StreamingContext streamingContext)
            : base(serializationInfo, streamingContext)
        {
        }
    }
    #endregion
}
