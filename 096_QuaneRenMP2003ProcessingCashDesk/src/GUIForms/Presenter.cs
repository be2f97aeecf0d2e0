/*
 * Base presenter that ties a controller to the main form and offers wait and message services. A
 * wait form is shown on a thread-pool thread while the caller blocks on an AutoResetEvent until
 * the form's Load fires, so the caller goes on only once the form has loaded. The members marked
 * Synchronized lock on the presenter instance, and waitForm is the shared state every wait method
 * checks. Profile comes from the controller and falls back to the default profile for the forms
 * created here.
 */
using System;
using System.Windows.Forms;

using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.CommonUnits.ImplementationManagment;
using QuaneRen.MP2003.CommonUnits.PresenterManagement;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.MainForm;
using QuaneRen.MP2003.ProcessingCashDesk.Entities.Profile;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms
{
    public abstract class Presenter<TController, TPresenter>
        where TController : Controller<TPresenter>
        where TPresenter : IPresenter
    {
        #region Private_Fields

        #region PresenterManagment

        /// <summary>
        /// Exposed and replaceable through the Controller property.
        /// </summary>
        private TController controller;

        #endregion

        private MainFormView mainForm;
        /// <summary>
        /// The open wait form, or null when none is shown.
        /// </summary>
        private WaitForm waitForm;
        /// <summary>
        /// Signalled by WaitForm_Load so a blocked caller knows the form has loaded.
        /// </summary>
        private System.Threading.AutoResetEvent waitFormLoadEvent;
        /// <summary>
        /// Last text set through SetWaitText.
        /// </summary>
        private string waitText;

        #endregion

        #region Public_&_Protected_Ctors

        public Presenter(MainFormView mainForm, TController controller)
        {
            this.mainForm = mainForm;
            this.controller = controller;
        }

        #endregion

        #region Public_&_Protected_Methods

        #region IWaitService

        /// <summary>
        /// Отображает форму ожидания.
        /// </summary>
        /// <param name="message">
        /// Сообщение, выводимое в панель ожидания.
        /// </param>
        public virtual void ShowWait(string message)
        {
            // Any open wait form is closed first, so only one is tracked at a time.
            if (waitForm != null)
            {
                HideWait();
            }
            waitForm = new WaitForm();
            // Profile may be null, so the default profile is used instead.
            waitForm.Profile = Profile ?? PCashProfile.GetDefaultProfile();
            waitForm.Load += new EventHandler(WaitForm_Load);
            waitForm.Execute(message);
        }

        /// <summary>
        /// Отображает форму ожидания.
        /// </summary>
        /// <param name="message">
        /// Сообщение, выводимое в панель ожидания.
        /// </param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public virtual void ShowWaitAsync(string message)
        {
            if (waitForm != null)
            {
                HideWait();
            }
            // A fresh event for each call; the Load handler signals it.
            waitFormLoadEvent = new System.Threading.AutoResetEvent(false);
            MethodInvoker wait = delegate
            {
                ShowWait(message);
            };
            // Delegate BeginInvoke runs ShowWait on a thread-pool thread, and WaitOne blocks this
            // caller until the form's Load fires.
            wait.BeginInvoke(null, null);
            waitFormLoadEvent.WaitOne();
        }

        /// <summary>
        /// Обработчик события загрузки формы ожидания.
        /// </summary>
        private void WaitForm_Load(object sender, EventArgs e)
        {
            // Signals only when a caller has created an event to wait on.
            if (waitFormLoadEvent != null)
            {
                waitFormLoadEvent.Set();
            }
        }

        /// <summary>
        /// Скрывает форму ожидания.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public virtual void HideWait()
        {
            if (waitForm != null)
            {
                // The form is closed on its own thread; clearing the field lets the next ShowWait
                // create a new one.
                waitForm.CloseInTheViewThread();
                waitForm = null;
            }
        }

        /// <summary>
        /// Устанавливает текст в панеле ожидания.
        /// </summary>
        /// <param name="message">
        /// Текст панели ожидания.
        /// </param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public virtual void SetWaitText(string message)
        {
            // With no wait form open the message is dropped and WaitText keeps its old value.
            if (waitForm != null)
            {
                waitText = message;
                waitForm.Message = message;
            }
        }

        /// <summary>
        /// Тескст панели ожидания
        /// </summary>
        public virtual string WaitText
        {
            get { return waitText; }
            // Setting goes through SetWaitText, so it has no effect while no wait form is open.
            set { SetWaitText(value); }
        }
        #endregion

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public virtual void ShowWait(string message, WaitMethodInvoker method)
        {
            // Only the outermost call owns the wait form: it shows it, runs the method on this
            // thread and hides it in finally even if the method throws.
            if (waitForm == null)
            {
                waitFormLoadEvent = new System.Threading.AutoResetEvent(false);
                MethodInvoker wait = delegate
                {
                    ShowWait(message);
                };
                wait.BeginInvoke(null, null);
                waitFormLoadEvent.WaitOne();
                try
                {
                    method.Invoke();
                }
                finally
                {
                    waitFormLoadEvent = null;
                    HideWait();
                }
            }
            else
            {
                // A form is already open, so it is reused with the new text and left open for the
                // outer call to close.
                SetWaitText(message);
                method.Invoke();                
            }
        }

        #region IMessageService

        /// <summary>
        /// Сервис отображения сообщений.
        /// </summary>
        public virtual IMessageService MessageService
        {
            get
            {
                // Each read builds a new MessageForm, so callers get a fresh instance every time.
                MessageForm view = new MessageForm();
                view.Profile = Profile ?? PCashProfile.GetDefaultProfile();
                return view;
            }
        }
        #endregion        

        #region PresenterManagment

        /// <summary>
        /// Контроллер, связанный с текущим представлением.
        /// </summary>
        [Controller]
        public TController Controller
        {
            get { return controller; }
            // Settable, so the controller may be swapped after construction.
            set { controller = value; }
        }
               
        #endregion

        #endregion

        #region Protected_Properties

        protected PCashProfile Profile
        {
            // Read through the controller each time, so it follows a controller replaced via the
            // setter and may be null.
            get { return Controller.Profile; }
        }

        public MainFormView MainForm
        {
            get { return mainForm; }
        }

        #endregion
    }
}
