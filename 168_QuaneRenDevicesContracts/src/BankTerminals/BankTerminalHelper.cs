using System;
using System.Collections.Generic;

namespace QuaneRen.Devices.BankTerminals
{
	/// <summary>
	/// Режим работы терминала в настройках драйвера: параметр-список, значение которого - имя
	/// режима.
	/// </summary>
	public static class BankTerminalHelper
	{
		/// <summary>
		/// Режимы терминалов процессингового центра (бонусы, сертификаты, кошельки, маркетинг).
		/// </summary>
		private static readonly BankTerminalTransactionMode[] cpModes = new BankTerminalTransactionMode[]
		{
			BankTerminalTransactionMode.Bonus,
			BankTerminalTransactionMode.BonusPayment,
			BankTerminalTransactionMode.BonusRefund,
			BankTerminalTransactionMode.Cash,
			BankTerminalTransactionMode.Cashless,
			BankTerminalTransactionMode.CashlessAndCash,
			BankTerminalTransactionMode.Close,
			BankTerminalTransactionMode.Credit,
			BankTerminalTransactionMode.CreditCard,
			BankTerminalTransactionMode.Deposit,
			BankTerminalTransactionMode.ECoupon,
			BankTerminalTransactionMode.EWallet,
			BankTerminalTransactionMode.FullMode,
			BankTerminalTransactionMode.IndividualCoupon,
			BankTerminalTransactionMode.Marketing,
			BankTerminalTransactionMode.OfflineMode,
			BankTerminalTransactionMode.Operation,
			BankTerminalTransactionMode.Payment,
			BankTerminalTransactionMode.PreAuth,
			BankTerminalTransactionMode.ProcCenterToCheck,
			BankTerminalTransactionMode.Void
		};

		/// <summary>Значение параметра для режима.</summary>
		public static string BankTerminalTransactionModeToString(this BankTerminalTransactionMode mode)
		{
			return mode.ToString();
		}

		/// <summary>
		/// Режим по значению параметра. Значение не из списка - ArgumentException.
		/// </summary>
		public static BankTerminalTransactionMode StringToBankTerminalTransactionMode(this string value)
		{
			return (BankTerminalTransactionMode)Enum.Parse(typeof(BankTerminalTransactionMode), value.Trim(), false);
		}

		/// <summary>Все режимы для списка параметра.</summary>
		public static string[] GetBankTerminalTransactionModeDescriptions()
		{
			return Enum.GetNames(typeof(BankTerminalTransactionMode));
		}

		/// <summary>Режимы терминалов процессингового центра для списка параметра.</summary>
		public static string[] GetBankTerminalTransactionModeCpDescriptions()
		{
			List<string> result = new List<string>();
			foreach (BankTerminalTransactionMode mode in cpModes)
			{
				result.Add(mode.BankTerminalTransactionModeToString());
			}
			return result.ToArray();
		}
	}
}
