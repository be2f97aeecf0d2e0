/*
 * Lists discount cards in a read-only DataGrid and lets the user add, modify, delete and restore
 * them, with rows filtered by a deleted flag plus either a card-code prefix or a chosen client.
 * Loading and deleting run on a thread-pool thread through delegate BeginInvoke while a splash is
 * shown. Domain events that fire during the work are passed to the UI thread with Invoke, which
 * detaches the grid's DataSource when a table refresh starts and reattaches it when the refresh
 * ends. Permissions set which controls are visible once, in the constructor, while each load
 * resets which controls are enabled. Subscriptions made in the constructor are removed in Closing,
 * and then the domain is cleared.
 */
using System;
using System.Data;
using System.Windows.Forms;

using QuaneRen.MP2003.SAManager.Domain;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.Views;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
    public partial class DCardForm : BaseView
    {
        #region Fields

        /// <summary>
        /// Root domain: supplies the card domain and the update-form domain, and provides Save and
        /// Clear.
        /// </summary>
        private IDCardFormDomain mainDomain;
        /// <summary>
        /// Card domain taken from mainDomain.IDCardDomain; it raises the source-updating events and
        /// holds the permissions.
        /// </summary>
        private IDCardFormDCardDomain cardDomain;
        /// <summary>
        /// Show domain: owns the Source table, its column names, LoadData and UpdateSource.
        /// </summary>
        private IDCardFormShowDCardDomain cardShowDomain;

        /// <summary>
        /// Shown while background loads and deletes run; its text is updated by both
        /// NeedToUpdateDBOperationInformation handlers.
        /// </summary>
        Splash splash;

        /// <summary>
        /// When true, filters use a deleted flag of 1, the edit actions are disabled and restore
        /// can be enabled.
        /// </summary>
        bool deletedRecordsAreShown;

        #endregion Fields 

        #region Constructors

        /// <summary>
        /// The order matters: controls must exist before handlers touch them, and cardShowDomain
        /// must be set before InitializeDataGridStiles, which reads its column names and
        /// Source.TableName, and before ApplyRights reads cardDomain.IPermissions.
        /// </summary>
        public DCardForm(IDCardFormDomain mainDomain)
        {
            InitializeComponent();

            this.mainDomain = mainDomain;
            // Each subscription here is removed in DCardForm_Closing with an equal new delegate,
            // which removal matches by target and method.
            mainDomain.NeedToUpdateDBOperationInformation += new InfoEventHandler(mainDomain_NeedToUpdateDBOperationInformation);

            cardDomain = mainDomain.IDCardDomain;
            cardDomain.SourceUpdatingWasStarted += new MethodInvoker(cardDomain_SourceUpdatingWasStarted);
            cardDomain.SourceUpdatingWasFinished += new MethodInvoker(cardDomain_SourceUpdatingWasFinished);
            cardDomain.NeedToUpdateDBOperationInformation += new InfoEventHandler(cardDomain_NeedToUpdateDBOperationInformation);
            cardDomain.InterfaceNeedToUpdateSource += new MethodInvoker(cardDomain_InterfaceNeedToUpdateSource);

            cardShowDomain = cardDomain.IShow;

            // Raised with a card number from input outside this form; the handler moves the work
            // to the UI thread.
            InputCardNumberSubsystemMessageReceived += new InputCardNumberSubsystemMessageWasReceivedEventHandler(DCardForm_InputCardNumberSubsystemMessageReceived);

            splash = new Splash(this);
            deletedRecordsAreShown = false;
            // Shows the profile row limit, the same value _LoadData passes as the maximum.
            loadedRecordsTextBox.Text = SAManagerProfile.GetInstance().Numbers[ApplicationNumbers.MaxAmountRows].ToString();
            InitializeDataGridStiles();
            ApplyRights();   
        }

        #endregion Constructors 

        #region Properties

        /// <summary>
        /// Client name shown in the disabled tbClient box, filled only from the client chooser.
        /// </summary>
        public string ClientName
        {
            get
            {
                return tbClient.Text;
            }
            set
            {
                tbClient.Text = value;
            }
        }

        /// <summary>
        /// The client id is kept in tbClient.Tag. It reads -1 while Tag holds no boxed int, for
        /// example before any client has been chosen, and _LoadData treats -1 as no client.
        /// </summary>
        public int ClientId
        {
            get
            {
                if (tbClient.Tag is int)
                {
                    return (int)tbClient.Tag;
                }
                return -1;
            }
            set
            {
                tbClient.Tag = value;
            }
        }

        #endregion Properties

        #region Methods

        // Private Methods

        private void UpdateCardSource()
        {
            // Runs on the UI thread through cardDomain_InterfaceNeedToUpdateSource; controls are
            // refreshed only when UpdateSource reports a change.
            bool sourceUpdated = cardShowDomain.UpdateSource();

            if (sourceUpdated)
            {
                UpdateMenuAndButtonsState();
            }
        }

        /// <summary>
        /// Unbinds the grid while the domain rebuilds the table, so the grid is not bound to a
        /// table that is being changed.
        /// </summary>
        private void ProcessBeginningUpdatingTable()
        {
            dischargeCardsDataGrid.DataSource = null;
        }

        private void ProcessEndingUpdatingTable()
        {
            // Rebinds to Source once filling ends; the table style is matched to it by TableName.
            dischargeCardsDataGrid.DataSource = cardShowDomain.Source;
        }

        /// <summary>
        /// Opens the editor modally in Add mode with id "-1". On OK the code filter is cleared, so
        /// the prefix becomes empty and LIKE '%' matches every code, and then the list reloads.
        /// </summary>
        private void AddCard()
        {
            try
            {
                UpdateDCardForm modifyForm = new UpdateDCardForm(this, UserActionType.Add, mainDomain.IUpdateDCardFormDomain, "-1");
                modifyForm.ShowInTaskbar = false;

                if (modifyForm.ShowDialog() == DialogResult.OK)
                {
                    tbCode.Text = "";
                    LoadData();
                }
            }
            catch (Exception e)
            {
                string mess = UIResourceManager.GetString(605);
                SAMessage.ShowAndLogApplicationErrorEx(this, mess , e);
            }
        }

        private void DCardForm_InputCardNumberSubsystemMessageReceived(object sender, InputCardNumberSubsystemMessageEventArgs e)
        {
            // The event may be raised off the UI thread; Invoke runs the handler on the UI thread
            // and waits until it returns.
            InputCardNumberSubsystemMessageWasReceivedEventHandler del = new InputCardNumberSubsystemMessageWasReceivedEventHandler(_DCardForm_InputCardNumberSubsystemMessageReceived);
            this.Invoke(del, new object[] { sender, e });
        }

        private void _DCardForm_InputCardNumberSubsystemMessageReceived(object sender, InputCardNumberSubsystemMessageEventArgs e)
        {
            // A received card number becomes the code filter for the reload.
            tbCode.Text = e.Message;
            LoadData();
        }

        private void DeleteCard()
        {
            // Returns at once; the delete and Save run on a thread-pool thread so the splash stays
            // responsive.
            MethodInvoker del = new MethodInvoker(_DeleteCard);
            del.BeginInvoke(null, null);
        }

        private void _DeleteCard()
        {
            try
            {
                splash.Show();
                // Runs on the background thread; GetCurrentDCardId uses Invoke to read the
                // selected row on the UI thread.
                string cardId = GetCurrentDCardId();

                if (cardId == "")
                {
                    return;
                }

                IDCardFormDeletDCardDomain deletDomain = cardDomain.IDelete;
                // The delete is recorded in the card domain and written by mainDomain.Save; no
                // reload is started here.
                deletDomain.Delete(cardId);
                mainDomain.Save();
                return;

            }
            catch (ServerPolicyException ex)
            {
                // The splash is hidden before each message box so it does not cover the message;
                // finally hides it again on every path, including the early return.
                splash.Hide();

                SAMessage.ShowAndLogServerPolicyWarning(this, ex);

                return;
            }
            catch (Exception e)
            {
                splash.Hide();
                string mess = UIResourceManager.GetString(608);
                SAMessage.ShowAndLogApplicationErrorEx(this, mess, e);
                return;
            }
            finally
            {
                splash.Hide();
            }
        }

        private void ModifyCard()
        {
            // Double-click checks only MayModify, so this guard is what stops the editor from
            // opening for a deleted card.
            if (deletedRecordsAreShown)
            {
                return;
            }

            // When no row is current this is "-1", which is still passed to the editor.
            string cardId = GetCurrentDCardId();

            try
            {
                UpdateDCardForm modifyForm = new UpdateDCardForm(this, UserActionType.Modify, mainDomain.IUpdateDCardFormDomain, cardId);
                modifyForm.ShowInTaskbar = false;

                if (modifyForm.ShowDialog() == DialogResult.OK)
                {
                    tbCode.Text = "";
                    LoadData();
                }
            }
            catch (Exception e)
            {
                string mess = UIResourceManager.GetString(606);
                SAMessage.ShowAndLogApplicationErrorEx(this, mess, e);
            }
        }

        void showHideDeletedRecords()
        {
            // Flips between active and deleted cards; the button and menu captions swap in
            // _UpdateMenuAndButtonsState after the reload.
            deletedRecordsAreShown = !deletedRecordsAreShown;
            LoadData();
        }

        private void RestoreCard()
        {
            string cardId = GetCurrentDCardId();
            try
            {
                // Restore mode. Its controls are enabled only while deleted cards are shown and at
                // least one is loaded.
                UpdateDCardForm modifyForm = new UpdateDCardForm(this, UserActionType.Restore, mainDomain.IUpdateDCardFormDomain, cardId);
                modifyForm.ShowInTaskbar = false;

                if (modifyForm.ShowDialog() == DialogResult.OK)
                {
                    tbCode.Text = "";
                    LoadData();
                }
            }
            catch (Exception e)
            {
                string mess = UIResourceManager.GetString(607);
                SAMessage.ShowAndLogApplicationErrorEx(this, mess, e);
            }
        }

        private void LoadData()
        {
            // Asynchronous: callers return before any data arrives, and every control access in
            // _LoadData goes through ControlHelper or Invoke.
            MethodInvoker del = new MethodInvoker(_LoadData);
            del.BeginInvoke(null, null);
        }
       
        private void _LoadData()
        {
            try
            {
                splash.Show();
                string filter;
                // The flag becomes 0 or 1 so it can be compared with the delete-flag column in the
                // filter.
                int deleted = Convert.ToInt32(deletedRecordsAreShown);

                if (cbClient.Checked)
                {
                    if (ClientId == -1)
                    {
                        // No client chosen yet: the load is skipped and the grid keeps its rows,
                        // while finally still hides the splash.
                        return;
                    }

                    filter = string.Format("{0} = {1} AND {2} = {3} ",
                        cardShowDomain.DCardDelflagColumnName, deleted, cardShowDomain.DCardClntIdColumnName, ClientId);
                }
                else
                {
                    // Read through ControlHelper because this runs off the UI thread.
                    string valueCode = ControlHelper.GetPropertyValue<string, TextBox>(tbCode, "Text");
                    // Doubles single quotes so the value stays inside the LIKE literal; for
                    // example O'K gives "... LIKE 'O''K%'", which matches codes starting with O'K.
                    valueCode = valueCode.Replace("'", "''");
                    filter = string.Format("{0} = {1} AND {2} LIKE '{3}%' ",
                        cardShowDomain.DCardDelflagColumnName, deleted, cardShowDomain.DCardCodeColumnName, valueCode);
                }

                // The limit is read from the profile on every load.
                int maxLoadedRecords = SAManagerProfile.GetInstance().Numbers[ApplicationNumbers.MaxAmountRows];   

                // The same filter is used for the limited load and for the full count, so the two
                // numbers can be compared.
                int loadedRecords = cardShowDomain.LoadData(maxLoadedRecords, filter);
                int numberOfAllRecords = cardDomain.GetNumberOfDCardRecords(filter);

                // For example, a limit of 500 with 1200 matching cards shows 500 and 1200 in the
                // panel; when every match is loaded the panel is hidden.
                if (loadedRecords < numberOfAllRecords)
                {
                    ControlHelper.SetPropertyValue(loadedRecordsTextBox, "Text", loadedRecords.ToString());
                    ControlHelper.SetPropertyValue(totalQuantityTextBox, "Text", numberOfAllRecords.ToString());
                    ControlHelper.CallMethod(infoQuantitypanel, "Show", null);
                }
                else
                {
                    ControlHelper.CallMethod(infoQuantitypanel, "Hide", null);
                }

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
        /// Builds the two-column style. The code column is 150 wide and the name column takes the
        /// rest; with a 670-wide grid and a 17-pixel scroll bar that is 670 - 150 - 17 - 4 = 499.
        /// </summary>
        private void InitializeDataGridStiles()
        {
            DataGridTableStyle tableStyle = new DataGridTableStyle();

            SaManagerColoredTextBoxColumn discountCardsColumn = new SaManagerColoredTextBoxColumn();
            discountCardsColumn.HeaderText = UIResourceManager.GetString(601);
            discountCardsColumn.MappingName = cardShowDomain.DCardCodeColumnName;
            discountCardsColumn.Width = 150;
            discountCardsColumn.ShowSelect = true;
            tableStyle.GridColumnStyles.Add(discountCardsColumn);

            SaManagerColoredTextBoxColumn nameColumn = new SaManagerColoredTextBoxColumn();
            nameColumn.HeaderText = UIResourceManager.GetString(602);
            nameColumn.MappingName = cardShowDomain.DCardNameColumnName;
            nameColumn.Width = dischargeCardsDataGrid.Width -
                discountCardsColumn.Width -
                SystemInformation.VerticalScrollBarWidth - 4;
            nameColumn.ShowSelect = true;
            tableStyle.GridColumnStyles.Add(nameColumn);

            // The style applies only when its MappingName equals the bound table's name;
            // dischargeCardsDataGrid_Resize looks the style up by the same name.
            tableStyle.MappingName = cardShowDomain.Source.TableName;
            tableStyle.GridLineColor = System.Drawing.Color.Black;
            tableStyle.AllowSorting = true;
            tableStyle.RowHeadersVisible = false;

            dischargeCardsDataGrid.TableStyles.Clear();
            dischargeCardsDataGrid.ReadOnly = true;
            dischargeCardsDataGrid.CaptionVisible = false;
            dischargeCardsDataGrid.TableStyles.Add(tableStyle);
        }

        private void lookForButton_Click(object sender, EventArgs e)
        {
            LoadData();
        }

        private string GetCurrentDCardId()
        {
            // Called from the UI thread and from the delete thread; the string is converted back
            // from Invoke's object result.
            if (InvokeRequired == true)
            {
                StringDelegate del = new StringDelegate(_GetCurrentDCardId);
                return Convert.ToString(Invoke(del));
            }
            return _GetCurrentDCardId();
        }

        private string _GetCurrentDCardId()
        {
            // Reads the selection through the form's CurrencyManager for Source; with no position
            // or no current row the result is "-1".
            CurrencyManager cm = (CurrencyManager)BindingContext[cardShowDomain.Source];
            if (cm == null || cm.Position == -1)
            {
                return "-1";
            }

            DataRowView dr = (DataRowView)cm.Current;
            string id;

            if (dr != null)
            {
                id = Convert.ToString(dr[cardShowDomain.DCardIdColumnName]);
            }
            else
            {
                id = "-1";
            }
            return id;
        }

        private void UpdateMenuAndButtonsState()
        {
            if (InvokeRequired == true)
            {
                MethodInvoker del = new MethodInvoker(_UpdateMenuAndButtonsState);
                Invoke(del);
                return;
            }
            _UpdateMenuAndButtonsState();
        }

        private void _UpdateMenuAndButtonsState()
        {
            // A fresh view over the loaded table counts the rows whose delete flag matches the
            // current mode, and that count decides which actions are enabled.
            DataView dataView = new DataView(cardShowDomain.Source);
            
            if (deletedRecordsAreShown)
            {
                dataView.RowFilter = string.Format("{0} = 1", cardShowDomain.DCardDelflagColumnName);
                bool dataExists = dataView.Count != 0;

                // While deleted cards are shown, add, delete and modify are disabled and restore
                // follows whether any rows exist. Visibility is set separately by ApplyRights.
                addButton.Enabled = false;
                addMenuItem.Enabled = false;

                deleteButton.Enabled = false;
                deleteMenuItem.Enabled = false;

                modifyButton.Enabled = false;
                modifyMenuItem.Enabled = false;

                string mess = UIResourceManager.GetString(604);
                showHideDeletedButton.Text = mess;
                showHideDeletedRecordsMenuItem.Text = mess;

                restoreButton.Enabled = dataExists;
                restoreMenuItem.Enabled = dataExists;
            }
            else
            {
                dataView.RowFilter = string.Format("{0} = 0", cardShowDomain.DCardDelflagColumnName);
                bool dataExists = dataView.Count != 0;

                // Active mode: add is always enabled, delete and modify need at least one row, and
                // restore is off.
                addButton.Enabled = true;
                addMenuItem.Enabled = true;

                deleteButton.Enabled = dataExists;
                deleteMenuItem.Enabled = dataExists;

                modifyButton.Enabled = dataExists;
                modifyMenuItem.Enabled = dataExists;

                string mess = UIResourceManager.GetString(603);
                showHideDeletedButton.Text = mess;
                showHideDeletedRecordsMenuItem.Text = mess;

                restoreButton.Enabled = false;
                restoreMenuItem.Enabled = false;
            }
        }

        private void ApplyRights()
        {
            // Applied once at construction; each permission makes its own button and menu item
            // visible or hidden.
            IPermissions permissions = cardDomain.IPermissions;

            bool userProfileCreate = permissions.MayCreate;
            bool userProfileModify = permissions.MayModify;
            bool userProfileDelete = permissions.MayDelete;
            bool userProfileBrowseDeleted = permissions.MayBrowseDeleted;
            bool userProfileBrowseRestore = permissions.MayRestore;

            addMenuItem.Visible = userProfileCreate;
            addButton.Visible = userProfileCreate;
            modifyMenuItem.Visible = userProfileModify;
            modifyButton.Visible = userProfileModify;
            deleteMenuItem.Visible = userProfileDelete;
            deleteButton.Visible = userProfileDelete;
            showHideDeletedRecordsMenuItem.Visible = userProfileBrowseDeleted;
            showHideDeletedButton.Visible = userProfileBrowseDeleted;
            restoreMenuItem.Visible = userProfileBrowseRestore;
            restoreButton.Visible = userProfileBrowseRestore;

            // With no permissions the context menu is removed and the whole action box is hidden.
            if (userProfileCreate == false &&
                userProfileModify == false &&
                userProfileDelete == false &&
                userProfileBrowseDeleted == false &&
                userProfileBrowseRestore == false)
            {
                dischargeCardsDataGrid.ContextMenu = null;
                actionGroupBox.Visible = false;
            }

            // The separator shows only when at least one edit action and at least one
            // deleted-records action are visible on both sides of it.
            if ((userProfileCreate || userProfileModify || userProfileDelete) &&
                (userProfileBrowseDeleted || userProfileBrowseRestore))
            {
                sDiscChargeCardActionSeparatorMenuItem.Visible = true;
            }
            else
            {
                sDiscChargeCardActionSeparatorMenuItem.Visible = false;
            }
        }

        private void DCardForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Detaching keeps domain events from calling Invoke on this form after it closes; this
            // runs even if another Closing handler sets Cancel.
            mainDomain.NeedToUpdateDBOperationInformation -= new InfoEventHandler(mainDomain_NeedToUpdateDBOperationInformation);

            cardDomain.SourceUpdatingWasStarted -= new MethodInvoker(cardDomain_SourceUpdatingWasStarted);
            cardDomain.SourceUpdatingWasFinished -= new MethodInvoker(cardDomain_SourceUpdatingWasFinished);
            cardDomain.NeedToUpdateDBOperationInformation -= new InfoEventHandler(cardDomain_NeedToUpdateDBOperationInformation);
            cardDomain.InterfaceNeedToUpdateSource -= new MethodInvoker(cardDomain_InterfaceNeedToUpdateSource);

            InputCardNumberSubsystemMessageReceived -= new InputCardNumberSubsystemMessageWasReceivedEventHandler(DCardForm_InputCardNumberSubsystemMessageReceived);

            mainDomain.Clear();
        }

        private void DCardForm_Load(object sender, EventArgs e)
        {            
            // The first load waits for Load, by which time the window handle exists for the Invoke
            // calls made from the background thread.
            LoadData();
        }

        private void dischargeCardsDataGrid_Resize(object sender, EventArgs e)
        {
            int i = 0;
            int cellsWidth = 0;
            string mappingName = cardShowDomain.Source.TableName;

            // Sums every column except the last; after the loop, i indexes the last column.
            for (; i < dischargeCardsDataGrid.TableStyles[mappingName].GridColumnStyles.Count - 1; i++)
            {
                cellsWidth += dischargeCardsDataGrid.TableStyles[mappingName].GridColumnStyles[i].Width;
            }

            // The last column takes the remaining width, using the same formula as
            // InitializeDataGridStiles.
            dischargeCardsDataGrid.TableStyles[mappingName].GridColumnStyles[i].Width =
                dischargeCardsDataGrid.Width - SystemInformation.VerticalScrollBarWidth - cellsWidth - 4;
        }

        private void dischargeCardsDataGrid_DoubleClick(object sender, EventArgs e)
        {
            // Gated here because the modify button and menu item may be hidden while double-click
            // is still wired.
            if (cardDomain.IPermissions.MayModify)
            {
                ModifyCard();
            }
        }

        private void dischargeCardsDataGrid_MouseDown(object sender, MouseEventArgs e)
        {
            DataGrid dataGrid = (DataGrid)sender;
            // Any mouse button selects the row under the cursor before the context menu opens, so
            // GetCurrentDCardId reads that row; HitTest reports -1 when the cursor is off the
            // rows.
            int currentRowIndex = dataGrid.HitTest(e.X, e.Y).Row;

            if (currentRowIndex != -1)
            {
                dataGrid.CurrentRowIndex = currentRowIndex;
            }
        }

        private void addButton_Click(object sender, EventArgs e)
        {
            AddCard();
        }

        private void deleteButton_Click(object sender, EventArgs e)
        {
            DeleteCard();
        }

        private void modifyButton_Click(object sender, EventArgs e)
        {
            ModifyCard();
        }

        private void showHideDeletedButton_Click(object sender, EventArgs e)
        {
            showHideDeletedRecords();
        }

        private void restoreButton_Click(object sender, EventArgs e)
        {
            RestoreCard();
        }

        private void addMenuItem_Click(object sender, EventArgs e)
        {
            AddCard();
        }

        private void deleteMenuItem_Click(object sender, EventArgs e)
        {
            DeleteCard();
        }

        private void modifyMenuItem_Click(object sender, EventArgs e)
        {
            ModifyCard();
        }

        private void showHideDeletedRecordsMenuItem_Click(object sender, EventArgs e)
        {
            showHideDeletedRecords();
        }

        private void restoreMenuItem_Click(object sender, EventArgs e)
        {
            RestoreCard();
        }

        private void mainDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
        {
            // Sets the splash text without marshaling to the UI thread.
            splash.SetText(info.message);
        }

        private void cardDomain_SourceUpdatingWasStarted()
        {
            MethodInvoker del = new MethodInvoker(ProcessBeginningUpdatingTable);
            // Invoke waits until the grid is unbound, so the domain goes on only after that.
            this.Invoke(del);
        }

        private void cardDomain_SourceUpdatingWasFinished()
        {
            MethodInvoker del = new MethodInvoker(ProcessEndingUpdatingTable);
            this.Invoke(del);
        }

        private void cardDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
        {
            splash.SetText(info.message);
        }

        private void cardDomain_InterfaceNeedToUpdateSource()
        {
            // Runs UpdateCardSource on the UI thread and waits for it to finish.
            MethodInvoker del = new MethodInvoker(UpdateCardSource);
            this.Invoke(del);
        }

        private void countRecordsTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Lets through digits and control characters such as Backspace and blocks every other
            // key.
            e.Handled = !Char.IsDigit(e.KeyChar) && !Char.IsControl(e.KeyChar);
        }

        private void countRecordsTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter reloads; the limit still comes from the profile.
            if (e.KeyCode == Keys.Return)
            {
                LoadData();
            }
        }

        private void systemDateNCodeTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Enter in the code box searches just as the search button does.
                LoadData();
            }
        }

        private void cbClient_CheckedChanged(object sender, EventArgs e)
        {
            // Switches the filter mode: the chooser is enabled and code search is disabled. Only
            // checking the box reloads; after unchecking, a search must be started.
            btnClient.Enabled = cbClient.Checked;
            tbCode.Enabled = !cbClient.Checked;
            lookForButton.Enabled = !cbClient.Checked;

            if (cbClient.Checked)
            {
                LoadData();
            }
        }

        private void btnClient_Click(object sender, EventArgs e)
        {
            try
            {
                ChooseClntForm chooseForm = new ChooseClntForm(this, mainDomain.IUpdateDCardFormDomain.IChooseClntFormDomain);
                // The current id is passed by ref so the chooser can start from it; id and name
                // are stored only on OK, followed by a reload.
                int clientId = ClientId;
                string clientName = ClientName;

                if (chooseForm.GetClntInfo(ref clientId, out clientName) == DialogResult.OK)
                {
                    ClientId = clientId;
                    ClientName = clientName;
                    LoadData();
                }
            }
            catch (Exception ex)
            {
                string mess = UIResourceManager.GetString(653);
                SAMessage.ShowAndLogApplicationErrorEx(this, mess, ex);
            }
        }
        #endregion Methods 

        private delegate int Int32Delegate();
        private delegate void SetTextDelegate(string text);
        private delegate string StringDelegate();

    }
}
