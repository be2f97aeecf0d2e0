/*
 * Exercises SettingsManager against a temporary folder of its own for each test. Printers are
 * discovered among driver DLLs in a drivers folder, registered and saved to PrintServer.xml. Each
 * step is read back by a new manager, so every assertion covers a full save and load. xUnit builds
 * a new instance per test, so each test gets a fresh folder, which Dispose deletes. The second
 * SettingsManager argument is the folder searched for drivers.
 */
using System;
using System.IO;
using System.Linq;
using QuaneRen.Devices;
using QuaneRen.Devices.Printers;
using QuaneRen.PrintService.Globals;
using Xunit;

namespace PrintServer.Tests
{
	public class SettingsTests : IDisposable
	{
		private readonly string folder;

		public SettingsTests()
		{
			// The GUID in the name keeps parallel runs and leftovers from sharing a folder.
			folder = Path.Combine(Path.GetTempPath(), "printsrv-settings-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
		}

		public void Dispose()
		{
			Directory.Delete(folder, true);
		}

		/// <summary>
		/// The drivers folder holds the emulator's DLL: the manager lists its drivers; a printer on it is
		/// added, renamed and deleted, each time saved and read back by a new manager.
		/// </summary>
		[Fact]
		public void PrintersAreFoundAddedModifiedAndDeleted()
		{
			string drivers = Path.Combine(folder, "drivers");
			Directory.CreateDirectory(drivers);
			// Only the emulator's assembly is copied, so the drivers found are the ones it
			// defines, including both FiscalPrinterEmu and FiscalPrinterEmuPks.
			string emuDll = typeof(QuaneRen.Devices.Printers.FiscalEmu.FiscalPrinterEmu).Assembly.Location;
			File.Copy(emuDll, Path.Combine(drivers, Path.GetFileName(emuDll)));
			string file = Path.Combine(folder, "PrintServer.xml");

			IPrinterParametersManager manager = Load(file, drivers);
			IFiscalPrinter[] available = manager.GetAvailablePrinters();
			Assert.Contains(available, p => p.GetType().Name == "FiscalPrinterEmu");
			Assert.Contains(available, p => p.GetType().Name == "FiscalPrinterEmuPks");
			IFiscalPrinter emu = available.First(p => p.GetType().Name == "FiscalPrinterEmu");

			Guid id = Guid.NewGuid();
			manager.AddPrinter(new PrinterInfo(id, "Kitchen", new Port(PortType.COM, 3), emu));
			((SettingsManager)manager).Save();

			manager = Load(file, drivers);
			PrinterInfo saved = manager.GetRegisteredPrinters().Single();
			Assert.Equal(id, saved.Id);
			Assert.Equal("Kitchen", saved.Name);
			Assert.Equal(new Port(PortType.COM, 3), saved.Port);
			// The reloaded printer's driver is compared by DeviceName rather than by instance.
			Assert.Equal(emu.DeviceName, saved.Printer.DeviceName);

			// Modification is keyed by id: the same id with a new name and port replaces the
			// entry, and a single printer remains.
			manager.ModifyPrinter(new PrinterInfo(id, "Bar", new Port(PortType.COM, 4), saved.Printer));
			((SettingsManager)manager).Save();
			manager = Load(file, drivers);
			saved = manager.GetRegisteredPrinters().Single();
			Assert.Equal("Bar", saved.Name);
			Assert.Equal(4, saved.Port.Number);

			manager.DeletePrinter(saved);
			((SettingsManager)manager).Save();
			Assert.Empty(Load(file, drivers).GetRegisteredPrinters());
		}

		/// <summary>
		/// A stored printer whose driver is no longer in the drivers folder is left out, and the others still load, as the
		/// service needs them at its start.
		/// </summary>
		[Fact]
		public void PrinterWithoutItsDriverIsSkipped()
		{
			string drivers = Path.Combine(folder, "drivers");
			Directory.CreateDirectory(drivers);
			string emuDll = typeof(QuaneRen.Devices.Printers.FiscalEmu.FiscalPrinterEmu).Assembly.Location;
			File.Copy(emuDll, Path.Combine(drivers, Path.GetFileName(emuDll)));
			string file = Path.Combine(folder, "PrintServer.xml");

			IPrinterParametersManager manager = Load(file, drivers);
			IFiscalPrinter[] available = manager.GetAvailablePrinters();
			IFiscalPrinter emu = available.First(p => p.GetType().Name == "FiscalPrinterEmu");
			IFiscalPrinter pks = available.First(p => p.GetType().Name == "FiscalPrinterEmuPks");
			Guid kitchen = Guid.NewGuid();
			manager.AddPrinter(new PrinterInfo(kitchen, "Kitchen", new Port(PortType.COM, 3), emu));
			manager.AddPrinter(new PrinterInfo(Guid.NewGuid(), "Bar", new Port(PortType.COM, 4), pks));
			((SettingsManager)manager).Save();
			// the Bar printer's driver has gone from the folder
			File.WriteAllText(file, File.ReadAllText(file).Replace(pks.DeviceName, "Removed.Driver"));

			// Only Kitchen comes back, and Bar is skipped without failing the load.
			PrinterInfo saved = Load(file, drivers).GetRegisteredPrinters().Single();
			Assert.Equal(kitchen, saved.Id);
			Assert.Equal(emu.DeviceName, saved.Printer.DeviceName);
		}

		/// <summary>
		/// Service options and the FileSettings entries of the same file survive each other's writes.
		/// </summary>
		[Fact]
		public void ApplicationParametersKeepFileSettingsEntries()
		{
			string file = Path.Combine(folder, "PrintServer.xml");
			// The file starts with only a FileSettings entry. The manager must start from the
			// default remoting port and save its own options beside that entry.
			File.WriteAllText(file, "<Settings><Parameter Name=\"PrintServerRemotingPort\" Value=\"7788\" /></Settings>");
			SettingsManager manager = new SettingsManager(file, folder);
			manager.Load();
			IApplicationParameters parameters = manager;
			Assert.Equal(Consts.DefaultParameters.RemoteObjectChannelPort, parameters.RemoteObjectChannelPort);
			parameters.RemoteObjectChannelPort = 2300;
			parameters.TaskExpirationPeriod = TimeSpan.FromMinutes(15);
			manager.Save();

			manager = new SettingsManager(file, folder);
			manager.Load();
			parameters = manager;
			Assert.Equal(2300, parameters.RemoteObjectChannelPort);
			Assert.Equal(TimeSpan.FromMinutes(15), parameters.TaskExpirationPeriod);
			QuaneRen.Globals.FileSettings.Init(file);
			// After the manager's save, FileSettings still reads its own entry, 7788, from the
			// same file.
			Assert.Equal(7788, QuaneRen.Globals.FileSettings.GetInt("PrintServerRemotingPort", 0));
		}

		/// <summary>
		/// Each load uses a new manager, so cached state from an earlier instance cannot stand in
		/// for what was saved.
		/// </summary>
		private static IPrinterParametersManager Load(string file, string drivers)
		{
			SettingsManager manager = new SettingsManager(file, drivers);
			manager.Load();
			return manager;
		}
	}
}
