/*
 * Builds a dialog for adding or editing one directory record from the domain's column list. Each
 * column gets a label and either a bound drop-down (when the domain offers choices) or a text box,
 * kept in editors at the same index as the column. On load, an existing record's values fill the
 * editors. On OK, GetValues checks and converts every field in column order. The domain then adds
 * or modifies the record, a subclass may add related changes through AddChanges, and a single Save
 * writes everything. Messages for empty fields and bad numbers come from per-column resource keys.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using QuaneRen.MP2003.SAManager.Domain;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
	/// <summary>
	/// Добавление и изменение записи справочника: по полю домена (EditColumnNames) подпись и поле
	/// ввода, для ссылки на другой справочник — выбор из списка. Пустое поле с сообщением в
	/// emptyMessageKeys (0 — поле может быть пустым) не принимается, число проверяется.
	/// </summary>
	public class UpdateDirectoryForm : Form
	{
		protected readonly IDirectoryFormDomain domain;
		private readonly UserActionType userAction;
		private readonly int id;
		/// <summary>
		/// One resource key per column, indexed like EditColumnNames; a non-zero key makes the
		/// column required, and 0 lets it stay empty.
		/// </summary>
		private readonly int[] emptyMessageKeys;
		/// <summary>
		/// Shown for a non-numeric or negative value in an int column; when it is 0, the column's
		/// own key from emptyMessageKeys is shown instead.
		/// </summary>
		private readonly int wrongNumberMessageKey;
		/// <summary>
		/// Same order as EditColumnNames, so index i means the same column during load, validation
		/// and save.
		/// </summary>
		private readonly Control[] editors;
		/// <summary>
		/// Y position just below the last generated row, for subclasses that place more controls
		/// under the fields.
		/// </summary>
		protected readonly int bottom;

		public UpdateDirectoryForm(Form owner, UserActionType userAction, IDirectoryFormDomain domain, int id, string text,
			string[] labels, int[] emptyMessageKeys, int wrongNumberMessageKey)
		{
			Owner = owner;
			this.domain = domain;
			this.userAction = userAction;
			this.id = id;
			this.emptyMessageKeys = emptyMessageKeys;
			this.wrongNumberMessageKey = wrongNumberMessageKey;
			Text = text;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;

			string[] columns = domain.EditColumnNames;
			editors = new Control[columns.Length];
			// Rows start at y = 8 and step by 28 pixels. With three columns the rows sit at 8, 36
			// and 64, bottom becomes 92, the buttons go to 100 and the client height is 134.
			int y = 8;
			for (int i = 0; i < columns.Length; i++)
			{
				Label label = new Label();
				// labels must hold at least one caption per column, in column order.
				label.Text = labels[i];
				label.Location = new Point(8, y + 4);
				label.Width = 130;
				// A non-null choices table turns the column into a reference picker that shows
				// NAME and carries ID as its value.
				DataTable choices = domain.GetChoices(columns[i]);
				if (choices != null)
				{
					ComboBox comboBox = new ComboBox();
					comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
					comboBox.DisplayMember = "NAME";
					comboBox.ValueMember = "ID";
					comboBox.DataSource = choices;
					editors[i] = comboBox;
				}
				else
				{
					TextBox textBox = new TextBox();
					// Columns whose name ends in PASSWORD get a masked text box.
					if (columns[i].EndsWith("PASSWORD"))
						textBox.PasswordChar = '*';
					editors[i] = textBox;
				}
				editors[i].Location = new Point(142, y);
				editors[i].Width = 220;
				Controls.Add(label);
				Controls.Add(editors[i]);
				y += 28;
			}
			bottom = y;
			Button okButton = new Button();
			okButton.Text = "OK";
			okButton.Click += new EventHandler(okButton_Click);
			Button cancelButton = new Button();
			cancelButton.Text = "Отмена";
			cancelButton.DialogResult = DialogResult.Cancel;
			AcceptButton = okButton;
			CancelButton = cancelButton;
			SetBottom(okButton, cancelButton, y + 8);
			Load += new EventHandler(UpdateDirectoryForm_Load);
		}

		/// <summary>Кнопки под полями; окно по ним.</summary>
		protected void SetBottom(Button okButton, Button cancelButton, int y)
		{
			okButton.Location = new Point(206, y);
			cancelButton.Location = new Point(288, y);
			Controls.Add(okButton);
			Controls.Add(cancelButton);
			ClientSize = new Size(372, y + 34);
		}

		protected UserActionType UserAction
		{
			get { return userAction; }
		}

		protected int RecordId
		{
			get { return id; }
		}

		private void UpdateDirectoryForm_Load(object sender, EventArgs e)
		{
			// For a new record, every combo box is cleared so that no bound item is preselected
			// and a required reference has to be chosen.
			if (userAction == UserActionType.Add)
			{
				foreach (Control editor in editors)
				{
					ComboBox comboBox = editor as ComboBox;
					if (comboBox != null)
						comboBox.SelectedIndex = -1;
				}
				return;
			}
			try
			{
				DataRow row = domain.GetRecord(id);
				// When no row is found, all editors stay empty.
				if (row == null)
					return;
				string[] columns = domain.EditColumnNames;
				for (int i = 0; i < columns.Length; i++)
				{
					ComboBox comboBox = editors[i] as ComboBox;
					// A DBNull reference becomes a null selection, and any other value is
					// converted to int before being selected by ID. Text editors receive
					// Convert.ToString, which gives an empty string for DBNull.
					if (comboBox != null)
						comboBox.SelectedValue = row.IsNull(columns[i]) ? (object)null : Convert.ToInt32(row[columns[i]]);
					else
						editors[i].Text = Convert.ToString(row[columns[i]]);
				}
			}
			catch (Exception ex)
			{
				SAMessage.ShowAndLogApplicationError(this, ex);
			}
		}

		/// <summary>Значения полей или null, если поле не принято (сообщение показано).</summary>
		private object[] GetValues()
		{
			string[] columns = domain.EditColumnNames;
			object[] values = new object[columns.Length];
			// The first field that fails shows its message and ends the whole check with null, so
			// later fields are not examined.
			for (int i = 0; i < columns.Length; i++)
			{
				ComboBox comboBox = editors[i] as ComboBox;
				object value;
				if (comboBox != null)
				{
					// A combo box with no selection counts as empty.
					value = comboBox.SelectedIndex < 0 ? null : comboBox.SelectedValue;
				}
				else
				{
					string text = editors[i].Text.Trim();
					value = text.Length == 0 ? null : text;
					// Only non-empty text in an int column is parsed: "007" becomes 7, while "-5"
					// or "12a" are refused. For other column types the trimmed text itself is
					// stored.
					if (value != null && domain.GetColumnType(columns[i]) == typeof(int))
					{
						int number;
						if (!int.TryParse(text, out number) || number < 0)
						{
							SAMessage.ShowInformation(this, UIResourceManager.GetString(wrongNumberMessageKey != 0 ? wrongNumberMessageKey : emptyMessageKeys[i]));
							return null;
						}
						value = number;
					}
				}
				// Emptiness is judged after conversion, the same way for combo boxes and text
				// boxes.
				if (value == null && emptyMessageKeys[i] != 0)
				{
					SAMessage.ShowInformation(this, UIResourceManager.GetString(emptyMessageKeys[i]));
					return null;
				}
				values[i] = value;
			}
			return values;
		}

		/// <summary>Что ещё пишется с записью (права профиля); Save домена записывает всё вместе.</summary>
		protected virtual void AddChanges(int recordId)
		{
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			object[] values = GetValues();
			if (values == null)
				return;
			try
			{
				// Add returns the new record's id so that AddChanges can attach related rows to
				// it; Modify keeps the id given to the constructor.
				int recordId = id;
				if (userAction == UserActionType.Add)
					recordId = domain.Add(values);
				else
					domain.Modify(id, values);
				// AddChanges runs before Save, so the subclass's changes are written in the same
				// Save call as the record.
				AddChanges(recordId);
				domain.Save();
				// OK is set only after a successful save. On any exception the message is shown
				// and the dialog stays open with the entered values.
				DialogResult = DialogResult.OK;
			}
			catch (ServerPolicyException ex)
			{
				SAMessage.ShowAndLogServerPolicyWarning(this, ex);
			}
			catch (Exception ex)
			{
				SAMessage.ShowAndLogApplicationError(this, ex);
			}
		}
	}
}
