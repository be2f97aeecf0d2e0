/*
 * One server event or log entry whose values are all set once in the constructor and are then
 * exposed only through getters, so an instance cannot change after it is built.
 */
using System;

namespace QuaneRen.MP2003.ProcessingCenter
{
	/// <summary>
	/// Системное событие или запись журнала Центра обработки (строка SYSLOG).
	/// </summary>
	[Serializable]
	public class SystemEvent
	{
		private int systemId;
		private int seq;
		private int areaId;
		private DateTime eventTime;
		private int eventCode;
		private string data;
		private SystemEventType type;
		private bool isCommonType;

		public SystemEvent(int systemId, int seq, int areaId, DateTime eventTime,
			int eventCode, string data, SystemEventType type, bool isCommonType)
		{
			// Only the text is checked; the identifiers, code and time are stored as given.
			if (data == null)
				throw new ArgumentNullException("data");

			this.systemId = systemId;
			this.seq = seq;
			this.areaId = areaId;
			this.eventTime = eventTime;
			this.eventCode = eventCode;
			this.data = data;
			this.type = type;
			this.isCommonType = isCommonType;
		}

		public int SystemId
		{
			get { return systemId; }
		}

		public int Seq
		{
			get { return seq; }
		}

		public int AreaId
		{
			get { return areaId; }
		}

		public DateTime EventTime
		{
			get { return eventTime; }
		}

		public string EventTimeString
		{
			// The "G" pattern gives the current culture's short date plus long time, which the
			// event lists show in their time column.
			get { return eventTime.ToString("G"); }
		}

		public int EventCode
		{
			get { return eventCode; }
		}

		public string Data
		{
			get { return data; }
		}

		public SystemEventType Type
		{
			get { return type; }
		}

		/// <summary>
		/// Общее ли событие (первый код своего диапазона)
		/// </summary>
		public bool IsCommonType
		{
			get { return isCommonType; }
		}
	}
}
