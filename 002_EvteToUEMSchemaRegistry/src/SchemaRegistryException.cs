/*
 * Defines the schema registry error codes and an exception that carries one of them next to its
 * message and inner exception. GetObjectData writes the code, and the protected constructor reads
 * it back, so the code survives runtime serialization.
 */
using System;
using System.Runtime.Serialization;
using EnsureThat;

namespace EvteTo.UEM.SchemaRegistry
{
    /// <summary>
    /// Unknown starts at 1, so the others follow as 2, 3 and 4.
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
	public class SchemaRegistryException : System.ApplicationException
	{
        public SchemaRegistryException()
        {}

		public SchemaRegistryException(string message, ErrorCodes errorCode, Exception? innerException = null)
			: base(message, innerException)
		{
			Ensure.That(message, nameof(message))
				.IsNotNullOrWhiteSpace();

			ErrorCode = errorCode;
		}

		public SchemaRegistryException(string message, ErrorCodes code)
			: base(message)
		{
			ErrorCode = code;
		}

        /// <summary>
        /// The type and schema arguments are not kept; the inner exception's message becomes this
        /// message, and the code is SchemaParsingError.
        /// </summary>
        public SchemaRegistryException(Type type, string schema, Exception innerException)
            : this(innerException.Message,ErrorCodes.SchemaParsingError, innerException)
        {}

		protected SchemaRegistryException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			// The key "ErrorCode" must match the one written in GetObjectData.
			this.ErrorCode = (ErrorCodes)info.GetInt32("ErrorCode");
		}

		public ErrorCodes ErrorCode { get; }

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("ErrorCode", (int)this.ErrorCode);
			base.GetObjectData(info, context);
		}
	}
}
