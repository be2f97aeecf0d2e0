using System;
using System.Diagnostics;
using QuaneRen.Globals;

namespace QuaneRen.MP2003.CashDesk.Globals
{
	/// <summary>
	/// Управление компьютером кассы: перезапуск программы и выключение.
	/// </summary>
	public static class LocalCompManagment
	{
		private static bool restartApplication = false;
		private static bool startLikeExplorer = false;

		/// <summary>
		/// Программа перезапускается после закрытия главного окна.
		/// </summary>
		public static bool RestartApplication
		{
			get { return restartApplication; }
			set { restartApplication = value; }
		}

		/// <summary>
		/// Касса запущена вместо оболочки (explorer).
		/// </summary>
		public static bool StartLikeExplorer
		{
			get { return startLikeExplorer; }
			set { startLikeExplorer = value; }
		}

		/// <summary>
		/// Выключает компьютер.
		/// </summary>
		public static void Shutdown()
		{
			ProcessStartInfo info;
			if (Environment.OSVersion.Platform == PlatformID.Unix || Environment.OSVersion.Platform == PlatformID.MacOSX)
			{
				info = new ProcessStartInfo("shutdown", "-h now");
			}
			else
			{
				info = new ProcessStartInfo("shutdown", "/s /t 0");
			}
			info.UseShellExecute = false;
			info.CreateNoWindow = true;
			try
			{
				Process.Start(info);
			}
			catch (Exception ex)
			{
				Log.Write(ex, null);
			}
		}
	}
}
