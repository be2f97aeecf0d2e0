/*
 * Runs the request service end to end against its database. Each test writes rows straight into
 * the sync tables with SAMServiceFixture.Execute, waits with WaitFor until the service has acted
 * on them, then checks the result rows with Scalar or asks the service through the IRemoteServer
 * that fixture.Remote() returns. Request builds the SQL for one request header and its key/value
 * items, and several of these can be joined into one Execute. All tests share one service and one
 * database, so the tests that change settings or the sync profile put them back in finally. Each
 * test uses its own request ids: 1-12, 20-39, 40 and 50.
 */
using System;
using System.Collections.Generic;
using System.Text;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.SAMRequestService;
using QuaneRen.MP2003.SAMRequestService.RequestEntities;
using QuaneRen.MP2003.SAMRequestService.Settings;
using Xunit;

namespace SAMRequestService.Tests
{
	/// <summary>
	/// Every class in the "service" collection gets the same fixture instance, and xUnit runs the
	/// tests of a collection one at a time, so they never overlap on the shared service.
	/// </summary>
	[Collection("service")]
	public class SAMRequestServiceTests
	{
		readonly SAMServiceFixture fixture;

		public SAMRequestServiceTests(SAMServiceFixture fixture)
		{
			this.fixture = fixture;
		}

		/// <summary>
		/// One request of shop 1, system 1: a header row and its items (key, value).
		/// </summary>
		static string Request(int requestId, RequestType type, params object[] items)
		{
			StringBuilder sql = new StringBuilder();
			sql.AppendFormat("INSERT INTO SAMREQUESTSYNC (SAREAID, SYSTEMID, REQUESTID, REQUESTTYPE, REQUESTTIME, ITEMSCOUNT) VALUES (1, 1, {0}, {1}, '202601010000{2:00}', {3});",
				requestId, (int)type, requestId % 60, items.Length / 2);
			for (int i = 0; i < items.Length; i += 2)
				sql.AppendFormat("INSERT INTO SAMREQUESTITEMSSYNC (SAREAID, SYSTEMID, REQUESTID, REQUESTKEY, REQUESTVAL) VALUES (1, 1, {0}, {1}, '{2}');", requestId, items[i], items[i + 1]);
			return sql.ToString();
		}

		[Fact]
		public void GetStateAnswersOnTheRemotingPort()
		{
			ServerState state = fixture.Remote().GetState();

			Assert.True(state.IsRunning);
			Assert.False(state.WasDbError);
		}

		[Fact]
		public void RequestsOfEveryKindAreAppliedAndABrokenOneBecomesAProblem()
		{
			// One statement list is one transaction: the service sees all the requests at once.
			SAMServiceFixture.Execute(
				Request(1, RequestType.CreateClient, 2, "1", 3, "Sidorov", 5, "0") +
				Request(2, RequestType.UpdateClient, 1, "100", 3, "Ivanova") +
				Request(3, RequestType.LockClient, 1, "100") +
				Request(4, RequestType.UnlockClient, 1, "101") +
				Request(5, RequestType.CreateCard, 2, "100", 4, "C500", 5, "0", 7, "0") +
				Request(6, RequestType.UpdateCard, 1, "C100", 3, "Gold") +
				Request(7, RequestType.LockCard, 1, "C100") +
				Request(8, RequestType.UnlockCard, 1, "C101") +
				Request(9, RequestType.CreateClientWithCard, 2, "1", 3, "Kuznetsov", 5, "0", 11, "C900", 12, "0", 14, "0") +
				Request(10, RequestType.UpdateCompany, 12, "200", 1, "New name") +
				Request(11, RequestType.CreateCard, 2, "100", 4, "C100", 5, "0", 7, "0") +
				Request(12, RequestType.CreateClient, 2, "999", 3, "Nobody", 5, "0"));

			// The query returns a row only when exactly one of requests 1-11 is left in
			// SAMREQUESTSYNC. The others are expected to be applied and removed, while request 11
			// stays as a problem.
			Assert.True(SAMServiceFixture.WaitFor("SELECT COUNT(*) FROM SAMREQUESTSYNC WHERE REQUESTID BETWEEN 1 AND 11 HAVING COUNT(*) = 1"));

			// These expectations rely on data the fixture's database already holds: client group
			// 1, clients 100 and 101, cards C100 and C101, and company 200.
			Assert.Equal(1L, SAMServiceFixture.Scalar("SELECT COUNT(*) FROM CLNT WHERE CLNTNAME = 'Sidorov' AND CLNTGRPID = 1"));
			Assert.Equal("Ivanova", SAMServiceFixture.Scalar("SELECT CLNTNAME FROM CLNT WHERE CLNTID = 100"));
			Assert.Equal(1, SAMServiceFixture.Scalar("SELECT ISLOCKED FROM CLNT WHERE CLNTID = 100"));
			Assert.Equal(0, SAMServiceFixture.Scalar("SELECT ISLOCKED FROM CLNT WHERE CLNTID = 101"));
			Assert.Equal(100, SAMServiceFixture.Scalar("SELECT CLNTID FROM DCARD WHERE DCARDID = 'C500'"));
			Assert.Equal("Gold", SAMServiceFixture.Scalar("SELECT DCARDNAME FROM DCARD WHERE DCARDID = 'C100'"));
			Assert.Equal(1, SAMServiceFixture.Scalar("SELECT LOCKED FROM DCARD WHERE DCARDID = 'C100'"));
			Assert.Equal(0, SAMServiceFixture.Scalar("SELECT LOCKED FROM DCARD WHERE DCARDID = 'C101'"));
			Assert.Equal("Kuznetsov", SAMServiceFixture.Scalar("SELECT c.CLNTNAME FROM DCARD d JOIN CLNT c ON c.CLNTID = d.CLNTID WHERE d.DCARDID = 'C900'"));
			Assert.Equal("New name", SAMServiceFixture.Scalar("SELECT COMPANYNAME FROM COMPANY WHERE COMPANYID = 200"));
			// Each changed row carries a fresh update number of its table.
			Assert.True(Convert.ToInt32(SAMServiceFixture.Scalar("SELECT UPDATENUM FROM COMPANY WHERE COMPANYID = 200")) > 0);

			// Request 11 tries to create card C100, which the asserts above show already exists.
			// It must be the only problem with that id. Its Items count of 4 matches the four
			// key/value pairs that were sent.
			SAMProblemRequest problem = Assert.Single(fixture.Remote().GetProblemRequests(), r => r.RequestId == 11);
			Assert.Equal(ProblemRequestType.ReferencedRecordIsNotExlist, problem.ProblemType);
			Assert.Contains("C100", problem.Message);
			Assert.Equal(RequestType.CreateCard, problem.Type);
			Assert.Equal(4, problem.Items.Count);
			// A client for a missing group is refused with code 9.
			Assert.True(SAMServiceFixture.WaitFor("SELECT COUNT(*) FROM IMPORTREQUESTLOG WHERE REQUESTID = 12 AND ERRORCODE = 9"));
		}

		[Fact]
		public void AnAnsweredClientFormWritesItsPropertiesAndAWrongItemIsAProblem()
		{
			// Result 1 answers two items for client 100 and should be applied. Result 2 names item
			// 9 for client 101 and is expected to become a problem.
			SAMServiceFixture.Execute(
				"INSERT INTO SAMCLNTFORMRESULT (SAREAID, SYSTEMID, CLNTFORMRESULTID, CLNTFORMID, CLNTID, FILLTIME, ITEMSCOUNT) VALUES (1, 1, 1, 1, 100, '20260101120000', 2), (1, 1, 2, 1, 101, '20260101120001', 1);" +
				"INSERT INTO SAMCLNTFORMRESULTITEMS (SAREAID, SYSTEMID, CLNTFORMRESULTID, CLNTFORMITEMID, CLNTFORMITEMVAL) VALUES (1, 1, 1, 1, 'cat'), (1, 1, 1, 2, 'no'), (1, 1, 2, 9, 'x');");

			// The service writes a log row for result 2, so once that row is there the refused
			// result has been handled.
			Assert.True(SAMServiceFixture.WaitFor("SELECT COUNT(*) FROM SAMCLNTFORMREQUESTLOG WHERE CLNTFORMRESULTID = 2"));
			Assert.True(SAMServiceFixture.WaitFor("SELECT COUNT(*) FROM CLNTFORMPROPERTY WHERE CLNTID = 100 HAVING COUNT(*) = 2"));

			Assert.Equal("cat", SAMServiceFixture.Scalar("SELECT CLNTPROPERTYVAL FROM CLNTFORMPROPERTY WHERE CLNTID = 100 AND CLNTFORMID = 1 AND CLNTFORMITEMID = 1"));
			Assert.Equal("no", SAMServiceFixture.Scalar("SELECT CLNTPROPERTYVAL FROM CLNTFORMPROPERTY WHERE CLNTID = 100 AND CLNTFORMID = 1 AND CLNTFORMITEMID = 2"));
			// An applied result is removed from SAMCLNTFORMRESULT.
			Assert.Equal(0L, SAMServiceFixture.Scalar("SELECT COUNT(*) FROM SAMCLNTFORMRESULT WHERE CLNTFORMRESULTID = 1"));

			SAMClientFormProblemRequest problem = Assert.Single(fixture.Remote().GetClientFormProblemRequests());
			Assert.Equal(101, problem.ClientId);
			Assert.Equal(ProblemRequestType.LogicError_WrongID, problem.ProblemType);
		}

		[Fact]
		public void AProfileThatForbidsCreatingCompaniesTurnsANewCompanyIntoAProblem()
		{
			// Sync profile 1 forbids creating records in the COMPANY directory.
			SAMServiceFixture.Execute("INSERT INTO SAMSYNCPROFILE (PROFILEID, DIRNAME, CANCREATE) VALUES (1, 'COMPANY', 0);");
			try
			{
				// A cycle reads the profile before its requests: probes go until one is refused, so the service has taken it.
				int probe = 21;
				for (; probe < 40; probe++)
				{
					// Each probe has its own registry and tax numbers ("P21", "Q21", ...), so no
					// probe matches an existing company and each one would create a new one.
					SAMServiceFixture.Execute(Request(probe, RequestType.UpdateCompany, 1, "Probe", 7, "P" + probe, 8, "Q" + probe, 11, "1"));
					Assert.True(SAMServiceFixture.WaitFor("SELECT COUNT(*) FROM IMPORTREQUESTLOG WHERE REQUESTID = " + probe));
					if ((int)ProblemRequestType.ProhibitedByProfile == Convert.ToInt32(SAMServiceFixture.Scalar("SELECT ERRORCODE FROM IMPORTREQUESTLOG WHERE REQUESTID = " + probe)))
						break;
				}
				// All 19 probes (21-39) were accepted, so the profile never took effect.
				Assert.True(probe < 40, "the service never took the profile");
				// Request 20 is sent only after a probe has been refused, so it is handled under
				// the profile.
				SAMServiceFixture.Execute(Request(20, RequestType.UpdateCompany, 1, "Horns and hoofs", 7, "R777", 8, "T777", 11, "1"));
				Assert.True(SAMServiceFixture.WaitFor("SELECT COUNT(*) FROM IMPORTREQUESTLOG WHERE REQUESTID = 20"));

				Assert.Equal((int)ProblemRequestType.ProhibitedByProfile, SAMServiceFixture.Scalar("SELECT ERRORCODE FROM IMPORTREQUESTLOG WHERE REQUESTID = 20"));
				Assert.Equal(0L, SAMServiceFixture.Scalar("SELECT COUNT(*) FROM COMPANY WHERE REGISTRYNUM = 'R777'"));
			}
			finally
			{
				// The profile is removed even when an assert fails, so later tests in the shared
				// database can create companies.
				SAMServiceFixture.Execute("DELETE FROM SAMSYNCPROFILE");
			}
		}

		[Fact]
		public void ACompanyFoundByItsNumbersIsUpdatedWhereTheSettingsAllowIt()
		{
			// The settings dialog saves only while the service is stopped; it is started again after.
			IRemoteServer remote = fixture.Remote();
			// Settings are saved only while the service is stopped, so the service is stopped
			// first and started again afterwards.
			remote.Stop();
			SettingsContainer settings = remote.LoadSettings();
			settings.NeedToUpdateByRegisterAndTaxNumber = true;
			remote.SaveSettings(settings);
			remote.Start();
			try
			{
				SAMServiceFixture.Execute("INSERT INTO COMPANY (COMPANYID, COMPANYGRPID, COMPANYNAME, REGISTRYNUM, TAXIDENTNUM, PAYVAT) VALUES (201, 1, 'Old', 'R201', 'T201', 0);" +
					Request(50, RequestType.UpdateCompany, 1, "Found", 7, "R201", 8, "T201"));

				Assert.True(SAMServiceFixture.WaitFor("SELECT COUNT(*) FROM COMPANY WHERE COMPANYID = 201 AND COMPANYNAME = 'Found'"));
			}
			finally
			{
				// Turns the setting off again in the same stop, save, start order, so the other
				// tests keep the default behaviour.
				remote.Stop();
				settings.NeedToUpdateByRegisterAndTaxNumber = false;
				remote.SaveSettings(settings);
				remote.Start();
			}
		}

		[Fact]
		public void TheServiceIsControlledOverRemoting()
		{
			IRemoteServer remote = fixture.Remote();

			remote.Stop();
			Assert.False(remote.GetState().IsRunning);
			remote.Start();
			Assert.True(remote.GetState().IsRunning);

			SettingsContainer settings = remote.LoadSettings();
			Assert.Equal(SAMServiceFixture.SystemId, settings.SystemId);
			Assert.Equal(SAMServiceFixture.DbName, settings.DbParam.DBName);
			Assert.Equal("4.0", settings.DbVersion);
			settings.PacketRecordsMaxCount = 50;
			remote.SaveSettings(settings);
			// A value that was saved comes back from a fresh LoadSettings.
			Assert.Equal(50, remote.LoadSettings().PacketRecordsMaxCount);

			SettingsContainer container;
			// Setting the database parameters hands back a container that still holds the value
			// saved just before.
			remote.SetDbParameters(SAMServiceFixture.DbParam(), out container);
			Assert.Equal(50, container.PacketRecordsMaxCount);

			// The iteration that ran a request packet left its result in the journal.
			SAMServiceFixture.Execute(Request(40, RequestType.LockClient, 1, "101"));
			// Waits for the journal row of a packet iteration before reading the log through
			// remoting.
			Assert.True(SAMServiceFixture.WaitFor("SELECT COUNT(*) FROM SYSLOG WHERE EVENTCODE = 160008 AND SYSTEMID = 77"));
			ICollection<SystemEvent> events = remote.GetSystemLog(new SystemEventFilter(3600));
			Assert.Contains(events, e => e.EventCode == (int)LogEventCodes.SAMRequestService.RequestServicePacketIterationResult);

			// CleanDb leaves the service running.
			remote.CleanDb();
			Assert.True(remote.GetState().IsRunning);
		}
	}
}
