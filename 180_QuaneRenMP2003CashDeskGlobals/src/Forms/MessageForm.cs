/*
 * A reusable modal dialog for errors, information and yes/no error questions. ShowMessage sets the
 * text, resizes the label and form to fit, then shows or hides Cancel and moves OK, so every call
 * resets the layout left by the previous one.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuaneRen.MP2003.CashDesk.Globals.Forms
{
	/// <summary>
	/// Окно сообщения кассы: ошибка, информация, вопрос об ошибке (да/нет).
	/// </summary>
	public class MessageForm : LocalizableForm
	{
		private Label messageLabel;
		private Button okButton;
		private Button cancelButton;

		public MessageForm()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			messageLabel = new Label();
			okButton = new FlatButton();
			cancelButton = new FlatButton();
			SuspendLayout();

			messageLabel.Location = new Point(12, 12);
			messageLabel.Size = new Size(376, 96);
			messageLabel.TextAlign = ContentAlignment.MiddleCenter;

			okButton.Location = new Point(108, 116);
			okButton.Size = new Size(88, 28);
			okButton.Text = "OK";
			okButton.DialogResult = DialogResult.OK;

			cancelButton.Location = new Point(204, 116);
			cancelButton.Size = new Size(88, 28);
			cancelButton.Text = "Отмена";
			cancelButton.DialogResult = DialogResult.Cancel;

			ClientSize = new Size(400, 156);
			Controls.Add(messageLabel);
			Controls.Add(okButton);
			Controls.Add(cancelButton);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterScreen;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			TopMost = true;
			AcceptButton = okButton;
			CancelButton = cancelButton;
			ResumeLayout(false);
		}

		/// <summary>
		/// Текст последнего сообщения.
		/// </summary>
		public string MessageText
		{
			get { return messageLabel.Text; }
		}

		private DialogResult ShowMessage(string caption, string text, bool confirm)
		{
			Text = caption;
			messageLabel.Text = text;
			// длинный текст (отчёт банковского терминала) - окно выше, в пределах экрана
			int height = Math.Max(96, Math.Min(TextRenderer.MeasureText(text, messageLabel.Font, new Size(messageLabel.Width, 0), TextFormatFlags.WordBreak).Height,
				Screen.FromControl(this).WorkingArea.Height - 100));
			// Example: text that measures 40 px high is raised to 96, which puts the buttons at
			// 116 and gives a client height of 156. Text of 900 px on a 768 px working area is
			// capped at 668.
			messageLabel.Height = height;
			okButton.Top = cancelButton.Top = height + 20;
			ClientSize = new Size(ClientSize.Width, height + 60);
			if (confirm)
			{
				// OK is moved back to the left of Cancel, because a previous call without a
				// question may have centred it.
				okButton.Left = 108;
				cancelButton.Visible = true;
			}
			else
			{
				// With the form 400 wide and OK 88 wide, this gives (400 - 88) / 2 = 156.
				okButton.Left = (ClientSize.Width - okButton.Width) / 2;
				cancelButton.Visible = false;
			}
			// ShowDialog only hides the form when it closes, so the same instance can show another
			// message.
			return ShowDialog();
		}

		public void ShowError(string text)
		{
			ShowError(GetString(CashDeskStings.Error), text);
		}

		public void ShowError(string caption, string text)
		{
			ShowMessage(caption, text, false);
		}

		public void ShowInfo(string text)
		{
			ShowMessage(GetString(CashDeskStings.Information), text, false);
		}

		/// <summary>
		/// Ошибка с вопросом: true - пользователь согласился.
		/// </summary>
		public bool ShowErrorConfirm(string text)
		{
			return ShowMessage(GetString(CashDeskStings.Error), text, true) == DialogResult.OK;
		}
	}
}
