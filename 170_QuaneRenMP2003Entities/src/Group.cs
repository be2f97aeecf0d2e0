/*
 * Read-only product group record built on DbEntity. The group ID, delete flag and update number go
 * to the base constructor, while offer, parent group and name are kept here; offer and parent may
 * be null.
 */
using System;
using QuaneRen.MP2003.CommonUnits.EntityBase;

namespace QuaneRen.MP2003.Entities
{
	/// <summary>
	/// Товарная группа (запись таблицы GRP).
	/// </summary>
	[Serializable]
	public class Group : DbEntity
	{
		private int? offerId;
		private int? parentGroupId;
		private string name;

		public Group(int groupId, int? offerId, int? parentGroupId, string name, int updateNum, bool delFlag)
			: base(groupId, delFlag, updateNum)
		{
			this.offerId = offerId;
			this.parentGroupId = parentGroupId;
			this.name = name;
		}

		public int? OfferId
		{
			get { return offerId; }
		}

		public int? ParentGroupId
		{
			get { return parentGroupId; }
		}

		public string Name
		{
			get { return name; }
		}
	}
}
