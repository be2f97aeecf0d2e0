/*
 * Change request with its parameter items, identified by area, system and request number. Equals
 * and GetHashCode use only that identity, while EqualsByContent also compares every other field
 * and the items. Clone creates an empty instance through the protected constructor and fills it
 * through CloneTo, which gives the copy its own item collection.
 */
using System;
using System.Collections.Generic;
using QuaneRen.MP2003.CommonUnits.EntityBase;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.Entities.RequestEntities
{
	/// <summary>
	/// Запрос на изменение данных, пришедший в центр обработки (таблица REQUESTSYNC), с его
	/// параметрами. Запрос определяется точкой, системой и номером.
	/// </summary>
	[Serializable]
	public class SAMRequest : ICloneable, IClonableTo<SAMRequest>
	{
		private int sAreaId;
		private int systemId;
		private int requestId;
		private RequestType type;
		private DateTime time;
		private int itemsCount;
		/// <summary>
		/// Starts as an empty collection, so an instance made by the protected constructor never
		/// has null Items.
		/// </summary>
		private SAMRequestItemCollection items = new SAMRequestItemCollection(new SAMRequestItem[0]);
		private int delflag;
		private int updateNumber;

		protected SAMRequest()
		{
		}

		public SAMRequest(int sAreaId, int systemId, int requestId, RequestType type, DateTime time,
			int itemsCount, IEnumerable<SAMRequestItem> items, int delflag, int updateNumber)
		{
			this.sAreaId = sAreaId;
			this.systemId = systemId;
			this.requestId = requestId;
			this.type = type;
			this.time = time;
			this.itemsCount = itemsCount;
			this.items = new SAMRequestItemCollection(items);
			this.delflag = delflag;
			this.updateNumber = updateNumber;
		}

		public int SAreaId
		{
			get { return sAreaId; }
		}

		public int SystemId
		{
			get { return systemId; }
		}

		public int RequestId
		{
			get { return requestId; }
		}

		public RequestType Type
		{
			get { return type; }
		}

		public DateTime Time
		{
			get { return time; }
		}

		/// <summary>
		/// Число параметров, заявленное в заголовке запроса.
		/// </summary>
		public int ItemsCount
		{
			get { return itemsCount; }
		}

		public SAMRequestItemCollection Items
		{
			get { return items; }
		}

		public int Delflag
		{
			get { return delflag; }
		}

		public int UpdateNumber
		{
			get { return updateNumber; }
		}

		/// <summary>
		/// Все заявленные параметры запроса уже получены.
		/// </summary>
		public bool IsInIntegralState
		{
			// For example, an ItemsCount of 3 with two items present gives false.
			get { return items.Count == itemsCount; }
		}

		/// <summary>
		/// Запросы равны, если совпадают точка, система и номер.
		/// </summary>
		public override bool Equals(object obj)
		{
			// Only the three key fields count, so requests that differ in type, time or items
			// still compare equal; an instance of a subclass can equal a base instance.
			SAMRequest request = obj as SAMRequest;
			return request != null && request.sAreaId == sAreaId && request.systemId == systemId
				&& request.requestId == requestId;
		}

		public override int GetHashCode()
		{
			// For example, area 1, system 2 and request 3 give 1 ^ 2048 ^ 3145728 = 3147777. The
			// shifts drop high bits, and requestId keeps only its low 12, so different keys can
			// collide, but equal keys always hash alike.
			return sAreaId ^ (systemId << 10) ^ (requestId << 20);
		}

		#region ICloneable Members

		public virtual object Clone()
		{
			SAMRequest target = new SAMRequest();
			CloneTo(target);
			return target;
		}

		#endregion

		#region IClonableTo<SAMRequest> Members

		public void CloneTo(SAMRequest target)
		{
			if (target == null)
				throw new ArgumentNullException("target");

			target.sAreaId = sAreaId;
			target.systemId = systemId;
			target.requestId = requestId;
			target.type = type;
			target.time = time;
			target.itemsCount = itemsCount;
			// A new collection is created before copying, so the clone never shares the source's
			// item collection.
			target.items = new SAMRequestItemCollection(new SAMRequestItem[0]);
			items.CloneTo(target.items);
			target.delflag = delflag;
			target.updateNumber = updateNumber;
		}

		public bool EqualsByContent(SAMRequest target)
		{
			// Starts with the key check from Equals, then compares the remaining fields and
			// finally the items by content.
			return target != null && Equals(target) && target.type == type && target.time == time
				&& target.itemsCount == itemsCount && target.delflag == delflag
				&& target.updateNumber == updateNumber && items.EqualsByContent(target.items);
		}

		#endregion
	}
}
