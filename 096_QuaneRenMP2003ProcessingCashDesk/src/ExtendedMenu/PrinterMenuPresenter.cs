/*
 * Connects the printer menu to the cash desk GUI. A PrinterMenuController is joined to a
 * PrinterMenuView through PCashDeskPresenter. ControllerInfo describes the menu with PrintMenu
 * culture strings and printer pictures, and adds the PrintMenu fast key when the profile exists.
 */
using System.Windows.Forms;
using System.Drawing.Printing;
using QuaneRen.MP2003.Globals;
using QuaneRen.GlobalResources;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.ExtendedMenu;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.MainForm;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.ExtendedMenu;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.ExtendedMenu
{
	public class PrinterMenuPresenter : PCashDeskPresenter<PrinterMenuController, IPrinterMenuPresenter, PrinterMenuView>, IPrinterMenuPresenter
    {
        #region .ctor(MainFormView, PrinterMenuController)
        /// <summary>
        /// The main form and controller go straight to the base constructor; no extra state is
        /// created.
        /// </summary>
        public PrinterMenuPresenter(MainFormView mainForm, PrinterMenuController controller)
            : base(mainForm, controller)
        {
        }
        #endregion
		#region IGuiPresenter Members
		public ControllerInfo ControllerInfo
		{
			get
			{
				// Built anew on every read, so no ControllerInfo instance is shared and each read
				// reflects the Profile as it is at that moment.
				ControllerInfo info = new ControllerInfo();
				// установка описания контрoллера
				info.Description = CultureStrings.PrintMenuControllerDesc;
				// установка названия контроллера
				info.Name = CultureStrings.PrintMenuControllerName;
				// установка картинки контроллера
				info.Picture = PictureResources.PrinterPicture;
				// установка маленькой картинки контроллера
				info.SmallPicture = PictureResources.PrinterPictureSmall;
				// установка быстрой клавиши контроллера
				if (Profile != null)
				{
					// Looks up the PrintMenu entry of the profile's FastKeys only when Profile is
					// non-null; with no profile, FastKey keeps the default of a new
					// ControllerInfo.
					info.FastKey = Profile.FastKeys[QuaneRen.MP2003.Globals.CashDesk.FastKeys.PrintMenu];
				}
				return info;
			}
		}
		#endregion
		
    }
}
