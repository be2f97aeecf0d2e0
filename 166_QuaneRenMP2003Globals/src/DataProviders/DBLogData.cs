using System;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DataProviders
{
	/// <summary>
	/// Данные для записи журнала в базу (передаются в Log.Write как extInfo):
	/// тип записи и её содержимое (MPLogInfo, сведения об активности клиента и т.п.).
	/// </summary>
	[Serializable]
	public class DBLogData
	{
		private DBLogType logType;
		private object logData;

		public DBLogData(DBLogType logType, object logData)
		{
			this.logType = logType;
			this.logData = logData;
		}

		/// <summary>Тип записи</summary>
		public DBLogType LogType
		{
			get { return logType; }
		}

		/// <summary>Содержимое записи</summary>
		public object LogData
		{
			get { return logData; }
		}
	}
}
