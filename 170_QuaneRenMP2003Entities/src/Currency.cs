/*
 * Serializable currency with a fixed ID and a settable name and decimal rate, which stay at their
 * defaults until assigned.
 */
using System;

namespace QuaneRen.MP2003.Entities
{
	/// <summary>
	/// Валюта.
	/// </summary>
	[Serializable]
	public class Currency
	{
		public Currency(int currencyID)
		{
			CurrencyID = currencyID;
		}

		public int CurrencyID { get; private set; }

		public string CurrencyName { get; set; }

		public decimal CurrencyRate { get; set; }
	}
}
