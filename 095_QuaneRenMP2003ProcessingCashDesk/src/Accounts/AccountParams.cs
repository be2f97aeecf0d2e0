using QuaneRen.Globals.Units;

namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.Accounts
{
	/// <summary>
	/// Значения, введённые в окне открытия счёта.
	/// </summary>
	public class AccountParams
	{
		public AccountParams()
		{
			SumValue = new Money(0);
			LimitValue = new Money(0);
			Comment = string.Empty;
		}

		public int? CurrencyID { get; set; }

		public int? AccountTypeID { get; set; }

		/// <summary>
		/// Начальная сумма счёта.
		/// </summary>
		public Money SumValue { get; set; }

		/// <summary>
		/// Кредитный лимит.
		/// </summary>
		public Money LimitValue { get; set; }

		public bool Locked { get; set; }

		public string Comment { get; set; }
	}

	/// <summary>
	/// Что окно открытия счёта показывает для выбранного типа счёта.
	/// </summary>
	public class ViewParams
	{
		public string AccountTypeDescription { get; set; }

		public string AccountKindDescription { get; set; }

		public bool SumValueEnabled { get; set; }

		public Money SumValue { get; set; }

		public bool LimitValueEnabled { get; set; }

		public Money LimitValue { get; set; }
	}
}
