using QuaneRen.Globals.Units;

namespace QuaneRen.MP2003.Entities
{
	public partial class Client
	{
		/// <summary>Бонусы на счёте клиента, которыми он может платить (модуль скидок задаёт их с картой).</summary>
		public Money ClientBonusSumma { get; set; }

		/// <summary>Картой клиента можно платить (бонусами).</summary>
		public bool DCardIsPayment { get; set; }
	}
}
