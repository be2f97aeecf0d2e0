/*
 * A test of the work-day controller on a till with a printer. It reuses OpenDepositTests.OpenTill
 * for the database and session, clears the process-wide work-day state, and replaces the
 * application controller with a stub that counts logins. It then runs begin session, end session
 * and end work day in that order, checking the rows each step leaves in WORKDAY, SESS, SESSEND,
 * WORKDAYEND and ZREP. Devices close and the session ends in finally.
 */
using System;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.WorkDayManagement;
using QuaneRen.MP2003.ProcessingCashDesk.DeviceManagement;
using QuaneRen.MP2003.ProcessingCashDesk.Entities.Profile;
using QuaneRen.MP2003.ProcessingCashDesk.Services;
using QuaneRen.MP2003.ProcessingCashDesk.SessionManagement;
using QuaneRen.MP2003.ProcessingCashDesk.WorkDayManagement;
using Xunit;

namespace ProcessingCashDesk.Tests
{
	/// <summary>
	/// Through 095's WorkDayController as the exit and cashier menus drive it: a session opens the work day on
	/// the printer, closes, and the day closes with its Z report.
	/// </summary>
	[Collection("center")]
	public class WorkDayControllerTests
	{
		/// <summary>
		/// The main controller's part the work day needs: the login keeps the cashier who is there.
		/// </summary>
		class Application : IApplicationController
		{
			/// <summary>
			/// Counts the calls to Login; the test expects exactly one, from BeginSession.
			/// </summary>
			public int Logins;
			public void Login() { Logins++; }
			public void Exit(bool confirm) { }
			public void Restart(bool confirm) { }
			public void Block() { }
			public SharedDataService SharedData { get { return null; } }
			public QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.IDiscount DiscountLib { get { return null; } }
		}

		/// <summary>
		/// The shared center, which only serves to let OpenTill build its profile.
		/// </summary>
		readonly ProcessingCenter center;

		public WorkDayControllerTests(ProcessingCenter center)
		{
			this.center = center;
		}

		[Fact]
		public void ASessionOpensTheDayAndTheDayClosesWithItsZReport()
		{
			// Uses another test class's OpenTill, so its Till field is the way to reach this
			// database.
			OpenDepositTests till = new OpenDepositTests(center);
			// Adds a printer on subsystem 105 to the base till.
			PCashSession session = till.OpenTill("daymenu",
				"INSERT INTO LOCALDEVICE (PROFILEID, DEVICEID, DEVICETYPE, DEVICENAME, PORTTYPE, PORTNUMBER) VALUES (2, 4, 1, 'BDA1C227-3FE0-4156-8929-00B5AF8CC025', 0, 1)",
				"INSERT INTO LOCALSUBSYSTEM (PROFILEID, SUBSYSTEM, DEVICEID) VALUES (2, 105, 4)");
			DataBaseService.GetUniqueInstance().Execute(till.Till.ConParam(), 1);
			// Clears the singleton's day and session, which earlier tests may have set, so
			// BeginSession starts with nothing open.
			WorkDayManager.GetUniqueInstance().Session = null;
			WorkDayManager.GetUniqueInstance().WorkDay = null;
			Application application = new Application();
			// Installed process-wide, so the controller's login reaches the counting stub.
			ControllerEnvironment.ApplicationController = application;
			DeviceManager.GetUniqueInstance().Init(PCashProfile.UniqueInstance);
			try
			{
				CashierAnswers.Current.Reset(true);
				// Works from a reset CashierAnswers, so the error check at the end covers only
				// this run.
				WorkDayController workDay = new WorkDayController(session);

				// Opens both the day and the session, with one login; the session row carries
				// cashier 1 from OpenTill.
				workDay.BeginSession();
				Assert.Equal(1, application.Logins);
				Assert.True(WorkDayManager.GetUniqueInstance().IsWorkDayOpen);
				Assert.True(WorkDayManager.GetUniqueInstance().IsSessionOpen);
				Assert.Single(till.Till.Column("SELECT WORKDAYID FROM WORKDAY"));
				Assert.Equal(1, Convert.ToInt32(till.Till.Column("SELECT CASHIERID FROM SESS")[0]));

				// Closing the session writes one SESSEND row and leaves the day open.
				workDay.EndSession();
				Assert.False(WorkDayManager.GetUniqueInstance().IsSessionOpen);
				Assert.Single(till.Till.Column("SELECT SESSID FROM SESSEND"));

				// Closing the day writes both its end row and its Z report.
				workDay.EndWorkDay();
				Assert.False(WorkDayManager.GetUniqueInstance().IsWorkDayOpen);
				Assert.Single(till.Till.Column("SELECT WORKDAYID FROM WORKDAYEND"));
				Assert.Single(till.Till.Column("SELECT WORKDAYID FROM ZREP"));
				Assert.Empty(CashierAnswers.Current.Errors);
			}
			finally
			{
				DeviceManager.GetUniqueInstance().CloseDevices();
				SessionManager.Instance.CloseSession();
			}
		}
	}
}
