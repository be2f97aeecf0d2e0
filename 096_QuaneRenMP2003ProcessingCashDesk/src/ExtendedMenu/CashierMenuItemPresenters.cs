/*
 * Menu entries for three one-click actions: opening the cash drawer, copying the last receipt and
 * printing a test receipt. CreateInfo builds each record from a name, description and pictures.
 * The drawer and copy entries also take their fast keys from the profile when one exists.
 */
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.MainForm;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.Printer;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.WorkDayManagement;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.ExtendedMenu
{
    /// <summary>
    /// Cashier menu: open the cash drawer.
    /// </summary>
    public class OpenCashBoxPresenter : ActionPresenter<OpenCashBoxController, IOpenCashBoxPresenter>, IOpenCashBoxPresenter
    {
        public OpenCashBoxPresenter(MainFormView mainForm, OpenCashBoxController controller)
            : base(mainForm, controller)
        {
        }

        public override ControllerInfo ControllerInfo
        {
            get
            {
                // The drawer entry uses the cashier pictures, as the cash calculator entry does.
                ControllerInfo info = CreateInfo(CultureStrings.OpenCashBoxControllerName, CultureStrings.OpenCashBoxControllerDesc,
                    PictureResources.CashierControllerPicture, PictureResources.CashierControllerPictureSmall);
                // With no profile the entry has no fast key. Otherwise the drawer key is read from
                // the profile on each access.
                if (Profile != null)
                {
                    info.FastKey = Profile.FastKeys[FastKeys.fkOpenDrawer];
                }
                return info;
            }
        }
    }

    /// <summary>
    /// Cashier menu: copy of the last receipt.
    /// </summary>
    public class ReceiptCopyPresenter : ActionPresenter<ReceiptCopyController, IReceiptCopyPresenter>, IReceiptCopyPresenter
    {
        public ReceiptCopyPresenter(MainFormView mainForm, ReceiptCopyController controller)
            : base(mainForm, controller)
        {
        }

        public override ControllerInfo ControllerInfo
        {
            get
            {
                ControllerInfo info = CreateInfo(CultureStrings.ReceiptCopyControllerName, CultureStrings.ReceiptCopyControllerDesc,
                    PictureResources.PrinterPicture, PictureResources.PrinterPictureSmall);
                if (Profile != null)
                {
                    // The copy entry is bound to the DuplicatePrint fast key.
                    info.FastKey = Profile.FastKeys[FastKeys.DuplicatePrint];
                }
                return info;
            }
        }
    }

    /// <summary>
    /// Printer menu: test receipt.
    /// </summary>
    public class TestReceiptPresenter : ActionPresenter<TestReceiptController, ITestReceiptPresenter>, ITestReceiptPresenter
    {
        public TestReceiptPresenter(MainFormView mainForm, TestReceiptController controller)
            : base(mainForm, controller)
        {
        }

        public override ControllerInfo ControllerInfo
        {
            get
            {
                // The test receipt gets no fast key, so it is reached through its menu button.
                return CreateInfo(CultureStrings.TestReceiptControllerName, CultureStrings.TestReceiptControllerDesc,
                    PictureResources.PrinterPicture, PictureResources.PrinterPictureSmall);
            }
        }
    }
}
