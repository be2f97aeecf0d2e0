/*
 * Searches the items of a document already in memory, not the database. Each search walks the
 * collection given to Execute and lists the GoodItems whose article code or name matches the typed
 * text. The caller sets the search type and condition before Execute, and on OK the chosen item is
 * returned in FoundItem.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.MP2003.Documents;
using QuaneRen.MP2003.Documents.Domain;

namespace QuaneRen.MP2003.DocManager.Forms
{
	/// <summary>
	/// Поиск позиции документа по наименованию или коду товара.
	/// </summary>
	internal class DocItemSearchExForm : PickerForm
	{
		public enum SearchType { Name, Code }
		public enum SearchCondition { Contains, StartsWith }

		private SearchType searchType = SearchType.Name;
		private SearchCondition searchCondition = SearchCondition.Contains;
		private DocumentItemCollection<GoodItem> items;
		private GoodItem foundItem;

		public SearchType SelectedSearchType
		{
			get { return searchType; }
			set { searchType = value; }
		}

		public SearchCondition SelectedSearchCondition
		{
			get { return searchCondition; }
			set { searchCondition = value; }
		}

		public GoodItem FoundItem
		{
			get { return foundItem; }
		}

		public DialogResult Execute(DocumentItemCollection<GoodItem> documentItems)
		{
			items = documentItems;
			DialogResult result = ShowItems("Поиск позиции", new object[0], null, true, true);
			if (result == DialogResult.OK)
				foundItem = ((ItemText)SelectedItem).Item;
			return result;
		}

		protected override object[] Search(string text)
		{
			List<object> found = new List<object>();
			foreach (GoodItem item in items)
			{
				// In a code search the number is compared as text. With StartsWith, "12" finds
				// codes 12 and 1205; with Contains, it also finds 3120.
				string value = searchType == SearchType.Code ? item.ArtCode.ToString() : item.ArtName;
				// Both conditions ignore case under the current culture.
				bool match = searchCondition == SearchCondition.StartsWith
					? value.StartsWith(text, StringComparison.CurrentCultureIgnoreCase)
					: value.IndexOf(text, StringComparison.CurrentCultureIgnoreCase) >= 0;
				if (match)
					found.Add(new ItemText(item));
			}
			return found.ToArray();
		}

		/// <summary>
		/// A list entry that shows the item number, code and name, while keeping the GoodItem for
		/// Execute to return.
		/// </summary>
		private class ItemText
		{
			public readonly GoodItem Item;

			public ItemText(GoodItem item)
			{
				Item = item;
			}

			public override string ToString()
			{
				return string.Format("{0}. {1} {2}", Item.DocItemNum, Item.ArtCode, Item.ArtName);
			}
		}
	}
}
