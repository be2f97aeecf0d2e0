using System;
using System.IO;

namespace QuaneRen.MP2003.Globals
{
	/// <summary>
	/// Окружение программы: EnvironmentFactory.Instance().SysEnvironmentFactory - пути системы.
	/// </summary>
	public class EnvironmentFactory
	{
		private static readonly EnvironmentFactory instance = new EnvironmentFactory();
		private readonly SysEnvironment sysEnvironmentFactory = new SysEnvironment();

		public static EnvironmentFactory Instance()
		{
			return instance;
		}

		public SysEnvironment SysEnvironmentFactory
		{
			get { return sysEnvironmentFactory; }
		}

		/// <summary>
		/// Пути системы.
		/// </summary>
		public class SysEnvironment
		{
			/// <summary>
			/// Папка файлов настроек - папка программы, с разделителем в конце
			/// (под mono-service текущая папка - не папка программы).
			/// </summary>
			public string SettingsPath
			{
				get
				{
					string path = AppDomain.CurrentDomain.BaseDirectory;
					if (!path.EndsWith(Path.DirectorySeparatorChar.ToString()))
					{
						path += Path.DirectorySeparatorChar;
					}
					return path;
				}
			}
		}
	}
}
