/*
 * Declares the data server's numeric log event codes as a nested enum of the shared LogEventCodes
 * partial class.
 */
using System;

namespace QuaneRen.MP2003.Globals
{
	public static partial class LogEventCodes
	{
		/// <summary>
		/// Коды событий: Сервер данных. Диапазон 110001-114999.
		/// </summary>
		public enum DataServer
		{
			/// <summary>
			/// Values are explicit and consecutive from 110001, so reordering members leaves logged
			/// codes unchanged.
			/// </summary>
			BonusSyncMaxPacketsExceed = 110001,
			BonusSyncStarted = 110002,
			BonusTransferToAccountError = 110003,
			MSGS_ERROR = 110004,
			MSGS_SYNCSTARTED = 110005,
			SAMServiceStarting = 110006,
			SYNC_SERVICE_COMMON_FAILED = 110007,
			SYNC_SERVICE_COMMON_STARTED = 110008,
			SqlQueryError = 110009,
			UserFormProcessorError = 110010,
			UserFormProcessorStarted = 110011,
		}
	}
}
