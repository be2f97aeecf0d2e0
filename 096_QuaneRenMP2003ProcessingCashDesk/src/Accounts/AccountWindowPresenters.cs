/*
 * Three presenters tie the account windows (find, open, movement) to their controllers and views
 * through PCashDeskPresenter, and each one exposes a ControllerInfo. The info comes from
 * AccountWindowInfo.Create, so the three windows differ only by name and description, and all of
 * them show the account pictures.
 */
using System.Drawing;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.MainForm;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.Accounts;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.Accounts
{
    /// <summary>
    /// Окна раздела «Счета», открываемые кнопками AccountsView: счета клиента, открытие счёта, движение по счёту.
    /// </summary>
    internal static class AccountWindowInfo
    {
        /// <summary>
        /// Builds a new ControllerInfo on each call, so callers never share an instance. Only the
        /// name and description vary; the large and small pictures are always the account ones.
        /// </summary>
        public static ControllerInfo Create(string name, string description)
        {
            ControllerInfo info = new ControllerInfo();
            info.Name = name;
            info.Description = description;
            info.Picture = PictureResources.AccountsControllerPicture;
            info.SmallPicture = PictureResources.AccountsControllerSmallPicture;
            return info;
        }
    }

    /// <summary>
    /// The generic arguments fix the controller, the presenter interface and the view type that the
    /// base class pairs. The constructor only hands the main form and the controller to the base.
    /// </summary>
    public class FindAccountPresenter : PCashDeskPresenter<FindAccountController, IFindAccountPresenter, FindAccountView>, IFindAccountPresenter
    {
        public FindAccountPresenter(MainFormView mainForm, FindAccountController controller)
            : base(mainForm, controller)
        {
        }

        public ControllerInfo ControllerInfo
        {
            get { return AccountWindowInfo.Create(CultureStrings.AccountsFindAccount, CultureStrings.FindAccountControllerDesc); }
        }
    }

    public class OpenAccountPresenter : PCashDeskPresenter<OpenAccountController, IOpenAccountPresenter, OpenAccountView>, IOpenAccountPresenter
    {
        public OpenAccountPresenter(MainFormView mainForm, OpenAccountController controller)
            : base(mainForm, controller)
        {
        }

        public ControllerInfo ControllerInfo
        {
            get { return AccountWindowInfo.Create(CultureStrings.AccountsOpen, CultureStrings.OpenAccountControllerDesc); }
        }
    }

    public class MovementAccountPresenter : PCashDeskPresenter<MovementAccountController, IMovementAccountPresenter, MovementAccountView>, IMovementAccountPresenter
    {
        public MovementAccountPresenter(MainFormView mainForm, MovementAccountController controller)
            : base(mainForm, controller)
        {
        }

        public ControllerInfo ControllerInfo
        {
            get { return AccountWindowInfo.Create(CultureStrings.MovementAccountControllerName, CultureStrings.MovementAccountControllerDesc); }
        }
    }
}
