using System;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.Globals
{
	/// <summary>
	/// Параметры журнала текущей программы (система, точка продаж, кассир, тип системы)
	/// и построение по ним данных записи журнала в базу для кода события.
	/// </summary>
	public sealed partial class MPLogInfoHolder
	{
		private static MPLogInfo logParam = new MPLogInfo();
		private static readonly object sync = new object();

		private MPLogInfoHolder()
		{
		}

		/// <summary>
		/// Параметры журнала программы. Задаются при запуске (после входа в систему).
		/// </summary>
		public static MPLogInfo LogParam
		{
			get
			{
				lock (sync)
					return logParam;
			}
			set
			{
				lock (sync)
					logParam = value != null ? value : new MPLogInfo();
			}
		}

		/// <summary>
		/// Данные записи журнала для кода события: текущие параметры журнала с этим кодом.
		/// </summary>
		public static DBLogData GetLogInfo(int eventCode)
		{
			MPLogInfo info;
			lock (sync)
				info = logParam.CopyWithEvent(eventCode);
			return new DBLogData(DBLogType.System, info);
		}

		/// <summary>
		/// Данные записи журнала для кода события из перечисления кодов (LogEventCodes.*).
		/// </summary>
		public static DBLogData GetLogInfo(Enum eventCode)
		{
			if (eventCode == null)
				throw new ArgumentNullException("eventCode");
			return GetLogInfo(Convert.ToInt32(eventCode));
		}

		/// <summary>
		/// Префикс сообщения журнала о клиенте синхронизации.
		/// </summary>
		public static string ClientPref(string clientKey)
		{
			return "[" + clientKey + "] ";
		}
	}
}
