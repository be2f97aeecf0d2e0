using System;

namespace QuaneRen.MP2003.Entities
{
	/// <summary>
	/// Значение одного поля заполненной анкеты. Ключи результата (точка, система, номер)
	/// проставляются при добавлении в ClientFormResult.
	/// </summary>
	[Serializable]
	public class ClientFormResultItems
	{
		public ClientFormResultItems(int clientFormItemID, string clientFormItemValue)
		{
			ClientFormItemID = clientFormItemID;
			ClientFormItemValue = clientFormItemValue;
		}

		public int ClientFormItemID { get; private set; }

		public string ClientFormItemValue { get; private set; }

		public int ClientFormResultID { get; internal set; }

		public int SAreaID { get; internal set; }

		public int SystemID { get; internal set; }
	}
}
