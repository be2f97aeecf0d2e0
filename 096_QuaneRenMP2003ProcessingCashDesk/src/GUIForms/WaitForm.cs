/*
 * A borderless, topmost wait dialog that shows a message while a process runs. Execute takes its
 * colours from the profile and then blocks in ShowDialog. Other threads may change Message or call
 * CloseInTheViewThread, and both go to the form's thread through DoOperationTheViewThread.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using QuaneRen.MP2003.Globals.CashDesk;

using QuaneRen.MP2003.ProcessingCashDesk.Entities.Profile;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms
{
    /// <summary>
    /// Форма для ожидания процесса
    /// </summary>
    public class WaitForm : Form
    {
        private PCashProfile profile;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel waitPanel;
        private System.Windows.Forms.Label waitMsgLabel;
        private System.Windows.Forms.PictureBox pictureBox1;

        /// <summary>
        /// Инициалиция класса WaitForm.
        /// </summary>
        public WaitForm()
        {
            // Обязательный вызов для поддержки конструктора
            InitializeComponent();
        }

        /// <summary>
        /// Профиль кассы
        /// </summary>
        public PCashProfile Profile
        {
            get { return profile; }
            set { profile = value; }
        }

        /// <summary>
        /// Сообщение
        /// </summary>
        public String Message
        {
            get { return waitMsgLabel.Text; }
            set
            {
                DoOperationTheViewThread(new MethodInvoker(() => waitMsgLabel.Text = value));
            }
        }

        /// <summary>
        /// Запускает объект в работу
        /// </summary>
        public void Execute(String msg)
        {
            Message = msg;

            TopMost = true;
            // Красим форму
            BackColor = Profile.Colors[UserColors.userColor4];
            this.waitMsgLabel.ForeColor = Profile.Colors[UserColors.userColor5];
            // ShowDialog blocks the calling thread until the form closes, so the close has to come
            // from another thread or from code the dialog itself runs.
            this.ShowDialog();
        }

        public void CloseInTheViewThread()
        {
            DoOperationTheViewThread(new MethodInvoker(() =>
                {
                    // Close ends the modal loop started in Execute, and Dispose then releases the
                    // form, so it cannot be shown again.
                    Close();
                    Dispose();
                }));
        }

        private void DoOperationTheViewThread(MethodInvoker method)
        {
            // When called from another thread, Invoke runs the delegate on the form's thread and
            // waits until it finishes.
            if (InvokeRequired)
                this.Invoke(method);
            else
                method();
        }

        /// <summary>
        /// Освобождение ресурсов
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WaitForm));
            this.waitPanel = new System.Windows.Forms.Panel();
            this.waitMsgLabel = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.waitPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // waitPanel
            // 
            this.waitPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.waitPanel.Controls.Add(this.waitMsgLabel);
            this.waitPanel.Controls.Add(this.pictureBox1);
            resources.ApplyResources(this.waitPanel, "waitPanel");
            this.waitPanel.Name = "waitPanel";
            // 
            // waitMsgLabel
            // 
            resources.ApplyResources(this.waitMsgLabel, "waitMsgLabel");
            this.waitMsgLabel.Name = "waitMsgLabel";
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // WaitForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.waitPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "WaitForm";
            this.ShowInTaskbar = false;
            this.waitPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
