/*
 * A modal message dialog with an icon, a text and a collapsible box of exception details. Show
 * fills every field from its arguments, puts FormatException's text into the details box, enables
 * the details button only when an exception is given and always starts collapsed. The details
 * button then flips detailsVisible through SetDetailsVisible, which also resizes the client area
 * between the two height constants. OK is both accept and cancel button, so Enter and Escape close
 * the form with OK.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace QuaneRen.Globals.Forms
{
	/// <summary>
	/// Окно сообщения с подробностями исключения. Сообщение показывается как в обычном
	/// MessageBox, а кнопка "Подробно" раскрывает текст исключения (с вложенными
	/// исключениями и стеком вызовов), который можно скопировать.
	/// </summary>
	public class MessageBoxExForm : Form
	{
		// Высота клиентской области без подробностей и с ними.
		private const int CollapsedHeight = 130;
		/// <summary>
		/// 367 leaves room for the details box placed at y 130 with height 225 plus a 12-point
		/// bottom margin: 130 + 225 + 12 = 367.
		/// </summary>
		private const int ExpandedHeight = 367;

		private PictureBox iconBox;
		private Label messageLabel;
		private Button okButton;
		private Button detailsButton;
		private TextBox detailsTextBox;
		private bool detailsVisible;

		public MessageBoxExForm()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.iconBox = new PictureBox();
			this.messageLabel = new Label();
			this.okButton = new Button();
			this.detailsButton = new Button();
			this.detailsTextBox = new TextBox();
			((System.ComponentModel.ISupportInitialize)(this.iconBox)).BeginInit();
			this.SuspendLayout();
			//
			// iconBox
			//
			this.iconBox.Location = new Point(12, 12);
			this.iconBox.Name = "iconBox";
			this.iconBox.Size = new Size(32, 32);
			this.iconBox.SizeMode = PictureBoxSizeMode.CenterImage;
			this.iconBox.TabStop = false;
			//
			// messageLabel
			//
			this.messageLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.messageLabel.Location = new Point(56, 12);
			this.messageLabel.Name = "messageLabel";
			this.messageLabel.Size = new Size(356, 80);
			this.messageLabel.TextAlign = ContentAlignment.MiddleLeft;
			//
			// okButton
			//
			this.okButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.okButton.DialogResult = DialogResult.OK;
			this.okButton.Location = new Point(256, 98);
			this.okButton.Name = "okButton";
			this.okButton.Size = new Size(75, 23);
			this.okButton.TabIndex = 0;
			this.okButton.Text = "OK";
			//
			// detailsButton
			//
			this.detailsButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.detailsButton.Location = new Point(337, 98);
			this.detailsButton.Name = "detailsButton";
			this.detailsButton.Size = new Size(75, 23);
			this.detailsButton.TabIndex = 1;
			this.detailsButton.Text = "Подробно >>";
			this.detailsButton.Click += new EventHandler(this.detailsButton_Click);
			//
			// detailsTextBox
			//
			this.detailsTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.detailsTextBox.Location = new Point(12, 130);
			this.detailsTextBox.Multiline = true;
			this.detailsTextBox.Name = "detailsTextBox";
			this.detailsTextBox.ReadOnly = true;
			this.detailsTextBox.ScrollBars = ScrollBars.Both;
			this.detailsTextBox.Size = new Size(400, 225);
			this.detailsTextBox.TabIndex = 2;
			this.detailsTextBox.Visible = false;
			this.detailsTextBox.WordWrap = false;
			//
			// MessageBoxExForm
			//
			this.AcceptButton = this.okButton;
			this.CancelButton = this.okButton;
			this.ClientSize = new Size(424, CollapsedHeight);
			this.Controls.Add(this.detailsTextBox);
			this.Controls.Add(this.detailsButton);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.messageLabel);
			this.Controls.Add(this.iconBox);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MessageBoxExForm";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			((System.ComponentModel.ISupportInitialize)(this.iconBox)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

		/// <summary>
		/// Показывает модальное окно с сообщением и подробностями исключения.
		/// </summary>
		/// <param name="caption">Заголовок окна</param>
		/// <param name="text">Текст сообщения</param>
		/// <param name="exception">Исключение, подробности которого можно раскрыть (может быть null)</param>
		/// <param name="icon">Значок сообщения</param>
		public void Show(string caption, string text, Exception exception, MessageBoxIcon icon)
		{
			Show(null, caption, text, exception, icon);
		}

		internal void Show(IWin32Window owner, string caption, string text, Exception exception, MessageBoxIcon icon)
		{
			this.Text = caption == null ? String.Empty : caption;
			messageLabel.Text = text == null ? String.Empty : text;
			Icon systemIcon = GetSystemIcon(icon);
			// Icon kinds that GetSystemIcon does not map, such as None, leave the picture empty.
			iconBox.Image = systemIcon == null ? null : systemIcon.ToBitmap();
			detailsTextBox.Text = FormatException(exception);
			// Без исключения раскрывать нечего.
			detailsButton.Enabled = exception != null;
			SetDetailsVisible(false);

			// Without an owner, CenterParent has nothing to center on, so the form moves to the
			// screen center; the changed StartPosition stays in effect for later calls on the same
			// instance.
			if (owner == null)
			{
				this.StartPosition = FormStartPosition.CenterScreen;
				ShowDialog();
			}
			else
			{
				ShowDialog(owner);
			}
		}

		/// <summary>
		/// Текст исключения со всеми вложенными исключениями, от внешнего к внутреннему.
		/// </summary>
		internal static string FormatException(Exception exception)
		{
			if (exception == null)
				return String.Empty;

			StringBuilder sb = new StringBuilder();
			int level = 0;
			// Walks the InnerException chain from the outermost exception; for one wrapped
			// exception the text is the outer type and message, its stack, the separator line,
			// then the inner type, message and stack.
			for (Exception current = exception; current != null; current = current.InnerException)
			{
				if (level > 0)
				{
					sb.Append(Environment.NewLine);
					sb.Append("---- Вложенное исключение ----");
					sb.Append(Environment.NewLine);
				}
				sb.Append(current.GetType().FullName);
				sb.Append(": ");
				sb.Append(current.Message);
				sb.Append(Environment.NewLine);
				// StackTrace is null for an exception that was created but never thrown, so that
				// line is left out.
				if (current.StackTrace != null)
				{
					sb.Append(current.StackTrace);
					sb.Append(Environment.NewLine);
				}
				level++;
			}
			return sb.ToString();
		}

		private static Icon GetSystemIcon(MessageBoxIcon icon)
		{
			// Hand, Stop и Error; Exclamation и Warning; Asterisk и Information - одни и те же значения.
			switch (icon)
			{
				case MessageBoxIcon.Error:
					return SystemIcons.Error;
				case MessageBoxIcon.Warning:
					return SystemIcons.Warning;
				case MessageBoxIcon.Question:
					return SystemIcons.Question;
				case MessageBoxIcon.Information:
					return SystemIcons.Information;
				// None and any other value get no icon.
				default:
					return null;
			}
		}

		private void SetDetailsVisible(bool visible)
		{
			detailsVisible = visible;
			detailsTextBox.Visible = visible;
			detailsButton.Text = visible ? "Подробно <<" : "Подробно >>";
			// Only the height changes, between 130 and 367; the width of 424 is kept.
			this.ClientSize = new Size(this.ClientSize.Width, visible ? ExpandedHeight : CollapsedHeight);
		}

		private void detailsButton_Click(object sender, EventArgs e)
		{
			SetDetailsVisible(!detailsVisible);
		}
	}
}
