/*
 * Shows currencies in a read-only grid bound through a BindingSource and opens a dialog to add or
 * modify one currency. Setting the list and showing the dialog both route their work through the
 * inherited DoOperationTheViewThread. ChosenItem reads the row the binding source currently points
 * at.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.Views;
using QuaneRen.MP2003.SAManager.GUI.Properties;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.CurrencyManagement
{
    public class CurrencyView : ShowTemplateView, ICurrencyView
    {
        #region Private fields

        private BindingSource currencyBindingSource;
        private System.Windows.Forms.DataGridTableStyle dataGridTableStyle1;
        private EnchancedColoredTextBoxColumn enchancedColoredTextBoxColumn2;
        private EnchancedColoredTextBoxColumn enchancedColoredTextBoxColumn3;
        private EnchancedColoredTextBoxColumn enchancedColoredTextBoxColumn4;
        private IContainer components;
        #endregion

        public CurrencyView()
        {
            InitializeComponent();
        }

        #region Public properties

        public List<Currency> CurrencyObjects
        {
            get
            {
                // Returns the list object last assigned through the setter, as held by the binding
                // source.
                return (List<Currency>)currencyBindingSource.DataSource;
            }
            set
            {
                MethodInvoker _method = () => currencyBindingSource.DataSource = value;
                DoOperationTheViewThread(_method);
            }
        }

        public Currency ChosenItem
        {
            get
            {
                // Position is -1 when the bound list is empty, so null means no row is selected.
                if (currencyBindingSource.Position < 0)
                {
                    return null;
                }
                return (Currency)currencyBindingSource.Current;
            }
        }
        #endregion

        #region Public methods

        public bool ShowAddModifyCurrencyParametersForm(Currency currency, string captionText, bool isEnableId)
        {
            // The delegate writes result and the method reads it after DoOperationTheViewThread
            // returns; it stays false unless the dialog ends with DialogResult.OK.
            bool result = false;
            MethodInvoker _method = () =>
                                        {
                                            AddModifyCurrencyParametersForm addModifyTradingObjectForm =
                                                new AddModifyCurrencyParametersForm(this, captionText, isEnableId);
                                            result = addModifyTradingObjectForm.AddModifyCurrencyParameters(currency) ==
                                                     DialogResult.OK;
                                        };
            DoOperationTheViewThread(_method);
            return result;
        }
        #endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// components holds the binding source, so it is disposed only on an explicit Dispose
			// call, while base.Dispose runs in both cases.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CurrencyView));
            this.currencyBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.dataGridTableStyle1 = new System.Windows.Forms.DataGridTableStyle();
            this.enchancedColoredTextBoxColumn2 = new QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.EnchancedColoredTextBoxColumn();
            this.enchancedColoredTextBoxColumn3 = new QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.EnchancedColoredTextBoxColumn();
            this.enchancedColoredTextBoxColumn4 = new QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.EnchancedColoredTextBoxColumn();
            this.infoGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgItems)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.currencyBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // actionGroupBox
            // 
            this.actionGroupBox.Location = new System.Drawing.Point(7, 321);
            this.actionGroupBox.Size = new System.Drawing.Size(574, 56);
            // 
            // infoGroupBox
            // 
            this.infoGroupBox.MinimumSize = new System.Drawing.Size(580, 320);
            this.infoGroupBox.Size = new System.Drawing.Size(580, 320);
            // 
            // dgItems
            // 
            this.dgItems.DataSource = this.currencyBindingSource;
            this.dgItems.Size = new System.Drawing.Size(574, 301);
            this.dgItems.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
            this.dataGridTableStyle1});
            // 
            // currencyBindingSource
            // 
            this.currencyBindingSource.DataSource = typeof(QuaneRen.MP2003.SAManager.Domain.Objects.Currency);
            // 
            // dataGridTableStyle1
            // 
            this.dataGridTableStyle1.DataGrid = this.dgItems;
            this.dataGridTableStyle1.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
            this.enchancedColoredTextBoxColumn4,
            this.enchancedColoredTextBoxColumn2,
            this.enchancedColoredTextBoxColumn3});
            this.dataGridTableStyle1.GridLineColor = System.Drawing.Color.Black;
            this.dataGridTableStyle1.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dataGridTableStyle1.MappingName = "Currency";
            this.dataGridTableStyle1.RowHeadersVisible = false;
            // 
            // enchancedColoredTextBoxColumn2
            // 
            this.enchancedColoredTextBoxColumn2.Format = "";
            this.enchancedColoredTextBoxColumn2.FormatInfo = null;
            this.enchancedColoredTextBoxColumn2.HeaderText = "Наименование";
            this.enchancedColoredTextBoxColumn2.MappingName = "Name";
            this.enchancedColoredTextBoxColumn2.ReadOnly = true;
            this.enchancedColoredTextBoxColumn2.ShowSelect = true;
            this.enchancedColoredTextBoxColumn2.Width = 350;
            // 
            // enchancedColoredTextBoxColumn3
            // 
            this.enchancedColoredTextBoxColumn3.Format = "";
            this.enchancedColoredTextBoxColumn3.FormatInfo = null;
            this.enchancedColoredTextBoxColumn3.HeaderText = "Курс";
            this.enchancedColoredTextBoxColumn3.MappingName = "Rate";
            this.enchancedColoredTextBoxColumn3.ReadOnly = true;
            this.enchancedColoredTextBoxColumn3.ShowSelect = true;
            this.enchancedColoredTextBoxColumn3.Width = 110;
            // 
            // enchancedColoredTextBoxColumn4
            // 
            this.enchancedColoredTextBoxColumn4.Format = "";
            this.enchancedColoredTextBoxColumn4.FormatInfo = null;
            this.enchancedColoredTextBoxColumn4.HeaderText = "Код";
            this.enchancedColoredTextBoxColumn4.MappingName = "id";
            this.enchancedColoredTextBoxColumn4.ReadOnly = true;
            this.enchancedColoredTextBoxColumn4.ShowSelect = true;
            this.enchancedColoredTextBoxColumn4.Width = 95;
            // 
            // CurrencyView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(584, 379);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "CurrencyView";
            this.Text = "Валюты";
            this.infoGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgItems)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.currencyBindingSource)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion
    }
}
