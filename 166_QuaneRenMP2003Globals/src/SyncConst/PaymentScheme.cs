namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица PAYMENTSCHEME: имя таблицы и имена её полей.
		/// </summary>
		public static class PaymentScheme
		{
			public const string PaymentSchemeID = "PAYMENTSCHEMEID";
		}
	}
}
