using System;

using QuaneRen.MP2003.Wrappers;

namespace QuaneRen.MP2003.MobileDataServer.Service.KioskTerm
{
	/// <summary>
	/// Корзина киоска (станции): чек с отсканированными товарами, кассир и площадь,
	/// режим отложенного чека.
	/// </summary>
	internal class KioskContext
	{
		private SimpleReceipt basket=null;
		private string cashierName="";
		private string sareaName="";
		private bool isPostponeReceiptMode=false;

		public KioskContext(SimpleReceipt basket,string cashierName,string sareaName,
			bool isPostponeReceiptMode)
		{
			if(basket==null)
				throw new ArgumentNullException("basket");

			this.basket=basket;
			this.cashierName=cashierName ?? "";
			this.sareaName=sareaName ?? "";
			this.isPostponeReceiptMode=isPostponeReceiptMode;
		}

		/// <summary>
		/// Чек корзины.
		/// </summary>
		public SimpleReceipt Basket
		{
			get { return basket; }
		}

		public string CashierName
		{
			get { return cashierName; }
		}

		public string SAreaName
		{
			get { return sareaName; }
		}

		/// <summary>
		/// true - корзина откладывается чеком по запросу суммы.
		/// </summary>
		public bool IsPostponeReceiptMode
		{
			get { return isPostponeReceiptMode; }
		}

		/// <summary>
		/// Очищает корзину: открытый чек аннулируется.
		/// </summary>
		public void Clear()
		{
			if(basket.IsOpen)
				basket.CancelReceipt();
		}
	}
}
