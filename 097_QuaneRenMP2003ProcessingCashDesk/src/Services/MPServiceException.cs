/*
 * Exception type for the services layer, thrown for example when DataSyncService cannot start.
 * Each constructor forwards its arguments to MPException.
 */
using QuaneRen.MP2003.Globals;
using System;
using System.Runtime.Serialization;

namespace QuaneRen.MP2003.ProcessingCashDesk.Services
{
	[Serializable]
	public class MPServiceException : MPException
	{
		/// <summary>
		/// Rebuilds the exception when it is deserialized.
		/// </summary>
		public MPServiceException(SerializationInfo si, StreamingContext ctx) : base(si, ctx) { }
		public MPServiceException() : base() { }
		public MPServiceException(string message) : base(message) { }
		public MPServiceException(string message, Exception innerException) : base(message, innerException) { }
	}
}
