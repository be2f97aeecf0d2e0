/*
 * Supplies the menu entry for the cash calculator. Each read builds a new ControllerInfo from the
 * localized name and description, the cashier pictures and, when a profile exists, the calculator
 * fast key. MenuPanel reads this record both to draw the button and to match pressed keys.
 */
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.MainForm;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.WorkDayManagement;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.ExtendedMenu
{
    /// <summary>
    /// Cash calculator presenter: the window counts notes and coins by denomination.
    /// </summary>
    public class CashCalculatorPresenter : PCashDeskPresenter<CashCalculatorController, ICashCalculatorPresenter, CashCalculatorView>, ICashCalculatorPresenter
    {
        public CashCalculatorPresenter(MainFormView mainForm, CashCalculatorController controller)
            : base(mainForm, controller)
        {
        }

        /// <summary>
        /// Builds a new ControllerInfo on every read.
        /// </summary>
        public ControllerInfo ControllerInfo
        {
            get
            {
                ControllerInfo info = new ControllerInfo();
                info.Description = CultureStrings.CashCalculatorControllerDesc;
                info.Name = CultureStrings.CashCalculatorControllerName;
                info.Picture = PictureResources.CashierControllerPicture;
                info.SmallPicture = PictureResources.CashierControllerPictureSmall;
                // With no profile the entry has no fast key. With a profile, the key is looked up
                // in its fast-key table on every read, so a changed key takes effect on the next
                // read.
                if (Profile != null)
                {
                    info.FastKey = Profile.FastKeys[FastKeys.fkCalculator];
                }
                return info;
            }
        }
    }
}
