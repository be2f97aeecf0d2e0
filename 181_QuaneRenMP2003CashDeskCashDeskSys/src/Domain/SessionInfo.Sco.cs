/*
 * Adds loading of a session by number and closing of an open session with its working day. Close
 * writes the SESSEND and WORKDAYEND rows with one shared timestamp and the given cashier, inside
 * one transaction; if the caller already has a transaction open, Close joins it and leaves commit
 * or rollback to the caller.
 */
using System;
using System.Data;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys.Domain
{
	public partial class SessionInfo
	{
		/// <summary>Пустая смена (смены нет: номера 0).</summary>
		public SessionInfo()
		{
		}

		/// <summary>Кассир смены (CASHIERID строки SESS).</summary>
		public int CashierId { get; set; }

		/// <summary>Смена sessionId кассы (нет - null).</summary>
		public static SessionInfo Load(IMPDataBase db, int sareaId, int systemId, int sessionId)
		{
			// A deleted SESS row counts as missing and gives null.
			QueryParamCollection qp = Keys(sareaId, systemId);
			qp.Add(new QueryParam("SESS", "SESSID", "SESS", sessionId));
			DataTable rows = db.GetDir(new PrepQuery("SELECT * FROM SESS WHERE SAREAID = :SAREA AND SYSTEMID = :SYS AND SESSID = :SESS AND DELFLAG = 0", qp), false);
			if (rows.Rows.Count == 0)
				return null;
			DataRow row = rows.Rows[0];
			return new SessionInfo(systemId, sessionId, DomainDb.Int(row["WORKDAYID"]), Const.StringToDateTime(Convert.ToString(row["SESSSTART"])))
			{
				// Only Load fills CashierId; the other factories leave it at 0.
				SareaId = sareaId,
				CashierId = DomainDb.Int(row["CASHIERID"])
			};
		}

		/// <summary>Конец смены opened и её рабочего дня (SESSEND, WORKDAYEND), одной транзакцией.</summary>
		public static void Close(IMPDataBase db, SessionInfo opened, int cashierId)
		{
			string now = Const.DateTimeToString(DateTime.Now);
			// When the caller already holds a transaction, Close neither begins nor ends one.
			bool own = !db.InTransaction();
			if (own)
				db.BeginTransaction();
			bool commit = false;
			try
			{
				QueryParamCollection se = Keys(opened.SareaId, opened.SystemId);
				se.Add(new QueryParam("SESSEND", "SESSID", "SESS", opened.SessionId));
				se.Add(new QueryParam("SESSEND", "SESSEND", "END", now));
				se.Add(new QueryParam("SESSEND", "CASHIERID", "CASHIER", cashierId));
				db.ExecuteNonQuery(new PrepQuery("INSERT INTO SESSEND (SAREAID, SYSTEMID, SESSID, SESSEND, CASHIERID) VALUES (:SAREA, :SYS, :SESS, :END, :CASHIER)", se));
				QueryParamCollection we = Keys(opened.SareaId, opened.SystemId);
				we.Add(new QueryParam("WORKDAYEND", "WORKDAYID", "WD", opened.WorkDayId));
				we.Add(new QueryParam("WORKDAYEND", "WORKDAYEND", "END", now));
				we.Add(new QueryParam("WORKDAYEND", "CASHIERID", "CASHIER", cashierId));
				db.ExecuteNonQuery(new PrepQuery("INSERT INTO WORKDAYEND (SAREAID, SYSTEMID, WORKDAYID, WORKDAYEND, CASHIERID) VALUES (:SAREA, :SYS, :WD, :END, :CASHIER)", we));
				// Set only after both inserts succeed, so an exception in either one ends an owned
				// transaction with commit false.
				commit = true;
			}
			finally
			{
				if (own)
					db.EndTransaction(commit);
			}
		}
	}
}
