/*
 * Property group directory with one name field whose header comes from the resource manager. Add
 * and modify share one UpdateDirectoryForm, and its caption is chosen by the action.
 */
using QuaneRen.MP2003.SAManager.Domain;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
	/// <summary>
	/// Группы свойств упаковок (PROPERTYGRP).
	/// </summary>
	public class PropertyGrpForm : DirectoryForm
	{
		private static readonly int[] EmptyMessageKeys = { (int)Consts.ResourceKeys.UpdatePropertyGrpForm.PropertyGrpFieldIsEmptyMessageText };

		public PropertyGrpForm(IPropertyGrpFormDomain domain)
			: base(domain, "Группы свойств", Labels(), 1)
		{
			Name = "PropertyGrpForm";
		}

		private static string[] Labels()
		{
			// Reads from resources on every call, so the grid and the edit form show the same
			// header text.
			return new string[] { UIResourceManager.GetString((int)Consts.ResourceKeys.PropertyGrpForm.PropertyGrpNameHeaderText) };
		}

		protected override UpdateDirectoryForm CreateUpdateForm(UserActionType action, int id)
		{
			// Any action other than Add gets the modify caption.
			string text = UIResourceManager.GetString(action == UserActionType.Add
				? (int)Consts.ResourceKeys.UpdatePropertyGrpForm.AddPropertyGrpMessageText
				: (int)Consts.ResourceKeys.UpdatePropertyGrpForm.ModifyPropertyGrpMessageText);
			return new UpdateDirectoryForm(this, action, domain, id, text, Labels(), EmptyMessageKeys, 0);
		}
	}
}
