using System;

namespace QuaneRen.MP2003.ProcessingCashDesk.Entities.DocumentPrint
{
	/// <summary>
	/// Вид оплаты документа.
	/// </summary>
	[Serializable]
	public enum PaymentType
	{
		/// <summary>Наличные.</summary>
		Cash,
		/// <summary>Банковская карта (через банковский терминал в бэк-офисе).</summary>
		BankCard,
		/// <summary>Банковский терминал (операция вне курса).</summary>
		BankTerminal,
		/// <summary>Дебетовая карта клиента.</summary>
		ByDebitCard,
		/// <summary>Подарочная карта.</summary>
		ByPresentCard
	}
}
