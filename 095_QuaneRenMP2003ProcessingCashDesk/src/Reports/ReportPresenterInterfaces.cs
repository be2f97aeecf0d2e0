namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.Reports
{
    /// <summary>
    /// Menu button of the X report (the report prints at once, no window).
    /// </summary>
    public interface IReportPrintXPresenter : IGuiPresenter
    {
    }

    /// <summary>
    /// Menu button of the X report by articles (the report prints at once, no window).
    /// </summary>
    public interface IReportPrintXByArticlePresenter : IGuiPresenter
    {
    }

    /// <summary>
    /// Window of the Z reports between two dates.
    /// </summary>
    public interface IReportPrintZByDatePresenter : IGuiPresenter
    {
    }

    /// <summary>
    /// Window of the Z reports between two numbers.
    /// </summary>
    public interface IReportPrintZByNumberPresenter : IGuiPresenter
    {
    }

    /// <summary>
    /// Window of the saved sales report between two dates.
    /// </summary>
    public interface IReportPrintSavedSalesPresenter : IGuiPresenter
    {
    }

    /// <summary>
    /// Window of the fast reports.
    /// </summary>
    public interface IChooseFastReportPresenter : IGuiPresenter
    {
    }
}
