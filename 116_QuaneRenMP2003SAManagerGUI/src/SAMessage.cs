/*
 * Shows error, warning and information messages, logging errors and server policy warnings through
 * Log.Write before showing them. Each overload that takes a Form checks InvokeRequired. Off the
 * form's thread it passes its form-less counterpart to Form.Invoke, which blocks until the message
 * has been shown and dismissed on the form's thread. With a null form, or when called on the
 * form's thread, it runs the counterpart directly on the calling thread. The form-less overloads
 * do the work: they log first, then show the text through MPMessage or MessageBox.
 */
using System;
using System.Data;
using System.Windows.Forms;
using QuaneRen.Globals;
using QuaneRen.Globals.Forms;
using QuaneRen.MP2003.SAManager.Domain;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality;

namespace QuaneRen.MP2003.SAManager.GUI{
    public class SAMessage{
        delegate void ShowAndLogApplicationErrorDelegate(Exception ex);
        delegate void ShowAndLogApplicationErrorDelegateEx(string message, Exception ex);
        delegate void ShowAndLogServerPolicyWarningDelegate(ServerPolicyException ex);
        delegate void ShowTextDelegate(string text);
        delegate void ShowTextAndCaptionDelegate(string text, string caption);

        #region ApplicationError
        public static void ShowAndLogApplicationError(Form form, Exception ex){
            if (form != null && form.InvokeRequired){
                // The delegate's signature selects the ShowAndLogApplicationError(Exception)
                // overload, so only the exception is passed on.
                ShowAndLogApplicationErrorDelegate del = new ShowAndLogApplicationErrorDelegate(ShowAndLogApplicationError);
                form.Invoke(del, new object[]{ ex });
            }
            else{
                ShowAndLogApplicationError(ex);
            }
        }

        public static void ShowAndLogApplicationError(Exception ex){
            Log.Write(ex, null);
            // The text shown is the resource string under key 4250, and the exception goes with it
            // to MPMessage.ShowErrorEx.
            string message = UIResourceManager.GetString(4250);
            MPMessage.ShowErrorEx(message, ex);
        }
        #endregion ApplicationError

        #region ApplicationError(Ex)
        
        /// <summary>
        /// Отображает сообщение об ошибке и логирует текст
        /// </summary>
        /// <param name="form">Форма</param>
        /// <param name="message">Сообщение</param>
        /// <param name="ex"></param>
        public static void ShowAndLogApplicationErrorEx(Form form, string message, Exception ex){
            if (form != null && form.InvokeRequired){
                ShowAndLogApplicationErrorDelegateEx del = new ShowAndLogApplicationErrorDelegateEx(ShowAndLogApplicationErrorEx);
                form.Invoke(del, new object[]{ message, ex });
            }
            else{
                ShowAndLogApplicationErrorEx(message, ex);
            }
        }

        /// <summary>
        /// Unlike ShowAndLogApplicationError, the caller supplies the text shown instead of a
        /// resource string.
        /// </summary>
        public static void ShowAndLogApplicationErrorEx(string message, Exception ex)
        {
            Log.Write(ex, null);
            MPMessage.ShowErrorEx(message, ex);
        }

        public static void ShowAndLogApplicationErrorEx(string message, Exception ex, System.Diagnostics.StackTrace stackTrace)
        {
            // The exception is wrapped with the given stack trace for the log only; the dialog
            // still shows the original exception.
            AsynchronousCallException e = new AsynchronousCallException(stackTrace, ex.Message, ex);
            Log.Write(e, null);
            MPMessage.ShowErrorEx(message, ex);
        }

        public static void ShowApplicationError(Form form, string message)
        {
            if (form != null && form.InvokeRequired)
            {
                ShowTextDelegate del = new ShowTextDelegate(ShowApplicationError);
                form.Invoke(del, new object[] { message });
            }
            else
            {
                ShowApplicationError(message);
            }
        }

        /// <summary>
        /// Nothing is logged here, unlike the ShowAndLog methods.
        /// </summary>
        public static void ShowApplicationError(string message){
            MPMessage.ShowError(message);
        }
        #endregion ApplicationError(Ex)

        #region ServerPolicyError
        public static void ShowAndLogServerPolicyWarning(Form form, ServerPolicyException ex){
            if (form != null && form.InvokeRequired){
                ShowAndLogServerPolicyWarningDelegate del = new ShowAndLogServerPolicyWarningDelegate(ShowAndLogServerPolicyWarning);
                form.Invoke(del, new object[]{ ex });
            }
            else{
                ShowAndLogServerPolicyWarning(ex);
            }
        }

        public static void ShowAndLogServerPolicyWarning(ServerPolicyException ex){
            Log.Write(ex, null);
            string message = UIResourceManager.GetString(4251);
            // The exception message becomes the dialog text and resource string 4251 its caption,
            // through the text-and-caption ShowWarning overload.
            ShowWarning(ex.Message, message);
        }

        public static void ShowAndLogServerPolicyWarning(ServerPolicyException ex, System.Diagnostics.StackTrace stackTrace)
        {
            // As in the application-error overload, only the log entry carries the wrapped stack
            // trace.
            AsynchronousCallException e = new AsynchronousCallException(stackTrace, ex.Message, ex);
            Log.Write(e, null);
            string message = UIResourceManager.GetString(4251);
            ShowWarning(ex.Message, message);
        }
        #endregion ServerPolicyError

        #region Warning
        public static void ShowWarning(Form form, string message){
            if (form != null && form.InvokeRequired){
                ShowTextDelegate del = new ShowTextDelegate(ShowWarning);
                form.Invoke(del, new object[]{ message });
            }
            else{
                ShowWarning(message);
            }
        }

        public static void ShowWarning(string message){
            MPMessage.ShowWarning(message);
        }

        /// <summary>
        /// No thread check is made: the dialog is shown on the calling thread, and the Yes or No
        /// answer is returned.
        /// </summary>
        public static DialogResult YesNoWarning(string message){
            return MPMessage.YesNoWarning(message);
        }

        public static void ShowWarning(Form form, string text, string caption){
            if (form != null && form.InvokeRequired){
                // The two-string delegate selects ShowWarning(string, string) rather than the Form
                // overload, so the text and caption are forwarded in that order.
                ShowTextAndCaptionDelegate del = new ShowTextAndCaptionDelegate(ShowWarning);
                form.Invoke(del, new object[]{ text, caption });
            }
            else{
                ShowWarning(text, caption);
            }
        }

        public static void ShowWarning(string text, string caption){
            // Shown with an OK button and the exclamation icon, without going through MPMessage.
            MessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }
        #endregion Warning

        #region Information
        public static void ShowInformation(Form form, string message){
            if (form != null && form.InvokeRequired){
                ShowTextDelegate del = new ShowTextDelegate(ShowInformation);
                form.Invoke(del, new object[]{ message });
            }
            else{
                ShowInformation(message);
            }
        }

        public static void ShowInformation(string message){
            MPMessage.ShowInfo(message);
        }
        #endregion Information
    }
}
