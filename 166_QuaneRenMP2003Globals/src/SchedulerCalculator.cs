using System;

namespace QuaneRen.MP2003.Globals
{
	/// <summary>
	/// Расчет времени следующего запуска периодической операции по расписанию.
	/// </summary>
	public static class SchedulerCalculator
	{
		/// <summary>
		/// Первое время запуска позже текущего: от даты DayStartFrom во время суток StartAtTime,
		/// далее каждые PeriodVal часов (PeriodType.Hours) или раз в сутки.
		/// </summary>
		public static DateTime CalculateNextArcSession(ScheduleParam scheduleParam)
		{
			if (scheduleParam == null)
				throw new ArgumentNullException("scheduleParam");

			DateTime now = DateTime.Now;
			DateTime next = scheduleParam.DayStartFrom.Date + scheduleParam.StartAtTime.TimeOfDay;
			TimeSpan period = TimeSpan.FromDays(1);
			if (scheduleParam.PeriodTp == PeriodType.Hours && scheduleParam.PeriodVal > 0)
				period = TimeSpan.FromHours(scheduleParam.PeriodVal);

			if (next <= now)
			{
				long steps = (now - next).Ticks / period.Ticks + 1;
				next = next.AddTicks(steps * period.Ticks);
			}
			return next;
		}
	}
}
