namespace QuaneRen.MP2003.CashDesk.CashDeskSys.Domain
{
	/// <summary>
	/// Ответ на вопрос оплаты: один тип для чека кассы (181, 123/140), журнала событий (027) и кассы
	/// процессинга (270/095). Он в сборке, которую видят все они, в пространстве имён, которым его называют
	/// 140 и 123.
	/// </summary>
	public enum PaymentQuestionAction
	{
		/// <summary>Нет (чек не напечатан): отменить последнюю оплату.</summary>
		NO,
		/// <summary>Да: повторить закрытие чека (оплату).</summary>
		YES,
		Cancel = NO,
		Repeat = YES,
		Retry = YES
	}
}
