using System;

namespace QuaneRen.MP2003.Globals.ServiceInterfaces
{
	/// <summary>
	/// Ответ сервиса тарификации о сеансе: состояние, начало, общее время и паузы.
	/// </summary>
	[Serializable]
	public class TarifficationInfo
	{
		private readonly TarifficationStatus status;
		private readonly DateTime sessionBegin;
		private readonly int totalTime;
		private readonly TarifficationPauseInfo[] pauses;

		/// <param name="status">Состояние сеанса.</param>
		/// <param name="sessionBegin">Начало сеанса.</param>
		/// <param name="totalTime">Общее время сеанса, секунд.</param>
		/// <param name="pauses">Паузы сеанса; null считается пустым списком.</param>
		public TarifficationInfo(TarifficationStatus status, DateTime sessionBegin, int totalTime,
			TarifficationPauseInfo[] pauses)
		{
			this.status = status;
			this.sessionBegin = sessionBegin;
			this.totalTime = totalTime;
			this.pauses = pauses ?? new TarifficationPauseInfo[0];
		}

		public TarifficationStatus Status
		{
			get { return status; }
		}

		public DateTime SessionBegin
		{
			get { return sessionBegin; }
		}

		/// <summary>Общее время сеанса, секунд.</summary>
		public int TotalTime
		{
			get { return totalTime; }
		}

		public TarifficationPauseInfo[] Pauses
		{
			get { return pauses; }
		}
	}
}
