/*
 * Holds a client form result as the gateway reads it: the key triple, the form it answers, an
 * optional client, the fill time, the answer count stated in the header, and the answers. Both
 * classes are serializable and expose only getters; the answers passed in are wrapped in a new
 * EntityCollectionBase on construction. Equality and hashing use the key alone, so two results
 * with the same key but different answers compare equal.
 */
using System;
using System.Collections.Generic;
using QuaneRen.MP2003.CommonUnits.EntityBase;
using QuaneRen.MP2003.SAMRequestService.RequestEntities;

namespace QuaneRen.MP2003.SAMRequestService.ClientFormEntities
{
	/// <summary>
	/// Ответ на пункт анкеты клиента.
	/// </summary>
	[Serializable]
	public class SAMClientFormResultItem : IClonableTo<SAMClientFormResultItem>
	{
		private int itemId;
		private string itemValue;

		/// <summary>
		/// Leaves the id at 0 and the value null; CloneTo can fill such an empty instance from
		/// another one.
		/// </summary>
		public SAMClientFormResultItem()
		{
		}

		public SAMClientFormResultItem(int itemId, string itemValue)
		{
			this.itemId = itemId;
			this.itemValue = itemValue;
		}

		public int ItemId
		{
			get { return itemId; }
		}

		public string ItemValue
		{
			get { return itemValue; }
		}

		/// <summary>
		/// Writes both private fields of the target directly, which works because the target is the
		/// same class.
		/// </summary>
		public void CloneTo(SAMClientFormResultItem target)
		{
			if (target == null)
				throw new ArgumentNullException("target");
			target.itemId = itemId;
			target.itemValue = itemValue;
		}

		public bool EqualsByContent(SAMClientFormResultItem target)
		{
			// Values are compared with string ==, so two null values count as equal, and null
			// versus an empty string does not.
			return target != null && target.itemId == itemId && target.itemValue == itemValue;
		}
	}

	/// <summary>
	/// Заполненная на точке анкета клиента (SAMCLNTFORMRESULT с пунктами
	/// SAMCLNTFORMRESULTITEMS). Ключ — точка, система и номер результата.
	/// </summary>
	[Serializable]
	public class SAMClientFormResult
	{
		private int sAreaId;
		private int systemId;
		private int clientFormResultId;
		private int clientFormId;
		private int? clientId;
		private DateTime fillTime;
		private int itemsCount;
		private EntityCollectionBase<SAMClientFormResultItem> items;

		public SAMClientFormResult(int sAreaId, int systemId, int clientFormResultId, int clientFormId, int? clientId,
			DateTime fillTime, int itemsCount, IEnumerable<SAMClientFormResultItem> items)
		{
			this.sAreaId = sAreaId;
			this.systemId = systemId;
			this.clientFormResultId = clientFormResultId;
			this.clientFormId = clientFormId;
			this.clientId = clientId;
			this.fillTime = fillTime;
			this.itemsCount = itemsCount;
			this.items = new EntityCollectionBase<SAMClientFormResultItem>(items);
		}

		/// <summary>
		/// Lets a derived problem type start from an existing result; source.items is passed to the
		/// collection constructor, so the new object gets its own collection instance.
		/// </summary>
		protected SAMClientFormResult(SAMClientFormResult source)
			: this(source.sAreaId, source.systemId, source.clientFormResultId, source.clientFormId, source.clientId,
			source.fillTime, source.itemsCount, source.items)
		{
		}

		public int SAreaId
		{
			get { return sAreaId; }
		}

		public int SystemId
		{
			get { return systemId; }
		}

		public int ClientFormResultId
		{
			get { return clientFormResultId; }
		}

		public int ClientFormId
		{
			get { return clientFormId; }
		}

		public int? ClientId
		{
			get { return clientId; }
		}

		public DateTime FillTime
		{
			get { return fillTime; }
		}

		/// <summary>
		/// Число ответов, заявленное в заголовке.
		/// </summary>
		public int ItemsCount
		{
			get { return itemsCount; }
		}

		public EntityCollectionBase<SAMClientFormResultItem> Items
		{
			get { return items; }
		}

		/// <summary>
		/// Все заявленные ответы уже получены.
		/// </summary>
		public bool IsInIntegralState
		{
			// Compares the answers actually loaded with the header's count; for example, a header
			// stating 5 with 3 answer rows read gives false, and 0 stated with 0 read gives true.
			get { return items.Count == itemsCount; }
		}

		public override bool Equals(object obj)
		{
			SAMClientFormResult other = obj as SAMClientFormResult;
			return other != null && other.sAreaId == sAreaId && other.systemId == systemId
				&& other.clientFormResultId == clientFormResultId;
		}

		public override int GetHashCode()
		{
			// XORs the key parts shifted by 0, 10 and 20 bits; for key (1, 2, 3) this is 1 ^ 2048
			// ^ 3145728 = 3147777.
			return sAreaId ^ (systemId << 10) ^ (clientFormResultId << 20);
		}
	}
}
