using System;
using QuaneRen.Globals.Units;

namespace QuaneRen.MP2003.Globals.ServiceInterfaces
{
	/// <summary>
	/// Заказ ресторана, передаваемый между кассой и сервисом ресторана. Неизменяемый, кроме номера: касса
	/// собирает новый заказ при каждом сохранении.
	/// </summary>
	[Serializable]
	public class Order
	{
		#region Members

		private readonly byte[] orderData;
		private readonly int place;
		private readonly int hall;
		private int orderNum;
		private readonly int cashierId;
		private readonly Money orderSum;
		private readonly Money orderDiscount;
		private readonly int guestCount;
		private readonly bool printOrder;
		private readonly DateTime openTime;
		private readonly DateTime changeTime;

		#endregion

		#region Constructor

		/// <param name="orderData">Сериализованный чек заказа.</param>
		/// <param name="place">Номер столика.</param>
		/// <param name="hall">Номер зала.</param>
		/// <param name="orderNum">Номер заказа.</param>
		/// <param name="cashierId">Кассир, открывший заказ.</param>
		/// <param name="orderSum">Сумма заказа.</param>
		/// <param name="orderDiscount">Сумма скидки.</param>
		/// <param name="guestCount">Число гостей.</param>
		/// <param name="printOrder">Был ли заказ напечатан.</param>
		/// <param name="openTime">Время открытия.</param>
		/// <param name="changeTime">Время последнего изменения.</param>
		public Order(byte[] orderData, int place, int hall, int orderNum, int cashierId,
			Money orderSum, Money orderDiscount, int guestCount, bool printOrder,
			DateTime openTime, DateTime changeTime)
		{
			this.orderData = orderData;
			this.place = place;
			this.hall = hall;
			this.orderNum = orderNum;
			this.cashierId = cashierId;
			this.orderSum = orderSum;
			this.orderDiscount = orderDiscount;
			this.guestCount = guestCount;
			this.printOrder = printOrder;
			this.openTime = openTime;
			this.changeTime = changeTime;
		}

		#endregion

		#region Public properties

		public byte[] OrderData
		{
			get { return orderData; }
		}

		public int Place
		{
			get { return place; }
		}

		public int Hall
		{
			get { return hall; }
		}

		/// <summary>Номер заказа; 0 — заказ ещё не сохранён, сервис ресторана присваивает номер при сохранении.</summary>
		public int OrderNum
		{
			get { return orderNum; }
			set { orderNum = value; }
		}

		public int CashierId
		{
			get { return cashierId; }
		}

		public Money OrderSum
		{
			get { return orderSum; }
		}

		public Money OrderDiscount
		{
			get { return orderDiscount; }
		}

		public int GuestCount
		{
			get { return guestCount; }
		}

		public bool PrintOrder
		{
			get { return printOrder; }
		}

		/// <summary>
		/// Статус заказа в том виде, в каком он хранится в базе: 1 — напечатан, 0 — нет.
		/// </summary>
		public int OrderStatus
		{
			get { return printOrder ? 1 : 0; }
		}

		public DateTime OpenTime
		{
			get { return openTime; }
		}

		public DateTime ChangeTime
		{
			get { return changeTime; }
		}

		#endregion
	}
}
