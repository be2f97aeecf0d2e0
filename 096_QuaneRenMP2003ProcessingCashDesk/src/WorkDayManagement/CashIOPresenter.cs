/*
 * Presents the cash in and cash out function to the cashier. The presenter is bound to the main
 * form and a CashIOController through its base class, and ControllerInfo describes the function
 * with localized texts and the cashier controller pictures.
 */
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.MainForm;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.WorkDayManagement;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.WorkDayManagement
{
    /// <summary>
    /// Внесение и изъятие наличных: кнопка меню кассира и окно суммы (CashIOView).
    /// </summary>
    public class CashIOPresenter : PCashDeskPresenter<CashIOController, ICashIOPresenter, CashIOView>, ICashIOPresenter
    {
        public CashIOPresenter(MainFormView mainForm, CashIOController controller)
            : base(mainForm, controller)
        {
        }

        public ControllerInfo ControllerInfo
        {
            get
            {
                // A new ControllerInfo is built on every read. PictureResources here resolves to
                // the CashDeskGUI subclass, so the pictures are the same cached images the cashier
                // controller gets.
                ControllerInfo info = new ControllerInfo();
                info.Name = CultureStrings.CashIOControllerName;
                info.Description = CultureStrings.CashIOControllerDesc;
                info.Picture = PictureResources.CashierControllerPicture;
                info.SmallPicture = PictureResources.CashierControllerPictureSmall;
                return info;
            }
        }
    }
}
