/*
 * Runs the till program's start three ways: as a separate process from a copy of its folder, and
 * in-process through MainForm against a prepared till database. The first test polls the settings
 * file the process writes until it is complete, then stops the process and checks the written
 * defaults. The second builds MainForm, checks that the profile, GUI, domain service and printer
 * are wired, and then runs the GUI's message loop until a timer presses F10. The third points the
 * start at a database whose APPL role has been changed and expects the start to abort with a
 * single message.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using QuaneRen.MP2003.CashDesk;
using QuaneRen.MP2003.CashDesk.CashDeskGUI;
using QuaneRen.MP2003.CashDesk.CashDeskSys;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.CashDesk.Globals.Exceptions;
using QuaneRen.MP2003.Globals.CashDesk;
using Xunit;

namespace CashDesk.Tests
{
	/// <summary>
	/// The till's start (033). The program run from a copy of its folder writes its settings
	/// file on first start; pointed at a till database, MainForm checks it, loads the profile and the GUI the profile
	/// names; a database of another system is refused and the start ends.
	/// </summary>
	public class StartTests
	{
		[Fact]
		public void TheFirstStartWritesTheSettingsFileWithTheFirebirdDefaults()
		{
			// A fresh folder, unique per run by its GUID, so there is never a settings file from
			// an earlier start and the assertion below that none exists holds.
			string folder = Path.Combine(Path.GetTempPath(), "qr_tillapp_start_" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
			{
				File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
			}
			string settings = Path.Combine(folder, "QuaneRen.MP2003.CashDesk.exe.xml");
			Assert.False(File.Exists(settings));

			// The working directory is the copied folder, so the program writes its settings file
			// there and not in the test's own output folder.
			ProcessStartInfo info = new ProcessStartInfo("mono", "QuaneRen.MP2003.CashDesk.exe unlock");
			info.WorkingDirectory = folder;
			info.UseShellExecute = false;
			Process till = Process.Start(info);
			Dictionary<string, string> values = new Dictionary<string, string>();
			try
			{
				// the file is complete once its last key (the generic password) is in
				DateTime end = DateTime.Now.AddSeconds(60);
				// Polls every 300 ms for at most 60 seconds; the loop ends as soon as the last key
				// is read or the time runs out, and on a timeout the missing key makes the
				// indexers below throw.
				while (!values.ContainsKey("psw") && DateTime.Now < end)
				{
					Thread.Sleep(300);
					// Cleared on each pass so every pass reflects one whole read of the file,
					// never keys merged from two reads.
					values.Clear();
					// The file may not exist yet or may be half written while the program saves
					// it; a failed load only means another pass.
					try
					{
						XmlDocument doc = new XmlDocument();
						doc.Load(settings);
						foreach (XmlElement p in doc.DocumentElement.SelectNodes("Parameter"))
						{
							values[p.GetAttribute("Name")] = p.GetAttribute("Value");
						}
					}
					catch (Exception)
					{
					}
				}
			}
			finally
			{
				// Killed in finally so the till process never outlives the test, whether the loop
				// found the keys or threw; WaitForExit then lets the copied files be deleted.
				if (!till.HasExited)
				{
					till.Kill();
				}
				till.WaitForExit();
			}
			Assert.Equal("FIREBIRD", values["dbTypeCashDesk"]);
			Assert.Equal("FIREBIRD", values["dbType"]);
			Assert.Equal(Const.FileSettingDefault.dbNameFB, values["dbNameFB"]);
			Assert.Equal(Const.FileSettingDefault.dbNameFB, values["dbName"]);
			Assert.Equal("127.0.0.1", values["srvLocation"]);
			Assert.Equal("SYSDBA", values["login"]);
			Assert.Equal("masterkey", values["psw"]);
			Assert.Equal("ru-RU", values["Culture"]);
			Directory.Delete(folder, true);
		}

		[Fact]
		public void PointedAtATillDatabaseTheStartLoadsTheProfileAndRunsItsGuiUntilTheCashierClosesIt()
		{
			// Each test builds its own named database and points the program's settings at it
			// before MainForm reads them.
			TillDatabase.UseSettings(TillDatabase.Create("qr_tillapp_start"));
			// The shared list is cleared under the same lock that guards the reads below, so only
			// this start's events are counted.
			lock (RecordingEventClient.Received)
			{
				RecordingEventClient.Received.Clear();
			}

			MainForm start = new MainForm();
			SaleForm gui = Assert.IsType<SaleForm>(start.GUIForm);
			Assert.Equal("Simple", CashProfile.GetUniqueInstance().GUIName);
			Assert.Same(gui, QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.CashDeskDomainService.GetUniqueInstance().DomainCommon);
			Assert.NotNull(DeviceManager.GetUniqueInstance().PrintManager.PrimaryPrinter);

			// as 033's Main: the GUI's form runs until the cashier closes it (F10)
			System.Windows.Forms.Timer close = new System.Windows.Forms.Timer();
			close.Interval = 1500;
			// The timer stops itself first, so F10 is sent once; it fires on the UI thread inside
			// Application.Run, so the key reaches the running form.
			close.Tick += delegate { close.Stop(); gui.ExecuteKey(Keys.F10); };
			close.Start();
			// Blocks until the form closes; afterwards the form must be disposed and the printers
			// released, and OnStart and OnSuccessStart must each have been raised exactly once.
			Application.Run(gui);

			Assert.True(gui.IsDisposed);
			Assert.Empty(DeviceManager.GetUniqueInstance().PrintManager.Printers);
			lock (RecordingEventClient.Received)
			{
				Assert.Single(RecordingEventClient.Received.FindAll(e => e.Key == CashDeskEvents.OnStart));
				Assert.Single(RecordingEventClient.Received.FindAll(e => e.Key == CashDeskEvents.OnSuccessStart));
			}
		}

		[Fact]
		public void ADatabaseOfAnotherSystemIsRefusedAsNotConformingAndTheStartEnds()
		{
			// The extra statement changes the database's APPL row after creation, so the role the
			// start checks no longer matches the till's.
			TillDatabase.UseSettings(TillDatabase.Create("qr_tillapp_other_role", "UPDATE MPDBINFO SET INFOVAL = 'Seller' WHERE INFOKEY = 'APPL'"));
			using (MessageCatcher messages = new MessageCatcher())
			{
				// The refusal surfaces as an abort exception from the constructor, and exactly one
				// message box text is caught, the role-mismatch string.
				Assert.Throws<MPCashDeskAbortException>(() => new MainForm());
				Assert.Equal(CashDeskStings.GetString(CashDeskStings.DBRoleTypeDiconforms), Assert.Single(messages.Texts));
			}
		}
	}
}
