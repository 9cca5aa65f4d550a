using System;
using System.Runtime.Serialization;
using EnsureThat;

namespace EvteTo.UEM.SchemaRegistry
{
	[Serializable]
	public class SchemaRegistryException : System.ApplicationException
	{
		public SchemaRegistryException(string message, ErrorCodes errorCode, Exception? innerException = null)
			: base(message, innerException)
		{
			Ensure.That(message, nameof(message))
				.IsNotNullOrWhiteSpace();

			ErrorCode = errorCode;
		}

		protected SchemaRegistryException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			// The error code is stored as an int, so the read here must match the name and type
			// used in GetObjectData.
			this.ErrorCode = (ErrorCodes)info.GetInt32("ErrorCode");
		}

		public ErrorCodes ErrorCode { get; }

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Written before the base data; both must be present for the deserializing constructor
			// to restore the exception.
			info.AddValue("ErrorCode", (int)this.ErrorCode);
			base.GetObjectData(info, context);
		}
	}
}
