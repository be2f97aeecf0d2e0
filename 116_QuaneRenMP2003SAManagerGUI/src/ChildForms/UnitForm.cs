/*
 * Configures the shared DirectoryForm for units of measure. It has a name column from resources
 * and a fixed full-name column. CreateUpdateForm builds the add or modify dialog with a caption
 * chosen by the action.
 */
using QuaneRen.MP2003.SAManager.Domain;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
	/// <summary>
	/// Единицы измерения (UNIT): наименование и полное наименование; упаковки товаров ссылаются на них.
	/// </summary>
	public class UnitForm : DirectoryForm
	{
		/// <summary>
		/// Only the name has an empty-field message key; the entry for the full name is 0.
		/// </summary>
		private static readonly int[] EmptyMessageKeys = { (int)Consts.ResourceKeys.UpdateUnitForm.UnitNameFieldIsEmptyMessageText, 0 };

		public UnitForm(IUnitFormDomain domain)
			: base(domain, "Единицы измерения", Labels(), 2)
		{
			Name = "UnitForm";
		}

		private static string[] Labels()
		{
			return new string[] { UIResourceManager.GetString((int)Consts.ResourceKeys.UnitForm.UnitNameHeaderText), "Полное наименование" };
		}

		protected override UpdateDirectoryForm CreateUpdateForm(UserActionType action, int id)
		{
			string text = UIResourceManager.GetString(action == UserActionType.Add
				? (int)Consts.ResourceKeys.UpdateUnitForm.AddUnitMessageText
				: (int)Consts.ResourceKeys.UpdateUnitForm.ModifyUnitMessageText);
			// The last argument is 0, as in StringsForm, where TareForm passes a wrong-symbols
			// message key.
			return new UpdateDirectoryForm(this, action, domain, id, text, Labels(), EmptyMessageKeys, 0);
		}
	}
}
