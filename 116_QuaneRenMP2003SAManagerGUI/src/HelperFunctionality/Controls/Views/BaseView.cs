/*
 * Base form for presenter-driven windows. It raises Sart once the form is first shown, relays card
 * and barcode messages from the shared InputSubsystem as its own events only while it is the
 * active window, and marshals calls from other threads onto the form thread. The input handlers
 * are attached in OnActivated and detached in OnDeactivate and OnClosed, so of several open
 * windows only the active one receives scanned input.
 */
using System;
using System.Windows.Forms;
using QuaneRen.MP2003.SAManager.Domain.BaseFunctionality;

namespace QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.Views
{
    /// <summary>
    /// Основа окон с презентером: при первом показе сообщает Sart, ход операций показывает
    /// окном Splash, действия из других потоков выполняет в своём.
    /// </summary>
    public class BaseView : Form, IBaseView
    {
        private readonly Splash splash;

        public BaseView()
        {
            splash = new Splash(this);
        }

        /// <summary>
        /// Raised from OnShown, which fires once after the form is first displayed, so handlers can
        /// load data with the window already visible.
        /// </summary>
        public event EventHandler Sart;

        /// <summary>Подсистема ввода карт передала данные, пока окно активно.</summary>
        public event InputCardNumberSubsystemMessageWasReceivedEventHandler InputCardNumberSubsystemMessageReceived;

        /// <summary>Подсистема ввода штрихкодов передала код, пока окно активно.</summary>
        public event InputBarCodeSubsystemMessageWasReceivedEventHandler InputBarCodeSubsystemMessageReceived;

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            // Removing before adding keeps a single subscription when the form is activated
            // repeatedly; removal works with a new delegate because delegates compare equal by
            // target and method.
            InputSubsystem.GetInstance().DCardCodeSubSystemGotMessage -= new Domain.InfoEventHandler(OnDCardCodeMessage);
            InputSubsystem.GetInstance().DCardCodeSubSystemGotMessage += new Domain.InfoEventHandler(OnDCardCodeMessage);
            InputSubsystem.GetInstance().BarcCodeSubSystemGotMessage -= new Domain.InfoEventHandler(OnBarCodeMessage);
            InputSubsystem.GetInstance().BarcCodeSubSystemGotMessage += new Domain.InfoEventHandler(OnBarCodeMessage);
        }

        protected override void OnDeactivate(EventArgs e)
        {
            InputSubsystem.GetInstance().DCardCodeSubSystemGotMessage -= new Domain.InfoEventHandler(OnDCardCodeMessage);
            InputSubsystem.GetInstance().BarcCodeSubSystemGotMessage -= new Domain.InfoEventHandler(OnBarCodeMessage);
            base.OnDeactivate(e);
        }

        protected override void OnClosed(EventArgs e)
        {
            // Detaches again on close, since a closing form is not guaranteed to be deactivated
            // first, and the singleton would otherwise keep calling it.
            InputSubsystem.GetInstance().DCardCodeSubSystemGotMessage -= new Domain.InfoEventHandler(OnDCardCodeMessage);
            InputSubsystem.GetInstance().BarcCodeSubSystemGotMessage -= new Domain.InfoEventHandler(OnBarCodeMessage);
            base.OnClosed(e);
        }

        private void OnDCardCodeMessage(object sender, Domain.InfoEventArgs e)
        {
            // The handler is copied to a local, so an unsubscribe between the null check and the
            // call cannot leave it null.
            InputCardNumberSubsystemMessageWasReceivedEventHandler handler = InputCardNumberSubsystemMessageReceived;
            if (handler != null)
                handler(this, new InputCardNumberSubsystemMessageEventArgs(e.message));
        }

        private void OnBarCodeMessage(object sender, Domain.InfoEventArgs e)
        {
            InputBarCodeSubsystemMessageWasReceivedEventHandler handler = InputBarCodeSubsystemMessageReceived;
            if (handler != null)
                handler(this, new InputBarCodeSubsystemMessageEventArgs(e.message));
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            EventHandler handler = Sart;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        public void StartProgress()
        {
            // Does nothing until the window handle exists or after disposal, for example when a
            // presenter starts progress before the form is shown.
            if (IsHandleCreated && !IsDisposed)
                splash.Show();
        }

        public void StopProgress()
        {
            if (IsHandleCreated && !IsDisposed)
                splash.Hide();
        }

        public void SetText(string text)
        {
            splash.SetText(text);
        }

        /// <summary>Выполняет действие в потоке окна и ждёт его конца.</summary>
        public void DoOperationTheViewThread(MethodInvoker method)
        {
            // On a disposed form the action is silently skipped, so callers that read values set
            // inside it get their initial defaults.
            if (IsDisposed)
                return;
            if (InvokeRequired)
                Invoke(method);
            else
                method();
        }

        /// <summary>Сообщение пользователю поверх окна.</summary>
        public void ShowMessage(string message)
        {
            DoOperationTheViewThread(delegate { SAMessage.ShowInformation(this, message); });
        }
    }
}
