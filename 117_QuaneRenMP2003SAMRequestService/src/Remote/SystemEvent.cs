/*
 * Carries the service's log records and the filter used to ask for them through GetSystemLog.
 * SystemEvent is serializable and cannot be changed after construction, while SystemEventFilter
 * holds a single settable limit in seconds.
 */
using System;

namespace QuaneRen.MP2003.SAMRequestService
{
	/// <summary>
	/// Вид записи журнала службы по диапазону кода события.
	/// </summary>
	public enum SystemEventType
	{
		Control,
		Info,
		Warning
	}

	/// <summary>
	/// Запись журнала (SYSLOG) службы заявок.
	/// </summary>
	[Serializable]
	public class SystemEvent
	{
		private int systemId;
		private int seq;
		private int subsystemId;
		private DateTime eventTime;
		private int eventCode;
		private string eventData;
		/// <summary>
		/// Kind of record, set by whoever builds the event; nothing in this class derives it from
		/// eventCode.
		/// </summary>
		private SystemEventType type;
		/// <summary>
		/// Set by the constructor only; this class gives it no further meaning.
		/// </summary>
		private bool isCommon;

		public SystemEvent(int systemId, int seq, int subsystemId, DateTime eventTime, int eventCode,
			string eventData, SystemEventType type, bool isCommon)
		{
			this.systemId = systemId;
			this.seq = seq;
			this.subsystemId = subsystemId;
			this.eventTime = eventTime;
			this.eventCode = eventCode;
			this.eventData = eventData;
			this.type = type;
			this.isCommon = isCommon;
		}

		public int SystemId
		{
			get { return systemId; }
		}

		public int Seq
		{
			get { return seq; }
		}

		public int SubsystemId
		{
			get { return subsystemId; }
		}

		public DateTime EventTime
		{
			get { return eventTime; }
		}

		public int EventCode
		{
			get { return eventCode; }
		}

		public string EventData
		{
			get { return eventData; }
		}

		public SystemEventType Type
		{
			get { return type; }
		}

		public bool IsCommon
		{
			get { return isCommon; }
		}
	}

	/// <summary>
	/// Отбор записей журнала: за последние LastSecondsLimit секунд.
	/// </summary>
	[Serializable]
	public class SystemEventFilter
	{
		/// <summary>
		/// Stays 0 when the parameterless constructor is used and no value is set.
		/// </summary>
		private int lastSecondsLimit;

		/// <summary>
		/// Builds a filter whose limit is filled in later through LastSecondsLimit.
		/// </summary>
		public SystemEventFilter()
		{
		}

		public SystemEventFilter(int lastSecondsLimit)
		{
			this.lastSecondsLimit = lastSecondsLimit;
		}

		public int LastSecondsLimit
		{
			get { return lastSecondsLimit; }
			set { lastSecondsLimit = value; }
		}
	}
}
