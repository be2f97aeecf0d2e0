/*
 * Builds cashier dialogs that collect a few values and then run one fiscal-printer command. The
 * base form lays out caption/control pairs in a two-column table with Execute and Exit buttons,
 * and maps Enter to Execute and Esc to closing. Execute calls the subclass's Run, logs any
 * exception and shows it as an error message, and hides the form only when Run returns true. The
 * subclasses print a period report, show a receipt copy by number, or print a cash refund receipt
 * for an entered sum.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using QuaneRen.Devices.Printers;
using QuaneRen.Globals;
using QuaneRen.Globals.Print;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.CashDesk.Globals.Forms;

namespace QuaneRen.MP2003.CashDesk.CashDeskGUI
{
	/// <summary>
	/// Параметры команды меню (период, номер, сумма): Enter - выполнить, Esc - выйти.
	/// </summary>
	public abstract class ExtParamBaseForm : ChildBaseForm
	{
		protected readonly TableLayoutPanel fields = new TableLayoutPanel();
		private readonly FlatButton okButton = new FlatButton();
		private readonly FlatButton exitButton = new FlatButton();

		protected ExtParamBaseForm()
		{
			fields.Dock = DockStyle.Fill;
			fields.ColumnCount = 2;
			fields.Padding = new Padding(8);
			okButton.Dock = DockStyle.Bottom;
			okButton.Height = 36;
			// Buttons and keys lead to the same Execute and ChildHide calls, so mouse and keyboard
			// behave the same way.
			okButton.Click += delegate { Execute(); };
			exitButton.Dock = DockStyle.Bottom;
			exitButton.Height = 36;
			exitButton.Click += delegate { ChildHide(); };
			Controls.Add(fields);
			Controls.Add(okButton);
			Controls.Add(exitButton);
			// Index 0 makes the fill-docked table the last one docked, so it takes the space left
			// over after the bottom-docked buttons.
			Controls.SetChildIndex(fields, 0);
			ClientSize = new Size(420, 260);
			FastKeyPressed += new FastKeyPressedEventHandler(ParamFormFastKeyPressed);
			// Fast keys are set up each time the form is shown; the Enter key's description is the
			// form's Text, which each subclass sets to its command name.
			ChildShowed += delegate
			{
				InitFastButton(okButton, new FastKey(1, Keys.Enter, "Выполнить", Text), false, true, true, true);
				InitFastButton(exitButton, new FastKey(2, Keys.Escape, "Выход", "Возврат в меню."), false, false, true, false);
				RegisterFastKeys();
			};
		}

		protected void AddField(string caption, Control control)
		{
			Label label = new Label();
			label.Text = caption;
			label.AutoSize = true;
			label.Anchor = AnchorStyles.Left;
			control.Width = 200;
			// Label and control are added as a pair, so with two columns each caption sits to the
			// left of its control on one row.
			fields.Controls.Add(label);
			fields.Controls.Add(control);
		}

		/// <summary>Команда формы; ошибка - сообщение кассиру, форма остаётся.</summary>
		public void Execute()
		{
			try
			{
				if (Run())
				{
					ChildHide();
				}
			}
			catch (Exception ex)
			{
				Log.Write(ex, this);
				domainService.ShowDomainMessage(MessageType.Error, ex.Message);
			}
		}

		/// <summary>Выполняет команду; true - форма больше не нужна.</summary>
		protected abstract bool Run();

		private void ParamFormFastKeyPressed(object sender, FastKeyPressedEventArgs e)
		{
			if (e.Key == Keys.Enter)
			{
				Execute();
				e.IsCommit = true;
			}
			else if (e.Key == Keys.Escape)
			{
				ChildHide();
				e.IsCommit = true;
			}
		}

		protected IFiscalPrinter Printer
		{
			get { return deviceManager.PrintManager.PrimaryPrinter; }
		}

		protected static decimal ParseNumber(string text)
		{
			decimal value;
			// Accepts a comma or a dot as the decimal separator and rejects zero, negatives and
			// non-numbers with FormatException, which Execute shows to the cashier; for example, "
			// 12,50 " gives 12.50.
			if (!decimal.TryParse(text.Trim().Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture, out value) || value <= 0)
			{
				throw new FormatException("Неверное число: " + text);
			}
			return value;
		}
	}

	/// <summary>
	/// Отчёт принтера за период (ExtReportType): печатает IFiscalPrinter.PrintExtReport с началом и концом периода.
	/// </summary>
	public class ExtReportParamForm : ExtParamBaseForm
	{
		private readonly DateTimePicker beginPicker = new DateTimePicker();
		private readonly DateTimePicker endPicker = new DateTimePicker();

		public ExtReportParamForm()
		{
			beginPicker.Format = DateTimePickerFormat.Custom;
			beginPicker.CustomFormat = "dd.MM.yyyy HH:mm";
			endPicker.Format = DateTimePickerFormat.Custom;
			endPicker.CustomFormat = "dd.MM.yyyy HH:mm";
			beginPicker.Value = DateTime.Today;
			// The default period is today, from 00:00 to 23:59.
			endPicker.Value = DateTime.Today.AddDays(1).AddMinutes(-1);
			AddField("С", beginPicker);
			AddField("По", endPicker);
			Text = "Отчет за период";
		}

		public ExtReportType ReportType { get; set; }

		public DateTime BeginDate
		{
			get { return beginPicker.Value; }
			set { beginPicker.Value = value; }
		}

		public DateTime EndDate
		{
			get { return endPicker.Value; }
			set { endPicker.Value = value; }
		}

		protected override bool Run()
		{
			// An equal start and end are allowed; only an end before the start stops the print.
			if (EndDate < BeginDate)
			{
				throw new ArgumentException("Конец периода раньше его начала.");
			}
			Printer.PrintExtReport((int)ReportType, new DateTime[] { BeginDate, EndDate });
			return true;
		}
	}

	/// <summary>
	/// Просмотр чека: копия чека с номером из памяти принтера (IFiscalPrinter.ReadRecCopy).
	/// </summary>
	public class ExtReportParamCheckViewForm : ExtParamBaseForm
	{
		private readonly TextBox numberBox = new TextBox();
		private readonly TextBox copyBox = new TextBox();

		public ExtReportParamCheckViewForm()
		{
			copyBox.Multiline = true;
			copyBox.ReadOnly = true;
			copyBox.ScrollBars = ScrollBars.Vertical;
			copyBox.Height = 120;
			AddField("Номер чека", numberBox);
			AddField("Чек", copyBox);
			Text = "Просмотр чека";
		}

		public string Number
		{
			get { return numberBox.Text; }
			set { numberBox.Text = value; }
		}

		public string ReceiptCopy
		{
			get { return copyBox.Text; }
		}

		protected override bool Run()
		{
			// The typed number must be a positive decimal and is truncated to int, so 15.7 asks
			// for receipt 15.
			copyBox.Text = Printer.ReadRecCopy((int)ParseNumber(Number));
			// форма остаётся: чек на экране
			return false;
		}
	}

	/// <summary>
	/// Возврат суммы: чек возврата на введённую сумму наличными.
	/// </summary>
	public class ExtRefundSumParamForm : ExtParamBaseForm
	{
		private readonly TextBox sumBox = new TextBox();

		public ExtRefundSumParamForm()
		{
			AddField("Сумма возврата", sumBox);
			Text = "Возврат суммы";
		}

		public string Sum
		{
			get { return sumBox.Text; }
			set { sumBox.Text = value; }
		}

		protected override bool Run()
		{
			// The entered sum is multiplied by 100 before Money is built, so 12.50 becomes 1250.
			Money sum = new Money(ParseNumber(Sum) * 100m);
			IFiscalPrinter printer = Printer;
			// The refund receipt has one line whose price and cost both equal the sum at quantity
			// 1, and it is paid fully in cash for the same sum.
			printer.BeginReceipt(ReceiptType.Refund, domainService.CurrentCashProfile.CashDeskId, 0, string.Empty, string.Empty, string.Empty);
			PrinterReceiptItem item = new PrinterReceiptItem();
			item.Id = 1;
			item.ArtNum = 1;
			item.ArtName = "Возврат суммы";
			// позиция по коду товара (ItemType по умолчанию - EAN без GTIN: 064 слал её без кода)
			item.ArtCode = 1;
			item.ItemType = ReceiptItemType.Article;
			item.UnitPrice = sum;
			item.Count = new Quantity(1m, Quantity.QuantityTypes.Piece);
			item.Cost = sum;
			printer.PrintReceiptItem(item);
			PrinterPayment payment = new PrinterPayment();
			payment.SetSum(sum, PaymentType.Cash);
			string recNumber;
			printer.EndReceipt(sum, payment, out recNumber);
			return true;
		}
	}
}
