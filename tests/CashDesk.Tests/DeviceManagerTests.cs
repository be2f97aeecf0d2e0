using System;
using QuaneRen.Devices;
using QuaneRen.Devices.Printers;
using QuaneRen.MP2003.CashDesk.CashDeskSys;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.CashDesk.Globals.Exceptions;
using Xunit;

namespace CashDesk.Tests
{
	/// <summary>
	/// The device manager opens the profile's devices by their drivers found in the folder.
	/// </summary>
	public class DeviceManagerTests
	{
		const string Emulator = "BDA1C227-3FE0-4156-8929-00B5AF8CC025";

		/// <summary>
		/// Each tuple is device type, driver name, port and subsystem; every device gets a new id
		/// in a fresh profile.
		/// </summary>
		static CashProfile ProfileWith(params Tuple<DeviceType, string, Port, Const.Subsystems>[] devices)
		{
			CashProfile profile = new CashProfile();
			profile.AddNewProfile();
			foreach (Tuple<DeviceType, string, Port, Const.Subsystems> d in devices)
			{
				CashProfile.Device device = profile.Devices.AddDevice(d.Item1, d.Item2, d.Item3);
				profile.Subsystems.AddDevice(device.IdDevice, d.Item4);
			}
			return profile;
		}

		[Fact]
		public void TheEmulatorIsListedAmongPrintersAndOpensAsThePrimaryPrinter()
		{
			// GetDeviceNames is static and lists the printer drivers found beside the tests.
			Assert.Contains(DeviceManager.GetDeviceNames(DeviceType.Printer), i => i.DeviceDriver.DeviceName == Emulator);

			DeviceManager manager = new DeviceManager();
			manager.Init(ProfileWith(Tuple.Create(DeviceType.Printer, Emulator, new Port(), Const.Subsystems.Printer)));
			try
			{
				IFiscalPrinter printer = manager.PrintManager.PrimaryPrinter;
				Assert.Equal(Emulator, printer.DeviceName);
				Assert.True(printer.IsOpened);
				manager.Close();
				Assert.False(printer.IsOpened);
				// After Close no primary printer is held, so asking for one throws.
				Assert.Throws<MPCashDeskException>(() => manager.PrintManager.PrimaryPrinter);
			}
			finally
			{
				// Close is called again here even after the explicit Close above, and that second
				// call does not throw.
				manager.Close();
			}
		}

		[Fact]
		public void ADeviceWhoseDriverIsNotInTheFolderStopsTheStart()
		{
			DeviceManager manager = new DeviceManager();
			MPCashDeskException e = Assert.Throws<MPCashDeskException>(() => manager.Init(ProfileWith(
				Tuple.Create(DeviceType.Printer, Emulator, new Port(), Const.Subsystems.Printer),
				Tuple.Create(DeviceType.Scale, "no such scale", new Port(PortType.COM, 1), Const.Subsystems.Scale))));
			// The exception names the device whose driver was not found.
			Assert.Contains("no such scale", e.Message);
			// the printer opened before it is closed again: nothing is kept
			Assert.Throws<MPCashDeskException>(() => manager.PrintManager.PrimaryPrinter);
		}

		[PtyFact]
		public void TheCustomerDisplayShowsWhatTheIndicatorManagerSends()
		{
			using (StandInProcess display = new StandInProcess("SerialCustomerDisplay.exe"))
			{
				DeviceManager manager = new DeviceManager();
				manager.Init(ProfileWith(
					Tuple.Create(DeviceType.Printer, Emulator, new Port(), Const.Subsystems.Printer),
					Tuple.Create(DeviceType.ExtDisplay, "Стандартный дисплей", new Port(PortType.COM, 0, display.PortPath()), Const.Subsystems.ExtDisplay)));
				try
				{
					manager.IndicatorManager.ShowMessage("Итого: 2.35");
					Assert.Equal("ROW 1 Итого: 2.35         ", display.WaitFor("ROW 1"));
				}
				finally
				{
					manager.Close();
				}
			}
		}
	}
}
