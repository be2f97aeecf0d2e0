/*
 * Carries a numeric code along with the usual message and inner exception. Every constructor
 * stores the code, which is read-only afterwards through ExceptionCode. WebExceptionCode is a
 * separate optional value that any caller may set.
 */
using System;
using System.Runtime.Serialization;

namespace TitanPOS_V2
{
	public class TitanPosException : Exception
	{
        private readonly int _exceptionCode;
        
        public int? WebExceptionCode { get; set; }

		public TitanPosException(int exceptionCode)
		{
			_exceptionCode = exceptionCode;
		}

		public TitanPosException(int exceptionCode, string message) : base(message)
		{
			_exceptionCode = exceptionCode;
		}

		public TitanPosException(int exceptionCode, string message, Exception innerException) : base(message, innerException)
		{
			_exceptionCode = exceptionCode;
		}

		/// <summary>
		/// The code comes from the argument, not from the SerializationInfo.
		/// </summary>
		protected TitanPosException(
			int exceptionCode,
			SerializationInfo info,
			StreamingContext context) : base(info, context)
		{
			_exceptionCode = exceptionCode;
		}

		public int ExceptionCode { get {return _exceptionCode; } }
	}
}
