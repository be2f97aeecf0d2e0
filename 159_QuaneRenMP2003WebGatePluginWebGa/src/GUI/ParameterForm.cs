/*
 * A modal dialog edits a function parameter's name and the table and field whose type its value
 * takes. SetParameter returns a new Parameter through the ref only when OK is pressed.
 */
using System.Windows.Forms;
using QuaneRen.MP2003.WebGate.Plugin.WebGateSqlCore.Domain;

namespace QuaneRen.MP2003.WebGate.Plugin.WebGateSql.GUI
{
	/// <summary>
	/// Правка параметра функции: имя и поле таблицы, по типу которого передаётся значение.
	/// </summary>
	internal class ParameterForm : Form
	{
		private readonly TextBox nameTextBox = new TextBox();
		private readonly TextBox tableTextBox = new TextBox();
		private readonly TextBox fieldTextBox = new TextBox();

		private ParameterForm(Parameter parameter, bool isReadOnly)
		{
			DialogLayout layout = new DialogLayout(this, "Параметр");
			layout.Add("Имя", nameTextBox).Text = parameter.Name;
			layout.Add("Таблица", tableTextBox).Text = parameter.TableName;
			layout.Add("Поле", fieldTextBox).Text = parameter.FieldName;
			// In read-only mode the three texts can be selected and copied but not edited.
			nameTextBox.ReadOnly = tableTextBox.ReadOnly = fieldTextBox.ReadOnly = isReadOnly;
			layout.AddButtons(isReadOnly);
		}

		/// <summary>
		/// По OK параметр заменяется изменённой копией.
		/// </summary>
		public static DialogResult SetParameter(ref Parameter parameter, bool isReadOnly)
		{
			using (ParameterForm form = new ParameterForm(parameter, isReadOnly))
			{
				DialogResult result = form.ShowDialog();
				if (result == DialogResult.OK)
				{
					// The ids come from the passed-in parameter, since the form never edits them.
					// The three texts are trimmed, so " CLIENTS " is stored as "CLIENTS".
					parameter = new Parameter(parameter.ParameterDbId, parameter.FunctionId,
						form.nameTextBox.Text.Trim(), form.tableTextBox.Text.Trim(), form.fieldTextBox.Text.Trim());
				}
				return result;
			}
		}
	}
}
