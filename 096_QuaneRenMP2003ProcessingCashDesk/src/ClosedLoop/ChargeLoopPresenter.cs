/*
 * Describes the charge window to the main form with its own name and description strings. Unlike
 * the account-closing and closed-loop presenters, it uses the same folder picture for both the
 * large and the small image. A new ControllerInfo is built on every read.
 */
#region Using Directives

using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.MainForm;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.ClosedLoop;

#endregion

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.ClosedLoop
{
    /// <summary>
    /// Presenter for charging a client's basic account; the base class binds its controller, this interface and its view.
    /// </summary>
    public class ChargeLoopPresenter :
        GUIForms.PCashDeskPresenter<ChargeLoopController, IChargeLoopPresenter, ChargeLoopView>, IChargeLoopPresenter
    {
        public ChargeLoopPresenter(MainFormView mainForm, ChargeLoopController controller) : base(mainForm, controller)
        {
        }

        public ControllerInfo ControllerInfo
        {
            get
            {
                ControllerInfo result = new ControllerInfo();
                result.Description = CultureStrings.ChargeLoopControllerDesc;
                result.Name = CultureStrings.ChargeLoopControllerName;
                result.Picture = PictureResources.FolderRefresh;
                result.SmallPicture = PictureResources.FolderRefresh;
                return result;
            }
        }
    }
}
