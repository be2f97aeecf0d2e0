/*
 * Runs the print server as a separate mono-service process and drives it over .NET remoting.
 * PrintServerFixture copies this build's assemblies into a temporary folder and writes
 * PrintServer.xml through the server's own settings classes (printers, service options and
 * remoting port). It then starts the process and polls until the management object answers; every
 * ServerTests test shares that one process. Jobs go in through IPrintService. Results are read
 * from outside: the server's system log, the binary queue file of each printer, and the files
 * FailingPrinter writes into the folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Threading;
using QuaneRen.Devices;
using QuaneRen.Devices.Printers;
using QuaneRen.Globals;
using QuaneRen.Globals.PrintService;
using QuaneRen.Globals.PrintService.Templates;
using QuaneRen.Globals.PrintService.Templates.Cheque;
using QuaneRen.MP2003.DeviceSupport.Entities;
using QuaneRen.MP2003.PrintServer;
using QuaneRen.MP2003.PrintServer.RemoteAccess;
using QuaneRen.MP2003.PrintServer.Settings;
using QuaneRen.MP2003.ProcessingCenter.RemoteServiceBase;
using QuaneRen.PrintService.Globals;
using Xunit;

namespace PrintServer.Tests
{
	/// <summary>
	/// The print server as it is run here: the service entry (101) under mono-service, in a folder of
	/// its own holding the programs' DLLs and PrintServer.xml with the remoting port (FileSettings),
	/// the service options and two printers: "Emu" on the 038 emulator and "Flaky" on FailingPrinter,
	/// switched off at start.
	/// </summary>
	public sealed class PrintServerFixture : IDisposable
	{
		/// <summary>
		/// Both ports are chosen before the server starts and reach it only through the settings
		/// file.
		/// </summary>
		public readonly int ManagementPort = FreePort();
		public readonly int PrintServicePort = FreePort();
		public readonly string Folder = Path.Combine(Path.GetTempPath(), "printsrv-server-" + Guid.NewGuid().ToString("N"));
		private readonly Process service;
		private readonly StringBuilder output = new StringBuilder();
		private static bool clientChannel;

		public PrintServerFixture()
		{
			Directory.CreateDirectory(Folder);
			// Only .dll, .exe and .config files are copied. The server executable and the driver
			// assemblies end up in Folder, which is also the folder SettingsManager searches for
			// drivers.
			foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
			{
				string extension = Path.GetExtension(file);
				if (extension == ".dll" || extension == ".exe" || extension == ".config")
					File.Copy(file, Path.Combine(Folder, Path.GetFileName(file)));
			}
			string settingsFile = Path.Combine(Folder, "PrintServer.xml");

			// The printers, as the print service's settings manager registers them.
			SettingsManager settings = new SettingsManager(settingsFile, Folder);
			settings.Load();
			IPrinterParametersManager printers = settings;
			// Drivers are matched by full type name, because the manager loads them from the
			// copied DLLs and the types need not be the ones this assembly references. Each
			// matching driver gets one printer on its own COM port.
			foreach (IFiscalPrinter driver in printers.GetAvailablePrinters())
			{
				if (driver.GetType().FullName == typeof(QuaneRen.Devices.Printers.FiscalEmu.FiscalPrinterEmu).FullName)
					printers.AddPrinter(new PrinterInfo(Guid.NewGuid(), "Emu", new Port(PortType.COM, 1), driver));
				if (driver.GetType().FullName == typeof(FailingPrinter).FullName)
					printers.AddPrinter(new PrinterInfo(Guid.NewGuid(), "Flaky", new Port(PortType.COM, 2), driver));
			}
			settings.Save();

			// The server settings, as the console saves them.
			CommonSettings common = new CommonSettings();
			common.RunOnStartup = true;
			common.PortNumber = PrintServicePort;
			new SettingsLoader(settingsFile).SaveSettings(common);

			// The remoting port of the server.
			FileSettings.Init(settingsFile);
			// FileSettings is a third writer into the same file. SettingsTests checks that these
			// writers keep each other's entries.
			FileSettings.SetParameter("PrintServerRemotingPort", ManagementPort);

			// While this empty file exists, FailingPrinter does not print. The failing-printer
			// test deletes it to bring the printer back.
			File.WriteAllText(Path.Combine(Folder, FailingPrinter.OffFile), "");

			// Registering a second TCP client channel throws, so the static flag allows only one
			// registration per process. The type lock serializes fixtures built at the same time.
			lock (typeof(PrintServerFixture))
			{
				if (!clientChannel)
					ChannelServices.RegisterChannel(new TcpClientChannel(), false);
				clientChannel = true;
			}

			// The -l option gives mono-service its lock file and -d its working directory, so the
			// server finds PrintServer.xml in Folder.
			ProcessStartInfo start = new ProcessStartInfo("mono-service",
				"--debug -l:" + Path.Combine(Folder, "PrintServer.lock") + " -d:" + Folder + " " +
				Path.Combine(Folder, "QuaneRen.PrintServer.exe"));
			start.UseShellExecute = false;
			start.RedirectStandardOutput = true;
			start.RedirectStandardError = true;
			service = Process.Start(start);
			// Both output streams feed one buffer, which is used in failure messages. The lock
			// keeps the two reader callbacks from appending at once.
			service.OutputDataReceived += delegate(object sender, DataReceivedEventArgs e) { lock (output) output.AppendLine(e.Data); };
			service.ErrorDataReceived += delegate(object sender, DataReceivedEventArgs e) { lock (output) output.AppendLine(e.Data); };
			service.BeginOutputReadLine();
			service.BeginErrorReadLine();

			// GetState fails until the server listens, so it is retried every 300 ms for up to 30
			// seconds. A timeout or an exited process throws with the captured output.
			DateTime end = DateTime.Now.AddSeconds(30);
			while (true)
			{
				try
				{
					Server.GetState();
					break;
				}
				catch (Exception)
				{
					if (DateTime.Now > end || service.HasExited)
						throw new InvalidOperationException("The print server did not start: " + Output);
					Thread.Sleep(300);
				}
			}
		}

		public string Output
		{
			get { lock (output) return output.ToString(); }
		}

		public IRemoteServer Server
		{
			get
			{
				// Each access builds a new proxy, and no connection is made until a method is
				// called on it.
				return (IRemoteServer)Activator.GetObject(typeof(IRemoteServer),
					"tcp://127.0.0.1:" + ManagementPort + "/" + RemoteServiceBaseConstants.ServiceRemoteObjectName);
			}
		}

		/// <summary>
		/// The print service where PrintServiceTemplate sends a job: the service's own port (settings).
		/// </summary>
		public IPrintService PrintService
		{
			get
			{
				return (IPrintService)Activator.GetObject(typeof(IPrintService),
					"tcp://127.0.0.1:" + PrintServicePort + "/" + Consts.ServiceName);
			}
		}

		public void Dispose()
		{
			// SIGTERM lets mono-service stop the service normally. Kill is used only if the
			// process is still running after 20 seconds.
			if (!service.HasExited)
			{
				Process.Start("kill", "-TERM " + service.Id).WaitForExit();
				if (!service.WaitForExit(20000))
					service.Kill();
			}
			service.Dispose();
			Directory.Delete(Folder, true);
		}

		/// <summary>
		/// Binding port 0 on loopback lets the system pick a free port, which is read and released
		/// for the server.
		/// </summary>
		private static int FreePort()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}
	}

	public class ServerTests : IClassFixture<PrintServerFixture>
	{
		private readonly PrintServerFixture server;

		public ServerTests(PrintServerFixture server)
		{
			this.server = server;
		}

		[Fact]
		public void ServerStartsWithItsSettingsAndPrinters()
		{
			IRemoteServer remote = server.Server;
			Assert.True(remote.GetState().IsRunning);
			Assert.Equal(server.PrintServicePort, remote.LoadSettings().PortNumber);
			// Descriptions are sorted before comparing because the load order is not part of what
			// is checked.
			string[] printers = remote.LoadPrinters().Select(d => d.Description).OrderBy(n => n).ToArray();
			Assert.Equal(new[] { "Emu", "Flaky" }, printers);
		}

		[Fact]
		public void JobIsQueuedPrintedAndRemoved()
		{
			// The journal lives as long as the server, so only growth past the count taken here
			// proves this job was printed.
			int printedBefore = PrintedOnEmu();
			server.PrintService.Print(MakeJob("Emu"));
			Assert.True(WaitFor(() => PrintedOnEmu() > printedBefore),
				"the emulator's worker did not print the job: " + server.Output);
			// The worker logs the print before it takes the job out of its queue.
			Assert.True(WaitFor(() => QueueOnDisk("Emu").Count == 0), "the printed job stayed in the queue");
		}

		[Fact]
		public void JobForFailingPrinterWaitsOnDiskUntilItComesBack()
		{
			// While OffFile exists, the job must stay queued: it is still the only entry after
			// five seconds and nothing has been printed. Deleting the file lets the worker print
			// it and empty the queue. The printed file holds "Type:Text" lines like those
			// TemplateTests.PrintedLines builds.
			string printed = Path.Combine(server.Folder, FailingPrinter.PrintedFile);
			server.PrintService.Print(MakeJob("Flaky"));
			Assert.True(WaitFor(() => QueueOnDisk("Flaky").Count == 1), "the job was not queued");
			// The wait gives the worker time to retry. If the job is dropped or printed here, the
			// next two checks fail.
			Thread.Sleep(5000);
			Assert.Single(QueueOnDisk("Flaky"));
			Assert.False(File.Exists(printed));

			File.Delete(Path.Combine(server.Folder, FailingPrinter.OffFile));
			Assert.True(WaitFor(() => File.Exists(printed)), "the job was not printed after the printer came back");
			Assert.True(WaitFor(() => QueueOnDisk("Flaky").Count == 0), "the printed job stayed in the queue");
			Assert.Contains("String:Чек № 123               13.12.2026 12:00", File.ReadAllLines(printed));
		}

		[Fact]
		public void PrintingToUnknownPrinterFailsAndServiceKeepsRunning()
		{
			// An unknown printer name reaches the caller as a PrintServiceException that names the
			// printer. The server keeps running with both configured printers.
			PrintServiceException error = Assert.Throws<PrintServiceException>(
				() => server.PrintService.Print(MakeJob("Nobody")));
			Assert.Contains("Nobody", error.Message);
			Assert.True(server.Server.GetState().IsRunning);
			Assert.Equal(2, server.Server.LoadPrinters().Count());
		}

		/// <summary>
		/// Jobs the emulator's worker has printed, by the server's journal.
		/// </summary>
		private int PrintedOnEmu()
		{
			// Both the message start and the "Printer: Emu" part must match, which keeps Flaky's
			// prints out of the count.
			return server.Server.GetSysLogEvents(new SystemEventFilter()).Count(e =>
				e.Data.StartsWith("The document has been printed.") && e.Data.Contains("Printer: Emu. DocumentId: "));
		}

		private PrintServiceTemplate MakeJob(string printerName)
		{
			// The job is the same cheque TemplateTests renders, filled with its receipt data and
			// addressed to the given printer on the service port.
			ChequeBodyTemplate template = TemplateTests.MakeTemplate();
			TemplateTests.FillReceipt(template);
			return new PrintServiceTemplate(template.GetTemplatePrinter(), printerName, "127.0.0.1", server.PrintServicePort);
		}

		/// <summary>
		/// The job ids in the printer's queue file, where the worker keeps it.
		/// </summary>
		private List<Guid> QueueOnDisk(string printerName)
		{
			// A missing or empty file counts as an empty queue. FileShare.ReadWrite lets the file
			// be read while the server has it open for writing. The content is a
			// BinaryFormatter-serialized Queue<Guid>.
			string queue = Path.Combine(server.Folder, Consts.QueueFilesDirectoryName) + @"\" + printerName;
			if (!File.Exists(queue))
				return new List<Guid>();
			using (FileStream stream = new FileStream(queue, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
			{
				if (stream.Length == 0)
					return new List<Guid>();
				return ((Queue<Guid>)new BinaryFormatter().Deserialize(stream)).ToList();
			}
		}

		/// <summary>
		/// Polls every 200 ms for up to 20 seconds, then checks once more after the deadline. A
		/// condition that turns true during the last sleep therefore still passes.
		/// </summary>
		private static bool WaitFor(Func<bool> condition)
		{
			DateTime end = DateTime.Now.AddSeconds(20);
			while (DateTime.Now < end)
			{
				if (condition())
					return true;
				Thread.Sleep(200);
			}
			return condition();
		}
	}
}
