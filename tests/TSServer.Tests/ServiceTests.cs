/*
 * Tests the turnstile service through its remoting interface. One NoProfileService fixture, shared
 * by the whole 'ts' collection, passes its database name and seed SQL to TsService, and every test
 * reaches the service through ts.Server. With no cash profile configured, the engine's start
 * fails, and two tests wait for that refusal in the service log and the journal. The device test
 * stores four devices and a virtual device through the server and reads them back.
 */
using System.Collections.Generic;
using System.Linq;
using QuaneRen.Devices;
using QuaneRen.Globals;
using QuaneRen.MP2003.DeviceSupport.Entities;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.TSServer;
using QuaneRen.MP2003.TSServer.DeviceSupport;
using QuaneRen.MP2003.TSServer.RemoteAccess;
using Xunit;

namespace TSServer.Tests
{
	/// <summary>
	/// The service with no cash profile in TSSERVERCFG (qr_ts_service): it answers over remoting as the TS server's
	/// manager; its start on startup keeps the server running while the engine, refusing the empty profile, stays off.
	/// ART 1 / PACK 1 is the pass a gate sells.
	/// </summary>
	public class NoProfileService : TsService
	{
		/// <summary>
		/// Seeds a tax group, article 1, its unit and pack 1, which the device test later finds
		/// through LoadGroupArticles(1). Nothing asserts on the Russian names.
		/// </summary>
		public NoProfileService() : base("qr_ts_service",
			"INSERT INTO TAXGRP (TAXGRPID, TAXGRPNAME, TAXGRPRATE, TAXGRPTYPE) VALUES (1, 'НДС 20', 2000, 0);" +
			"INSERT INTO ART (ARTID, ARTCODE, ARTNAME, ARTSNAME, GRPID, TAXGRPID) VALUES (1, 1, 'Проход', 'Проход', 1, 1);" +
			"INSERT INTO UNIT (UNITID, UNITNAME) VALUES (1, 'шт');" +
			"INSERT INTO PACK (PACKID, ARTID, PACKNAME, ISDEFAULT, PACKQUANT, UNITID, QUANTMASK, PACKSHELFLIFE, PACKDTYPE) VALUES (1, 1, 'Разовый проход', 1, 1, 1, 0, 0, 0);")
		{
		}
	}

	/// <summary>
	/// One NoProfileService instance serves every class marked Collection("ts") and is disposed
	/// after the last of them. Tests here therefore share one running service and one database, and
	/// must not rely on each other's rows.
	/// </summary>
	[CollectionDefinition("ts")]
	public class TsCollection : ICollectionFixture<NoProfileService>
	{
	}

	[Collection("ts")]
	public class ServiceTests
	{
		private readonly NoProfileService ts;

		public ServiceTests(NoProfileService ts)
		{
			this.ts = ts;
		}

		[Fact]
		public void GetStateAnswersOverRemotingAsTheTsServerManager()
		{
			IRemoteServer server = ts.Server;
			ServerState state = server.GetState();
			// Checks which kind of manager answered the remoting call.
			Assert.Equal(SystemType.TsServerManager, server.SystemType);
			Assert.False(state.WasDbError);
			Assert.True(state.IsRunning);
		}

		[Fact]
		public void WithoutCashProfileTheEngineStaysOffAndTheServiceRuns()
		{
			// Waits for the service to log that no cash profile is set, so state is not read
			// before the engine's start has been tried.
			Assert.True(TsService.WaitFor(() => ts.Log().Contains("Профиль кассы не задан"), 20), ts.Log());
			ServerState state = ts.Server.GetState();
			Assert.True(state.IsRunning);
			Assert.False(state.IsMainServerLaunched);
		}
	
		/// <summary>The engine's refusal is journaled under a code of the range the console's journal reads.</summary>
		[Fact]
		public void TheEnginesRefusalShowsInTheConsolesJournal()
		{
			Assert.True(TsService.WaitFor(() => ts.Log().Contains("Профиль кассы не задан"), 20), ts.Log());
			// Asks only for events of the last hour, which still covers the refusal logged at
			// fixture start if the collection ran long.
			SystemEventFilter filter = new SystemEventFilter();
			filter.UseLastSecondsLimit = true;
			filter.LastSecondsLimit = 3600;
			// Matches the numeric code together with the Server event type, not the message text.
			Assert.Contains(ts.Server.GetJournalEvents(filter),
				e => e.EventCode == (int)LogEventCodes.ProcessingServer.TSServerStartError && e.Type == SystemEventType.Server);
		}

		[Fact]
		public void TheGateDriverIsListedAndAVirtualDeviceWithItsFourDevicesComesBack()
		{
			IRemoteServer server = ts.Server;
			DriverDevice gateDriver = server.GetDrivers().Single(d => d.Guid == "GateStandIn");
			Assert.Equal(DeviceType.Action, gateDriver.DeviceType);
			// The gate's DbId is not set by the test and is compared later through gate.DbId. The
			// hand-made devices carry the fixed ids 1001 to 1003.
			ServedDevice gate = server.CreateNewDevice(gateDriver);
			// Readers, displays and terminals are not among the kinds 020 lists: the test stores them as a script would.
			Device reader = Stored(1001, "X2Reader", DeviceType.ProximityReader);
			Device display = Stored(1002, "Стандартный дисплей", DeviceType.Indicator);
			Device terminal = Stored(1003, "Mp_pTerminal", DeviceType.BankTerminal);
			server.ApplyDeviceChanges(new Device[0], new Device[] { gate, reader, display, terminal }, new Device[0]);

			VirtualDevice added = new VirtualDevice();
			added.Name = "Gate 1";
			added.PaymentType = CashDeskPaymentType.StoredValue;
			added.BlockingTime = 3000;
			added.IsActive = true;
			// The two Single calls require group 1 to hold exactly one article with exactly one
			// pack, which the fixture's seed provides.
			added.Pack = server.LoadGroupArticles(1).Single().Packs.Single();
			added.InputDevice = reader;
			added.OutputDevice = display;
			added.ActionDevice = gate;
			added.PaymentDevice = terminal;
			// The DbId returned here is the key for finding the same virtual device among all the
			// loaded ones.
			int id = server.AddVirtualDevice(added).DbId;

			VirtualDevice loaded = server.GetVirtualDevices().Single(v => v.DbId == id);
			Assert.Equal("Gate 1", loaded.Name);
			Assert.Equal(CashDeskPaymentType.StoredValue, loaded.PaymentType);
			Assert.Equal(1, loaded.PackID);
			// Position matters: the action, input, output and payment ids must equal the gate's id
			// and 1001, 1002 and 1003, in that order.
			Assert.Equal(new[] { gate.DbId, 1001, 1002, 1003 },
				new[] { loaded.ActionDeviceId, loaded.InputDeviceId, loaded.OutputDeviceId, loaded.PaymentDeviceId });
			// The loaded virtual device resolves its action device to the driver, not just to an
			// id.
			Assert.Equal("GateStandIn", loaded.ActionDevice.Guid);
		}

		/// <summary>
		/// Builds a device as if loaded from the database, with no stored parameters, the driver
		/// string in both name slots, and a loopback Ethernet port numbered 7000 + id. For example,
		/// id 1001 gives port 8001.
		/// </summary>
		internal static Device Stored(int id, string driver, DeviceType kind)
		{
			Port port = new Port(PortType.ETHERNET, 7000 + id, "127.0.0.1");
			return new Device(new StoredDevice(id, driver, driver, kind, 0, port.Type, port.Number, port.IPAddress,
				new List<StoredParameter>()), driver, new Parameter[0], port, new Dictionary<PortType, List<int>>(),
				new[] { PortType.ETHERNET });
		}
	}
}
