using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.CompanyManagement
{
    partial class AddModifyCompanyGrpParametersForm
    {
        private IContainer components;
        private Label label4;
        private TextBox tbName;
        private CheckBox cbIsRoot;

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
            this.label4 = new Label();
            this.tbName = new TextBox();
            this.cbIsRoot = new CheckBox();
            this.infoGroupBox.SuspendLayout();
            this.panel2.SuspendLayout();
            this.actionGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // infoGroupBox
            // 
            this.infoGroupBox.Size = new Size(323, 89);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.cbIsRoot);
            this.panel2.Controls.Add(this.label4);
            this.panel2.Controls.Add(this.tbName);
            this.panel2.Size = new Size(317, 70);
            // 
            // actionGroupBox
            // 
            this.actionGroupBox.TabIndex = 2;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.ImeMode = ImeMode.NoControl;
            this.label4.Location = new Point(11, 14);
            this.label4.Name = "label4";
            this.label4.Size = new Size(98, 15);
            this.label4.TabIndex = 0;
            this.label4.Text = "Наименование:";
            // 
            // tbName
            // 
            this.tbName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.tbName.BorderStyle = BorderStyle.FixedSingle;
            this.tbName.Location = new Point(128, 12);
            this.tbName.MaxLength = 30;
            this.tbName.Name = "tbName";
            this.tbName.Size = new Size(179, 20);
            this.tbName.TabIndex = 1;
            // 
            // cbIsRoot
            // 
            this.cbIsRoot.AutoSize = true;
            this.cbIsRoot.FlatStyle = FlatStyle.Flat;
            this.cbIsRoot.Location = new Point(14, 41);
            this.cbIsRoot.Name = "cbIsRoot";
            this.cbIsRoot.Size = new Size(121, 19);
            this.cbIsRoot.TabIndex = 2;
            this.cbIsRoot.Text = "Корневая группа";
            this.cbIsRoot.UseVisualStyleBackColor = true;
            // 
            // AddModifyCompanyGrpParametersForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(333, 152);
            this.Name = "AddModifyCompanyGrpParametersForm";
            this.Text = "AddModifyCompanyParametersForm";
            this.infoGroupBox.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.actionGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
