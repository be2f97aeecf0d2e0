using System;
using QuaneRen.Devices.BankTerminals;
using QuaneRen.Globals.Units;

namespace QuaneRen.MP2003.ProcessingCashDesk.Entities.DocumentPrint
{
	/// <summary>
	/// Оплата документа: вид, сумма и, для карт, параметры операции терминала.
	/// </summary>
	[Serializable]
	public class PaymentInfo
	{
		private readonly PaymentType paymentType;
		private Money sum;
		private PaymentParameters paymentParameters;

		public PaymentInfo(PaymentType paymentType, Money sum)
		{
			this.paymentType = paymentType;
			this.sum = sum;
		}

		public PaymentType PaymentType
		{
			get { return paymentType; }
		}

		public Money Sum
		{
			get { return sum; }
			set { sum = value; }
		}

		/// <summary>
		/// Параметры операции банковского терминала; null для наличных.
		/// </summary>
		public PaymentParameters PaymentParameters
		{
			get { return paymentParameters; }
			set { paymentParameters = value; }
		}
	}
}
