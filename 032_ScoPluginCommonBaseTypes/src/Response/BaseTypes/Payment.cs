using ScoPlugin.Common.BaseTypes.Enums;


namespace ScoPlugin.Common.BaseTypes.Response.BaseTypes
{
    /// <summary>
    /// One applied payment, as listed in Receipt.Payments and RefundReceipt.Payments.
    /// </summary>
    public class Payment
    {
		/// <summary>
		/// Вид опорации
		/// </summary>
		public PaymentType PaymentType { get; set; }

		/// <summary>
		/// Сумма
		/// </summary>
		public decimal Sum { get; set; }
    }
}
