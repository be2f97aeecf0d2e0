/*
 * Gives the main form the entry for the closed-loop window: its name, its description and the
 * accounts pictures in both sizes. The object is rebuilt on every read, so callers never share one
 * instance.
 */
#region Using Directives

using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.MainForm;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.ClosedLoop;

#endregion

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.ClosedLoop
{
    /// <summary>
    /// Presenter for the closed-loop window (a client's accounts); the base class binds its controller, this interface and its view.
    /// </summary>
    public class ClosedLoopPresenter :
        GUIForms.PCashDeskPresenter<ClosedLoopController, IClosedLoopPresenter, ClosedLoopView>, IClosedLoopPresenter
    {
        public ClosedLoopPresenter(MainFormView mainForm, ClosedLoopController controller) : base(mainForm, controller)
        {
        }

        public ControllerInfo ControllerInfo
        {
            get
            {
                ControllerInfo result = new ControllerInfo();
                result.Description = CultureStrings.ClosedLoopControllerDesc;
                result.Name = CultureStrings.ClosedLoopControllerName;
                result.Picture = PictureResources.AccountsControllerPicture;
                result.SmallPicture = PictureResources.AccountsControllerSmallPicture;
                return result;
            }
        }
    }
}
