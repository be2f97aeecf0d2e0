/*
 * Serializable field of a client form: its form and item IDs, order number, text and whether it
 * must be filled.
 */
using System;

namespace QuaneRen.MP2003.Entities
{
	/// <summary>
	/// Поле анкеты клиента.
	/// </summary>
	[Serializable]
	public class ClientFormItems
	{
		public int ClientFormID { get; set; }

		public int ClientFormItemID { get; set; }

		public int OrderNumber { get; set; }

		public string ClientFormItem { get; set; }

		public bool IsRequired { get; set; }
	}
}
