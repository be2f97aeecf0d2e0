/*
 * A modal dialog for entering a profile's name and active flag. Execute sets the title for a new
 * or existing profile and shows the dialog. The OK button carries DialogResult.OK and is the
 * AcceptButton, and the Closing handler validates only those closes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace QuaneRen.MP2003.ProfileMaker
{
	public class ProfileItemForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOk;

		private System.ComponentModel.Container components = null;

		private bool isNew;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.CheckBox ctlActive;
		private System.Windows.Forms.TextBox ctlProfName;

		public ProfileItemForm()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.ctlProfName = new System.Windows.Forms.TextBox();
            this.ctlActive = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Location = new System.Drawing.Point(8, 96);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(260, 2);
            this.panel1.TabIndex = 14;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(158, 104);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(104, 26);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Отмена";
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(8, 104);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(104, 26);
            this.btnOk.TabIndex = 2;
            this.btnOk.Tag = "";
            this.btnOk.Text = "Применить";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(7, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(88, 16);
            this.label1.TabIndex = 15;
            this.label1.Text = "Имя профиля:";
            // 
            // ctlProfName
            // 
            this.ctlProfName.Location = new System.Drawing.Point(8, 24);
            this.ctlProfName.MaxLength = 40;
            this.ctlProfName.Name = "ctlProfName";
            this.ctlProfName.Size = new System.Drawing.Size(256, 20);
            this.ctlProfName.TabIndex = 0;
            // 
            // ctlActive
            // 
            this.ctlActive.Checked = true;
            this.ctlActive.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ctlActive.Location = new System.Drawing.Point(8, 56);
            this.ctlActive.Name = "ctlActive";
            this.ctlActive.Size = new System.Drawing.Size(104, 16);
            this.ctlActive.TabIndex = 1;
            this.ctlActive.Text = "Активен";
            // 
            // ProfileItemForm
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(274, 135);
            this.Controls.Add(this.ctlActive);
            this.Controls.Add(this.ctlProfName);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProfileItemForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Новый профиль";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.ProfileItemForm_Closing);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

		/// <summary>
		/// The title comes from culture string 11 for a new profile and 12 otherwise.
		/// </summary>
		public DialogResult Execute(bool isNew)
		{
			this.isNew = isNew;
			if(isNew) this.Text = CultureStrings.GetString(11);
			else this.Text = CultureStrings.GetString(12);
			return this.ShowDialog();
		}

		public string ProfName	
		{
			get {return this.ctlProfName.Text;}
			set {this.ctlProfName.Text = value;}
		}

		public bool IsProfActive
		{
			get {return this.ctlActive.Checked;}
			set {this.ctlActive.Checked = value;}
		}

		/// <summary>
		/// Writes the trimmed name back into the box, so ProfName returns it without outer spaces.
		/// An all-space name becomes empty and blocks the close.
		/// </summary>
		private bool OnOk()
		{
			this.ctlProfName.Text = this.ctlProfName.Text.Trim();
			if (this.ctlProfName.Text.Length == 0)
			{
				QuaneRen.Globals.Forms.MPMessage.ShowError(CultureStrings.GetString(9));
				this.ctlProfName.Focus();
				return false;
			}
			return true;
		}

		private void ProfileItemForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (this.DialogResult == DialogResult.OK && !OnOk()) {e.Cancel = true; return;} 
		}
	}
}
