/*
 * A generic presenter that creates a new TForm on each Show, gives it the controller and shows it
 * as a child of the main form. It raises ViewShowed when that form loads. ShowModal blocks its
 * caller and keeps processing messages until Hide clears the view.
 */
using System;
using System.Threading;
using System.Windows.Forms;

using QuaneRen.MP2003.Globals.CashDesk;

using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.Entities.Profile;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.MainForm;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms
{
    public abstract class PCashDeskPresenter<TController, TPresenter, TForm> : Presenter<TController, TPresenter>
        where TController: GuiController<TPresenter>
        where TPresenter: IGuiPresenter
        where TForm: PCashDeskBaseForm<TController, TPresenter>, new()
    {
        // контроллер
        private TController controller;
        // отображение
        private TForm view;
        // отображение показано
        private bool viewShowed;

        public PCashDeskPresenter(MainFormView mainForm, TController controller) : 
            base(mainForm, controller)
        {
            this.controller = controller;
        }

        public TForm View
        {
            get { return view; }
        }

        public virtual void Show()
        {
            // Show replaces any existing view and hides it first, so the presenter holds at most
            // one view at a time.
            if (view != null)
                Hide();
                
            view = new TForm();
            view.Controller = controller;
            
            view.Load += View_Load;

            // The child is shown on the form's own thread. The Load handler is attached before
            // this call so that ViewShowed can fire.
            view.DoOperationTheViewThread(new MethodInvoker(() => view.ChildShow(MainForm.ChildInfo)));
        }

        public virtual void ShowModal()
        {
            Show();
            viewShowed = true;
            // Processes pending messages every 20 ms until Hide sets viewShowed to false. Handlers
            // such as View_Load run inside this loop.
            while (viewShowed)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        public virtual void Hide()
        {
            if (view == null)
                return;

            view.DoOperationTheViewThread(new MethodInvoker(() => view.ChildHide()));
            view = null;
            viewShowed = false;
        }

        public void ShowCursor()
        {
            Cursor.Show();
        }

        public void HideCursor()
        {
            Cursor.Hide();
        }

        #region События

        public event EventHandler ViewShowed;

        protected virtual void OnViewShowed()
        {
            if (ViewShowed != null)
                ViewShowed(this, EventArgs.Empty);
        }

        protected void View_Load(object sender, EventArgs e)
        {
            OnViewShowed();
        }

        #endregion
    }
}
