/*
 * Drives the cash profile editor and the profile list window as a user would, on STA threads, and
 * checks what they write to the database. Other tests call the domain objects and the bonus offer
 * gate directly. RunEditor does most of the work: it shows the editor modally on its own thread,
 * and a WinForms timer closes any message box (keeping its text) and, once the given ready check
 * passes, posts the fill action and clicks OK. Field reads private controls by reflection, and
 * ParameterNode, FirstKeyRow and NewProfileId find items through it. AddProfile repeats the
 * editor's save steps without the UI, for tests that need a profile already saved.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.SAManager.Domain;
using QuaneRen.MP2003.SAManager.Domain.Gates;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.ChildForms;
using Xunit;

namespace SAManager.Tests
{
	/// <summary>
	/// The cash profile editor (UpdateCashProfileForm) and its list (CashProfileForm) on their domain in 276,
	/// the sales area made on the profile, and bonus offers.
	/// </summary>
	[Collection("SAManager")]
	public class CashProfileTests
	{
		/// <summary>
		/// This is the database shared by every class in the "SAManager" collection; its Execute
		/// and Scalar give direct SQL access.
		/// </summary>
		private readonly SAManagerFixture fixture;

		public CashProfileTests(SAManagerFixture fixture)
		{
			this.fixture = fixture;
		}

		#region The editor driven as the user drives it

		private static T Field<T>(object form, string name)
		{
			// Looks up a non-public instance field on the form's runtime type by name. A private
			// field declared in a base class is not found, and GetValue on the null result throws
			// NullReferenceException. A field of the wrong type throws InvalidCastException.
			return (T)form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
		}

		/// <summary>
		/// Shows the editor as the list window does (ShowDialog) on an STA thread; fill runs once the window's data is
		/// loaded (ready), then presses OK. Message boxes the editor shows are closed and their texts returned.
		/// </summary>
		private static List<string> RunEditor(Func<UpdateCashProfileForm> create, Func<UpdateCashProfileForm, bool> ready,
			Action<UpdateCashProfileForm> fill, out DialogResult result)
		{
			// The thread writes these locals and the test thread reads them only after Join.
			List<string> messages = new List<string>();
			DialogResult dialogResult = DialogResult.None;
			Exception error = null;
			// Any exception inside the thread is stored in error and turned into a failed assert
			// on the test thread. An unhandled exception on another thread would end the whole
			// process.
			Thread thread = new Thread(delegate()
			{
				try
				{
					using (UpdateCashProfileForm form = create())
					{
						bool filled = false;
						// A WinForms timer ticks on the thread running the modal loop, so it can
						// touch the editor and its message boxes safely.
						System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
						timer.Interval = 200;
						timer.Tick += delegate
						{
							// Application.OpenForms is copied first because closing a form changes
							// that collection while it is being enumerated.
							foreach (Form open in new List<Form>(OpenForms()))
							{
								// A message box is recognised by its type name. It is closed and
								// its text recorded.
								if (open.GetType().Name.Contains("MessageBox"))
								{
									messages.Add(MessageText(open));
									open.Close();
									// A refused save leaves the editor open: the user closes it.
									form.DialogResult = DialogResult.Cancel;
								}
							}
							// The filled flag makes fill and OK run only once, and ready holds
							// them back until the editor has loaded its data.
							if (!filled && form.Visible && ready(form))
							{
								filled = true;
								// Posted, so that the timer goes on closing the message boxes the OK button may show.
								form.BeginInvoke((MethodInvoker)delegate
								{
									fill(form);
									Field<Button>(form, "okButton").PerformClick();
								});
							}
						};
						timer.Start();
						// ShowDialog returns once OK or the Cancel set above gives the form a
						// DialogResult. That value goes back to the caller through result.
						dialogResult = form.ShowDialog();
						timer.Stop();
					}
				}
				catch (Exception ex)
				{
					error = ex;
				}
			});
			// WinForms controls and modal dialogs need a single-threaded apartment.
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			// The join fails the test if the editor is still open after 60 seconds.
			Assert.True(thread.Join(60000));
			Assert.Null(error);
			result = dialogResult;
			return messages;
		}

		private static IEnumerable<Form> OpenForms()
		{
			// Yields the forms one by one so that Application.OpenForms can be passed to the
			// List<Form> constructor.
			foreach (Form form in Application.OpenForms)
				yield return form;
		}

		private static string MessageText(Form box)
		{
			FieldInfo field = box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
			// The text comes from the box's msgbox_text field when that field exists. Otherwise
			// Texts joins the text of the control and all its descendants with spaces: a box
			// titled "Error" holding a label "Bad" and a button "OK" gives "Error Bad OK".
			return field == null ? Texts(box) : (string)field.GetValue(box);
		}

		private static string Texts(Control control)
		{
			string text = control.Text;
			foreach (Control child in control.Controls)
				text += " " + Texts(child);
			return text.Trim();
		}

		/// <summary>The parameter's node in the editor's group trees (CashParameter in a group's TreeView).</summary>
		private static TreeNode ParameterNode(UpdateCashProfileForm form, CashPvg key)
		{
			foreach (TreeNode group in Field<TreeView>(form, "listOfGroupsOfCashParameters").Nodes)
			{
				// Group nodes whose Tag holds no TreeView have no parameters and are skipped.
				TreeView tree = group.Tag as TreeView;
				if (tree == null)
					continue;
				foreach (TreeNode node in tree.Nodes)
				{
					if (((CashParameter)node.Tag).ParameterKey == key)
						return node;
				}
			}
			// Returns null for a key that no group holds, so the caller's .Checked throws
			// NullReferenceException.
			return null;
		}

		/// <summary>The first row of the editor's first hot-key group.</summary>
		private static DataRow FirstKeyRow(UpdateCashProfileForm form)
		{
			ComboBox groups = Field<ComboBox>(form, "keyGroupListComboBox");
			// Each item of the key-group combo box is a DictionaryEntry whose Value is that
			// group's DataTable. This throws if the box or its first table is empty.
			return ((DataTable)((DictionaryEntry)groups.Items[0]).Value).Rows[0];
		}

		private static int NewProfileId(UpdateCashProfileForm form)
		{
			// The editor stores the id it gave the new profile here. The ready checks treat a
			// value above 0 as a sign that loading has finished.
			return Field<int>(form, "currentCashProfileId");
		}

		#endregion

		/// <summary>
		/// A profile with parameters from three groups, the admin password, a hot key, a colour and the discount and
		/// calculator settings is saved into the tables (keys as 180's CashProfile reads them), shows them again, is
		/// modified; another profile is deleted.
		/// </summary>
		[Fact]
		public void ProfileIsAddedShownModifiedAndAnotherDeleted()
		{
			// Each test that opens the editor loads the manager's profile settings first.
			QuaneRen.MP2003.SAManager.GUI.SAManagerProfile.GetInstance().LoadSettings();
			// The BonusAccountType check expects 9333, this row's id, because the fill picks the
			// first entry of the editor's account list.
			fixture.Execute("INSERT INTO ACCOUNTTYPE (ACCOUNTTYPEID, ACCOUNTTYPENAME, ACCOUNTTYPEVALUE, ACCOUNTKINDVALUE) VALUES (9333, 'Бонусный ТП', 4, 2)");
			ICashProfileFormDomain list = fixture.Manager.CashProfileFormDomain;
			int id = -1;
			int hotKey = -1;
			DialogResult result;
			List<string> messages = RunEditor(
				delegate { return new UpdateCashProfileForm(list.IUpdateCashProfileFormDomain, UserActionType.Add, -1); },
				delegate(UpdateCashProfileForm form) { return NewProfileId(form) > 0; },
				delegate(UpdateCashProfileForm form)
				{
					id = NewProfileId(form);
					Field<TextBox>(form, "cashProfileNameTextBox").Text = "Касса ТП";
					Field<TextBox>(form, "adminPasswordTextBox").Text = "7531";
					ParameterNode(form, CashPvg.ALLOW_XREAD).Checked = true;
					ParameterNode(form, CashPvg.RefundSearchByDateActive).Checked = true;
					ParameterNode(form, CashPvg.ShowClientName).Checked = true;
					DataRow keyRow = FirstKeyRow(form);
					// The key is read before its value is replaced, so the stored row can be
					// looked up by it later.
					hotKey = (int)keyRow["Key"];
					keyRow["Value"] = (int)Keys.F9;
					((ElementsColor)Field<TreeView>(form, "listOfColorElements").Nodes[0].Tag).BackColor = Color.Red;
					// The editor's discount settings are kept in this button's Tag. When the
					// editor is reopened, only the presence of a byte[] there is checked.
					Field<Button>(form, "btnConfigDiscount").Tag = new byte[] { 8, 8 };
					Field<CashCalculatorData>(form, "cashCalculatorData").Bonds.Add(1000m);
					// The loyalty group's bonus account (written by the number the editor gives it).
					BindingSource accounts = Field<BindingSource>(form, "bnsBonusAccount");
					// Moving the BindingSource to the first account selects it, as a user's choice
					// in the bound list would.
					accounts.Position = accounts.IndexOf(((AccountType[])accounts.DataSource)[0]);
				},
				out result);
			Assert.Empty(messages);
			Assert.Equal(DialogResult.OK, result);

			Assert.Equal("Касса ТП", fixture.Scalar("SELECT CASHPROFILENAME FROM CASHPROFILE WHERE DELFLAG = 0 AND CASHPROFILEID = " + id));
			Assert.Equal("7531", fixture.Scalar("SELECT CASHPROFILESPVGVALUE FROM CASHPROFILESPVG WHERE CASHPROFILEID = " + id +
				" AND CASHPROFILESPVGKEY = " + (int)CashSPvg.AdminPassword));
			// Each checked parameter is stored as 1. A parameter cleared in the editor is stored
			// as 0, as the check after the second run shows.
			foreach (CashPvg key in new CashPvg[] { CashPvg.ALLOW_XREAD, CashPvg.RefundSearchByDateActive, CashPvg.ShowClientName })
				Assert.Equal(1, fixture.Scalar("SELECT CASHPROFILEPVGVALUE FROM CASHPROFILEPVG WHERE CASHPROFILEID = " + id +
					" AND CASHPROFILEPVGKEY = " + (int)key));
			Assert.Equal((int)Keys.F9, fixture.Scalar("SELECT CASHPROFILEKEYVALUE FROM CASHPROFILEKEY WHERE CASHPROFILEID = " + id +
				" AND CASHPROFILEKEYKEY = " + hotKey));
			Assert.Equal(9333, fixture.Scalar("SELECT CASHPROFILEPVGVALUE FROM CASHPROFILEPVG WHERE CASHPROFILEID = " + id +
				" AND CASHPROFILEPVGKEY = " + (int)CashPvg.BonusAccountType));
			Assert.Equal(Color.Red.ToArgb(), fixture.Scalar("SELECT CASHPROFILECOLORVALUE FROM CASHPROFILECOLOR WHERE CASHPROFILEID = " + id +
				" AND CASHPROFILECOLORKEY = " + (int)UserColors.BACKGROUND_COLOR));

			// Reopened: the stored values come back; the password is changed and one parameter cleared.
			bool shown = false;
			messages = RunEditor(
				delegate { return new UpdateCashProfileForm(list.IUpdateCashProfileFormDomain, UserActionType.Modify, id); },
				delegate(UpdateCashProfileForm form) { return Field<TextBox>(form, "adminPasswordTextBox").Text.Length > 0 && FirstKeyRow(form)["Value"].Equals((int)Keys.F9); },
				delegate(UpdateCashProfileForm form)
				{
					// This is worked out before fill changes anything, so it reflects what the
					// editor loaded.
					shown = Field<TextBox>(form, "cashProfileNameTextBox").Text == "Касса ТП" &&
						ParameterNode(form, CashPvg.RefundSearchByDateActive).Checked &&
						((ElementsColor)Field<TreeView>(form, "listOfColorElements").Nodes[0].Tag).BackColor.ToArgb() == Color.Red.ToArgb() &&
						Field<Button>(form, "btnConfigDiscount").Tag is byte[] &&
						Field<CashCalculatorData>(form, "cashCalculatorData").Bonds.Contains(1000m);
					Field<TextBox>(form, "adminPasswordTextBox").Text = "8642";
					ParameterNode(form, CashPvg.ALLOW_XREAD).Checked = false;
				},
				out result);
			Assert.Empty(messages);
			Assert.Equal(DialogResult.OK, result);
			Assert.True(shown);
			Assert.Equal("8642", fixture.Scalar("SELECT CASHPROFILESPVGVALUE FROM CASHPROFILESPVG WHERE CASHPROFILEID = " + id +
				" AND CASHPROFILESPVGKEY = " + (int)CashSPvg.AdminPassword));
			Assert.Equal(0, fixture.Scalar("SELECT CASHPROFILEPVGVALUE FROM CASHPROFILEPVG WHERE CASHPROFILEID = " + id +
				" AND CASHPROFILEPVGKEY = " + (int)CashPvg.ALLOW_XREAD));

			// The list window, as the menu opens it, shows the profile.
			int listed = -1;
			Exception error = null;
			Thread thread = new Thread(delegate()
			{
				try
				{
					using (CashProfileForm form = new CashProfileForm(fixture.Manager.CashProfileFormDomain))
					{
						form.Show();
						DateTime until = DateTime.Now.AddSeconds(30);
						DataGrid grid = Field<DataGrid>(form, "cashProfileDataGrid");
						// Polls for up to 30 seconds. listed stays -1 until the grid is bound to a
						// table with a CASHPROFILEID column, then holds how many rows carry the
						// new id.
						while (DateTime.Now < until && listed <= 0)
						{
							// Without DoEvents, the form's messages and loading would not be
							// processed while this loop holds its thread.
							Application.DoEvents();
							DataTable shown = grid.DataSource as DataTable;
							listed = shown == null || !shown.Columns.Contains("CASHPROFILEID") ? -1 : shown.Select("CASHPROFILEID = " + id).Length;
							Thread.Sleep(50);
						}
						form.Close();
					}
				}
				catch (Exception ex)
				{
					error = ex;
				}
			});
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			Assert.True(thread.Join(60000));
			Assert.Null(error);
			Assert.Equal(1, listed);

			// Another profile is deleted from the list.
			fixture.Execute("INSERT INTO CASHPROFILE (CASHPROFILEID, CASHPROFILENAME) VALUES (9331, 'Старая касса ТП')");
			list.ICashProfileDomain.IShow.LoadNotDeletedData();
			Assert.Equal(2, list.ICashProfileDomain.IShow.Source.Select("CASHPROFILEID IN (9331, " + id + ")").Length);
			// Delete only marks the profile in the domain. Save writes DELFLAG = 1, and the reload
			// then leaves it out.
			list.ICashProfileDomain.IDelete.Delete(9331);
			list.Save();
			Assert.Equal(1, fixture.Scalar("SELECT DELFLAG FROM CASHPROFILE WHERE CASHPROFILEID = 9331"));
			list.ICashProfileDomain.IShow.LoadNotDeletedData();
			Assert.Empty(list.ICashProfileDomain.IShow.Source.Select("CASHPROFILEID = 9331"));
			// Clear discards the domain's pending state so later tests start from an empty domain.
			list.Clear();
		}
		/// <summary>
		/// What the editor's _SaveData does for a new profile (logging profile, record, parameters, one Save), as the
		/// list window's domain gives it out.
		/// </summary>
		private int AddProfile(string name, string adminPassword)
		{
			IUpdateCashProfileFormDomain update = fixture.Manager.CashProfileFormDomain.IUpdateCashProfileFormDomain;
			int id = update.ICashProfileDomain.IAddDomain.GetNewCashProfileId();
			SysLogProfileInfo sysLog = new SysLogProfileInfo();
			// The logging profile gets its id from the domain before it is added, and the cash
			// profile record then refers to it.
			sysLog.SysLogProfileId = update.ISysLogProfileDomain.GetLatesttSysLogProfileId();
			sysLog.SysLogProfileName = name + "_SysLogProfile";
			update.ISysLogProfileDomain.IAddDomain.Add(sysLog);
			CashProfileInfo info = new CashProfileInfo();
			info.CashProfileId = id;
			info.CashProfileName = name;
			info.SysLogProfileId = sysLog.SysLogProfileId;
			update.ICashProfileDomain.IAddDomain.Add(info);
			update.ICashProfileSPvgDomain.IUpdateDomain.Update(id, CashSPvg.AdminPassword, adminPassword);
			update.ICashProfilePvgDomain.IUpdateDomain.Update(id, CashPvg.ShowClientName, 1);
			// One Save writes the logging profile, the record, the password and the parameter
			// together. Clear then empties the shared domain so the next user starts fresh.
			update.Save();
			update.Clear();
			return id;
		}

		/// <summary>A profile whose calculator settings row holds no value opens and saves.</summary>
		[Fact]
		public void AProfileWithAnEmptyCalculatorSettingsRowOpens()
		{
			QuaneRen.MP2003.SAManager.GUI.SAManagerProfile.GetInstance().LoadSettings();
			int id = AddProfile("Касса ТП-82", "8282");
			// This stores a calculator settings row with a NULL value, the case under test.
			fixture.Execute("INSERT INTO CASHPROFILEBPVG (CASHPROFILEID, CASHPROFILEBPVGKEY, CASHPROFILEBPVGVALUE) VALUES (" + id + ", " +
				(int)CashBPvg.CalcSettings + ", NULL)");
			DialogResult result;
			List<string> messages = RunEditor(
				delegate { return new UpdateCashProfileForm(fixture.Manager.CashProfileFormDomain.IUpdateCashProfileFormDomain, UserActionType.Modify, id); },
				delegate(UpdateCashProfileForm form) { return Field<TextBox>(form, "adminPasswordTextBox").Text.Length > 0; },
				delegate(UpdateCashProfileForm form) { },
				out result);
			Assert.Empty(messages);
			Assert.Equal(DialogResult.OK, result);
		}

		/// <summary>A profile added while the list window is open shows in the list at once.</summary>
		[Fact]
		public void AProfileAddedShowsInTheOpenListAtOnce()
		{
			QuaneRen.MP2003.SAManager.GUI.SAManagerProfile.GetInstance().LoadSettings();
			int id = -1;
			int listed = -1;
			Exception error = null;
			Thread thread = new Thread(delegate()
			{
				try
				{
					using (CashProfileForm form = new CashProfileForm(fixture.Manager.CashProfileFormDomain))
					{
						form.Show();
						DataGrid grid = Field<DataGrid>(form, "cashProfileDataGrid");
						// Pumps messages for about 2.5 seconds (50 × 50 ms) so the list has loaded
						// before the profile is added.
						for (int i = 0; i < 50; i++)
						{
							Application.DoEvents();
							Thread.Sleep(50);
						}
						// The profile is saved from the list's own thread while the list is open.
						// The loop below gives it up to 20 seconds to appear.
						id = AddProfile("Касса ТП-46", "4646");
						DateTime until = DateTime.Now.AddSeconds(20);
						while (DateTime.Now < until && listed <= 0)
						{
							Application.DoEvents();
							DataTable shown = grid.DataSource as DataTable;
							listed = shown == null || !shown.Columns.Contains("CASHPROFILEID") ? -1 : shown.Select("CASHPROFILEID = " + id).Length;
							Thread.Sleep(50);
						}
						form.Close();
					}
				}
				catch (Exception ex)
				{
					error = ex;
				}
			});
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			Assert.True(thread.Join(60000));
			Assert.Null(error);
			Assert.Equal(1, listed);
		}

		/// <summary>A sales area made on the profile saves (the profile is among those the area window offers).</summary>
		[Fact]
		public void SalesAreaIsMadeOnTheProfile()
		{
			int id = AddProfile("Касса ТП-2", "1111");
			fixture.Execute("INSERT INTO FIRM (FIRMID, FIRMNAME) VALUES (9332, 'Фирма ТП-2')");

			IUpdateSareaFormDomain update = fixture.Manager.SareaFormDomain.IUpdateSareaFormDomain;
			update.ICashProfileDomain.IShowDomain.LoadNotDeletedData();
			DataTable profiles = update.ICashProfileDomain.IShowDomain.Source;
			// The area editor must offer the new profile among the profiles not marked deleted.
			Assert.Single(profiles.Select(update.ICashProfileDomain.IShowDomain.CashProfileIdColumnName + " = " + id));

			SareaInfo info = new SareaInfo();
			info.SareaName = "Магазин ТП-2";
			info.FirmId = 9332;
			info.CashierProfileId = id;
			// The new area takes its id from the domain before Add.
			info.SareaId = update.ISareaDomain.IAddDomain.GetLatestSareaId();
			update.ISareaDomain.IAddDomain.Add(info);
			update.Save();
			update.Clear();
			Assert.Equal(id, fixture.Scalar("SELECT CASHPROFILEID FROM SAREA WHERE DELFLAG = 0 AND SAREAID = " + info.SareaId));

			// A profile a sales area stands on stays.
			ICashProfileFormDomain list = fixture.Manager.CashProfileFormDomain;
			list.ICashProfileDomain.IDelete.Delete(id);
			// Save refuses to delete a profile that a sales area uses: it throws
			// ServerPolicyException and DELFLAG stays 0.
			Assert.Throws<ServerPolicyException>(() => list.Save());
			Assert.Equal(0, fixture.Scalar("SELECT DELFLAG FROM CASHPROFILE WHERE CASHPROFILEID = " + id));
			// Clear drops the refused deletion from the shared domain.
			list.Clear();
		}

		/// <summary>
		/// A till database holding the profile (its rows as the sync brings them) gives 180's CashProfile, which the
		/// till's splash asks for the administrator password, the editor's password and parameters.
		/// </summary>
		[Fact]
		public void TheTillReadsTheProfile()
		{
			int id = AddProfile("Касса ТП-3", "2468");
			// A random 8-character suffix gives each run its own till database.
			string till = "wt_cp_till_" + Guid.NewGuid().ToString("N").Substring(0, 8);
			SAManagerFixture.CreateDatabase(till, System.IO.File.ReadAllText(SAManagerFixture.Script("CashDesk/CreateShema.sql")));
			try
			{
				string rows = "INSERT INTO LOCALPROFILE (PROFILEID, PROFILENAME, ISCURRENT, SAREAID, CASHDESKID, CASHDESKNAME, CASHPROFILEID, GUINAME) " +
					"VALUES (1, 'Основной', 1, 1, 1, 'Касса 1', " + id + ", 'Simple');" +
					"INSERT INTO CASHPROFILE (CASHPROFILEID, CASHPROFILENAME) VALUES (" + id + ", 'Касса ТП-3');";
				foreach (string table in new string[] { "CASHPROFILEPVG", "CASHPROFILESPVG" })
				{
					// Copies the profile's parameter rows from the manager database. Ordinal 1 is
					// the key column and ordinal 2 the value, and each value is written as a
					// quoted string.
					using (DataTableReader reader = Select("SELECT * FROM " + table + " WHERE CASHPROFILEID = " + id).CreateDataReader())
					{
						while (reader.Read())
							rows += "INSERT INTO " + table + " (CASHPROFILEID, " + table + "KEY, " + table + "VALUE) VALUES (" + id + ", " +
								reader.GetValue(1) + ", '" + reader.GetValue(2) + "');";
					}
				}
				SAManagerFixture.Execute(till, rows);

				Hashtable con = new Hashtable();
				con[DBConst.dbType] = "PostgreDB";
				con[DBConst.srvLocation] = SAManagerFixture.Server;
				con[DBConst.dbName] = till;
				con[DBConst.login] = SAManagerFixture.Login;
				con[DBConst.psw] = SAManagerFixture.Password;
				MPBaseMediator db = new MPBaseMediator();
				// Opens the till database the way the till does, through MPBaseMediator and a
				// Hashtable of DBConst connection keys.
				db.Open(con, false, false);
				try
				{
					QuaneRen.MP2003.CashDesk.Globals.CashProfile profile = QuaneRen.MP2003.CashDesk.Globals.CashProfile.GetUniqueInstance();
					profile.LoadSettings(db);
					// The till's profile must read back the password that AddProfile saved.
					Assert.Equal("2468", profile.Parameters.AdminPassword);
				}
				finally
				{
					db.Close();
				}
			}
			finally
			{
				// The till database is dropped even when an assert fails.
				SAManagerFixture.DropDatabase(till);
			}
		}

		private DataTable Select(string sql)
		{
			// The connection closes when the block ends, but the filled DataTable stays usable.
			using (Npgsql.NpgsqlConnection conn = new Npgsql.NpgsqlConnection(SAManagerFixture.ConnectionString(fixture.DbName)))
			{
				conn.Open();
				DataTable table = new DataTable();
				new Npgsql.NpgsqlDataAdapter(sql, conn).Fill(table);
				return table;
			}
		}

		/// <summary>A bonus offer is added, found again, changed and deleted through its screen's gate; the screen is built.</summary>
		[Fact]
		public void BonusOfferIsAddedModifiedAndDeleted()
		{
			BonusOfferGate gate = new BonusOfferGate();
			BonusOffer offer = new BonusOffer();
			offer.Name = "Двойные бонусы ТП";
			// Add gives the offer its Id, which the queries below use.
			gate.Add(offer);
			Assert.Equal("Двойные бонусы ТП", fixture.Scalar("SELECT BONUSOFFERNAME FROM BONUSOFFER WHERE DELFLAG = 0 AND BONUSOFFERID = " + offer.Id));

			List<BonusOffer> current = gate.GetBonusOfferObjects(false);
			BonusOffer found = current.Find(delegate(BonusOffer o) { return o.Id == offer.Id; });
			Assert.NotNull(found);
			// The change is made on a copy of the offer that was read back, then passed to Modify.
			BonusOffer changed = new BonusOffer(found);
			changed.Name = "Тройные бонусы ТП";
			gate.Modify(changed);
			Assert.Contains(gate.GetBonusOfferObjects(false), o => o.Id == offer.Id && o.Name == "Тройные бонусы ТП");

			gate.Delete(changed);
			// A deleted offer is left out when false is passed and included when true is passed.
			Assert.DoesNotContain(gate.GetBonusOfferObjects(false), o => o.Id == offer.Id);
			Assert.Contains(gate.GetBonusOfferObjects(true), o => o.Id == offer.Id);

			Exception error = null;
			Thread thread = new Thread(delegate()
			{
				try
				{
					// Building the view and presenter on an STA thread checks that the screen can
					// be created. Any exception comes back through error.
					using (QuaneRen.MP2003.SAManager.GUI.ChildForms.BonusOfferManagement.BonusOfferView view =
						new QuaneRen.MP2003.SAManager.GUI.ChildForms.BonusOfferManagement.BonusOfferView())
					{
						new QuaneRen.MP2003.SAManager.GUI.ChildForms.BonusOfferManagement.BonusOfferPresenter(view);
						Assert.NotNull(view.Icon);
					}
				}
				catch (Exception ex)
				{
					error = ex;
				}
			});
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			Assert.True(thread.Join(60000));
			Assert.Null(error);
		}

		/// <summary>A profile with an empty name is refused with the editor's message and nothing is written.</summary>
		[Fact]
		public void ProfileWithAnEmptyNameIsRefused()
		{
			QuaneRen.MP2003.SAManager.GUI.SAManagerProfile.GetInstance().LoadSettings();
			object before = fixture.Scalar("SELECT COUNT(*) FROM CASHPROFILE");
			DialogResult result;
			List<string> messages = RunEditor(
				delegate { return new UpdateCashProfileForm(fixture.Manager.CashProfileFormDomain.IUpdateCashProfileFormDomain, UserActionType.Add, -1); },
				delegate(UpdateCashProfileForm form) { return NewProfileId(form) > 0; },
				delegate(UpdateCashProfileForm form)
				{
					// A name made only of spaces is refused like an empty one.
					Field<TextBox>(form, "cashProfileNameTextBox").Text = "   ";
					Field<TextBox>(form, "adminPasswordTextBox").Text = "1";
				},
				out result);
			Assert.Equal(new string[] { "Введите наименование профиля кассы." }, messages.ToArray());
			// The refused save leaves the editor open. RunEditor then closes it with Cancel, so
			// nothing is written and the profile count stays the same.
			Assert.Equal(DialogResult.Cancel, result);
			Assert.Equal(before, fixture.Scalar("SELECT COUNT(*) FROM CASHPROFILE"));
		}
	}
}
