/*
 * Holds one session of a cash desk (a SESS row) with its working day, desk, trading area and start
 * time. Instances come only from the static factories of this class, since the constructor is
 * private and the setters are private. OpenOrCreate returns the newest session row of the
 * profile's desk whether or not it has ended; a new working day and session are written only when
 * the desk has no session rows at all.
 */
using System;
using System.Data;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys.Domain
{
	/// <summary>
	/// Смена кассы (SESS) в её рабочем дне (WORKDAY). Открывается первой продажей, если открытой нет.
	/// </summary>
	[Serializable]
	public partial class SessionInfo
	{
		/// <summary>
		/// Private, so instances come only from the factories in this class, which also set
		/// SareaId.
		/// </summary>
		private SessionInfo(int systemId, int sessionId, int workDayId, DateTime sessionStart)
		{
			SystemId = systemId;
			SessionId = sessionId;
			WorkDayId = workDayId;
			SessionStart = sessionStart;
		}

		/// <summary>Касса смены (SYSTEMID).</summary>
		public int SystemId { get; private set; }

		public int SessionId { get; private set; }

		/// <summary>Номер смены (SESSID) - то же, что SessionId.</summary>
		public int SessId
		{
			// Another name for SessionId.
			get { return SessionId; }
		}

		public int WorkDayId { get; private set; }

		public DateTime SessionStart { get; private set; }

		/// <summary>Торговая точка смены (SAREAID).</summary>
		public int SareaId { get; private set; }

		/// <summary>
		/// Последняя смена кассы профиля; нет - новая смена (и рабочий день), записанная в БД.
		/// </summary>
		internal static SessionInfo OpenOrCreate(IMPDataBase db, CashProfile profile, int cashierId)
		{
			QueryParamCollection qp = Keys(profile);
			// There is no SESSEND or WORKDAYEND check here: a session already closed is still
			// returned if it is the newest one.
			DataTable last = db.GetDir(new PrepQuery("SELECT * FROM SESS WHERE SAREAID = :SAREA AND SYSTEMID = :SYS AND DELFLAG = 0 ORDER BY SESSID DESC", qp), false);
			if (last.Rows.Count > 0)
			{
				DataRow row = last.Rows[0];
				return new SessionInfo(profile.CashDeskId, Convert.ToInt32(row["SESSID"]), DomainDb.Int(row["WORKDAYID"]), Const.StringToDateTime(Convert.ToString(row["SESSSTART"]))) { SareaId = profile.SareaId };
			}
			DateTime now = DateTime.Now;
			string start = Const.DateTimeToString(now);
			DataTable days = db.GetDir(new PrepQuery("SELECT MAX(WORKDAYID) AS ID FROM WORKDAY WHERE SAREAID = :SAREA AND SYSTEMID = :SYS", Keys(profile)), false);
			// Example: a highest WORKDAYID of 4 gives a new day 5; the session id below is
			// computed the same way from SESS.
			int workDayId = DomainDb.Int(days.Rows[0]["ID"]) + 1;
			QueryParamCollection wd = Keys(profile);
			wd.Add(new QueryParam("WORKDAY", "WORKDAYID", "WD", workDayId));
			wd.Add(new QueryParam("WORKDAY", "WORKDAYSTART", "START", start));
			db.ExecuteNonQuery(new PrepQuery("INSERT INTO WORKDAY (SAREAID, SYSTEMID, WORKDAYID, WORKDAYSTART) VALUES (:SAREA, :SYS, :WD, :START)", wd));
			DataTable sessions = db.GetDir(new PrepQuery("SELECT MAX(SESSID) AS ID FROM SESS WHERE SAREAID = :SAREA AND SYSTEMID = :SYS", Keys(profile)), false);
			int sessionId = DomainDb.Int(sessions.Rows[0]["ID"]) + 1;
			QueryParamCollection s = Keys(profile);
			s.Add(new QueryParam("SESS", "SESSID", "SESS", sessionId));
			s.Add(new QueryParam("SESS", "WORKDAYID", "WD", workDayId));
			s.Add(new QueryParam("SESS", "SESSSTART", "START", start));
			s.Add(new QueryParam("SESS", "CASHIERID", "CASHIER", cashierId));
			// WORKDAY and SESS are written one after the other, with the same start string.
			db.ExecuteNonQuery(new PrepQuery("INSERT INTO SESS (SAREAID, SYSTEMID, SESSID, WORKDAYID, SESSSTART, CASHIERID) VALUES (:SAREA, :SYS, :SESS, :WD, :START, :CASHIER)", s));
			return new SessionInfo(profile.CashDeskId, sessionId, workDayId, Const.StringToDateTime(start)) { SareaId = profile.SareaId };
		}

		/// <summary>
		/// Same keys as the SessionInfo.Workday overload, but taken from the profile's trading area
		/// and desk.
		/// </summary>
		private static QueryParamCollection Keys(CashProfile profile)
		{
			QueryParamCollection qp = new QueryParamCollection();
			qp.Add(new QueryParam("SESS", "SAREAID", "SAREA", profile.SareaId));
			qp.Add(new QueryParam("SESS", "SYSTEMID", "SYS", profile.CashDeskId));
			return qp;
		}
	}
}
