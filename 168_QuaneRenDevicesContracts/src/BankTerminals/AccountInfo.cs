/*
 * Immutable, serializable pair of a card account's name and its available Money sum, both set once
 * by the constructor and only read afterwards.
 */
using System;
using QuaneRen.Globals.Units;

namespace QuaneRen.Devices.BankTerminals
{
	/// <summary>
	/// Счет карты: название и доступная сумма.
	/// </summary>
	[Serializable]
	public class AccountInfo
	{
		private readonly string accountName;
		private readonly Money accountSumma;

		public AccountInfo(string accountName, Money accountSumma)
		{
			this.accountName = accountName;
			this.accountSumma = accountSumma;
		}

		public string AccountName
		{
			get { return accountName; }
		}

		public Money AccountSumma
		{
			get { return accountSumma; }
		}
	}
}
