/*
 * WinForms view for the Disc list on top of ShowTemplateView: a grid bound through
 * dicsBindingSource, a name text box and a find button. The presenter pushes lists in through
 * DiscObjects, reads the selection and filter back, listens to FindData and asks this view to show
 * the parameters dialog. Binding source writes and the dialog are both run through
 * DoOperationTheViewThread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.ChildForms.DiscountEditor;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.Views;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.DiscManagement
{
    public class DiscView : ShowTemplateView, IDiscView
    {
        //constructor
        #region Constructor

        public DiscView()
        {
            InitializeComponent();
        }

        #endregion

        //public properties
        #region public properties

        public List<Disc> DiscObjects
        {
            set
            {
                // The assignment is wrapped and passed to DoOperationTheViewThread rather than
                // done directly on the caller's thread. The presenter sets this from its load
                // methods.
                MethodInvoker methodInvDiscObjects = delegate
                                                            {
                                                                dicsBindingSource.DataSource = value;
                                                            };

                DoOperationTheViewThread(methodInvDiscObjects);
            }
        }

        public Disc ChosenItem
        {
            get
            {
                // Position is -1 when the binding source has no current row, for example with an
                // empty list. Null is returned then, so callers skip their action.
                return dicsBindingSource.Position < 0 ? null : (Disc)dicsBindingSource.Current;
            }
        }

        public string DiscNameFilter
        {
            get
            {
                // Trimmed, so spaces alone give an empty filter. The box accepts at most 30
                // characters.
                return tbDiscName.Text.Trim();
            }
        }

        #endregion

        //public methods
        #region public methods

        public bool ShowAddModifyDiscParametersForm(Disc disc, string captionText)
        {
            // Stays false unless the dialog closes with OK.
            bool result = false;

            MethodInvoker methodInvShowAddModifyDiscParametersForm = delegate
                                                                         {
                                                                             AddModifyDiscount addModifyDiscForm =
                                                                                 new AddModifyDiscount(this, captionText, false);

                                                                             // Created for its constructor's effect on the form;
                                                                             // no reference is kept here.
                                                                             new AddModifyDiscountPresenter(addModifyDiscForm);
                                                                             result = addModifyDiscForm.AddModifyDiscountParameters(disc) == DialogResult.OK;
                                                                         };

            DoOperationTheViewThread(methodInvShowAddModifyDiscParametersForm);

            // Read after DoOperationTheViewThread returns, so it reflects the dialog only when the
            // delegate has completed by then.
            return result;
        }

        #endregion

        //public events
        #region public events

        public event EventHandler FindData;

        #endregion

        private void findButton_Click(object sender, EventArgs e)
        {
            // The presenter's View_FindData handler reloads the list on this event.
            EventHelper.RaiseEvent(FindData);
        }

        //private methods
        #region private methods

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #endregion

        //designer generated code
        #region Windows Form Designer generated code
        private IContainer components;
        /// <summary>
        /// Design-time DataSource is typeof(Disc), so the columns bind to Disc properties before
        /// the presenter assigns a list.
        /// </summary>
        private BindingSource dicsBindingSource;
        private DataGridTextBoxColumn dataGridTextBoxColumn1;
        private DataGridTextBoxColumn dataGridTextBoxColumn2;
        private DataGridTableStyle dataGridTableStyle2;
        private EnchancedColoredTextBoxColumn enchancedColoredTextBoxColumn2;
        private EnchancedColoredTextBoxColumn enchancedColoredTextBoxColumn3;
        private EnchancedColoredTextBoxColumn enchancedColoredTextBoxColumn4;
        private Button findButton;
        private Label discNameLabel;
        private TextBox tbDiscName;

        /// <summary>
        /// Column widths 200 + 150 + 329 = 679, which is 20 less than the 699 wide grid. The
        /// MappingName values Name, DateString and TimeString pick the Disc property each column
        /// shows.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DiscView));
            dicsBindingSource = new System.Windows.Forms.BindingSource(this.components);
            dataGridTextBoxColumn1 = new System.Windows.Forms.DataGridTextBoxColumn();
            dataGridTextBoxColumn2 = new System.Windows.Forms.DataGridTextBoxColumn();
            dataGridTableStyle2 = new DataGridTableStyle();
            enchancedColoredTextBoxColumn2 = new EnchancedColoredTextBoxColumn();
            enchancedColoredTextBoxColumn3 = new EnchancedColoredTextBoxColumn();
            enchancedColoredTextBoxColumn4 = new EnchancedColoredTextBoxColumn();
            findButton = new System.Windows.Forms.Button();
            discNameLabel = new System.Windows.Forms.Label();
            tbDiscName = new System.Windows.Forms.TextBox();
            this.infoGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgItems)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(dicsBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // actionGroupBox
            // 
            this.actionGroupBox.Location = new System.Drawing.Point(4, 321);
            this.actionGroupBox.Size = new System.Drawing.Size(705, 56);
            this.actionGroupBox.TabIndex = 3;
            // 
            // infoGroupBox
            // 
            this.infoGroupBox.Size = new System.Drawing.Size(705, 288);
            // 
            // dgItems
            // 
            this.dgItems.DataSource = dicsBindingSource;
            this.dgItems.Size = new System.Drawing.Size(699, 269);
            this.dgItems.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
            this.dataGridTableStyle2});
            // 
            // dicsBindingSource
            // 
            dicsBindingSource.DataSource = typeof(Disc);
            // 
            // dataGridTextBoxColumn1
            // 
            dataGridTextBoxColumn1.Format = "";
            dataGridTextBoxColumn1.FormatInfo = null;
            dataGridTextBoxColumn1.Width = 75;
            // 
            // dataGridTextBoxColumn2
            // 
            dataGridTextBoxColumn2.Format = "";
            dataGridTextBoxColumn2.FormatInfo = null;
            dataGridTextBoxColumn2.Width = 75;
            // 
            // dataGridTableStyle2
            // 
            this.dataGridTableStyle2.DataGrid = this.dgItems;
            this.dataGridTableStyle2.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
            this.enchancedColoredTextBoxColumn2,
            this.enchancedColoredTextBoxColumn3,
            this.enchancedColoredTextBoxColumn4});
            this.dataGridTableStyle2.GridLineColor = System.Drawing.Color.Black;
            this.dataGridTableStyle2.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dataGridTableStyle2.MappingName = "Disc";
            this.dataGridTableStyle2.RowHeadersVisible = false;
            // 
            // enchancedColoredTextBoxColumn2
            // 
            this.enchancedColoredTextBoxColumn2.Format = "";
            this.enchancedColoredTextBoxColumn2.FormatInfo = null;
            this.enchancedColoredTextBoxColumn2.HeaderText = "Наименование";
            this.enchancedColoredTextBoxColumn2.MappingName = "Name";
            this.enchancedColoredTextBoxColumn2.ReadOnly = true;
            this.enchancedColoredTextBoxColumn2.ShowSelect = true;
            this.enchancedColoredTextBoxColumn2.Width = 200;
            // 
            // enchancedColoredTextBoxColumn3
            // 
            this.enchancedColoredTextBoxColumn3.Format = "";
            this.enchancedColoredTextBoxColumn3.FormatInfo = null;
            this.enchancedColoredTextBoxColumn3.HeaderText = "Дни действия";
            this.enchancedColoredTextBoxColumn3.MappingName = "DateString";
            this.enchancedColoredTextBoxColumn3.ReadOnly = true;
            this.enchancedColoredTextBoxColumn3.ShowSelect = true;
            this.enchancedColoredTextBoxColumn3.Width = 150;
            // 
            // enchancedColoredTextBoxColumn4
            // 
            this.enchancedColoredTextBoxColumn4.Format = "";
            this.enchancedColoredTextBoxColumn4.FormatInfo = null;
            this.enchancedColoredTextBoxColumn4.HeaderText = "Время действия";
            this.enchancedColoredTextBoxColumn4.MappingName = "TimeString";
            this.enchancedColoredTextBoxColumn4.ReadOnly = true;
            this.enchancedColoredTextBoxColumn4.ShowSelect = true;
            this.enchancedColoredTextBoxColumn4.Width = 329;
            // 
            // discNameLabel
            // 
            this.discNameLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.discNameLabel.Location = new System.Drawing.Point(1, 299);
            this.discNameLabel.Name = "discNameLabel";
            this.discNameLabel.Size = new System.Drawing.Size(95, 19);
            this.discNameLabel.TabIndex = 0;
            this.discNameLabel.Text = "Наименование:";
            // 
            // tbDiscName
            // 
            this.tbDiscName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.tbDiscName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbDiscName.Location = new System.Drawing.Point(96, 298);
            this.tbDiscName.MaxLength = 30;
            this.tbDiscName.Name = "tbDiscName";
            this.tbDiscName.Size = new System.Drawing.Size(190, 20);
            this.tbDiscName.TabIndex = 1;
            // 
            // findButton
            // 
            this.findButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.findButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.findButton.Location = new System.Drawing.Point(331, 294);
            this.findButton.Name = "findButton";
            this.findButton.Size = new System.Drawing.Size(80, 27);
            this.findButton.TabIndex = 2;
            this.findButton.Text = "Искать";
            this.findButton.Click += new System.EventHandler(this.findButton_Click);
            // 
            // DiscView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(721, 379);
            this.Controls.Add(this.findButton);
            this.Controls.Add(this.discNameLabel);
            this.Controls.Add(this.tbDiscName);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "DiscView";
            this.Text = "Скидки по клиентам";
            this.Controls.SetChildIndex(this.infoGroupBox, 0);
            this.Controls.SetChildIndex(this.actionGroupBox, 0);
            this.Controls.SetChildIndex(this.tbDiscName, 0);
            this.Controls.SetChildIndex(this.discNameLabel, 0);
            this.Controls.SetChildIndex(this.findButton, 0);
            this.infoGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgItems)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(dicsBindingSource)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion


    }
}
