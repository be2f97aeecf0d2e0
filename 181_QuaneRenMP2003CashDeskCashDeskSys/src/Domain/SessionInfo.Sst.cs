using System;
using System.Data;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys.Domain
{
	public partial class SessionInfo
	{
		/// <summary>Смена, которой ещё нет (номера 0).</summary>
		public SessionInfo()
		{
		}

		/// <summary>Смена sessionId кассы (SESS); нет - null.</summary>
		public static SessionInfo Find(IMPDataBase db, int sareaId, int systemId, int sessionId)
		{
			QueryParamCollection qp = Keys(sareaId, systemId);
			qp.Add(new QueryParam("SESS", "SESSID", "SESS", sessionId));
			DataTable rows = db.GetDir(new PrepQuery("SELECT SESSID, WORKDAYID, SESSSTART FROM SESS WHERE SAREAID = :SAREA AND SYSTEMID = :SYS AND SESSID = :SESS AND DELFLAG = 0", qp), false);
			if (rows.Rows.Count == 0)
				return null;
			DataRow row = rows.Rows[0];
			return new SessionInfo(systemId, sessionId, DomainDb.Int(row["WORKDAYID"]), Const.StringToDateTime(Convert.ToString(row["SESSSTART"]))) { SareaId = sareaId };
		}

		/// <summary>
		/// Закрывает открытые смену и рабочий день кассы (SESSEND, WORKDAYEND); открытых нет - false.
		/// </summary>
		public static bool CloseOpened(IMPDataBase db, int sareaId, int systemId, int cashierId)
		{
			SessionInfo opened = FindOpened(db, sareaId, systemId);
			if (opened == null)
				return false;
			string now = Const.DateTimeToString(DateTime.Now);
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
			return true;
		}
	}
}
