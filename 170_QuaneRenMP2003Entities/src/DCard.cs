using System;

namespace QuaneRen.MP2003.Entities
{
	/// <summary>
	/// Дисконтная карта клиента (запись таблицы DCARD). Ключ карты - строка.
	/// </summary>
	[Serializable]
	public class DCard
	{
		public DCard(string cardID)
		{
			CardID = cardID;
		}

		public DCard(string cardID, int clientID, string cardCode, string cardName, string pinCode,
			bool isPayment, bool locked, int updateNumber)
			: this(cardID)
		{
			ClientID = clientID;
			CardCode = cardCode;
			CardName = cardName;
			PinCode = pinCode;
			IsPayment = isPayment;
			Locked = locked;
			UpdateNumber = updateNumber;
		}

		public string CardID { get; private set; }

		public int ClientID { get; set; }

		public string CardCode { get; set; }

		public string CardName { get; set; }

		public string PinCode { get; set; }

		public bool IsPayment { get; set; }

		public bool Locked { get; set; }

		public int UpdateNumber { get; set; }

		/// <summary>
		/// Карта создана, но еще не сохранена.
		/// </summary>
		public bool IsNew { get; set; }

		/// <summary>
		/// Копия карты со всеми значениями.
		/// </summary>
		public DCard Clone()
		{
			return (DCard)MemberwiseClone();
		}
	}
}
