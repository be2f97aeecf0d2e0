using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using QuaneRen.Globals.License;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.License;
using QuaneRen.MP2003.OnlineServices;
using QuaneRen.MP2003.SyncService.DataSync;
using Xunit;

namespace DataSync.Tests
{
	[Collection("server")]
	public class DataSyncTests
	{
		readonly DataSyncFixture fixture;

		public DataSyncTests(DataSyncFixture fixture)
		{
			this.fixture = fixture;
		}

		[Fact]
		public void ServerListensAndRegistersAClientAskingNoConnections()
		{
			Assert.True(fixture.Host.IsRunning);
			IMPSyncMediator mediator = fixture.Connect();
			try
			{
				System.Collections.Hashtable info = DataSyncFixture.ClientInfo(SystemType.Ether, "0", new Dictionary<int, int>());
				mediator.RegClient("11", info);

				Assert.True(mediator.IsClientRegistered("11", "0", Environment.MachineName));
				Assert.True(mediator.IsSyncRun());
				// The statistics keep the client's list entry.
				Assert.Equal((long)SystemType.Ether, Convert.ToInt64(DataSyncFixture.Scalar(
					"SELECT SYSTEMTYPE FROM CLNTLISTACTIVITY WHERE SYSTEMID = 11 AND SAREAID = 0")));
				// Ping answers with the server's settings for the client's profile and what is blocked.
				System.Collections.Hashtable answer = mediator.Ping(info);
				Assert.Equal("30000", answer[SyncConst.DataSyncConfig.PingTime]);
				Assert.Equal("0", answer[SyncConst.ClientInfo.Server2ClientBlocked]);
				Assert.Equal("0", answer[SyncConst.ClientInfo.Locked]);
			}
			finally
			{
				mediator.UnRegClient();
			}
		}

		[Fact]
		public void StopWaitsForTheRegisteredClientToConfirmStopping()
		{
			IMPSyncMediator mediator = fixture.Connect();
			mediator.RegClient("61", DataSyncFixture.ClientInfo(SystemType.Ether, "0", new Dictionary<int, int>()));
			Thread stopping = new Thread(fixture.Host.Stop);
			stopping.Start();
			try
			{
				// The client's next cycle asks for a session and is told the server stops.
				MPSyncStatus status = MPSyncStatus.Ready;
				for (int i = 0; i < 50 && status != MPSyncStatus.ServerStopping; i++)
				{
					Thread.Sleep(100);
					status = mediator.StartSession();
				}
				Assert.Equal(MPSyncStatus.ServerStopping, status);
				Assert.False(stopping.Join(500));

				mediator.ConfirmStatus(status);
				Assert.True(stopping.Join(10000));
				Assert.False(fixture.Host.IsRunning);
			}
			finally
			{
				stopping.Join();
				fixture.Host.Restart();
			}
			Assert.True(fixture.Host.IsRunning);
		}

		[Fact]
		public void PostponedReceiptsServiceRunsWithTheServer()
		{
			PostponedRec postponed = (PostponedRec)Activator.GetObject(typeof(PostponedRec),
				"tcp://127.0.0.1:" + fixture.Port + "/PostponedRec");
			Assert.True(postponed.IsRunning());
		}

		[Fact]
		public void CashDeskAskingForAConnectionIsRefusedAndTheCenterStillServed()
		{
			Dictionary<int, int> cashDesk = new Dictionary<int, int>();
			cashDesk[(int)DataServerLicProvider.ParamKey.CashDesk] = 1;
			IMPSyncMediator cashDeskMediator = fixture.Connect();
			MPLicenseException refused = Assert.Throws<MPLicenseException>(() =>
				cashDeskMediator.RegClient("21", DataSyncFixture.ClientInfo(SystemType.CashDesk, "0", cashDesk)));
			Assert.Equal(string.Format(DataSyncFixture.Text("LicConnectionsExceed"), AppInfo.GetAppName(SystemType.CashDesk)),
				refused.Message);
			Assert.False(cashDeskMediator.IsClientRegistered("21", "0", Environment.MachineName));

			IMPSyncMediator center = fixture.Connect();
			try
			{
				center.RegClient("22", DataSyncFixture.ClientInfo(SystemType.Ether, "0", new Dictionary<int, int>()));
				Assert.True(center.IsClientRegistered("22", "0", Environment.MachineName));
			}
			finally
			{
				center.UnRegClient();
			}
		}

		[Fact]
		public void ClientWithTwoSalesAreasIsRefused()
		{
			IMPSyncMediator mediator = fixture.Connect();
			MPSyncException refused = Assert.Throws<MPSyncException>(() =>
				mediator.RegClient("31", DataSyncFixture.ClientInfo(SystemType.Ether, "1-2", new Dictionary<int, int>())));
			Assert.Equal(DataSyncFixture.Text("RegClientSAreaError"), refused.Message);
		}

		[Fact]
		public void ClientWithABlankSalesAreaIsRegisteredAsZeroAndPings()
		{
			IMPSyncMediator mediator = fixture.Connect();
			System.Collections.Hashtable info = DataSyncFixture.ClientInfo(SystemType.Ether, " ", new Dictionary<int, int>());
			mediator.RegClient("71", info);
			try
			{
				Assert.True(mediator.IsClientRegistered("71", "0", Environment.MachineName));
				Assert.Equal("0", mediator.Ping(info)[SyncConst.ClientInfo.Locked]);
			}
			finally
			{
				mediator.UnRegClient();
			}
		}

		[Fact]
		public void SameClientFromAnotherHostIsRefused()
		{
			IMPSyncMediator first = fixture.Connect();
			IMPSyncMediator second = fixture.Connect();
			try
			{
				first.RegClient("41", DataSyncFixture.ClientInfo(SystemType.Ether, "0", new Dictionary<int, int>()));
				System.Collections.Hashtable otherHost = DataSyncFixture.ClientInfo(SystemType.Ether, "0", new Dictionary<int, int>());
				otherHost[SyncConst.ClientInfo.HostName] = "another-host";

				MPSyncException refused = Assert.Throws<MPSyncException>(() => second.RegClient("41", otherHost));
				Assert.Equal(DataSyncFixture.Text("ClientAlreadyRegistered"), refused.Message);
				Assert.True(first.IsClientRegistered("41", "0", Environment.MachineName));
			}
			finally
			{
				first.UnRegClient();
			}
		}

		[Fact]
		public void RecordsOfATableAreReadThroughTheMediator()
		{
			IMPSyncMediator mediator = fixture.Connect();
			IMPDataBaseReadStreamEx reader = (IMPDataBaseReadStreamEx)mediator;
			try
			{
				mediator.RegClient("51", DataSyncFixture.ClientInfo(SystemType.Ether, "0", new Dictionary<int, int>()));
				// Without a session the server gives no data.
				MPSyncException noSession = Assert.Throws<MPSyncException>(() => reader.OpenReadStream("UNIT", "", "", "0", false));
				Assert.Equal(DataSyncFixture.Text("SessionNotActive"), noSession.Message);

				MPSyncStatus status = mediator.StartSession();
				Assert.Equal(MPSyncStatus.Ready, status);
				mediator.ConfirmStatus(status);

				reader.OpenReadStream("UNIT", "UNITID > 1", "", "0", false);
				List<string> names = new List<string>();
				bool isEof = false;
				while (!isEof)
				{
					DataTable records = reader.ReadRecords(2, out isEof);
					foreach (DataRow row in records.Rows)
						names.Add((string)row["UNITNAME"]);
				}
				reader.FinishReading();

				names.Sort();
				Assert.Equal(new string[] { "l", "pcs" }, names.ToArray());
			}
			finally
			{
				mediator.UnRegClient();
			}
		}
	}
}
