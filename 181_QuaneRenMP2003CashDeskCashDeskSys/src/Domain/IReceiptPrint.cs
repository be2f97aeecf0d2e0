using System.Collections.Generic;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys.Domain
{
	/// <summary>
	/// Чек с тем, что печатается вместе с ним: слипы банковского терминала для покупателя.
	/// </summary>
	public interface IReceiptPrint
	{
		List<string> BankTerminalClientSlips { get; }
	}
}
