/*
 * Connects the report menu to the cash desk GUI. ReportMenuController and ReportMenuView are
 * joined through PCashDeskPresenter. ControllerInfo supplies the report description, name and
 * pictures from shared resources, and the profile's ReportMenu fast key when one is available.
 */
using System.Windows.Forms;
using QuaneRen.MP2003.Globals;
using QuaneRen.GlobalResources;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.ExtendedMenu;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.MainForm;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.ExtendedMenu;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.ExtendedMenu
{
    public class ReportMenuPresenter : PCashDeskPresenter<ReportMenuController, IReportMenuPresenter, ReportMenuView>, IReportMenuPresenter
    {
        #region .ctor(MainFormView, ReportMenuController)
        /// <summary>
        /// Forwards the main form and controller to the base class; this presenter adds no state.
        /// </summary>
        public ReportMenuPresenter(MainFormView mainForm, ReportMenuController controller)
            : base(mainForm, controller)
        {
        }
        #endregion
		#region IGuiPresenter Members
		public ControllerInfo ControllerInfo
		{
			get
			{
				// A new ControllerInfo is made on each get, so callers receive independent objects
				// and the Profile check is repeated on every read.
				ControllerInfo info = new ControllerInfo();
				// установка описания контрoллера
				info.Description = CultureStrings.ReportMenuControllerDesc;
				// установка названия контроллера
				info.Name = CultureStrings.ReportMenuControllerName;
				// установка картинки контроллера
				info.Picture = PictureResources.ReportPicture;
				// установка маленькой картинки контроллера
				info.SmallPicture = PictureResources.ReportPictureSmall;
				// установка быстрой клавиши контроллера
				if (Profile != null)
				{
					// Only a non-null Profile supplies the ReportMenu fast key; otherwise FastKey
					// keeps its default value.
					info.FastKey = Profile.FastKeys[QuaneRen.MP2003.Globals.CashDesk.FastKeys.ReportMenu];
				}
				return info;
			}
		}
		#endregion
	}
}
