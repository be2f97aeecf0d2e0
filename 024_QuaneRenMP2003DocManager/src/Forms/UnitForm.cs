/*
 * Picker for units of measure. The selected field holds the record to highlight before the dialog
 * opens and the chosen record afterwards. Execute lists all units and passes true as the fourth
 * ShowItems argument only in SelectMode. On OK it takes SelectedItem as a Unit; any other result
 * leaves the field unchanged.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.MP2003.Documents;
using QuaneRen.MP2003.Documents.Domain;

namespace QuaneRen.MP2003.DocManager.Forms
{
	/// <summary>
	/// Справочник: Единицы измерения.
	/// </summary>
	internal class UnitForm : PickerForm
	{
		public enum ModeType { ViewMode, SelectMode }

		private Unit selected;

		/// <summary>Выбранная запись (до показа - запись, которую выделить).</summary>
		public Unit Unit
		{
			get { return selected; }
			set { selected = value; }
		}

		public DialogResult Execute(ModeType mode)
		{
			DialogResult result = ShowItems("Единицы измерения", Unit.LoadAll(Program.UserSession), selected, mode != ModeType.ViewMode, false);
			if (result == DialogResult.OK)
				selected = (Unit)SelectedItem;
			return result;
		}
	}
}
