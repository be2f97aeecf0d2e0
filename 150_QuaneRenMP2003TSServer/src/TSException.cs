/*
 * Defines an exception that carries an integer error code with its message and inner exception.
 * The code survives serialization: GetObjectData writes it and the serialization constructor reads
 * it back.
 */
using System;
using QuaneRen.MP2003.Globals;
using System.Runtime.Serialization;

namespace QuaneRen.MP2003.TSServer
{
	[Serializable]
	public class TSException : MPException
	{
		private const String ErrorCodeKey = "ErrorCode";

		/// <summary>
		/// Constructors that take no code keep this default value.
		/// </summary>
		private int errorCode = 152001;

		public TSException(SerializationInfo si, StreamingContext ctx)
					: base(si, ctx)
		{
			if (si != null)
			{
				// Reads the value under the same key that GetObjectData writes, so a deserialized
				// exception keeps its code.
				errorCode = si.GetInt32(ErrorCodeKey);
			}
		}

		public TSException() 
		{}

		public TSException(String message) : base(message)
		{}

		public TSException(String message, int errorCode) : base(message)
		{
			this.errorCode = errorCode;
		}

		public TSException(String message, Exception innerException) : base(message, innerException)
		{}

		public TSException(String message, int errorCode, Exception innerException) : base(message, innerException)
		{
			this.errorCode = errorCode;
		}

		public override void GetObjectData(SerializationInfo si, StreamingContext context)
		{
			base.GetObjectData(si, context);
			if (si != null)
			{
				si.AddValue(ErrorCodeKey, errorCode);
			}
		}

		public int ErrorCode
		{
			get
			{
				return errorCode;
			}
		}
	}
}
