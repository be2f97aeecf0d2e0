/*
 * Shows account types in a read-only grid bound through a BindingSource. Through IAccountTypeView
 * it gives the presenter the list, the current row and the add/modify dialog. Both the list setter
 * and the dialog call run through the base view's DoOperationTheViewThread.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.Views;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.AccountTypeManagement
{
	public class AccountTypeView : ShowTemplateView, IAccountTypeView
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private IContainer components = null;
        /// <summary>
        /// Feeds dgItems. The designer points it at typeof(AccountType), so the four read-only
        /// column styles can map to Id, Name, TypeDescription and KindDescription before real data
        /// arrives.
        /// </summary>
        private BindingSource accountTypeBindingSource;
        private DataGridTableStyle dataGridTableStyle1;
        private EnchancedColoredTextBoxColumn enchancedColoredTextBoxColumn2;
        private EnchancedColoredTextBoxColumn dgcType;
        private EnchancedColoredTextBoxColumn dgcKind;
        private EnchancedColoredTextBoxColumn dgcId;

		public AccountTypeView()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

        #region IAccountTypeView members

        public List<AccountType> AccountTypeObjects
        {
            set
            {
                // The lambda captures value, so the list the caller passed is what gets bound when
                // the operation runs.
                MethodInvoker setDataSourceThrougMethodInvoker = () => { accountTypeBindingSource.DataSource = value; };
                DoOperationTheViewThread(setDataSourceThrougMethodInvoker);
            }
        }

        public AccountType ChosenItem
        {
            get
            {
                // Position is -1 when the bound list is empty or no row is current. Returning null
                // then lets the presenter skip modify, delete and restore.
                if (accountTypeBindingSource.Position < 0)
                {
                    return null;
                }
                return (AccountType)accountTypeBindingSource.Current;
            }
        }

        public bool ShowAddModifyAccountTypeParametersForm(AccountType accountType, string captionText)
        {
            bool result = false;
            MethodInvoker setDataSourceThrougMethodInvoker =
                () =>
                {
                   AddModifyAccountTypeParametersForm addModifyAccountTypeDialog = new AddModifyAccountTypeParametersForm(this, captionText);
                    // result is set inside the lambda. It stays false unless the lambda has run
                    // before DoOperationTheViewThread returns, and it is true only for
                    // DialogResult.OK.
                    result = addModifyAccountTypeDialog.AddModifyAccountTypeParameters(accountType) == DialogResult.OK;
                };
            DoOperationTheViewThread(setDataSourceThrougMethodInvoker);

            return result;
        }

        #endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
                if (components != null)
				    components.Dispose();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AccountTypeView));
            this.accountTypeBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.dataGridTableStyle1 = new DataGridTableStyle();
            this.dgcId = new QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.EnchancedColoredTextBoxColumn();
            this.enchancedColoredTextBoxColumn2 = new QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.EnchancedColoredTextBoxColumn();
            this.dgcType = new QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.EnchancedColoredTextBoxColumn();
            this.dgcKind = new QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.EnchancedColoredTextBoxColumn();
            this.infoGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgItems)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.accountTypeBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // actionGroupBox
            // 
            this.actionGroupBox.Location = new System.Drawing.Point(7, 321);
            this.actionGroupBox.Size = new System.Drawing.Size(680, 56);
            // 
            // infoGroupBox
            // 
            this.infoGroupBox.Size = new System.Drawing.Size(686, 318);
            // 
            // dgItems
            // 
            this.dgItems.DataSource = this.accountTypeBindingSource;
            this.dgItems.Size = new System.Drawing.Size(680, 299);
            this.dgItems.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
            this.dataGridTableStyle1});
            // 
            // accountTypeBindingSource
            // 
            this.accountTypeBindingSource.DataSource = typeof(QuaneRen.MP2003.SAManager.Domain.Objects.AccountType);
            // 
            // dataGridTableStyle1
            // 
            this.dataGridTableStyle1.DataGrid = this.dgItems;
            this.dataGridTableStyle1.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
            this.dgcId,
            this.enchancedColoredTextBoxColumn2,
            this.dgcType,
            this.dgcKind});
            this.dataGridTableStyle1.GridLineColor = System.Drawing.Color.Black;
            this.dataGridTableStyle1.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dataGridTableStyle1.MappingName = "AccountType";
            this.dataGridTableStyle1.RowHeadersVisible = false;
            // 
            // dgcId
            // 
            this.dgcId.Format = "";
            this.dgcId.FormatInfo = null;
            this.dgcId.HeaderText = "Ид.";
            this.dgcId.MappingName = "Id";
            this.dgcId.ReadOnly = true;
            this.dgcId.ShowSelect = true;
            this.dgcId.Width = 75;
            // 
            // enchancedColoredTextBoxColumn2
            // 
            this.enchancedColoredTextBoxColumn2.Format = "";
            this.enchancedColoredTextBoxColumn2.FormatInfo = null;
            this.enchancedColoredTextBoxColumn2.HeaderText = "Наименование";
            this.enchancedColoredTextBoxColumn2.MappingName = "Name";
            this.enchancedColoredTextBoxColumn2.ReadOnly = true;
            this.enchancedColoredTextBoxColumn2.ShowSelect = true;
            this.enchancedColoredTextBoxColumn2.Width = 275;
            // 
            // dgcType
            // 
            this.dgcType.Format = "";
            this.dgcType.FormatInfo = null;
            this.dgcType.HeaderText = "Тип";
            this.dgcType.MappingName = "TypeDescription";
            this.dgcType.ReadOnly = true;
            this.dgcType.ShowSelect = true;
            this.dgcType.Width = 75;
            // 
            // dgcKind
            // 
            this.dgcKind.Format = "";
            this.dgcKind.FormatInfo = null;
            this.dgcKind.HeaderText = "Вид";
            this.dgcKind.MappingName = "KindDescription";
            this.dgcKind.ReadOnly = true;
            this.dgcKind.ShowSelect = true;
            this.dgcKind.Width = 232;
            // 
            // AccountTypeView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(695, 379);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "AccountTypeView";
            this.Text = "Типы счетов";
            this.infoGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgItems)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.accountTypeBindingSource)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion
	}
}
