using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.CompanyManagement
{
    partial class CompanyView
    {
        private IContainer components;
        private BindingSource companyBindingSource;
        private DataGridTableStyle dataGridTableStyle1;
        private EnchancedColoredTextBoxColumn enchancedColoredTextBoxColumn1;
        private EnchancedColoredTextBoxColumn enchancedColoredTextBoxColumn2;
        private EnchancedColoredTextBoxColumn enchancedColoredTextBoxColumn3;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new Container();
            this.companyBindingSource = new BindingSource(this.components);
            this.dataGridTableStyle1 = new DataGridTableStyle();
            this.enchancedColoredTextBoxColumn1 = new EnchancedColoredTextBoxColumn();
            this.enchancedColoredTextBoxColumn2 = new EnchancedColoredTextBoxColumn();
            this.enchancedColoredTextBoxColumn3 = new EnchancedColoredTextBoxColumn();
            ((ISupportInitialize)(this.dgItems)).BeginInit();
            ((ISupportInitialize)(this.companyBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // actionGroupBox
            // 
            this.actionGroupBox.Location = new Point(4, 344);
            this.actionGroupBox.Size = new Size(809, 56);
            // 
            // infoGroupBox
            // 
            this.infoGroupBox.Size = new Size(809, 340);
            // 
            // dgItems
            // 
            this.dgItems.DataSource = this.companyBindingSource;
            this.dgItems.Size = new Size(570, 321);
            this.dgItems.TableStyles.AddRange(new DataGridTableStyle[] {
                this.dataGridTableStyle1});
            // 
            // gtvGroups
            // 
            this.gtvGroups.Size = new Size(229, 296);
            // 
            // companyBindingSource
            // 
            this.companyBindingSource.DataSource = typeof(Company);
            // 
            // dataGridTableStyle1
            // 
            this.dataGridTableStyle1.DataGrid = this.dgItems;
            this.dataGridTableStyle1.GridColumnStyles.AddRange(new DataGridColumnStyle[] {
                this.enchancedColoredTextBoxColumn1,
                this.enchancedColoredTextBoxColumn3,
                this.enchancedColoredTextBoxColumn2});
            this.dataGridTableStyle1.GridLineColor = Color.Black;
            this.dataGridTableStyle1.HeaderForeColor = SystemColors.ControlText;
            this.dataGridTableStyle1.MappingName = "Company";
            this.dataGridTableStyle1.RowHeadersVisible = false;
            // 
            // enchancedColoredTextBoxColumn1
            // 
            this.enchancedColoredTextBoxColumn1.Format = "";
            this.enchancedColoredTextBoxColumn1.FormatInfo = null;
            this.enchancedColoredTextBoxColumn1.HeaderText = "Идентификатор";
            this.enchancedColoredTextBoxColumn1.MappingName = "Id";
            this.enchancedColoredTextBoxColumn1.ReadOnly = true;
            this.enchancedColoredTextBoxColumn1.ShowSelect = true;
            this.enchancedColoredTextBoxColumn1.Width = 90;
            // 
            // enchancedColoredTextBoxColumn2
            // 
            this.enchancedColoredTextBoxColumn2.Format = "";
            this.enchancedColoredTextBoxColumn2.FormatInfo = null;
            this.enchancedColoredTextBoxColumn2.HeaderText = "Наименование";
            this.enchancedColoredTextBoxColumn2.MappingName = "Name";
            this.enchancedColoredTextBoxColumn2.ReadOnly = true;
            this.enchancedColoredTextBoxColumn2.ShowSelect = true;
            this.enchancedColoredTextBoxColumn2.Width = 300;
            // 
            // enchancedColoredTextBoxColumn3
            // 
            this.enchancedColoredTextBoxColumn3.Format = "";
            this.enchancedColoredTextBoxColumn3.FormatInfo = null;
            this.enchancedColoredTextBoxColumn3.HeaderText = "УНП";
            this.enchancedColoredTextBoxColumn3.MappingName = "TaxIdentNumber";
            this.enchancedColoredTextBoxColumn3.ReadOnly = true;
            this.enchancedColoredTextBoxColumn3.ShowSelect = true;
            this.enchancedColoredTextBoxColumn3.Width = 120;
            // 
            // CompanyView
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(818, 401);
            this.Name = "CompanyView";
            this.Text = "Контрагенты";
            ((ISupportInitialize)(this.dgItems)).EndInit();
            ((ISupportInitialize)(this.companyBindingSource)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
