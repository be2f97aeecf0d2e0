using System;
using System.Collections.Generic;

namespace QuaneRen.MP2003.Entities
{
	/// <summary>
	/// Запрос на изменение данных (клиента, карты, счета) с его параметрами.
	/// </summary>
	[Serializable]
	public abstract class RequestBase
	{
		private List<RequestItem> requestItems = new List<RequestItem>();

		protected RequestBase(int sareaID, int systemID, int requestID)
		{
			SareaID = sareaID;
			SystemID = systemID;
			RequestID = requestID;
		}

		public int SareaID { get; private set; }

		public int SystemID { get; private set; }

		public int RequestID { get; private set; }

		public int RequestType { get; set; }

		public DateTime RequestTime { get; set; }

		public int ItemCount
		{
			get { return requestItems.Count; }
		}

		public IEnumerable<RequestItem> RequestItems
		{
			get { return requestItems; }
		}

		/// <summary>
		/// Добавляет параметр, проставляя ему ключи этого запроса.
		/// </summary>
		public void AddRequestItem(RequestItem item)
		{
			item.SareaID = SareaID;
			item.SystemID = SystemID;
			item.RequestID = RequestID;
			requestItems.Add(item);
		}
	}
}
