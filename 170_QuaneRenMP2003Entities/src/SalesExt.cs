using System;

namespace QuaneRen.MP2003.Entities
{
	/// <summary>
	/// Дополнительная информация о продаже (ключ - значение).
	/// </summary>
	[Serializable]
	public class SalesExt
	{
		public int SAreaID { get; set; }

		public int SystemID { get; set; }

		public int SessID { get; set; }

		public int SalesNum { get; set; }

		public int SalesExtKey { get; set; }

		public string SalesExtValue { get; set; }
	}
}
