/*
 * Immutable snapshot of the data synchronisation state. The constructor takes every value once and
 * the read-only properties only return them, so a changed state needs a new instance.
 */
using System;

namespace QuaneRen.MP2003.CashDesk.Globals.UserInterface
{
	/// <summary>
	/// Состояние синхронизации данных кассы с сервером для строки состояния.
	/// </summary>
	public class DataSyncInfo
	{
		private bool isRunning;
		private bool isOnline;
		private bool inTransaction;
		private DateTime lastSucceededTransTime;
		private bool lastTransFailed;
		private string lastTransInfo;
		private bool isWaiting;

		/// <summary>
		/// The first three parameters are all bool, as are lastTransFailed and isWaiting, so a
		/// swapped argument still compiles but shows the wrong state.
		/// </summary>
		public DataSyncInfo(bool isRunning, bool isOnline, bool inTransaction, DateTime lastSucceededTransTime,
			bool lastTransFailed, string lastTransInfo, bool isWaiting)
		{
			this.isRunning = isRunning;
			this.isOnline = isOnline;
			this.inTransaction = inTransaction;
			this.lastSucceededTransTime = lastSucceededTransTime;
			this.lastTransFailed = lastTransFailed;
			this.lastTransInfo = lastTransInfo;
			this.isWaiting = isWaiting;
		}

		public bool IsRunning { get { return isRunning; } }
		public bool IsOnline { get { return isOnline; } }
		public bool InTransaction { get { return inTransaction; } }
		public DateTime LastSucceededTransTime { get { return lastSucceededTransTime; } }
		public bool LastTransFailed { get { return lastTransFailed; } }
		public string LastTransInfo { get { return lastTransInfo; } }
		public bool IsWaiting { get { return isWaiting; } }
	}
}
