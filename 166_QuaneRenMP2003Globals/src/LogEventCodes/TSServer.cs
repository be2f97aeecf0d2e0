using System;

namespace QuaneRen.MP2003.Globals
{
	public static partial class LogEventCodes
	{
		/// <summary>
		/// Коды событий: Сервер терминальных устройств (TSServer). Диапазон 180001-184999.
		/// </summary>
		public enum TSServer
		{
			BadDeviceDieError = 180001,
			BadGateDeviceDieError = 180002,
			MPTSDevApparatException = 180003,
			ProfileSettingsLoadingError = 180004,
			RC_OperationFailed = 180005,
			RC_ProcessStackException = 180006,
			TSApparatException = 180007,
			TerminalError = 180008,
			TerminalFatalError = 180009,
			UpdateBadKeyDevice = 180010,
			UpdateBadKeyDriver = 180011,
			UpdateBadKeyVirtualDevice = 180012,
			errExitbyThread = 180013,
			errUnknown = 180014,
		}
	}
}
