/*
 * Exercises the processing server that the shared fixture starts, from outside it: the management
 * server through remoting on ManagerPort, and the account service through a proxy on AccountPort.
 * All tests in the "server" collection share one server and one database, so a test may find the
 * server stopped by another. The tests that start the server or use the account service first call
 * RunningServer. Account figures build on the fixture's client 100, card P100, account type 10 and
 * currency 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.ProcessingCenter;
using QuaneRen.MP2003.ProcessingCenter.AccountManagement;
using QuaneRen.MP2003.ProcessingCenter.RequestEntities;
using QuaneRen.MP2003.ProcessingCenter.Service;
using QuaneRen.MP2003.ProcessingCenter.Settings;
using Xunit;

namespace ProcessingCenter.Tests
{
	[Collection("server")]
	public class ProcessingCenterTests
	{
		private readonly ProcessingCenterFixture fixture;

		public ProcessingCenterTests(ProcessingCenterFixture fixture)
		{
			this.fixture = fixture;
		}

		/// <summary>
		/// Starts the server only when GetState reports it stopped, since another test in the
		/// shared collection may have stopped it.
		/// </summary>
		private IRemoteServer RunningServer()
		{
			IRemoteServer remote = fixture.Remote();
			if (!remote.GetState().IsRunning)
				remote.Start();
			return remote;
		}

		/// <summary>
		/// Builds a new account service proxy on the fixture's account port on each call.
		/// </summary>
		private IAccountService Accounts()
		{
			return AccountFactory.CreateRemoteService("127.0.0.1:" + fixture.AccountPort, 30);
		}

		// The service entry publishes the management server on its port; GetState answers through MonitorServer.
		[Fact]
		public void StartListensAndAnswersGetState()
		{
			// A raw TCP connect shows that something listens on the management port, apart from
			// any remoting call.
			using (TcpClient client = new TcpClient())
			{
				client.Connect("127.0.0.1", fixture.ManagerPort);
				Assert.True(client.Connected);
			}

			ServerState state = fixture.Remote().GetState();

			Assert.NotNull(state);
			Assert.False(state.WasDbError);
		}

		// Account service through the 057 proxy.
		[Fact]
		public void AccountServiceOpensPaysRefundsAndLocks()
		{
			RunningServer();
			IAccountService accounts = Accounts();

			// Opens an account of type 10 in currency 1 for client 100 and posts 500 to it.
			Guid accountID = accounts.OpenAccount(10, 1, 100, "gift 100", false);
			accounts.ProcessDocument(new AddDocument(AccountDocSource.Posting, Guid.NewGuid(), accountID, 500m), true);

			Guid paymentID = Guid.NewGuid();
			// A cash desk payment of 120 with card P100 in sales area 1 is charged to that
			// account: 500 - 120 = 380.
			PaymentDocument payment = new PaymentDocument(AccountDocSource.CashDesk, paymentID, 1, 1, "P100", 120m);
			payment.SAreaID = 1;
			accounts.ProcessDocument(payment, true);
			Assert.Equal(380m, accounts.GetAccountData(accountID).AccountSum.DecimalAmount);

			// Refunds 20 of that payment, found by the payment's id: 380 + 20 = 400.
			PaymentRefundDocument refund = new PaymentRefundDocument(AccountDocSource.CashDesk, Guid.NewGuid(), paymentID, 20m);
			refund.SAreaID = 1;
			accounts.ProcessDocument(refund, true);
			Assert.Equal(400m, accounts.GetAccountData(accountID).AccountSum.DecimalAmount);

			Money debit, credit;
			// The credit total stays 500, the amount posted, after the payment and the refund.
			accounts.GetAccountSum(100, 10, 1, out debit, out credit);
			Assert.Equal(500m, credit.DecimalAmount);

			// Once the account is locked, a payment of 10 with the card is refused and the balance
			// stays 400.
			accounts.LockAccount(accountID);
			PaymentDocument refused = new PaymentDocument(AccountDocSource.CashDesk, Guid.NewGuid(), 1, 1, "P100", 10m);
			refused.SAreaID = 1;
			Assert.Throws<ProcessingException>(() => accounts.ProcessDocument(refused, true));
			Assert.Equal(400m, accounts.GetAccountData(accountID).AccountSum.DecimalAmount);

			// The locked account is in the list loaded with false and not in the list loaded with
			// true, and the name given at opening finds client 100.
			Assert.Contains(accounts.LoadAccounts(100, false), a => a.AccountID == accountID);
			Assert.DoesNotContain(accounts.LoadAccounts(100, true), a => a.AccountID == accountID);
			Assert.Equal(new int[] { 100 }, accounts.FindClient("gift 100", false));
		}

		// Server management over remoting.
		[Fact]
		public void ManagementStartStopSettingsLogsAndCleaning()
		{
			IRemoteServer remote = RunningServer();

			remote.Stop();
			Assert.False(remote.GetState().IsRunning);
			remote.Start();
			Assert.True(remote.GetState().IsRunning);

			SettingsContainer settings = remote.LoadSettings();
			Assert.Equal(ProcessingCenterFixture.SystemId, settings.CommonSettings.SystemId);
			settings.CommonSettings.SystemName = "Processing test";
			remote.SaveSettings(settings);
			Assert.Equal("Processing test", remote.LoadSettings().CommonSettings.SystemName);

			// A document the account service refuses is logged to the system journal.
			Assert.Throws<ProcessingException>(() => Accounts().ProcessDocument(
				new AddDocument(AccountDocSource.Posting, Guid.NewGuid(), Guid.NewGuid(), 1m), true));
			// Limits the journal to the last hour, which covers the refused document just
			// processed.
			SystemEventFilter filter = new SystemEventFilter();
			filter.LastSecondsLimit = 3600;
			Assert.NotEmpty(remote.GetSystemLog(filter));
			Assert.NotNull(remote.GetSystemEvents(filter));

			// A request from system 9 together with its import error row makes a problem request,
			// and Single requires it to be the only one in the shared database.
			ProcessingCenterFixture.Execute(
				"INSERT INTO PCREQUESTSYNC (SAREAID, SYSTEMID, REQUESTID, REQUESTTYPE, REQUESTTIME, ITEMSCOUNT) VALUES (1, 9, 7, 20, '20260101120000', 0);" +
				"INSERT INTO IMPORTREQUESTLOG (SAREAID, SYSTEMID, REQUESTID, ERRORCODE, MESSAGE, TIMEPARSED) VALUES (1, 9, 7, 147011, 'client not found', '20260101120001');");
			ProblemRequest problem = remote.GetProblemRequests().Single();
			Assert.Equal(7, problem.RequestId);

			// A SYSLOG row dated in 2000 should go when the database is cleaned. The cleaner runs
			// in its own thread, so WaitFor polls up to 150 times at 100 ms, about 15 s.
			ProcessingCenterFixture.Execute(
				"INSERT INTO SYSLOG (SYSTEMID, SAREAID, CASHIERID, EVENTTIME, EVENTCODE, EVENTDATA) VALUES (5, 0, 0, '20000101000000', 146000, 'old');");
			remote.CleanDb();
			Assert.True(ProcessingCenterFixture.WaitFor("SELECT count(*) = 0 FROM SYSLOG WHERE EVENTTIME = '20000101000000'"));
		}

		// A second Start while the server runs is refused and leaves the running server as it was.
		[Fact]
		public void SecondStartLeavesTheRunningServerRunning()
		{
			IRemoteServer remote = RunningServer();

			// Calls the in-process singleton directly with the current settings. It must refuse
			// while running, and the account service must still answer afterwards.
			Assert.Throws<ProcessingException>(() => ProcessingServer.Instance.Start(remote.LoadSettings()));

			Assert.True(ProcessingServer.Instance.IsRunning);
			Assert.True(Accounts().GetIsRootProcessing());
		}

		// A port where nothing listens fails with the proxy's connection error.
		[Fact]
		public void ProxyToClosedPortFailsWithConnectionError()
		{
			// FreePort releases the port it finds, so nothing listens on it when the proxy calls.
			IAccountService accounts = AccountFactory.CreateRemoteService("127.0.0.1:" + ProcessingCenterFixture.FreePort(), 2);

			ProcessingException e = Assert.Throws<ProcessingException>(() => accounts.GetIsRootProcessing());

			Assert.Equal((int)ProcessingError.ProcessingConnectionFailure, e.ErrorCode);
		}
	}
}
