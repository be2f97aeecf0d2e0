using System;

namespace QuaneRen.MP2003.Globals
{
	public static partial class LogEventCodes
	{
		/// <summary>
		/// Коды событий: Менеджер весов. Диапазон 170001-174999.
		/// </summary>
		public enum ScaleManager
		{
			DBReboot = 170001,
			DataSyncDirUNCleared = 170002,
			Error = 170003,
			ErrorInLogControl = 170004,
			General = 170005,
			Info = 170006,
			NewLogCreated = 170007,
			ScaleMgrStopping = 170008,
			ScaleViewData = 170009,
			UnknownError = 170010,
			cerrDataPumpAreadyRunning = 170011,
			cinfoSyncManagerStarting = 170012,
		}
	}
}
