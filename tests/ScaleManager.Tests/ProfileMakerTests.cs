/*
 * Builds a Firebird database from the shipped schema script, saves a mask whose ART directory has
 * three fields, and points new settings at that database. The profile maker's MainForm then runs
 * on an STA thread while a WinForms timer calls the non-public OnOpenProfile handler, fills the
 * ProfileForm dialog with an import from the saved mask, turns any message box into a failure, and
 * closes the main form once no other form is shown. The database is then queried for one profile
 * row and two field rows of ART.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using FirebirdSql.Data.FirebirdClient;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Mask;
using Xunit;

namespace ScaleManager.Tests
{
	/// <summary>
	/// 111 on a Firebird database made from its shipped script: it connects (its system log on) and imports
	/// a 073 mask's profile with the mask's fields of the directories a shop receives. Needs an X display.
	/// </summary>
	[Collection("FileSettings")]
	public class ProfileMakerTests
	{
		const string File_ = "/var/tmp/quaneren-fb/data/wt_scale_profiles.fdb";

		/// <summary>
		/// Pooling is off, so disposing a connection closes it instead of keeping it in a pool.
		/// </summary>
		static string ConnectionString()
		{
			FbConnectionStringBuilder b = new FbConnectionStringBuilder();
			b.DataSource = "127.0.0.1";
			b.Port = 30503;
			b.Database = File_;
			b.UserID = "SYSDBA";
			b.Password = "masterkey";
			b.Charset = "UTF8";
			b.Pooling = false;
			return b.ConnectionString;
		}

		/// <summary>The shipped script as isql-fb runs it: comments dropped, statements split at ';'.</summary>
		static void MakeDatabase()
		{
			string root = AppDomain.CurrentDomain.BaseDirectory;
			while (!Directory.Exists(Path.Combine(root, "098_QuaneRen")))
				root = Path.GetDirectoryName(root.TrimEnd('/'));
			string text = File.ReadAllText(Path.Combine(root, "098_QuaneRen/Data/Firebird/ProfileMaker/CreateShema.sql"), Encoding.UTF8);
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < text.Length; i++)
			{
				if (text[i] == '/' && i + 1 < text.Length && text[i + 1] == '*')
				{
					i = text.IndexOf("*/", i + 2, StringComparison.Ordinal) + 1;
					continue;
				}
				sb.Append(text[i]);
			}
			// With overwrite set, a file left by an earlier run is replaced; 4096 is the page size
			// and forced writes are on.
			FbConnection.CreateDatabase(ConnectionString(), 4096, true, true);
			using (FbConnection conn = new FbConnection(ConnectionString()))
			{
				conn.Open();
				foreach (string part in sb.ToString().Split(';'))
				{
					string sql = part.Trim();
					if (sql.Length > 0 && !sql.Equals("COMMIT", StringComparison.OrdinalIgnoreCase))
						using (FbCommand cmd = new FbCommand(sql, conn))
							cmd.ExecuteNonQuery();
				}
			}
		}

		/// <summary>
		/// Runs one query on its own connection and returns the first column of the first row; the
		/// connection is closed before the value reaches the caller.
		/// </summary>
		static object Scalar(string sql)
		{
			using (FbConnection conn = new FbConnection(ConnectionString()))
			{
				conn.Open();
				using (FbCommand cmd = new FbCommand(sql, conn))
					return cmd.ExecuteScalar();
			}
		}

		[Fact]
		public void TheShippedScriptsDatabaseTakesAMasksProfileWithItsFields()
		{
			MakeDatabase();
			MaskParser parser = new MaskParser();
			parser.Mask.FrontDirs.AddFrontDirsRow("ART", "Товары", false, null);
			foreach (string field in new[] { "ARTID", "ARTNAME", "UPDATENUM" })
			{
				MaskDataset.FrontFieldsRow row = (MaskDataset.FrontFieldsRow)parser.Mask.FrontFields.NewRow();
				row.FrontDirName = "ART";
				row.FieldName = field;
				row.FieldType = field == "ARTNAME" ? MaskParser.FieldTypeString : MaskParser.FieldTypeInteger;
				row.UseDefault = true;
				parser.Mask.FrontFields.Rows.Add(row);
			}
			string mask = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "wt_scale_profile.msk");
			parser.Save(mask);

			string settings = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ProfileMaker.xml");
			File.Delete(settings);
			FileSettings.Init(settings);
			FileSettings.SetParameter(DBConst.dbType, DBType.Firebird.ToString());
			FileSettings.SetParameter(DBConst.srvLocation, "127.0.0.1");
			FileSettings.SetParameter(DBConst.dbName, "127.0.0.1/30503:" + File_);
			FileSettings.SetParameter(DBConst.login, "SYSDBA");
			FileSettings.SetParameter(DBConst.psw, "masterkey", true);

			Exception error = null;
			// opened and answered each let their step happen once, however many ticks follow.
			bool opened = false, answered = false;
			Thread ui = new Thread(delegate()
			{
				Application.ThreadException += delegate(object sender, ThreadExceptionEventArgs e) { if (error == null) error = e.Exception; };
				QuaneRen.MP2003.ProfileMaker.MainForm form = new QuaneRen.MP2003.ProfileMaker.MainForm();
				System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
				timer.Interval = 100;
				timer.Tick += delegate
				{
					// OpenForms is copied first because closing a box inside the loop changes the
					// collection.
					foreach (Form open in Application.OpenForms.Cast<Form>().ToArray())
					{
						if (!open.Visible || open == form)
							continue;
						if (open.GetType().Name == "ProfileForm" && !answered)
						{
							answered = true;
							((ComboBox)open.Controls.Find("ctlImportType", true).Single()).SelectedIndex = 1;
							open.Controls.Find("ctlImportPath", true).Single().Text = mask;
							open.BeginInvoke((MethodInvoker)delegate { ((Button)open.Controls.Find("btnOk", true).Single()).PerformClick(); });
							return;
						}
						if (open.GetType().Name.Contains("MessageBox"))
						{
							Control[] label = open.Controls.Find("messageLabel", true);
							// Any message box counts as a failure; only the first is kept, with
							// the text of a control named messageLabel if there is one, else the
							// box's title.
							if (error == null) error = new Exception("message: " + (label.Length > 0 ? label[0].Text : open.Text));
							open.Close();
							return;
						}
					}
					if (!form.Visible)
						return;
					if (!opened)
					{
						opened = true;
						// the toolbar's Открыть: its handler
						form.BeginInvoke((MethodInvoker)delegate { typeof(QuaneRen.MP2003.ProfileMaker.MainForm).GetMethod("OnOpenProfile", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, null); });
					}
					else if (answered && Application.OpenForms.Cast<Form>().All(f => f == form || !f.Visible))
						form.Close();
				};
				timer.Start();
				Application.Run(form);
				timer.Dispose();
			});
			ui.SetApartmentState(ApartmentState.STA);
			ui.Start();
			// The 60-second limit on Join fails the test instead of hanging if the main form never
			// closes.
			Assert.True(ui.Join(60000));
			Assert.True(error == null, error == null ? "" : error.ToString());
			Assert.True(answered);
			Assert.Equal(1, Convert.ToInt32(Scalar("select count(*) from SAMGRACTION")));
			// Two rows for ART, although the saved mask holds three ART fields.
			Assert.Equal(2, Convert.ToInt32(Scalar("select count(*) from SAMGRACTIONFIELDS where DIRNAME = 'ART'")));
		}
	}
}
