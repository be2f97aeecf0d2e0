/*
 * Department directory for one sales point. The sales point is set on the domain before the base
 * form is built, and it can be replaced later, which triggers a reload.
 */
using QuaneRen.MP2003.SAManager.Domain;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
	/// <summary>
	/// Отделы точки продаж, выбранной в главном окне (SDEPT.SAREAID); без неё список пуст.
	/// </summary>
	public class SDeptForm : DirectoryForm
	{
		private static readonly int[] EmptyMessageKeys = { (int)Consts.ResourceKeys.UpdateSDeptForm.VerificationMessageText1 };

		public SDeptForm(ISDeptFormDomain domain, int? sareaId)
			: base(Prepare(domain, sareaId), "Отделы", Labels(), 1)
		{
			Name = "SDeptForm";
		}

		private static string[] Labels()
		{
			return new string[] { "Наименование" };
		}

		protected override UpdateDirectoryForm CreateUpdateForm(UserActionType action, int id)
		{
			string text = UIResourceManager.GetString(action == UserActionType.Add
				? (int)Consts.ResourceKeys.UpdateSDeptForm.AddSDeptFormText
				: (int)Consts.ResourceKeys.UpdateSDeptForm.ModifySDeptFormText);
			return new UpdateDirectoryForm(this, action, domain, id, text, Labels(), EmptyMessageKeys, 0);
		}

		/// <summary>Точка продаж, выбранная в главном окне.</summary>
		public void SetSareaId(int? sareaId)
		{
			// The domain keeps the id, and LoadData then rereads the list using it, so nothing
			// else has to be passed.
			domain.SareaId = sareaId;
			LoadData();
		}

		/// <summary>
		/// It is static so it can run in the constructor initializer, which sets SareaId before
		/// DirectoryForm receives the domain.
		/// </summary>
		private static IDirectoryFormDomain Prepare(IDirectoryFormDomain domain, int? sareaId)
		{
			domain.SareaId = sareaId;
			return domain;
		}
	}
}
