/*
 * Shows a fixed grid with one row per tax-group key, fills each row's rate and active flag from a
 * domain data table, and writes edits back through the domain's modify and add objects. The
 * constructor subscribes to domain events, builds the rows and hides saving without modify rights.
 * Loading and saving run on thread-pool threads. When the domain raises SourceUpdatingWasFinished,
 * the grid is refreshed on the UI thread, matching grid rows to table rows by the key kept in each
 * row's Tag. Rates appear as percents in the grid and are stored as integers scaled by 100.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using QuaneRen.MP2003.SAManager.Domain;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
    public class TaxGrpForm : Form
    {
        private delegate Int32 Int32Delegate();


        public class TaxGrp
        {
            /// <summary>
            /// Each member yields one grid row in TuneDataGridView, and its numeric value is both
            /// the row Tag and the primary key looked up with Rows.Find.
            /// </summary>
            public enum GrpKey
            {
                FREE = 0,

                A = 1,
                B = 2,
                C = 3,
                D = 4,
                E = 5,
                F = 6,
            }

            /// <summary>
            /// Returns the member name, such as "A", which becomes the name cell text and is saved
            /// as TaxGrpName.
            /// </summary>
            public static string GetKeyDescription(GrpKey key)
            {
                return key.ToString();
            }
        }

        // treat int as a percent IN THE DB
        private class Percent
        {
            /// <summary>
            /// Multiplies by 100 and rounds to the nearest integer, so 7.25 becomes 725.
            /// Convert.ToInt32 throws OverflowException when the product is outside the Int32
            /// range, and CellValidating relies on that.
            /// </summary>
            public static Int32 ConvertFromUsualIntoDbValue(float usualValue)
            {
                return (Convert.ToInt32(usualValue * 100));
            }

            /// <summary>
            /// Divides in floating point, so 725 becomes 7.25 and 1800 becomes 18.
            /// </summary>
            public static float ConvertFromDbIntoUsualValue(Int32 dbValue)
            {
                return (Convert.ToSingle(dbValue / 100f));
            }

            /// <summary>
            /// MaxValue and MinValue are inclusive limits that CellValidating checks against the
            /// typed percent.
            /// </summary>
            public static float MaxValue
            {
                get { return 100; }
            }

            public static float MinValue
            {
                get { return 0; }
            }
        }

        private GroupBox actionGroupBox;
        private Button cancelButton;
        private Button saveButton;
        private GroupBox infoGroupBox;
        private DataGridView taxGrpDataGridView;
        private DataGridViewTextBoxColumn nameColumn;
        private DataGridViewTextBoxColumn rateColumn;
        private DataGridViewCheckBoxColumn isActiveColumn;

        private System.ComponentModel.Container components = null;

        /// <summary>
        /// mainDomain commits with Save and is cleared on closing. taxGrpDomain provides
        /// permissions and the add and modify objects. showTaxGrpDomain owns the Source table.
        /// </summary>
        private ITaxGrpFormDomain mainDomain;
        private ITaxGrpFormTaxGrpDomain taxGrpDomain;
        private ITaxGrpFormShowTaxGrpDomain showTaxGrpDomain;

        /// <summary>
        /// Shown and hidden from the worker threads during load and save. Its text is updated by
        /// both NeedToUpdateDBOperationInformation handlers.
        /// </summary>
        private Splash splash;

        /// <summary>
        /// InitializeComponent must run first because TuneDataGridView adds rows to the columns it
        /// creates. Each subscription made here is removed again in TaxGrpForm_Closing.
        /// </summary>
        public TaxGrpForm(ITaxGrpFormDomain mainDomain)
        {
            InitializeComponent();

            this.mainDomain = mainDomain;

            mainDomain.NeedToUpdateDBOperationInformation += new InfoEventHandler(mainDomain_NeedToUpdateDBOperationInformation);

            taxGrpDomain = mainDomain.ITaxGrpDomain;
            taxGrpDomain.SourceUpdatingWasFinished += new MethodInvoker(taxGrpDomain_SourceUpdatingWasFinished);
            taxGrpDomain.NeedToUpdateDBOperationInformation += new InfoEventHandler(taxGrpDomain_NeedToUpdateDBOperationInformation);

            showTaxGrpDomain = taxGrpDomain.IShowDomain;

            splash = new Splash(this);

            ApplyRights();
            TuneDataGridView();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TaxGrpForm));
            this.actionGroupBox = new System.Windows.Forms.GroupBox();
            this.cancelButton = new System.Windows.Forms.Button();
            this.saveButton = new System.Windows.Forms.Button();
            this.infoGroupBox = new System.Windows.Forms.GroupBox();
            this.taxGrpDataGridView = new System.Windows.Forms.DataGridView();
            this.nameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.rateColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.isActiveColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.actionGroupBox.SuspendLayout();
            this.infoGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.taxGrpDataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // actionGroupBox
            // 
            this.actionGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.actionGroupBox.Controls.Add(this.cancelButton);
            this.actionGroupBox.Controls.Add(this.saveButton);
            this.actionGroupBox.Location = new System.Drawing.Point(4, 318);
            this.actionGroupBox.Name = "actionGroupBox";
            this.actionGroupBox.Size = new System.Drawing.Size(528, 56);
            this.actionGroupBox.TabIndex = 1;
            this.actionGroupBox.TabStop = false;
            this.actionGroupBox.Text = "Действие";
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cancelButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.cancelButton.Location = new System.Drawing.Point(436, 21);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 1;
            this.cancelButton.Text = "Закрыть";
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // saveButton
            // 
            this.saveButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.saveButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.saveButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.saveButton.Location = new System.Drawing.Point(349, 21);
            this.saveButton.Name = "saveButton";
            this.saveButton.Size = new System.Drawing.Size(85, 23);
            this.saveButton.TabIndex = 0;
            this.saveButton.Text = "Сохранить";
            this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
            // 
            // infoGroupBox
            // 
            this.infoGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.infoGroupBox.Controls.Add(this.taxGrpDataGridView);
            this.infoGroupBox.Location = new System.Drawing.Point(4, 0);
            this.infoGroupBox.Name = "infoGroupBox";
            this.infoGroupBox.Size = new System.Drawing.Size(528, 317);
            this.infoGroupBox.TabIndex = 0;
            this.infoGroupBox.TabStop = false;
            this.infoGroupBox.Text = "Информация";
            // 
            // taxGrpDataGridView
            // 
            this.taxGrpDataGridView.AllowUserToAddRows = false;
            this.taxGrpDataGridView.AllowUserToDeleteRows = false;
            this.taxGrpDataGridView.AllowUserToOrderColumns = true;
            this.taxGrpDataGridView.AllowUserToResizeRows = false;
            this.taxGrpDataGridView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.taxGrpDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.taxGrpDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.nameColumn,
            this.rateColumn,
            this.isActiveColumn});
            this.taxGrpDataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.taxGrpDataGridView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.taxGrpDataGridView.GridColor = System.Drawing.Color.Black;
            this.taxGrpDataGridView.Location = new System.Drawing.Point(3, 16);
            this.taxGrpDataGridView.MultiSelect = false;
            this.taxGrpDataGridView.Name = "taxGrpDataGridView";
            this.taxGrpDataGridView.RowHeadersVisible = false;
            this.taxGrpDataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.taxGrpDataGridView.ShowEditingIcon = false;
            this.taxGrpDataGridView.Size = new System.Drawing.Size(522, 298);
            this.taxGrpDataGridView.TabIndex = 0;
            this.taxGrpDataGridView.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.taxGrpDataGridView_CellValidating);
            // 
            // nameColumn
            // 
            this.nameColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.nameColumn.FillWeight = 50F;
            this.nameColumn.HeaderText = "Имя";
            this.nameColumn.Name = "nameColumn";
            this.nameColumn.ReadOnly = true;
            // 
            // rateColumn
            // 
            this.rateColumn.FillWeight = 350F;
            this.rateColumn.HeaderText = "Процент";
            this.rateColumn.MaxInputLength = 4;
            this.rateColumn.Name = "rateColumn";
            this.rateColumn.Width = 350;
            // 
            // isActiveColumn
            // 
            this.isActiveColumn.FillWeight = 60F;
            this.isActiveColumn.HeaderText = "Активна";
            this.isActiveColumn.MinimumWidth = 60;
            this.isActiveColumn.Name = "isActiveColumn";
            this.isActiveColumn.Width = 60;
            // 
            // TaxGrpForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(536, 379);
            this.Controls.Add(this.actionGroupBox);
            this.Controls.Add(this.infoGroupBox);
            this.DoubleBuffered = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(505, 196);
            this.Name = "TaxGrpForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Налоговые группы";
            this.Load += new System.EventHandler(this.TaxGrpForm_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.TaxGrpForm_Closing);
            this.actionGroupBox.ResumeLayout(false);
            this.infoGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.taxGrpDataGridView)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// For every key that has a table row, copies that row's values into the grid row tagged
        /// with the same key. Keys with no table row keep the defaults from TuneDataGridView:
        /// inactive and 0.
        /// </summary>
        void ProcessEndingUpdatingTaxGrpSource()
        {
            System.Data.DataTable table = showTaxGrpDomain.Source;

            Array arr = Enum.GetValues(typeof(TaxGrp.GrpKey));
            foreach (Int32 value in arr)
            {
                System.Data.DataRow row = table.Rows.Find(value);
                if (row != null)
                {
                    foreach (DataGridViewRow gridRow in taxGrpDataGridView.Rows)
                    {
                        if ((Int32)gridRow.Tag == value)
                        {
                            // A Delflag value of 0 means the group is active, which is why the
                            // check box is set to the result of the comparison.
                            Boolean delflag = (Int16)row[showTaxGrpDomain.DelflagColumnName] == 0;
                            Int32 usualTaxGrpRate = (Int32)row[showTaxGrpDomain.TaxGrpRateColumnName];

                            gridRow.Cells[isActiveColumn.Name].Value = delflag;
                            // The stored integer is shown as a percent string, so 1850 is
                            // displayed as "18.5".
                            gridRow.Cells[rateColumn.Name].Value = Percent.ConvertFromDbIntoUsualValue(usualTaxGrpRate).ToString();

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only the save button is hidden. The grid itself stays editable.
        /// </summary>
        private void ApplyRights()
        {
            IPermissions permission = taxGrpDomain.IPermissions;

            Boolean isVisible = permission.MayModify;

            saveButton.Visible = isVisible;
        }

        /// <summary>
        /// Builds the fixed set of rows before any data arrives. Each row stores its key as an
        /// Int32 in Tag, which later lookups cast back.
        /// </summary>
        private void TuneDataGridView()
        {
            taxGrpDataGridView.RowsDefaultCellStyle.SelectionBackColor = Consts.DataGridRowColor;

            Array arr = Enum.GetValues(typeof(TaxGrp.GrpKey));
            foreach (Int32 value in arr)
            {
                string name = TaxGrp.GetKeyDescription((TaxGrp.GrpKey)value);

                int row_id = taxGrpDataGridView.Rows.Add();
                DataGridViewRow row = taxGrpDataGridView.Rows[row_id];

                row.Height = 18;

                row.Tag = value;

                row.Cells[nameColumn.Name].Value = name;
                row.Cells[isActiveColumn.Name].Value = false;
                // This is an int 0 here, while loaded rates are strings. Saving and verifying
                // handle both through Convert.ToSingle and ToString.
                row.Cells[rateColumn.Name].Value = 0;

                // The FREE row's rate can't be edited by the user, but
                // ProcessEndingUpdatingTaxGrpSource can still overwrite it.
                if (value == (Int32)TaxGrp.GrpKey.FREE)
                {
                    row.Cells[rateColumn.Name].ReadOnly = true;
                }
            }
        }

        /// <summary>
        /// BeginInvoke runs _LoadData on a thread-pool thread, so Load returns at once while the
        /// splash shows progress.
        /// </summary>
        void LoadData ()
        {
            MethodInvoker method = new MethodInvoker(_LoadData);

            method.BeginInvoke(null, null);
        }

        void _LoadData()
        {
            try
            {
                splash.Show();

                showTaxGrpDomain.LoadRecordsIntoDataSet();
            }
            catch (Exception x)
            {
                splash.Hide();

                SAMessage.ShowAndLogApplicationError(this, x);
            }
            finally
            {
                splash.Hide();
            }
        }

        /// <summary>
        /// Runs _SaveData on a thread-pool thread, as LoadData does.
        /// </summary>
        void SaveData()
        {
            MethodInvoker method = new MethodInvoker(_SaveData);

            method.BeginInvoke(null, null);
        }

        /// <summary>
        /// Builds a TaxGrpInfo for every grid row. A key already in the table is modified, with
        /// Delflag set to the inverse of the check box. A new key is added only when it is marked
        /// active. After every row is handled, mainDomain.Save commits and the dialog result is
        /// set. On either exception the result is not set, so the form stays open.
        /// </summary>
        void _SaveData()
        {
            try
            {
                splash.Show();

                System.Data.DataTable table = showTaxGrpDomain.Source;

                foreach (DataGridViewRow row in taxGrpDataGridView.Rows)
                {
                    Int32 taxGrpId = (Int32)row.Tag;
                    Boolean isActive = (Boolean)row.Cells[isActiveColumn.Name].Value;
                    String name = (String)row.Cells[nameColumn.Name].Value;
                    // The cell may hold a string or the initial int. Either way it becomes a float
                    // and is then scaled, so "18.5" is stored as 1850.
                    Int32 usualRate = Percent.ConvertFromUsualIntoDbValue(Convert.ToSingle(row.Cells[rateColumn.Name].Value));

                    System.Data.DataRow tableRow = table.Rows.Find(taxGrpId);

                    TaxGrpInfo taxgrp = default(TaxGrpInfo);

                    taxgrp.TaxGrpId = taxGrpId;
                    taxgrp.TaxGrpName = name;
                    taxgrp.TaxGrpRate = usualRate;
                    taxgrp.TaxGrpType = 0;
                    taxgrp.Delflag = !isActive;

                    if (tableRow != null)
                    {
                        ITaxGrpFormModifyTaxGrpDomain modifyDomain = taxGrpDomain.IModifyDomain;
                        modifyDomain.Modify(taxgrp);
                    }
                    else
                    {
                        if (isActive)
                        {
                            ITaxGrpFormAddTaxGrpDomain addDomain = taxGrpDomain.IAddDomain;
                            addDomain.Add(taxgrp);
                        }
                    }
                }

                mainDomain.Save();

                SetFormOkDialogResult();
            }
            catch (ServerPolicyException x)
            {
                splash.Hide();

                SAMessage.ShowAndLogServerPolicyWarning(this, x);
            }
            catch (Exception x)
            {
                splash.Hide();

                SAMessage.ShowAndLogApplicationError(this, x);
            }
            finally
            {
                splash.Hide();
            }
        }

        /// <summary>
        /// Checks only that every rate cell has non-blank text and stops at the first empty one.
        /// Numeric and range checks happen per cell in CellValidating.
        /// </summary>
        Boolean VerificationValuesOfUIElements()
        {
            foreach (DataGridViewRow row in taxGrpDataGridView.Rows)
            {
                
                String val = row.Cells[rateColumn.Name].Value.ToString();
                val = val.Trim();
                if (val.Length == 0)
                {
                    string str = UIResourceManager.GetString(4101);

                    SAMessage.ShowInformation(this, str);

                    return false;
                }
                
            }
            return true;
        }

        /// <summary>
        /// Because _SaveData runs off the UI thread, DialogResult is set through Invoke. Setting it
        /// on a modal form closes the form.
        /// </summary>
        void SetFormOkDialogResult()
        {
            if (InvokeRequired)
            {
                MethodInvoker invoker = new MethodInvoker(_SetFormOkDialogResult);
                Invoke(invoker);

                return;
            }

            _SetFormOkDialogResult();
        }

        void _SetFormOkDialogResult()
        {
            DialogResult = DialogResult.OK;
        }

        #region Handling events

        private void TaxGrpForm_Load(object sender, EventArgs e)
        {
            LoadData();
        }

        /// <summary>
        /// Each new delegate has the same target and method as the one added in the constructor, so
        /// the -= removes that subscription. Clear runs last.
        /// </summary>
        private void TaxGrpForm_Closing(object sender, CancelEventArgs e)
        {
            mainDomain.NeedToUpdateDBOperationInformation -= new InfoEventHandler(mainDomain_NeedToUpdateDBOperationInformation);
            taxGrpDomain.SourceUpdatingWasFinished -= new MethodInvoker(taxGrpDomain_SourceUpdatingWasFinished);
            taxGrpDomain.NeedToUpdateDBOperationInformation -= new InfoEventHandler(taxGrpDomain_NeedToUpdateDBOperationInformation);

            mainDomain.Clear();
        }

        private void saveButton_Click(object sender, EventArgs e)
        {
            // An empty rate cell stops the save before any worker thread starts.
            if (!VerificationValuesOfUIElements()) return;

            SaveData();
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        void mainDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
        {
            splash.SetText(info.message);
        }

        /// <summary>
        /// This can be raised off the UI thread. Invoke blocks the raiser until the grid has been
        /// updated on the UI thread.
        /// </summary>
        void taxGrpDomain_SourceUpdatingWasFinished()
        {
            MethodInvoker method = new MethodInvoker(ProcessEndingUpdatingTaxGrpSource);

            Invoke(method);
        }

        void taxGrpDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
        {
            splash.SetText(info.message);
        }

        #endregion

        /// <summary>
        /// Applies only to rate cells, and RowIndex &gt;= 0 excludes the header. The checks run in
        /// this order: blank text, then not a number, then overflow during scaling, then outside 0
        /// to 100. Each failure shows a message and sets e.Cancel, which keeps the edit in the
        /// cell. For example, "150" parses and scales to 15000 but fails the range check. "1e10"
        /// fits the 4-character limit, parses, and overflows when scaled, so it gets the range
        /// message.
        /// </summary>
        private void taxGrpDataGridView_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            if (e.ColumnIndex == rateColumn.Index && e.RowIndex >= 0)
            {
               
                DataGridViewRow row = taxGrpDataGridView.Rows[e.RowIndex];

                String val = e.FormattedValue.ToString();
                val = val.Trim();

                if (val.Length == 0)
                {
                    string str = UIResourceManager.GetString(4103);

                    SAMessage.ShowInformation(this, str);

                    e.Cancel = true;

                    return;
                }

                try
                {
                    Convert.ToSingle(val);
                }
                catch
                {
                    string resource = UIResourceManager.GetString(4102);
                    
                    SAMessage.ShowInformation(this, resource);
                    
                    e.Cancel = true;

                    return;
                }

                try
                {
                    Percent.ConvertFromUsualIntoDbValue(Convert.ToSingle(val));
                }
                catch
                {
                    string resource = UIResourceManager.GetString(4100);
                    resource = String.Format(resource, "0", "100");
                    
                    SAMessage.ShowInformation(this, resource);
                    
                    e.Cancel = true;

                    return;
                }

                float floatVal = Convert.ToSingle(val);

                if (floatVal < Percent.MinValue || floatVal > Percent.MaxValue)
                {
                    string resource = UIResourceManager.GetString(4100);
                    resource = String.Format(resource, "0", "100");
                    
                    SAMessage.ShowInformation(this, resource);
                    
                    e.Cancel = true;

                    return;
                }
                
            }
        }



    }
}
