namespace Torritix.TrustedDevice.Sel.Interfaces
{
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Enumeration for specifying Severity of Log.
    /// </summary>
    [SuppressMessage("Design", "CA1028:Enum Storage should be Int32", Justification = "Underlying type must be uint for serialization purposes")]
    public enum SeverityLevel : uint
    {
        /// <summary>
        /// Fatal severity level.
        /// </summary>
        Fatal = 0,

        /// <summary>
        /// Error severity level.
        /// </summary>
        Error = 1,

        /// <summary>
        /// Warning severity level.
        /// </summary>
        Warning = 2,

        /// <summary>
        /// Information severity level.
        /// </summary>
        Information = 3,

        /// <summary>
        /// Verbose severity level.
        /// </summary>
        Verbose = 4,

        /// <summary>
        /// Debug severity level.
        /// </summary>
        Debug = 5,

        /// <summary>
        /// (Valid only in Filter) All severity levels should be shown.
        /// </summary>
        All = 0xFFFFFFFE,

        /// <summary>
        /// Severity is unknown.
        /// </summary>
        Unknown = 0xFFFFFFFF,
    }

    /// <summary>
    /// enumeration for specifying Secure Event Signing algorithm of Log.
    /// </summary>
    public enum SecureEventLogSigningAlgorithm
    {
        /// <summary>
        /// Secure Log signing algorithm is unknown.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Secure Log signing algorithm is RSA.
        /// </summary>
        Rsa = 1,
    }

    /// <summary>
    /// Enumeration for specifying secure event log hashing algorithm.
    /// </summary>
    public enum SecureEventLogHashAlgorithm
    {
        /// <summary>
        /// Secure Log hash algorithm is unknown.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Secure Log hash algorithm is SHA256.
        /// </summary>
        Sha256 = 1,
    }

    /// <summary>
    /// Enumeration for specifying secure event log signature padding algorithm.
    /// </summary>
    public enum SecureEventLogSignaturePaddingAlgorithm
    {
        /// <summary>
        /// Secure Log signature padding algorithm is unknown.
        /// </summary>
        unknown = 0,

        /// <summary>
        /// Secure Log OAEP algorithm.
        /// </summary>
        OAEP = 1,

        /// <summary>
        /// Secure Log PKCS1 algorithm.
        /// </summary>
        PKCS1 = 2,
    }

    /// <summary>
    /// Enumeration for specifying Reason for logs to rollover.
    /// </summary>
    [SuppressMessage("Design", "CA1028:Enum Storage should be Int32", Justification = "Underlying type must be unsigned for serialization")]
    public enum RolloverReason : uint
    {
        /// <summary>
        /// Only used to initialize the log service.
        /// </summary>
        NoRolloverNeeded = 0,

        /// <summary>
        /// Reason for rollover was unknown.
        /// </summary>
        Unknown,

        /// <summary>
        /// The log is missing.
        /// </summary>
        MissingFile,

        /// <summary>
        /// The log file has a invalid file size.
        /// </summary>
        InvalidFileSize,

        /// <summary>
        /// The maximum file size limit was exceeded.
        /// </summary>
        MaximumFileSizeExceeded,

        /// <summary>
        /// The maximum file age limit was exceeded.
        /// </summary>
        MaximumAgeExceeded,

        /// <summary>
        /// There was an error reading the last record in the log file.
        /// </summary>
        ErrorReadingLastRecord,

        /// <summary>
        /// Failed to write log in the logs.
        /// </summary>
        WriteIoctlFailed,
    }
}
