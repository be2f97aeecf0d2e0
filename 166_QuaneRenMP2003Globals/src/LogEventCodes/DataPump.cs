using System;

namespace QuaneRen.MP2003.Globals
{
	public static partial class LogEventCodes
	{
		/// <summary>
		/// Коды событий: Служба передачи данных (DataPump). Диапазон 130001-134999.
		/// </summary>
		public enum DataPump
		{
			MSGS_NOTIFY_REQUEST_RECEIVED = 130001,
			MSGS_NOTIFY_REQUEST_REJECTED = 130002,
		}
	}
}
