using System;

namespace QuaneRen.MP2003.Globals
{
	/// <summary>
	/// Данные записи системного журнала в базе: кто (система, точка продаж, кассир) и код события.
	/// </summary>
	[Serializable]
	public class MPLogInfo
	{
		private int systemID;
		private int sAreaID;
		private int cashierID;
		private int eventCode;
		private SystemType sysType = SystemType.None;

		/// <summary>Код системы</summary>
		public int SystemID
		{
			get { return systemID; }
			set { systemID = value; }
		}

		/// <summary>Код точки продаж</summary>
		public int SAreaID
		{
			get { return sAreaID; }
			set { sAreaID = value; }
		}

		/// <summary>Код кассира</summary>
		public int CashierID
		{
			get { return cashierID; }
			set { cashierID = value; }
		}

		/// <summary>Код события</summary>
		public int EventCode
		{
			get { return eventCode; }
			set { eventCode = value; }
		}

		/// <summary>Тип системы</summary>
		public SystemType SysType
		{
			get { return sysType; }
			set { sysType = value; }
		}

		/// <summary>
		/// Копия с другим кодом события
		/// </summary>
		internal MPLogInfo CopyWithEvent(int code)
		{
			MPLogInfo info = (MPLogInfo)MemberwiseClone();
			info.eventCode = code;
			return info;
		}
	}
}
