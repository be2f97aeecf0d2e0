/*
 * Tests of the work day and the cashier's session on bare till databases. The days are opened
 * through WorkDayService and closed through gateway Save calls, with numbering, cleanup and
 * permissions also checked. Open points the process-wide session manager at a till and fixes its
 * sales area and system before opening the session. Tests that touch the WorkDayManager or
 * PCashProfile singletons reset them before they end.
 */
using System;
using System.Collections.Generic;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.CommonUnits.Permissions;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.ProcessingCashDesk.DBAccess;
using QuaneRen.MP2003.ProcessingCashDesk.Entities.Domain;
using QuaneRen.MP2003.ProcessingCashDesk.Entities.Profile;
using QuaneRen.MP2003.ProcessingCashDesk.Exceptions;
using QuaneRen.MP2003.ProcessingCashDesk.Gateways;
using QuaneRen.MP2003.ProcessingCashDesk.Service;
using QuaneRen.MP2003.ProcessingCashDesk.Services;
using QuaneRen.MP2003.ProcessingCashDesk.SessionManagement;
using QuaneRen.MP2003.ProcessingCashDesk.WorkDayManagement;
using Xunit;

namespace ProcessingCashDesk.Tests
{
	/// <summary>
	/// The work day and the cashier's session as 095's WorkDayController and 148's WorkdayManager drive them: through
	/// the session's gateways and WorkDayService, on the till's tables.
	/// </summary>
	public class WorkDayTests
	{
		/// <summary>
		/// Sales area 2 and system 3 match the SAREAID and SYSTEMID in the seeded rows.
		/// </summary>
		const int SArea = 2;
		/// <summary>
		/// Inside this class, System names this constant rather than the namespace, so types come
		/// through the using directives instead of System.* names.
		/// </summary>
		const int System = 3;

		/// <summary>
		/// Cashier ID 5 is asserted in WORKDAYEND and SESS.
		/// </summary>
		static readonly Cashier Ann = new Cashier(5, "Ann", false, false, "1", 0);

		[Fact]
		public void TheWorkDayOpensThroughWorkDayServiceAndClosesIntoWorkDayEnd()
		{
			TillDatabase db = new TillDatabase("workday");
			PCashSession session = Open(db);

			// On an empty till the first day gets ID 1.
			WorkDay day = WorkDayService.OpenWorkDay(System, SArea, Ann.CashierID,
				session.GetGateway<IWorkDayGateway>(), session.GetGateway<ICashReqGateway>(), session.GetGateway<IRPArtDirGateway>());

			Assert.Equal(1, day.WorkDayID);
			Assert.Equal(new List<object> { 1 }, db.Column("select WORKDAYID from WORKDAY where SAREAID=2 and SYSTEMID=3"));
			WorkDay loaded = session.GetGateway<IWorkDayGateway>().LoadLast();
			Assert.Equal(1, loaded.WorkDayID);
			Assert.False(loaded.IsClosed);
			Assert.True((DateTime.Now - loaded.WorkDayStart).TotalMinutes < 1);

			// A day still open is not opened again.
			Assert.Throws<MPWorkDayException>(() => WorkDayService.OpenWorkDay(System, SArea, Ann.CashierID,
				session.GetGateway<IWorkDayGateway>(), session.GetGateway<ICashReqGateway>(), session.GetGateway<IRPArtDirGateway>()));

			// Close builds the end record, and saving it is what makes the loaded day read as
			// closed.
			session.GetGateway<IWorkDayEndGateway>().Save(loaded.Close(Ann));

			Assert.Equal(new List<object> { 5 }, db.Column("select CASHIERID from WORKDAYEND where WORKDAYID=1"));
			Assert.True(session.GetGateway<IWorkDayGateway>().LoadLast().IsClosed);

			// The next day gets ID 2, one past the closed one.
			WorkDay next = WorkDayService.OpenWorkDay(System, SArea, Ann.CashierID,
				session.GetGateway<IWorkDayGateway>(), session.GetGateway<ICashReqGateway>(), session.GetGateway<IRPArtDirGateway>());
			Assert.Equal(2, next.WorkDayID);
			SessionManager.Instance.CloseSession();
		}

		[Fact]
		public void ASessionOpensInTheDayAndClosesIntoSessEnd()
		{
			TillDatabase db = new TillDatabase("session");
			PCashSession session = Open(db);
			WorkDayManager manager = WorkDayManager.GetUniqueInstance();
			manager.WorkDay = WorkDayService.OpenWorkDay(System, SArea, Ann.CashierID,
				session.GetGateway<IWorkDayGateway>(), session.GetGateway<ICashReqGateway>(), session.GetGateway<IRPArtDirGateway>());
			// Clears any session an earlier test left on the shared manager.
			manager.Session = null;
			Assert.True(manager.IsWorkDayOpen);
			Assert.False(manager.IsSessionOpen);

			// Gives a new session number tied to this day; it reaches the table only on Save.
			Sess sess = session.GetGateway<ISessGateway>().CreateNew(manager.WorkDay);
			sess.SessionStart = DateTime.Now;
			sess.SessCashIn = new Money(150m);
			sess.SessCashInit = new Money(0);
			sess.CashierID = SessionManager.Instance.CurrentSession.Cashier.CashierID;
			session.GetGateway<ISessGateway>().Save(sess);
			manager.Session = sess;

			Assert.True(manager.IsSessionOpen);
			Sess loaded = session.GetGateway<ISessGateway>().LoadLast(manager.WorkDay);
			Assert.Equal(sess.SessID, loaded.SessID);
			Assert.Equal(5, loaded.CashierID);
			Assert.Equal(new Money(150m), loaded.SessCashIn);
			Assert.False(loaded.IsClosed);
			Assert.Equal(new List<object> { 1 }, db.Column("select WORKDAYID from SESS where SESSID=" + sess.SessID));

			// Saving the end record is enough: IsSessionOpen turns false without manager.Session
			// being cleared.
			session.GetGateway<ISessEndGateway>().Save(manager.Session.Close(Ann, new Money(0), new Money(0)));

			Assert.False(manager.IsSessionOpen);
			Assert.True(session.GetGateway<ISessGateway>().LoadLast(manager.WorkDay).IsClosed);
			Assert.Single(db.Column("select SESSEND from SESSEND where SESSID=" + sess.SessID));

			// The next session of the day gets the next number.
			Assert.True(session.GetGateway<ISessGateway>().CreateNew(manager.WorkDay).SessID > sess.SessID);
			// Resets the singleton so later tests start with no day.
			manager.WorkDay = null;
			manager.Session = null;
			SessionManager.Instance.CloseSession();
		}

		[Fact]
		public void TheDayNumberFollowsDaysTheCounterHasNotSeen()
		{
			// A closed day 7 came by synchronization; the till's counter is still empty.
			TillDatabase db = new TillDatabase("daynumber",
				"insert into WORKDAY (SAREAID, SYSTEMID, WORKDAYID, WORKDAYSTART) values (2, 3, 7, '20260101080000')",
				"insert into WORKDAYEND (SAREAID, SYSTEMID, WORKDAYID, WORKDAYEND) values (2, 3, 7, '20260101200000')");
			// The gateways are built directly on the context, without any session.
			var manager = db.ContextManager();
			IPermissionChecker checker = new AllowAllPermissionChecker();

			// The counter is empty and day 7 exists, so the new number is 7 + 1 = 8, which is then
			// stored in CASHREQ.
			WorkDay day = WorkDayService.OpenWorkDay(System, SArea, 0, new WorkDayGateway(manager, checker),
				new CashReqGateway(manager, checker), new RPArtDirGateway(manager, checker));

			Assert.Equal(8, day.WorkDayID);
			Assert.Equal(new List<object> { 8 }, db.Column("select REQVALUE from CASHREQ where SAREAID=2 and SYSTEMID=3"));

			// A gateway made without a till reads the current profile's sales area and till.
			LocalProfile local = new LocalProfile(1, null);
			local.SareaId = SArea;
			local.CashDeskId = System;
			PCashProfile.InitUniqueInstance(new PCashProfile(1, "", new CashParameters(null, null, null), new CashColors(null),
				new CashFastKeys(null), new LocalProfile[] { local }, 1));
			Assert.Equal(8, new WorkDayGateway(manager, checker).LoadLast().WorkDayID);
			// Clears the singleton so other tests don't read this profile.
			PCashProfile.InitUniqueInstance(null);
		}

		[Fact]
		public void OpeningADayCleansClosedDaysOlderThanTheProfileKeeps()
		{
			// Same fourteen-digit timestamp form as the seeded rows, so today's day counts as
			// recent.
			string today = DateTime.Now.ToString("yyyyMMdd") + "080000";
			// Day 1 is old and closed, with a session, a session end and a sale. Day 2 is today's
			// and still open, with a session and a sale.
			TillDatabase db = new TillDatabase("clean",
				"insert into WORKDAY (SAREAID, SYSTEMID, WORKDAYID, WORKDAYSTART) values (2, 3, 1, '20200101080000')",
				"insert into WORKDAYEND (SAREAID, SYSTEMID, WORKDAYID, WORKDAYEND) values (2, 3, 1, '20200101200000')",
				"insert into SESS (SAREAID, SYSTEMID, SESSID, SESSSTART, WORKDAYID) values (2, 3, 1, '20200101080000', 1)",
				"insert into SESSEND (SAREAID, SYSTEMID, SESSID, SESSEND) values (2, 3, 1, '20200101190000')",
				"insert into SALES (SAREAID, SYSTEMID, SESSID, SALESNUM, SALESTAG) values (2, 3, 1, 1, 0)",
				"insert into WORKDAY (SAREAID, SYSTEMID, WORKDAYID, WORKDAYSTART) values (2, 3, 2, '" + today + "')",
				"insert into SESS (SAREAID, SYSTEMID, SESSID, SESSSTART, WORKDAYID) values (2, 3, 2, '" + today + "', 2)",
				"insert into SALES (SAREAID, SYSTEMID, SESSID, SALESNUM, SALESTAG) values (2, 3, 2, 1, 0)");
			DataBaseService service = DataBaseService.GetUniqueInstance();
			service.Execute(db.ConParam(), 0);

			// Removes the old closed day with its session, session end, sale and end row, and
			// returns 1 for that one day; today's open day stays.
			Assert.Equal(1, service.CleanDataBase(5));

			Assert.Equal(new List<object> { 2 }, db.Column("select WORKDAYID from WORKDAY"));
			Assert.Equal(new List<object> { 2 }, db.Column("select SESSID from SESS"));
			Assert.Equal(new List<object> { 2 }, db.Column("select SESSID from SALES"));
			Assert.Empty(db.Column("select SESSID from SESSEND"));
			Assert.Empty(db.Column("select WORKDAYID from WORKDAYEND"));
			// Releases the service singleton's database.
			service.Close();
		}

		[Fact]
		public void ACashiersSessionHasTheRightsOfTheCashiersGroupOnly()
		{
			// No gateway is asked for: a context manager that never connects is enough.
			SessionManager.Instance.ContextManager = new DbContextManager(new DbDataProvider(), new DbPrimaryKeyHolder(null), false);
			Dictionary<CashierPermissions, bool> rights = new Dictionary<CashierPermissions, bool>();
			rights[CashierPermissions.BeginSession] = true;
			rights[CashierPermissions.EndWorkDay] = false;
			// Bob's group allows BeginSession, denies EndWorkDay and says nothing about
			// ApplicationExit.
			Cashier bob = new Cashier(6, "Bob", false, false, "2", new int[] { SArea }, new CashierGroup(1, "Кассиры", false, rights));

			// With no checker given, the session takes its rights from the cashier's group.
			PCashSession session = SessionManager.Instance.OpenSession(bob, null);

			Assert.True(session.PermissionChecker.Check(CashDeskPermissions.GetPermission(CashierPermissions.BeginSession)));
			Assert.False(session.PermissionChecker.Check(CashDeskPermissions.GetPermission(CashierPermissions.EndWorkDay)));
			// A right the group doesn't list reads as denied.
			Assert.False(session.PermissionChecker.Check(CashDeskPermissions.GetPermission(CashierPermissions.ApplicationExit)));
			Assert.Equal("Bob", session.User.Name);
			SessionManager.Instance.CloseSession();
			Assert.True(session.IsClosed);
			Assert.Null(SessionManager.Instance.CurrentSession);
		}

		/// <summary>
		/// Sales area and system are set before OpenSession, so the session opens on till 2/3.
		/// </summary>
		static PCashSession Open(TillDatabase db)
		{
			SessionManager.Instance.ContextManager = db.ContextManager();
			SessionManager.Instance.SAreaID = SArea;
			SessionManager.Instance.SystemID = System;
			return SessionManager.Instance.OpenSession(Ann, new AllowAllPermissionChecker());
		}
	}
}
