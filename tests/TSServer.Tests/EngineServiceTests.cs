/*
 * Runs the TS service on a database built from the DataServer and till scripts. It checks that the
 * engine starts and that a virtual device without a reader is rejected without leaving rows.
 * EngineService hands the base TsService a database name, seed SQL and a flag. TsEngineCollection
 * makes one instance shared by every test in the "ts-engine" collection, so devices stored by one
 * test stay visible to the next.
 */
using System;
using System.Linq;
using QuaneRen.Devices;
using QuaneRen.MP2003.DeviceSupport.Entities;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.TSServer.DeviceSupport;
using QuaneRen.MP2003.TSServer.RemoteAccess;
using Xunit;

namespace TSServer.Tests
{
	/// <summary>
	/// The service on the README's database (qr_ts_readme): DataServer and till scripts, cash profile 1 in TSSERVERCFG 3,
	/// its sales area; the engine runs. ART 1 / PACK 1 is the pass a gate sells.
	/// </summary>
	public class EngineService : TsService
	{
		/// <summary>
		/// TSSERVERCFG key 3 names cash profile 1, and key 20 gets a free port from
		/// GatePassTests.FreePort; the UNIT insert is skipped if a unit with that key already
		/// exists.
		/// </summary>
		public EngineService() : base("qr_ts_readme",
			"INSERT INTO TSSERVERCFG (KEY, VALUE) VALUES (3, '1'), (20, '" + GatePassTests.FreePort() + "');" +
			"INSERT INTO CASHPROFILE (CASHPROFILEID, CASHPROFILENAME) VALUES (1, 'TS');" +
			"INSERT INTO SAREA (SAREAID, SAREANAME, CASHPROFILEID, CURRENCYID, PRCLEVELID, FIRMID) VALUES (1, 'Hall', 1, 1, 1, 1);" +
			"INSERT INTO TAXGRP (TAXGRPID, TAXGRPNAME, TAXGRPRATE, TAXGRPTYPE) VALUES (1, 'НДС 20', 2000, 0);" +
			"INSERT INTO ART (ARTID, ARTCODE, ARTNAME, ARTSNAME, GRPID, TAXGRPID) VALUES (1, 1, 'Проход', 'Проход', 1, 1);" +
			"INSERT INTO UNIT (UNITID, UNITNAME) VALUES (1, 'шт') ON CONFLICT DO NOTHING;" +
			"INSERT INTO PACK (PACKID, ARTID, PACKNAME, ISDEFAULT, PACKQUANT, UNITID, QUANTMASK, PACKSHELFLIFE, PACKDTYPE) VALUES (1, 1, 'Разовый проход', 1, 1, 1, 0, 0, 0);",
			true)
		{
		}
	}

	/// <summary>
	/// Ties the "ts-engine" collection to one EngineService, created before its first test and
	/// disposed after its last.
	/// </summary>
	[CollectionDefinition("ts-engine")]
	public class TsEngineCollection : ICollectionFixture<EngineService>
	{
	}

	[Collection("ts-engine")]
	public class EngineServiceTests
	{
		private readonly EngineService ts;

		public EngineServiceTests(EngineService ts)
		{
			this.ts = ts;
		}

		[Fact]
		public void TheEngineRunsOnTheReadmesDatabase()
		{
			// WaitFor polls the server state with a limit of 20 until the main server reports
			// launched; on failure the service log becomes the assertion message.
			Assert.True(TsService.WaitFor(() => ts.Server.GetState().IsMainServerLaunched, 20), ts.Log());
		}

		/// <summary>A virtual device without its reader is refused, and no row of it is kept.</summary>
		[Fact]
		public void AVirtualDeviceWithoutItsReaderIsRefusedAndNothingIsStored()
		{
			IRemoteServer server = ts.Server;
			// The display and gate are stored through ApplyDeviceChanges so the new virtual device
			// can reference them; no reader is stored or assigned.
			Device display = ServiceTests.Stored(1102, "Стандартный дисплей", DeviceType.Indicator);
			Device gate = ServiceTests.Stored(1103, "GateStandIn", DeviceType.Action);
			server.ApplyDeviceChanges(new Device[0], new Device[] { display, gate }, new Device[0]);
			// Counted after those devices are stored, so only the refused virtual device could
			// change the count.
			long before = Convert.ToInt64(ts.Scalar("SELECT COUNT(*) FROM TSVIRTUALDEVICE"));

			VirtualDevice added = new VirtualDevice();
			added.Name = "No reader";
			added.PaymentType = CashDeskPaymentType.StoredValue;
			added.IsActive = true;
			// The single pack of the single article in group 1, the pass EngineService seeds.
			added.Pack = server.LoadGroupArticles(1).Single().Packs.Single();
			added.OutputDevice = display;
			added.ActionDevice = gate;
			// Record.Exception captures the failure instead of failing the test; both the row
			// count and GetVirtualDevices must then show nothing was kept.
			Exception refused = Record.Exception(() => server.AddVirtualDevice(added));

			Assert.NotNull(refused);
			Assert.Equal(before, Convert.ToInt64(ts.Scalar("SELECT COUNT(*) FROM TSVIRTUALDEVICE")));
			Assert.DoesNotContain(server.GetVirtualDevices(), v => v.Name == "No reader");
		}

	}
}
