/*
 * Creates a Firebird database from the shipped schema script, writes its connection into a new
 * settings file, and runs the profile maker's MainForm on an STA thread while a WinForms timer
 * plays the user. The timer steps through opening the first menu entry, pressing OK with the
 * database name cleared, recording and closing the warning box, then restoring the name, choosing
 * import from a mask file and pressing OK again. The test checks for no thread exception, exactly
 * one warning, a kept login and one profile row.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using FirebirdSql.Data.FirebirdClient;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using Xunit;

namespace ScaleManager.Tests
{
	/// <summary>
	/// 111's Файл → «Открыть конфигурацию…» with the database name emptied warns once and keeps the dialog
	/// with what was typed; the full name and a mask to import then make the profile (on the Firebird database that
	/// the shipped script makes). Needs an X display.
	/// </summary>
	[Collection("FileSettings")]
	public class ProfileDialogTests
	{
		const string File_ = "/var/tmp/quaneren-fb/data/wt_scale_profdlg.fdb";

		/// <summary>
		/// Pooling is off, so disposing a connection closes it instead of returning it to a pool.
		/// </summary>
		static FbConnection Connection()
		{
			FbConnectionStringBuilder b = new FbConnectionStringBuilder();
			b.DataSource = "127.0.0.1";
			b.Port = 30503;
			b.Database = File_;
			b.UserID = "SYSDBA";
			b.Password = "masterkey";
			b.Charset = "UTF8";
			b.Pooling = false;
			return new FbConnection(b.ConnectionString);
		}

		/// <summary>A database of its own from the shipped script, as isql-fb runs it (ProfileMakerTests' file stays in use by its run).</summary>
		static void MakeDatabase()
		{
			string root = AppDomain.CurrentDomain.BaseDirectory;
			while (!Directory.Exists(Path.Combine(root, "098_QuaneRen")))
				root = Path.GetDirectoryName(root.TrimEnd('/'));
			string text = File.ReadAllText(Path.Combine(root, "098_QuaneRen/Data/Firebird/ProfileMaker/CreateShema.sql"), Encoding.UTF8);
			// With overwrite set, a database file left by an earlier run is replaced; 4096 is the
			// page size and forced writes are on.
			FbConnection.CreateDatabase(Connection().ConnectionString, 4096, true, true);
			using (FbConnection conn = Connection())
			{
				conn.Open();
				// Block comments are removed non-greedily across lines, the text is cut at every
				// ';', and empty pieces and a bare COMMIT are skipped, so each remaining statement
				// runs alone.
				foreach (string part in Regex.Replace(text, @"/\*.*?\*/", "", RegexOptions.Singleline).Split(';'))
					if (part.Trim().Length > 0 && !part.Trim().Equals("COMMIT", StringComparison.OrdinalIgnoreCase))
						using (FbCommand cmd = new FbCommand(part.Trim(), conn))
							cmd.ExecuteNonQuery();
			}
		}

		[Fact]
		public void AnEmptyDatabaseNameWarnsOnceAndKeepsTheDialog()
		{
			MakeDatabase();
			string name = "127.0.0.1/30503:" + File_;
			string settings = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ProfileMaker.xml");
			File.Delete(settings);
			FileSettings.Init(settings);
			FileSettings.SetParameter(DBConst.dbType, DBType.Firebird.ToString());
			FileSettings.SetParameter(DBConst.srvLocation, "127.0.0.1");
			FileSettings.SetParameter(DBConst.dbName, name);
			FileSettings.SetParameter(DBConst.login, "SYSDBA");
			FileSettings.SetParameter(DBConst.psw, "masterkey", true);

			Exception error = null;
			List<string> warnings = new List<string>();
			string loginKept = null;
			// step is 0 before the dialog is opened, 1 when the OK with an empty name is due, 2
			// while the warning is awaited, and 3 after the filled-in OK.
			int step = 0;
			Thread ui = new Thread(delegate()
			{
				Application.ThreadException += delegate(object sender, ThreadExceptionEventArgs e) { if (error == null) error = e.Exception; };
				QuaneRen.MP2003.ProfileMaker.MainForm form = new QuaneRen.MP2003.ProfileMaker.MainForm();
				System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
				timer.Interval = 200;
				timer.Tick += delegate
				{
					// The message box is found by its type name and its text is read from the
					// non-public msgbox_text field; the tick then ends so the dialog is left alone
					// while the box is up.
					Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name.Contains("MessageBox"));
					if (box != null)
					{
						warnings.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box));
						box.Close();
						return;
					}
					Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == "ProfileForm");
					// The second OK waits until a warning was recorded, so the empty name must
					// have been refused before the complete form is sent.
					if (dialog != null && (step == 1 || step == 2 && warnings.Count > 0))
					{
						Button ok = (Button)dialog.Controls.Find("btnOk", true).Single();
						// Post-increment: the old value is tested, so the pass at 1 clears the
						// name and the pass at 2 fills the form.
						if (step++ == 1)
							dialog.Controls.Find("ctlBaseName", true).Single().Text = "";
						else
						{
							loginKept = dialog.Controls.Find("ctlLogin", true).Single().Text;
							dialog.Controls.Find("ctlBaseName", true).Single().Text = name;
							((ComboBox)dialog.Controls.Find("ctlImportType", true).Single()).SelectedIndex = 1;
							dialog.Controls.Find("ctlImportPath", true).Single().Text = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DefaultMask.msk");
						}
						// The click is posted with BeginInvoke, so this tick has returned before
						// the OK handler runs and any box it shows is handled by later ticks.
						dialog.BeginInvoke((MethodInvoker)delegate { ok.PerformClick(); });
					}
					else if (step == 0 && form.Visible)
					{
						step = 1;
						// The command is reached by position: the first entry of the first
						// top-level menu.
						MenuItem open = form.Menu.MenuItems[0].MenuItems[0];
						form.BeginInvoke((MethodInvoker)delegate { open.PerformClick(); });
					}
					else if (step > 1 && dialog == null && Application.OpenForms.Cast<Form>().All(f => f == form || !f.Visible))
						form.BeginInvoke((MethodInvoker)delegate { form.Close(); });
				};
				timer.Start();
				Application.Run(form);
				timer.Dispose();
			});
			ui.SetApartmentState(ApartmentState.STA);
			ui.Start();
			Assert.True(ui.Join(60000));
			// The message carries the exception's full text, so a failure shows where the UI
			// thread threw.
			Assert.True(error == null, error == null ? "" : error.ToString());
			Assert.Equal(new[] { "Укажите базу данных." }, warnings);
			Assert.Equal("SYSDBA", loginKept);
			using (FbConnection conn = Connection())
			{
				conn.Open();
				// One SAMGRACTION row shows that only the second, complete OK made a profile.
				Assert.Equal(1, Convert.ToInt32(new FbCommand("select count(*) from SAMGRACTION", conn).ExecuteScalar()));
			}
		}
	}
}
