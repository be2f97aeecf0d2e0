/*
 * A modal dialog for entering a one-line comment, at most 50 characters when typed. While it is
 * open it listens to the device manager's ArticleMessage event, and each message replaces the text
 * in the box. The subscription starts in Load and ends in FormClosed. Handlers are moved to the UI
 * thread with BeginInvoke. The closed flag stops a handler that is still running from subscribing
 * again after the form has closed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using QuaneRen.Globals;
using QuaneRen.Globals.Forms;
using QuaneRen.MP2003.DocManager;
using QuaneRen.MP2003.DocManager.Enviroment;
using System.Runtime.CompilerServices;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DocManager.Forms
{
    internal class CommentForm : Form
    {
        private System.ComponentModel.IContainer components;
        private TextBox ctlComment;
        private Label label4;
        private Button btnCancel;
        private Button btnOK;
        private Panel panel3;
        /// <summary>
        /// Set to false in Load and true in FormClosed; ProcessScannerMessage checks it before it
        /// subscribes again.
        /// </summary>
        private bool closed;

        public CommentForm()
        {
            InitializeComponent();
        }

        public string Comment
        {
            get { return ctlComment.Text; }
            set { ctlComment.Text = value; }
        }

        /// <summary>
        /// Shows the form modally and returns the result set by the OK or Cancel button; Enter and
        /// Escape trigger these buttons through AcceptButton and CancelButton.
        /// </summary>
        public DialogResult Execute()
        {
            return ShowDialog();
        }

        private void CommentForm_Shown(object sender, EventArgs e)
        {
            ctlComment.Focus();
        }

        private void CommentForm_Load(object sender, EventArgs e)
        {
            closed = false;
            RegisterDeviceEvents();
        }

        private void CommentForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            closed = true;
            UnRegisterDeviceEvents();
        }

        private void RegisterDeviceEvents()
        {
            // Every subscription must be matched by the unsubscribe in FormClosed, or the device
            // manager keeps calling this form after it has closed.
            EnviromentFactory.GetDeviceManager().ArticleMessage += new InputDeviceManagerBase.DeviceManagerEventHandler(OnArticleMessage);
        }

        private void UnRegisterDeviceEvents()
        {
            // Delegate removal matches by target and method, so a new delegate instance detaches
            // the one added earlier.
            EnviromentFactory.GetDeviceManager().ArticleMessage -= new InputDeviceManagerBase.DeviceManagerEventHandler(OnArticleMessage);
        }

        /// <summary>
        /// Signature used to queue ProcessScannerMessage through BeginInvoke.
        /// </summary>
        private delegate void ScannerMessageEventHandler(InputDeviceManagerEventArgs args);

        /// <summary>
        /// MethodImplOptions.Synchronized holds a lock on this instance for the whole call.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        protected virtual void ProcessScannerMessage(InputDeviceManagerEventArgs args)
        {
            try
            {
                // Scanner events are detached while the text is written and reattached in finally,
                // even if the write fails, unless the form has been closed meanwhile.
                UnRegisterDeviceEvents();
                // The scanned message overwrites whatever the user typed; it is not appended.
                ctlComment.Text = args.Message;
            }
            catch (Exception ex)
            {
                Log.Write(ex, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);
            }
            finally
            {
                if (!closed)
                    RegisterDeviceEvents();
            }
        }

        /// <summary>
        /// The event may be raised on a non-UI thread; BeginInvoke queues the update on the form's
        /// thread and returns without waiting.
        /// </summary>
        private void OnArticleMessage(object sender, InputDeviceManagerEventArgs args)
        {
            ScannerMessageEventHandler d = new ScannerMessageEventHandler(ProcessScannerMessage);
            BeginInvoke(d, new object[] { args });
        }

        /// <summary> Clean up any resources being used. </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CommentForm));
            ctlComment = new TextBox();
            label4 = new Label();
            btnCancel = new Button();
            btnOK = new Button();
            panel3 = new Panel();
            SuspendLayout();
            // 
            // ctlComment
            // 
            ctlComment.BorderStyle = BorderStyle.FixedSingle;
            ctlComment.Location = new Point(12, 25);
            ctlComment.MaxLength = 50;
            ctlComment.Name = "ctlComment";
            ctlComment.Size = new Size(425, 20);
            ctlComment.TabIndex = 0;
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            label4.ForeColor = Color.Black;
            label4.Location = new Point(12, 9);
            label4.Name = "label4";
            label4.Size = new Size(83, 13);
            label4.TabIndex = 108;
            label4.Text = "Комментарий: ";
            label4.TextAlign = ContentAlignment.MiddleRight;
            // 
            // btnCancel
            // 
            btnCancel.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Image = (Image)(resources.GetObject("btnCancel.Image"));
            btnCancel.ImageAlign = ContentAlignment.MiddleLeft;
            btnCancel.Location = new Point(319, 71);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(125, 34);
            btnCancel.TabIndex = 2;
            btnCancel.Text = "Отменить";
            btnCancel.TextImageRelation = TextImageRelation.ImageBeforeText;
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            btnOK.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Image = (Image)(resources.GetObject("btnOK.Image"));
            btnOK.ImageAlign = ContentAlignment.MiddleLeft;
            btnOK.Location = new Point(167, 71);
            btnOK.Name = "btnOK";
            btnOK.Size = new Size(125, 34);
            btnOK.TabIndex = 1;
            btnOK.Text = "Принять";
            btnOK.TextImageRelation = TextImageRelation.ImageBeforeText;
            btnOK.UseVisualStyleBackColor = true;
            // 
            // panel3
            // 
            panel3.BorderStyle = BorderStyle.FixedSingle;
            panel3.Location = new Point(3, 62);
            panel3.Name = "panel3";
            panel3.Size = new Size(442, 2);
            panel3.TabIndex = 111;
            // 
            // CommentForm
            // 
            AcceptButton = btnOK;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new Size(447, 112);
            Controls.Add(btnCancel);
            Controls.Add(btnOK);
            Controls.Add(panel3);
            Controls.Add(ctlComment);
            Controls.Add(label4);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "CommentForm";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Введите строку комментария к документу";
            FormClosed += new FormClosedEventHandler(CommentForm_FormClosed);
            Shown += new EventHandler(CommentForm_Shown);
            Load += new EventHandler(CommentForm_Load);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
