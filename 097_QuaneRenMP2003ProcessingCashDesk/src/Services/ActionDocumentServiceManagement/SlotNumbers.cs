namespace QuaneRen.MP2003.ProcessingCashDesk.Services.ActionDocumentServiceManagement
{
	/// <summary>
	/// Values are explicit and start at 2 with no member for 0 or 1, so a default SlotNumbers is
	/// not a named slot; renumbering a member changes which slot an existing number selects.
	/// </summary>
	internal enum SlotNumbers: int
	{
		/// <summary>
		/// Подтвержденный приемник платежа (закрытие вклада).
		/// </summary>
		CloseDeposit = 2,

		/// <summary>
		/// Подтвержденный приемник платежа (закрытие кредита).
		/// </summary>
		CloseCredit = 3,

		/// <summary>
		/// Подтвержденный приемник платежа (открытие кредита).
		/// </summary>
		OpenCredit = 4,

		/// <summary>
		/// Подтвержденный приемник платежа (открытие вклада).
		/// </summary>
		OpenDeposit = 5,

		/// <summary>
		/// Подтвержденный приемник платежа (возврат транзакции с чека).
		/// </summary>
		RefundReceipt = 6,

		/// <summary>
		/// Подтвержденный приемник платежа (возврат транзакции со счета на исходящих).
		/// </summary>
		InvoiceRefundReceipt = 7,

		/// <summary>
		/// Подтвержденный приемник платежа (зачисления на счет).
		/// </summary>
		ChargeAccount = 8
	}
}
