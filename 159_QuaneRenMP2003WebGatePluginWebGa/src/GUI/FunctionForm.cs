/*
 * Edits one SQL function in a modal dialog laid out by DialogLayout. SetFunction shows the form
 * and on OK replaces the caller's function with a new one built from the fields, keeping the
 * function's id and parameter list.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.MP2003.WebGate.Plugin.WebGateSqlCore.Domain;

namespace QuaneRen.MP2003.WebGate.Plugin.WebGateSql.GUI
{
	/// <summary>
	/// Правка функции: имя, группа, вид запроса, текст запроса (параметры - :имя), активность.
	/// </summary>
	internal class FunctionForm : Form
	{
		private readonly TextBox nameTextBox = new TextBox();
		private readonly ComboBox groupComboBox = new ComboBox();
		private readonly ComboBox queryTypeComboBox = new ComboBox();
		private readonly TextBox sqlTextBox = new TextBox();
		private readonly CheckBox activeCheckBox = new CheckBox();
		private readonly Function function;

		private FunctionForm(Function function, IList<Group> groups, bool canChangeGroup, bool isReadOnly)
		{
			this.function = function;
			DialogLayout layout = new DialogLayout(this, "Функция");
			layout.Add("Имя", nameTextBox).Text = function.Name;
			groupComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			foreach (Group group in groups)
			{
				groupComboBox.Items.Add(group);
				// The function's current group is preselected by id; if none matches, nothing is
				// selected and SetFunction keeps the old group id.
				if (group.DbId == function.GroupId)
					groupComboBox.SelectedItem = group;
			}
			layout.Add("Группа", groupComboBox);
			queryTypeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			queryTypeComboBox.Items.AddRange(new object[] { CultureStrings.QueryTypeSelectTable, CultureStrings.QueryTypeSelectScalar, CultureStrings.QueryTypeExecNonQuery });
			// The item order must follow SQLQueryType, since the enum value is used as the index
			// here and the index is cast back on OK. A value outside 0 to 2 makes this setter
			// throw.
			queryTypeComboBox.SelectedIndex = (int)function.QueryType;
			layout.Add("Вид запроса", queryTypeComboBox);
			sqlTextBox.Multiline = true;
			sqlTextBox.ScrollBars = ScrollBars.Both;
			layout.Add("Запрос", sqlTextBox, 6).Text = function.SqlText;
			layout.Add("Активна", activeCheckBox).Checked = function.IsActive;
			// Read-only mode makes the text fields read-only and disables the other inputs. The
			// group can change only when canChangeGroup is also true.
			nameTextBox.ReadOnly = sqlTextBox.ReadOnly = isReadOnly;
			groupComboBox.Enabled = canChangeGroup && !isReadOnly;
			queryTypeComboBox.Enabled = activeCheckBox.Enabled = !isReadOnly;
			layout.AddButtons(isReadOnly);
		}

		/// <summary>
		/// По OK функция заменяется изменённой копией с теми же параметрами.
		/// </summary>
		/// <param name="canChangeGroup">Можно ли перенести функцию в другую группу (правка существующей функции).</param>
		public static DialogResult SetFunction(ref Function function, IList<Group> groups, bool canChangeGroup, bool isReadOnly)
		{
			using (FunctionForm form = new FunctionForm(function, groups, canChangeGroup, isReadOnly))
			{
				DialogResult result = form.ShowDialog();
				if (result == DialogResult.OK)
				{
					Group group = form.groupComboBox.SelectedItem as Group;
					// Only the name is trimmed; the SQL text is kept exactly as typed.
					function = new Function(function.DbId, group == null ? function.GroupId : group.DbId,
						form.nameTextBox.Text.Trim(), form.sqlTextBox.Text, (SQLQueryType)form.queryTypeComboBox.SelectedIndex,
						form.activeCheckBox.Checked, form.function.Parameters);
				}
				return result;
			}
		}
	}
}
