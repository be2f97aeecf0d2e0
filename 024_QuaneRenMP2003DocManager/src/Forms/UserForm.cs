/*
 * Picker for users. The selected field holds the record to highlight before the dialog opens and
 * the chosen record afterwards. Execute lists all users and passes true as the fourth ShowItems
 * argument only in SelectMode. On OK it takes SelectedItem as a User; any other result leaves the
 * field unchanged.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.MP2003.Documents;
using QuaneRen.MP2003.Documents.Domain;

namespace QuaneRen.MP2003.DocManager.Forms
{
	/// <summary>
	/// Справочник: Пользователи.
	/// </summary>
	internal class UserForm : PickerForm
	{
		public enum ModeType { ViewMode, SelectMode }

		private User selected;

		/// <summary>Выбранная запись (до показа - запись, которую выделить).</summary>
		public User User
		{
			get { return selected; }
			set { selected = value; }
		}

		public DialogResult Execute(ModeType mode)
		{
			DialogResult result = ShowItems("Пользователи", User.LoadAll(Program.UserSession), selected, mode != ModeType.ViewMode, false);
			if (result == DialogResult.OK)
				selected = (User)SelectedItem;
			return result;
		}
	}
}
