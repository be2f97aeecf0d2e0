/*
 * Base for presenters that run OnStart when the view raises its start event and that wrap database
 * work in progress display and error reporting. Each operation, whether synchronous or in the
 * background, detaches the subclass's view handlers before it runs and reattaches them afterwards,
 * even when the work fails. Handlers are therefore attached only after the first operation has
 * finished. A background operation shows progress and the given text, runs the work, stops
 * progress and then calls an optional callback.
 */
using System;
using System.Windows.Forms;
using QuaneRen.MP2003.SAManager.Domain;
using QuaneRen.MP2003.SAManager.Domain.BaseFunctionality;

namespace QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Presenters
{
    public abstract class BasePresenter<T> : IPresenter where T : IBaseView
    {
        private delegate void MethodInvokerEx(MethodInvoker method, DelegateCallerInfo info, string messageText);

        private readonly T view;
        /// <summary>
        /// This is set only through SetSareaId, which then calls the OnSareaIdChanged hook.
        /// </summary>
        private int? sareaId;


        protected abstract void OnStart();

        /// <summary>
        /// This constructor leaves view unset, so the event is subscribed only when View is not
        /// null.
        /// </summary>
        protected BasePresenter()
        {
            if (View != null)
            {
                View.Sart += new System.EventHandler(View_Sart);
            }
        }

        /// <summary>
        /// view must not be null. Its start event is wired here, so OnStart runs every time the
        /// view raises it.
        /// </summary>
        protected BasePresenter(T view)
        {
            this.view = view;
            View.Sart += new System.EventHandler(View_Sart);
        }

        private void View_Sart(object sender, System.EventArgs e)
        {
            OnStart();
        }
       
        public T View
        {
            get { return view; }
        }

        public int? SareaId
        {
            get { return sareaId; }
        }

        public void ApplyLatestDataModifications()
        {
            OnApplyLatestDataModifications();
        }

        public void SetSareaId(int? sareaId)
        {
            this.sareaId = sareaId;
            OnSareaIdChanged();
        }

        protected virtual void OnSareaIdChanged()
        {
        }

        protected virtual void OnApplyLatestDataModifications()
        {
        }

        protected virtual void OnSubscribeEvents()
        {
        }

        protected virtual void OnUnsubscribeEvents()
        {
        }

        protected void PerformDbOperationAnisochronously(MethodInvoker method)
        {
            PerformDbOperationAnisochronously(method, string.Empty);
        }

        protected void PerformDbOperationAnisochronously(MethodInvoker method, string messageText)
        {
            PerformDbOperationAnisochronously(method, null, messageText);
        }

        protected void PerformDbOperationAnisochronously(MethodInvoker method, MethodInvoker callback)
        {
            PerformDbOperationAnisochronously(method, callback, string.Empty);
        }

        protected void PerformDbOperationAnisochronously(MethodInvoker method, MethodInvoker callback, string messageText)
        {
            // This is created on the calling thread before the work is queued. It is then handed
            // to the error reporting inside the queued work.
            var callerInfo = new DelegateCallerInfo();
            MethodInvoker asyncMethod = delegate
            {
                try
                {
                    View.StartProgress();
                    View.SetText(messageText);
                    PerformDbOperationSynchronously(method, callerInfo);
                }
                finally
                {
                    View.StopProgress();
                }
            };
            // BeginInvoke runs the wrapper on a thread-pool thread. The completion callback runs
            // after the wrapper returns, so it runs after StopProgress.
            asyncMethod.BeginInvoke(delegate
            {
                if (callback != null)
                {
                    callback();
                }
            }, null);
        }

        protected void PerformDbOperationSynchronously(MethodInvoker method, DelegateCallerInfo info)
        {
            try
            {
                // View events are not handled while the work runs. The finally block reattaches
                // them even if the work throws. Exceptions from method are reported rather than
                // rethrown, with ServerPolicyException shown as a warning.
                OnUnsubscribeEvents();
                try
                {
                    method();
                }
                catch (ServerPolicyException ex)
                {
                    SAMessage.ShowAndLogServerPolicyWarning(ex, info.StackTrace);
                }
                catch (Exception ex)
                {
                    string message = UIResourceManager.GetString(6903);
                    SAMessage.ShowAndLogApplicationErrorEx(message, ex, info.StackTrace);
                }
            }
            finally
            {
                OnSubscribeEvents();
            }
        }

        protected void PerformDbOperationSynchronously(MethodInvoker method)
        {
            PerformDbOperationSynchronously(method, new DelegateCallerInfo());
        }
    }
}
