/*
 * Holds a named set of messages for the cash-desk message service, each with a name, a condition
 * and a text, kept in list order. Copying a set also copies every message. An edit window can
 * therefore change, add or remove items without touching the original until it is saved.
 */
using System;
using System.Collections.Generic;

namespace QuaneRen.MP2003.SAManager.Domain.Objects
{
	/// <summary>
	/// Набор сообщений сервиса сообщений кассы (MSGSUBCOND) и его сообщения по порядку (MSGSUBCONDITEM):
	/// имя, условие, которое разбирает клиент сервиса, и текст.
	/// </summary>
	[Serializable]
	public class MsgSubCond
	{
		private int id;
		private string name;
		private bool isDeleted;
		/// <summary>
		/// Created with the object and exposed without a setter, so callers change the set by
		/// editing this list in place.
		/// </summary>
		private List<MsgSubCondItem> items = new List<MsgSubCondItem>();

		public MsgSubCond()
		{
		}

		public MsgSubCond(MsgSubCond cond)
		{
			id = cond.id;
			name = cond.name;
			isDeleted = cond.isDeleted;
			// Each item is copied, not shared, so editing an item in the copy leaves the source
			// item unchanged.
			foreach (MsgSubCondItem item in cond.items)
				items.Add(new MsgSubCondItem(item));
		}

		public int Id { get { return id; } set { id = value; } }
		public string Name { get { return name; } set { name = value; } }
		public bool IsDeleted { get { return isDeleted; } set { isDeleted = value; } }
		public List<MsgSubCondItem> Items { get { return items; } }

		public int ItemCount
		{
			get { return items.Count; }
		}

		public override bool Equals(object obj)
		{
			MsgSubCond other = obj as MsgSubCond;
			return other != null && other.id == id;
		}

		public override int GetHashCode()
		{
			return id;
		}

		public override string ToString()
		{
			return name;
		}
	}

	/// <summary>Сообщение набора: имя, условие, текст (маска).</summary>
	[Serializable]
	public class MsgSubCondItem
	{
		private string name;
		private string condition;
		private string text;

		public MsgSubCondItem()
		{
		}

		public MsgSubCondItem(MsgSubCondItem item)
		{
			name = item.name;
			condition = item.condition;
			text = item.text;
		}

		public string Name { get { return name; } set { name = value; } }
		public string Condition { get { return condition; } set { condition = value; } }
		public string Text { get { return text; } set { text = value; } }

		public override string ToString()
		{
			// Shows the name and the condition, e.g. name "A" and condition "B" give "A: B"; a
			// null condition shows as nothing after the colon.
			return name + ": " + condition;
		}
	}
}
