/*
 * Waiting dialogs that poll the remote service state every 500 ms while a server operation runs.
 * The base form owns the timer, the label, the progress bar and the cancel button. Each subclass
 * supplies IsWaiting, which reports whether the awaited state still holds and may update the label
 * and bar from that state. The timer starts only once the form is shown and stops on close. When
 * IsWaiting returns false the form closes with OK, and the cancel button closes it with Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using QuaneRen.MP2003.TSServer.RemoteAccess;
using QuaneRen.MP2003.TSServer.TSServerPlugin.ServerInteract;

namespace QuaneRen.MP2003.TSServer.TSServerPlugin.StateForms
{
    /// <summary>
    /// Окно ожидания, которое раз в полсекунды спрашивает состояние службы и закрывается с OK,
    /// когда ожидаемое состояние кончилось; кнопка «Прервать» закрывает его с Cancel.
    /// </summary>
    internal abstract class StateWaitingForm : Form
    {
        private RemoteServerController remoteServerController;
        private Timer timer;
        private Label infoValueLabel;
        private ProgressBar progressBar;
        private Button cancelButton;

        protected StateWaitingForm(RemoteServerController remoteServerController, string caption)
        {
            if (remoteServerController == null)
                throw new ArgumentNullException("remoteServerController");
            this.remoteServerController = remoteServerController;

            this.Text = caption;
            this.ClientSize = new Size(400, 110);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.ShowInTaskbar = false;

            infoValueLabel = new Label();
            infoValueLabel.Location = new Point(10, 10);
            infoValueLabel.Size = new Size(380, 30);
            progressBar = new ProgressBar();
            progressBar.Location = new Point(10, 45);
            progressBar.Size = new Size(380, 20);
            cancelButton = new Button();
            cancelButton.Text = "Прервать";
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new Point(315, 75);
            this.Controls.Add(infoValueLabel);
            this.Controls.Add(progressBar);
            this.Controls.Add(cancelButton);
            this.CancelButton = cancelButton;

            // This is a Windows Forms timer, so ticks run on the UI thread and IsWaiting can
            // change controls directly.
            timer = new Timer();
            timer.Interval = 500;
            timer.Tick += new EventHandler(timer_Tick);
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
        /// Polling starts here rather than in the constructor, so the first state query comes after
        /// the window is on screen.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            timer.Start();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Stopping first keeps a later tick from querying the service after the form has
            // closed.
            timer.Stop();
            base.OnFormClosed(e);
        }

        /// <summary>
        /// Each tick asks the service once. A failed query is skipped and retried on the next tick,
        /// so an unreachable service keeps the form open until the user cancels.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            ServerState state;
            try
            {
                state = remoteServerController.GetState();
            }
            catch (Exception)
            {
                // Служба не ответила: спросим в следующий раз.
                return;
            }
            if (!IsWaiting(state))
            {
                timer.Stop();
                // Setting DialogResult closes a dialog shown with ShowDialog and returns OK to the
                // caller.
                this.DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Ожидаемое состояние еще длится; можно обновить окно по состоянию.
        /// </summary>
        protected abstract bool IsWaiting(ServerState state);
    }

    /// <summary>
    /// Ход очистки базы.
    /// </summary>
    internal class DbCleaningForm : StateWaitingForm
    {
        public DbCleaningForm(RemoteServerController remoteServerController)
            : base(remoteServerController, "Очистка базы данных")
        {
        }

        protected override bool IsWaiting(ServerState state)
        {
            // No cleaning info, or a cleaning that isn't launched, means the cleaning has ended,
            // and the form closes.
            if (state.DbCleaningInfo == null || !state.DbCleaningInfo.IsLaunched)
                return false;
            // Maximum is at least 1 and Value is clamped into 0..Maximum, so values from the
            // service stay in the bar's range. StepsCount 0 with CurrentStep 3 gives Maximum 1 and
            // Value 1. CurrentStep -2 gives 0.
            ProgressBar.Maximum = Math.Max(state.DbCleaningInfo.StepsCount, 1);
            ProgressBar.Value = Math.Min(Math.Max(state.DbCleaningInfo.CurrentStep, 0), ProgressBar.Maximum);
            InfoValueLabel.Text = state.DbCleaningInfo.LastMessage;
            return true;
        }
    }

    /// <summary>
    /// Служба обновляет базу данных.
    /// </summary>
    internal class DbUpdatingForm : StateWaitingForm
    {
        public DbUpdatingForm(RemoteServerController remoteServerController)
            : base(remoteServerController, "Обновление базы данных")
        {
            InfoValueLabel.Text = "Служба обновляет базу данных...";
            // Uses marquee style because this state carries no step count to show.
            ProgressBar.Style = ProgressBarStyle.Marquee;
        }

        protected override bool IsWaiting(ServerState state)
        {
            return state.IsDbUpdating;
        }
    }

    /// <summary>
    /// Служба выжидает паузу перед подключением к базе данных.
    /// </summary>
    internal class DbConnectionTimeoutForm : StateWaitingForm
    {
        public DbConnectionTimeoutForm(RemoteServerController remoteServerController)
            : base(remoteServerController, "Ожидание подключения к базе данных")
        {
            InfoValueLabel.Text = "Служба ожидает подключения к базе данных...";
            ProgressBar.Style = ProgressBarStyle.Marquee;
        }

        protected override bool IsWaiting(ServerState state)
        {
            return state.IsWaitingForDbConnectionTimeout;
        }
    }
}
