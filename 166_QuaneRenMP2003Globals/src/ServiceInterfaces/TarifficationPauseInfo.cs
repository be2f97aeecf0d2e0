using System;

namespace QuaneRen.MP2003.Globals.ServiceInterfaces
{
	/// <summary>
	/// Одна пауза сеанса тарификации: начало и длительность в секундах.
	/// </summary>
	[Serializable]
	public class TarifficationPauseInfo
	{
		private readonly DateTime pauseBegin;
		private readonly int pauseLength;

		/// <param name="pauseBegin">Начало паузы.</param>
		/// <param name="pauseLength">Длительность паузы, секунд.</param>
		public TarifficationPauseInfo(DateTime pauseBegin, int pauseLength)
		{
			this.pauseBegin = pauseBegin;
			this.pauseLength = pauseLength;
		}

		public DateTime PauseBegin
		{
			get { return pauseBegin; }
		}

		/// <summary>Длительность паузы, секунд.</summary>
		public int PauseLength
		{
			get { return pauseLength; }
		}
	}
}
