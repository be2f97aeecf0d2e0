using System;
using System.Windows.Forms;
using QuaneRen.MP2003.CashDesk.Globals.Forms;
using static QuaneRen.MP2003.CashDesk.CashDeskSys.DeviceManager;

namespace BankTerminalUserForm
{
	public partial class BankTerminalUserForm
	{
		private System.Windows.Forms.Panel panel6;
		private System.Windows.Forms.Panel panel7;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;
		private FlatButton exitButton;
		private FlatButton btnReport5;
		private System.Windows.Forms.Panel panel9;
		private FlatButton btnReport3;
		private System.Windows.Forms.Panel panel4;
		private FlatButton btnReport1;
		private BankTerminal bankTerminal;
		private Panel panel10;
		private Panel panel11;
		private Panel panel12;
		private FlatButton btnReport4;
		private Panel panel8;
		private FlatButton btnReport2;
		private FlatButton btnReport6;
		private Panel panel14;
		private Panel panel13;
		private Panel panel15;

		#region Windows Form Designer generated code


		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BankTerminalUserForm));
			this.exitButton = new FlatButton();
			this.panel6 = new System.Windows.Forms.Panel();
			this.panel7 = new System.Windows.Forms.Panel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.btnReport5 = new FlatButton();
			this.btnReport6 = new FlatButton();
			this.panel9 = new System.Windows.Forms.Panel();
			this.btnReport3 = new FlatButton();
			this.panel4 = new System.Windows.Forms.Panel();
			this.btnReport1 = new FlatButton();
			this.panel2 = new System.Windows.Forms.Panel();
			this.panel10 = new System.Windows.Forms.Panel();
			this.btnReport4 = new FlatButton();
			this.panel8 = new System.Windows.Forms.Panel();
			this.btnReport2 = new FlatButton();
			this.panel14 = new System.Windows.Forms.Panel();
			this.panel15 = new System.Windows.Forms.Panel();
			this.panel11 = new System.Windows.Forms.Panel();
			this.panel12 = new System.Windows.Forms.Panel();
			this.panel13 = new System.Windows.Forms.Panel();
			((System.ComponentModel.ISupportInitialize)(this.formIcon)).BeginInit();
			this.captionPanel.SuspendLayout();
			this.panel1.SuspendLayout();
			this.panel10.SuspendLayout();
			this.panel12.SuspendLayout();
			this.panel13.SuspendLayout();
			this.SuspendLayout();
			// 
			// captionLabel
			// 
			resources.ApplyResources(this.captionLabel, "captionLabel");
			// 
			// formIcon
			// 
			resources.ApplyResources(this.formIcon, "formIcon");
			// 
			// captionPanel
			// 
			resources.ApplyResources(this.captionPanel, "captionPanel");
			// 
			// bottomPanel
			// 
			resources.ApplyResources(this.bottomPanel, "bottomPanel");
			// 
			// topButtonPanel
			// 
			resources.ApplyResources(this.topButtonPanel, "topButtonPanel");
			// 
			// rightIndentPanel
			// 
			resources.ApplyResources(this.rightIndentPanel, "rightIndentPanel");
			// 
			// infoPanel
			// 
			resources.ApplyResources(this.infoPanel, "infoPanel");
			// 
			// exitButton
			// 
			this.exitButton.Cursor = System.Windows.Forms.Cursors.Hand;
			resources.ApplyResources(this.exitButton, "exitButton");
			this.exitButton.Name = "exitButton";
			this.exitButton.TabStop = false;
			this.exitButton.Click += new System.EventHandler(this.exitButton_Click);
			// 
			// panel6
			// 
			resources.ApplyResources(this.panel6, "panel6");
			this.panel6.Name = "panel6";
			// 
			// panel7
			// 
			resources.ApplyResources(this.panel7, "panel7");
			this.panel7.Name = "panel7";
			// 
			// panel1
			// 
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Controls.Add(this.btnReport5);
			this.panel1.Controls.Add(this.panel9);
			this.panel1.Controls.Add(this.btnReport3);
			this.panel1.Controls.Add(this.panel4);
			this.panel1.Controls.Add(this.btnReport1);
			this.panel1.Controls.Add(this.panel2);
			this.panel1.Name = "panel1";
			// 
			// btnReport5
			// 
			this.btnReport5.Cursor = System.Windows.Forms.Cursors.Hand;
			resources.ApplyResources(this.btnReport5, "btnReport5");
			this.btnReport5.Name = "btnReport5";
			this.btnReport5.TabStop = false;
			this.btnReport5.Click += new System.EventHandler(this.btnReport5_Click);
			// 
			// btnReport6
			// 
			this.btnReport6.Cursor = System.Windows.Forms.Cursors.Hand;
			resources.ApplyResources(this.btnReport6, "btnReport6");
			this.btnReport6.Name = "btnReport6";
			this.btnReport6.TabStop = false;
			this.btnReport6.Click += new System.EventHandler(this.btnReport6_Click);
			// 
			// panel9
			// 
			resources.ApplyResources(this.panel9, "panel9");
			this.panel9.Name = "panel9";
			// 
			// btnReport3
			// 
			this.btnReport3.Cursor = System.Windows.Forms.Cursors.Hand;
			resources.ApplyResources(this.btnReport3, "btnReport3");
			this.btnReport3.Name = "btnReport3";
			this.btnReport3.TabStop = false;
			this.btnReport3.Click += new System.EventHandler(this.btnReport3_Click);
			// 
			// panel4
			// 
			resources.ApplyResources(this.panel4, "panel4");
			this.panel4.Name = "panel4";
			// 
			// btnReport1
			// 
			this.btnReport1.Cursor = System.Windows.Forms.Cursors.Hand;
			resources.ApplyResources(this.btnReport1, "btnReport1");
			this.btnReport1.Name = "btnReport1";
			this.btnReport1.TabStop = false;
			this.btnReport1.Click += new System.EventHandler(this.btnReport1_Click);
			// 
			// panel2
			// 
			resources.ApplyResources(this.panel2, "panel2");
			this.panel2.Name = "panel2";
			// 
			// panel10
			// 
			resources.ApplyResources(this.panel10, "panel10");
			this.panel10.Controls.Add(this.btnReport6);
			this.panel10.Controls.Add(this.panel15);
			this.panel10.Controls.Add(this.btnReport4);
			this.panel10.Controls.Add(this.panel8);
			this.panel10.Controls.Add(this.btnReport2);
			this.panel10.Controls.Add(this.panel14);
			this.panel10.Name = "panel10";
			// 
			// btnReport4
			// 
			this.btnReport4.Cursor = System.Windows.Forms.Cursors.Hand;
			resources.ApplyResources(this.btnReport4, "btnReport4");
			this.btnReport4.Name = "btnReport4";
			this.btnReport4.TabStop = false;
			this.btnReport4.Click += new System.EventHandler(this.btnReport4_Click);
			// 
			// panel8
			// 
			resources.ApplyResources(this.panel8, "panel8");
			this.panel8.Name = "panel8";
			// 
			// btnReport2
			// 
			this.btnReport2.Cursor = System.Windows.Forms.Cursors.Hand;
			resources.ApplyResources(this.btnReport2, "btnReport2");
			this.btnReport2.Name = "btnReport2";
			this.btnReport2.TabStop = false;
			this.btnReport2.Click += new System.EventHandler(this.btnReport2_Click);
			// 
			// panel14
			// 
			resources.ApplyResources(this.panel14, "panel14");
			this.panel14.Name = "panel14";
			// 
			// panel15
			// 
			resources.ApplyResources(this.panel15, "panel15");
			this.panel15.Name = "panel15";
			// 
			// panel11
			// 
			resources.ApplyResources(this.panel11, "panel11");
			this.panel11.Name = "panel11";
			// 
			// panel12
			// 
			this.panel12.Controls.Add(this.exitButton);
			resources.ApplyResources(this.panel12, "panel12");
			this.panel12.Name = "panel12";
			// 
			// panel13
			// 
			resources.ApplyResources(this.panel13, "panel13");
			this.panel13.Controls.Add(this.panel1);
			this.panel13.Controls.Add(this.panel10);
			this.panel13.Name = "panel13";
			// 
			// BankTerminalUserForm
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.panel13);
			this.Controls.Add(this.panel7);
			this.Controls.Add(this.panel6);
			this.Controls.Add(this.panel12);
			this.Controls.Add(this.panel11);
			this.Name = "BankTerminalUserForm";
			this.ChildShowed += new QuaneRen.MP2003.CashDesk.CashDeskGUI.ChildBaseForm.ChildShowedEventHandler(this.PrinterUserRepotrsForm_ChildShowed);
			this.FastKeyPressed += new QuaneRen.MP2003.CashDesk.CashDeskGUI.CashDeskBaseForm.FastKeyPressedEventHandler(this.PrinterUserRepotrsForm_FastKeyPressed);
			this.Shown += new System.EventHandler(this.BankTerminalUserForm_Shown);
			this.Controls.SetChildIndex(this.captionPanel, 0);
			this.Controls.SetChildIndex(this.infoPanel, 0);
			this.Controls.SetChildIndex(this.bottomPanel, 0);
			this.Controls.SetChildIndex(this.panel11, 0);
			this.Controls.SetChildIndex(this.panel12, 0);
			this.Controls.SetChildIndex(this.panel6, 0);
			this.Controls.SetChildIndex(this.panel7, 0);
			this.Controls.SetChildIndex(this.panel13, 0);
			((System.ComponentModel.ISupportInitialize)(this.formIcon)).EndInit();
			this.captionPanel.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.panel10.ResumeLayout(false);
			this.panel12.ResumeLayout(false);
			this.panel13.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion

		private bool isViewBalanceButton = false;
	}
}
