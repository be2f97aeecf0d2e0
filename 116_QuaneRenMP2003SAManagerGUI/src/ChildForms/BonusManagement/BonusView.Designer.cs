using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.BonusManagement
{
    partial class BonusView
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BonusView));
            this.bonusBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.dataGridTextBoxColumn1 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn2 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTableStyle2 = new QuaneRen.MP2003.SAManager.GUI.DataGridTableStyle();
            this.enchancedColoredTextBoxColumn2 = new QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.EnchancedColoredTextBoxColumn();
            this.enchancedColoredTextBoxColumn3 = new QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.EnchancedColoredTextBoxColumn();
            this.enchancedColoredTextBoxColumn4 = new QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.EnchancedColoredTextBoxColumn();
            this.infoGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgItems)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bonusBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // actionGroupBox
            // 
            this.actionGroupBox.Location = new System.Drawing.Point(7, 321);
            this.actionGroupBox.Size = new System.Drawing.Size(613, 56);
            // 
            // infoGroupBox
            // 
            this.infoGroupBox.Size = new System.Drawing.Size(616, 318);
            // 
            // dgItems
            // 
            this.dgItems.DataSource = this.bonusBindingSource;
            this.dgItems.Size = new System.Drawing.Size(610, 299);
            this.dgItems.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
            this.dataGridTableStyle2});
            // 
            // bonusBindingSource
            // 
            this.bonusBindingSource.DataSource = typeof(QuaneRen.MP2003.SAManager.Domain.Objects.Bonus);
            // 
            // dataGridTextBoxColumn1
            // 
            this.dataGridTextBoxColumn1.Format = "";
            this.dataGridTextBoxColumn1.FormatInfo = null;
            this.dataGridTextBoxColumn1.Width = 75;
            // 
            // dataGridTextBoxColumn2
            // 
            this.dataGridTextBoxColumn2.Format = "";
            this.dataGridTextBoxColumn2.FormatInfo = null;
            this.dataGridTextBoxColumn2.Width = 75;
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
            this.dataGridTableStyle2.MappingName = "Bonus";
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
            this.enchancedColoredTextBoxColumn4.Width = 237;
            // 
            // BonusView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(623, 379);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "BonusView";
            this.Text = "Бонусы по клиентам";
            this.infoGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgItems)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bonusBindingSource)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.BindingSource bonusBindingSource;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn1;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn2;
        private DataGridTableStyle dataGridTableStyle2;
        private EnchancedColoredTextBoxColumn enchancedColoredTextBoxColumn2;
        private EnchancedColoredTextBoxColumn enchancedColoredTextBoxColumn3;
        private EnchancedColoredTextBoxColumn enchancedColoredTextBoxColumn4;



    }
}
