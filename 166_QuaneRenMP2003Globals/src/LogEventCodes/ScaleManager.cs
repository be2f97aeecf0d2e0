using System;

namespace QuaneRen.MP2003.Globals
{
	public static partial class LogEventCodes
	{
		/// <summary>
		/// Коды событий: Менеджер весов. Диапазон 4500-5099, который читает вкладка журнала менеджера (120 MainForm.ServiceAndLogs.cs).
		/// </summary>
		public enum ScaleManager
		{
			DBReboot = 4501,
			DataSyncDirUNCleared = 4502,
			Error = 4503,
			ErrorInLogControl = 4504,
			General = 4505,
			Info = 4506,
			NewLogCreated = 4507,
			ScaleMgrStopping = 4508,
			ScaleViewData = 4509,
			UnknownError = 4510,
			cerrDataPumpAreadyRunning = 4511,
			cinfoSyncManagerStarting = 4512,
		}
	}
}
