/*
 * Connects the cashier menu to the cash desk GUI. PCashDeskPresenter ties a CashierMenuController
 * to a CashierMenuView. The ControllerInfo property assembles the menu's name, description, two
 * pictures and, when a profile is present, its fast key.
 */
using System.Windows.Forms;
using QuaneRen.GlobalResources;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.MainForm;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.ExtendedMenu;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.ExtendedMenu
{
	using QuaneRen.MP2003.Globals;
    public class CashierMenuPresenter : PCashDeskPresenter<CashierMenuController, ICashierMenuPresenter, CashierMenuView>, ICashierMenuPresenter
    {
        #region .ctor(MainFormView, CashierMenuController)
        /// <summary>
        /// Everything is delegated to the base constructor; the presenter holds no fields.
        /// </summary>
        public CashierMenuPresenter(MainFormView mainForm, CashierMenuController controller)
            : base(mainForm, controller)
        {
        }
        #endregion

		#region IGuiPresenter Members
		public ControllerInfo ControllerInfo
		{
			get
			{
				// Each get creates a separate ControllerInfo rather than caching one, so a Profile
				// that appears later is picked up on the next read.
				ControllerInfo info = new ControllerInfo();
				// установка описания контрoллера
				info.Description = CultureStrings.CashierMenuControllerDesc;
				// установка названия контроллера
				info.Name = CultureStrings.CashierMenuControllerName;
				// установка картинки контроллера
				info.Picture = PictureResources.CashierControllerPicture;
				// установка маленькой картинки контроллера
				info.SmallPicture = PictureResources.CashierControllerPictureSmall;
				// установка быстрой клавиши контроллера
				if (Profile != null)
				{
					// The CashierMenu entry of the profile's FastKeys is used only when Profile is
					// non-null; otherwise FastKey stays at its default.
					info.FastKey = Profile.FastKeys[QuaneRen.MP2003.Globals.CashDesk.FastKeys.CashierMenu];
				}
				return info;
			}
		}
		#endregion
    }
}
