using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ProcessingCenter;
using QuaneRen.MP2003.SyncService.DataPump;
using QuaneRen.MP2003.SyncService.DataSync;
using QuaneRen.MP2003.SyncService.DataSyncClient;
using Xunit;

namespace DataSync.Tests
{
	/// <summary>
	/// The data server service (230 → 089 SyncManager) under mono-service, and the processing center's delivery
	/// (173 → 109 → 088 MPDataServerClient) from it.
	/// </summary>
	[Collection("dataserver")]
	public class DataServerTests
	{
		readonly DataServerFixture fixture;

		public DataServerTests(DataServerFixture fixture)
		{
			this.fixture = fixture;
		}

		[Fact]
		public void DataServerServiceListensOnTheSyncPortOfItsSettings()
		{
			IMPSyncMediator mediator = fixture.Connect();
			Assert.True(mediator.IsSyncRun());
		}

		[Fact]
		public void DeliveryBringsAClientAddedOnTheDataServerToTheCenter()
		{
			DataServerFixture.Execute(DataServerFixture.DataServerDb,
				"INSERT INTO CLNT (CLNTID, CLNTNAME, ISLOCKED, UPDATENUM) VALUES (901, 'Sidorov', 0, 1);" +
				"UPDATE DATASYNCDIRS SET UPDATENUM = 1 WHERE DIRNAME = 'CLNT'");

			Assert.True(fixture.WaitFor(DataServerFixture.CenterDb,
				"SELECT COUNT(*) > 0 FROM CLNT WHERE CLNTID = 901 AND CLNTNAME = 'Sidorov'", 60), fixture.Logs());
			// The center keeps the data server's update number, so the row is not fetched again.
			Assert.True(fixture.WaitFor(DataServerFixture.CenterDb,
				"SELECT UPDATENUM = 1 FROM DATASYNCDIRS WHERE DIRNAME = 'CLNT'", 10));
			// The state the 110 console polls: delivery launched, its status line the client's cycle message.
			ServerState state = fixture.Center().GetState();
			Assert.True(state.IsSynchronizationLaunched);
			Assert.False(string.IsNullOrEmpty(state.SyncStatusString));
		}

		[Fact]
		public void PumpTakesGoodsOfTheBackDatabaseIntoArt()
		{
			DataServerFixture.Execute(DataServerFixture.BackDb,
				"INSERT INTO GOODS (CODE, NAME, GROUPCODE, RECNUM) VALUES (501, 'Milk', 3, 1);" +
				"UPDATE DATAPUMP SET RECORDNUM = 1 WHERE DIRNAME = 'GOODS'");

			Assert.True(fixture.WaitFor(DataServerFixture.DataServerDb,
				"SELECT COUNT(*) > 0 FROM ART WHERE ARTID = 501 AND ARTNAME = 'Milk' AND GRPID = 3", 30), fixture.Logs());
		}

		[Fact]
		public void ClientWithNoDataServerToReachEndsItsCycleUnsuccessfullyAndKeepsRunning()
		{
			FileSettings.Init(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Center.xml"));
			FileSettings.SetParameter(DBConst.dbType, DBType.PostgreSQL.ToString());
			FileSettings.SetParameter(DBConst.srvLocation, DataSyncFixture.Server);
			FileSettings.SetParameter(DBConst.dbName, DataServerFixture.CenterDb);
			FileSettings.SetParameter(DBConst.login, DataSyncFixture.Login);
			FileSettings.SetParameter(DBConst.psw, DataSyncFixture.Password);
			// The delivery parameters of 109's GetPumpParam, on a port where nothing listens.
			Hashtable parameters = new Hashtable();
			parameters[DBConst.PumpPingTime] = 1000;
			parameters[DBConst.PacketSize] = 100;
			parameters[DBConst.PumpErrorTime] = 1000;
			parameters[DBConst.SystemName] = "Center";
			parameters[DBConst.PumpReplyTimeout] = 5000;
			parameters[DBConst.PumpServerLocation] = "127.0.0.1:" + DataServerFixture.FreePort();
			parameters[DBConst.SalesArea] = "0";
			parameters[DBConst.PumpNumReconnect] = 1;
			parameters[DBConst.PumpPacketsInterval] = 0;
			parameters[DBConst.PumpDirMaxPackets] = 0;
			parameters[DBConst.PumpSendOnlySales] = false;
			parameters[DBConst.RoleType] = RoleType.Client;
			parameters[DBConst.SystemType] = SystemType.Ether;
			parameters[DBConst.PumpCycleSrvDisconnect] = false;
			parameters[DBConst.UseSAreaMgr] = false;
			parameters[DBConst.PumpLicConnections] = new Dictionary<int, int>();
			parameters[DBConst.PumpIsScheduled] = false;

			MPDataServerClient client = new MPDataServerClient();
			ManualResetEvent ended = new ManualResetEvent(false);
			object cycleSender = null;
			EndCycleEventArgs cycleEnd = null;
			client.EndCycle += delegate(object sender, EndCycleEventArgs args)
			{
				cycleSender = sender;
				cycleEnd = args;
				ended.Set();
			};
			client.Run(parameters);
			try
			{
				Assert.True(ended.WaitOne(30000));
				// Relayed as the pump's own event: 089 asks the sender for its role.
				Assert.Same(client, cycleSender);
				Assert.False(cycleEnd.IsSuccessful);
				Assert.False(client.IsOnline);
				Assert.True(client.IsRunning);
				Assert.Equal(RoleType.Client, client.GetRoleType());
			}
			finally
			{
				client.Stop();
			}
			Assert.False(client.IsRunning);
		}

		[Fact]
		public void SAMLoopCopiesLocalRequestsIntoTheSAMRequestSyncTable()
		{
			DataServerFixture.Execute(DataServerFixture.DataServerDb, string.Format(
				"INSERT INTO LOCALREQUEST (SAREAID, SYSTEMID, REQUESTID, REQUESTTIME, REQUESTTYPE, ITEMSCOUNT, TARGETSYSTEM, UPDATENUM) " +
				"VALUES (1, 12, 1, '20261213120000', 1, 0, {0}, 0)", (int)SystemType.SAM));

			Assert.True(fixture.WaitFor(DataServerFixture.DataServerDb,
				"SELECT COUNT(*) > 0 FROM SAMREQUESTSYNC WHERE SAREAID = 1 AND SYSTEMID = 12 AND REQUESTID = 1", 30), fixture.Logs());
			// The local request is marked as read.
			Assert.Equal(1L, Convert.ToInt64(DataServerFixture.Scalar(DataServerFixture.DataServerDb,
				"SELECT UPDATENUM FROM LOCALREQUEST WHERE SAREAID = 1 AND SYSTEMID = 12 AND REQUESTID = 1")));
		}
	}
}
