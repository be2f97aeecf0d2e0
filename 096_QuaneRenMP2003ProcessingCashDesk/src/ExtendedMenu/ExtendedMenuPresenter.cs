/*
 * Connects the extended menu to the cash desk GUI. ExtendedMenuController and ExtendedMenuView are
 * joined through PCashDeskPresenter. ControllerInfo returns the menu's description, name and the
 * Next picture pair from shared resources, plus the profile's ExtendedMenu fast key when one is
 * available.
 */
using System.Windows.Forms;
using QuaneRen.GlobalResources;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.MainForm;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.ExtendedMenu;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.ExtendedMenu
{
	public class ExtendedMenuPresenter : PCashDeskPresenter<ExtendedMenuController, IExtendedMenuPresenter, ExtendedMenuView>, IExtendedMenuPresenter
    {
        #region .ctor(MainFormView, ExtendedMenuController)
        /// <summary>
        /// Passes both arguments unchanged to the base; nothing else is set up here.
        /// </summary>
        public ExtendedMenuPresenter(MainFormView mainForm, ExtendedMenuController controller)
            : base(mainForm, controller)
        {
        }
        #endregion

		#region IGuiPresenter Members
		public ControllerInfo ControllerInfo
		{
			get
			{
				// A new ControllerInfo is produced on every access, so no instance is shared
				// between callers.
				ControllerInfo info = new ControllerInfo();
				// установка описания контрoллера
				info.Description = CultureStrings.ExtendedMenuControllerDesc;
				// установка названия контроллера
				info.Name = CultureStrings.ExtendedMenuControllerName;
				// установка картинки контроллера
				info.Picture = PictureResources.NextPicture;
				// установка маленькой картинки контроллера
				info.SmallPicture = PictureResources.NextPictureSmall;
				// установка быстрой клавиши контроллера
				if (Profile != null)
				{
					// Reading FastKeys happens only when Profile is non-null; otherwise the new
					// ControllerInfo keeps its default FastKey.
					info.FastKey = Profile.FastKeys[QuaneRen.MP2003.Globals.CashDesk.FastKeys.ExtendedMenu];
				}
				return info;
			}
		}
		#endregion
		
	}
}
