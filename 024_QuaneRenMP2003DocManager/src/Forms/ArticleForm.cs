/*
 * Article picker: typed text is searched as an article code if it parses as an integer, otherwise
 * as part of the name, and every pack of each found article becomes a list entry. On OK, each
 * selected pack is wrapped with a price and marked as a price with VAT. The price comes from the
 * document's price level or, when that level yields none, from the alternative level. The wrappers
 * are kept in PackList until the next OK.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.Documents.Domain;
using QuaneRen.MP2003.DocManager.Wrappers;

namespace QuaneRen.MP2003.DocManager.Forms
{
	/// <summary>
	/// Справочник товаров: поиск по коду или части наименования, список упаковок найденных товаров.
	/// Выбранные упаковки - PackList (количество ноль, цена по уровню цен документа, иначе по
	/// запасному уровню).
	/// </summary>
	internal class ArticleForm : PickerForm
	{
		public enum BrowseType { BrowseOnly, SearchOne, SearchGroup }

		private PrcLevel prcLevel, altPrcLevel;
		/// <summary>
		/// PackList starts as an empty array, so it is never null, even if the dialog is cancelled.
		/// </summary>
		private PackWrapper[] packList = new PackWrapper[0];

		public PackWrapper[] PackList
		{
			get { return packList; }
		}

		/// <summary>Просмотр и выбор без цен.</summary>
		public DialogResult Execute(BrowseType browseType, bool showRest, bool newArtAllowed)
		{
			return Execute(browseType, null, null, true);
		}

		public DialogResult Execute(BrowseType browseType, PrcLevel prcLevel, PrcLevel altPrcLevel, bool payVAT)
		{
			this.prcLevel = prcLevel;
			this.altPrcLevel = altPrcLevel;
			// Only SearchGroup allows several packs to be picked at once; the other modes allow a
			// single selection.
			ctlList.SelectionMode = browseType == BrowseType.SearchGroup ? SelectionMode.MultiExtended : SelectionMode.One;
			DialogResult result = ShowItems("Товары", new object[0], null, browseType != BrowseType.BrowseOnly, true);
			if (result == DialogResult.OK)
			{
				List<PackWrapper> selected = new List<PackWrapper>();
				foreach (PackText item in ctlList.SelectedItems)
				{
					PackWrapper wrapper = new PackWrapper(item.Pack);
					wrapper.Price = LoadPrice(item.Pack);
					wrapper.PriceType = PriceType.PriceVAT;
					selected.Add(wrapper);
				}
				packList = selected.ToArray();
			}
			return result;
		}

		private Money LoadPrice(Pack pack)
		{
			// With neither level yielding a price, the price is 0. For example, a pack with no
			// price at the document level but 12.50 at the alternative level gets 12.50.
			Money? price = null;
			if (prcLevel != null)
				price = pack.LoadPackPrice(prcLevel);
			if (price == null && altPrcLevel != null)
				price = pack.LoadPackPrice(altPrcLevel);
			return price == null ? new Money(0) : price.Value;
		}

		protected override object[] Search(string text)
		{
			List<Art> arts = new List<Art>();
			int code;
			// A text made only of digits is tried as a code and never as a name part, so it finds
			// at most one article.
			if (int.TryParse(text, out code))
			{
				Art art = Art.FindByCode(code, Program.UserSession);
				if (art != null)
					arts.Add(art);
			}
			else
				arts.AddRange(Art.FindBySubName(text, Program.UserSession));

			List<object> packs = new List<object>();
			foreach (Art art in arts)
				foreach (Pack pack in art.LoadPacks())
					packs.Add(new PackText(art, pack));
			return packs.ToArray();
		}

		/// <summary>
		/// Each list entry shows the code, name and pack name, while keeping the Pack for Execute
		/// to wrap.
		/// </summary>
		private class PackText
		{
			public readonly Pack Pack;
			private readonly string text;

			public PackText(Art art, Pack pack)
			{
				Pack = pack;
				text = string.Format("{0} {1} ({2})", art.ArtCode, art.ArtName, pack.PackName);
			}

			public override string ToString()
			{
				return text;
			}
		}
	}
}
