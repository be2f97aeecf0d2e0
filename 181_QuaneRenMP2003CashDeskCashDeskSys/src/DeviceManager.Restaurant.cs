namespace QuaneRen.MP2003.CashDesk.CashDeskSys
{
	public partial class DeviceManager
	{
		private bool checkRestaurantPrinters = true;

		/// <summary>
		/// Требовать ли кухонные и барные принтеры ресторанного профиля (по умолчанию - да). Плагин официанта
		/// (155) выключает проверку на время работы со своим фискальным принтером.
		/// </summary>
		public bool CheckRestaurantPrinters
		{
			get { return checkRestaurantPrinters; }
			set { checkRestaurantPrinters = value; }
		}
	}
}
