/*
 * Runs the scale manager on databases that MakeDatabase creates fresh for each test, reading
 * settings through MPSettings and driving real forms through RunUi. RunUi owns an STA thread whose
 * 100 ms WinForms timer turns any visible message box into the run's error and otherwise calls a
 * per-test tick; results come back through captured locals once the thread joins. The sync test
 * starts SyncManager as the main form does, without pump parameters, then watches which articles
 * the scale protocol receives after scale and price rows change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using QuaneRen.Devices;
using QuaneRen.Devices.Scales.MassaK.MassaKVPM;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ScaleManager;
using QuaneRen.MP2003.ScaleManager.Domain;
using QuaneRen.MP2003.ScaleManager.Globals;
using QuaneRen.MP2003.SyncService.ScalesSyncManager;
using ScaleStandIn;
using Xunit;

namespace ScaleManager.Tests
{
	/// <summary>
	/// A database as Создать makes it from the shipped scripts: the settings open and save; the sync, started
	/// from those settings as the main form starts it (pump off), writes a newly added scale and then only the article
	/// whose price changed; Выход ends the program. Needs an X display (xvfb-run -a).
	/// </summary>
	[Collection("FileSettings")]
	public class FreshDatabaseTests
	{
		/// <summary>
		/// Casts the database to IMPDbCommandExecuter, so a database object that lacks it throws
		/// InvalidCastException.
		/// </summary>
		static void Sql(IMPDataBase db, string sql)
		{
			((IMPDbCommandExecuter)db).ExecuteNonQuery(sql);
		}

		/// <summary>Runs a form's message loop on an STA thread; the tick answers its windows, message boxes end in the error.</summary>
		static Exception RunUi(Func<Form> makeForm, Func<Form, bool> tick, out Form shown)
		{
			// Only the first failure is kept: every writer checks that error is still null.
			Exception error = null;
			Form form = null;
			Thread ui = new Thread(delegate()
			{
				// Exceptions thrown in this thread's UI event handlers go to this handler instead
				// of the default error dialog.
				Application.ThreadException += delegate(object sender, ThreadExceptionEventArgs e) { if (error == null) error = e.Exception; };
				System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
				timer.Interval = 100;
				timer.Tick += delegate
				{
					// OpenForms is copied first, because closing a form changes the collection
					// while it is being iterated.
					foreach (Form open in Application.OpenForms.Cast<Form>().ToArray())
						if (open.Visible && open.GetType().Name.Contains("MessageBox"))
						{
							// The box's text comes from its private msgbox_text field if present,
							// else from a messageLabel control, else from its title. The tick is
							// skipped for that cycle.
							FieldInfo text = open.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
							Control[] label = open.Controls.Find("messageLabel", true);
							if (error == null) error = new Exception("message: " + (text != null ? text.GetValue(open) : label.Length > 0 ? label[0].Text : open.Text));
							open.Close();
							return;
						}
					// An exception from the tick stops the timer, so no more ticks or message-box
					// checks run; unless the form ends by itself, the 90-second join then times
					// out.
					try { tick(form); } catch (Exception e) { if (error == null) error = e; timer.Stop(); }
				};
				timer.Start();
				try
				{
					// The form is created after the timer starts, so early ticks can receive null,
					// which the exit test checks for.
					form = makeForm();
					Application.Run(form);
				}
				catch (Exception e)
				{
					if (error == null) error = e;
				}
				timer.Dispose();
			});
			ui.SetApartmentState(ApartmentState.STA);
			ui.Start();
			// On timeout, shown is still returned, and the first error becomes the
			// TimeoutException's inner exception.
			bool ended = ui.Join(90000);
			shown = form;
			if (!ended)
				return new TimeoutException("the program did not end", error);
			return error;
		}

		static Button Button(Form form, string text)
		{
			// Only the form's direct children are searched; Single throws when no button, or more
			// than one, has that text.
			return form.Controls.Cast<Control>().OfType<Button>().Single(b => b.Text == text);
		}

		/// <summary>Файл → Выход.</summary>
		static void ClickExit(Form main)
		{
			// menuItemExit is private, so it is read by reflection; its parent menu is dropped
			// down before the click.
			ToolStripMenuItem exit = (ToolStripMenuItem)typeof(MainForm).GetField("menuItemExit", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(main);
			((ToolStripMenuItem)exit.OwnerItem).ShowDropDown();
			exit.PerformClick();
		}

		[Fact]
		public void TheSettingsOfAFreshDatabaseOpenAndSave()
		{
			// A fresh database starts with sync on, the pump off and periodic start.
			ScaleSyncTests.MakeDatabase("wt_scale_settings");
			MPSettings settings = new MPSettings();
			settings.LoadSettings();
			Assert.True(settings.UseSync);
			Assert.False(settings.UsePump);
			Assert.Equal(SyncStartType.Periodic, settings.SyncStartType);

			DialogResult result = DialogResult.None;
			bool okClicked = false;
			Form shown;
			Exception error = RunUi(delegate
				{
					Form host = new Form();
					// Execute runs modally from a call posted after host is shown, so a message
					// loop is already running; closing host afterwards ends Application.Run and
					// the thread.
					host.Shown += delegate { host.BeginInvoke((MethodInvoker)delegate { result = new SettingsForm().Execute(settings); host.Close(); }); };
					return host;
				},
				delegate(Form host)
				{
					Form dialog = Application.OpenForms.OfType<SettingsForm>().FirstOrDefault(f => f.Visible);
					// okClicked makes the tick act once; later ticks do nothing.
					if (dialog == null || okClicked)
						return false;
					okClicked = true;
					// the one field a fresh database leaves for the user: the system's name; then OK, out of the tick
					dialog.Controls.Find("ctlSystemName", true).Single().Text = "Весовой сервер";
					dialog.BeginInvoke((MethodInvoker)delegate { ((Button)dialog.Controls.Find("btnOk", true).Single()).PerformClick(); });
					return true;
				}, out shown);
			Assert.Null(error);
			Assert.Equal(DialogResult.OK, result);

			MPSettings saved = new MPSettings();
			saved.LoadSettings();
			Assert.True(saved.UseSync);
			Assert.Equal("Весовой сервер", saved.LocalSystemName);
			// PumpPingTime is never touched here, yet 30000 is read back after the save.
			Assert.Equal(30000, saved.PumpPingTime);
		}

		/// <summary>Создать stores the shipped profile «Основной» readable; «Тест соединения» opens the
		/// pump's source as the settings form sets it for «Firebird 1.5» (DBType.InterBase), on Firebird as host/port:path.</summary>
		[Fact]
		public void CreateStoresTheProfileReadableAndAFirebirdPumpSourceAnswers()
		{
			IMPDataBase db = ScaleSyncTests.MakeDatabase("wt_scale_source");
			Assert.Equal("Основной", db.GetDir("PUMPPROFILE", "PROFILEID=1", "", "", false).Rows[0]["PROFILENAME"]);

			const string file = "/var/tmp/quaneren-fb/data/wt_scale_source.fdb";
			// Creates an empty Firebird database; the pump source is then opened from PumpDBParam,
			// built from the settings below, where PumpDBName is in host/port:path form.
			FirebirdSql.Data.FirebirdClient.FbConnection.CreateDatabase(
				"DataSource=127.0.0.1;Port=30503;Database=" + file + ";User=SYSDBA;Password=masterkey;Pooling=false", 4096, true, true);
			MPSettings settings = new MPSettings();
			settings.LoadSettings();
			settings.PumpSourceType = DBType.InterBase;
			settings.PumpDBServerLocation = "127.0.0.1";
			settings.PumpDBName = "127.0.0.1/30503:" + file;
			settings.PumpDBLogin = "SYSDBA";
			settings.PumpDBPassword = "masterkey";
			IMPDataBase source = new MPBaseMediator();
			source.Open(settings.PumpDBParam, false, false);
			Assert.True(source.IsOpened());
			source.Close();
		}

		[Fact]
		public void ANewScaleGetsItsDepartmentsGoodsWithThePumpOffThenOnlyTheArticleWhosePriceChanged()
		{
			IMPDataBase db = ScaleSyncTests.MakeDatabase("wt_scale_fresh");
			// Seeds one price level, sales area and department 10, plus articles 100 and 101 with
			// codes 4 and 7, default packs priced 1990 and 2590, both in department 10; every
			// DATASYNCDIRS row is set to UPDATENUM 1.
			Sql(db, "insert into PRCLEVEL (PRCLEVELID, PRCLEVELNAME, UPDATENUM) values (1, 'Розница', 1)");
			Sql(db, "insert into SAREA (SAREAID, SAREANAME, PRCLEVELID, UPDATENUM) values (1, 'Магазин', 1, 1)");
			Sql(db, "insert into SDEPT (SDEPTID, SAREAID, SDEPTNAME, UPDATENUM) values (10, 1, 'Фрукты', 1)");
			Sql(db, "insert into ART (ARTID, ARTCODE, ARTNAME, ARTSNAME, UPDATENUM) values (100, 4, 'Яблоки', 'Яблоки', 1), (101, 7, 'Груши', 'Груши', 1)");
			Sql(db, "insert into PACK (PACKID, ARTID, ISDEFAULT, PACKDTYPE, PACKSHELFLIFE, UPDATENUM) values (1000, 100, 1, 1, 48, 1), (1010, 101, 1, 1, 48, 1)");
			Sql(db, "insert into PACKPRC (PACKID, PRCLEVELID, PACKPRICE, UPDATENUM) values (1000, 1, 1990, 1), (1010, 1, 2590, 1)");
			Sql(db, "insert into ARTSDEPT (ARTID, SDEPTID, UPDATENUM) values (100, 10, 1), (101, 10, 1)");
			Sql(db, "update DATASYNCDIRS set UPDATENUM=1");

			MPSettings settings = new MPSettings();
			settings.LoadSettings();
			MassaKVpmProtocol scaleProtocol = new MassaKVpmProtocol();
			List<string> scaleLines = new List<string>();
			// Messages are added to scaleLines under lock, and every read locks it too, because
			// they may be raised on sync threads.
			scaleProtocol.Message += delegate(string text) { lock (scaleLines) scaleLines.Add(text); };
			using (StandIn standIn = StandIn.Network(scaleProtocol, 0))
			{
				SyncManager syncManager = new SyncManager();
				// as MainForm.StartService: the sync's parameters from the settings, the pump off (no parameters)
				Hashtable syncParam = new Hashtable();
				syncParam[DBConst.SalesArea] = settings.SalesArea;
				syncParam[DBConst.ScaleSyncManual] = settings.ScaleSendType == ScaleSendType.Manual;
				syncParam[DBConst.ScaleHaltReloadCycles] = settings.ScaleHaltReloadCycles;
				syncParam[DBConst.CollectScalesStat] = settings.CollectScalesStat;
				Assert.False(settings.UsePump);
				// The null arguments are the pump parameters the test name calls off.
				syncManager.Start(syncParam, null, settings.LocalSystemID, null, settings.SyncStartType);
				try
				{
					// the department and the scale as the settings and the scale form save them, the sync running
					Sql(db, "insert into SCALESAREA (SAREAID, SAREANAME, PRCLEVELID) values (1, 'Магазин', 1)");
					// ARTFORCENUM set to ForceNum.artCode means the scale receives article numbers
					// 4 and 7, the ARTCODE values, rather than the ids 100 and 101.
					Sql(db, "insert into SCALESDEPT (SDEPTID, SAREAID, SDEPTNAME, ARTFORCENUM) values (10, 1, 'Фрукты', " + (int)ForceNum.artCode + ")");
					Scale scale = Scale.CreateNew(db, new MassaKVPMScale().DeviceName);
					scale.ScaleName = "Весы 1";
					scale.SDeptID = 10;
					// The scale points at the protocol's TCP port on loopback.
					scale.Port = new Port(PortType.TcpIpPort, standIn.TcpPort, "127.0.0.1");
					scale.IsActive = true;
					scale.Save();

					ScaleSyncTests.WaitFor(delegate { return scaleProtocol.Articles.Length == 2; });
					Assert.Equal(new[] { 4, 7 }, scaleProtocol.Articles.Select(a => a.Number).OrderBy(n => n).ToArray());

					// Clearing the log keeps only what the price change sends.
					lock (scaleLines) scaleLines.Clear();
					// Pack 1000 (article code 4) goes from 1990 to 2190, and the PACKPRC
					// directory's UPDATENUM is raised from 1 to 2.
					Sql(db, "update PACKPRC set PACKPRICE=2190, UPDATENUM=2 where PACKID=1000");
					Sql(db, "update DATASYNCDIRS set UPDATENUM=2 where DIRNAME='PACKPRC'");
					// the parsers' next cycle (30 s apart), then the scale's
					DateTime end = DateTime.Now.AddSeconds(150);
					while (!scaleProtocol.Articles.Any(a => a.Number == 4 && a.Price == 2190) && DateTime.Now < end)
						Thread.Sleep(200);
					// Three more seconds give a wrong resend of article 7 time to appear before
					// the log is checked.
					Thread.Sleep(3000);
					lock (scaleLines)
					{
						Assert.Contains(scaleLines, l => l.StartsWith("article 4 "));
						Assert.DoesNotContain(scaleLines, l => l.StartsWith("article 7 "));
					}
				}
				finally
				{
					// Stopped in finally, so the sync threads end even when an assertion fails.
					syncManager.Stop();
				}
			}
		}

		[Fact]
		public void WithThePumpOnAndAMaskTheStartComparesTheMaskWithTheShippedUpdateScriptAndOpens()
		{
			IMPDataBase db = ScaleSyncTests.MakeDatabase("wt_scale_pump");
			QuaneRen.MP2003.Mask.MaskParser parser = new QuaneRen.MP2003.Mask.MaskParser();
			parser.Mask.FrontDirs.AddFrontDirsRow("ART", "Товары", false, null);
			// The mask, holding one front directory ART, is saved beside the test binaries, and
			// its full path goes into PUMPMASK.
			string mask = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "wt_scale_pump.msk");
			parser.Save(mask);
			Sql(db, "update SCALEMGRCONFIG set VALUE='3' where KEY='SYNCFLAGS'");
			Sql(db, "update SCALEMGRCONFIG set VALUE='" + mask + "' where KEY='PUMPMASK'");

			bool loggedOn = false;
			Form shown;
			Exception error = RunUi(delegate { return new MainForm(); },
				delegate(Form main)
				{
					Form password = Application.OpenForms.OfType<QuaneRen.MP2003.Globals.Forms.PasswordForm>().FirstOrDefault(f => f.Visible);
					if (password != null && !loggedOn)
					{
						// Logs on once, then posts ExitThread to end the loop: reaching the
						// password form means the start, mask comparison included, has passed.
						loggedOn = true;
						Button(password, "OK").PerformClick();
						// the start passed: the main form is up, logged on
						main.BeginInvoke((MethodInvoker)delegate { Application.ExitThread(); });
					}
					return false;
				}, out shown);
			Assert.Null(error);
			Assert.True(loggedOn);
		}

		[Fact]
		public void ExitFromTheMenuEndsTheProgram()
		{
			ScaleSyncTests.MakeDatabase("wt_scale_exit");
			bool loggedOn = false, exitClicked = false;
			Form shown;
			Exception error = RunUi(delegate { return new MainForm(); },
				delegate(Form main)
				{
					Form password = Application.OpenForms.OfType<QuaneRen.MP2003.Globals.Forms.PasswordForm>().FirstOrDefault(f => f.Visible);
					// The password form is answered each time it is visible, and only then is
					// logging on counted.
					if (password != null)
					{
						Button(password, "OK").PerformClick();
						loggedOn = true;
						return false;
					}
					// Waits until the main form is up and logged on, and clicks Exit only once.
					if (main == null || !main.Visible || !loggedOn || exitClicked)
						return false;
					exitClicked = true;
					main.BeginInvoke((MethodInvoker)delegate { ClickExit(main); });
					return true;
				}, out shown);
			Assert.Null(error);
			Assert.True(exitClicked);
			// IsDisposed shows that Exit closed the main form, not just hid it.
			Assert.True(shown.IsDisposed);
		}
	}
}
