using QuaneRen.Globals.Units;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys.Domain
{
	public partial class Receipt
	{
		private Money? sumPaymentInProcess;

		/// <summary>Чек возврата или аннулирования: номер чека-основания на кассе (SALESNUM).</summary>
		public int RefundReasonSystemReceipt { get; set; }

		/// <summary>
		/// Сумма оплаты, которая проводится сейчас (введённая кассиром для выбранного вида оплаты);
		/// не задана - остаток к оплате.
		/// </summary>
		public Money SumPaymentInProcess
		{
			get { return sumPaymentInProcess ?? RestSum; }
			set { sumPaymentInProcess = value; }
		}
	}
}
