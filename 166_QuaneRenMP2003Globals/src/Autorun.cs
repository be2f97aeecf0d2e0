using System;
using System.IO;
using System.Reflection;

namespace QuaneRen.MP2003.Globals
{
	/// <summary>
	/// Автозапуск программы комплекса при входе пользователя в систему: запись автозапуска
	/// рабочего стола (XDG autostart, файл &lt;тип системы&gt;.desktop) запускает программу с
	/// параметром ParamRunService, по которому она сама запускает свою службу.
	/// </summary>
	public static class Autorun
	{
		/// <summary>
		/// Параметр командной строки программы, запущенной автозапуском.
		/// </summary>
		public const string ParamRunService = "/runservice";

		/// <summary>
		/// Включён ли автозапуск программы этого типа (для текущего пользователя или для всех).
		/// </summary>
		public static bool IsAutorun(SystemType systemType)
		{
			return File.Exists(GetEntryPath(systemType, false)) || File.Exists(GetEntryPath(systemType, true));
		}

		/// <summary>
		/// Включить или выключить автозапуск запущенной программы; forAllUsers - для всех
		/// пользователей машины (нужны права на /etc/xdg/autostart).
		/// </summary>
		public static void SetAutorun(SystemType systemType, bool isAutorun, bool forAllUsers)
		{
			string path = GetEntryPath(systemType, forAllUsers);
			if (!isAutorun)
			{
				if (File.Exists(path))
					File.Delete(path);
				return;
			}

			Assembly entry = Assembly.GetEntryAssembly();
			string program = entry != null ? entry.Location : Environment.GetCommandLineArgs()[0];
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path,
				"[Desktop Entry]\n" +
				"Type=Application\n" +
				"Name=" + systemType + "\n" +
				"Exec=mono \"" + program + "\" " + ParamRunService + "\n" +
				"Path=" + Path.GetDirectoryName(program) + "\n" +
				"X-GNOME-Autostart-enabled=true\n");
		}

		private static string GetEntryPath(SystemType systemType, bool forAllUsers)
		{
			string folder;
			if (forAllUsers)
			{
				folder = "/etc/xdg/autostart";
			}
			else
			{
				folder = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
				if (string.IsNullOrEmpty(folder))
					folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), ".config");
				folder = Path.Combine(folder, "autostart");
			}
			return Path.Combine(folder, "QuaneRen." + systemType + ".desktop");
		}
	}
}
