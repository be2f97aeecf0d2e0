/*
 * Modal wait dialogs that poll the processing server once a second until a condition ends. The
 * abstract base owns the timer, the polling loop and the cancel button; a subclass decides in
 * IsWaiting whether to keep waiting, may update the exposed progress bar and label there, and may
 * override ConfirmCancel. The dialog ends with OK when waiting stops, Cancel when the user
 * confirms cancelling, and Abort when reading the state fails.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using QuaneRen.Globals.Forms;
using QuaneRen.MP2003.ManagmentConsole.ServiceManagerBase;
using QuaneRen.MP2003.ProcessingCenter.ProcessingServicePlugin.ServerOperating;

namespace QuaneRen.MP2003.ProcessingCenter.ProcessingServicePlugin.StateForms
{
    /// <summary>
    /// Окно ожидания, пока сервер обработки находится в некотором состоянии: раз в секунду читает
    /// состояние сервера и закрывается с OK, когда состояние прошло; "Отмена" закрывает с Cancel.
    /// </summary>
    internal abstract class ServerStateWaitForm : Form
    {
        private RemoteServerController remoteServerController;
        private Timer stateTimer;
        private ProgressBar progressBar;
        private Label infoValueLabel;
        private Button cancelButton;

        protected ServerStateWaitForm(RemoteServerController remoteServerController, string caption, string info)
        {
            if (remoteServerController == null)
            {
                throw new ArgumentNullException("remoteServerController");
            }
            this.remoteServerController = remoteServerController;
            InitializeComponent();
            this.Text = caption;
            this.infoValueLabel.Text = info;
        }

        public ProgressBar ProgressBar
        {
            get { return progressBar; }
        }

        public Label InfoValueLabel
        {
            get { return infoValueLabel; }
        }

        /// <summary>
        /// Продолжается ли ожидание при данном состоянии сервера (обновляет окно).
        /// </summary>
        protected abstract bool IsWaiting(ServerState state);

        /// <summary>
        /// Подтверждение отмены ожидания.
        /// </summary>
        protected virtual bool ConfirmCancel()
        {
            return true;
        }

        /// <summary>
        /// Polling starts only once the window is visible, so the first read comes about a second
        /// after it appears.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            stateTimer.Start();
        }

        private void stateTimer_Tick(object sender, EventArgs e)
        {
            // The timer stays stopped for the whole tick because the server call and any message
            // box can outlast the interval, and a modal box pumps messages that would otherwise
            // let another tick run inside this one.
            stateTimer.Stop();
            bool waiting;
            try
            {
                waiting = IsWaiting(remoteServerController.GetState());
            }
            catch (Exception ex)
            {
                MPMessage.ShowErrorEx(this, ex.Message, ex);
                // Setting DialogResult closes the modal window, so one failed read ends the wait
                // with Abort after the error is shown.
                this.DialogResult = DialogResult.Abort;
                return;
            }
            if (!waiting)
            {
                this.DialogResult = DialogResult.OK;
                return;
            }
            // Still waiting: the next read comes one second after this one finished.
            stateTimer.Start();
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            // Polling pauses while the confirmation is open and resumes if the user declines.
            stateTimer.Stop();
            if (ConfirmCancel())
            {
                this.DialogResult = DialogResult.Cancel;
            }
            else
            {
                stateTimer.Start();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The timer is created by hand rather than in a components container, so it is
                // disposed here.
                stateTimer.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.stateTimer = new Timer();
            this.progressBar = new ProgressBar();
            this.infoValueLabel = new Label();
            this.cancelButton = new Button();
            this.SuspendLayout();

            this.stateTimer.Interval = 1000;
            this.stateTimer.Tick += new EventHandler(this.stateTimer_Tick);

            this.infoValueLabel.SetBounds(12, 12, 376, 40);
            this.progressBar.SetBounds(12, 58, 376, 20);
            this.progressBar.Style = ProgressBarStyle.Continuous;
            this.cancelButton.SetBounds(313, 88, 75, 25);
            this.cancelButton.Text = "Отмена";
            this.cancelButton.Click += new EventHandler(this.cancelButton_Click);

            this.Controls.Add(this.infoValueLabel);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.cancelButton);
            this.ClientSize = new Size(400, 125);
            this.ControlBox = false;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// Ход очистки базы данных сервера; отмена просит сервер прервать очистку.
    /// </summary>
    internal class DbCleaningForm : ServerStateWaitForm
    {
        public DbCleaningForm(RemoteServerController remoteServerController)
            : base(remoteServerController, "Очистка базы данных", string.Empty)
        {
        }

        /// <summary>
        /// Cleaning that is no longer running ends the wait with OK; a non-empty error text is
        /// shown first, so the caller gets OK even when cleaning failed.
        /// </summary>
        protected override bool IsWaiting(ServerState state)
        {
            DbCleaningInfo cleaningInfo = state.DbCleaningInfo;
            if (!cleaningInfo.IsLaunched)
            {
                if (!string.IsNullOrEmpty(cleaningInfo.ErrorMessage))
                {
                    MPMessage.ShowError(this, CultureStrings.DbCleaningError + "\n" + cleaningInfo.ErrorMessage);
                }
                return false;
            }
            ProgressBar.Maximum = cleaningInfo.StepsCount;
            // Clamps the step into the bar's range because ProgressBar throws when Value falls
            // outside it: with 10 steps, step 12 shows 10 and step -1 shows 0.
            ProgressBar.Value = Math.Max(ProgressBar.Minimum, Math.Min(cleaningInfo.CurrentStep, ProgressBar.Maximum));
            InfoValueLabel.Text = cleaningInfo.LastMessage;
            return true;
        }

        protected override bool ConfirmCancel()
        {
            // Only a Yes answer cancels; any other answer resumes polling.
            return MPMessage.YesNoQuestion(this, CultureStrings.DbCleaningAbortQuestion) == DialogResult.Yes;
        }
    }

    /// <summary>
    /// Ожидание обновления структуры базы данных сервера.
    /// </summary>
    internal class DbUpdatingForm : ServerStateWaitForm
    {
        public DbUpdatingForm(RemoteServerController remoteServerController)
            : base(remoteServerController, "Обновление базы данных", "Сервер обновляет структуру базы данных. Дождитесь окончания.")
        {
            // No step count is available here, so the bar only animates.
            ProgressBar.Style = ProgressBarStyle.Marquee;
        }

        protected override bool IsWaiting(ServerState state)
        {
            return state.IsDbUpdating;
        }
    }

    /// <summary>
    /// Ожидание соединения сервера с базой данных.
    /// </summary>
    internal class DbConnectionTimeoutForm : ServerStateWaitForm
    {
        public DbConnectionTimeoutForm(RemoteServerController remoteServerController)
            : base(remoteServerController, "Соединение с базой данных", "Сервер ожидает соединения с базой данных.")
        {
            ProgressBar.Style = ProgressBarStyle.Marquee;
        }

        protected override bool IsWaiting(ServerState state)
        {
            return state.IsWaitingForDbConnectionTimeout;
        }
    }
}
