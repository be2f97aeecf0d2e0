using System;
using QuaneRen.Globals.Units;

namespace QuaneRen.MP2003.Entities
{
	/// <summary>
	/// Клиент, каким его видят модули скидок кассы (141): пустой клиент (карта не найдена), номер и
	/// группа под их именами, накопленная сумма покупок.
	/// </summary>
	public partial class Client
	{
		public Client()
		{
		}

		public int ClientId
		{
			get { return ClientID; }
		}

		public int ClientGroupId
		{
			get { return ClientGroupID; }
			set
			{
				ClientGroupID = value;
				clientGroup = null;
			}
		}

		/// <summary>Накопленная сумма покупок клиента.</summary>
		public Money ClientSumma { get; set; }
	}
}
