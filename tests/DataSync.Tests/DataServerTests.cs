using System;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ProcessingCenter;
using QuaneRen.MP2003.SyncService.DataSync;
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
