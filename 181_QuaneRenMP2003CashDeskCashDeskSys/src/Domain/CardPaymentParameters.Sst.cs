using QuaneRen.Devices.BankTerminals;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys.Domain
{
	public partial class CardPaymentParameters
	{
		/// <summary>Карта оплаты по ответу банковского терминала (null - null).</summary>
		public static implicit operator CardPaymentParameters(PaymentParameters parameters)
		{
			if (parameters == null)
			{
				return null;
			}
			CardPaymentParameters result = new CardPaymentParameters();
			result.CardNumber = parameters.CardNumber;
			result.MFO = parameters.MFO;
			foreach (System.Collections.Generic.KeyValuePair<System.Guid, object> item in parameters.PaymentEnvironment)
			{
				result.PaymentEnvironment[item.Key] = item.Value;
			}
			return result;
		}
	}
}
