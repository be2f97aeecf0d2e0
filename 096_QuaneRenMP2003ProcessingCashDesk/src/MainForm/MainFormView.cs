using System;
using System.Drawing;
using System.Windows.Forms;

using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.MainForm
{
    /// <summary>
    /// Главная форма процессинговой кассы: заголовок и место, в котором показываются дочерние формы
    /// контроллеров (уровень 0).
    /// </summary>
    public class MainFormView : BaseView
    {
        private BaseView childForm;
        private Panel captionPanel;
        private Label captionLabel;

        public MainFormView()
        {
            captionPanel = new Panel();
            captionLabel = new Label();
            SuspendLayout();
            captionLabel.Dock = DockStyle.Fill;
            captionLabel.Font = new Font("Arial", 15F, FontStyle.Bold | FontStyle.Italic);
            captionLabel.TextAlign = ContentAlignment.MiddleLeft;
            captionPanel.Controls.Add(captionLabel);
            captionPanel.Dock = DockStyle.Top;
            captionPanel.Height = 33;
            Controls.Add(captionPanel);
            BackColor = Color.FromArgb(208, 208, 201);
            ClientSize = new Size(800, 600);
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            KeyPreview = true;
            Name = "MainFormView";
            ResumeLayout(false);
        }

        /// <summary>
        /// Текст заголовка главной формы.
        /// </summary>
        public string Caption
        {
            get { return captionLabel.Text; }
            set { DoOperationTheViewThread(new MethodInvoker(() => captionLabel.Text = value)); }
        }

        public override BaseView ChildForm
        {
            get { return childForm; }
            set { childForm = value; }
        }

        /// <summary>
        /// Новая форма становится дочерней к самой глубокой из показанных.
        /// </summary>
        public override MPFormInfo ChildInfo
        {
            get
            {
                if (childForm != null)
                {
                    return childForm.ChildInfo;
                }
                return new MPFormInfo(new Point(Location.X, Location.Y + captionPanel.Height + 1),
                    new Size(Width, Height - captionPanel.Height - 1), 0, this);
            }
        }

        public override bool FastKeyDown(object sender, KeyEventArgs e, out bool fastKeyCommited)
        {
            fastKeyCommited = false;
            if (childForm != null)
            {
                return childForm.FastKeyDown(sender, e, out fastKeyCommited);
            }
            return false;
        }
    }
}
