using System;
using System.Windows.Forms;
using QuaneRen.Globals;
using QuaneRen.MP2003.ProcessingCenter.ConsoleBase.Authentication;

namespace QuaneRen.MP2003.ProcessingCenter.ConsoleBase.GUISupport
{
    /// <summary>
    /// <see cref="IAuthenticationActivityMonitor"/> implementation.
    /// </summary>
    public abstract class AuthenticationActivityMonitor : AuthenticationController, IAuthenticationActivityMonitor, IModalFormController
    {
        /// <summary>
        /// Handles control activity changes (<b>Mouse Moves</b> and <b>KeyDown</b> events).
        /// </summary>
        private ControlActivityMonitor activityMonitor;

        /// <summary>
        /// Kept for the form-disabling behaviour, but nothing in this class calls it; all disabling
        /// shown here happens in ProgressViewerBase.
        /// </summary>
        private FormsDeactivator formsDeactivator;

        private System.Collections.Generic.List<Form> activeForms = new System.Collections.Generic.List<Form>();

        private Form mainForm;

        /// <summary>
        /// Set when the idle limit passes while the main form is hidden, so the lock screen is
        /// deferred until the form is next activated.
        /// </summary>
        private bool needToPreceedAuthentication = false;

        /// <summary>
        /// Monitor launching flag
        /// </summary>
        private bool launchMonitor;

        /// <summary>
        /// Shows if we need to remove forms from the activeForms list 
        /// or the removing will be performed internally.
        /// </summary>
        private bool needToRemove = true;

        /// <summary>
        /// <see cref="AuthenticationActivityMonitor"/> implementation.
        /// </summary>
        /// <param name="wrongAttemptsLimit"></param>
        /// <param name="sleepTime"></param>
        /// <param name="password"></param>
        /// <param name="idleLimit">
        /// Idle time limit of application activity in <b>miliseconds</b>.
        /// </param>
        /// <param name="mainForm">
        /// The main application form (activity monitor listen events on this form).
        /// </param>
        /// <param name="launchMonitor">
        /// Need to launch activity monitor.
        /// </param>
        /// <exception cref="ArgumentNullException"/>
        public AuthenticationActivityMonitor(int wrongAttemptsLimit, int sleepTime, string password, int idleLimit, Form mainForm, bool launchMonitor)
            : base(wrongAttemptsLimit, sleepTime, password)
        {
            if (mainForm == null)
            {
                throw new ArgumentNullException("mainForm");
            }

            this.mainForm = mainForm;
            // Subscribed before the monitor starts, so a deferred lock raised while hidden is
            // honoured on the first activation.
            this.mainForm.Activated += new EventHandler(mainForm_Activated);
            this.formsDeactivator = new FormsDeactivator();
            this.activityMonitor = new ControlActivityMonitor();
            this.activityMonitor.IdleLimit = idleLimit;
            this.activityMonitor.OnIdleLimit += activityMonitor_OnIdleLimit;
            // Only the main form and its current and future children are watched; modal forms are
            // attached separately in ShowModalForm.
            this.activityMonitor.AttachToEvents(this.mainForm);
            this.launchMonitor = launchMonitor;
            if (launchMonitor)
            {
                this.activityMonitor.LaunchMonitor();
            }
        }

        /// <summary>
        /// <see cref="AuthenticationActivityMonitor"/> implementation.
        /// </summary>
        public override string DemandAuthentication(Form ownerForm)
        {
            if (ownerForm == null)
            {
                throw new ArgumentNullException("ownerForm");
            }

            // The idle timer is paused while the authentication dialog is open, so waiting at the
            // login prompt cannot trigger a second lock.
            if (this.launchMonitor)
            {
                this.activityMonitor.StopMonitor();
            }

            string result = base.DemandAuthentication(ownerForm);

            if (this.launchMonitor)
            {
                this.activityMonitor.LaunchMonitor();
            }

            return result;
        }

        /// <summary>
        /// <see cref="IModalFormController"/> implementation
        /// </summary>
        public DialogResult ShowModalForm(Form form)
        {
            //считывание нажатий внутри модального окна
            this.activityMonitor.AttachToEvents(form);

            // A form passed in again is not re-subscribed or added twice, so one close handler
            // removes it exactly once.
            if (this.activeForms.IndexOf(form) < 0)
            {
                form.FormClosed += form_FormClosed;
                this.activeForms.Add(form);
            }

            // Blocks until the dialog closes; detaching only afterwards keeps input inside the
            // dialog counting as activity the whole time.
            DialogResult result = form.ShowDialog();
            this.activityMonitor.DetachFromEvents(form);
            return result;
        }

        /// <summary>
        /// <see cref="IModalFormController"/> implementation.
        /// </summary>
        public void CloseAllModalForms()
        {
            // form.Close raises FormClosed synchronously; with removal off, the handler leaves the
            // list alone and Clear empties it once the loop is done.
            this.needToRemove = false;

            foreach (Form form in this.activeForms)
            {
                form.Close();
            }

            this.activeForms.Clear();
            this.needToRemove = true;
        }

        /// <summary>
        /// <see cref="IAuthenticationActivityMonitor"/> implementation.
        /// </summary>
        public void LaunchMonitor()
        {
            if(this.launchMonitor)
            {
                this.activityMonitor.LaunchMonitor();
            }
        }

        /// <summary>
        /// <see cref="IAuthenticationActivityMonitor"/> implementation.
        /// </summary>
        public void StopMonitor()
        {
            if (this.launchMonitor)
            {
                this.activityMonitor.StopMonitor();
            }
        }

        /// <summary>
        /// Event handler. Occurs when idle limit is passed.
        /// </summary>
        private void activityMonitor_OnIdleLimit(object sender, EventArgs e)
        {
            Log.Write(CultureStrings.ApplicationBLockedByIdleLimit, Log.MessageType.Information, this);
            // A hidden main form cannot own the authentication dialog, so the demand waits until
            // mainForm_Activated.
            if (this.mainForm.Visible)
            {
                DemandAuthentication(this.mainForm);
            }
            else
            {
                this.needToPreceedAuthentication = true;
            }
        }

        /// <summary>
        /// Event handler. Occurs when main form is activated.
        /// </summary>
        private void mainForm_Activated(object sender, EventArgs e)
        {
            this.mainForm.Activate();
            if (this.needToPreceedAuthentication)
            {
                this.needToPreceedAuthentication = false;
                DemandAuthentication(this.mainForm);
            }
            else
            {
                // Called on every activation when no lock is pending, so the base controller can
                // bring an already-open authentication form back to the front.
                ShowAuthenticationForm();
            }
        }

        /// <summary>
        /// When modal form is closed we need to stop listen it's activity.
        /// </summary>
        private void form_FormClosed(object sender, FormClosedEventArgs e)
        {
            Form form = sender as Form;
            // The handler stays subscribed during a bulk close; forms closed inside
            // CloseAllModalForms are dropped by Clear rather than here.
            if (form != null && this.needToRemove)
            {
                form.FormClosed -= form_FormClosed;
                this.activeForms.Remove(form);
            }
        }
    }
}
