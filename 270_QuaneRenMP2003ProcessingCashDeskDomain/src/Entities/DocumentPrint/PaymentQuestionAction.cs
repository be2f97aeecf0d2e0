namespace QuaneRen.MP2003.ProcessingCashDesk.Entities.DocumentPrint
{
	/// <summary>
	/// Ответ пользователя на вопрос при неудачной оплате.
	/// </summary>
	public enum PaymentQuestionAction
	{
		/// <summary>Повторить оплату.</summary>
		Retry,
		/// <summary>Отменить оплату.</summary>
		Cancel
	}
}
