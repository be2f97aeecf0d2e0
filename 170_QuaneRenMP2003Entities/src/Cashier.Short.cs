namespace QuaneRen.MP2003.Entities
{
	public partial class Cashier
	{
		/// <summary>Код кассира (CashierID).</summary>
		public int Id
		{
			get { return CashierID; }
		}

		/// <summary>Имя кассира (CashierName).</summary>
		public string Name
		{
			get { return CashierName; }
		}
	}
}
