/*
 * Declares the data sync service's numeric log event codes as a nested enum of the shared
 * LogEventCodes partial class.
 */
using System;

namespace QuaneRen.MP2003.Globals
{
	public static partial class LogEventCodes
	{
		/// <summary>
		/// Коды событий: Служба синхронизации данных (DataSync). Диапазон 120001-124999.
		/// </summary>
		public enum DataSync
		{
			/// <summary>
			/// Every value is explicit, starting at 120001, so a logged number always maps back to
			/// the same member.
			/// </summary>
			ClientNotRegistered = 120001,
			CommonSyncError = 120002,
			ERR3 = 120003,
			ERR4 = 120004,
			ERR_GET_POSTPONED_RECEIPT = 120005,
			FatalError = 120006,
			Info = 120007,
			LogCritical = 120008,
			LogInconsistency = 120009,
			LogTraffic = 120010,
			MSGS_BAD_CONFIG = 120011,
			ParamNotFound = 120012,
			START = 120013,
		}
	}
}
