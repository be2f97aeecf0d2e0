using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.MP2003.Documents;
using QuaneRen.MP2003.Documents.Domain;

namespace QuaneRen.MP2003.DocManager.Forms
{
	/// <summary>
	/// Выбор одной из упаковок, найденных по штрих-коду.
	/// </summary>
	internal class PackForm : PickerForm
	{
		private KeyValuePair<Pack, string> selected;

		/// <summary>Выбранная упаковка (Key) и её название.</summary>
		public KeyValuePair<Pack, string> Pack
		{
			get { return selected; }
		}

		public DialogResult Execute(string barcode, Pack[] packs)
		{
			DialogResult result = ShowItems(barcode, packs, null, true, false);
			if (result == DialogResult.OK)
			{
				Pack pack = (Pack)SelectedItem;
				selected = new KeyValuePair<Pack, string>(pack, pack.PackName);
			}
			return result;
		}
	}
}
