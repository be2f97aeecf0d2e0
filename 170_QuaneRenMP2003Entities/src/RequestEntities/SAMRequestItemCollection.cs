using System;
using System.Collections.Generic;
using QuaneRen.MP2003.CommonUnits.EntityBase;

namespace QuaneRen.MP2003.Entities.RequestEntities
{
	/// <summary>
	/// Параметры одного запроса SAM.
	/// </summary>
	[Serializable]
	public class SAMRequestItemCollection : EntityCollectionBase<SAMRequestItem>
	{
		public SAMRequestItemCollection(IEnumerable<SAMRequestItem> items)
			: base(items)
		{
		}

		/// <summary>
		/// Первый параметр с ключом key; null, если такого нет.
		/// </summary>
		public SAMRequestItem GetItemByKey(int key)
		{
			foreach (SAMRequestItem item in items)
			{
				if (item.Key == key)
					return item;
			}
			return null;
		}
	}
}
