using System.Collections.Generic;

namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers
{
	/// <summary>
	/// Данные, которые контроллеры кассы делят между собой (текущий клиент, карта) по имени.
	/// </summary>
	public class SharedDataService
	{
		private readonly Dictionary<string, object> data = new Dictionary<string, object>();

		public void AddOrUpdate(string name, object value)
		{
			lock (data)
			{
				data[name] = value;
			}
		}

		public void Delete(string name)
		{
			lock (data)
			{
				data.Remove(name);
			}
		}
	}
}
