/*
 * Stacks label and control pairs down a fixed-size dialog, moving a running top position down by
 * 28 pixels per row. AddButtons then adds OK and Cancel and sets the form's size. AddButtons must
 * come last, because it reads the final top.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuaneRen.MP2003.WebGate.Plugin.WebGateSql.GUI
{
	/// <summary>
	/// Раскладка диалогов правки плагина: подписи и поля строками, кнопки OK и Отмена внизу.
	/// </summary>
	internal class DialogLayout
	{
		private const int LabelWidth = 130;
		private const int FieldWidth = 260;
		private const int RowHeight = 28;

		private readonly Form form;
		private int top = 12;

		public DialogLayout(Form form, string text)
		{
			this.form = form;
			form.Text = text;
			form.FormBorderStyle = FormBorderStyle.FixedDialog;
			form.StartPosition = FormStartPosition.CenterParent;
			form.MaximizeBox = false;
			form.MinimizeBox = false;
			form.ShowInTaskbar = false;
		}

		public T Add<T>(string label, T control) where T : Control
		{
			return Add(label, control, 1);
		}

		public T Add<T>(string label, T control, int rows) where T : Control
		{
			Label caption = new Label();
			caption.Text = label;
			caption.SetBounds(12, top + 3, LabelWidth, 20);
			form.Controls.Add(caption);
			// Example: a one-row control is 22 pixels high and moves top down by 28; a six-row
			// control is 162 pixels high and moves top down by 168.
			control.SetBounds(12 + LabelWidth, top, FieldWidth, RowHeight * rows - 6);
			form.Controls.Add(control);
			top += RowHeight * rows;
			return control;
		}

		/// <summary>
		/// Кнопки OK и Отмена; в режиме чтения OK недоступна.
		/// </summary>
		public void AddButtons(bool isReadOnly)
		{
			Button ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			ok.Enabled = !isReadOnly;
			ok.SetBounds(12 + LabelWidth + FieldWidth - 170, top + 6, 80, 24);
			Button cancel = new Button();
			cancel.Text = "Отмена";
			cancel.DialogResult = DialogResult.Cancel;
			cancel.SetBounds(12 + LabelWidth + FieldWidth - 80, top + 6, 80, 24);
			form.Controls.Add(ok);
			form.Controls.Add(cancel);
			form.AcceptButton = ok;
			form.CancelButton = cancel;
			// A width of 414 leaves a 12-pixel margin on each side. The buttons end at top + 30,
			// leaving 12 pixels below them.
			form.ClientSize = new Size(24 + LabelWidth + FieldWidth, top + 42);
		}
	}
}
