using PaymentQuestionAction = QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.PaymentQuestionAction;

namespace QuaneRen.MP2003.ProcessingCashDesk.Entities.DocumentPrint
{
	/// <summary>
	/// Показывает пользователю сообщения и вопросы при оплате и печати документа.
	/// </summary>
	public interface IShowPaymentMessage
	{
		void ShowPaymentError(string message);

		PaymentQuestionAction ShowPaymentQuestion(string message);

		bool ShowWarningQuestion(string message);
	}
}
