/*
 * Runs the hot key, binary data, questionnaire, barcode and template tests against a database of
 * their own. WtSa4Fixture builds that database from the schema and seed scripts, points a fresh
 * settings file at it, and connects and logs in the DomainsManager singleton once for the
 * collection; it drops the database on dispose. The domain tests make the same calls the forms
 * make and expect ServerPolicyException where the server refuses a Save. The GUI tests build or
 * drive real forms on an STA thread. A WinForms timer on that thread answers modal dialogs, and
 * failures come back through a captured exception or log string.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using QuaneRen.Globals.PrintService.Templates;
using QuaneRen.Globals.PrintService.Templates.Cheque;
using QuaneRen.MP2003.SAManager.GUI.ChildForms;
using QuaneRen.MP2003.SAManager.GUI.ChildForms.AccountTypeManagement;
using QuaneRen.MP2003.SAManager.GUI.ChildForms.ClientFormManagement.Views;
using QuaneRen.MP2003.SAManager.Domain.Gates;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.SAManager.Domain;
using QuaneRen.MP2003.SAManager.GUI;
using Xunit;

namespace SAManager.Tests
{
	/// <summary>A database of its own (wt_sa4_*) for the hot key and binary data screens' domains.</summary>
	public class WtSa4Fixture : IDisposable
	{
		/// <summary>
		/// Eight hex digits of a new GUID make the name unique for each run, for example
		/// wt_sa4_3f9a01bc.
		/// </summary>
		public readonly string DbName = "wt_sa4_" + Guid.NewGuid().ToString("N").Substring(0, 8);

		public WtSa4Fixture()
		{
			SAManagerFixture.CreateDatabase(DbName, File.ReadAllText(SAManagerFixture.Script("SAManager/CreateShema.sql")) +
				File.ReadAllText(SAManagerFixture.Script("CommonScript/SAManagerData.sql")));
			// The file is deleted before Init so that no parameter from an earlier run is carried
			// over.
			string settingsPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SAManager.Tests.wtsa4.settings.xml");
			File.Delete(settingsPath);
			FileSettings.Init(settingsPath);
			FileSettings.SetParameter(DBConst.dbType, "PostgreDB");
			FileSettings.SetParameter(DBConst.srvLocation, SAManagerFixture.Server);
			FileSettings.SetParameter(DBConst.dbName, DbName);
			FileSettings.SetParameter(DBConst.login, SAManagerFixture.Login);
			FileSettings.SetParameter(DBConst.psw, SAManagerFixture.Password, true);
			// Both the thread culture and the UI resources are set to ru-RU. The GUI tests search
			// for Russian captions such as «Шаблон», so they depend on this.
			CultureInfo culture = new CultureInfo("ru-RU");
			Thread.CurrentThread.CurrentCulture = culture;
			UIResourceManager.SetCultureInfo(culture);
			// Connect, then Login, then SyncKeys, in that order. All tests share this singleton,
			// so a failed login fails the whole collection's fixture.
			DomainsManager.GetInstance().Connect();
			Assert.True(DomainsManager.GetInstance().Login("admin"));
			DomainsManager.GetInstance().SyncKeys();
		}

		public void Execute(string sql)
		{
			SAManagerFixture.Execute(DbName, sql);
		}

		public void Dispose()
		{
			// Errors from Disconnect are swallowed so that the database is still dropped.
			try { DomainsManager.GetInstance().Disconnect(); } catch { }
			SAManagerFixture.DropDatabase(DbName);
		}
	}

	/// <summary>
	/// Binds WtSa4Fixture to every class marked [Collection("SAManagerWtSa4")], so it is created
	/// once and shared by those classes.
	/// </summary>
	[CollectionDefinition("SAManagerWtSa4")]
	public class WtSa4Collection : ICollectionFixture<WtSa4Fixture>
	{
	}

	/// <summary>Hot keys and binary data through the domains as their screens call them.</summary>
	[Collection("SAManagerWtSa4")]
	public class HotKeyAndBinaryDataTests
	{
		private readonly WtSa4Fixture fixture;

		public HotKeyAndBinaryDataTests(WtSa4Fixture fixture)
		{
			this.fixture = fixture;
		}

		[Fact]
		public void HotKeyOfAnArticlesPackIsAddedOnceInItsSetAndKeepsTheSetFromDeletion()
		{
			// The article and its default pack are written straight to the tables; the barcode
			// test further down also uses pack 9011.
			fixture.Execute("INSERT INTO ART (ARTID, ARTCODE, ARTNAME) VALUES (901, 4711, 'Молоко'); " +
				"INSERT INTO PACK (PACKID, ARTID, PACKNAME, ISDEFAULT) VALUES (9011, 901, 'Пакет 1 л', 1)");
			IArtHotKeySetFormDomain sets = DomainsManager.GetInstance().ArtHotKeySetFormDomain;
			IUpdateArtHotKeySetFormDomain updateSet = sets.IUpdateArtHotKeySetFormDomain;
			updateSet.IArtHotKeySetDomain.IAdd.Add("Молочные");
			updateSet.Save();
			// The set is looked up with spaces and lower case, which the lookup ignores.
			int setId = updateSet.IArtHotKeySetDomain.GetArtHotKeySetInfo(" молочные ").ArtHotKeySetId;

			// UpdateArtHotKeyForm: the article by its code, its packs, then the key.
			IUpdateArtHotKeyFormDomain update = DomainsManager.GetInstance().ArtHotKeyFormDomain.IUpdateArtHotKeyFormDomain;
			update.IArtDomain.IShow.LoadNotDeletedRecordByCode(4711);
			Assert.Equal(901, update.IArtDomain.IShow.Source.ArtId);
			update.IPackDomain.IShowDomain.LoadRecord(901);
			Assert.Equal(1, update.IPackDomain.IShowDomain.Source.Rows.Count);
			update.IArtHotKeyDomain.IAddDomain.Add(setId, 9011, "F1");
			update.Save();

			// The same key again in the set is refused and nothing is written.
			update.IArtHotKeyDomain.IAddDomain.Add(setId, 9011, "f1");
			Assert.Throws<ServerPolicyException>(() => update.Save());

			IArtHotKeyFormDomain keys = DomainsManager.GetInstance().ArtHotKeyFormDomain;
			keys.IArtHotKeyDomain.IShow.LoadNotDeletedData();
			// Only the first key was stored, so row 0 is that key, with the article and pack names
			// shown beside it.
			DataRow row = keys.IArtHotKeyDomain.IShow.Source.Rows[0];
			Assert.Equal(1, keys.IArtHotKeyDomain.IShow.Source.Rows.Count);
			Assert.Equal("Молоко", row[keys.IArtHotKeyDomain.IShow.ArtNameColumnName]);
			Assert.Equal("Пакет 1 л", row[keys.IArtHotKeyDomain.IShow.PackNameColumnName]);

			// One live key still uses the set, so deleting the set fails at Save.
			Assert.Equal(1, sets.IArtHotKeySet.GetNumberNotDeletedArtHotKeyRecords(setId));
			sets.IArtHotKeySet.IDelete.Delete(setId);
			Assert.Throws<ServerPolicyException>(() => sets.Save());
			// These domains belong to the shared singleton, so both are cleared after the refused
			// Save before any other test uses them.
			keys.Clear();
			sets.Clear();
		}

		[Fact]
		public void BinaryDataIsFoundByPartOfItsNameAndStaysWhileAPropertyUsesIt()
		{
			IBinaryDataFormDomain main = DomainsManager.GetInstance().BinaryDataFormDomain;
			IUpdateBinaryDataFormDomain update = main.IUpdateBinaryDataFormDomain;
			update.IBinaryDataDomain.IAddDomain.Add("Логотип 100%", new byte[] { 1, 2, 3 });
			update.Save();
			int id = update.IBinaryDataDomain.GetBinaryDataInfoByBinaryDataName("логотип 100%").BinaryDataId;

			// The last argument matches part of the name: "0%" matches inside "Логотип 100%" and
			// gives 1, while "X%" matches nothing. The boolean selects live records (false) or
			// deleted ones (true), as the later call after the deletion shows.
			Assert.Equal(1, main.IBinaryDataDomain.IShowDomain.LoadData(0, false, "0%"));
			Assert.Equal(0, main.IBinaryDataDomain.GetQuantityBinaryDataRecords(false, "X%"));
			Assert.Equal(new byte[] { 1, 2, 3 }, (byte[])main.IBinaryDataDomain.IShowDomain.Source.Rows[0]["BINARYDATAVALUE"]);

			// A live binary property that points at the data blocks its deletion. Once the
			// property is marked deleted, the same Delete goes through.
			fixture.Execute("INSERT INTO BINPROPERTY (PROPERTYGRPID, BINPROPERTYKEY, BINARYDATAID) VALUES (1, 1, " + id + ")");
			main.IBinaryDataDomain.IDeleteDomain.Delete(id);
			Assert.Throws<ServerPolicyException>(() => main.Save());
			fixture.Execute("UPDATE BINPROPERTY SET DELFLAG = 1");
			main.IBinaryDataDomain.IDeleteDomain.Delete(id);
			main.Save();
			Assert.Equal(1, main.IBinaryDataDomain.IShowDomain.LoadData(0, true, ""));
			main.Clear();
		}

		[Fact]
		public void ScreensAreBuilt()
		{
			SAManagerProfile.GetInstance().LoadSettings();
			Exception error = null;
			// Forms need an STA thread. An exception on this thread would not fail the test, so it
			// is stored in error and asserted after Join.
			Thread thread = new Thread(delegate()
			{
				try
				{
					DomainsManager manager = DomainsManager.GetInstance();
					Form owner = new Form();
					Form[] forms =
					{
						new ArtHotKeySetForm(manager.ArtHotKeySetFormDomain),
						new ArtHotKeyForm(manager.ArtHotKeyFormDomain),
						new BinaryDataForm(manager.BinaryDataFormDomain),
						new AccountTypeView(),
						new ClientFormView(),
						new UpdateArtHotKeySetForm(owner, manager.ArtHotKeySetFormDomain.IUpdateArtHotKeySetFormDomain, UserActionType.Add, -1),
						new UpdateArtHotKeyForm(owner, manager.ArtHotKeyFormDomain.IUpdateArtHotKeyFormDomain, UserActionType.Add, -1),
						new UpdateBinaryDataForm(owner, manager.BinaryDataFormDomain.IUpdateBinaryDataFormDomain, UserActionType.Add, -1),
						new AddModifyAccountTypeParametersForm(owner, "Тип счёта"),
						new TemplateEditor.TemplateEditorForm(new ChequeBodyTemplate(TemplateType.NonFiscalPos)),
						new QuaneRen.MP2003.SAManager.GUI.ChildForms.ChildForms.PrnSchemeForm(manager.PrnSchemeFormDomain),
						new QuaneRen.MP2003.SAManager.GUI.ChildForms.ChildForms.UpdatePrnSchemeForm(owner, manager.PrnSchemeFormDomain.IUpdatePrnSchemeFormDomain, UserActionType.Add, -1)
					};
					// The questionnaire dialog binds its fields to the questionnaire its presenter gives it once shown.
					AddModifyClientFormParametersForm clientFormDialog = new AddModifyClientFormParametersForm(owner);
					clientFormDialog.Show();
					// If the gate returns null for id -1, an empty questionnaire is bound instead.
					clientFormDialog.ClientForm = new ClientFormManagementGate().GetClientForm(-1) ?? new ClientForm();
					clientFormDialog.Sareas = new System.Collections.Generic.List<SareaInformation>();
					clientFormDialog.Hide();
					clientFormDialog.Dispose();
					foreach (Form form in forms)
					{
						// Each form must come out of its constructor with a caption. It is then
						// disposed on the thread that created it.
						Assert.False(string.IsNullOrEmpty(form.Text));
						form.Dispose();
					}
					owner.Dispose();
				}
				catch (Exception ex)
				{
					error = ex;
				}
			});
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			// The 60-second limit turns a hung dialog into a failed test instead of a blocked run.
			Assert.True(thread.Join(60000));
			Assert.Null(error);
		}

		[Fact]
		public void QuestionnaireIsSavedWithItsQuestionsAndSalesAreasAndItsNameStaysUnique()
		{
			fixture.Execute("INSERT INTO SAREA (SAREAID, SAREANAME) VALUES (971, 'Магазин 971')");
			ClientFormManagementGate gate = new ClientFormManagementGate();
			ClientForm form = new ClientForm();
			form.Name = "Опрос";
			form.UseSArea = true;
			form.ActiveTo = new DateTime(2030, 1, 31);
			// Items are added in list order, and the stored order numbers come back as 1 and 2.
			form.ClientFormItems.Add(form.GetNewItem());
			form.ClientFormItems[0].Item = "Возраст";
			form.ClientFormItems.Add(form.GetNewItem());
			form.ClientFormItems[1].Item = "Город";
			// The sales area is taken from the gate's own list by its id.
			form.Sareas.Add(gate.GetSareas().Find(a => a.SareaId == 971));
			gate.Add(form);

			ClientForm loaded = gate.GetClientForm(form.Id);
			Assert.Equal(new[] { 1, 2 }, loaded.ClientFormItems.ConvertAll(i => i.OrderNum).ToArray());
			Assert.Equal(971, loaded.Sareas[0].SareaId);
			Assert.Equal(new DateTime(2030, 1, 31), loaded.ActiveTo);

			// A question taken out is marked deleted; the client screen's forms of the day still see the form.
			loaded.ClientFormItems.RemoveAt(0);
			gate.Modify(loaded);
			Assert.Single(gate.GetClientForm(form.Id).ClientFormItems);
			// The form is still offered for sales area 971 at noon on its ActiveTo day.
			Assert.Single(new ClientFormGate().GetClientFormObjectsWithResults(0, 971, new DateTime(2030, 1, 31, 12, 0, 0)));

			ClientForm twin = new ClientForm();
			twin.Name = " опрос ";
			// " опрос " equals "Опрос" once the spaces and case are ignored, so Add is refused.
			Assert.Throws<ServerPolicyException>(() => gate.Add(twin));
		}

		[Fact]
		public void PackBarcodeIsAddedOnceAmongTheActiveOnes()
		{
			IUpdateExBarcFormDomain domain = DomainsManager.GetInstance().UpdateExBarcFormDomain;
			ExBarcInfo barcode = new ExBarcInfo();
			// The same ExBarcInfo object is reused later with a fresh id and the same body, which
			// makes the second Save a duplicate among the active barcodes.
			barcode.ExBarcId = domain.IExBarcDomain.IAdd.GetLatestPrimaryKey();
			barcode.PackId = 9011;
			barcode.ExBarcType = "CODE";
			barcode.ExBarcBody = "4600000000017";
			domain.IExBarcDomain.IAdd.AddExBarc(barcode);
			domain.Save();
			Assert.Equal(9011, domain.IExBarcDomain.GetExBarcInfo("4600000000017").PackId);

			barcode.ExBarcId = domain.IExBarcDomain.IAdd.GetLatestPrimaryKey();
			domain.IExBarcDomain.IAdd.AddExBarc(barcode);
			Assert.Throws<ServerPolicyException>(() => domain.Save());
			domain.Clear();
		}

		/// <summary>
		/// «Добавить» in the binary data window offers the type «Шаблон»; the item, edited in the
		/// template editor (OK) and accepted, is stored as a template the print server loads.
		/// </summary>
		[Fact]
		public void ANewTemplateItemIsEditedAndStoredAsATemplate()
		{
			SAManagerProfile.GetInstance().LoadSettings();
			string log = "";
			Thread thread = new Thread(delegate()
			{
				BinaryDataForm list = new BinaryDataForm(DomainsManager.GetInstance().BinaryDataFormDomain);
				int step = 0;
				System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
				timer.Interval = 100;
				// The tick handler plays the user through the modal dialogs. Step 0 fills in the
				// add dialog, picks «Шаблон», ticks the picture box and presses button3 to open
				// the template editor. Step 1 accepts the editor. Step 2 presses OK once the
				// editor has gone. The step is advanced before each click, so a later tick never
				// repeats a click.
				timer.Tick += delegate
				{
					bool editorOpen = false;
					foreach (Form open in Application.OpenForms)
						editorOpen |= open is TemplateEditor.TemplateEditorForm;
					// A copy of OpenForms is iterated, because the clicks open and close forms
					// around this loop.
					foreach (Form open in new System.Collections.Generic.List<Form>(System.Linq.Enumerable.Cast<Form>(Application.OpenForms)))
					{
						if (!open.Visible)
							continue;
						if (open is TemplateEditor.TemplateEditorForm && step == 1)
						{
							step = 2;
							// BeginInvoke posts the click, so this tick returns before the modal
							// loop that the click starts begins to run.
							open.BeginInvoke(new MethodInvoker(((Button)open.AcceptButton).PerformClick));
						}
						else if (open is UpdateBinaryDataForm && step == 0)
						{
							step = 1;
							ComboBox types = (ComboBox)open.Controls.Find("gbValueDataType", true)[0];
							int index = -1;
							for (int i = 0; i < types.Items.Count; i++)
								if (types.GetItemText(types.Items[i]) == "Шаблон")
									index = i;
							// When the type is missing, the dialog is cancelled and the log
							// records how many types were offered, which fails the final
							// assertion.
							if (index < 0)
							{
								log = "no «Шаблон» among the " + types.Items.Count + " types";
								open.BeginInvoke(new MethodInvoker(((Button)open.Controls.Find("cancelButton", true)[0]).PerformClick));
								continue;
							}
							open.Controls.Find("stringNameTextBox", true)[0].Text = "Проба";
							types.SelectedIndex = index;
							((CheckBox)open.Controls.Find("cbUsePicture", true)[0]).Checked = true;
							open.BeginInvoke(new MethodInvoker(((Button)open.Controls.Find("button3", true)[0]).PerformClick));
						}
						else if (open is UpdateBinaryDataForm && step == 2 && !editorOpen)
						{
							step = 3;
							open.BeginInvoke(new MethodInvoker(((Button)open.Controls.Find("okButton", true)[0]).PerformClick));
						}
					}
				};
				try
				{
					list.Show();
					Application.DoEvents();
					// The timer starts just before «Добавить» is pressed. That click blocks in the
					// modal dialog, and the ticks run inside its message loop.
					timer.Start();
					((Button)list.Controls.Find("addButton", true)[0]).PerformClick();
				}
				catch (Exception ex)
				{
					log = ex.ToString();
				}
				// This runs only after the add click has returned, which means every dialog has
				// closed.
				timer.Dispose();
				list.Close();
			});
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			Assert.True(thread.Join(60000));
			Assert.Equal("", log);

			BinaryDataInfo stored = DomainsManager.GetInstance().BinaryDataFormDomain.IUpdateBinaryDataFormDomain
				.IBinaryDataDomain.GetBinaryDataInfoByBinaryDataName("Проба");
			Assert.True(stored.RecordWasFound);
			ChequeBodyTemplate template = new ChequeBodyTemplate(TemplateType.Cheque);
			// The stored bytes are loaded back with LoadState and must hold a template with three
			// children.
			template.LoadState(new MemoryStream(stored.BinaryDataValue));
			Assert.Equal(3, template.Childs.Count);
		}

		/// <summary>
		/// The hot key sets' window, opened over two sets, moves to the second (as its click handler moves the
		/// grid) and «Изменить» opens that set. Under Mono the grid ignored every move once its table style had told the
		/// list, while the grid bound it, to allow no new rows. Needs an X display.
		/// </summary>
		[Fact]
		public void AListWindowOpenedOverTwoRowsMovesToTheSecondAndModifiesThatRow()
		{
			SAManagerProfile.GetInstance().LoadSettings();
			IUpdateArtHotKeySetFormDomain add = DomainsManager.GetInstance().ArtHotKeySetFormDomain.IUpdateArtHotKeySetFormDomain;
			foreach (string name in new[] { "Набор 1", "Набор 2" })
			{
				add.IArtHotKeySetDomain.IAdd.Add(name);
				add.Save();
			}
			// second receives the grid's text for the selected row and opened receives the name
			// shown by the edit dialog. If they are equal, «Изменить» opened the row the grid
			// moved to.
			string log = "", second = null, opened = null;
			int current = -1;
			Thread thread = new Thread(delegate()
			{
				ArtHotKeySetForm list = new ArtHotKeySetForm(DomainsManager.GetInstance().ArtHotKeySetFormDomain);
				System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
				timer.Interval = 100;
				timer.Tick += delegate
				{
					// The check on opened == null acts only on the first dialog, and only once its
					// name box has been filled.
					foreach (Form open in Application.OpenForms)
						if (open.Visible && open is UpdateArtHotKeySetForm && opened == null &&
							open.Controls.Find("artHotKeySetNameTextBox", true)[0].Text != "")
						{
							opened = open.Controls.Find("artHotKeySetNameTextBox", true)[0].Text;
							open.BeginInvoke(new MethodInvoker(((Button)open.Controls.Find("cancelButton", true)[0]).PerformClick));
						}
				};
				try
				{
					list.Show();
					DataGrid grid = (DataGrid)list.Controls.Find("artHotKeySetDataGrid", true)[0];
					// The window loads its list on a pool thread and binds it to the grid when it is in.
					for (int i = 0; i < 500 && (grid.DataSource == null || list.BindingContext[grid.DataSource].Count < 2); i++)
					{
						Application.DoEvents();
						Thread.Sleep(20);
					}
					Application.DoEvents();
					// The index is read back at once; it stays at 1 only if the grid accepted the
					// move.
					grid.CurrentRowIndex = 1;
					current = grid.CurrentRowIndex;
					// grid[1, 0] is row 1, column 0, the cell holding the second set's name.
					second = Convert.ToString(grid[1, 0]);
					timer.Start();
					((Button)list.Controls.Find("modifyButton", true)[0]).PerformClick();
				}
				catch (Exception ex)
				{
					log = ex.ToString();
				}
				timer.Dispose();
				list.Close();
			});
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			Assert.True(thread.Join(60000));
			Assert.Equal("", log);
			Assert.Equal(1, current);
			Assert.Equal(second, opened);
		}
	}
}
