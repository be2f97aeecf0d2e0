using System;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.Globals
{
	public sealed partial class MPLogInfoHolder
	{
		/// <summary>
		/// Данные записи журнала для кода события от имени пользователя (его код - в поле кассира
		/// записи журнала), остальное - из текущих параметров журнала.
		/// </summary>
		public static DBLogData GetLogInfo(Enum eventCode, int userID)
		{
			if (eventCode == null)
				throw new ArgumentNullException("eventCode");
			MPLogInfo info;
			lock (sync)
				info = logParam.CopyWithEvent(Convert.ToInt32(eventCode));
			info.CashierID = userID;
			return new DBLogData(DBLogType.System, info);
		}
	}
}
