/*
 * Profile directory whose edit form adds a grid of rights. UpdateSaUserProfileForm builds one row
 * per PermissionObject value, with four check boxes decoded from the integer bitmask that the
 * domain returns. AddChanges folds the boxes of each row back into a bitmask and passes the whole
 * dictionary to SetRights.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.SAManager.Domain;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
	/// <summary>
	/// Профили пользователей (SAUSERPROFILE) и их права (SAUSERPVG): по окну (PermissionObject)
	/// просмотр, создание, изменение, удаление. Права вступают в силу при следующем входе.
	/// </summary>
	public class SaUserProfileForm : DirectoryForm
	{
		private static readonly int[] EmptyMessageKeys = { (int)Consts.ResourceKeys.UpdateSaUserProfileForm.SaUserProfileNameFieldIsEmptyMessageText };

		public SaUserProfileForm(ISaUserProfileFormDomain domain)
			: base(domain, "Профили пользователей", Labels(), 1)
		{
			Name = "SaUserProfileForm";
		}

		private static string[] Labels()
		{
			return new string[] { UIResourceManager.GetString((int)Consts.ResourceKeys.SaUserProfileForm.SaUserProfileNameHeaderText) };
		}

		protected override UpdateDirectoryForm CreateUpdateForm(UserActionType action, int id)
		{
			string text = UIResourceManager.GetString(action == UserActionType.Add
				? (int)Consts.ResourceKeys.UpdateSaUserProfileForm.AddSaUserProfileMessageText
				: (int)Consts.ResourceKeys.UpdateSaUserProfileForm.ModifySaUserProfileMessageText);
			return new UpdateSaUserProfileForm(this, action, (ISaUserProfileFormDomain)domain, id, text, Labels(), EmptyMessageKeys);
		}
	}

	/// <summary>Профиль: наименование и таблица прав по окнам.</summary>
	public class UpdateSaUserProfileForm : UpdateDirectoryForm
	{
		/// <summary>
		/// Check box column i+1 stands for Flags[i], so this order must match the header order
		/// below and the loop in AddChanges.
		/// </summary>
		private static readonly Permission[] Flags = { Permission.View, Permission.Create, Permission.Modify, Permission.Delete };
		private readonly DataGridView rightsDataGridView = new DataGridView();

		public UpdateSaUserProfileForm(Form owner, UserActionType userAction, ISaUserProfileFormDomain domain, int id, string text,
			string[] labels, int[] emptyMessageKeys)
			: base(owner, userAction, domain, id, text, labels, emptyMessageKeys, 0)
		{
			rightsDataGridView.AllowUserToAddRows = false;
			rightsDataGridView.AllowUserToDeleteRows = false;
			rightsDataGridView.RowHeadersVisible = false;
			// bottom comes from the base form. The grid sits under the base fields, and its
			// 300-pixel height plus an 8-pixel gap gives the buttons' offset of 308.
			rightsDataGridView.Location = new Point(8, bottom);
			rightsDataGridView.Size = new Size(556, 300);
			DataGridViewTextBoxColumn nameColumn = new DataGridViewTextBoxColumn();
			nameColumn.HeaderText = "Окно";
			nameColumn.ReadOnly = true;
			nameColumn.Width = 216;
			rightsDataGridView.Columns.Add(nameColumn);
			foreach (string header in new string[] { "Просмотр", "Создание", "Изменение", "Удаление" })
			{
				DataGridViewCheckBoxColumn column = new DataGridViewCheckBoxColumn();
				column.HeaderText = header;
				column.Width = 80;
				rightsDataGridView.Columns.Add(column);
			}
			// A new profile starts with an empty dictionary, so every box starts unchecked.
			Dictionary<int, int> rights = userAction == UserActionType.Add ? new Dictionary<int, int>() : domain.GetRights(id);
			foreach (PermissionObject permissionObject in Enum.GetValues(typeof(PermissionObject)))
			{
				int value;
				// A permission object missing from the dictionary leaves value at 0, so all four
				// of its boxes are clear.
				rights.TryGetValue((int)permissionObject, out value);
				object[] cells = new object[Flags.Length + 1];
				cells[0] = permissionObject.ToString();
				for (int i = 0; i < Flags.Length; i++)
					cells[i + 1] = (value & (int)Flags[i]) != 0;
				int row = rightsDataGridView.Rows.Add(cells);
				// The tag keeps the enum's integer, so AddChanges can key the saved value without
				// parsing the displayed name.
				rightsDataGridView.Rows[row].Tag = (int)permissionObject;
			}
			Controls.Add(rightsDataGridView);
			foreach (Control control in Controls)
			{
				if (control is Button)
					control.Top = bottom + 308;
			}
			// The height of bottom + 342 leaves 34 pixels for the buttons at bottom + 308.
			ClientSize = new Size(572, bottom + 342);
		}

		protected override void AddChanges(int recordId)
		{
			// Commits a check box that is still in edit mode, so the user's last click counts.
			rightsDataGridView.EndEdit();
			Dictionary<int, int> rights = new Dictionary<int, int>();
			foreach (DataGridViewRow row in rightsDataGridView.Rows)
			{
				int value = 0;
				for (int i = 0; i < Flags.Length; i++)
				{
					if (Convert.ToBoolean(row.Cells[i + 1].Value))
						value |= (int)Flags[i];
				}
				// Rows with no boxes checked are still written as 0, so SetRights receives an
				// entry for every permission object.
				rights[(int)row.Tag] = value;
			}
			((ISaUserProfileFormDomain)domain).SetRights(recordId, rights);
		}
	}
}
