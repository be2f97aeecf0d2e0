/*
 * Presenter for the cashier login window: it pairs CashierLoginController with CashierLoginView
 * through PCashDeskPresenter and supplies the name, description and cashier pictures that describe
 * the window.
 */
using QuaneRen.GlobalResources;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.CashierLogin;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.MainForm;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.CashierLogin
{
    public class CashierLoginPresenter : PCashDeskPresenter<CashierLoginController, ICashierLoginPresenter, CashierLoginView>, ICashierLoginPresenter
    {
        public CashierLoginPresenter(MainFormView mainForm, CashierLoginController controller)
            : base(mainForm, controller)
        {
        }

        public ControllerInfo ControllerInfo
        {
            get
            {
                // A new ControllerInfo is built on each read. CashierLoginView shows its
                // Description as the window text when the view is initialised.
                ControllerInfo info = new ControllerInfo();
                info.Name = CultureStrings.CashierLoginControllerName;
                info.Description = CultureStrings.CashierLoginControllerDesc;
                info.Picture = PictureResources.CashierControllerPicture;
                info.SmallPicture = PictureResources.CashierControllerPictureSmall;
                return info;
            }
        }
    }
}
