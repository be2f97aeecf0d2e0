/*
 * Shows every trading point of the user session in the shared picker list, with no search line. In
 * select mode, a confirmed choice replaces the SArea property, which before showing names the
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
	/// Справочник: Торговые точки.
	/// </summary>
	internal class SAreaForm : PickerForm
	{
		public enum ModeType { ViewMode, SelectMode }

		private SArea selected;

		/// <summary>Выбранная запись (до показа - запись, которую выделить).</summary>
		public SArea SArea
		{
			get { return selected; }
			set { selected = value; }
		}

		public DialogResult Execute(ModeType mode)
		{
			// Any mode other than ViewMode shows the OK button, and the previous selection is
			// preselected.
			DialogResult result = ShowItems("Торговые точки", SArea.LoadAll(Program.UserSession), selected, mode != ModeType.ViewMode, false);
			if (result == DialogResult.OK)
				selected = (SArea)SelectedItem;
			return result;
		}
	}
}
