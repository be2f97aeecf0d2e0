/*
 * Shows the messages the message service sends for the bottom line and for the payment window in
 * one label docked at the bottom of the sale window. InitMessages creates the label once and
 * points both channels at the same handler. The handler fills in each message's tags, joins the
 * texts and keeps the result per channel. ClearPaymentWindowMessage can then drop the payment
 * window text and put the bottom line text back. Every update goes through ShowMessages, which
 * moves the work to the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.MP2003.CashDesk.CashDeskSys.MessageService;
using QuaneRen.MP2003.Globals.CashDesk.MessageService;

namespace QuaneRen.MP2003.CashDesk.CashDeskGUI
{
	/// <summary>
	/// Сообщения сервиса сообщений (181 MessageCenter) для нижней строки и окна оплаты: строка над строкой состояния.
	/// </summary>
	public partial class SaleForm
	{
		/// <summary>
		/// Created by InitMessages, so it stays null until Start has run; MessageText returns an
		/// empty string until then.
		/// </summary>
		private Label messageLabel;

		/// <summary>Последние сообщения нижней строки и окна оплаты (тексты с подставленными значениями).</summary>
		public string MessageText
		{
			get { return messageLabel != null ? messageLabel.Text : ""; }
		}

		/// <summary>
		/// Can be called more than once: the null check keeps it from adding a second label and
		/// subscribing twice. The handlers are removed when the form closes, so the message
		/// channels stop calling into a closed form.
		/// </summary>
		private void InitMessages()
		{
			if (messageLabel != null)
			{
				return;
			}
			messageLabel = new Label();
			messageLabel.Dock = DockStyle.Bottom;
			messageLabel.Height = 22;
			messageLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			Controls.Add(messageLabel);
			MessageCenter.BottomLine.MessagesSent += MessagesSent;
			MessageCenter.PaymentWindow.MessagesSent += MessagesSent;
			FormClosed += delegate
			{
				MessageCenter.BottomLine.MessagesSent -= MessagesSent;
				MessageCenter.PaymentWindow.MessagesSent -= MessagesSent;
			};
		}

		/// <summary>
		/// Each message's Text has every "{key}" replaced by its tag value, so "Change {SUM}" with
		/// tag SUM = "5.00" becomes "Change 5.00". The texts are joined with three spaces. The
		/// sender decides which channel's text is stored, and the newest text is shown whichever
		/// channel sent it. A null or empty batch leaves the label as it is.
		/// </summary>
		private void MessagesSent(object sender, MessagesSentEventArgs e)
		{
			if (e.Messages == null || e.Messages.Length == 0)
			{
				return;
			}
			List<string> texts = new List<string>();
			foreach (MessageInfo message in e.Messages)
			{
				string text = message.Text ?? "";
				if (message.MaskTags != null)
				{
					foreach (KeyValuePair<string, string> tag in message.MaskTags)
					{
						text = text.Replace("{" + tag.Key + "}", tag.Value);
					}
				}
				texts.Add(text);
			}
			string shown = string.Join("   ", texts.ToArray());
			if (sender == MessageCenter.PaymentWindow)
			{
				paymentWindowText = shown;
			}
			else
			{
				bottomLineText = shown;
			}
			ShowMessages(shown);
		}

		/// <summary>
		/// Last joined text of each channel, kept so that clearing the payment window text can show
		/// the bottom line text again.
		/// </summary>
		private string bottomLineText = "";
		private string paymentWindowText = "";

		/// <summary>Окна оплаты нет (чек закрыт, отменён, без оплат): его сообщение снимается, остаётся нижней строки.</summary>
		private void ClearPaymentWindowMessage()
		{
			// Returning early when nothing is stored keeps frequent RefreshState calls from
			// rewriting the label.
			if (paymentWindowText.Length == 0)
			{
				return;
			}
			paymentWindowText = "";
			ShowMessages(bottomLineText);
		}

		private void ShowMessages(string text)
		{
			// Calls from other threads are queued with BeginInvoke. They are dropped when the
			// window has no handle yet or is already disposed, because BeginInvoke cannot be used
			// then.
			if (InvokeRequired)
			{
				if (IsHandleCreated && !IsDisposed)
				{
					BeginInvoke(new Action<string>(ShowMessages), text);
				}
				return;
			}
			messageLabel.Text = text;
		}
	}
}
