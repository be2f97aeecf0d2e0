using System;
using System.Drawing;
using System.Windows.Forms;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.Views;

namespace QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls
{
    /// <summary>
    /// Основа окон добавления и изменения записи: поля в panel2 внутри infoGroupBox, кнопки ОК и
    /// Отмена в actionGroupBox; ОК закрывает окно, только если DataIsValid.
    /// </summary>
    public class AddModifyTemplateForm : BaseView
    {
        protected GroupBox infoGroupBox;
        protected Panel panel2;
        protected GroupBox actionGroupBox;
        protected Button okButton;
        protected Button cancelButton;

        /// <summary>Для дизайнера.</summary>
        public AddModifyTemplateForm()
            : this(null)
        {
        }

        public AddModifyTemplateForm(Form owner)
        {
            InitializeComponent();
            if (owner != null)
            {
                Owner = owner;
                StartPosition = FormStartPosition.CenterParent;
            }
        }

        /// <summary>
        /// Mono centres a dialog on its owner without keeping it on the screen, as Windows does: a dialog taller than
        /// its window (the discount editor over the discount list) opened above the screen's top.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            Rectangle area = Screen.FromControl(this).WorkingArea;
            Location = new Point(Math.Max(area.Left, Math.Min(Left, area.Right - Width)), Math.Max(area.Top, Math.Min(Top, area.Bottom - Height)));
        }

        /// <summary>Проверка введённого; false оставляет окно открытым.</summary>
        protected virtual bool DataIsValid()
        {
            return true;
        }

        private bool canClose = true;

        /// <summary>
        /// Whether the dialog may close with OK now: a dialog whose OK hands the data to a presenter
        /// clears it until the presenter has saved.
        /// </summary>
        protected bool CanClose
        {
            get { return canClose; }
            set { canClose = value; }
        }

        /// <summary>OK pressed: by default the dialog closes with OK if DataIsValid.</summary>
        protected virtual void Accept()
        {
            if (DataIsValid())
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (DialogResult == DialogResult.OK && !canClose)
                e.Cancel = true;
            base.OnFormClosing(e);
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            Accept();
        }

        private void InitializeComponent()
        {
            infoGroupBox = new GroupBox();
            panel2 = new Panel();
            actionGroupBox = new GroupBox();
            okButton = new Button();
            cancelButton = new Button();
            infoGroupBox.SuspendLayout();
            actionGroupBox.SuspendLayout();
            SuspendLayout();

            // The fields sit in panel2 inside infoGroupBox; OK and Cancel in actionGroupBox below.
            panel2.Dock = DockStyle.Fill;
            panel2.Name = "panel2";
            infoGroupBox.Controls.Add(panel2);
            infoGroupBox.Dock = DockStyle.Fill;
            infoGroupBox.Name = "infoGroupBox";

            okButton.Name = "okButton";
            okButton.Text = "ОК";
            okButton.Size = new Size(88, 24);
            okButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            okButton.Click += okButton_Click;

            cancelButton.Name = "cancelButton";
            cancelButton.Text = "Отмена";
            cancelButton.Size = new Size(88, 24);
            cancelButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            cancelButton.DialogResult = DialogResult.Cancel;

            actionGroupBox.Dock = DockStyle.Bottom;
            actionGroupBox.Height = 52;
            actionGroupBox.Name = "actionGroupBox";
            actionGroupBox.Controls.Add(okButton);
            actionGroupBox.Controls.Add(cancelButton);
            actionGroupBox.Resize += delegate
            {
                cancelButton.Location = new Point(actionGroupBox.Width - cancelButton.Width - 10, 18);
                okButton.Location = new Point(cancelButton.Left - okButton.Width - 8, 18);
            };

            AcceptButton = okButton;
            CancelButton = cancelButton;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(400, 300);
            Controls.Add(infoGroupBox);
            Controls.Add(actionGroupBox);
            infoGroupBox.ResumeLayout(false);
            actionGroupBox.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
