/*
 * Configures the shared DirectoryForm for strings. It has two columns, name and value, with
 * headers from resources. CreateUpdateForm builds an UpdateDirectoryForm whose caption depends on
 * whether the user adds or modifies.
 */
using QuaneRen.MP2003.SAManager.Domain;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
	/// <summary>
	/// Строки (STRINGS): наименование и текст, как их читает менеджер весов.
	/// </summary>
	public class StringsForm : DirectoryForm
	{
		/// <summary>
		/// One empty-field message key per field, in the same order as the columns from Labels.
		/// </summary>
		private static readonly int[] EmptyMessageKeys = { (int)Consts.ResourceKeys.UpdateStringsForm.StringNameFieldIsEmptyMessageText, (int)Consts.ResourceKeys.UpdateStringsForm.StringValueFieldIsEmptyMessageText };

		public StringsForm(IStringsFormDomain domain)
			: base(domain, "Строки", Labels(), 2)
		{
			Name = "StringsForm";
		}

		private static string[] Labels()
		{
			return new string[] { UIResourceManager.GetString((int)Consts.ResourceKeys.StringsForm.StringNameHeaderText), UIResourceManager.GetString((int)Consts.ResourceKeys.StringsForm.StringValueHeaderText) };
		}

		protected override UpdateDirectoryForm CreateUpdateForm(UserActionType action, int id)
		{
			string text = UIResourceManager.GetString(action == UserActionType.Add
				? (int)Consts.ResourceKeys.UpdateStringsForm.AddStringsMessageText
				: (int)Consts.ResourceKeys.UpdateStringsForm.ModifyStringsMessageText);
			// The last argument is 0 here, while TareForm passes a wrong-symbols message key in
			// this place.
			return new UpdateDirectoryForm(this, action, domain, id, text, Labels(), EmptyMessageKeys, 0);
		}
	}
}
