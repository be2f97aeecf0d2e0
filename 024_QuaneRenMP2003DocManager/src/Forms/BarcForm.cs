/*
 * Barcode type picker: it lists every barcode type and highlights the one set in Barc beforehand.
 * On OK, it stores the chosen type back in Barc.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.MP2003.Documents;
using QuaneRen.MP2003.Documents.Domain;

namespace QuaneRen.MP2003.DocManager.Forms
{
	/// <summary>
	/// Справочник: Типы штрих-кодов.
	/// </summary>
	internal class BarcForm : PickerForm
	{
		public enum ModeType { ViewMode, SelectMode }

		private Barc selected;

		/// <summary>Выбранная запись (до показа - запись, которую выделить).</summary>
		public Barc Barc
		{
			get { return selected; }
			set { selected = value; }
		}

		public DialogResult Execute(ModeType mode)
		{
			DialogResult result = ShowItems("Типы штрих-кодов", Barc.LoadAll(Program.UserSession), selected, mode != ModeType.ViewMode, false);
			if (result == DialogResult.OK)
				selected = (Barc)SelectedItem;
			return result;
		}
	}
}
