using System;
using System.Globalization;

namespace QuaneRen.MP2003.Entities
{
	/// <summary>
	/// Параметр запроса: ключ и значение, хранимое строкой. Ключи запроса (точка, система,
	/// номер) проставляются при добавлении в запрос.
	/// </summary>
	[Serializable]
	public partial class RequestItem
	{
		public RequestItem(int requestKey, object requestValue)
		{
			RequestKey = requestKey;
			RequestValue = Convert.ToString(requestValue, CultureInfo.InvariantCulture);
		}

		public int RequestKey { get; private set; }

		public string RequestValue { get; private set; }

		public int SareaID { get; internal set; }

		public int SystemID { get; internal set; }

		public int RequestID { get; internal set; }
	}
}
