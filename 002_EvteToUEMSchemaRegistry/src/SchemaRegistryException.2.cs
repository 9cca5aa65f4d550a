using System;
using System.Runtime.Serialization;

namespace EvteTo.UEM.SchemaRegistry
{
    /// <summary>
    /// Numbering starts at 1, so zero never names a valid code.
    /// </summary>
    public enum ErrorCodes
    {
        Unknown = 1,
        SchemaParsingError,
        SchemaNotFound,
        SchemaResolutionError
    }

    /// <summary>
    /// Custom exceptin class for schema registry.
    /// </summary>
    [Serializable]
    public class SchemaRegistryException : Exception
    {
        public ErrorCodes ErrorCode { get; }

        public SchemaRegistryException()
        {}

        /// <summary>
        /// The code is kept so callers can tell missing schemas from parse failures.
        /// </summary>
        public SchemaRegistryException(string message, ErrorCodes code, Exception innerException)
            : base(message, innerException)
        {
            ErrorCode = code;
        }

        public SchemaRegistryException(string message, ErrorCodes code)
            : base(message)
        {
            ErrorCode = code;
        }

        /// <summary>
        /// The type and schema arguments are ignored; the message and code come from the inner
        /// exception.
        /// </summary>
        public SchemaRegistryException(Type type, string schema, Exception innerException)
            : this(innerException.Message,ErrorCodes.SchemaParsingError, innerException)
        {}

        /// <summary>
        /// Needed so the serializable exception can be rebuilt on deserialization.
        /// </summary>
        public SchemaRegistryException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {}
    }
}
