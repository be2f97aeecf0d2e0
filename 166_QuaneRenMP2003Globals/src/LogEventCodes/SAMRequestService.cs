/*
 * Declares the SAM request service's numeric log event codes as a nested enum of the shared
 * LogEventCodes partial class.
 */
using System;

namespace QuaneRen.MP2003.Globals
{
	public static partial class LogEventCodes
	{
		/// <summary>
		/// Коды событий: Служба заявок SAM. Диапазон 160001-164999.
		/// </summary>
		public enum SAMRequestService
		{
			/// <summary>
			/// Values are explicit and consecutive from 160001, so a logged number keeps mapping to
			/// the same member.
			/// </summary>
			CommonError = 160001,
			EVENT_REQUEST_SERVICE_START = 160002,
			EVENT_REQUEST_SERVICE_START_SETTINGS_LOADING_ERROR = 160003,
			IterationRequestError = 160004,
			PacketIterationDbError = 160005,
			PacketIterationStarted = 160006,
			RequestServiceDbError = 160007,
			RequestServicePacketIterationResult = 160008,
			RequestServiceUnknownError = 160009,
			SAMRequestServiceUnableToStart = 160010,
		}
	}
}
