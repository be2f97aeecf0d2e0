using System.Windows.Forms;

namespace QuaneRen.MP2003.ProcessingCenter.ConsoleBase.GUISupport
{
    /// <summary>
    /// Base class for progress viewers which are shown modally,
    /// optionally after a launch delay.
    /// </summary>
    public abstract class ProgressViewerBase
    {
        /// <summary>
        /// Synchronizes viewer control methods.
        /// </summary>
        private object locker = new object();

        /// <summary>
        /// Viewer form created and launched.
        /// </summary>
        private Form viewer;

        /// <summary>
        /// Defines whether the viewer session was finished
        /// because it was closed be user.
        /// </summary>
        private bool isUserClose = true;

        /// <summary>
        /// Demands or not the launch delay.
        /// </summary>
        private bool useDelay;

        /// <summary>
        /// Delay period.
        /// </summary>
        private int delayPeriod;

        /// <summary>
        /// Delay timer.
        /// </summary>
        private Timer timer;

        /// <summary>
        /// <see cref="ProgressViewerBase"/> implementation.
        /// </summary>
        /// <param name="useDelay">
        /// Defines perform or not to perform viewer session with implemented delay <b>DelayPeriod</b>.
        /// </param>
        /// <param name="delayPeriod">
        /// Delay time (in ms) before the viewer session start.
        /// </param>
        protected ProgressViewerBase(bool useDelay, int delayPeriod)
        {
            this.useDelay = useDelay;
            this.delayPeriod = delayPeriod;
        }

        /// <summary>
        /// Occurs when the user closet the viewer before "end event" occurres.
        /// </summary>
        protected virtual void OnClosedByUser()
        {
        }

        /// <summary>
        /// Disables the open forms, creates viewer's form by the <b>CreateViewerForm</b> method and
        /// launches the <b>ProceedViewerShowing</b> method, either at once or
        /// after the delay period.
        /// </summary>
        protected void ShowViewer()
        { 
            lock (this.locker)
            {
                // Reset for each session; only HideViewer clears it, so any other close counts as
                // a user close.
                this.isUserClose = true;

                // Forms are disabled before the delay, so the console blocks input even while no
                // viewer is visible yet.
                this.formDeactivator.DisableForms();

                this.viewer = CreateViewerForm();

                if (!this.useDelay)
                {
                    // ShowDialog blocks here while the lock is held; HideViewer, from a handler on
                    // the same UI thread, re-enters because Monitor locks are reentrant.
                    ProceedViewerShowing();
                }
                else
                {
                    // A WinForms timer ticks on the UI thread, so the viewer is shown on the
                    // thread that created the forms.
                    this.timer = new Timer();
                    this.timer.Interval = this.delayPeriod;
                    this.timer.Tick += timer_Tick;
                    this.timer.Start();
                }
            }
        }

        /// <summary>
        /// Closes the viewer's form, sets the <b>isUserClose</b> flag to
        /// false, and then destroyes the form.
        /// </summary>
        /// <remarks>
        /// If the viewer is shown, it is closed and
        /// the <b>viewer_FormClosed</b> method is executed. 
        /// If the delay timer is launched, this timer is destroyed and the 
        /// forms are enabled again.
        /// Last case occurres when the operation took less time than <b>DelayPeriod</b>,
        /// and the viewer session was not proceeded.
        /// </remarks>
        protected void HideViewer()
        {
            lock (this.locker)
            {
                // A running timer means the operation ended within the delay: the viewer never
                // appeared, so no FormClosed will re-enable the forms and it is done here.
                if (this.timer != null)
                {
                    DestroyTimer();
                    this.formDeactivator.EnableForms();
                }

                if (this.viewer != null)
                {
                    // Cleared before Close, so viewer_FormClosed sees a programmatic close and
                    // skips OnClosedByUser.
                    this.isUserClose = false;
                    this.viewer.Close();
                    this.viewer.Dispose();
                    this.viewer = null;
                }
            }
        }

        /// <summary>
        /// Subscribes to the <b>FormClosed</b> event of the <b>viewer</b> and 
        /// shows it modally with <b>Form.StartPosition</b> - <b>CenterParent</b>.
        /// </summary>
        private void ProceedViewerShowing()
        {
            this.viewer.StartPosition = FormStartPosition.CenterParent;
            this.viewer.FormClosed += viewer_FormClosed;
            this.viewer.ShowDialog();
        }

        /// <summary>
        /// Stops and destroys the timer.
        /// </summary>
        private void DestroyTimer()
        {
            this.timer.Stop();
            this.timer.Dispose();
            this.timer = null;
        }

        /// <summary>
        /// If the viewer session is closed by the user,
        /// the <b>OnClosedByUser</b> method is executed.
        /// </summary>
        /// <remarks>
        /// During termination by the user the progress maker can do some
        /// work that makes viewing process unnecessary, it is possible to
        /// cancel operations and do some designers' work.
        /// </remarks>
        private void viewer_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (this.isUserClose)
            {
                OnClosedByUser();
            }
            // Runs for both user and programmatic closes, pairing with the DisableForms call in
            // ShowViewer.
            this.formDeactivator.EnableForms();
        }

        /// <summary>
        /// Occurres when the time delay is over.
        /// </summary>
        /// <remarks>
        /// Destroys the timer and shows the viewer by <b>ProceedViewerShowing</b>.
        /// </remarks>
        void timer_Tick(object sender, System.EventArgs e)
        {
            lock (this.locker)
            {
                // The timer is destroyed first, so a HideViewer during the dialog sees it as null
                // and does not re-enable the forms twice.
                DestroyTimer();
                ProceedViewerShowing();
            }
        }

        protected abstract Form CreateViewerForm();

        private FormsDeactivator formDeactivator = new FormsDeactivator();
    }
}
