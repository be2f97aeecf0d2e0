/*
 * The refund dialogs: searching for the original receipt, choosing among the receipts found,
 * picking lines and quantities, paying out and picking a reason. Each view reads its data from its
 * controller in InitView and sends user actions back through controller calls. The list views
 * share RefundViewLayout.AddList, which swaps the dialog's text label for a list. Selections are
 * passed back by list index, which works because each list is filled in the same order as the
 * controller's collection.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIControlls;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.RefundManagement;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.RefundManagement
{
	/// <summary>
	/// Список строк окна возврата (вместо текста диалога).
	/// </summary>
	internal static class RefundViewLayout
	{
		/// <summary>
		/// Hides the text label and brings the list to the front, so it is docked last and fills
		/// the dialog's remaining space.
		/// </summary>
		public static ListBox AddList(Control form, Label textLabel)
		{
			ListBox list = new ListBox();
			list.Dock = DockStyle.Fill;
			list.Font = new Font("Arial", 14F);
			textLabel.Visible = false;
			form.Controls.Add(list);
			list.BringToFront();
			return list;
		}
	}

	/// <summary>
	/// Поиск чека для возврата: поля, которые включены в профиле, кнопки «Найти» и «Причина».
	/// </summary>
	public class FindRefundReceiptView : DialogBoxBaseForm<FindRefundReceiptController, IFindRefundReceiptPresenter>
	{
		private readonly TableLayoutPanel fields = new TableLayoutPanel();
		private readonly TextBox barcode = new TextBox();
		private readonly TextBox fiscalNumber = new TextBox();
		private readonly TextBox systemNumber = new TextBox();
		private readonly TextBox cashDeskNumber = new TextBox();
		private readonly TextBox sareaNumber = new TextBox();
		private readonly DateTimePicker receiptDate = new DateTimePicker();

		public FindRefundReceiptView()
			: base()
		{
			textLabel.Visible = false;
			fields.Dock = DockStyle.Fill;
			fields.ColumnCount = 2;
			fields.Font = new Font("Arial", 14F);
			receiptDate.Format = DateTimePickerFormat.Short;
			Controls.Add(fields);
			fields.BringToFront();
			AddButton(CultureStrings.FindReceipt, delegate { Find(); });
			AddButton(CultureStrings.RefundReasons, delegate { Controller.ShowReasons(); });
		}

		/// <summary>
		/// Rows are added here according to the controller's Search flags, so only the search
		/// fields switched on in the profile appear, in this order.
		/// </summary>
		protected override void InitView()
		{
			base.InitView();
			AddField(CultureStrings.BarcodeCaption, barcode, Controller.SearchByBarCode);
			AddField(CultureStrings.FiscalNumberCaption, fiscalNumber, Controller.SearchByFiscalNumber);
			AddField(CultureStrings.SystemNumberCaption, systemNumber, Controller.SearchBySystemNumber);
			AddField(CultureStrings.CashDeskNumberCaption, cashDeskNumber, Controller.SearchByCashDeskNumber);
			AddField(CultureStrings.SAreaNumberCaption, sareaNumber, Controller.SearchBySAreaNumber);
			AddField(CultureStrings.ReceiptDateCaption, receiptDate, Controller.SearchReceiptDate);
			// A date already held by the controller is shown again. Otherwise the picker keeps its
			// default value.
			if (Controller.ReceiptDate.HasValue)
				receiptDate.Value = Controller.ReceiptDate.Value;
		}

		private void AddField(string caption, Control field, bool visible)
		{
			// A hidden field is never added to the table, but its control still exists, and Find
			// still reads it.
			if (!visible)
				return;
			Label label = new Label();
			label.Text = caption;
			label.AutoSize = true;
			field.Width = 300;
			fields.Controls.Add(label);
			fields.Controls.Add(field);
		}

		/// <summary>
		/// Every field is copied, shown or not. A hidden text box is empty, so it gives "" or null.
		/// The date is always copied from the picker.
		/// </summary>
		private void Find()
		{
			Controller.Barcode = barcode.Text.Trim();
			Controller.FiscalNumber = fiscalNumber.Text.Trim();
			Controller.SystemNumber = ToInt(systemNumber.Text);
			Controller.CashDeskNumber = ToInt(cashDeskNumber.Text);
			Controller.SAreaNumber = ToInt(sareaNumber.Text);
			// Date drops the time of day, so only the calendar day is passed.
			Controller.ReceiptDate = receiptDate.Value.Date;
			try
			{
				Controller.FindRefundReceipt();
			}
			catch (Exception ex)
			{
				Controller.MessageService.ShowAndLogException(ex);
			}
		}

		private static int? ToInt(string text)
		{
			int value;
			// Surrounding spaces are trimmed. Example: " 42 " gives 42, while "" or "4a" gives
			// null rather than 0.
			return int.TryParse(text.Trim(), out value) ? value : (int?)null;
		}
	}

	/// <summary>
	/// Выбор одного из найденных чеков.
	/// </summary>
	public class ChooseRefundView : DialogBoxBaseForm<ChooseRefundController, IChooseRefundPresenter>
	{
		private readonly ListBox receipts;

		public ChooseRefundView()
			: base()
		{
			receipts = RefundViewLayout.AddList(this, textLabel);
			// A double-click and the Choose button take the same path.
			receipts.DoubleClick += delegate { Choose(); };
			AddButton(CultureStrings.Choose, delegate { Choose(); });
		}

		protected override void InitView()
		{
			base.InitView();
			receipts.Items.Clear();
			foreach (RefundReceiptCaption caption in Controller.Captions)
				receipts.Items.Add(caption);
		}

		private void Choose()
		{
			// With nothing selected, as returns null and Choose is called with null.
			Controller.Choose(receipts.SelectedItem as RefundReceiptCaption);
		}
	}

	/// <summary>
	/// Строки исходного чека: выбранное количество возврата каждой строки.
	/// </summary>
	public class RefundBodyView : DialogBoxBaseForm<RefundBodyController, IRefundBodyPresenter>
	{
		private readonly ListBox items;

		public RefundBodyView()
			: base()
		{
			items = RefundViewLayout.AddList(this, textLabel);
			// The base Back button is hidden and replaced by one that calls Controller.Exit.
			btnBack.Visible = false;
			AddButton(CultureStrings.Back, delegate { Controller.Exit(); });
			AddButton(CultureStrings.AcceptRefund, delegate { Controller.Accept(); });
			// The list holds formatted strings, not live items, so it is rebuilt after every
			// controller change.
			AddButton(CultureStrings.ClearRefundItems, delegate { Controller.ClearItems(); RefreshItems(); });
			AddButton(CultureStrings.RefundAllItems, delegate { Controller.AddItems(); RefreshItems(); });
			AddButton(CultureStrings.EnterQuantity, delegate { SetCount(); });
		}

		protected override void InitView()
		{
			base.InitView();
			RefreshItems();
		}

		private void SetCount()
		{
			int index = items.SelectedIndex;
			// A negative index means no row is selected.
			if (index < 0)
				return;
			// Row i is item i, because RefreshItems adds one row per item in the same order.
			Controller.SetCount(Controller.RefundReceipt.RefundReceiptItems[index]);
			RefreshItems();
			// RefreshItems clears the list, which drops the selection, so it is restored to the
			// same row.
			items.SelectedIndex = index;
		}

		private void RefreshItems()
		{
			items.Items.Clear();
			if (Controller.RefundReceipt == null)
				return;
			// Each row reads: code, name, selected quantity / original quantity, cost, for example
			// "123 Milk  1 / 2  50".
			foreach (Receipt.OfflineReceiptItem item in Controller.RefundReceipt.RefundReceiptItems)
				items.Items.Add(String.Format("{0} {1}  {2} / {3}  {4}", item.ArticleCode, item.ArticleName,
					item.SelectedCount, item.Count, item.TotalCost));
		}
	}

	/// <summary>
	/// Выплата возврата: сумма, наличными или на карту.
	/// </summary>
	public class RefundPaymentView : RefundPaymentView1
	{
		private readonly Label sumLabel = new Label();
		private readonly FlowLayoutPanel buttons = new FlowLayoutPanel();

		public RefundPaymentView()
			: base()
		{
			sumLabel.Dock = DockStyle.Fill;
			sumLabel.TextAlign = ContentAlignment.MiddleCenter;
			sumLabel.Font = new Font("Arial", 20F, FontStyle.Bold);
			buttons.Dock = DockStyle.Fill;
			// Right-to-left flow puts the first button added, Back, at the right edge, followed by
			// card and then cash.
			buttons.FlowDirection = FlowDirection.RightToLeft;
			AddButton(CultureStrings.Back, delegate { Controller.Cancel(); });
			AddButton(CultureStrings.PayCard, delegate { Controller.PayByCard(); });
			AddButton(CultureStrings.PayCash, delegate { Controller.PayCash(); });
			infoPanel.Controls.Add(buttons);
			Controls.Add(sumLabel);
			sumLabel.BringToFront();
		}

		protected override void InitView()
		{
			base.InitView();
			// The sum is formatted into the caption each time the view is initialised.
			sumLabel.Text = String.Format(CultureStrings.RefundSumCaption, Controller.RefundSum);
		}

		private void AddButton(string text, EventHandler action)
		{
			FlatButton button = new FlatButton();
			button.Size = new Size(160, 36);
			button.Text = text;
			button.Click += action;
			buttons.Controls.Add(button);
		}
	}

	/// <summary>
	/// Выбор причины возврата.
	/// </summary>
	public class RefundReasonView : DialogBoxBaseForm<RefundReasonController, IRefundReasonPresenter>
	{
		private readonly ListBox reasons;

		public RefundReasonView()
			: base()
		{
			reasons = RefundViewLayout.AddList(this, textLabel);
			reasons.DoubleClick += delegate { Select(); };
			btnBack.Visible = false;
			AddButton(CultureStrings.Back, delegate { Controller.Cancel(); });
			AddButton(CultureStrings.Choose, delegate { Select(); });
		}

		protected override void InitView()
		{
			base.InitView();
			reasons.Items.Clear();
			// Only the text is listed. The index still matches Controller.Reasons, which Select
			// relies on.
			foreach (TxtBin reason in Controller.Reasons)
				reasons.Items.Add(reason.TxtBinText);
		}

		/// <summary>
		/// new hides the inherited Control.Select(), so calls inside this class reach this method
		/// instead.
		/// </summary>
		private new void Select()
		{
			int index = reasons.SelectedIndex;
			// With no selection, nothing is sent to the controller.
			if (index >= 0)
				Controller.Select(Controller.Reasons[index]);
		}
	}
}
