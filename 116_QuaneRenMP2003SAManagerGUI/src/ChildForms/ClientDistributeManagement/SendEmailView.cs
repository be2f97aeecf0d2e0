/*
 * Dialog that collects the subject and body for a mailing. Accept closes it with DialogResult.OK,
 * and Cancel or Esc closes it with DialogResult.Cancel; the caller then reads Subject and Body
 * straight from the text boxes.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.ClientDistributeManagement
{
  public class SendEmailView : Form
  {
    private IContainer components;

    private Label label9;
    private TextBox tbText;

    private Label label4;
    private TextBox tbTheme;

    protected GroupBox infoGroupBox;
    protected Panel panel2;

    protected GroupBox actionGroupBox;
    protected Button cancelButton;
    protected Button acceptButton;

    public SendEmailView()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Multiline text of up to 10000 characters; Subject is limited to 1000.
    /// </summary>
    public string Body
    {
      get { return tbText.Text; }
    }

    public string Subject
    {
      get { return tbTheme.Text; }
    }

    #region Dispose

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #endregion

    #region WinForms Controls Initialization

    private void InitializeComponent()
    {
      this.label9 = new System.Windows.Forms.Label();
      this.tbText = new System.Windows.Forms.TextBox();
      this.label4 = new System.Windows.Forms.Label();
      this.tbTheme = new System.Windows.Forms.TextBox();
      this.infoGroupBox = new System.Windows.Forms.GroupBox();
      this.panel2 = new System.Windows.Forms.Panel();
      this.actionGroupBox = new System.Windows.Forms.GroupBox();
      this.cancelButton = new System.Windows.Forms.Button();
      this.acceptButton = new System.Windows.Forms.Button();
      this.infoGroupBox.SuspendLayout();
      this.panel2.SuspendLayout();
      this.actionGroupBox.SuspendLayout();
      this.SuspendLayout();
      // 
      // label9
      // 
      this.label9.AutoSize = true;
      this.label9.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.label9.Location = new System.Drawing.Point(9, 45);
      this.label9.Name = "label9";
      this.label9.Size = new System.Drawing.Size(89, 15);
      this.label9.TabIndex = 2;
      this.label9.Text = "Текст письма:";
      // 
      // tbText
      // 
      this.tbText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.tbText.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.tbText.Location = new System.Drawing.Point(102, 44);
      this.tbText.MaxLength = 10000;
      this.tbText.Multiline = true;
      this.tbText.Name = "tbText";
      this.tbText.Size = new System.Drawing.Size(400, 127);
      this.tbText.TabIndex = 3;
      // 
      // label4
      // 
      this.label4.AutoSize = true;
      this.label4.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.label4.Location = new System.Drawing.Point(9, 13);
      this.label4.Name = "label4";
      this.label4.Size = new System.Drawing.Size(40, 15);
      this.label4.TabIndex = 0;
      this.label4.Text = "Тема:";
      // 
      // tbTheme
      // 
      this.tbTheme.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.tbTheme.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.tbTheme.Location = new System.Drawing.Point(102, 11);
      this.tbTheme.MaxLength = 1000;
      this.tbTheme.Name = "tbTheme";
      this.tbTheme.Size = new System.Drawing.Size(400, 20);
      this.tbTheme.TabIndex = 1;
      // 
      // infoGroupBox
      // 
      this.infoGroupBox.Controls.Add(this.panel2);
      this.infoGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
      this.infoGroupBox.Location = new System.Drawing.Point(0, 0);
      this.infoGroupBox.Name = "infoGroupBox";
      this.infoGroupBox.Size = new System.Drawing.Size(518, 198);
      this.infoGroupBox.TabIndex = 0;
      this.infoGroupBox.TabStop = false;
      this.infoGroupBox.Text = "Информация";
      // 
      // panel2
      // 
      this.panel2.Controls.Add(this.label9);
      this.panel2.Controls.Add(this.label4);
      this.panel2.Controls.Add(this.tbText);
      this.panel2.Controls.Add(this.tbTheme);
      this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panel2.Location = new System.Drawing.Point(3, 16);
      this.panel2.Name = "panel2";
      this.panel2.Size = new System.Drawing.Size(512, 179);
      this.panel2.TabIndex = 0;
      // 
      // actionGroupBox
      // 
      this.actionGroupBox.Controls.Add(this.cancelButton);
      this.actionGroupBox.Controls.Add(this.acceptButton);
      this.actionGroupBox.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.actionGroupBox.Location = new System.Drawing.Point(0, 198);
      this.actionGroupBox.Name = "actionGroupBox";
      this.actionGroupBox.Size = new System.Drawing.Size(518, 56);
      this.actionGroupBox.TabIndex = 1;
      this.actionGroupBox.TabStop = false;
      this.actionGroupBox.Text = "Действия";
      // 
      // cancelButton
      // 
      this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.cancelButton.CausesValidation = false;
      this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.cancelButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.cancelButton.Location = new System.Drawing.Point(430, 20);
      this.cancelButton.Name = "cancelButton";
      this.cancelButton.Size = new System.Drawing.Size(82, 23);
      this.cancelButton.TabIndex = 1;
      this.cancelButton.Text = "Отменить";
      // 
      // acceptButton
      // 
      this.acceptButton.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.acceptButton.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.acceptButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.acceptButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.acceptButton.Location = new System.Drawing.Point(350, 20);
      this.acceptButton.Name = "acceptButton";
      this.acceptButton.Size = new System.Drawing.Size(75, 23);
      this.acceptButton.TabIndex = 0;
      this.acceptButton.Text = "Принять";
      // 
      // SendEmailView
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.cancelButton;
      this.ClientSize = new System.Drawing.Size(518, 254);
      this.Controls.Add(this.infoGroupBox);
      this.Controls.Add(this.actionGroupBox);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "SendEmailView";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "Данные для отправки писем";
      this.infoGroupBox.ResumeLayout(false);
      this.panel2.ResumeLayout(false);
      this.panel2.PerformLayout();
      this.actionGroupBox.ResumeLayout(false);
      this.ResumeLayout(false);

    }
    #endregion
  }
}
