/*
 * Shows disc records from a domain object in a read-only grid and routes add, modify, delete,
 * restore and show-deleted actions to the domain objects. These actions come from buttons, the
 * context menu, the Enter key and double-click. Add and modify open a modal UpdateDiscForm.
 * Loading, deleting and restoring run on a thread-pool thread through asynchronous delegate calls,
 * while a splash shows progress text pushed by domain events. Domain events that rebuild the
 * source are marshalled back with Invoke, so the grid is unbound during the rebuild and bound
 * again afterwards. The deletedRecordsAreShown flag switches between normal and deleted mode and
 * decides which actions are enabled.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using QuaneRen.MP2003.SAManager.Domain;
using QuaneRen.Globals;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
    /// <summary>
    /// Needs an IDiscFormDomain at construction; its IDiscDomain and that domain's IShow supply the
    /// data, permissions, column names and the delete and restore operations used below.
    /// </summary>
    public class DiscForm : System.Windows.Forms.Form
    {
        #region Designer
        private System.Windows.Forms.GroupBox actionGroupBox;
        private System.Windows.Forms.GroupBox infoGroupBox;
        private System.Windows.Forms.Button addButton;
        private System.Windows.Forms.Button deleteButton;
        private System.Windows.Forms.Button modifyButton;
        private System.Windows.Forms.Button restoreButton;
        private System.Windows.Forms.CheckBox showOverdueCheckBox;
        private System.Windows.Forms.Button showHideDeletedButton;
		/// <summary>
		/// Read-only grid bound to showDiscDomain.Source; it is unbound while the domain rebuilds
		/// that source.
		/// </summary>
		private System.Windows.Forms.DataGrid discDataGrid;
        private System.Windows.Forms.ContextMenu contextMenu;
        private System.Windows.Forms.MenuItem addMenuItem;
        private System.Windows.Forms.MenuItem deleteMenuItem;
        private System.Windows.Forms.MenuItem modifyMenuItem;
        /// <summary>
        /// The text "-" makes this item a separator; ApplyRights shows it only when both the
        /// editing items and the deleted-records items have something visible.
        /// </summary>
        private System.Windows.Forms.MenuItem sDeptActionSeparatorMenuItem;
        private System.Windows.Forms.MenuItem showHideDeletedRecordsMenuItem;
        private System.Windows.Forms.MenuItem restoreMenuItem;

		/// <summary>
		/// Dispose releases this container only when it is non-null.
		/// </summary>
		private System.ComponentModel.Container components = null;

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// The info group box is anchored on all sides and the grid fills it, so the grid grows
		/// with the form; the overdue check box and the action group stay pinned to the bottom.
		/// KeyPreview lets the form's KeyDown see Enter before the focused grid does.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DiscForm));
            this.actionGroupBox = new System.Windows.Forms.GroupBox();
            this.restoreButton = new System.Windows.Forms.Button();
            this.showHideDeletedButton = new System.Windows.Forms.Button();
            this.modifyButton = new System.Windows.Forms.Button();
            this.deleteButton = new System.Windows.Forms.Button();
            this.addButton = new System.Windows.Forms.Button();
            this.infoGroupBox = new System.Windows.Forms.GroupBox();
            this.discDataGrid = new System.Windows.Forms.DataGrid();
            this.showOverdueCheckBox = new System.Windows.Forms.CheckBox();
            this.contextMenu = new System.Windows.Forms.ContextMenu();
            this.addMenuItem = new System.Windows.Forms.MenuItem();
            this.deleteMenuItem = new System.Windows.Forms.MenuItem();
            this.modifyMenuItem = new System.Windows.Forms.MenuItem();
            this.sDeptActionSeparatorMenuItem = new System.Windows.Forms.MenuItem();
            this.showHideDeletedRecordsMenuItem = new System.Windows.Forms.MenuItem();
            this.restoreMenuItem = new System.Windows.Forms.MenuItem();
            this.actionGroupBox.SuspendLayout();
            this.infoGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.discDataGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // actionGroupBox
            // 
            this.actionGroupBox.Anchor = (((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)); 
            this.actionGroupBox.Controls.Add(this.restoreButton);
            this.actionGroupBox.Controls.Add(this.showHideDeletedButton);
            this.actionGroupBox.Controls.Add(this.modifyButton);
            this.actionGroupBox.Controls.Add(this.deleteButton);
            this.actionGroupBox.Controls.Add(this.addButton);
            this.actionGroupBox.Location = new System.Drawing.Point(4, 337);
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
            this.restoreButton.Location = new System.Drawing.Point(424, 20);
            this.restoreButton.Name = "restoreButton";
            this.restoreButton.Size = new System.Drawing.Size(88, 23);
            this.restoreButton.TabIndex = 4;
            this.restoreButton.Text = "Восстановить";
            this.restoreButton.Click += new System.EventHandler(this.restoreButton_Click);
            // 
            // showHideDeletedButton
            // 
            this.showHideDeletedButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right))); 
            this.showHideDeletedButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.showHideDeletedButton.Location = new System.Drawing.Point(292, 20);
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
            this.infoGroupBox.Anchor = (((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right))); 
            this.infoGroupBox.Controls.Add(this.discDataGrid);
            this.infoGroupBox.Location = new System.Drawing.Point(4, 0);
            this.infoGroupBox.Name = "infoGroupBox";
            this.infoGroupBox.Size = new System.Drawing.Size(528, 296);
            this.infoGroupBox.TabIndex = 0;
            this.infoGroupBox.TabStop = false;
            this.infoGroupBox.Text = "Информация";
            // 
            // discDataGrid
            // 
            this.discDataGrid.AllowNavigation = false;
            this.discDataGrid.ContextMenu = this.contextMenu;
            this.discDataGrid.DataMember = "";
            this.discDataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.discDataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.discDataGrid.Location = new System.Drawing.Point(3, 16);
            this.discDataGrid.Name = "discDataGrid";
            this.discDataGrid.Size = new System.Drawing.Size(522, 277);
            this.discDataGrid.TabIndex = 0;
            this.discDataGrid.Resize += new System.EventHandler(this.discDataGrid_Resize);
            this.discDataGrid.DoubleClick += new System.EventHandler(this.discDataGrid_DoubleClick);
            // 
            // showOverdueCheckBox
            // 
            this.showOverdueCheckBox.Anchor = (((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left))); 
            this.showOverdueCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.showOverdueCheckBox.Location = new System.Drawing.Point(7, 302);
            this.showOverdueCheckBox.Name = "showOverdueCheckBox";
            this.showOverdueCheckBox.Size = new System.Drawing.Size(255, 29);
            this.showOverdueCheckBox.TabIndex = 1;
            this.showOverdueCheckBox.Text = "Отображать просроченные записи";
            this.showOverdueCheckBox.CheckedChanged += new System.EventHandler(this.showOverdueCheckBox_CheckedChanged);
            // 
            // contextMenu
            // 
            this.contextMenu.MenuItems.AddRange(
                new System.Windows.Forms.MenuItem[] 
                {
                    this.addMenuItem, 
                    this.deleteMenuItem, 
                    this.modifyMenuItem,
                    this.sDeptActionSeparatorMenuItem,
                    this.showHideDeletedRecordsMenuItem,
                    this.restoreMenuItem
                });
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
            // DiscForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(536, 398);
            this.Controls.Add(this.actionGroupBox);
            this.Controls.Add(this.infoGroupBox);
            this.Controls.Add(this.showOverdueCheckBox);
            this.DoubleBuffered = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MinimumSize = new System.Drawing.Size(505, 196);
            this.Name = "DiscForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Скидки по клиентам";
            this.Load += new System.EventHandler(this.DiscForm_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.DiscForm_Closing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DiscForm_KeyDown);
            this.actionGroupBox.ResumeLayout(false);
            this.infoGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.discDataGrid)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary> обработка добавдения записи</summary>
        private void AddRecord()
        {
            try
            {
                // -1 is passed as the record id because a new record has none yet; ShowDialog is
                // modal, so this call returns only after the dialog closes.
                UpdateDiscForm updateDiscForm = new UpdateDiscForm(this, 
                    mainDomain.IUpdateDiscFormDomain, UserActionType.Add, -1);
                updateDiscForm.ShowInTaskbar = false;
                updateDiscForm.ShowDialog();
            }
            catch (Exception e)
            {
                string message = UIResourceManager.GetString("msgErrorWhenAddingDiscForm");
                SAMessage.ShowAndLogApplicationErrorEx(this, message, e);
            }
        }

        /// <summary> обработка удаления записи</summary>
        private void DeleteRecord()
        {
            // The related-record check runs synchronously on the UI thread before any background
            // work, so a blocked deletion only shows a message and nothing is deleted.
            int currentId = GetCurrentDiscId();
            int relatedRecordNumber = 
                discDomain.GetNumberOfNotDeletedSareaClntGrpRecords(currentId);
            if (relatedRecordNumber > 0)
            {
                string message = 
                    UIResourceManager.GetString("msgDeletingOfDiscFormIsBlocked");
                SAMessage.ShowInformation(this, message);
                return;
            }
            // BeginInvoke on the delegate runs _DeleteRecord on a thread-pool thread, so the form
            // keeps responding while the splash is shown.
            MethodInvoker delegateMethod = new MethodInvoker(_DeleteRecord);
            delegateMethod.BeginInvoke(null, null);
        }

        private void _DeleteRecord()
        {
            try
            {
                splash.Show();
                // This runs off the UI thread, so the id is read again through GetCurrentDiscId,
                // which marshals the lookup to the UI thread with Invoke.
                int currentId = GetCurrentDiscId();
                IDiscFormDeleteDiscDomain delDiscDomain = discDomain.IDelete;
                delDiscDomain.Delete(currentId);
                // Save on the main domain follows the delete, so a failure in either one lands in
                // the catch blocks below.
                mainDomain.Save();
            }
            catch (ServerPolicyException e)
            {
                // Server policy refusals get a warning and other failures an error message; the
                // splash is hidden before either message is shown.
                splash.Hide();
                SAMessage.ShowAndLogServerPolicyWarning(this, e);
            }
            catch (Exception e)
            {
                splash.Hide();
                string message = 
                    UIResourceManager.GetString("msgErrorWhenDeletingDiscForm");
                SAMessage.ShowAndLogApplicationErrorEx(this, message, e);
            }
            finally
            {
                splash.Hide();
            }
        }

        private void ModifyRecord()
        {
            try
            {
                int currentId = GetCurrentDiscId();
                // -1 means there is no current row, for example when the grid is empty; modify
                // then does nothing.
                if (currentId < 0)
                {
                    return;
                }
                UpdateDiscForm updateDiscForm = new UpdateDiscForm(this, 
                    mainDomain.IUpdateDiscFormDomain, UserActionType.Modify, currentId);
                updateDiscForm.ShowInTaskbar = false;
                updateDiscForm.ShowDialog();
            }
            catch (Exception e)
            {
                string message = UIResourceManager.GetString("msgErrorWhenModifyingDiscForm");
                SAMessage.ShowAndLogApplicationErrorEx(this, message, e);
            }
        }

        /// <summary> обработчик изменения флага отображения удалённых объектов</summary>
        private void ShowHideDeletedRecords()
        {
            // Toggles the mode and reloads; the button and menu texts switch once the reload
            // refreshes the button state.
            deletedRecordsAreShown = !deletedRecordsAreShown;
            LoadData();
        }

        private void RestoreRecord()
        {
            // Same background pattern as delete, but with no check for related records first.
            MethodInvoker delegateMethod = new MethodInvoker(_RestoreRecord);
            delegateMethod.BeginInvoke(null, null);
        }

        private void _RestoreRecord()
        {
            try
            {
                splash.Show();
                int currentId = GetCurrentDiscId();
                IDiscFormRestoreDiscDomain restoreDiscDomain = discDomain.IRestore;
                restoreDiscDomain.Restore(currentId);
                mainDomain.Save();
            }
            catch (ServerPolicyException e)
            {
                splash.Hide();
                SAMessage.ShowAndLogServerPolicyWarning(this, e);
            }
            catch (Exception e)
            {
                splash.Hide();
                string message = 
                    UIResourceManager.GetString("msgErrorWhenRestoringDiscForm");
                SAMessage.ShowAndLogApplicationErrorEx(this, message, e);
            }
            finally
            {
                splash.Hide();
            }
        }

        /// <summary> обновляет источник данных таблицы скидок</summary>
        private void UpdateDiscSource()
        {
            // Runs on the UI thread through discDomain_InterfaceNeedToUpdateSource; the button
            // state is refreshed only when UpdateSource reports a change.
            bool sourceWasUpdated = showDiscDomain.UpdateSource();
            if (sourceWasUpdated)
            {
                UpdateMenuAndButtonsState();
            }
        }

        /// <summary> обработка начала обновления источника данных таблицы скидок</summary>
        private void ProcessBeginningUpdatingDiscSource()
        {
            // Unbinding the grid before the domain rebuilds its source keeps the grid from reading
            // the source mid-change; ProcessEndingUpdatingDiscSource binds it again.
            discDataGrid.DataSource = null;
        }

        /// <summary> обработка конца обновления источника данных таблицы скидок</summary>
        private void ProcessEndingUpdatingDiscSource()
        {
            discDataGrid.DataSource = showDiscDomain.Source;
        }

        /// <summary>
        /// определяет разрешённые операции над записью и, в соответствии,
        /// настраивает доступность пунктов меню и кнопок.
        /// </summary>
        private void ApplyRights()
        {
            // Only visibility is set here; the enabled state depends on the mode and the row count
            // and is set later by UpdateMenuAndButtonsState.
            IPermissions permissions = discDomain.IPermissions;
            bool mayCreate = permissions.MayCreate;
            bool mayModify = permissions.MayModify;
            bool mayDelete = permissions.MayDelete;
            bool mayBrowseDeleted = permissions.MayBrowseDeleted;
            bool mayRestore = permissions.MayRestore;
            addMenuItem.Visible = mayCreate;
            addButton.Visible = mayCreate;
            modifyMenuItem.Visible = mayModify;
            modifyButton.Visible = mayModify;
            deleteMenuItem.Visible = mayDelete;
            deleteButton.Visible = mayDelete;
            showHideDeletedRecordsMenuItem.Visible = mayBrowseDeleted;
            showHideDeletedButton.Visible = mayBrowseDeleted;
            restoreMenuItem.Visible = mayRestore;
            restoreButton.Visible = mayRestore;
            // With no permitted action at all, the context menu and the whole action group are
            // removed instead of being shown empty.
            if (!mayCreate && !mayModify && !mayDelete && !mayBrowseDeleted && !mayRestore)
            {
                discDataGrid.ContextMenu = null;
                actionGroupBox.Visible = false;
            }
            // Example: MayCreate and MayRestore alone show the separator between the two groups;
            // MayBrowseDeleted alone hides it, because nothing is above it.
            if ((mayCreate || mayModify || mayDelete) &&
                (mayBrowseDeleted || mayRestore))
            {
                sDeptActionSeparatorMenuItem.Visible = true;
            }
            else
            {
                sDeptActionSeparatorMenuItem.Visible = false;
            }
        }

        private void InitializeDataGridStile()
        {
            DataGridTableStyle styleInfo = new DataGridTableStyle();
            // Each column uses SaManagerColoredTextBoxColumn; the date and time columns also hook
            // GetValue so the raw field is shown as formatted text.
            SaManagerColoredTextBoxColumn styleName = new SaManagerColoredTextBoxColumn();
            styleName.HeaderText = UIResourceManager.GetString("nameColumnDiscFormHeader");
            styleName.MappingName = showDiscDomain.DiscNameColumnName;
            styleName.Width = 200;
            styleName.ShowSelect = true;
            styleInfo.GridColumnStyles.Add(styleName);
            SaManagerColoredTextBoxColumn styleDate = new SaManagerColoredTextBoxColumn();
            styleDate.HeaderText = UIResourceManager.GetString("dateColumnDiscFormHeader");
            styleDate.MappingName = showDiscDomain.DiscDateColumnName;
            styleDate.GetValue += new GetValueEventHandler(discDateColoredColumn_GetValue);
            styleDate.Width = 150;
            styleDate.ShowSelect = true;
            styleInfo.GridColumnStyles.Add(styleDate);
            SaManagerColoredTextBoxColumn styleTime = new SaManagerColoredTextBoxColumn();
            styleTime.HeaderText = UIResourceManager.GetString("timeColumnDiscFormHeader");
            styleTime.MappingName = showDiscDomain.DiscTimeColumnName;
            // The time column takes the width left over. With the designer grid width of 522 and a
            // 17-pixel scroll bar: 522 - 200 - 150 - 17 - 4 = 151.
            styleTime.Width = 
                discDataGrid.Width- styleName.Width - styleDate.Width -
                    SystemInformation.VerticalScrollBarWidth - 4;
            styleTime.GetValue += new GetValueEventHandler(discTimeColoredColumn_GetValue);
            styleTime.ShowSelect = true;
            styleInfo.GridColumnStyles.Add(styleTime);
            // The style's MappingName must equal the bound table's name for the grid to use it;
            // discDataGrid_Resize looks the style up by that same name.
            styleInfo.MappingName = showDiscDomain.Source.Table.TableName;
            styleInfo.GridLineColor = Color.Black;
            styleInfo.AllowSorting = true;
            styleInfo.RowHeadersVisible = false;
            discDataGrid.TableStyles.Clear();
            discDataGrid.ReadOnly = true;
            discDataGrid.CaptionVisible = false;
            discDataGrid.TableStyles.Add(styleInfo);
        }

        /// <summary> загружает данные</summary>
        private void LoadData()
        {
            // Starts _LoadData on a thread-pool thread; it is called when the form loads, on each
            // toggle of the overdue check box and on each switch of the deleted mode.
            MethodInvoker delegateMethod = new MethodInvoker(_LoadData);
            delegateMethod.BeginInvoke(null, null);
        }

        private void _LoadData()
        {
            try
            {
                splash.Show();
                // The portion size comes from the application profile and is passed to the domain
                // together with the overdue flag.
                int currentPortion = 
                    SAManagerProfile.GetInstance().
                        Numbers[ApplicationNumbers.ClientPortionRecords];
                // This runs off the UI thread; the Checked value is read through ControlHelper
                // rather than from the control directly.
                bool overdue =
                    ControlHelper.GetPropertyValue<bool, CheckBox>(
                        showOverdueCheckBox, "Checked");
                // The mode flag picks whether the domain loads the deleted set or the not-deleted
                // set.
                if (deletedRecordsAreShown)
                {
                    showDiscDomain.LoadDeletedData(overdue, currentPortion);
                }
                else
                {
                    showDiscDomain.LoadNotDeletedData(overdue, currentPortion);
                }
                // This call comes from the worker thread, and UpdateMenuAndButtonsState marshals
                // it to the UI thread.
                UpdateMenuAndButtonsState();
            }
            catch (Exception e)
            {
                splash.Hide();
                SAMessage.ShowAndLogApplicationError(this, e);
            }
            finally
            {
                splash.Hide();
            }
        }

        /// <summary> 
        /// обновляет состояние кнопок панели действий и пунктов контекстного меню
        /// </summary>
        private void UpdateMenuAndButtonsState()
        {
            // Controls may be touched only from the thread that created them. From a worker thread
            // the update is sent with Invoke, which blocks until it finishes.
            if (InvokeRequired)
            {
                MethodInvoker delegateMethod = new 
                    MethodInvoker(_UpdateMenuAndButtonsState);
                Invoke(delegateMethod);
                return;
            }
            _UpdateMenuAndButtonsState();
        }

        private void _UpdateMenuAndButtonsState()
        {
            // Deleted mode: editing actions are off, the toggle offers to leave the mode, and
            // restore is enabled only when the loaded set is not empty.
            if (deletedRecordsAreShown)
            {
                bool deletedRecordsExist = showDiscDomain.Source.Count != 0;
                addButton.Enabled = false;
                addMenuItem.Enabled = false;
                deleteButton.Enabled = false;
                deleteMenuItem.Enabled = false;
                modifyButton.Enabled = false;
                modifyMenuItem.Enabled = false;
                string buttonText = 
                    UIResourceManager.GetString("exitingFromHideDeletedRecordsModeMsg");
                showHideDeletedButton.Text = buttonText;
                showHideDeletedRecordsMenuItem.Text = buttonText;
                restoreButton.Enabled = deletedRecordsExist;
                restoreMenuItem.Enabled = deletedRecordsExist;
            }
            else
            {
                // Normal mode: add is always possible, delete and modify need at least one row,
                // and restore is off.
                bool someRecordsExist = showDiscDomain.Source.Count != 0;
                addButton.Enabled = true;
                addMenuItem.Enabled = true;
                deleteButton.Enabled = someRecordsExist;
                deleteMenuItem.Enabled = someRecordsExist;
                modifyButton.Enabled = someRecordsExist;
                modifyMenuItem.Enabled = someRecordsExist;
                string buttonText = 
                    UIResourceManager.GetString("showDeletedRecordsMsg");
                showHideDeletedButton.Text = buttonText;
                showHideDeletedRecordsMenuItem.Text = buttonText;
                restoreButton.Enabled = false;
                restoreMenuItem.Enabled = false;
            }
        }

        /// <summary> 
        /// возвращает идентификатор редактируемого объекта DiscForm
        /// </summary>
        private int GetCurrentDiscId()
        {
            // Invoke returns the delegate's int boxed as an object, so it is converted back to an
            // int.
            if (InvokeRequired)
            {
                Int32Delegate delegateMethod = new Int32Delegate(_GetCurrentDiscId);
                return Convert.ToInt32(Invoke(delegateMethod));
            }
            return _GetCurrentDiscId();
        }
        
        private int _GetCurrentDiscId()
        {
            // The currency manager for the source tracks the grid's current row; a Position of -1
            // means there is none, and the method then returns -1.
            CurrencyManager currManager = 
                (CurrencyManager) BindingContext[showDiscDomain.Source];
            if (currManager == null || currManager.Position == -1)
            {
                return -1;
            }
            // The cast expects the source's items to be DataRowView; the id is read from the
            // column the show-domain names.
            DataRowView currRow = (DataRowView) currManager.Current;
            int discId = 
                currRow == null ? -1 : Convert.ToInt32(currRow[showDiscDomain.DiscIdColumnName]);
            return discId;
        }

		/// <summary>
		/// Each -= builds a new delegate instance, which still removes the earlier handler because
		/// delegate equality compares target and method. Without this the domains would keep this
		/// form reachable and keep calling its handlers after it closes.
		/// </summary>
		private void DiscForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
            //отключение событий домена основного окна
            mainDomain.NeedToUpdateDBOperationInformation -= 
                new InfoEventHandler(mainDomain_NeedToUpdateDBOperationInformation);
            //отключение событий домена интерфейса добавления/редактирования записей
            discDomain.SourceUpdatingWasStarted -= 
                new MethodInvoker(discDomain_SourceUpdatingWasStarted);
            discDomain.SourceUpdatingWasFinished -= 
                new MethodInvoker(discDomain_SourceUpdatingWasFinished);
            discDomain.NeedToUpdateDBOperationInformation -=
                new InfoEventHandler(discDomain_NeedToUpdateDBOperationInformation);
            discDomain.InterfaceNeedToUpdateSource -= 
                new MethodInvoker(discDomain_InterfaceNeedToUpdateSource);
            //освобождение инкапсулированных в mainDomain ресурсов
            mainDomain.Clear();
		}

        #region Обработчики событий формы

        /// <summary> обработчик события отображения формы</summary>
		private void DiscForm_Load(object sender, System.EventArgs e)
		{
            // Data is loaded here rather than in the constructor, so the grid style and rights are
            // already in place.
            LoadData();
		}

        /// <summary> обработчик события нажатия клавиш</summary>
		private void DiscForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
            // Enter opens the editor for the current row only in normal mode and only when the
            // user may modify; double-click uses the same guard.
            if (!deletedRecordsAreShown && discDomain.IPermissions.MayModify)
            {
                if (e.KeyCode == Keys.Return)
                {
                    ModifyRecord();
                }
            }
		}

        #endregion Обработчики событий формы

        #region Обработчики событий кнопок и пунктов меню
        /// <summary>
        /// Each button and its context-menu twin call the same action method.
        /// </summary>
        private void addButton_Click(object sender, System.EventArgs e)
		{
            AddRecord();
		}
        
        private void deleteButton_Click(object sender, System.EventArgs e)
		{
            DeleteRecord();
		}

        private void modifyButton_Click(object sender, System.EventArgs e)
		{
            ModifyRecord();
		}
        
        private void showHideDeletedButton_Click(object sender, System.EventArgs e)
		{
            ShowHideDeletedRecords();
		}

        private void restoreButton_Click(object sender, System.EventArgs e)
        {
            RestoreRecord();
        }

        private void addMenuItem_Click(object sender, System.EventArgs e)
		{
            AddRecord();
		}
        
        private void deleteMenuItem_Click(object sender, System.EventArgs e)
		{
            DeleteRecord();    
		}

        private void modifyMenuItem_Click(object sender, System.EventArgs e)
        {
            ModifyRecord();
        }
                
        private void showHideDeletedRecordsMenuItem_Click(object sender, System.EventArgs e)
		{
            ShowHideDeletedRecords();
		}

        private void restoreMenuItem_Click(object sender, System.EventArgs e)
        {
            RestoreRecord();
        }
        #endregion Обработчики событий кнопок и пунктов меню

        #region Обработчики событий IDiscFormDomain
        private void mainDomain_NeedToUpdateDBOperationInformation(object sender,
            InfoEventArgs info)
        {
            // Progress text from the main domain is shown on the splash.
            splash.SetText(info.message);
        }
        #endregion Обработчики событий IDiscFormDomain

        #region Обработчики событий IDiscFormDiscDomain

        /// <summary> обработчик перезагрузки источника данных таблицы скидок</summary>
        /// <remarks> 
        /// обработчик доделегирован операции обновления данных списка
        /// </remarks>
        private void discDomain_SourceUpdatingWasStarted()
        {
            // Domain events may fire on the worker thread. Invoke runs the unbinding on the UI
            // thread and blocks the raising thread until it is done.
            MethodInvoker processBeginning = new MethodInvoker(ProcessBeginningUpdatingDiscSource);
            Invoke(processBeginning);
        }

        private void discDomain_SourceUpdatingWasFinished()
        {
            MethodInvoker processEnding = new MethodInvoker(ProcessEndingUpdatingDiscSource);
            // Rebinds the grid to the refreshed source on the UI thread.
            Invoke(processEnding);
        }

        private void discDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
        {
            splash.SetText(info.message);
        }

        private void discDomain_InterfaceNeedToUpdateSource()
        {
            // Passes the refresh request to the UI thread and waits for UpdateDiscSource to
            // finish.
            MethodInvoker updateSource = new MethodInvoker(UpdateDiscSource);
            Invoke(updateSource);
        }
        #endregion Обработчики событий IDiscFormDiscDomain

        #region Обработчики событий элементов управления формы
        private void showOverdueCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            // Every toggle reloads the data with the new overdue flag.
            LoadData();
        }

        private void discDataGrid_Resize(object sender, System.EventArgs e)
        {
            // Sums the widths of every column but the last; the loop ends with i at the last
            // column, which gets the rest. Example: 200 + 150 = 350, with a grid 600 wide and a
            // 17-pixel scroll bar, 600 - 17 - 350 - 4 = 229.
            int i = 0;
            int sumWidth = 0;
            string styleName = showDiscDomain.Source.Table.TableName;
            while (i < discDataGrid.TableStyles[styleName].GridColumnStyles.Count - 1)
            {
                sumWidth += discDataGrid.TableStyles[styleName].GridColumnStyles[i].Width;
                ++i;
            }
            discDataGrid.TableStyles[styleName].
                GridColumnStyles[i].Width = discDataGrid.Width 
                    - SystemInformation.VerticalScrollBarWidth 
                    - sumWidth - 4;
        }
        
        private void discDataGrid_DoubleClick(object sender, System.EventArgs e)
        {
            // Same guard as the Enter key: there is no editing in deleted mode or without modify
            // permission.
            if (!deletedRecordsAreShown && discDomain.IPermissions.MayModify)
            {
                ModifyRecord();
            }
        }
        
        private void discDataGrid_MouseDown(object sender, MouseEventArgs e)
		{
			DataGrid grid = (DataGrid) sender;
			// HitTest reports Row -1 when the point is not on a row, such as a header or an empty
			// area, and the current row is then left unchanged.
			DataGrid.HitTestInfo pos = grid.HitTest(e.X, e.Y);
			if(pos.Row != -1)
            {
				grid.CurrentRowIndex = pos.Row;
            }
		}

        private void discDateColoredColumn_GetValue(object sender, GetValueEventArgs e)
        {
            DataRow row = e.Row;
            try
            {
                // A null row or a DBNull cell becomes an empty string before parsing; the cast
                // expects the column to hold strings.
                string discDate = 
                    row == null || row.IsNull(showDiscDomain.DiscDateColumnName) ?
                        string.Empty :
                        (string) row[showDiscDomain.DiscDateColumnName];
                // The parsed date is formatted for the cell. A converter error puts its own
                // message in the cell and any other failure shows "???"; both kinds are logged.
                DiscDate date = DiscDataConverter.ParseDateField(discDate);
                e.Value = DiscDataConverter.DateToInfoString(date);
            }
            catch (DiscDataConverterException ex)
            {
                Log.Write(ex, this);
                e.Value = ex.Message;
            }
            catch (Exception ex)
            {
                Log.Write(ex, this);
                e.Value = "???";
            }
        }

        private void discTimeColoredColumn_GetValue(object sender, GetValueEventArgs e)
        {
            DataRow row = e.Row;
            try
            {
                string discTime = 
                    row == null || row.IsNull(showDiscDomain.DiscTimeColumnName) ?
                        string.Empty :
                        (string) row[showDiscDomain.DiscTimeColumnName];
                // Parses the field into a list of times and formats them together; errors are
                // handled as in the date column.
                ArrayList times = DiscDataConverter.ParseTimeField(discTime);
                e.Value = DiscDataConverter.TimesToInfoString(times);
            }
            catch (DiscDataConverterException ex)
            {
                Log.Write(ex, this);
                e.Value = ex.Message;
            }
            catch (Exception ex)
            {
                Log.Write(ex, this);
                e.Value = "???";
            }
        }

        #endregion Обработчики событий элементов управления формы

        #region Поля и структуры формы
        /// <summary>
        /// Lets GetCurrentDiscId pass an int-returning method to Invoke.
        /// </summary>
        private delegate int Int32Delegate();
        private IDiscFormDomain mainDomain;
        private IDiscFormDiscDomain discDomain;
        private IDiscFormShowDiscDomain showDiscDomain;
        /// <summary>
        /// false shows not-deleted records; true shows deleted ones and disables editing.
        /// </summary>
        private bool deletedRecordsAreShown;
        /// <summary>
        /// Matches one or more parenthesised pairs of four-digit numbers, each pair separated by a
        /// comma and the pairs joined by semicolons, such as (1234,5678);(0000,9999).
        /// </summary>
        private Regex discTimePattern;
        /// <summary>
        /// Shown and hidden by the worker-thread methods during load, delete and restore; domain
        /// info events set its text.
        /// </summary>
        private Splash splash;
        #endregion Поля и структуры формы

        #region Конструкторы и деструкторы формы
        public DiscForm(IDiscFormDomain mainDomain)
        {
            InitializeComponent();
            deletedRecordsAreShown = false;
            // Created after InitializeComponent and given this form as its argument.
            splash = new Splash(this);
            //инициализация ссылок на домены
            this.mainDomain = mainDomain;
            mainDomain.NeedToUpdateDBOperationInformation +=
                new InfoEventHandler(mainDomain_NeedToUpdateDBOperationInformation);
            discDomain = mainDomain.IDiscDomain;
            discDomain.SourceUpdatingWasStarted += 
                new MethodInvoker(discDomain_SourceUpdatingWasStarted);
            discDomain.SourceUpdatingWasFinished += 
                new MethodInvoker(discDomain_SourceUpdatingWasFinished);
            discDomain.NeedToUpdateDBOperationInformation +=
                new InfoEventHandler(discDomain_NeedToUpdateDBOperationInformation);
            discDomain.InterfaceNeedToUpdateSource += 
                new MethodInvoker(discDomain_InterfaceNeedToUpdateSource);
            // showDiscDomain must be set before InitializeDataGridStile, which reads its column
            // names and its source table's name.
            showDiscDomain = discDomain.IShow;
            discTimePattern = new Regex(
                @"^((\([0-9]{4}\,[0-9]{4}\)){1}(\;\([0-9]{4}\,[0-9]{4}\))*){1}$");
            InitializeDataGridStile();
            // Rights are applied after the grid style; data is loaded later, in DiscForm_Load.
            ApplyRights();
        }
        #endregion Конструкторы и деструкторы формы
    }
}
