/*
 * Value type carrying one export request: which range selector applies, its id or date bounds, an
 * area filter, an exported-rows switch and a flags mask of data kinds.
 */
using System;

namespace QuaneRen.MP2003.SyncService.DataPump
{
	internal struct ExportCommand {
		public enum ExportType {
			workID = 1,
			date = 2,
			allNew = 3
		}

		[Serializable]
		[Flags]
		public enum ExportMask {
			Sales = 1,
			Documents = 2,
			Bonus = 4,
			Syslog = 8,
			Requests = 16,
		}
		
		public DateTime DateBegin;
		public DateTime DateEnd;
		public int WorkDayBegin;
		public int WorkDayEnd;
		public bool Exported;
		public bool RunExport;
		public int sareaID;
		public int? firmID;
		public ExportType exportType;
		public ExportMask exportMask;
	}
}
