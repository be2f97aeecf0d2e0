/*
 * Printer directory window built on DirectoryForm. It has three labelled fields, and adding or
 * modifying opens an UpdateDirectoryForm whose caption depends on the action.
 */
using QuaneRen.MP2003.SAManager.Domain;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
	/// <summary>
	/// Принтеры (PRN): наименование, сервер печати и его порт.
	/// </summary>
	public class PrnForm : DirectoryForm
	{
		/// <summary>
		/// Has one message key per label in Labels(), in the same order: name, server, port.
		/// </summary>
		private static readonly int[] EmptyMessageKeys = { (int)Consts.ResourceKeys.UpdatePrnForm.PrnNameFieldIsEmptyMessageText, (int)Consts.ResourceKeys.UpdatePrnForm.PrnSrvNameFieldIsEmptyMessageText, (int)Consts.ResourceKeys.UpdatePrnForm.PrnSrvPortFieldIsEmptyMessageText };

		public PrnForm(IPrnFormDomain domain)
			: base(domain, "Принтеры", Labels(), 3)
		{
			Name = "PrnForm";
		}

		private static string[] Labels()
		{
			return new string[] { "Наименование", "Сервер печати", "Порт" };
		}

		protected override UpdateDirectoryForm CreateUpdateForm(UserActionType action, int id)
		{
			// Every action other than Add gets the modify caption, not only Modify.
			string text = UIResourceManager.GetString(action == UserActionType.Add
				? (int)Consts.ResourceKeys.UpdatePrnForm.AddPrnMessageText
				: (int)Consts.ResourceKeys.UpdatePrnForm.ModifyPrnMessageText);
			return new UpdateDirectoryForm(this, action, domain, id, text, Labels(), EmptyMessageKeys, (int)Consts.ResourceKeys.UpdatePrnForm.PrnSrvPortFieldIsEmptyMessageText);
		}
	}
}
