using System;

namespace QuaneRen.MP2003.Globals
{
	public static partial class LogEventCodes
	{
		/// <summary>
		/// Коды событий: Сервер терминальных устройств (TSServer). Серверные коды 154002-154015 из
		/// диапазона 150000-155999, который читает журнал консоли (151 EventLoader).
		/// </summary>
		public enum TSServer
		{
			BadDeviceDieError = 154002,
			BadGateDeviceDieError = 154003,
			MPTSDevApparatException = 154004,
			ProfileSettingsLoadingError = 154005,
			RC_OperationFailed = 154006,
			RC_ProcessStackException = 154007,
			TSApparatException = 154008,
			TerminalError = 154009,
			TerminalFatalError = 154010,
			UpdateBadKeyDevice = 154011,
			UpdateBadKeyDriver = 154012,
			UpdateBadKeyVirtualDevice = 154013,
			errExitbyThread = 154014,
			errUnknown = 154015,
		}
	}
}
