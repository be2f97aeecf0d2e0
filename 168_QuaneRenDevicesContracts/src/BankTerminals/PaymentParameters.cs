using System;
using System.Collections.Generic;
using QuaneRen.Globals.Units;

namespace QuaneRen.Devices.BankTerminals
{
	/// <summary>
	/// Результат операции терминала, по которому ее потом отменяют или возвращают: сумма, код
	/// авторизации, ссылочный номер, номер карты, МФО банка, вид операции.
	/// </summary>
	[Serializable]
	public class PaymentParameters
	{
		private readonly Money summa;
		private readonly string aCode;
		private readonly string rCode;
		private readonly string cardNumber;
		private readonly string mfo;
		private readonly TransactionType transactionType;
		private string transactionInfo = String.Empty;
		private bool isCancelPayment;
		private readonly List<PaymentParameters> childPaymentParameters = new List<PaymentParameters>();
		private readonly Dictionary<Guid, object> paymentEnvironment = new Dictionary<Guid, object>();

		/// <param name="summa">Сумма операции.</param>
		/// <param name="aCode">Код авторизации.</param>
		/// <param name="rCode">Ссылочный номер (RRN) операции.</param>
		/// <param name="cardNumber">Номер карты.</param>
		/// <param name="mfo">МФО (код) банка.</param>
		/// <param name="transactionType">Вид операции.</param>
		public PaymentParameters(Money summa, string aCode, string rCode, string cardNumber, string mfo, TransactionType transactionType)
		{
			this.summa = summa;
			this.aCode = aCode;
			this.rCode = rCode;
			this.cardNumber = cardNumber;
			this.mfo = mfo;
			this.transactionType = transactionType;
		}

		public Money Summa
		{
			get { return summa; }
		}

		public string ACode
		{
			get { return aCode; }
		}

		public string RCode
		{
			get { return rCode; }
		}

		public string CardNumber
		{
			get { return cardNumber; }
		}

		public string MFO
		{
			get { return mfo; }
		}

		public TransactionType TransactionType
		{
			get { return transactionType; }
		}

		/// <summary>Данные драйвера об операции (идентификатор, текст для печати).</summary>
		public string TransactionInfo
		{
			get { return transactionInfo; }
			set { transactionInfo = value; }
		}

		/// <summary>Идентификатор операции в терминале (по нему ее отменяют).</summary>
		public string TransactionId { get; set; }

		/// <summary>true - параметры переданы для отмены этой операции.</summary>
		public bool IsCancelPayment
		{
			get { return isCancelPayment; }
			set { isCancelPayment = value; }
		}

		/// <summary>Части операции, проведенные по разным счетам.</summary>
		public List<PaymentParameters> ChildPaymentParameters
		{
			get { return childPaymentParameters; }
		}

		/// <summary>Признаки операции, которые драйвер передает кассе.</summary>
		public Dictionary<Guid, object> PaymentEnvironment
		{
			get { return paymentEnvironment; }
		}

		/// <summary>
		/// Строки операции для печати в чеке (null - нечего печатать).
		/// </summary>
		public string[] DataForPrint { get; set; }

		/// <summary>Бонусы, списанные операцией по строкам чека (ItemId - сумма).</summary>
		public Dictionary<int, Money> BonusSumItems
		{
			get { return bonusSumItems; }
		}

		private readonly Dictionary<int, Money> bonusSumItems = new Dictionary<int, Money>();
	}
}
