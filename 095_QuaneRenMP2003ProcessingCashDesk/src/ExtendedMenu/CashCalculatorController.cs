using System.Collections.Generic;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CommonUnits.SessionManagement;

namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.WorkDayManagement
{
	/// <summary>
	/// Денежный калькулятор: кассир пересчитывает купюры и монеты ящика по номиналам, окно показывает
	/// пересчитанную сумму и её расхождение с суммой наличных в фискальном принтере.
	/// </summary>
	public class CashCalculatorController : GuiController<ICashCalculatorPresenter>
	{
		/// <summary>
		/// Номиналы по умолчанию (купюры, затем монеты).
		/// </summary>
		public static readonly decimal[] DefaultDenominations = new decimal[] { 5000m, 2000m, 1000m, 500m, 200m, 100m, 50m, 10m, 5m, 2m, 1m, 0.5m, 0.1m };

		private readonly SortedDictionary<decimal, int> counts = new SortedDictionary<decimal, int>();

		public CashCalculatorController(ISession session)
			: base(session)
		{
		}

		/// <summary>
		/// Окно калькулятора открывается с пустым пересчётом.
		/// </summary>
		public override void Show()
		{
			counts.Clear();
			base.Show();
		}

		public decimal[] Denominations
		{
			get { return DefaultDenominations; }
		}

		/// <summary>
		/// Количество купюр (монет) номинала denomination; отрицательное - ноль.
		/// </summary>
		public void SetCount(decimal denomination, int count)
		{
			counts[denomination] = count < 0 ? 0 : count;
		}

		public int GetCount(decimal denomination)
		{
			int count;
			return counts.TryGetValue(denomination, out count) ? count : 0;
		}

		/// <summary>
		/// Пересчитанная сумма (номиналы - в единицах валюты, Money - в минимальных единицах).
		/// </summary>
		public Money CountedSum
		{
			get
			{
				decimal sum = 0m;
				foreach (KeyValuePair<decimal, int> count in counts)
				{
					sum += count.Key * count.Value;
				}
				return new Money(Money.DoNotShowCoins ? sum : sum * 100m);
			}
		}

		/// <summary>
		/// Наличные в денежном ящике по фискальному принтеру.
		/// </summary>
		public Money CashSum
		{
			get { return DeviceManager.PrintManager.CashSum; }
		}

		/// <summary>
		/// Расхождение: пересчитано минус наличные по принтеру (плюс - излишек, минус - недостача).
		/// </summary>
		public Money Difference
		{
			get { return CountedSum - CashSum; }
		}
	}
}
