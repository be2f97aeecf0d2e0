using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Npgsql;
using QuaneRen.Globals;
using QuaneRen.MP2003.DataProviders.PostgreDataProvider;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.MobileDataServer.Host;
using Xunit;

namespace WebGateSettings.Tests
{
	/// <summary>
	/// The mobile data server's plug-in list (082's SettingsManager on a gate database made as the
	/// README says: MobileDataServer and DataServer tables, CASHPROFILEBPVG) gives 137's plug-in, whose ShowSettings opens
	/// 137's dialog, here from 260's start with -settings; on its plug-ins page the settings of 011,
	/// 130 and 155 open in 161's dialog and are saved with OK.
	/// Needs an X display (xvfb-run -a). A process of its own: the dialogs leave the plug-ins' settings pointing at
	/// this database, which a gate started later in the same process would read.
	/// </summary>
	public class SettingsDialogTests
	{
		const string DbName = "wt_web_gatecfg";
		const string GatePluginId = "0F9A04DF-8E2D-49c6-8B4C-672449E33DF6";
		const string Server = "127.0.0.1:54329";
		const string Login = "quaneren";
		const string Password = "quaneren";
		// 011 client forms, 130 server monitor, 155 cash desk
		static readonly string[] PluginIds = { "548D5D61-0055-4a85-9784-6B2E4544104E", "74A3EC1C-C507-4bb9-B955-0170D168D182", "5D7E079B-3656-4698-93FF-133946545B88" };

		/// <summary>The README's line after the DataServer script: 155's CASHPROFILEBPVG; the data server's root pump
		/// profile goes (082 would read it as its own and find no DATAPUMPCONFIG rows for it).</summary>
		public const string CashProfileBpvg = "CREATE TABLE CASHPROFILEBPVG (CASHPROFILEID integer NOT NULL, CASHPROFILEBPVGKEY integer NOT NULL, " +
			"CASHPROFILEBPVGVALUE bytea, DELFLAG integer DEFAULT 0 NOT NULL, UPDATENUM integer DEFAULT 0 NOT NULL, PRIMARY KEY (CASHPROFILEID, CASHPROFILEBPVGKEY)); " +
			"DELETE FROM PUMPPROFILE WHERE PROFILEID = 0";

		static T Field<T>(object owner, string name)
		{
			return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
		}

		[Fact]
		public void GateSettingsOpenAndSaveTheSettingsOfEachPlugin()
		{
			DBParam p = new DBParam();
			p.DBType = DBType.PostgreSQL;
			p.ServerLocation = Server;
			p.DBName = DbName;
			p.Login = Login;
			p.Password = Password;
			using (NpgsqlConnection conn = new NpgsqlConnection(PostgrePublicHelper.BuildConnectionString(p) + "Database = postgres;"))
			{
				conn.Open();
				new NpgsqlCommand("DROP DATABASE IF EXISTS " + DbName + " WITH (FORCE)", conn).ExecuteNonQuery();
			}
			PostgrePublicHelper.CreateDb(p, SystemType.MobileDataServer);
			// As the README: psql runs the DataServer script over it (the tables both scripts hold stay: "already exists").
			ProcessStartInfo psql = new ProcessStartInfo("psql", "-h 127.0.0.1 -p 54329 -U " + Login + " -d " + DbName +
				" -q -f " + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data/PostgreSQL/DataServer/CreateShema.sql") +
				" -c \"" + CashProfileBpvg + "\"");
			psql.UseShellExecute = false;
			psql.RedirectStandardError = true;
			psql.EnvironmentVariables["PGPASSWORD"] = Password;
			using (Process process = Process.Start(psql))
			{
				process.StandardError.ReadToEnd();
				process.WaitForExit();
			}
			// The README's start: 260 with -settings and 137's ID, on the database of MobileDataServer.xml beside it.
			string settingsPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, MobileDataServerService.SettingsFileName);
			File.Delete(settingsPath);
			FileSettings.Init(settingsPath);
			FileSettings.SetParameter(DBConst.dbType, DBType.PostgreSQL.ToString());
			FileSettings.SetParameter(DBConst.srvLocation, Server);
			FileSettings.SetParameter(DBConst.dbName, DbName);
			FileSettings.SetParameter(DBConst.login, Login);
			FileSettings.SetParameter(DBConst.psw, Password, true);

			int opened = 0;
			int overflow = int.MinValue;
			Exception failure = null;
			Thread ui = new Thread(delegate()
			{
				int next = 0;
				System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
				timer.Interval = 200;
				timer.Tick += delegate
				{
					try
					{
						Form[] shown = Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToArray();
						Form pluginDialog = shown.FirstOrDefault(f => f.GetType().Name == "SettingsEditForm");
						if (pluginDialog != null)
						{
							opened++;
							// Every page's editors (155's address, port, sales area, printer) lie inside the group box.
							GroupBox box = Field<GroupBox>(pluginDialog, "mainGroupBox");
							foreach (Control page in box.Controls)
								foreach (Control editor in page.Controls)
									overflow = Math.Max(overflow, page.Left + editor.Right - box.Width);
							pluginDialog.BeginInvoke((MethodInvoker)delegate { ((Button)pluginDialog.AcceptButton).PerformClick(); });
							return;
						}
						Form gateDialog = shown.FirstOrDefault(f => f.GetType().FullName == "QuaneRen.MP2003.MobileDataServer.Service.WebGate.SettingsForm");
						if (gateDialog == null)
							return;
						Field<TabControl>(gateDialog, "tabControl").SelectedIndex = 1;
						if (next == PluginIds.Length)
						{
							timer.Stop();
							Field<Button>(gateDialog, "btnOk").PerformClick();
							return;
						}
						DataGridView grid = Field<DataGridView>(gateDialog, "dgPlugins");
						DataGridViewRow row = grid.Rows.Cast<DataGridViewRow>().Single(r =>
							(string)r.Tag.GetType().GetProperty("PluginID").GetValue(r.Tag, null) == PluginIds[next]);
						grid.CurrentCell = row.Cells[0];
						next++;
						Button open = Field<Button>(gateDialog, "btnPluginSettings");
						gateDialog.BeginInvoke((MethodInvoker)delegate { open.PerformClick(); });
					}
					catch (Exception ex)
					{
						failure = ex;
						timer.Stop();
						foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
							form.Close();
					}
				};
				timer.Start();
				try
				{
					typeof(MobileDataServerService).Assembly.EntryPoint.Invoke(null, new object[] { new[] { "-settings", GatePluginId } });
				}
				catch (Exception ex)
				{
					failure = ex;
				}
				timer.Dispose();
			});
			ui.SetApartmentState(ApartmentState.STA);
			ui.Start();
			Assert.True(ui.Join(60000));
			Assert.Null(failure);
			Assert.Equal(3, opened);
			Assert.True(overflow <= 0, "editors past the settings panel's edge by " + overflow);
			using (NpgsqlConnection conn = new NpgsqlConnection(PostgrePublicHelper.BuildConnectionString(p) + "Database = " + DbName + ";"))
			{
				conn.Open();
				foreach (string id in PluginIds)
					Assert.Equal(1L, new NpgsqlCommand("SELECT COUNT(*) FROM WGPLUGINSETTINGS WHERE UPPER(PLUGINID) = UPPER('" + id + "')", conn).ExecuteScalar());
			}
		}
	}
}
