/*
 * Singleton that runs callbacks on the UI thread through the Windows Forms synchronization context
 * captured by Initialize. Initialize must be called from the UI thread before any PostMessage.
 * PostMessage either waits for the callback with Send or queues it with Post.
 */
using System.Windows.Forms;
using System.Threading;
using QuaneRen.MP2003.MobileDataServer.Service;

namespace QuaneRen.MP2003.MobileDataServer
{
    /// <summary>
    /// This is singleton
    /// </summary>
    public sealed class UIMessageSender
    {
        public delegate void PostMessageDelegate();

        private UIMessageSender()
            : base()
        {
        }

        private WindowsFormsSynchronizationContext syncContext;

        public void Initialize()
        {
            // Current is a WindowsFormsSynchronizationContext only on a thread that runs a Forms
            // message loop; elsewhere the cast gives null and Initialize throws.
            this.syncContext = SynchronizationContext.Current as WindowsFormsSynchronizationContext;
            if (syncContext == null)
                throw new MDSException(CultureStrings.MustRunFromUIThread);
        }

        private object lockPostQueue = new object();

        private static UIMessageSender instance;
        private static object lockInstance = new object();

        public static UIMessageSender Instance()
        {
            // The instance is created lazily under a lock and cannot post until Initialize has
            // run.
            lock (lockInstance)
            {
                if (instance == null)
                    instance = new UIMessageSender();
                return instance;
            }
        }

        public void PostMessage(PostMessageDelegate message, bool postSynchronous)
        {
            // The initialization check comes first, so even a null message throws when Initialize
            // was never called.
            if (this.syncContext == null)
                throw new MDSException(CultureStrings.UISenderNotInitialized);

            if (message == null)
                return;

            if (postSynchronous)
            {
                // Send blocks the caller until the UI thread has run the callback.
                syncContext.Send((state) =>
                {
                    message();

                }, null);
                return;
            }

            lock (lockPostQueue)
            {
                syncContext.Post((state) =>
                {
                    message();
                }, null);
            }
        }
    }
}
