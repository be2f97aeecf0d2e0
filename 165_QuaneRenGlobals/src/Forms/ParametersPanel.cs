/*
 * Builds one row of label and editor for each visible Parameter and writes edits straight back
 * into those objects. Setting Parameters copies the array, rejects null entries and calls
 * BuildRows, which disposes old controls, picks an editor by parameter type in CreateEditor and
 * places rows with LayoutRows; layout is redone when the width or InputLeght changes. Text boxes
 * commit on Validating through CommitText and ApplyText, while lists and check boxes commit on
 * every change. The filling flag mutes the handlers during a rebuild, ParameterChanged fires only
 * on a real change, and rejected text raises ErrorInfo and restores the field.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace QuaneRen.Globals.Forms
{
	/// <summary>
	/// Панель редактирования параметров (например, параметров драйвера устройства).
	/// Для каждого видимого параметра строится строка: описание слева и поле ввода
	/// шириной InputLeght справа. Вид поля зависит от типа параметра: текст, пароль,
	/// число, список значений, флажок или имя файла.
	/// Введённые значения записываются прямо в переданные объекты Parameter: вызывающий
	/// код читает их из своих коллекций после закрытия окна настроек.
	/// </summary>
	public class ParametersPanel : Panel
	{
		/// <summary>
		/// Обработчик события изменения значения параметра.
		/// </summary>
		public delegate void ParameterChangedEventHandler(object sender, EventArgs e);

		/// <summary>
		/// Each row takes 26 points vertically: row n starts at y = 4 + 26 * n, so the third row (n
		/// = 2) sits at 56.
		/// </summary>
		private const int RowHeight = 26;
		private const int RowMargin = 4;
		private const int BrowseButtonWidth = 24;

		/// <summary>
		/// Строка панели: параметр и его элементы управления.
		/// </summary>
		private class ParameterRow
		{
			/// <summary>
			/// The Tag of each editor and browse button points back to its row, which is how the
			/// shared handlers find the parameter to update.
			/// </summary>
			public Parameter Parameter;
			public Label Label;
			public Control Editor;
			public Button BrowseButton;
		}

		/// <summary>
		/// The array is the panel's own copy, but the Parameter objects in it are the caller's;
		/// hidden parameters are kept here too.
		/// </summary>
		private Parameter[] parameters = new Parameter[0];
		/// <summary>
		/// Only visible parameters get a row, so an index into rows need not match the same index
		/// in parameters.
		/// </summary>
		private List<ParameterRow> rows = new List<ParameterRow>();
		private BorderStyle controlBorderStyle = BorderStyle.Fixed3D;
		private int inputLength = 100;
		private bool isReadonly;
		// Пока заполняются поля, их события не считаются изменениями.
		private bool filling;

		/// <summary>
		/// Значение параметра изменено пользователем.
		/// </summary>
		public event ParameterChangedEventHandler ParameterChanged;

		/// <summary>
		/// Введено недопустимое значение; поле возвращено к прежнему значению.
		/// </summary>
		public event ErrorInfoEventHandler ErrorInfo;

		public ParametersPanel()
		{
		}

		public ParametersPanel(IContainer container)
			: this()
		{
			// Adding the panel to the container makes the container dispose it along with its
			// other components.
			if (container != null)
				container.Add(this);
		}

		#region Properties

		/// <summary>
		/// Рамка полей ввода.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(BorderStyle.Fixed3D)]
		public BorderStyle ContlolBorderStyle
		{
			get { return controlBorderStyle; }
			set
			{
				if (controlBorderStyle == value)
					return;
				controlBorderStyle = value;
				// Only text boxes and FramedComboBox editors take the border; check boxes are
				// passed over in ApplyBorderStyle.
				foreach (ParameterRow row in rows)
					ApplyBorderStyle(row.Editor);
			}
		}

		/// <summary>
		/// Ширина полей ввода в точках.
		/// </summary>
		[Category("Layout")]
		[DefaultValue(100)]
		public int InputLeght
		{
			get { return inputLength; }
			set
			{
				// Zero is allowed and gives editors zero width; only a negative width throws.
				if (value < 0)
					throw new ArgumentOutOfRangeException("value");
				if (inputLength == value)
					return;
				inputLength = value;
				LayoutRows();
			}
		}

		/// <summary>
		/// Только просмотр: значения нельзя изменить.
		/// </summary>
		[Category("Behavior")]
		[DefaultValue(false)]
		public bool IsReadonly
		{
			get { return isReadonly; }
			set
			{
				if (isReadonly == value)
					return;
				isReadonly = value;
				foreach (ParameterRow row in rows)
					ApplyReadonly(row);
			}
		}

		/// <summary>
		/// Редактируемые параметры. При записи панель перестраивается; значения
		/// записываются в сами переданные объекты. Параметр null не допускается.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Parameter[] Parameters
		{
			get
			{
				// Текст, ещё не подтверждённый уходом из поля (например, при нажатии Enter
				// на кнопке по умолчанию), тоже учитывается, если он допустим.
				foreach (ParameterRow row in rows)
				{
					// Only text boxes need this, because lists and check boxes write on every
					// change; invalid pending text is dropped silently, with no ErrorInfo, and no
					// ParameterChanged is raised here.
					if (row.Editor is TextBox)
						ApplyText(row.Parameter, row.Editor.Text);
				}
				// Returns a copy of the array, so callers cannot replace entries, though the
				// Parameter objects themselves are shared.
				return (Parameter[])parameters.Clone();
			}
			set
			{
				// Null clears the panel to no rows.
				Parameter[] newParameters = value == null ? new Parameter[0] : (Parameter[])value.Clone();
				for (int i = 0; i < newParameters.Length; i++)
				{
					// Every entry is checked before any state changes, so a rejected array leaves
					// the current rows as they were.
					if (newParameters[i] == null)
						throw new ArgumentException(String.Format("Параметр с индексом {0} не задан.", i), "value");
				}
				parameters = newParameters;
				BuildRows();
			}
		}

		#endregion

		#region Проверка и запись значений

		/// <summary>
		/// Проверяет текст, введённый для параметра с текстовым полем, и записывает значение
		/// в параметр. При ошибке параметр не меняется.
		/// </summary>
		/// <returns>null, если значение принято, иначе текст ошибки</returns>
		internal static string ApplyText(Parameter parameter, string text)
		{
			if (parameter == null)
				throw new ArgumentNullException("parameter");
			if (text == null)
				text = String.Empty;

			switch (parameter.Type)
			{
				case Parameter.ParametrType.Integer:
				case Parameter.ParametrType.PasswordInt:
				case Parameter.ParametrType.DeviceType:
				case Parameter.ParametrType.Enumerator:
				{
					int value;
					// NumberStyles.Integer with the current culture accepts a leading sign, so "
					// -42 " becomes -42.
					if (!Int32.TryParse(text.Trim(), NumberStyles.Integer, CultureInfo.CurrentCulture, out value))
					{
						return HasRange(parameter)
							? String.Format("Значение параметра \"{0}\" должно быть целым числом от {1} до {2}.",
								parameter.Description, parameter.MinValue, parameter.MaxValue)
							: String.Format("Значение параметра \"{0}\" должно быть целым числом.", parameter.Description);
					}
					// Example: with MinValue 1 and MaxValue 10, text 12 gets the range message;
					// with both limits 0 any int is accepted.
					if (HasRange(parameter) && (value < parameter.MinValue || value > parameter.MaxValue))
					{
						return String.Format("Значение параметра \"{0}\" должно быть от {1} до {2}.",
							parameter.Description, parameter.MinValue, parameter.MaxValue);
					}
					parameter.IntValue = value;
					return null;
				}

				case Parameter.ParametrType.Char:
					// Exactly one character; an empty box is rejected as well.
					if (text.Length != 1)
						return String.Format("Значение параметра \"{0}\" должно состоять из одного символа.", parameter.Description);
					parameter.StringValue = text;
					return null;

				case Parameter.ParametrType.Boolean:
					// Boolean parameters always get a check box here, so this branch only answers
					// direct callers.
					return String.Format("Параметр \"{0}\" не задаётся текстом.", parameter.Description);

				default:
					// Строки: длина ограничена, если задан максимум.
					if (text.Length < parameter.MinValue)
					{
						return String.Format("Значение параметра \"{0}\" должно содержать не менее {1} символов.",
							parameter.Description, parameter.MinValue);
					}
					if (parameter.MaxValue > 0 && text.Length > parameter.MaxValue)
					{
						return String.Format("Значение параметра \"{0}\" должно содержать не более {1} символов.",
							parameter.Description, parameter.MaxValue);
					}
					parameter.StringValue = text;
					return null;
			}
		}

		/// <summary>
		/// Задан ли для целого параметра диапазон значений (у параметров без диапазона
		/// минимум и максимум равны нулю).
		/// </summary>
		private static bool HasRange(Parameter parameter)
		{
			// Equal limits, including 0 and 0, mean no range, as does a MinValue above MaxValue.
			return parameter.MinValue < parameter.MaxValue;
		}

		/// <summary>
		/// Текст поля для параметра с текстовым полем.
		/// </summary>
		private static string GetText(Parameter parameter)
		{
			switch (parameter.Type)
			{
				case Parameter.ParametrType.Integer:
				case Parameter.ParametrType.PasswordInt:
				case Parameter.ParametrType.DeviceType:
				case Parameter.ParametrType.Enumerator:
					// Formatting uses the same culture that ApplyText parses with, so the shown
					// text reads back to the same value.
					return parameter.IntValue.ToString(CultureInfo.CurrentCulture);
				default:
					return parameter.StringValue;
			}
		}

		#endregion

		#region Построение строк

		private void BuildRows()
		{
			// Set before old controls go and new ones are filled, so change events raised
			// meanwhile, or a Validating from a removed focused text box, are not committed as
			// user edits.
			filling = true;
			SuspendLayout();
			try
			{
				foreach (ParameterRow row in rows)
				{
					// Old controls are removed and disposed rather than reused, so each Parameters
					// assignment rebuilds every row.
					Controls.Remove(row.Label);
					row.Label.Dispose();
					Controls.Remove(row.Editor);
					row.Editor.Dispose();
					if (row.BrowseButton != null)
					{
						Controls.Remove(row.BrowseButton);
						row.BrowseButton.Dispose();
					}
				}
				rows.Clear();

				int tabIndex = 0;
				foreach (Parameter parameter in parameters)
				{
					// Скрытые параметры сохраняют значения, но не показываются.
					if (!parameter.Visible)
						continue;

					ParameterRow row = new ParameterRow();
					row.Parameter = parameter;

					row.Label = new Label();
					row.Label.AutoEllipsis = true;
					row.Label.Text = parameter.Description;
					row.Label.TextAlign = ContentAlignment.MiddleLeft;

					row.Editor = CreateEditor(row);
					// Tab order follows the parameter order, and a browse button takes the index
					// right after its editor.
					row.Editor.TabIndex = tabIndex++;
					ApplyBorderStyle(row.Editor);

					if (parameter.Type == Parameter.ParametrType.File)
					{
						row.BrowseButton = new Button();
						row.BrowseButton.Text = "...";
						row.BrowseButton.TabIndex = tabIndex++;
						row.BrowseButton.Tag = row;
						row.BrowseButton.Click += new EventHandler(BrowseButton_Click);
					}

					ApplyReadonly(row);

					Controls.Add(row.Label);
					Controls.Add(row.Editor);
					if (row.BrowseButton != null)
						Controls.Add(row.BrowseButton);
					rows.Add(row);
				}

				LayoutRows();
			}
			finally
			{
				// The finally block clears filling even if building throws; otherwise every
				// handler would stay muted.
				ResumeLayout(true);
				filling = false;
			}
		}

		private Control CreateEditor(ParameterRow row)
		{
			Parameter parameter = row.Parameter;
			switch (parameter.Type)
			{
				case Parameter.ParametrType.Boolean:
				{
					CheckBox checkBox = new CheckBox();
					checkBox.Checked = parameter.BoolVal;
					checkBox.Tag = row;
					checkBox.CheckedChanged += new EventHandler(CheckBox_CheckedChanged);
					return checkBox;
				}

				case Parameter.ParametrType.MultiString:
				case Parameter.ParametrType.Enumerator:
				{
					// An Enumerator without IntValues breaks out of the switch and gets a plain
					// text box, where it is edited as an integer.
					if (parameter.Type == Parameter.ParametrType.Enumerator && parameter.IntValues == null)
						break;

					FramedComboBox comboBox = new FramedComboBox();
					comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
					FillComboBox(comboBox, parameter);
					comboBox.Tag = row;
					comboBox.SelectedIndexChanged += new EventHandler(ComboBox_SelectedIndexChanged);
					return comboBox;
				}
			}

			TextBox textBox = new TextBox();
			if (parameter.Type == Parameter.ParametrType.Password || parameter.Type == Parameter.ParametrType.PasswordInt)
				textBox.PasswordChar = '*';
			// Integer kinds get no MaxLength, because their MaxValue limits the value, not the
			// text length.
			if (parameter.Type == Parameter.ParametrType.Char)
				textBox.MaxLength = 1;
			else if (parameter.Type != Parameter.ParametrType.Integer
				&& parameter.Type != Parameter.ParametrType.PasswordInt
				&& parameter.Type != Parameter.ParametrType.DeviceType
				&& parameter.Type != Parameter.ParametrType.Enumerator
				&& parameter.MaxValue > 0)
				textBox.MaxLength = parameter.MaxValue;
			textBox.Text = GetText(parameter);
			textBox.Tag = row;
			textBox.Validating += new CancelEventHandler(TextBox_Validating);
			return textBox;
		}

		/// <summary>
		/// Заполняет список допустимыми значениями. Текущее значение, которого нет среди
		/// допустимых, добавляется в список, чтобы не потерять его при показе.
		/// </summary>
		private static void FillComboBox(ComboBox comboBox, Parameter parameter)
		{
			comboBox.Items.Clear();
			if (parameter.Type == Parameter.ParametrType.Enumerator)
			{
				foreach (int value in parameter.IntValues)
					comboBox.Items.Add(value);
				// Contains compares boxed ints by value, so an IntValue of 7 missing from {1, 2,
				// 3} is inserted first and selected.
				if (!comboBox.Items.Contains(parameter.IntValue))
					comboBox.Items.Insert(0, parameter.IntValue);
				comboBox.SelectedItem = parameter.IntValue;
			}
			else
			{
				if (parameter.Values != null)
				{
					foreach (string value in parameter.Values)
						comboBox.Items.Add(value);
				}
				// A StringValue not among Values is put first; when Values is null, the list holds
				// only that value.
				if (!comboBox.Items.Contains(parameter.StringValue))
					comboBox.Items.Insert(0, parameter.StringValue);
				comboBox.SelectedItem = parameter.StringValue;
			}
		}

		private void LayoutRows()
		{
			int width = ClientSize.Width;
			// При прокрутке координаты дочерних элементов смещены на AutoScrollPosition.
			Point offset = AutoScrollPosition;
			int y = RowMargin;
			foreach (ParameterRow row in rows)
			{
				int buttonWidth = row.BrowseButton == null ? 0 : BrowseButtonWidth + RowMargin;
				// Example: with client width 300 and InputLeght 100, editors start at 300 - 4 -
				// 100 = 196 and labels are 196 - 8 = 188 wide; a file row's editor is 100 - 28 =
				// 72 wide, with the button at 196 + 72 + 4 = 272.
				int editorLeft = Math.Max(RowMargin, width - RowMargin - inputLength);
				int editorWidth = Math.Max(0, inputLength - buttonWidth);

				row.Label.SetBounds(offset.X + RowMargin, offset.Y + y, Math.Max(0, editorLeft - 2 * RowMargin), RowHeight - RowMargin);
				row.Editor.Location = new Point(offset.X + editorLeft, offset.Y + y);
				row.Editor.Width = editorWidth;
				if (row.BrowseButton != null)
				{
					row.BrowseButton.SetBounds(offset.X + editorLeft + editorWidth + RowMargin, offset.Y + y,
						BrowseButtonWidth, row.Editor.Height);
				}

				y += RowHeight;
			}
		}

		private void ApplyBorderStyle(Control editor)
		{
			TextBox textBox = editor as TextBox;
			if (textBox != null)
			{
				textBox.BorderStyle = controlBorderStyle;
				return;
			}
			FramedComboBox comboBox = editor as FramedComboBox;
			if (comboBox != null)
				comboBox.BorderStyle = controlBorderStyle;
		}

		private void ApplyReadonly(ParameterRow row)
		{
			TextBox textBox = row.Editor as TextBox;
			// Read-only text boxes stay enabled, which keeps their text selectable; other editors
			// are disabled instead.
			if (textBox != null)
				textBox.ReadOnly = isReadonly;
			else
				row.Editor.Enabled = !isReadonly;

			if (row.BrowseButton != null)
				row.BrowseButton.Enabled = !isReadonly;
		}

		#endregion

		#region Обработчики полей

		private void TextBox_Validating(object sender, CancelEventArgs e)
		{
			TextBox textBox = (TextBox)sender;
			CommitText((ParameterRow)textBox.Tag, textBox);
		}

		private void CommitText(ParameterRow row, TextBox textBox)
		{
			if (filling || isReadonly)
				return;

			// A change is detected by comparing Parameter.ToString before and after, so
			// ParameterChanged fires only when that text differs.
			string before = row.Parameter.ToString();
			string error = ApplyText(row.Parameter, textBox.Text);
			if (error != null)
			{
				// Поле возвращается к последнему допустимому значению.
				textBox.Text = GetText(row.Parameter);
				// Validating is not cancelled, so focus still moves on after the error is
				// reported.
				OnErrorInfo(new ErrorInfoEventArgs(error));
				return;
			}
			if (row.Parameter.ToString() != before)
				OnParameterChanged(EventArgs.Empty);
		}

		private void ComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (filling)
				return;

			ComboBox comboBox = (ComboBox)sender;
			ParameterRow row = (ParameterRow)comboBox.Tag;
			object selected = comboBox.SelectedItem;
			// SelectedItem is null when nothing is selected; then nothing is written.
			if (selected == null)
				return;

			string before = row.Parameter.ToString();
			// FillComboBox added boxed ints for Enumerator and strings otherwise, so the cast
			// matches the parameter's type.
			if (row.Parameter.Type == Parameter.ParametrType.Enumerator)
				row.Parameter.IntValue = (int)selected;
			else
				row.Parameter.StringValue = (string)selected;

			if (row.Parameter.ToString() != before)
				OnParameterChanged(EventArgs.Empty);
		}

		private void CheckBox_CheckedChanged(object sender, EventArgs e)
		{
			if (filling)
				return;

			CheckBox checkBox = (CheckBox)sender;
			ParameterRow row = (ParameterRow)checkBox.Tag;
			// No event when the flag already matches the box.
			if (row.Parameter.BoolVal == checkBox.Checked)
				return;
			row.Parameter.BoolVal = checkBox.Checked;
			OnParameterChanged(EventArgs.Empty);
		}

		private void BrowseButton_Click(object sender, EventArgs e)
		{
			ParameterRow row = (ParameterRow)((Button)sender).Tag;
			// File parameters always get a text box in CreateEditor, so this cast holds.
			TextBox textBox = (TextBox)row.Editor;
			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				dialog.FileName = textBox.Text;
				// The chosen file need not exist, so a path for a new file can be picked.
				dialog.CheckFileExists = false;
				if (dialog.ShowDialog(this) != DialogResult.OK)
					return;
				textBox.Text = dialog.FileName;
			}
			// Committed at once, because setting Text from code does not raise Validating.
			CommitText(row, textBox);
		}

		#endregion

		protected override void OnClientSizeChanged(EventArgs e)
		{
			base.OnClientSizeChanged(e);
			// Ширина полей постоянна, а поле подписи занимает остаток строки.
			LayoutRows();
		}

		protected virtual void OnParameterChanged(EventArgs e)
		{
			// Copied to a local, as in OnErrorInfo, so an unsubscribe between the check and the
			// call cannot leave a null to invoke.
			ParameterChangedEventHandler handler = ParameterChanged;
			if (handler != null)
				handler(this, e);
		}

		protected virtual void OnErrorInfo(ErrorInfoEventArgs e)
		{
			ErrorInfoEventHandler handler = ErrorInfo;
			if (handler != null)
				handler(this, e);
		}
	}
}
