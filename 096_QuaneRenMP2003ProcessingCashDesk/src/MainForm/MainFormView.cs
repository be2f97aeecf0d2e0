/*
 * Builds the borderless main window: a caption strip on top, a sections menu filling the middle,
 * and command buttons and a status line along the bottom. The public setters pass their changes
 * through DoOperationTheViewThread, so callers can update the caption, sections, commands and
 * status without being on the form's thread. Shown forms are chained through ChildForm. ChildInfo
 * and FastKeyDown walk down that chain, so a new form attaches to the deepest shown form, and fast
 * keys reach that form first. The constructor subscribes to the shared device manager's KeyDown
 * event, and closing the form unsubscribes it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.DeviceManagement;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIControlls;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.MainForm
{
    /// <summary>
    /// Главная форма процессинговой кассы: заголовок и место, в котором показываются дочерние формы
    /// контроллеров (уровень 0).
    /// </summary>
    public class MainFormView : BaseView
    {
        /// <summary>
        /// The form shown directly above this one, or null when only the main form is shown.
        /// ChildInfo and FastKeyDown forward to it when it is set.
        /// </summary>
        private BaseView childForm;
        private Panel captionPanel;
        private Label captionLabel;
        private MenuPanel sectionsPanel;
        private FlowLayoutPanel commandPanel;
        private Panel statusPanel;
        private Label cashierLabel;
        private Label workDayLabel;

        public MainFormView()
        {
            captionPanel = new Panel();
            captionLabel = new Label();
            sectionsPanel = new MenuPanel();
            commandPanel = new FlowLayoutPanel();
            statusPanel = new Panel();
            cashierLabel = new Label();
            workDayLabel = new Label();
            // Layout is suspended while the docked children are set up, so docking is worked out
            // once at ResumeLayout rather than after every change.
            SuspendLayout();
            captionLabel.Dock = DockStyle.Fill;
            captionLabel.Font = new Font("Arial", 15F, FontStyle.Bold | FontStyle.Italic);
            captionLabel.TextAlign = ContentAlignment.MiddleLeft;
            captionPanel.Controls.Add(captionLabel);
            captionPanel.Dock = DockStyle.Top;
            captionPanel.Height = 33;
            Controls.Add(captionPanel);
            // Разделы профиля, под ними команды кассы и строка состояния.
            cashierLabel.Dock = DockStyle.Left;
            cashierLabel.Width = 300;
            cashierLabel.TextAlign = ContentAlignment.MiddleLeft;
            cashierLabel.Font = new Font("Arial", 11F, FontStyle.Bold);
            workDayLabel.Dock = DockStyle.Fill;
            workDayLabel.TextAlign = ContentAlignment.MiddleRight;
            workDayLabel.Font = new Font("Arial", 11F, FontStyle.Bold);
            statusPanel.Controls.Add(workDayLabel);
            // WinForms docks controls in reverse order of the collection. cashierLabel is added
            // last, so it is docked first and claims the left 300 pixels, and the Fill label gets
            // the rest of the line.
            statusPanel.Controls.Add(cashierLabel);
            statusPanel.Dock = DockStyle.Bottom;
            statusPanel.Height = 30;
            commandPanel.Dock = DockStyle.Bottom;
            commandPanel.Height = 50;
            sectionsPanel.Dock = DockStyle.Fill;
            sectionsPanel.Padding = new Padding(20);
            Controls.Add(statusPanel);
            Controls.Add(commandPanel);
            Controls.Add(sectionsPanel);
            // Moving the panel to the front of the z-order makes it dock last, so Fill takes only
            // what the caption, status and command panels leave. In the 600-pixel-high client area
            // that is 600 - 33 - 30 - 50 = 487 pixels.
            sectionsPanel.BringToFront();
            BackColor = Color.FromArgb(208, 208, 201);
            ClientSize = new Size(800, 600);
            FormBorderStyle = FormBorderStyle.None;
            // Дочерние формы встают от левого края экрана (ChildBaseForm): главная форма - в его углу.
            StartPosition = FormStartPosition.Manual;
            Location = new Point(0, 0);
            // KeyPreview makes the form receive key events before the focused control does.
            KeyPreview = true;
            Name = "MainFormView";
            ResumeLayout(false);
            // Клавиши, которые формы передают диспетчеру устройств, главная форма отдаёт своим дочерним (FastKeyDown).
            DeviceManager.GetUniqueInstance().KeyDown += manager_KeyDown;
            // DeviceManager is one shared instance. Without this removal, it would keep a
            // reference to the closed form and keep calling it on every key.
            FormClosed += delegate { DeviceManager.GetUniqueInstance().KeyDown -= manager_KeyDown; };
        }

        /// <summary>
        /// Runs every key the device manager raises through FastKeyDown, which passes it down the
        /// child chain. Only the committed flag is copied back into the event args; the bool result
        /// is dropped.
        /// </summary>
        private void manager_KeyDown(object sender, KeyDownEventArgs e)
        {
            bool commited;
            FastKeyDown(sender, e, out commited);
            e.FastKeyCommited = commited;
        }

        /// <summary>
        /// Текст заголовка главной формы.
        /// </summary>
        public string Caption
        {
            get { return captionLabel.Text; }
            // The getter reads the label directly, while the setter is marshalled. The lambda
            // captures value, so the text applied is the one passed to this call.
            set { DoOperationTheViewThread(new MethodInvoker(() => captionLabel.Text = value)); }
        }

        /// <summary>
        /// Разделы главной формы: по кнопке на контроллер раздела.
        /// </summary>
        public IGuiController[] Sections
        {
            get { return sectionsPanel.MenuControllers; }
            set { DoOperationTheViewThread(new MethodInvoker(() => sectionsPanel.MenuControllers = value)); }
        }

        /// <summary>
        /// Добавляет кнопку команды кассы (меню, выход ...).
        /// </summary>
        public FlatButton AddCommand(string text, EventHandler action)
        {
            // The button is created and wired on the calling thread. Only adding it to the panel
            // is marshalled. A 40-pixel button plus the default 3-pixel margins gives 46 pixels,
            // which fits in the 50-pixel command panel.
            FlatButton button = new FlatButton();
            button.Size = new Size(150, 40);
            button.Text = text;
            button.Click += action;
            DoOperationTheViewThread(new MethodInvoker(() => commandPanel.Controls.Add(button)));
            return button;
        }

        /// <summary>
        /// Текст о кассире в строке состояния.
        /// </summary>
        public string CashierText
        {
            get { return cashierLabel.Text; }
            set { DoOperationTheViewThread(new MethodInvoker(() => cashierLabel.Text = value)); }
        }

        /// <summary>
        /// There is no setter. The text changes only through SetWorkDayStatus, together with its
        /// colours.
        /// </summary>
        public string WorkDayText
        {
            get { return workDayLabel.Text; }
        }

        /// <summary>
        /// Состояние рабочего дня в строке состояния, его цвета.
        /// </summary>
        public void SetWorkDayStatus(string text, Color foreColor, Color backColor)
        {
            // Text and both colours are set in one delegate, so the label is never shown with new
            // text in old colours.
            DoOperationTheViewThread(new MethodInvoker(delegate
            {
                workDayLabel.Text = text;
                workDayLabel.ForeColor = foreColor;
                workDayLabel.BackColor = backColor;
            }));
        }

        /// <summary>
        /// Unlike the other setters, this one stores the value directly, without marshalling.
        /// </summary>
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
                // When a child is shown, that child answers. The answer therefore comes from the
                // deepest form in the chain.
                if (childForm != null)
                {
                    return childForm.ChildInfo;
                }
                // The area below the caption, at level 0. Example: at (0,0) with a 33-pixel
                // caption and an 800x600 size, a child gets location (0,34) and size 800x566.
                return new MPFormInfo(new Point(Location.X, Location.Y + captionPanel.Height + 1),
                    new Size(Width, Height - captionPanel.Height - 1), 0, this);
            }
        }

        public override bool FastKeyDown(object sender, KeyEventArgs e, out bool fastKeyCommited)
        {
            fastKeyCommited = false;
            // With no child form, the key is not handled and the committed flag stays false. The
            // main form handles no fast keys itself.
            if (childForm != null)
            {
                return childForm.FastKeyDown(sender, e, out fastKeyCommited);
            }
            return false;
        }
    }
}
