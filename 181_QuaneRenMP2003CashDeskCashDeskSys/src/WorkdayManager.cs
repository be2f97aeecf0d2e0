using System;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.ProcessingCashDesk.Service
{
	/// <summary>
	/// The work days and sessions of the tills a server keeps for its plug-ins (082 registers one in
	/// its service container). Only what its built callers use.
	/// </summary>
	public interface IWorkdayManager
	{
		/// <summary>Lock taken around a look-up and an opening, shared by every manager of the process.</summary>
		object Guard { get; }

		/// <summary>True when the till has no open session in an open work day, or it was opened before today.</summary>
		bool NeedReopenWorkdayOrSess(int sareaId, int systemId);

		/// <summary>Closes the open session and work day (if any) and opens new ones.</summary>
		void OpenWorkDay(int sareaId, int systemId, int cashierId, out int workDayId, out int sessionId);

		/// <summary>The open session of the till and its work day; false when there is none.</summary>
		bool FindLastOpenedWorkDay(int sareaId, int systemId, out int workDayId, out int sessionId);
	}

	/// <summary>
	/// On the till tables (WORKDAY, SESS, WORKDAYEND, SESSEND) of the database the till's domain opens
	/// (181's DataBaseGateway: the server's settings file).
	/// </summary>
	public class WorkdayManager : IWorkdayManager
	{
		private static readonly object guard = new object();

		public object Guard
		{
			get { return guard; }
		}

		public bool NeedReopenWorkdayOrSess(int sareaId, int systemId)
		{
			SessionInfo opened = SessionInfo.FindOpened(DomainDb.Open(null), sareaId, systemId);
			return opened == null || opened.SessionStart.Date < DateTime.Today;
		}

		public void OpenWorkDay(int sareaId, int systemId, int cashierId, out int workDayId, out int sessionId)
		{
			IMPDataBase db = DomainDb.Open(null);
			bool own = !db.InTransaction();
			if (own)
				db.BeginTransaction();
			try
			{
				SessionInfo session = SessionInfo.OpenNew(db, sareaId, systemId, cashierId);
				if (own)
					db.EndTransaction(true);
				workDayId = session.WorkDayId;
				sessionId = session.SessionId;
			}
			catch
			{
				if (own)
					db.EndTransaction(false);
				throw;
			}
		}

		public bool FindLastOpenedWorkDay(int sareaId, int systemId, out int workDayId, out int sessionId)
		{
			SessionInfo opened = SessionInfo.FindOpened(DomainDb.Open(null), sareaId, systemId);
			workDayId = opened == null ? 0 : opened.WorkDayId;
			sessionId = opened == null ? 0 : opened.SessionId;
			return opened != null;
		}
	}
}
