using System;

namespace QuaneRen.MP2003.Entities
{
	/// <summary>
	/// Значение поля анкеты, заполненное клиентом.
	/// </summary>
	[Serializable]
	public class ClientFormProperty
	{
		public int ClientFormID { get; set; }

		public int ClientFormItemID { get; set; }

		public int ClientID { get; set; }

		public string ClientPropertyValue { get; set; }
	}
}
