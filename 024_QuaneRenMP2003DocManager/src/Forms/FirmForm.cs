/*
 * Shows every firm of the user session in the shared picker list, with no search line. In select
 * mode, a confirmed choice replaces the Firm property. Before showing, that property names the
 * entry to highlight.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.MP2003.Documents;
using QuaneRen.MP2003.Documents.Domain;

namespace QuaneRen.MP2003.DocManager.Forms
{
	/// <summary>
	/// Справочник: Фирмы.
	/// </summary>
	internal class FirmForm : PickerForm
	{
		public enum ModeType { ViewMode, SelectMode }

		private Firm selected;

		/// <summary>Выбранная запись (до показа - запись, которую выделить).</summary>
		public Firm Firm
		{
			get { return selected; }
			set { selected = value; }
		}

		public DialogResult Execute(ModeType mode)
		{
			// Any mode other than ViewMode shows the OK button, and the previous selection is
			// preselected.
			DialogResult result = ShowItems("Фирмы", Firm.LoadAll(Program.UserSession), selected, mode != ModeType.ViewMode, false);
			if (result == DialogResult.OK)
				selected = (Firm)SelectedItem;
			return result;
		}
	}
}
