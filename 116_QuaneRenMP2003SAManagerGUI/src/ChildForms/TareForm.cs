/*
 * Configures the shared DirectoryForm for tare. It has a name column from resources and a fixed
 * weight column. CreateUpdateForm builds the add or modify dialog with a caption chosen by the
 * action.
 */
using QuaneRen.MP2003.SAManager.Domain;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
	/// <summary>
	/// Тара (TARE): наименование и вес, как их читает менеджер весов.
	/// </summary>
	public class TareForm : DirectoryForm
	{
		/// <summary>
		/// Empty-field message keys for name and weight, in the same order as Labels.
		/// </summary>
		private static readonly int[] EmptyMessageKeys = { (int)Consts.ResourceKeys.UpdateTareForm.TareNameFieldIsEmptyMessageText, (int)Consts.ResourceKeys.UpdateTareForm.TareWeightFieldIsEmptyMessageText };

		public TareForm(ITareFormDomain domain)
			: base(domain, "Тара", Labels(), 2)
		{
			Name = "TareForm";
		}

		private static string[] Labels()
		{
			return new string[] { UIResourceManager.GetString((int)Consts.ResourceKeys.TareForm.TareNameHeaderText), "Вес, г" };
		}

		protected override UpdateDirectoryForm CreateUpdateForm(UserActionType action, int id)
		{
			string text = UIResourceManager.GetString(action == UserActionType.Add
				? (int)Consts.ResourceKeys.UpdateTareForm.AddTareMessageText
				: (int)Consts.ResourceKeys.UpdateTareForm.ModifyTareMessageText);
			// Unlike the strings and units forms, the last argument is the message key for wrong
			// symbols in the weight field.
			return new UpdateDirectoryForm(this, action, domain, id, text, Labels(), EmptyMessageKeys, (int)Consts.ResourceKeys.UpdateTareForm.TareWeightFieldHasWrongSumbolsMessageText);
		}
	}
}
