/*
 * A serializable exception type whose constructors forward their message and inner exception
 * unchanged to Exception.
 */
using System;

namespace QuaneRen.MP2003.MobileDataServer
{
	[Serializable]
	public class MDSException : Exception
	{
		public MDSException()
		{
		}

		public MDSException(string message) : base(message)
		{
		}

		public MDSException(string message, Exception inner) : base(message, inner)
		{
		}

		/// <summary>
		/// Rebuilds the exception from serialized data, so the Serializable attribute can
		/// round-trip it.
		/// </summary>
		protected MDSException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context) { }
	}
}
