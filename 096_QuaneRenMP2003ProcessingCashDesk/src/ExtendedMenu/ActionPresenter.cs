using System;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.MainForm;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.ExtendedMenu
{
    /// <summary>
    /// Presenter of a menu button that acts at once (a report, a receipt, the drawer): no window of
    /// its own, only the menu entry (ControllerInfo), the wait window and the messages.
    /// </summary>
    public abstract class ActionPresenter<TController, TPresenter> : Presenter<TController, TPresenter>
        where TController : Controller<TPresenter>
        where TPresenter : IPresenter
    {
        protected ActionPresenter(MainFormView mainForm, TController controller)
            : base(mainForm, controller)
        {
        }

        public void Show()
        {
        }

        public void Hide()
        {
        }

        public void ShowModal()
        {
        }

        public void ShowCursor()
        {
        }

        public void HideCursor()
        {
        }

        public event EventHandler ViewShowed
        {
            add { }
            remove { }
        }

        /// <summary>
        /// Menu entry of the controller.
        /// </summary>
        public abstract ControllerInfo ControllerInfo { get; }

        /// <summary>
        /// A menu entry with the texts and pictures given and no fast key.
        /// </summary>
        protected static ControllerInfo CreateInfo(string name, string description, System.Drawing.Image picture, System.Drawing.Image smallPicture)
        {
            ControllerInfo info = new ControllerInfo();
            info.Name = name;
            info.Description = description;
            info.Picture = picture;
            info.SmallPicture = smallPicture;
            return info;
        }
    }
}
