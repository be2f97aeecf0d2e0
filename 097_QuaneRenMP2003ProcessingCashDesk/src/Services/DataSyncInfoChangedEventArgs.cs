/*
 * Carries one DataSyncInfo snapshot to handlers of a data synchronization change; the reference is
 * fixed at construction.
 */
using System;
using QuaneRen.MP2003.CashDesk.Globals.UserInterface;

namespace QuaneRen.MP2003.ProcessingCashDesk.Services
{
	/// <summary>
	/// Новое состояние синхронизации данных кассы.
	/// </summary>
	public class DataSyncInfoChangedEventArgs : EventArgs
	{
		private readonly DataSyncInfo info;

		public DataSyncInfoChangedEventArgs(DataSyncInfo info)
		{
			this.info = info;
		}

		public DataSyncInfo Info
		{
			get { return info; }
		}
	}
}
