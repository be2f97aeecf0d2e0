/*
 * Finds the open session of a desk and starts a new working day with its session. A session is
 * open when neither its own SESSEND nor its day's WORKDAYEND exists; the newest such session is
 * taken. OpenNew first ends any open session and day, then creates a working day and a session
 * whose ids are one above the current maximum for the desk, all stamped with the same time.
 */
using System;
using System.Data;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys.Domain
{
	public partial class SessionInfo
	{
		/// <summary>
		/// Открытая смена кассы: последняя смена (SESS) без SESSEND, её рабочий день без WORKDAYEND; нет - null.
		/// </summary>
		public static SessionInfo FindOpened(IMPDataBase db, int sareaId, int systemId)
		{
			// Deleted end rows do not count, and neither do deleted sessions. Newest first, so the
			// first row is the highest open SESSID.
			DataTable last = db.GetDir(new PrepQuery("SELECT S.SESSID, S.WORKDAYID, S.SESSSTART FROM SESS S WHERE S.SAREAID = :SAREA AND S.SYSTEMID = :SYS AND S.DELFLAG = 0" +
				" AND NOT EXISTS (SELECT 1 FROM SESSEND E WHERE E.SAREAID = S.SAREAID AND E.SYSTEMID = S.SYSTEMID AND E.SESSID = S.SESSID AND E.DELFLAG = 0)" +
				" AND NOT EXISTS (SELECT 1 FROM WORKDAYEND W WHERE W.SAREAID = S.SAREAID AND W.SYSTEMID = S.SYSTEMID AND W.WORKDAYID = S.WORKDAYID AND W.DELFLAG = 0)" +
				" ORDER BY S.SESSID DESC", Keys(sareaId, systemId)), false);
			if (last.Rows.Count == 0)
				return null;
			DataRow row = last.Rows[0];
			return new SessionInfo(systemId, Convert.ToInt32(row["SESSID"]), DomainDb.Int(row["WORKDAYID"]),
				Const.StringToDateTime(Convert.ToString(row["SESSSTART"]))) { SareaId = sareaId };
		}

		/// <summary>
		/// Закрывает открытые смену и рабочий день кассы (SESSEND, WORKDAYEND) и открывает новые (WORKDAY, SESS).
		/// </summary>
		public static SessionInfo OpenNew(IMPDataBase db, int sareaId, int systemId, int cashierId)
		{
			string now = Const.DateTimeToString(DateTime.Now);
			// The open session is ended by the cashier who opens the new one.
			SessionInfo opened = FindOpened(db, sareaId, systemId);
			if (opened != null)
			{
				QueryParamCollection se = Keys(sareaId, systemId);
				se.Add(new QueryParam("SESSEND", "SESSID", "SESS", opened.SessionId));
				se.Add(new QueryParam("SESSEND", "SESSEND", "END", now));
				se.Add(new QueryParam("SESSEND", "CASHIERID", "CASHIER", cashierId));
				db.ExecuteNonQuery(new PrepQuery("INSERT INTO SESSEND (SAREAID, SYSTEMID, SESSID, SESSEND, CASHIERID) VALUES (:SAREA, :SYS, :SESS, :END, :CASHIER)", se));
				QueryParamCollection we = Keys(sareaId, systemId);
				we.Add(new QueryParam("WORKDAYEND", "WORKDAYID", "WD", opened.WorkDayId));
				we.Add(new QueryParam("WORKDAYEND", "WORKDAYEND", "END", now));
				we.Add(new QueryParam("WORKDAYEND", "CASHIERID", "CASHIER", cashierId));
				db.ExecuteNonQuery(new PrepQuery("INSERT INTO WORKDAYEND (SAREAID, SYSTEMID, WORKDAYID, WORKDAYEND, CASHIERID) VALUES (:SAREA, :SYS, :WD, :END, :CASHIER)", we));
			}
			DataTable days = db.GetDir(new PrepQuery("SELECT MAX(WORKDAYID) AS ID FROM WORKDAY WHERE SAREAID = :SAREA AND SYSTEMID = :SYS", Keys(sareaId, systemId)), false);
			// Example: a highest WORKDAYID of 7 gives a new day 8.
			int workDayId = DomainDb.Int(days.Rows[0]["ID"]) + 1;
			QueryParamCollection wd = Keys(sareaId, systemId);
			wd.Add(new QueryParam("WORKDAY", "WORKDAYID", "WD", workDayId));
			wd.Add(new QueryParam("WORKDAY", "WORKDAYSTART", "START", now));
			db.ExecuteNonQuery(new PrepQuery("INSERT INTO WORKDAY (SAREAID, SYSTEMID, WORKDAYID, WORKDAYSTART) VALUES (:SAREA, :SYS, :WD, :START)", wd));
			DataTable sessions = db.GetDir(new PrepQuery("SELECT MAX(SESSID) AS ID FROM SESS WHERE SAREAID = :SAREA AND SYSTEMID = :SYS", Keys(sareaId, systemId)), false);
			// Session ids come from their own maximum and not from the day number, so the new day
			// 8 may get session 15.
			int sessionId = DomainDb.Int(sessions.Rows[0]["ID"]) + 1;
			QueryParamCollection s = Keys(sareaId, systemId);
			s.Add(new QueryParam("SESS", "SESSID", "SESS", sessionId));
			s.Add(new QueryParam("SESS", "WORKDAYID", "WD", workDayId));
			s.Add(new QueryParam("SESS", "SESSSTART", "START", now));
			s.Add(new QueryParam("SESS", "CASHIERID", "CASHIER", cashierId));
			db.ExecuteNonQuery(new PrepQuery("INSERT INTO SESS (SAREAID, SYSTEMID, SESSID, WORKDAYID, SESSSTART, CASHIERID) VALUES (:SAREA, :SYS, :SESS, :WD, :START, :CASHIER)", s));
			// SessionStart is parsed back from the stored string, so it has the same precision as
			// the database value.
			return new SessionInfo(systemId, sessionId, workDayId, Const.StringToDateTime(now)) { SareaId = sareaId };
		}

		/// <summary>
		/// Parameters are labelled with the SESS table even when used for SESSEND, WORKDAY or
		/// WORKDAYEND; those tables use the same SAREAID and SYSTEMID column names.
		/// </summary>
		private static QueryParamCollection Keys(int sareaId, int systemId)
		{
			QueryParamCollection qp = new QueryParamCollection();
			qp.Add(new QueryParam("SESS", "SAREAID", "SAREA", sareaId));
			qp.Add(new QueryParam("SESS", "SYSTEMID", "SYS", systemId));
			return qp;
		}
	}
}
