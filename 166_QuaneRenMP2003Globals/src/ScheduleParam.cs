using System;

namespace QuaneRen.MP2003.Globals
{
	/// <summary>
	/// Параметры расписания периодической операции (очистки журналов и т.п.)
	/// </summary>
	[Serializable]
	public class ScheduleParam
	{
		private DateTime dayStartFrom = DateTime.Today;
		private DateTime startAtTime = DateTime.Today;
		private byte startAtDay;
		private byte periodVal;
		private PeriodType periodTp = PeriodType.NONE;

		/// <summary>Дата, с которой действует расписание</summary>
		public DateTime DayStartFrom
		{
			get { return dayStartFrom; }
			set { dayStartFrom = value; }
		}

		/// <summary>Время запуска</summary>
		public DateTime StartAtTime
		{
			get { return startAtTime; }
			set { startAtTime = value; }
		}

		/// <summary>День запуска</summary>
		public byte StartAtDay
		{
			get { return startAtDay; }
			set { startAtDay = value; }
		}

		/// <summary>Величина периода</summary>
		public byte PeriodVal
		{
			get { return periodVal; }
			set { periodVal = value; }
		}

		/// <summary>Единица периода</summary>
		public PeriodType PeriodTp
		{
			get { return periodTp; }
			set { periodTp = value; }
		}
	}
}
