namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.ExtendedMenu
{
    /// <summary>
    /// Extended menu: cashier, printer, report and administration menus.
    /// </summary>
    public interface IExtendedMenuPresenter : IGuiPresenter
    {
    }

    public interface ICashierMenuPresenter : IGuiPresenter
    {
    }

    public interface IPrinterMenuPresenter : IGuiPresenter
    {
    }

    public interface IReportMenuPresenter : IGuiPresenter
    {
    }

    public interface IAdministrationMenuPresenter : IGuiPresenter
    {
    }
}

namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.Printer
{
    /// <summary>
    /// Menu button of the test receipt (prints at once, no window).
    /// </summary>
    public interface ITestReceiptPresenter : IGuiPresenter
    {
    }
}

namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.WorkDayManagement
{
    /// <summary>
    /// Window of the cash calculator: the cashier counts the drawer's notes and coins.
    /// </summary>
    public interface ICashCalculatorPresenter : IGuiPresenter
    {
    }

    /// <summary>
    /// Menu button of the receipt copy (prints at once, no window).
    /// </summary>
    public interface IReceiptCopyPresenter : IGuiPresenter
    {
    }

    /// <summary>
    /// Menu button of the cash drawer (opens it at once, no window).
    /// </summary>
    public interface IOpenCashBoxPresenter : IGuiPresenter
    {
    }
}
