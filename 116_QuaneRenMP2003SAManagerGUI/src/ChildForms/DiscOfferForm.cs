/*
 * Shows discount offers in a read-only grid and lets the user add, modify, delete and restore
 * them. Buttons and context-menu items are shown according to the permissions the domain reports.
 * Three domain objects come from the one passed in: the main one saves and clears, the discount
 * one deletes, restores and raises events, and the show one loads rows and exposes the bound
 * Source. Loading, deleting and restoring run on thread-pool threads behind a splash, while
 * anything touching controls goes back to the UI thread through Invoke. The shared flag
 * deletedRecordsAreShown picks which rows are loaded and which actions are enabled, and domain
 * events unbind and rebind the grid around each source update.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.Text.RegularExpressions;

using QuaneRen.Globals;
using QuaneRen.MP2003.SAManager.Domain;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
	/*----------------------------------------------------------------------------------------*\
	** Класс: DiscOfferForm
	\*----------------------------------------------------------------------------------------*/
	public class DiscOfferForm : Form
	{
		// GUI elements
		private GroupBox actionGroupBox;
		/// <summary>
		/// Each action exists twice, as a button and a context-menu item. ApplyRights sets both
		/// visible together and _UpdateMenuAndButtonsState enables both together, so a new action
		/// needs both kept in step.
		/// </summary>
		private Button restoreButton;
		private Button showHideDeletedButton;
		private Button modifyButton;
		private Button deleteButton;
		private Button addButton;
		private GroupBox infoGroupBox;
		private DataGrid discOfferDataGrid;
		/// <summary>
		/// Its Checked value is passed as the overdue filter on every load, and any change of it
		/// reloads the grid.
		/// </summary>
		private CheckBox showOverdueCheckBox;
		private ContextMenu contextMenu;
		private MenuItem addMenuItem;
		private MenuItem deleteMenuItem;
		private MenuItem modifyMenuItem;
		/// <summary>
		/// Separator between the edit items and the deleted-records items. ApplyRights shows it
		/// only when both groups keep at least one visible item.
		/// </summary>
		private MenuItem sDeptActionSeparatorMenuItem;
		private MenuItem showHideDeletedRecordsMenuItem;
		private MenuItem restoreMenuItem;
		//
		private Container components = null;

		// Domain objects
		private IDiscOfferFormDomain mainDomain;
		/// <summary>
		/// Taken from mainDomain in the constructor. Its events are subscribed there and removed
		/// again in DiscOfferForm_Closing.
		/// </summary>
		private IDiscOfferFormDiscOfferDomain discOfferDomain;
		/// <summary>
		/// Holds the bound Source and the column names. Every column mapping, the table-style
		/// lookup and the current-row lookup go through it.
		/// </summary>
		private IDiscOfferFormShowDiscOfferDomain showDiscOfferDomain;

		// general
		private bool deletedRecordsAreShown;

		/// <summary>
		/// Lets _GetCurrentDiscOfferId be marshalled with Control.Invoke, because MethodInvoker
		/// cannot return a value; Invoke hands the int back boxed as object.
		/// </summary>
		private delegate int Int32Delegate();

		private Regex offerTimePattern; // формат данных о времени скидки

		/// <summary>
		/// Each background operation shows it and hides it in its finally block, and progress
		/// messages from both domains are written into it.
		/// </summary>
		private Splash splash; // по умолчанию закрыт

		#region Конструкторы

		/*------------------------------------------------------------------------------------*\
		** Конструктор: DiscOfferForm
		\*------------------------------------------------------------------------------------*/
		public DiscOfferForm(IDiscOfferFormDomain mainDomain)
		{
			// инициализация
			InitializeComponent();

			// переменные состояния
			deletedRecordsAreShown = false;

			// вспомогательные диалоговые окна (по умолчанию закрыты)
			splash = new Splash(this);

			// домены
			this.mainDomain = mainDomain;
			// Progress text from the main domain is routed to the splash while a database
			// operation runs.
			mainDomain.NeedToUpdateDBOperationInformation += new InfoEventHandler(mainDomain_NeedToUpdateDBOperationInformation);

			discOfferDomain = mainDomain.IDiscOfferDomain;
			// The start and finish events bracket each source rebuild, so the grid is unbound
			// while the rows change.
			discOfferDomain.SourceUpdatingWasStarted += new MethodInvoker(discOfferDomain_SourceUpdatingWasStarted);
			discOfferDomain.SourceUpdatingWasFinished += new MethodInvoker(discOfferDomain_SourceUpdatingWasFinished);
			discOfferDomain.NeedToUpdateDBOperationInformation += new InfoEventHandler(discOfferDomain_NeedToUpdateDBOperationInformation);
			// Raised when the interface should refresh from the source; the handler moves the work
			// to the UI thread.
			discOfferDomain.InterfaceNeedToUpdateSource += new MethodInvoker(discOfferDomain_InterfaceNeedToUpdateSource);

			showDiscOfferDomain = discOfferDomain.IShow;

			// формат данных о времени скидки
			offerTimePattern = new Regex(@"^((\([0-9]{4}\,[0-9]{4}\)){1}(\;\([0-9]{4}\,[0-9]{4}\))*){1}$");

			// инициализация внешнего вида компонентов
			InitializeDataGridStile();
			// Rights are applied after the grid style is built and before Load. Items hidden for
			// missing rights are therefore never shown, and the data itself is first fetched in
			// DiscOfferForm_Load.
			ApplyRights();
		}

		#endregion

		#region Методы

		/*------------------------------------------------------------------------------------*\
		** Метод: Dispose
		\*------------------------------------------------------------------------------------*/
		protected override void Dispose(bool disposing)
		{
			// Only container-owned components are disposed here; the child controls are disposed
			// by base.Dispose.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/*------------------------------------------------------------------------------------*\
		** Метод: InitializeComponent
		\*------------------------------------------------------------------------------------*/
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DiscOfferForm));
			this.actionGroupBox = new System.Windows.Forms.GroupBox();
			this.restoreButton = new System.Windows.Forms.Button();
			this.showHideDeletedButton = new System.Windows.Forms.Button();
			this.modifyButton = new System.Windows.Forms.Button();
			this.deleteButton = new System.Windows.Forms.Button();
			this.addButton = new System.Windows.Forms.Button();
			this.infoGroupBox = new System.Windows.Forms.GroupBox();
			this.discOfferDataGrid = new System.Windows.Forms.DataGrid();
			this.contextMenu = new System.Windows.Forms.ContextMenu();
			this.addMenuItem = new System.Windows.Forms.MenuItem();
			this.deleteMenuItem = new System.Windows.Forms.MenuItem();
			this.modifyMenuItem = new System.Windows.Forms.MenuItem();
			this.sDeptActionSeparatorMenuItem = new System.Windows.Forms.MenuItem();
			this.showHideDeletedRecordsMenuItem = new System.Windows.Forms.MenuItem();
			this.restoreMenuItem = new System.Windows.Forms.MenuItem();
			this.showOverdueCheckBox = new System.Windows.Forms.CheckBox();
			this.actionGroupBox.SuspendLayout();
			this.infoGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.discOfferDataGrid)).BeginInit();
			this.SuspendLayout();
			// 
			// actionGroupBox
			// 
			this.actionGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.actionGroupBox.Controls.Add(this.restoreButton);
			this.actionGroupBox.Controls.Add(this.showHideDeletedButton);
			this.actionGroupBox.Controls.Add(this.modifyButton);
			this.actionGroupBox.Controls.Add(this.deleteButton);
			this.actionGroupBox.Controls.Add(this.addButton);
			this.actionGroupBox.Location = new System.Drawing.Point(4, 329);
			this.actionGroupBox.Name = "actionGroupBox";
			this.actionGroupBox.Size = new System.Drawing.Size(528, 56);
			this.actionGroupBox.TabIndex = 2;
			this.actionGroupBox.TabStop = false;
			this.actionGroupBox.Text = "Действия";
			// 
			// restoreButton
			// 
			this.restoreButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.restoreButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.restoreButton.Location = new System.Drawing.Point(412, 19);
			this.restoreButton.Name = "restoreButton";
			this.restoreButton.Size = new System.Drawing.Size(108, 23);
			this.restoreButton.TabIndex = 4;
			this.restoreButton.Text = "Восстановить";
			this.restoreButton.Click += new System.EventHandler(this.restoreButton_Click);
			// 
			// showHideDeletedButton
			// 
			this.showHideDeletedButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.showHideDeletedButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.showHideDeletedButton.Location = new System.Drawing.Point(278, 19);
			this.showHideDeletedButton.Name = "showHideDeletedButton";
			this.showHideDeletedButton.Size = new System.Drawing.Size(128, 23);
			this.showHideDeletedButton.TabIndex = 3;
			this.showHideDeletedButton.Text = "Показать удалённые";
			this.showHideDeletedButton.Click += new System.EventHandler(this.showHideDeletedButton_Click);
			// 
			// modifyButton
			// 
			this.modifyButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.modifyButton.Location = new System.Drawing.Point(172, 20);
			this.modifyButton.Name = "modifyButton";
			this.modifyButton.Size = new System.Drawing.Size(76, 23);
			this.modifyButton.TabIndex = 2;
			this.modifyButton.Text = "Изменить";
			this.modifyButton.Click += new System.EventHandler(this.modifyButton_Click);
			// 
			// deleteButton
			// 
			this.deleteButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.deleteButton.Location = new System.Drawing.Point(92, 20);
			this.deleteButton.Name = "deleteButton";
			this.deleteButton.Size = new System.Drawing.Size(76, 23);
			this.deleteButton.TabIndex = 1;
			this.deleteButton.Text = "Удалить";
			this.deleteButton.Click += new System.EventHandler(this.deleteButton_Click);
			// 
			// addButton
			// 
			this.addButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.addButton.Location = new System.Drawing.Point(13, 20);
			this.addButton.Name = "addButton";
			this.addButton.Size = new System.Drawing.Size(75, 23);
			this.addButton.TabIndex = 0;
			this.addButton.Text = "Добавить";
			this.addButton.Click += new System.EventHandler(this.addButton_Click);
			// 
			// infoGroupBox
			// 
			this.infoGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.infoGroupBox.Controls.Add(this.discOfferDataGrid);
			this.infoGroupBox.Location = new System.Drawing.Point(4, 0);
			this.infoGroupBox.Name = "infoGroupBox";
			this.infoGroupBox.Size = new System.Drawing.Size(528, 305);
			this.infoGroupBox.TabIndex = 0;
			this.infoGroupBox.TabStop = false;
			this.infoGroupBox.Text = "Информация";
			// 
			// discOfferDataGrid
			// 
			this.discOfferDataGrid.AllowNavigation = false;
			this.discOfferDataGrid.ContextMenu = this.contextMenu;
			this.discOfferDataGrid.DataMember = "";
			this.discOfferDataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.discOfferDataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.discOfferDataGrid.Location = new System.Drawing.Point(3, 16);
			this.discOfferDataGrid.Name = "discOfferDataGrid";
			this.discOfferDataGrid.Size = new System.Drawing.Size(522, 286);
			this.discOfferDataGrid.TabIndex = 0;
			this.discOfferDataGrid.Resize += new System.EventHandler(this.discOfferDataGrid_Resize);
			this.discOfferDataGrid.DoubleClick += new System.EventHandler(this.discOfferDataGrid_DoubleClick);
			this.discOfferDataGrid.MouseDown += new System.Windows.Forms.MouseEventHandler(this.discOfferDataGrid_MouseDown);
			// 
			// contextMenu
			// 
			this.contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.addMenuItem,
            this.deleteMenuItem,
            this.modifyMenuItem,
            this.sDeptActionSeparatorMenuItem,
            this.showHideDeletedRecordsMenuItem,
            this.restoreMenuItem});
			// 
			// addMenuItem
			// 
			this.addMenuItem.Index = 0;
			this.addMenuItem.Text = "Добавить";
			this.addMenuItem.Click += new System.EventHandler(this.addMenuItem_Click);
			// 
			// deleteMenuItem
			// 
			this.deleteMenuItem.Index = 1;
			this.deleteMenuItem.Text = "Удалить";
			this.deleteMenuItem.Click += new System.EventHandler(this.deleteMenuItem_Click);
			// 
			// modifyMenuItem
			// 
			this.modifyMenuItem.Index = 2;
			this.modifyMenuItem.Text = "Изменить";
			this.modifyMenuItem.Click += new System.EventHandler(this.modifyMenuItem_Click);
			// 
			// sDeptActionSeparatorMenuItem
			// 
			this.sDeptActionSeparatorMenuItem.Index = 3;
			this.sDeptActionSeparatorMenuItem.Text = "-";
			// 
			// showHideDeletedRecordsMenuItem
			// 
			this.showHideDeletedRecordsMenuItem.Index = 4;
			this.showHideDeletedRecordsMenuItem.Text = "Показать удалённые";
			this.showHideDeletedRecordsMenuItem.Click += new System.EventHandler(this.showHideDeletedRecordsMenuItem_Click);
			// 
			// restoreMenuItem
			// 
			this.restoreMenuItem.Index = 5;
			this.restoreMenuItem.Text = "Восстановить";
			this.restoreMenuItem.Click += new System.EventHandler(this.restoreMenuItem_Click);
			// 
			// showOverdueCheckBox
			// 
			this.showOverdueCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.showOverdueCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.showOverdueCheckBox.Location = new System.Drawing.Point(7, 310);
			this.showOverdueCheckBox.Name = "showOverdueCheckBox";
			this.showOverdueCheckBox.Size = new System.Drawing.Size(249, 19);
			this.showOverdueCheckBox.TabIndex = 1;
			this.showOverdueCheckBox.Text = "Отображать только просроченные записи";
			this.showOverdueCheckBox.CheckedChanged += new System.EventHandler(this.showOverdueCheckBox_CheckedChanged);
			// 
			// DiscOfferForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(536, 390);
			this.Controls.Add(this.actionGroupBox);
			this.Controls.Add(this.infoGroupBox);
			this.Controls.Add(this.showOverdueCheckBox);
			this.DoubleBuffered = true;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.Name = "DiscOfferForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Скидки по товарам";
			this.Load += new System.EventHandler(this.DiscOfferForm_Load);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.DiscOfferForm_Closing);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DiscOfferForm_KeyDown);
			this.actionGroupBox.ResumeLayout(false);
			this.infoGroupBox.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.discOfferDataGrid)).EndInit();
			this.ResumeLayout(false);

		}

		/*------------------------------------------------------------------------------------*\
		** Метод: AddRecord
		\*------------------------------------------------------------------------------------*/
		private void AddRecord()
		{
			// - добавление
			try
			{
				// Id -1 is passed because an Add has no existing record. The dialog works on the
				// update domain taken from mainDomain.
				UpdateDiscOfferForm addDiscOfferForm = new UpdateDiscOfferForm(this, mainDomain.IUpdateDiscOfferFormDomain, UserActionType.Add, -1);
				addDiscOfferForm.ShowInTaskbar = false;
				// ShowDialog blocks until the dialog closes. Any exception while building or
				// showing it is reported with the add-error text instead of propagating.
				addDiscOfferForm.ShowDialog();
			}
			catch (Exception Ex)
			{
				string message = UIResourceManager.GetString(UIResourceString.AddDiscOfferError);
				SAMessage.ShowAndLogApplicationErrorEx(this, message, Ex);
			}
		}

		/*------------------------------------------------------------------------------------*\
		** Метод: DeleteRecord
		\*------------------------------------------------------------------------------------*/
		private void DeleteRecord()
		{
			// проверка отсутствия связанных записей о списке
			int deletingRecordId = GetCurrentDiscOfferId();
			// This check runs on the UI thread before the background delete starts. An offer still
			// referenced by records that are not deleted is refused with an information message,
			// and nothing is deleted.
			int numberOfBoundRecords = discOfferDomain.GetNumberOfNotDeletedSareaOfferRecords(deletingRecordId);
			if (numberOfBoundRecords > 0)
			{
				string message = UIResourceManager.GetString(UIResourceString.Discount_ThereAreBoundRecordsToDelNot);
				SAMessage.ShowInformation(this, message);
				return;
			}

			// The delete itself runs on a thread-pool thread via BeginInvoke, so the UI stays
			// responsive while the splash is shown. Failures are handled inside _DeleteRecord.
			MethodInvoker deleteRecordD = new MethodInvoker(_DeleteRecord);
			deleteRecordD.BeginInvoke(null, null);
		}

		/*------------------------------------------------------------------------------------*\
		** Метод: _DeleteRecord
		\*------------------------------------------------------------------------------------*/
		private void _DeleteRecord()
		{
			// - удаление
			try
			{
				// показывем заставку и блокируемся
				splash.Show();

				// id удаляемой записи
				int deletingRecordId = GetCurrentDiscOfferId();

				// удаляем запись
				IDiscOfferFormDeleteDiscOfferDomain iDelete = discOfferDomain.IDelete;
				// The id is read again through GetCurrentDiscOfferId, which marshals to the UI
				// thread. Delete is followed by mainDomain.Save. A ServerPolicyException from
				// either step is shown as a policy warning; any other exception is shown with the
				// delete-error text.
				iDelete.Delete(deletingRecordId);

				// сохраняем изменения
				mainDomain.Save();
			}
			catch (ServerPolicyException ServEx)
			{
				// скрыаем заставку и разбдокируемся
				splash.Hide();

				// выводим предупреждение о неподходящем статусе
				SAMessage.ShowAndLogServerPolicyWarning(this, ServEx);
			}
			catch (Exception Ex)
			{
				// скрыаем заставку и разбдокируемся
				splash.Hide();

				// выводим сообщение об ошибке
				string message = UIResourceManager.GetString(UIResourceString.DeleteDiscOfferError);
				SAMessage.ShowAndLogApplicationErrorEx(this, message, Ex);
			}
			finally
			{
				// скрыаем заставку и разбдокируемся
				splash.Hide();
			}
		}

		/*------------------------------------------------------------------------------------*\
		** Метод: ModifyRecord
		\*------------------------------------------------------------------------------------*/
		private void ModifyRecord()
		{
			// - модификция
			try
			{
				// id редактируемой записи
				int updatingRecordId = GetCurrentDiscOfferId();
				// -1 comes back when the grid has no current row, for example when the source is
				// empty. In that case Enter, double-click or the button does nothing.
				if (updatingRecordId < 0)
				{
					return;
				}

				// вывод формы редактирования списка скидок
				UpdateDiscOfferForm updateDiscOfferForm = new UpdateDiscOfferForm(this, mainDomain.IUpdateDiscOfferFormDomain, UserActionType.Update, updatingRecordId);
				updateDiscOfferForm.ShowInTaskbar = false;
				// The same UpdateDiscOfferForm serves both add and update; here it gets
				// UserActionType.Update and the selected id.
				updateDiscOfferForm.ShowDialog();
			}
			catch (Exception Ex)
			{
				string message = UIResourceManager.GetString(UIResourceString.ModifyDiscOfferError);
				SAMessage.ShowAndLogApplicationErrorEx(this, message, Ex);
			}
		}

		/*------------------------------------------------------------------------------------*\
		** Метод: ShowHideDeletedRecords
		\*------------------------------------------------------------------------------------*/
		private void ShowHideDeletedRecords()
		{
			// меняем состояние и перезагружаем данные
			deletedRecordsAreShown = !deletedRecordsAreShown;
			// The flag flips before LoadData, so the background load reads the new mode. A second
			// toggle returns to the rows that are not deleted.
			LoadData();
		}

		/*------------------------------------------------------------------------------------*\
		** Метод: RestoreRecord
		\*------------------------------------------------------------------------------------*/
		private void RestoreRecord()
		{
			// Like delete, the restore runs on a thread-pool thread, but no bound-records check is
			// made first.
			MethodInvoker restoreRecordD = new MethodInvoker(_RestoreRecord);
			restoreRecordD.BeginInvoke(null, null);
		}

		/*------------------------------------------------------------------------------------*\
		** Метод: _RestoreRecord
		\*------------------------------------------------------------------------------------*/
		private void _RestoreRecord()
		{
			// - восстановление
			try
			{
				// показывем заставку и блокируемся
				splash.Show();

				// id восстанавливаемой записи
				int restoringRecordId = GetCurrentDiscOfferId();

				// восстанавливаем запись
				IDiscOfferFormRestoreDiscOfferDomain iRestore = discOfferDomain.IRestore;
				// Restore is followed by Save, with the same split between policy warning and
				// error as in _DeleteRecord.
				iRestore.Restore(restoringRecordId);

				// сохраняем изменения
				mainDomain.Save();
			}
			catch (ServerPolicyException ServEx)
			{
				// скрыаем заставку и разбдокируемся
				splash.Hide();

				// выводим предупреждение о неподходящем статусе
				SAMessage.ShowAndLogServerPolicyWarning(this, ServEx);
			}
			catch (Exception Ex)
			{
				// скрыаем заставку и разбдокируемся
				splash.Hide();

				// выводим сообщение об ошибке
				string message = UIResourceManager.GetString(UIResourceString.RestoreDiscOfferError);
				SAMessage.ShowAndLogApplicationErrorEx(this, message, Ex);
			}
			finally
			{
				// скрыаем заставку и разбдокируемся
				splash.Hide();
			}
		}

		/*------------------------------------------------------------------------------------*\
		** Метод: UpdateDiscOfferSource
		\*------------------------------------------------------------------------------------*/
		private void UpdateDiscOfferSource()
		{
			// UpdateSource reports whether anything changed, and only then are the button states
			// recomputed, since Enabled depends on whether Source is empty. This runs on the UI
			// thread, reached through discOfferDomain_InterfaceNeedToUpdateSource.
			bool changesHaveBeenDone = showDiscOfferDomain.UpdateSource();
			if (changesHaveBeenDone)
			{
				UpdateMenuAndButtonsState();
			}
		}

		/*------------------------------------------------------------------------------------*\
		** Функция: ProcessBeginningUpdatingDiscOfferSource
		\*------------------------------------------------------------------------------------*/
		private void ProcessBeginningUpdatingDiscOfferSource()
		{
			// Unbinding before the domain rebuilds Source keeps the grid from reading rows while
			// they change. ProcessEndingUpdatingDiscOfferSource binds it again.
			discOfferDataGrid.DataSource = null;
		}

		/*------------------------------------------------------------------------------------*\
		** Функция: ProcessEndingUpdatingDiscOfferSource
		\*------------------------------------------------------------------------------------*/
		private void ProcessEndingUpdatingDiscOfferSource()
		{
			// Binds again to the domain's current Source. The table style from
			// InitializeDataGridStile applies only while Source's table name matches that style's
			// MappingName.
			discOfferDataGrid.DataSource = showDiscOfferDomain.Source;
		}

		/*------------------------------------------------------------------------------------*\
		** Метод: ApplyRights
		\*------------------------------------------------------------------------------------*/
		private void ApplyRights()
		{
			// получение доступных прав
			IPermissions iMainPermissions = discOfferDomain.IPermissions;
			// Rights are read here when the form is built. Only KeyDown and DoubleClick read
			// MayModify again later.
			bool mayCreate = iMainPermissions.MayCreate;
			bool mayModify = iMainPermissions.MayModify;
			bool mayDelete = iMainPermissions.MayDelete;
			bool mayBrowseDeleted = iMainPermissions.MayBrowseDeleted;
			bool mayRestore = iMainPermissions.MayRestore;

			// управление видимостью
			addMenuItem.Visible = mayCreate;
			// Visibility follows rights, while Enabled is set separately by
			// _UpdateMenuAndButtonsState from the viewing mode, so an item needs both to be
			// usable.
			addButton.Visible = mayCreate;
			modifyMenuItem.Visible = mayModify;
			modifyButton.Visible = mayModify;
			deleteMenuItem.Visible = mayDelete;
			deleteButton.Visible = mayDelete;
			showHideDeletedRecordsMenuItem.Visible = mayBrowseDeleted;
			showHideDeletedButton.Visible = mayBrowseDeleted;
			restoreMenuItem.Visible = mayRestore;
			restoreButton.Visible = mayRestore;

			// отключением элементов управления
			if (!mayCreate && !mayModify && !mayDelete && !mayBrowseDeleted && !mayRestore)
			{
				// With no right at all the grid loses its context menu and the action box is
				// hidden, leaving a grid that can only be viewed.
				discOfferDataGrid.ContextMenu = null;
				actionGroupBox.Visible = false;
			}
			// For example, MayCreate together with MayRestore shows the separator, while MayCreate
			// alone or MayRestore alone hides it.
			if ((mayCreate || mayModify || mayDelete) && (mayBrowseDeleted || mayRestore))
			{
				sDeptActionSeparatorMenuItem.Visible = true;
			}
			else
			{
				sDeptActionSeparatorMenuItem.Visible = false;
			}
		}

		/*------------------------------------------------------------------------------------*\
		** Метод: InitializeDataGridStile
		\*------------------------------------------------------------------------------------*/
		private void InitializeDataGridStile()
		{
			// создание стиля таблицы
			DataGridTableStyle discOfferTableStyle = new DataGridTableStyle();

			// Название
			SaManagerColoredTextBoxColumn discOfferName = new SaManagerColoredTextBoxColumn();
			discOfferName.HeaderText = UIResourceManager.GetString(UIResourceString.NameOfDiscOffer);
			// Each column's MappingName must equal a column name in Source's table, or the
			// DataGrid does not show that column.
			discOfferName.MappingName = showDiscOfferDomain.DiscOfferNameColumnName;
			discOfferName.Width = 200;
			discOfferName.ShowSelect = true;
			discOfferTableStyle.GridColumnStyles.Add(discOfferName);

			// Действует до (дд.мм.гг)
			SaManagerColoredTextBoxColumn offerDate = new SaManagerColoredTextBoxColumn();
			offerDate.HeaderText = UIResourceManager.GetString(UIResourceString.OfferDateColumnText);
			offerDate.MappingName = showDiscOfferDomain.DiscOfferDateColumnName;
			// Date cells are filled by offerDateColoredColumn_GetValue, which formats the stored
			// string for display.
			offerDate.GetValue += new GetValueEventHandler(offerDateColoredColumn_GetValue);
			offerDate.Width = 150;
			offerDate.ShowSelect = true;
			discOfferTableStyle.GridColumnStyles.Add(offerDate);

			// Действует в (время)
			SaManagerColoredTextBoxColumn offerTime = new SaManagerColoredTextBoxColumn();
			offerTime.HeaderText = UIResourceManager.GetString(UIResourceString.OfferTimeColumnText);
			offerTime.MappingName = showDiscOfferDomain.DiscOfferTimeColumnName;
			// The time column takes what is left of the grid width. With the 522-pixel grid set in
			// InitializeComponent and a 17-pixel scroll bar, that is 522 - 200 - 150 - 17 - 4 =
			// 151 pixels. discOfferDataGrid_Resize later recomputes it the same way.
			offerTime.Width = discOfferDataGrid.Width - discOfferName.Width - offerDate.Width - SystemInformation.VerticalScrollBarWidth - 4;
			offerTime.GetValue += new GetValueEventHandler(offerTimeColoredColumn_GetValue);
			offerTime.ShowSelect = true;
			discOfferTableStyle.GridColumnStyles.Add(offerTime);

			// инициализация датагрида
			discOfferTableStyle.MappingName = showDiscOfferDomain.Source.Table.TableName;
			discOfferTableStyle.GridLineColor = Color.Black;
			discOfferTableStyle.AllowSorting = true;
			discOfferTableStyle.RowHeadersVisible = false;
			// Clearing first leaves exactly one style, the one discOfferDataGrid_Resize later
			// looks up by table name.
			discOfferDataGrid.TableStyles.Clear();
			discOfferDataGrid.ReadOnly = true;
			discOfferDataGrid.CaptionVisible = false;
			discOfferDataGrid.TableStyles.Add(discOfferTableStyle);	
		}

		/*------------------------------------------------------------------------------------*\
		** Функция: LoadData
		\*------------------------------------------------------------------------------------*/
		private void LoadData()
		{
			// BeginInvoke runs _LoadData on a thread-pool thread. It is called on Load, when the
			// overdue check box changes and after the deleted mode is toggled.
			MethodInvoker loadDataD = new MethodInvoker(_LoadData);
			loadDataD.BeginInvoke(null, null);
		}

		/*------------------------------------------------------------------------------------*\
		** Функция: _LoadData
		\*------------------------------------------------------------------------------------*/
		private void _LoadData()
		{
			// Runs off the UI thread, so the check box is read through ControlHelper rather than
			// directly, and button states are updated through UpdateMenuAndButtonsState, which
			// marshals with Invoke.
			try
			{
				// показывем заставку и блокируемся
				splash.Show();

				// - загрузка данных о скидке(ах)
				// получаем признак просмотра только просроченных записей
				bool onlyOverdue = ControlHelper.GetPropertyValue<bool, CheckBox>(showOverdueCheckBox, "Checked");

				// загрузка данных
				int countLimitation = SAManagerProfile.GetInstance().Numbers[ApplicationNumbers.RecordsLimitationNumber];
				// The profile's record-limit number caps how many rows are loaded. The deleted
				// flag picks which of the two load calls is made, and both calls take the overdue
				// filter.
				if (deletedRecordsAreShown)
				{
					showDiscOfferDomain.LoadDeletedData(onlyOverdue, countLimitation);
				}
				else
				{
					showDiscOfferDomain.LoadNotDeletedData(onlyOverdue, countLimitation);
				}

				// обновляем меню и кнопки
				UpdateMenuAndButtonsState();
			}
			catch (Exception Ex)
			{
				// скрыаем заставку и разбдокируемся
				splash.Hide();

				// выводим сообщение об ошибке
				SAMessage.ShowAndLogApplicationError(this, Ex);
			}
			finally
			{
				// скрыаем заставку и разбдокируемся
				splash.Hide();
			}
		}

		/*------------------------------------------------------------------------------------*\
		** Функция: UpdateMenuAndButtonsState
		\*------------------------------------------------------------------------------------*/
		private void UpdateMenuAndButtonsState()
		{
			// все должно выполняться в GUI-потоке приложения
			if (this.InvokeRequired)
			{
				// Invoke waits for the UI thread, so the background load does not return before
				// the controls are updated.
				MethodInvoker updateMenuAndButtonsStateD = new MethodInvoker(_UpdateMenuAndButtonsState);
				this.Invoke(updateMenuAndButtonsStateD);
			}
			else
			{
				_UpdateMenuAndButtonsState();
			}
		}

		/*------------------------------------------------------------------------------------*\
		** Функция: _UpdateMenuAndButtonsState
		\*------------------------------------------------------------------------------------*/
		private void _UpdateMenuAndButtonsState()
		{
			// There are two modes. With deleted rows shown, only restore can be enabled, and only
			// when the source has rows. With normal rows shown, add is always enabled, delete and
			// modify need a row, and the toggle's caption is switched to match the mode.
			if (deletedRecordsAreShown)
			{
				// только просмотр

				// обновление состояния кнопок и пунктов меню
				bool bNotEmptySource = showDiscOfferDomain.Source.Count != 0;

				addButton.Enabled = false;
				addMenuItem.Enabled = false;
				deleteButton.Enabled = false;
				deleteMenuItem.Enabled = false;
				modifyButton.Enabled = false;
				modifyMenuItem.Enabled = false;

				string showHideDeletedD = UIResourceManager.GetString(UIResourceString.HideDeletedRecords);
				showHideDeletedButton.Text = showHideDeletedD;
				showHideDeletedRecordsMenuItem.Text = showHideDeletedD;

				restoreButton.Enabled = bNotEmptySource;
				restoreMenuItem.Enabled = bNotEmptySource;
			}
			else
			{
				// просмотр только не удалённых записей

				// обновление состояния кнопок и пунктов меню
				bool bNotEmptySource = showDiscOfferDomain.Source.Count != 0;

				addButton.Enabled = true;
				addMenuItem.Enabled = true;
				// An empty source, for example after filtering to overdue records when none exist,
				// disables delete and modify but keeps add.
				deleteButton.Enabled = bNotEmptySource;
				deleteMenuItem.Enabled = bNotEmptySource;
				modifyButton.Enabled = bNotEmptySource;
				modifyMenuItem.Enabled = bNotEmptySource;

				string showDeletedD = UIResourceManager.GetString(UIResourceString.ShowDeletedRecords);
				showHideDeletedButton.Text = showDeletedD;
				showHideDeletedRecordsMenuItem.Text = showDeletedD;

				restoreButton.Enabled = false;
				restoreMenuItem.Enabled = false;
			}
		}

		/*------------------------------------------------------------------------------------*\
		** Функция: GetCurrentDiscOfferId
		\*------------------------------------------------------------------------------------*/
		private int GetCurrentDiscOfferId()
		{
			// все должно выполняться в GUI-потоке приложения
			if (this.InvokeRequired)
			{
				// Invoke blocks the calling background thread until the UI thread has read the id.
				Int32Delegate getCurrentDiscOfferIdD = new Int32Delegate(_GetCurrentDiscOfferId);
				object result = this.Invoke(getCurrentDiscOfferIdD);
				int currentDiscOfferId = Convert.ToInt32(result);
				return currentDiscOfferId;
			}
			else
			{
				return _GetCurrentDiscOfferId();
			}
		}

		/*------------------------------------------------------------------------------------*\
		** Функция: _GetCurrentDiscOfferId
		\*------------------------------------------------------------------------------------*/
		private int _GetCurrentDiscOfferId()
		{
			// The form's BindingContext gives the CurrencyManager that tracks the grid's position
			// over Source, so the current row is read from there and not from the grid.
			CurrencyManager cManager = (CurrencyManager)this.BindingContext[showDiscOfferDomain.Source];
			// Position -1 means there is no current row, and callers then get -1.
			if ((cManager == null) || (cManager.Position == -1))
			{
				return -1;
			}
			DataRowView rowView = (DataRowView)cManager.Current;
			// The id is read from the DiscOfferIdColumnName column of the current DataRowView; a
			// null row also gives -1.
			int currentDiscOfferId = rowView == null ? -1 : Convert.ToInt32(rowView[showDiscOfferDomain.DiscOfferIdColumnName]);
			return currentDiscOfferId;
		}

		#endregion

		#region Обработчики событий

		/*------------------------------------------------------------------------------------*\
		** Обработчик события: DiscOfferForm_Closing
		\*------------------------------------------------------------------------------------*/
		private void DiscOfferForm_Closing(object sender, CancelEventArgs e)
		{
			// деинициализация доменов
			mainDomain.NeedToUpdateDBOperationInformation -= new InfoEventHandler(mainDomain_NeedToUpdateDBOperationInformation);

			// Removing a new delegate instance works because delegates compare equal by target and
			// method. Without these removals the domains would keep references to the closed form
			// and call into it.
			discOfferDomain.SourceUpdatingWasStarted -= new MethodInvoker(discOfferDomain_SourceUpdatingWasStarted);
			discOfferDomain.SourceUpdatingWasFinished -= new MethodInvoker(discOfferDomain_SourceUpdatingWasFinished);
			discOfferDomain.NeedToUpdateDBOperationInformation -= new InfoEventHandler(discOfferDomain_NeedToUpdateDBOperationInformation);
			discOfferDomain.InterfaceNeedToUpdateSource -= new MethodInvoker(discOfferDomain_InterfaceNeedToUpdateSource);

			// сбросить импортированные из БД данные
			mainDomain.Clear();
		}

		/*------------------------------------------------------------------------------------*\
		** Обработчик события: DiscOfferForm_Load
		\*------------------------------------------------------------------------------------*/
		private void DiscOfferForm_Load(object sender, EventArgs e)
		{
			// The first load is deferred to Load, so the window handle exists for the Invoke calls
			// made by the background load.
			LoadData();
		}

		/*------------------------------------------------------------------------------------*\
		** Обработчик события: DiscOfferForm_KeyDown
		\*------------------------------------------------------------------------------------*/
		private void DiscOfferForm_KeyDown(object sender, KeyEventArgs e)
		{
			// KeyPreview is on, so Enter pressed anywhere on the form opens the edit dialog. The
			// guard is the same as for double-click: not in deleted mode, and MayModify is set.
			if ((!deletedRecordsAreShown) && discOfferDomain.IPermissions.MayModify && (e.KeyCode == Keys.Return))
			{
				ModifyRecord();
			}
		}

		#region GUI

		/*------------------------------------------------------------------------------------*\
		** Обработчик события: addButton_Click
		\*------------------------------------------------------------------------------------*/
		private void addButton_Click(object sender, EventArgs e)
		{
			// Button and menu handlers only forward to the shared action methods, so each action
			// behaves the same from both.
			AddRecord();
		}

		/*------------------------------------------------------------------------------------*\
		** Обработчик события: deleteButton_Click
		\*------------------------------------------------------------------------------------*/
		private void deleteButton_Click(object sender, EventArgs e)
		{
			DeleteRecord();
		}

		/*------------------------------------------------------------------------------------*\
		** Обработчик события: modifyButton_Click
		\*------------------------------------------------------------------------------------*/
		private void modifyButton_Click(object sender, EventArgs e)
		{
			ModifyRecord();
		}

		/*------------------------------------------------------------------------------------*\
		** Обработчик события: showHideDeletedButton_Click
		\*------------------------------------------------------------------------------------*/
		private void showHideDeletedButton_Click(object sender, EventArgs e)
		{
			ShowHideDeletedRecords();
		}

		/*------------------------------------------------------------------------------------*\
		** Обработчик события: restoreButton_Click
		\*------------------------------------------------------------------------------------*/
		private void restoreButton_Click(object sender, EventArgs e)
		{
			RestoreRecord();
		}

		/*------------------------------------------------------------------------------------*\
		** Обработчик события: addMenuItem_Click
		\*------------------------------------------------------------------------------------*/
		private void addMenuItem_Click(object sender, EventArgs e)
		{
			AddRecord();
		}

		/*------------------------------------------------------------------------------------*\
		** Обработчик события: deleteMenuItem_Click
		\*------------------------------------------------------------------------------------*/
		private void deleteMenuItem_Click(object sender, EventArgs e)
		{
			DeleteRecord();
		}

		/*------------------------------------------------------------------------------------*\
		** Обработчик события: modifyMenuItem_Click
		\*------------------------------------------------------------------------------------*/
		private void modifyMenuItem_Click(object sender, EventArgs e)
		{
			ModifyRecord();
		}

		/*------------------------------------------------------------------------------------*\
		** Обработчик события: showHideDeletedRecordsMenuItem_Click
		\*------------------------------------------------------------------------------------*/
		private void showHideDeletedRecordsMenuItem_Click(object sender, EventArgs e)
		{
			ShowHideDeletedRecords();
		}

		/*------------------------------------------------------------------------------------*\
		** Обработчик события: restoreMenuItem_Click
		\*------------------------------------------------------------------------------------*/
		private void restoreMenuItem_Click(object sender, EventArgs e)
		{
			RestoreRecord();
		}

		/*------------------------------------------------------------------------------------*\
		** Обработчик события: showOverdueCheckBox_CheckedChanged
		\*------------------------------------------------------------------------------------*/
		private void showOverdueCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			// Reloads with the new filter in whichever mode, deleted or not deleted, is current.
			LoadData();
		}

		/*------------------------------------------------------------------------------------*\
		** Обработчик события: discOfferDataGrid_Resize
		\*------------------------------------------------------------------------------------*/
		private void discOfferDataGrid_Resize(object sender, EventArgs e)
		{
			// подгоняем ширину всех столбцов под размер грида
			int column = 0;
			// Sums the widths of all columns but the last, then gives the last column the rest.
			// For example, a grid grown to 622 pixels with a 17-pixel scroll bar gives 622 - 17 -
			// 350 - 4 = 251 for the time column.
			int summaryColumnWidth = 0;
			// The style is looked up by the table name it was registered under in
			// InitializeDataGridStile.
			string mappingName = showDiscOfferDomain.Source.Table.TableName;
			while (column < discOfferDataGrid.TableStyles[mappingName].GridColumnStyles.Count - 1)
			{
				summaryColumnWidth += discOfferDataGrid.TableStyles[mappingName].GridColumnStyles[column].Width;
				column++;
			}
			discOfferDataGrid.TableStyles[mappingName].GridColumnStyles[column].Width = discOfferDataGrid.Width - SystemInformation.VerticalScrollBarWidth - summaryColumnWidth - 4;
		}

		/*------------------------------------------------------------------------------------*\
		** Обработчик события: discOfferDataGrid_DoubleClick
		\*------------------------------------------------------------------------------------*/
		private void discOfferDataGrid_DoubleClick(object sender, EventArgs e)
		{
			// Double-click edits only in normal mode and only with MayModify, the same cases in
			// which the edit item can be enabled.
			if (!deletedRecordsAreShown && discOfferDomain.IPermissions.MayModify)
			{
				ModifyRecord();
			}
		}

		/*------------------------------------------------------------------------------------*\
		** Обработчик события: discOfferDataGrid_MouseDown
		\*------------------------------------------------------------------------------------*/
		private void discOfferDataGrid_MouseDown(object sender, MouseEventArgs e)
		{
			DataGrid grid = (DataGrid)sender;
			// HitTest gives Row -1 outside any row, for example on a header or empty space, and
			// the current row is then left unchanged. Moving the current row on any mouse button
			// makes a right-click menu action apply to the clicked row.
			int clickedRowIndex = grid.HitTest(e.X, e.Y).Row;
			if (clickedRowIndex != -1)
			{
				grid.CurrentRowIndex = clickedRowIndex;
			}
		}

		#endregion

		#region Обработчики событий доменов

		/*------------------------------------------------------------------------------------*\
		** Обработчик события: mainDomain_NeedToUpdateDBOperationInformation
		\*------------------------------------------------------------------------------------*/
		private void mainDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
		{
			// Progress text from the main domain is shown on the splash.
			splash.SetText(info.message);
		}

		/*------------------------------------------------------------------------------------*\
		** Обработчик события: discOfferDomain_SourceUpdatingWasStarted
		\*------------------------------------------------------------------------------------*/
		private void discOfferDomain_SourceUpdatingWasStarted()
		{
			// Invoke marshals the unbinding onto the UI thread and blocks the caller until it is
			// done, so the source is not rebuilt while it is still bound.
			MethodInvoker processBeginningUpdatingDiscOfferSourceD = new MethodInvoker(ProcessBeginningUpdatingDiscOfferSource);
			this.Invoke(processBeginningUpdatingDiscOfferSourceD);
		}

		/*------------------------------------------------------------------------------------*\
		** Обработчик события: discOfferDomain_SourceUpdatingWasFinished
		\*------------------------------------------------------------------------------------*/
		private void discOfferDomain_SourceUpdatingWasFinished()
		{
			// Binding again is marshalled and blocking in the same way.
			MethodInvoker processEndingUpdatingDiscOfferSourceD = new MethodInvoker(ProcessEndingUpdatingDiscOfferSource);
			this.Invoke(processEndingUpdatingDiscOfferSourceD);
		}

		/*------------------------------------------------------------------------------------*\
		** Обработчик события: discOfferDomain_NeedToUpdateDBOperationInformation
		\*------------------------------------------------------------------------------------*/
		private void discOfferDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
		{
			splash.SetText(info.message);
		}

		/*------------------------------------------------------------------------------------*\
		** Обработчик события: discOfferDomain_InterfaceNeedToUpdateSource
		\*------------------------------------------------------------------------------------*/
		private void discOfferDomain_InterfaceNeedToUpdateSource()
		{
			// Invoke runs UpdateDiscOfferSource on the UI thread, where the button states can be
			// changed.
			MethodInvoker updateDiscOfferSourceD = new MethodInvoker(UpdateDiscOfferSource);
			this.Invoke(updateDiscOfferSourceD);
		}

		#endregion

		#region Форматирование ячеек

		/*------------------------------------------------------------------------------------*\
		** Обработчик события: offerDateColoredColumn_GetValue (действует до)
		\*------------------------------------------------------------------------------------*/
		private void offerDateColoredColumn_GetValue(object sender, GetValueEventArgs e)
		{
			// Runs for each cell when the grid asks for a value. A null row or a DBNull value is
			// passed to the parser as an empty string.
			DataRow dRow = e.Row;
			try
			{
				string newValue = dRow == null ? string.Empty :
					dRow.IsNull(showDiscOfferDomain.DiscOfferDateColumnName) ? string.Empty :
					(string)dRow[showDiscOfferDomain.DiscOfferDateColumnName];

				// распарсили поле Date в реальную структуру данных
				DiscDate date = DiscDataConverter.ParseDateField(newValue);

				// конвертировали новое значение
				e.Value = DiscDataConverter.DateToInfoString(date);
			}
			catch (DiscDataConverterException discExc)
			{
				// A converter error puts its message in the cell so that a malformed stored date
				// is visible, and any other exception shows ???. Both are logged and neither
				// propagates into the grid's drawing.
				Log.Write(discExc, this);
				e.Value = discExc.Message;
			}
			catch (Exception ex)
			{
				Log.Write(ex, this);
				e.Value = "???";
			}
		}

		/*------------------------------------------------------------------------------------*\
		** Обработчик события: offerTimeColoredColumn_GetValue (действует в)
		\*------------------------------------------------------------------------------------*/
		private void offerTimeColoredColumn_GetValue(object sender, GetValueEventArgs e)
		{
			// Same pattern as the date column, except that the time field is parsed into a list of
			// time borders before formatting.
			DataRow dRow = e.Row;
			try
			{
				string newValue = dRow == null ? string.Empty :
					  dRow.IsNull(showDiscOfferDomain.DiscOfferTimeColumnName) ? string.Empty :
					  (string)dRow[showDiscOfferDomain.DiscOfferTimeColumnName];

				// распарсили поле Time в реальную структуру данных
				ArrayList timeBorders = DiscDataConverter.ParseTimeField(newValue);

				// конвертировали новое значение
				e.Value = DiscDataConverter.TimesToInfoString(timeBorders);
			}
			catch (DiscDataConverterException discExc)
			{
				// A converter message or ??? replaces the cell text, so a bad time value does not
				// break the grid.
				Log.Write(discExc, this);
				e.Value = discExc.Message;
			}
			catch (Exception ex)
			{
				Log.Write(ex, this);
				e.Value = "???";
			}
		}

		#endregion

		#endregion
	}
}
