using System.Collections.Generic;

namespace QuaneRen.Globals
{
	/// <summary>
	/// Помощники для списков.
	/// </summary>
	public static class ListHelper
	{
		/// <summary>
		/// Новый список без повторов: остаётся первое вхождение, порядок сохраняется.
		/// </summary>
		public static List<T> RemoveDuplicates<T>(List<T> list)
		{
			List<T> result = new List<T>(list.Count);
			Dictionary<T, bool> seen = new Dictionary<T, bool>();
			foreach (T item in list)
			{
				if (seen.ContainsKey(item))
					continue;
				seen.Add(item, true);
				result.Add(item);
			}
			return result;
		}
	}
}
