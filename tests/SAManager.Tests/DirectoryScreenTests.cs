/*
 * Tests the directory screens against a database of their own. WtSlFixture builds it from the
 * schema and data scripts plus a tax group, a price level, a goods group and a sales area. It also
 * writes a settings file pointing at that database and logs the shared DomainsManager in as admin.
 * Most tests go through each screen's domain with Add, Modify, Delete and Save and check the rows
 * by SQL. The rest build real windows on an STA thread, pump messages by hand and drive the
 * dialogs through timers and reflection. Every test shares the manager's single session, so one
 * that logs in as another user logs admin back in.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.SAManager.Domain;
using QuaneRen.MP2003.SAManager.GUI;
using QuaneRen.MP2003.SAManager.GUI.ChildForms;
using Xunit;

namespace SAManager.Tests
{
	/// <summary>A database of its own (wt_sl_*) for the directory screens (units, tares, departments, printers, ...).</summary>
	public class WtSlFixture : IDisposable
	{
		/// <summary>
		/// Eight hex characters of a new GUID keep this run's database apart from others on the
		/// same server.
		/// </summary>
		public readonly string DbName = "wt_sl_" + Guid.NewGuid().ToString("N").Substring(0, 8);

		public WtSlFixture()
		{
			// The extra rows take fixed ids 9101 to 9104, which the tests use through the
			// constants below and literal values.
			SAManagerFixture.CreateDatabase(DbName, File.ReadAllText(SAManagerFixture.Script("SAManager/CreateShema.sql")) +
				File.ReadAllText(SAManagerFixture.Script("CommonScript/SAManagerData.sql")) +
				"INSERT INTO TAXGRP (TAXGRPID, TAXGRPNAME, TAXGRPRATE, TAXGRPTYPE, DELFLAG) VALUES (9101, 'НДС 20', 2000, 0, 0);" +
				"INSERT INTO PRCLEVEL (PRCLEVELID, PRCLEVELNAME, DELFLAG) VALUES (9102, 'Розница', 0);" +
				"INSERT INTO GRP (GRPID, GRPNAME, DELFLAG) VALUES (9103, 'Напитки', 0);" +
				"INSERT INTO SAREA (SAREAID, SAREANAME, PRCLEVELID) VALUES (9104, 'Магазин', 9102);");
			string settingsPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SAManager.Tests.wtsl.settings.xml");
			// Deleting first means no setting left from an earlier run survives into the new file.
			File.Delete(settingsPath);
			FileSettings.Init(settingsPath);
			FileSettings.SetParameter(DBConst.dbType, "PostgreDB");
			FileSettings.SetParameter(DBConst.srvLocation, SAManagerFixture.Server);
			FileSettings.SetParameter(DBConst.dbName, DbName);
			FileSettings.SetParameter(DBConst.login, SAManagerFixture.Login);
			// The trailing true is passed only for the password parameter.
			FileSettings.SetParameter(DBConst.psw, SAManagerFixture.Password, true);
			CultureInfo culture = new CultureInfo("ru-RU");
			// The ru-RU culture decides number and resource formatting, and the pack price test
			// types and parses its price in it.
			Thread.CurrentThread.CurrentCulture = culture;
			UIResourceManager.SetCultureInfo(culture);
			// Connect, then Login, then SyncKeys brings the manager's key counters up to the rows
			// the scripts inserted.
			DomainsManager.GetInstance().Connect();
			Assert.True(DomainsManager.GetInstance().Login("admin"));
			DomainsManager.GetInstance().SyncKeys();
		}

		public object Scalar(string sql)
		{
			// Opens a fresh Npgsql connection per query, separate from the manager's session, and
			// closes it on return.
			using (Npgsql.NpgsqlConnection conn = new Npgsql.NpgsqlConnection(SAManagerFixture.ConnectionString(DbName)))
			{
				conn.Open();
				// ExecuteScalar returns the first column of the first row, or null when there is
				// none. That is why an insert run through here ends in RETURNING 1.
				return new Npgsql.NpgsqlCommand(sql, conn).ExecuteScalar();
			}
		}

		public void Dispose()
		{
			// A failing Disconnect is swallowed so that the database is still dropped.
			try { DomainsManager.GetInstance().Disconnect(); } catch { }
			SAManagerFixture.DropDatabase(DbName);
		}
	}

	/// <summary>
	/// Tests in this collection share one WtSlFixture and never run in parallel with each other.
	/// </summary>
	[CollectionDefinition("SAManagerWtSl")]
	public class WtSlCollection : ICollectionFixture<WtSlFixture>
	{
	}

	/// <summary>
	/// The directory screens the menu opens (UnitForm, TareForm, SDeptForm, PrnForm, PrnGrpForm, PropertyGrpForm,
	/// StringsForm, SaUserForm, SaUserProfileForm) through their domains as their windows and dialogs call them.
	/// </summary>
	[Collection("SAManagerWtSl")]
	public class DirectoryScreenTests
	{
		/// <summary>
		/// Ids of the price level, goods group and sales area the fixture seeds.
		/// </summary>
		private const int PrcLevelId = 9102, GroupId = 9103, SareaId = 9104;
		private readonly WtSlFixture fixture;

		public DirectoryScreenTests(WtSlFixture fixture)
		{
			this.fixture = fixture;
		}

		/// <summary>
		/// Reloads the domain's not-deleted rows and returns the id of the first row whose first
		/// edit column equals the name, or -1 when none matches. For example, after the units are
		/// saved, IdOf(units, "шт") finds the row whose first edit column is "шт". Calling it
		/// replaces whatever rows the domain had loaded.
		/// </summary>
		private static int IdOf(IDirectoryFormDomain domain, string name)
		{
			domain.LoadNotDeletedData();
			foreach (DataRow row in domain.Source.Rows)
			{
				if (Convert.ToString(row[domain.EditColumnNames[0]]) == name)
					return (int)row[domain.IdColumnName];
			}
			return -1;
		}

		/// <summary>Two rows added, the first modified, the second deleted; a new window's list shows what is left.</summary>
		private void AddModifyDelete(Func<IDirectoryFormDomain> open, object[] first, object[] second, object[] modified)
		{
			// Each step is saved by itself, so the modify and delete act on rows already in the
			// database.
			IDirectoryFormDomain domain = open();
			int a = domain.Add(first);
			domain.Save();
			int b = domain.Add(second);
			domain.Save();
			domain.Modify(a, modified);
			domain.Save();
			domain.Delete(b);
			domain.Save();
			domain.Clear();

			// A second domain from the same factory checks through a fresh load rather than
			// through the first domain's cached rows.
			IDirectoryFormDomain reopened = open();
			Assert.Equal(a, IdOf(reopened, (string)modified[0]));
			Assert.Equal(-1, IdOf(reopened, (string)second[0]));
			reopened.LoadDeletedData();
			// The deleted row must be in the deleted list and must have DELFLAG 1 in the table,
			// whose name is taken from the domain's DataTable.
			Assert.Equal(1, reopened.Source.Select(reopened.IdColumnName + " = " + b).Length);
			string table = reopened.Source.TableName;
			Assert.Equal(1L, Convert.ToInt64(fixture.Scalar("SELECT COUNT(*) FROM " + table + " WHERE DELFLAG = 1 AND " + reopened.IdColumnName + " = " + b)));
			reopened.Clear();
		}

		[Fact]
		public void UnitsAreAddedAndAnArticleWithAPackInPiecesSaves()
		{
			IUnitFormDomain units = DomainsManager.GetInstance().UnitFormDomain;
			// Each array follows the domain's edit columns: short name, then full name.
			units.Add(new object[] { "кг", "килограмм" });
			units.Add(new object[] { "шт", "штука" });
			units.Save();
			int pieces = IdOf(units, "шт");
			Assert.True(pieces > 0);
			Assert.True(IdOf(units, "кг") > 0);
			// Same as "шт" apart from case and spaces, with no full name, so the test expects Save
			// to refuse it.
			units.Add(new object[] { " ШТ ", null });
			Assert.Throws<ServerPolicyException>(() => units.Save());
			units.Clear();

			IUpdateNomenclatureFormDomain domain = DomainsManager.GetInstance().UpdateNomenclatureFormDomain;
			int artId = domain.INomenclatureDomain.IAddDomain.GetNewArtId();
			// Taken before any pack or barcode is added for the new article.
			domain.INomenclatureDomain.BackUpExBarcTable();
			PackEditInfo pack = new PackEditInfo();
			// The pack key is taken before the pack is added and points at an article id that is
			// not saved yet, and one Save writes both.
			pack.PackId = domain.IUpdatePackFormDomain.IPackDomain.IAdd.GetLatestPrimaryKey();
			pack.ArtId = artId;
			pack.PrcLevelId = PrcLevelId;
			pack.PackName = "шт";
			pack.UnitId = pieces;
			pack.PackPrice = 4500m;
			domain.IUpdatePackFormDomain.IPackDomain.IAdd.AddPack(pack);
			ArtInfo art = new ArtInfo();
			art.ArtId = artId;
			art.ArtCode = 701;
			art.ArtName = "Хлеб";
			art.GrpId = GroupId;
			art.TaxGrpId = 9101;
			domain.INomenclatureDomain.IAddDomain.AddArt(art);
			domain.Save();
			domain.Clear();
			// The pack kept the unit id found through IdOf.
			Assert.Equal(pieces, Convert.ToInt32(fixture.Scalar("SELECT UNITID FROM PACK WHERE ARTID = " + artId)));

			// A unit a pack uses stays.
			IUnitFormDomain again = DomainsManager.GetInstance().UnitFormDomain;
			// The pack just saved uses this unit, so the test expects the delete refused at Save.
			again.Delete(pieces);
			Assert.Throws<ServerPolicyException>(() => again.Save());
			again.Clear();
		}

		[Fact]
		public void AProfileWithoutTheFirmsRightRefusesItsUserTheFirms()
		{
			ISaUserProfileFormDomain profiles = DomainsManager.GetInstance().SaUserProfileFormDomain;
			int profileId = profiles.Add(new object[] { "Кассиры" });
			System.Collections.Generic.Dictionary<int, int> rights = new System.Collections.Generic.Dictionary<int, int>();
			// Rights map permission object ids to flag masks. View plus Create grants those two
			// and not Modify, and 0 for the firms grants nothing.
			rights[(int)PermissionObject.UnitForm] = (int)(Permission.View | Permission.Create);
			rights[(int)PermissionObject.FirmForm] = 0;
			profiles.SetRights(profileId, rights);
			profiles.Save();
			profiles.Clear();
			Assert.Equal((int)(Permission.View | Permission.Create), DomainsManager.GetInstance().SaUserProfileFormDomain.GetRights(profileId)[(int)PermissionObject.UnitForm]);

			ISaUserFormDomain users = DomainsManager.GetInstance().SaUserFormDomain;
			// A user row holds name, password and profile id.
			users.Add(new object[] { "Иванова", "1234", profileId });
			users.Save();
			// No two users share a password: the password alone logs in.
			users.Add(new object[] { "Петрова", "1234", profileId });
			// The same password for a second user is refused at Save.
			Assert.Throws<ServerPolicyException>(() => users.Save());
			users.Clear();

			try
			{
				// Login takes only the password and switches the user for every domain the manager
				// hands out afterwards.
				Assert.True(DomainsManager.GetInstance().Login("1234"));
				ICurrentSAUserDomain current = DomainsManager.GetInstance().CurrentSAUserDomain;
				Assert.Equal("Иванова", current.GetUserName());
				Assert.True(DomainsManager.GetInstance().UnitFormDomain.IPermissions.MayCreate);
				Assert.False(DomainsManager.GetInstance().UnitFormDomain.IPermissions.MayModify);
				IFirmFormDomain firms = DomainsManager.GetInstance().FirmFormDomain;
				Assert.False(firms.IFirmDomain.IPermissions.MayView);
				firms.Clear();
			}
			finally
			{
				// In finally, so the later tests keep admin's rights even when an assertion above
				// failed.
				Assert.True(DomainsManager.GetInstance().Login("admin"));
			}

			// The profile its user has stays.
			ISaUserProfileFormDomain again = DomainsManager.GetInstance().SaUserProfileFormDomain;
			again.Delete(profileId);
			Assert.Throws<ServerPolicyException>(() => again.Save());
			again.Clear();
		}

		[Fact]
		public void TaresPropertyGroupsAndStringsAreAddedModifiedAndDeleted()
		{
			// Tare rows hold name and weight, and the modified weight of 25 is then read from
			// TARE.
			AddModifyDelete(() => DomainsManager.GetInstance().TareFormDomain,
				new object[] { "Лоток", 15 }, new object[] { "Пакет", 2 }, new object[] { "Лоток большой", 25 });
			Assert.Equal(25, Convert.ToInt32(fixture.Scalar("SELECT TAREWEIGHT FROM TARE WHERE TARENAME = 'Лоток большой'")));
			AddModifyDelete(() => DomainsManager.GetInstance().PropertyGrpFormDomain,
				new object[] { "Молочные" }, new object[] { "Мясные" }, new object[] { "Молочные продукты" });
			AddModifyDelete(() => DomainsManager.GetInstance().StringsFormDomain,
				new object[] { "Состав", "молоко" }, new object[] { "Срок", "5 суток" }, new object[] { "Состав 2", "молоко, закваска" });
		}

		[Fact]
		public void DepartmentsPrintersAndPrinterGroupsOfASalesArea()
		{
			// Printer rows hold a name, an address and a port.
			AddModifyDelete(() => DomainsManager.GetInstance().PrnFormDomain,
				new object[] { "Кухня", "127.0.0.1", 7777 }, new object[] { "Бар", "127.0.0.1", 7778 }, new object[] { "Кухня 1", "127.0.0.1", 7779 });
			// The renamed printer is the one both printer groups point at, which later keeps it
			// from being deleted.
			int printerId = IdOf(DomainsManager.GetInstance().PrnFormDomain, "Кухня 1");
			AddModifyDelete(delegate
				{
					IDirectoryFormDomain groups = DomainsManager.GetInstance().PrnGrpFormDomain;
					// Set before the domain is handed to AddModifyDelete, so every add carries the
					// sales area, as the SAREAID check shows.
					groups.SareaId = SareaId;
					return groups;
				},
				new object[] { "Горячий цех", printerId }, new object[] { "Холодный цех", printerId }, new object[] { "Горячий цех 1", printerId });
			Assert.Equal(SareaId, Convert.ToInt32(fixture.Scalar("SELECT SAREAID FROM PRNGRP WHERE PRNGRPNAME = 'Горячий цех 1'")));
			// A printer its group uses stays.
			IPrnFormDomain printers = DomainsManager.GetInstance().PrnFormDomain;
			printers.Delete(printerId);
			Assert.Throws<ServerPolicyException>(() => printers.Save());
			printers.Clear();

			AddModifyDelete(delegate
				{
					IDirectoryFormDomain departments = DomainsManager.GetInstance().SDeptFormDomain;
					departments.SareaId = SareaId;
					return departments;
				},
				new object[] { "Бакалея" }, new object[] { "Молочный" }, new object[] { "Бакалея 1" });
			// Without a sales area the list is empty and nothing is added.
			ISDeptFormDomain none = DomainsManager.GetInstance().SDeptFormDomain;
			none.LoadNotDeletedData();
			Assert.Equal(0, none.Source.Rows.Count);
			Assert.Throws<ServerPolicyException>(() => none.Add(new object[] { "Овощи" }));
			none.Clear();
		}

		/// <summary>
		/// A price of 2.35 typed in the pack dialog is kept in kopecks (PACKPRC 235), as the article window
		/// and the nomenclature window read it into Money(decimal), and shows as 2.35 in both.
		/// </summary>
		[Fact]
		public void APackPriceTypedInRoublesIsKeptInKopecksAndShownAsTyped()
		{
			// One statement seeds a unit and a barcode mask, and RETURNING 1 gives ExecuteScalar a
			// row.
			fixture.Scalar("INSERT INTO UNIT (UNITID, UNITNAME) VALUES (9106, 'уп'); INSERT INTO BARC (BARCID, BARCNAME, BARCMASK) VALUES (9105, 'EAN-13', '') RETURNING 1");
			IUpdateNomenclatureFormDomain domain = DomainsManager.GetInstance().UpdateNomenclatureFormDomain;
			int artId = domain.INomenclatureDomain.IAddDomain.GetNewArtId();
			domain.INomenclatureDomain.BackUpExBarcTable();
			int packId = domain.IUpdatePackFormDomain.IPackDomain.IAdd.GetLatestPrimaryKey();
			IUpdateExBarcFormDomain barcodes = domain.IUpdatePackFormDomain.IUpdateExBarcFormDomain;
			ExBarcInfo exBarc = new ExBarcInfo();
			// The barcode is keyed to the pack id taken above before any pack exists, and it is
			// added to the same domain the dialog is given.
			exBarc.ExBarcId = barcodes.IExBarcDomain.IAdd.GetLatestPrimaryKey();
			exBarc.PackId = packId;
			exBarc.ExBarcBody = "4600000000235";
			barcodes.IExBarcDomain.IAdd.AddExBarc(exBarc);
			string shown = null;
			Exception error = null;
			Thread thread = new Thread(delegate()
			{
				try
				{
					using (Form owner = new Form())
					{
						// Built on the article domain's own pack domain, so what the dialog stores
						// is what GetPackPrice and Save see.
						UpdatePackForm form = new UpdatePackForm(owner, UserActionType.ADD, domain.IUpdatePackFormDomain, artId, packId, PrcLevelId);
						form.Show();
						Application.DoEvents();
						Field(form, "Наименование").Text = "уп";
						((ComboBox)Field(form, "Единица")).SelectedValue = 9106;
						((ComboBox)Field(form, "Маска штрихкода")).SelectedValue = 9105;
						// Typed in the thread's culture, so with ru-RU the decimal separator is a
						// comma.
						Field(form, "Цена").Text = 2.35m.ToString(Thread.CurrentThread.CurrentCulture);
						Application.DoEvents();
						// Nothing the dialog would refuse with a message box.
						Assert.True(((ComboBox)Field(form, "Единица")).SelectedIndex >= 0 && ((ComboBox)Field(form, "Маска штрихкода")).SelectedIndex >= 0);
						((Button)AllControls(form).Find(delegate(Control c) { return c is Button && c.Text == "OK"; })).PerformClick();
						Assert.Equal(DialogResult.OK, form.DialogResult);
						form.Dispose();
						// A second dialog in edit mode for the same pack only reads back the
						// stored price.
						UpdatePackForm again = new UpdatePackForm(owner, UserActionType.EDIT, domain.IUpdatePackFormDomain, artId, packId, PrcLevelId);
						shown = Field(again, "Цена").Text;
						again.Dispose();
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
			// The shown text parsed in the same culture times 100 must give 235: 2.35 × 100 = 235.
			Assert.Equal(235m, decimal.Parse(shown, thread.CurrentCulture) * 100);
			// The article window's pack list: new Money(GetPackPrice(...)).
			Assert.Equal(2.35m.ToString("F2"), new QuaneRen.Globals.Units.Money(domain.INomenclatureDomain.GetPackPrice(packId, PrcLevelId)).ToString());
			ArtInfo art = new ArtInfo();
			art.ArtId = artId;
			art.ArtCode = 702;
			art.ArtName = "Спички";
			art.GrpId = GroupId;
			art.TaxGrpId = 9101;
			domain.INomenclatureDomain.IAddDomain.AddArt(art);
			domain.Save();
			domain.Clear();
			// Save writes the kopeck figure, 235, not 2.35.
			Assert.Equal(235m, Convert.ToDecimal(fixture.Scalar("SELECT PACKPRICE FROM PACKPRC WHERE PACKID = " + packId)));

			// The nomenclature window's pack list: new Money((decimal)row["PACKPRICE"]).
			INomenclatureFormDomain window = DomainsManager.GetInstance().NomenclatureFormDomain;
			window.IPackDomain.IShowDomain.LoadData(artId, PrcLevelId);
			Assert.Equal(2.35m.ToString("F2"), new QuaneRen.Globals.Units.Money((decimal)window.IPackDomain.IShowDomain.Source.Rows[0]["PACKPRICE"]).ToString());
			window.Clear();
		}

		/// <summary>The field the dialog shows after its label.</summary>
		private static Control Field(Form form, string label)
		{
			// Stops one short of the end so that i + 1 is always a valid index, and relies on each
			// field following its label in Controls. A missing label throws with the label as the
			// message.
			for (int i = 0; i < form.Controls.Count - 1; i++)
			{
				if (form.Controls[i] is Label && form.Controls[i].Text == label)
					return form.Controls[i + 1];
			}
			throw new InvalidOperationException(label);
		}

		/// <summary>
		/// Under Mono an empty read-only DataGrid took focus changes for an edit of a row that isn't there, and one
		/// without a list failed on Leave (and a Tab in either ended the program): the empty price level, barcode mask,
		/// client, article and pack lists and this screen's are entered, tabbed in and left without an error.
		/// </summary>
		[Fact]
		public void EmptyListsTakeTheFocusAndGiveItBack()
		{
			// Loads the profile settings, which the windows' constructors read.
			SAManagerProfile.GetInstance().LoadSettings();
			string log = "";
			Thread thread = new Thread(delegate()
			{
				DomainsManager manager = DomainsManager.GetInstance();
				foreach (Form form in new Form[] { new PrcLevelForm(manager.PrcLevelFormDomain), new BarcForm(manager.BarcFormDomain),
					new ClntForm(manager.ClntFormDomain, null), new StringsForm(manager.StringsFormDomain),
					new NomenclatureForm(manager.NomenclatureFormDomain, SareaId) })
				{
					try
					{
						form.Show();
						// The loading thread binds the grid and then, in a second Invoke, sets the buttons' texts: both are awaited.
						Predicate<Control> bound = delegate(Control c) { return c is DataGrid && ((DataGrid)c).DataSource != null; };
						Predicate<Control> showDeleted = delegate(Control c) { return c is Button && c.Text == "Показать удаленные"; };
						// Only directory windows and the price level window are waited on for the
						// show-deleted button, while every window waits for a bound grid.
						bool directory = form is DirectoryForm || form is PrcLevelForm;
						// Waits at most 250 steps of 20 ms, about 5 seconds, per window.
						for (int i = 0; i < 250 && (!AllControls(form).Exists(bound) || directory && !AllControls(form).Exists(showDeleted)); i++)
						{
							Application.DoEvents();
							Thread.Sleep(20);
						}
						// The first visible button is where focus goes after each grid. Without
						// one, Focus on null throws and the error is logged for the window.
						Control button = AllControls(form).Find(delegate(Control c) { return c is Button && c.Visible; });
						// The show-deleted button of a directory window and of the price levels reads its text.
						if (directory && !AllControls(form).Exists(showDeleted))
							log += form.Name + ": no «Показать удаленные»\n";
						foreach (Control grid in AllControls(form).FindAll(delegate(Control c) { return c is DataGrid; }))
						{
							grid.Focus();
							Application.DoEvents();
							// Tab, as the message loop hands a key to the focused control.
							Message tab = Message.Create(grid.Handle, 0x0100, (IntPtr)(int)Keys.Tab, IntPtr.Zero);
							grid.PreProcessControlMessage(ref tab);
							Application.DoEvents();
							button.Focus();
							Application.DoEvents();
						}
					}
					catch (Exception ex)
					{
						// Errors are collected per window instead of ending the loop, so every
						// window is tried and all failures show in one message.
						log += form.Name + ": " + ex + "\n";
					}
					form.Close();
				}
			});
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			Assert.True(thread.Join(60000));
			Assert.Equal("", log);
		}

		/// <summary>
		/// Depth first: each control is followed by all of its descendants before its next sibling.
		/// </summary>
		private static System.Collections.Generic.List<Control> AllControls(Control parent)
		{
			System.Collections.Generic.List<Control> all = new System.Collections.Generic.List<Control>();
			foreach (Control control in parent.Controls)
			{
				all.Add(control);
				all.AddRange(AllControls(control));
			}
			return all;
		}

		/// <summary>
		/// Dialogs open where they can be used: the discount editor (taller than its list window) stays on the screen,
		/// the currency dialog shows its rate row above the buttons.
		/// </summary>
		[Fact]
		public void TheDiscountEditorAndTheCurrencyDialogAreShownWhole()
		{
			SAManagerProfile.GetInstance().LoadSettings();
			Exception error = null;
			Thread thread = new Thread(delegate()
			{
				try
				{
					using (Form owner = new QuaneRen.MP2003.SAManager.GUI.ChildForms.DiscManagement.DiscView())
					{
						// The owner sits in the top-left corner and is smaller than the editor, so
						// an editor centred on it would start above the screen.
						owner.StartPosition = FormStartPosition.Manual;
						owner.Location = new System.Drawing.Point(0, 0);
						owner.Size = new System.Drawing.Size(500, 300);
						owner.Show();
						Application.DoEvents();
						using (Form editor = new QuaneRen.MP2003.SAManager.GUI.ChildForms.DiscountEditor.AddModifyDiscount(owner, "Скидка", false))
						{
							editor.Show();
							Application.DoEvents();
							Assert.True(editor.Top >= Screen.FromControl(editor).WorkingArea.Top, "editor at y = " + editor.Top);
						}
						using (Form currency = new QuaneRen.MP2003.SAManager.GUI.ChildForms.CurrencyManagement.AddModifyCurrencyParametersForm(owner, "Валюта", true))
						{
							currency.Show();
							Application.DoEvents();
							Control rate = currency.Controls.Find("tbRate", true)[0];
							// The rate box must end within its container's client area, as the
							// message reports.
							Assert.True(rate.Bottom <= rate.Parent.ClientSize.Height, "rate row at " + rate.Bottom + " of " + rate.Parent.ClientSize.Height);
						}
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

		/// <summary>
		/// Each screen's add dialog refuses an empty name with the screen's own message (its dialog stays open)
		/// and adds nothing.
		/// </summary>
		[Fact]
		public void EachScreenRefusesAnEmptyName()
		{
			SAManagerProfile.GetInstance().LoadSettings();
			string log = "";
			Thread thread = new Thread(delegate()
			{
				DomainsManager manager = DomainsManager.GetInstance();
				object[][] screens =
				{
					new object[] { new UnitForm(manager.UnitFormDomain), 1256 /* UpdateUnitForm.UnitNameFieldIsEmptyMessageText */ },
					new object[] { new TareForm(manager.TareFormDomain), 6002 /* UpdateTareForm.TareNameFieldIsEmptyMessageText */ },
					new object[] { new SDeptForm(manager.SDeptFormDomain, SareaId), 552 /* UpdateSDeptForm.VerificationMessageText1 */ },
					new object[] { new PrnForm(manager.PrnFormDomain), 6303 /* UpdatePrnForm.PrnNameFieldIsEmptyMessageText */ },
					new object[] { new PrnGrpForm(manager.PrnGrpFormDomain, SareaId), 6403 /* UpdatePrnGrpForm.PrnGrpNameWasNotEnteredMessageText */ },
					new object[] { new PropertyGrpForm(manager.PropertyGrpFormDomain), 4803 /* UpdatePropertyGrpForm.PropertyGrpFieldIsEmptyMessageText */ },
					new object[] { new StringsForm(manager.StringsFormDomain), 4603 /* UpdateStringsForm.StringNameFieldIsEmptyMessageText */ },
					new object[] { new SaUserForm(manager.SaUserFormDomain), 1654 /* UpdateSaUserForm.SaUserNameFieldIsEmptyMessageText */ },
					new object[] { new SaUserProfileForm(manager.SaUserProfileFormDomain), 1353 /* UpdateSaUserProfileForm.SaUserProfileNameFieldIsEmptyMessageText */ }
				};
				foreach (object[] screen in screens)
				{
					Form form = (Form)screen[0];
					// The expected text comes from the resource table by id, in the culture the
					// fixture set.
					string expected = UIResourceManager.GetString(Convert.ToInt32(screen[1]));
					string shown = null;
					bool okPressed = false;
					System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
					timer.Interval = 100;
					// Each tick closes a visible message box and keeps its text, clicks OK once in
					// the edit dialog, and once a text has been seen cancels the dialog.
					timer.Tick += delegate
					{
						foreach (Form open in new System.Collections.Generic.List<Form>(Application.OpenForms.Cast<Form>()))
						{
							if (!open.Visible)
								continue;
							if (open.GetType().Name.Contains("MessageBox"))
							{
								// msgbox_text is read from the message box form when it has such a
								// field, and otherwise the form's Text is used.
								System.Reflection.FieldInfo field = open.GetType().GetField("msgbox_text",
									System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
								shown = field == null ? open.Text : (string)field.GetValue(open);
								open.Close();
							}
							else if (open is UpdateDirectoryForm && !okPressed)
							{
								okPressed = true;
								// Clicked after this tick: the message box the click opens runs its own loop.
								Button ok = (Button)open.AcceptButton;
								open.BeginInvoke(new MethodInvoker(ok.PerformClick));
							}
							else if (open is UpdateDirectoryForm && shown != null)
							{
								((Button)open.CancelButton).PerformClick();
							}
						}
					};
					try
					{
						form.Show();
						// About 200 ms of pumping lets the window finish loading before its add
						// button is looked for.
						for (int i = 0; i < 20; i++)
						{
							Application.DoEvents();
							Thread.Sleep(10);
						}
						timer.Start();
						Button add = (Button)AllControls(form).Find(delegate(Control c) { return c is Button && c.Visible && c.Enabled && c.Text == "Добавить"; });
						// Returns only after the modal edit dialog closes, and the timer ticks run
						// inside that dialog's loop.
						add.PerformClick();
						if (shown != expected)
							log += form.Name + ": " + shown + " instead of " + expected + "\n";
					}
					catch (Exception ex)
					{
						log += form.Name + ": " + ex + "\n";
					}
					timer.Dispose();
					form.Close();
				}
			});
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			Assert.True(thread.Join(60000));
			Assert.Equal("", log);
			// No unit with an empty or blank name reached the table through any of the refused
			// dialogs.
			Assert.Equal(0L, Convert.ToInt64(fixture.Scalar("SELECT COUNT(*) FROM UNIT WHERE COALESCE(TRIM(UNITNAME), '') = ''")));
		}

		/// <summary>
		/// From the program's start: a user whose profile has the units but not the firms logs in at
		/// ParentForm's password dialog; the firms item is not offered, the units item opens the units window.
		/// </summary>
		[Fact]
		public void TheProgramLogsARestrictedUserInWithItsProfilesMenu()
		{
			ISaUserProfileFormDomain profiles = DomainsManager.GetInstance().SaUserProfileFormDomain;
			// Grants the units View, Create and Modify, and has no entry at all for the firms.
			int profileId = profiles.Add(new object[] { "Товароведы" });
			System.Collections.Generic.Dictionary<int, int> rights = new System.Collections.Generic.Dictionary<int, int>();
			rights[(int)PermissionObject.UnitForm] = (int)(Permission.View | Permission.Create | Permission.Modify);
			profiles.SetRights(profileId, rights);
			profiles.Save();
			profiles.Clear();
			ISaUserFormDomain users = DomainsManager.GetInstance().SaUserFormDomain;
			users.Add(new object[] { "Сидорова", "4321", profileId });
			users.Save();
			users.Clear();

			// ParentForm reads its settings beside the program (here the test host) under the domain's name.
			string fixtureSettings = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SAManager.Tests.wtsl.settings.xml");
			// Base directory, plus the app domain's friendly name, plus ".xml" is the file the
			// program reads.
			string programSettings = AppDomain.CurrentDomain.BaseDirectory + AppDomain.CurrentDomain.FriendlyName + ".xml";
			File.Copy(fixtureSettings, programSettings, true);
			string log = "";
			bool firmsOffered = true, unitsOpened = false;
			Thread thread = new Thread(delegate()
			{
				System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
				timer.Interval = 100;
				timer.Tick += delegate
				{
					foreach (Form open in new System.Collections.Generic.List<Form>(Application.OpenForms.Cast<Form>()))
					{
						// The password dialog is recognised by its passwordTextBox. The password
						// is typed and OK is clicked after the tick returns.
						Control[] password = open.Visible ? open.Controls.Find("passwordTextBox", true) : new Control[0];
						if (password.Length != 0)
						{
							password[0].Text = "4321";
							open.BeginInvoke(new MethodInvoker(((Button)open.AcceptButton).PerformClick));
						}
					}
				};
				timer.Start();
				try
				{
					using (ParentForm parent = new ParentForm())
					{
						// Stopped once the constructor has returned, which is after the login it
						// answered.
						timer.Stop();
						parent.Show();
						Application.DoEvents();
						System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
						// The menu items are private fields of ParentForm, read through
						// reflection.
						firmsOffered = ((MenuItem)typeof(ParentForm).GetField("firmMenuItem", flags).GetValue(parent)).Visible;
						MenuItem units = (MenuItem)typeof(ParentForm).GetField("unitMenuItem", flags).GetValue(parent);
						Assert.True(units.Visible);
						units.PerformClick();
						Application.DoEvents();
						foreach (Form child in parent.MdiChildren)
							unitsOpened |= child is UnitForm;
						parent.Close();
					}
				}
				catch (Exception ex)
				{
					log = ex.ToString();
				}
				timer.Dispose();
			});
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			bool ended = thread.Join(90000);
			// Closing the program's window disconnected the domain.
			FileSettings.Init(fixtureSettings);
			File.Delete(programSettings);
			DomainsManager.GetInstance().Connect();
			Assert.True(DomainsManager.GetInstance().Login("admin"));
			Assert.True(ended);
			Assert.Equal("", log);
			Assert.False(firmsOffered);
			Assert.True(unitsOpened);
		}

		/// <summary>
		/// «Шаблоны штрихкодов» and «Числа» open as the menu opens them (windows of the main window, their
		/// lists loaded in the background) without «Ошибка приложения»; a new article's first pack shows in its grid and
		/// takes a click, and a second pack a move to its row; «Отчеты» starts the report program the build makes.
		/// </summary>
		[Fact]
		public void TheBarcodeAndNumberScreensOpenAndANewArticlesPackShows()
		{
			SAManagerProfile.GetInstance().LoadSettings();
			System.Collections.Generic.List<string> errors = new System.Collections.Generic.List<string>();
			// Collects exceptions that reach the WinForms message loop's ThreadException event
			// while the windows run.
			ThreadExceptionEventHandler handler = delegate(object sender, ThreadExceptionEventArgs e) { errors.Add(e.Exception.ToString()); };
			int packRows = -1, secondPackRow = -1;
			Exception error = null;
			Thread thread = new Thread(delegate()
			{
				try
				{
					DomainsManager manager = DomainsManager.GetInstance();
					using (Form parent = new Form())
					{
						parent.IsMdiContainer = true;
						parent.Show();
						foreach (Form form in new Form[] { new BarcForm(manager.BarcFormDomain), new NumbersForm(manager.NumbersFormDomain) })
						{
							// Opened as children of an MDI container, and each is given 2 seconds
							// to load its list in the background before it closes.
							form.MdiParent = parent;
							form.Show();
							Pump(2000);
							form.Close();
						}

						IUpdateNomenclatureFormDomain domain = manager.UpdateNomenclatureFormDomain;
						UpdateNomenclatureForm art = new UpdateNomenclatureForm(parent, UserActionType.Add, domain, -1, GroupId, PrcLevelId);
						art.Show();
						Pump(1000);
						// The packs' tab, with its add button; then what the pack dialog's OK does.
						((TabControl)AllControls(art).Find(delegate(Control c) { return c.Name == "artTabControl"; })).SelectedIndex = 1;
						Pump(300);
						PackEditInfo pack = new PackEditInfo();
						pack.PackId = domain.IUpdatePackFormDomain.IPackDomain.IAdd.GetLatestPrimaryKey();
						pack.PackName = "шт";
						pack.IsDefault = true;
						// Adds the pack straight to the domain, as the pack dialog's OK would, and
						// pumps so the grid can pick it up.
						domain.IUpdatePackFormDomain.IPackDomain.IAdd.AddPack(pack);
						Pump(500);
						DataGrid grid = (DataGrid)AllControls(art).Find(delegate(Control c) { return c.Name == "packDataGrid"; });
						// DataGrid's private rows array, whose length must be 1 with one pack
						// added.
						packRows = ((Array)typeof(DataGrid).GetField("rows", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(grid)).Length;
						grid.Focus();
						grid.CurrentCell = new DataGridCell(0, 0);
						Pump(300);
						// A second pack is chosen by a move to its row.
						pack.PackId = domain.IUpdatePackFormDomain.IPackDomain.IAdd.GetLatestPrimaryKey();
						pack.PackName = "уп";
						pack.IsDefault = false;
						domain.IUpdatePackFormDomain.IPackDomain.IAdd.AddPack(pack);
						Pump(500);
						grid.CurrentCell = new DataGridCell(1, 0);
						// CurrentRowIndex 1 confirms the move to the second row took effect.
						secondPackRow = grid.CurrentRowIndex;
						art.Hide();
						art.Dispose();
					}
				}
				catch (Exception ex)
				{
					error = ex;
				}
			});
			Application.ThreadException += handler;
			try
			{
				thread.SetApartmentState(ApartmentState.STA);
				thread.Start();
				Assert.True(thread.Join(60000));
			}
			finally
			{
				Application.ThreadException -= handler;
			}
			Assert.Null(error);
			Assert.Empty(errors);
			Assert.Equal(1, packRows);
			Assert.Equal(1, secondPackRow);
			// «Отчеты» starts ReportModulePath, by default this file of the program's folder: the one the build puts in bin/.
			string report = Path.GetFileName((string)typeof(SAManagerProfile).Assembly.GetType("QuaneRen.MP2003.SAManager.GUI.Consts")
				.GetProperty("DefaultReportModulePath").GetValue(null, null));
			Assert.True(File.Exists(Path.Combine(SAManagerFixture.Script(""), "..", "..", "..", "bin", report)) ||
				File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "bin", report)), report);
		}

		/// <summary>
		/// Pumps messages in 20 ms steps until the time is up, so posted work and timers run on
		/// this thread.
		/// </summary>
		private static void Pump(int milliseconds)
		{
			DateTime until = DateTime.Now.AddMilliseconds(milliseconds);
			while (DateTime.Now < until)
			{
				Application.DoEvents();
				Thread.Sleep(20);
			}
		}

		[Fact]
		public void DirectoryWindowsAreBuilt()
		{
			SAManagerProfile.GetInstance().LoadSettings();
			Exception error = null;
			Thread thread = new Thread(delegate()
			{
				try
				{
					DomainsManager manager = DomainsManager.GetInstance();
					Form[] forms =
					{
						new UnitForm(manager.UnitFormDomain), new TareForm(manager.TareFormDomain),
						new SDeptForm(manager.SDeptFormDomain, SareaId), new PrnForm(manager.PrnFormDomain),
						new PrnGrpForm(manager.PrnGrpFormDomain, null), new PropertyGrpForm(manager.PropertyGrpFormDomain),
						new StringsForm(manager.StringsFormDomain), new SaUserForm(manager.SaUserFormDomain),
						new SaUserProfileForm(manager.SaUserProfileFormDomain)
					};
					foreach (Form form in forms)
					{
						// Each window must have a caption set by the time its constructor returns.
						Assert.False(string.IsNullOrEmpty(form.Text));
						form.Dispose();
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
	}
}
