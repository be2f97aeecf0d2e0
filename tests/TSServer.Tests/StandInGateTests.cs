using System;
using System.IO;
using System.Linq;
using Devices.Tests;
using GateStandIn;
using Xunit;

namespace TSServer.Tests
{
	/// <summary>
	/// A test on pseudo-terminals: Mono's SerialPort needs stubs/PtyShim/bin/libptyshim.so preloaded, otherwise it is skipped.
	/// </summary>
	public sealed class PtyFactAttribute : FactAttribute
	{
		public PtyFactAttribute()
		{
			if (!File.ReadAllText("/proc/self/maps").Contains("libptyshim"))
				Skip = "needs stubs/PtyShim/bin/libptyshim.so preloaded (LD_PRELOAD) for the test run";
		}
	}

	/// <summary>
	/// From the programs' starts: the TS service (275 under mono-service) on the README's database
	/// (qr_ts_standin) with a gate of the README's devices: 036's Z2 reader on the Z2 stand-in's pseudo-terminal, 003's
	/// display on the display stand-in's, the gate stand-in, 053 charging card 0168496141's account at a running
	/// processing center (173 under mono-service). Needs the pty stand-in preloaded (PtyFact).
	/// </summary>
	public class StandInGateTests
	{
		private const string Card = "0168496141";

		[PtyFact]
		public void ACardTypedIntoTheReaderChargesTheCenterOpensTheGateShowsThePriceAndSavesTheReceipt()
		{
			using (StandInProcess reader = new StandInProcess("Z2CardReader.exe"))
			using (StandInProcess display = new StandInProcess("SerialCustomerDisplay.exe"))
			using (Turnstile gate = new Turnstile(System.Net.IPAddress.Loopback, 0))
			using (CenterService center = new CenterService(75000, Card))
			using (TsService ts = new TsService("qr_ts_standin", string.Format(
				"INSERT INTO TSSERVERCFG (KEY, VALUE) VALUES (3, '1'), (20, '{0}');" +
				"INSERT INTO CASHPROFILE (CASHPROFILEID, CASHPROFILENAME) VALUES (1, 'TS');" +
				"INSERT INTO CASHPROFILESPVG (CASHPROFILEID, CASHPROFILESPVGKEY, CASHPROFILESPVGVALUE) VALUES (1, 58, 'Go;Bye');" +
				"INSERT INTO SAREA (SAREAID, SAREANAME, CASHPROFILEID, CURRENCYID, PRCLEVELID, FIRMID) VALUES (1, 'Hall', 1, 1, 1, 1);" +
				"INSERT INTO LOCALPROFILE (PROFILEID, PROFILENAME, ISCURRENT, SAREAID, CASHDESKID, CASHPROFILEID) VALUES (1, 'TS', 1, 1, 1, 1);" +
				"INSERT INTO LOCALDEVICE (PROFILEID, DEVICEID, DEVICETYPE, DEVICENAME, PORTTYPE, PORTNUMBER, PORTADDRESS) VALUES (1, 1, {1}, " +
				"'BDA1C227-3FE0-4156-8929-00B5AF8CC025', {2}, 1, '');" +
				"INSERT INTO LOCALSUBSYSTEM (PROFILEID, SUBSYSTEM, DEVICEID) VALUES (1, {3}, 1);" +
				"INSERT INTO ART (ARTID, ARTCODE, ARTNAME, ARTSNAME, GRPID) VALUES (1, 1, 'Pass', 'Pass', 1);" +
				"INSERT INTO PACK (PACKID, ARTID, PACKNAME, PACKQUANT, ISDEFAULT, UNITID) VALUES (1, 1, 'Pass', 1, 1, 1);" +
				"INSERT INTO PACKPRC (PACKID, PRCLEVELID, PACKPRICE) VALUES (1, 1, 25000);" +
				"INSERT INTO TSDEVICE (DEVICEID, DEVICENAME, DEVICETYPE, DESCRIPTION, GROUPMASK, PORTTYPE, PORTNUMBER, PORTADDRESS) VALUES " +
				"(1, 'X2Reader', 'ProximityReader', 'reader', 0, 'COM', 0, '{4}'), (2, 'Стандартный дисплей', 'Indicator', 'display', 0, 'COM', 0, '{5}')," +
				"(3, 'GateStandIn', 'Action', 'gate', 0, 'ETHERNET', {6}, '127.0.0.1'), " +
				"(4, '65D65AA2-00BA-4a26-BAE9-AF684DDDED6D', 'BankTerminal', 'terminal', 0, 'None', 0, '');" +
				"INSERT INTO TSDEVICEPARAM (DEVICEID, DEVICEPARAMKEY, DEVICEPARAMVALUE) VALUES " +
				"(4, 4, '127.0.0.1'), (4, 5, '{7}'), (4, 7, '10'), (4, 8, '1'), (4, 10, 'Deposit');" +
				"INSERT INTO TSVIRTUALDEVICE (DEVICEID, DEVICENAME, PACKID, ISACTIVE, MESSAGEDEVICEID, DISPLAYDEVICEID, " +
				"ACTIONDEVICEID, PAYMENTDEVICEID, PAYMENTTYPE, EVENTBLOCKTIME) VALUES (1, 'Gate 1', 1, 1, 1, 2, 3, 4, 36, 1000);",
				GatePassTests.FreePort(), (int)QuaneRen.Devices.DeviceType.Printer, (int)QuaneRen.Devices.PortType.COM,
				(int)QuaneRen.MP2003.CashDesk.Globals.Const.Subsystems.Printer, reader.PortPath(), display.PortPath(), gate.Port,
				center.AccountPort), true))
			{
				// the gate's devices load with the engine
				Assert.True(TsService.WaitFor(() => ts.Server.GetState().IsMainServerLaunched, 30), ts.Log());
				display.WaitFor("ROW 1");

				// a card typed into the reader charges the center, opens the gate, shows the price and saves the receipt
				reader.Send("mifare 0A0B0C0D");
				reader.WaitFor("SENT");
				Assert.True(TsService.WaitFor(() => gate.Events.Contains("close"), 30), ts.Log());
				Assert.Equal(new[] { "open", "close" }, gate.Events);
				Assert.Equal(50000m, center.Sum());
				display.WaitFor("ROW 1 Pass");
				Assert.StartsWith("ROW 2 Price 250", display.WaitFor("ROW 2 P"));
				Assert.True(TsService.WaitFor(() => Convert.ToInt64(ts.Scalar("SELECT COUNT(*) FROM SALES WHERE PACKID = 1")) == 1, 20), ts.Log());

				// after a restart the gate's devices load again and the next card passes
				ts.Stop();
				ts.Start();
				Assert.True(TsService.WaitFor(() => ts.Server.GetState().IsMainServerLaunched, 30), ts.Log());
				display.WaitFor("ROW 1");
				reader.Send("mifare 0A0B0C0D");
				reader.WaitFor("SENT");
				Assert.True(TsService.WaitFor(() => gate.Events.Length == 4, 30), ts.Log());
				Assert.Equal(25000m, center.Sum());

				// the console's restart inside the running service: 148 makes the reader again from the driver type it
				// kept (not through DeviceInfo), and its card still reaches the engine
				ts.Server.Stop();
				ts.Server.Start();
				Assert.True(TsService.WaitFor(() => ts.Server.GetState().IsMainServerLaunched, 30), ts.Log());
				reader.Send("mifare 0A0B0C0D");
				reader.WaitFor("SENT");
				Assert.True(TsService.WaitFor(() => gate.Events.Length == 6, 30), ts.Log());
				Assert.Equal(0m, center.Sum());
			}
		}
	}
}
