/*
 * Counterparty picker: it opens with the result of LoadBySubName for an empty name part and
 * highlights the company preset in Company. Each search re-queries by the typed name part, and on
 * OK the choice is stored back in Company.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.MP2003.Documents;
using QuaneRen.MP2003.Documents.Domain;

namespace QuaneRen.MP2003.DocManager.Forms
{
	/// <summary>
	/// Справочник контрагентов, поиск по части наименования.
	/// </summary>
	internal class CompanyForm : PickerForm
	{
		public enum ModeType { ViewMode, SimpleSelectMode, CheckedSelectMode }

		private Company selected;

		public Company Company
		{
			get { return selected; }
			set { selected = value; }
		}

		public DialogResult Execute(ModeType mode)
		{
			DialogResult result = ShowItems("Контрагенты", Company.LoadBySubName("", Program.UserSession), selected,
				mode != ModeType.ViewMode, true);
			if (result == DialogResult.OK)
				selected = (Company)SelectedItem;
			return result;
		}

		protected override object[] Search(string text)
		{
			return Company.LoadBySubName(text, Program.UserSession);
		}
	}
}
