/*
 * Declares a form bound to the refund payment controller and presenter that adds nothing beyond
 * its generic child form base.
 */
namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.RefundManagement
{
	using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms;
	using QuaneRen.MP2003.ProcessingCashDesk.Controllers.RefundManagement;

	public class RefundPaymentView1 : ChildBaseForm<RefundPaymentController, IRefundPaymentPresenter>
	{
		public RefundPaymentView1()
		{}
	}
}
