/*
 * Converts system log DataTable rows into SystemEvent objects, one per row in table order. Each
 * row's columns become typed values, and the event code decides both the event type, by range, and
 * whether the event counts as common. Any conversion failure is logged and rethrown, so one bad
 * row fails the whole table.
 */
using System;
using System.Collections.Generic;
using QuaneRen.MP2003.SAMRequestService.RequestEntities;
using System.Data;
using QuaneRen.MP2003.Globals;
using QuaneRen.Globals;

namespace QuaneRen.MP2003.SAMRequestService.SystemEventLoading
{
	internal class SystemEventMapper
	{
		public SystemEventMapper()
		{
		}

		public ICollection<SystemEvent> GetSystemEvents(DataTable table)
		{
			// An empty table yields an empty array, not null.
			SystemEvent[] result = new SystemEvent[table.Rows.Count];
			int i = 0;
			foreach (DataRow row in table.Rows)
			{
				result[i++] = GetSystemEvent(row);
			}
			return result;
		}

		private SystemEvent GetSystemEvent(DataRow row)
		{
			try
			{
				int systemId = Convert.ToInt32(row[SyncConst.SysLog.SystemID]);
				int seq= Convert.ToInt32(row[SyncConst.SysLog.Seq]);
				int subsystemdId	= Convert.ToInt32(row[SyncConst.SysLog.SAreaID]);
				DateTime eventTime = DateTimeHelper.LogToDate(row[SyncConst.SysLog.EventTime].ToString());
				int eventCode = Convert.ToInt32(row[SyncConst.SysLog.EventCode]);
				string eventData = row[SyncConst.SysLog.EventData].ToString();
				SystemEventType type = GetLogEventType(eventCode);
				bool isCommon = IsCommonLogEventType(eventCode);

				return new SystemEvent(systemId, seq, subsystemdId, eventTime, eventCode, eventData, type, isCommon);
			}
			catch(Exception exc)
			{
				Log.Write(exc, Log.MessageType.Error, this);
				throw;
			}
		}

		private bool IsCommonEventType(int eventCode)
		{
			switch(eventCode)
			{
				case 700:
				case 1100:
				case 900:
					return true;
			}
			return false;
		}

		private SystemEventType GetLogEventType(int eventCode)
		{
			// For example, 158500 is outside the first two ranges and returns Warning, while
			// 162000 matches no range and throws.
			if(eventCode >= 156000 && eventCode <= 157999)
			{
				return SystemEventType.Control;
			}
			else if(eventCode >= 160000 && eventCode <= 161999)
			{
				return SystemEventType.Info;
			}
			else if(eventCode >= 158000 && eventCode <= 159999)
			{
				return SystemEventType.Warning;
			}
			throw new ArgumentOutOfRangeException(CultureString.EventCodeOutOfRange);
		}

		/// <summary>
		/// Only the first code of each type range counts as common, so 160000 does but 160001 does
		/// not.
		/// </summary>
		private bool IsCommonLogEventType(int eventCode)
		{
			switch(eventCode)
			{
				case 156000:
				case 160000:
				case 158000:
					return true;
			}
			return false;
		}
	}
}
