/*
 * Runs the tariffication plug-in against a relay board on the loopback address and checks the
 * remote service, the relay's switch log and the session table. TariffFixture writes a profile
 * whose device points at the board's port and maps two relay channels to places 7 and 8 of hall 1.
 * It also seeds an aged closed session and then starts the plug-in once for all tests in
 * TariffTests. The tests call the service through an MDS remoting proxy and read the database
 * directly through MdsHost. Because the plug-in and board are shared, a test must stop every
 * session it starts, or that place stays busy for the next test.
 */
using System;
using System.IO;
using System.Net;
using QuaneRen.Devices;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.ServiceInterfaces;
using QuaneRen.MP2003.MobileDataServer.Service;
using QuaneRen.MP2003.MobileDataServer.Service.Tariffication;
using TariffRelay;
using Xunit;
using ServiceProvider = QuaneRen.MP2003.MobileDataServer.Service.Tariffication.ServiceProvider;

namespace MobileDataServerPlugins.Tests
{
	/// <summary>
	/// A relay of 4 channels on a free 127.0.0.1 port; the profile: its channel 2 tariffs place 7 of hall 1, channel 3
	/// place 8. A closed session of 40 days ago waits in the database; the plug-in is started as the MDS starts it.
	/// </summary>
	public class TariffFixture : IDisposable
	{
		/// <summary>
		/// Port 0 lets the board take any free port, which the profile reads back through
		/// Board.Port. Field initializers run before the constructor body, so the board exists by
		/// then. The channel count of 4 matches the device parameter set below.
		/// </summary>
		public readonly RelayBoard Board = new RelayBoard(4, IPAddress.Loopback, 0);
		public readonly IMDSServiceProvider Provider;

		public TariffFixture()
		{
			MdsHost.EnsureDatabase();
			// The row must exist before the plug-in starts, because the third test expects the
			// clearing to have happened at start. Its timestamp is 40 days old, past the 30 days
			// given to ClearOldSession below.
			MdsHost.Execute("INSERT INTO TRSESSION VALUES ('old', 2, 1, '2', 1, 7, '" + DateTime.UtcNow.AddDays(-40).ToString("yyyyMMddHHmmss") + "', null)");

			TRProfile profile = new TRProfile();
			TRDevice device = profile.NewDevice();
			device.DeviceName = "TariffRelay";
			device.DeviceUserName = "Relay";
			device.DevicePort = new Port(PortType.ETHERNET, Board.Port, "127.0.0.1");
			// The driver gets the Ethernet defaults with its first parameter set to 4 before any
			// channel is named. The last test shows that a channel name the relay lacks is refused
			// when it is assigned.
			device.DeviceParameters = device.Device.GetDefaultParameters(PortType.ETHERNET);
			device.DeviceParameters[0].IntValue = 4;
			device.Device.Parameters = device.DeviceParameters;
			// Channel "2" serves place 7 and channel "3" serves place 8. The tests expect
			// Board.IsOn(2) and IsOn(3) to follow sessions on those places.
			AddChannel(device, "2", 7);
			AddChannel(device, "3", 8);
			profile.AddDevice(device);
			profile.ClearOldSession = 30;
			profile.Save();

			// The online channel is opened before the plug-in is started, and Provider keeps the
			// started instance.
			MdsHost.OpenOnlineChannel();
			Provider = MdsHost.StartPlugin(new ServiceProvider());
		}

		/// <summary>
		/// The channel name is the relay channel number, checked on assignment. Each channel is
		/// bound to hall 1 and the given place, which is how Start(session, hall, place) finds it.
		/// </summary>
		private static void AddChannel(TRDevice device, string name, int place)
		{
			TRChannel channel = new TRChannel(device);
			channel.ChannelName = name;
			channel.HallId = 1;
			channel.PlaceId = place;
			device.AddChannel(channel);
		}

		public void Dispose()
		{
			Board.Dispose();
		}
	}

	public class TariffTests : IClassFixture<TariffFixture>
	{
		private readonly TariffFixture fixture;
		/// <summary>
		/// Each test class instance gets a fresh proxy, but all of them reach the same running
		/// plug-in.
		/// </summary>
		private readonly ITarifService service = MdsHost.Remote<ITarifService>(ServiceInterfaceNames.TarifficationService);

		public TariffTests(TariffFixture fixture)
		{
			this.fixture = fixture;
		}

		[Fact]
		public void APlacesSessionStartsPausesAndStopsAndTheRelaysChannelSwitches()
		{
			Guid session = Guid.NewGuid();
			service.Start(session, 1, 7);
			Assert.True(fixture.Board.IsOn(2));

			TarifficationInfo paused = service.Pause(session);
			Assert.Equal(TarifficationStatus.Paused, paused.Status);
			Assert.Single(paused.Pauses);
			Assert.False(fixture.Board.IsOn(2));

			// A second Start with the same id resumes the paused session instead of opening a new
			// one. The single pause stays recorded and the status returns to Tarifficate.
			service.Start(session, 1, 7);
			Assert.True(fixture.Board.IsOn(2));
			TarifficationInfo running = service.GetTarifficationInfo(session);
			Assert.Equal(TarifficationStatus.Tarifficate, running.Status);
			Assert.Single(running.Pauses);

			TarifficationInfo stopped = service.Stop(session);
			Assert.Equal(TarifficationStatus.Closed, stopped.Status);
			Assert.False(fixture.Board.IsOn(2));
			// The log must hold exactly two on/off pairs in order: start, pause, resume and stop.
			Assert.Equal(new[] { "2 on", "2 off", "2 on", "2 off" }, fixture.Board.Switches);
			// The table keys the session by its hyphenated "D" form, and a closed session is
			// stored with status 2.
			Assert.Equal(2, Convert.ToInt32(MdsHost.Scalar("select TRSESSIONSTATUS from TRSESSION where TRSESSIONID = '" + session.ToString("D") + "'")));
			Assert.Equal(TarifficationStatus.Closed, service.GetTarifficationInfo(session).Status);
		}

		[Fact]
		public void ASecondSessionOnABusyPlaceAndAPlaceWithoutAChannelAreRefused()
		{
			Guid first = Guid.NewGuid();
			// Place 8 maps to channel 3. Both refusals are matched on fragments of the service's
			// Russian messages, so changing that wording breaks the test.
			service.Start(first, 1, 8);
			Exception busy = Assert.ThrowsAny<Exception>(() => service.Start(Guid.NewGuid(), 1, 8));
			Assert.Contains("другая сессия", busy.Message);
			Exception none = Assert.ThrowsAny<Exception>(() => service.Start(Guid.NewGuid(), 1, 99));
			Assert.Contains("не найден канал", none.Message);
			// Stopping the first session frees place 8 for later tests. An unknown id yields a
			// SessionNotFound status rather than an exception.
			service.Stop(first);
			Assert.False(fixture.Board.IsOn(3));
			Assert.Equal(TarifficationStatus.SessionNotFound, service.GetTarifficationInfo(Guid.NewGuid()).Status);
		}

		[Fact]
		public void StartingTheServiceClearedClosedSessionsOlderThanTheProfileKeepsThem()
		{
			// The count is zero because the fixture's 40-day-old row exceeds ClearOldSession = 30.
			Assert.Equal(0L, Convert.ToInt64(MdsHost.Scalar("select count(*) from TRSESSION where TRSESSIONID = 'old'")));
		}

		[Fact]
		public void TheProfileKeepsDevicesAndChannelsAndRefusesAChannelTheRelayLacksOrHasTwice()
		{
			// The profile is loaded afresh from storage. GetChannel(1, 8) must return the very
			// object in the device's channel list, not a copy.
			TRProfile profile = new TRProfile();
			profile.Load(false);
			TRDevice device = Assert.Single(profile.Devices);
			Assert.Equal(fixture.Board.Port, device.DevicePort.Number);
			Assert.Equal(4, device.DeviceParameters[0].IntValue);
			Assert.Same(device.Channels[1], profile.GetChannel(1, 8));

			TRChannel channel = new TRChannel(device);
			Assert.Contains("нет канала 9", Assert.ThrowsAny<Exception>(() => channel.ChannelName = "9").Message);
			// Renaming channel "2" to "3" is refused because another channel already uses that
			// name. The failed assignment leaves the old name "2" in place.
			Assert.Contains("уже есть", Assert.ThrowsAny<Exception>(() => device.Channels[0].ChannelName = "3").Message);
			Assert.Equal("2", device.Channels[0].ChannelName);
		}
	}
}
