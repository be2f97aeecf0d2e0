/*
 * Connects the administration menu to the cash desk GUI. The generic PCashDeskPresenter base pairs
 * an AdministrationMenuController with an AdministrationMenuView. The ControllerInfo property then
 * describes the menu using culture strings, picture resources and, when a profile exists, a fast
 * key.
 */
using System.Windows.Forms;
using QuaneRen.GlobalResources;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.MainForm;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.ExtendedMenu;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.ExtendedMenu
{
    public class AdministrationMenuPresenter : PCashDeskPresenter<AdministrationMenuController, IAdministrationMenuPresenter, AdministrationMenuView>, IAdministrationMenuPresenter
    {
        #region .ctor(MainFormView, AdministrationMenuController)
        /// <summary>
        /// Hands the main form and the controller straight to the base class; this presenter keeps
        /// no state of its own.
        /// </summary>
        public AdministrationMenuPresenter(MainFormView mainForm, AdministrationMenuController controller)
            : base(mainForm, controller)
        {
        }
        #endregion
		#region IGuiPresenter Members
		public ControllerInfo ControllerInfo
		{
			get
			{
				// A new ControllerInfo is built on each read, so callers never share an instance
				// and every read reflects the current Profile.
				ControllerInfo info = new ControllerInfo();
				// установка описания контрoллера
				info.Description = CultureStrings.AdministrationMenuControllerDesc;
				// установка названия контроллера
				info.Name = CultureStrings.AdministrationMenuControllerName;
				// установка картинки контроллера
				info.Picture = PictureResources.AdministrationPicture;
				// установка маленькой картинки контроллера
				info.SmallPicture = PictureResources.AdministrationPictureSmall;
				// установка быстрой клавиши контроллера
				if (Profile != null)
				{
					// With a Profile, the key is taken from the AdministratorMenu entry of its
					// FastKeys; without one, FastKey keeps the default of a new ControllerInfo.
					info.FastKey = Profile.FastKeys[QuaneRen.MP2003.Globals.CashDesk.FastKeys.AdministratorMenu];
				}
				return info;
			}
		}
		#endregion
    }
}
