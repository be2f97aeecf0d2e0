using System;
using System.Runtime.Serialization;

using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.SyncService.DataSyncClient
{
	/// <summary>
	/// Ошибка клиента синхронизации данных: нет параметра, расхождение справочников с сервером.
	/// </summary>
	[Serializable]
	public class DataSyncClientException : MPException
	{
		public DataSyncClientException(SerializationInfo si, StreamingContext ctx) : base(si, ctx) { }

		public DataSyncClientException() { }

		public DataSyncClientException(string message) : base(message) { }

		public DataSyncClientException(string message, Exception innerException) :
			base(message, innerException) { }
	}
}
