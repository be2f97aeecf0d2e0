/*
 * User directory with name, password and profile fields. Each label has a matching empty-field
 * message key, and adding or modifying opens an UpdateDirectoryForm captioned by the action.
 */
using QuaneRen.MP2003.SAManager.Domain;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
	/// <summary>
	/// Пользователи (SAUSER): имя, пароль (по нему входят менеджер, менеджер документов и веб-шлюз) и профиль прав.
	/// </summary>
	public class SaUserForm : DirectoryForm
	{
		/// <summary>
		/// The order follows Labels(): name, password, profile.
		/// </summary>
		private static readonly int[] EmptyMessageKeys = { (int)Consts.ResourceKeys.UpdateSaUserForm.SaUserNameFieldIsEmptyMessageText, (int)Consts.ResourceKeys.UpdateSaUserForm.SaUserPasswordFieldIsEmptyMessageText, (int)Consts.ResourceKeys.UpdateSaUserForm.SaUserProfileWasNotChoosedMessageText };

		public SaUserForm(ISaUserFormDomain domain)
			: base(domain, "Пользователи", Labels(), 1)
		{
			Name = "SaUserForm";
		}

		private static string[] Labels()
		{
			// Only the first header comes from resources; the other two are fixed text. A new
			// array is built on every call.
			return new string[] { UIResourceManager.GetString((int)Consts.ResourceKeys.SaUserForm.SaUserNameHeaderText), "Пароль", "Профиль" };
		}

		protected override UpdateDirectoryForm CreateUpdateForm(UserActionType action, int id)
		{
			string text = UIResourceManager.GetString(action == UserActionType.Add
				? (int)Consts.ResourceKeys.UpdateSaUserForm.AddSaUserRecordMessageText
				: (int)Consts.ResourceKeys.UpdateSaUserForm.ModifySaUserRecordMessageText);
			return new UpdateDirectoryForm(this, action, domain, id, text, Labels(), EmptyMessageKeys, 0);
		}
	}
}
