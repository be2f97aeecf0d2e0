/*
 * Implements IPrinterUserReports by returning a new PrinterUserRepotrsForm on each GetForm call.
 */
using QuaneRen.MP2003.CashDesk.CashDeskGUI;

namespace PrinterUserReports
{
	public class PrinterUserReports:IPrinterUserReports
	{
		public ChildBaseForm GetForm()
		{
			return new PrinterUserRepotrsForm();
		}
	}
}
