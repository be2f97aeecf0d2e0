/*
 * A distinct subtype of MPSyncException, so callers can catch a blocked client apart from other
 * sync failures.
 */
using System;
using System.Runtime.Serialization;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.SyncService.DataSync
{
	/// <summary>
	/// Обмен клиента заблокирован или приостановлен
	/// </summary>
	[Serializable]
	public class MPSyncBlockedException : MPSyncException
	{
		public MPSyncBlockedException(string message) : base(message)
		{
		}

		/// <summary>
		/// Standard deserialization constructor; without it the exception could not be
		/// deserialized.
		/// </summary>
		protected MPSyncBlockedException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
