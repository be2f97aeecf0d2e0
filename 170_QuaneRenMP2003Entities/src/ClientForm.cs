using System;

namespace QuaneRen.MP2003.Entities
{
	/// <summary>
	/// Анкета клиента.
	/// </summary>
	[Serializable]
	public class ClientForm
	{
		public int ClientFormID { get; set; }

		public string ClientFormName { get; set; }

		public int OrderNumber { get; set; }

		public bool UseSArea { get; set; }

		public DateTime? ActiveFrom { get; set; }

		public DateTime? ActiveTo { get; set; }

		/// <summary>
		/// Клиент уже заполнял эту анкету.
		/// </summary>
		public bool IsFilled { get; set; }
	}
}
