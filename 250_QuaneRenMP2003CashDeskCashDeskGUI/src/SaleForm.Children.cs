/*
 * Adds child windows to the sale form. Printer reports and bank terminal commands come from the
 * first class, in any DLL of the program folder, that implements the requested interface. The form
 * that class returns is shown as the one tracked child, and focus goes back to the input box when
 * it closes. The customer screen is created once, placed on the second monitor when there is one,
 * closed together with the sale form, and refreshed from the current receipt.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using AdditionalScreen;
using QuaneRen.Devices.OutputDevices;
using QuaneRen.Devices.Printers;
using QuaneRen.Globals;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using Receipt = QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Receipt;

namespace QuaneRen.MP2003.CashDesk.CashDeskGUI
{
	/// <summary>
	/// Дочерние формы окна продажи: меню отчётов принтера (IPrinterUserReports, F7) и команды
	/// банковского терминала (IBankTerminalUserForm, F8) из *.dll папки программы, второй экран
	/// покупателя (001, F6; при двух мониторах - с началом работы).
	/// </summary>
	public partial class SaleForm
	{
		private AdditionalForm additionalForm;
		private ChildBaseForm openChild;

		/// <summary>Второй экран покупателя (null - не открыт).</summary>
		public AdditionalForm AdditionalScreen
		{
			get { return additionalForm; }
		}

		/// <summary>Меню отчётов принтера; нет его в папке - сообщение, null.</summary>
		public ChildBaseForm OpenPrinterReports()
		{
			IPrinterUserReports reports = FindInFolder<IPrinterUserReports>();
			return OpenChild(reports != null ? reports.GetForm() : null, "Отчеты принтера");
		}

		/// <summary>Команды банковского терминала; нет их в папке - сообщение, null.</summary>
		public ChildBaseForm OpenBankTerminalForm()
		{
			IBankTerminalUserForm terminal = FindInFolder<IBankTerminalUserForm>();
			return OpenChild(terminal != null ? terminal.GetForm() : null, "Банковский терминал");
		}

		private ChildBaseForm OpenChild(ChildBaseForm child, string name)
		{
			if (child == null)
			{
				ShowDomainMessage(MessageType.Error, "Модуль \"" + name + "\" не найден в папке программы.");
				return null;
			}
			openChild = child;
			child.FormClosed += delegate { openChild = null; ActiveControl = inputBox; };
			child.ChildShow(new ChildInfo(this));
			return child;
		}

		/// <summary>
		/// Первый класс с интерфейсом T из *.dll папки программы (как 033 находит интерфейс кассы).
		/// </summary>
		private static T FindInFolder<T>() where T : class
		{
			// Files are scanned in the order Directory.GetFiles returns them and the first match
			// wins, so when two DLLs implement T, that order decides which is used. A DLL that
			// fails to load or to list its types is skipped; a matching class whose constructor
			// throws is logged and the search goes on.
			foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
			{
				Type[] types;
				try
				{
					types = Assembly.LoadFrom(file).GetExportedTypes();
				}
				catch (Exception)
				{
					continue;
				}
				foreach (Type type in types)
				{
					// Only concrete classes can be created; interfaces and abstract classes that
					// also satisfy T are passed over.
					if (type.IsClass && !type.IsAbstract && typeof(T).IsAssignableFrom(type))
					{
						try
						{
							return (T)Activator.CreateInstance(type);
						}
						catch (Exception ex)
						{
							Log.Write(ex, null);
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Второй экран покупателя: на втором мониторе, если он есть; показывает чек окна.
		/// </summary>
		public AdditionalForm ShowAdditionalScreen()
		{
			// A closed form is disposed, so a new one is made and set up again; a live one is
			// reused as it is.
			if (additionalForm == null || additionalForm.IsDisposed)
			{
				additionalForm = new AdditionalForm();
				additionalForm.PercentReceiptWidth = 100;
				additionalForm.PercentLogoHeight = 0;
				additionalForm.TextRecieptInfoZoom = 100;
				additionalForm.TextRecieptTotalsZoom = 100;
				additionalForm.TextRecieptClntZoom = 100;
				additionalForm.TextRecieptTotalsCountLines = 4;
				Dictionary<PaymentType, string> payments = new Dictionary<PaymentType, string>();
				payments[PaymentType.Cash] = "Наличные";
				payments[PaymentType.Card] = "Карта";
				payments[PaymentType.Cheque] = "Чек";
				payments[PaymentType.Bonus] = "Бонусы";
				payments[PaymentType.Certificate] = "Сертификат";
				payments[PaymentType.ExtCard] = "Внешняя карта";
				additionalForm.PaymentsTypes = payments;
				Screen[] screens = Screen.AllScreens;
				// Fills the whole second screen; with one monitor the form keeps its default
				// position.
				if (screens.Length > 1)
				{
					additionalForm.StartPosition = FormStartPosition.Manual;
					additionalForm.Bounds = screens[1].Bounds;
				}
				// Closes the customer screen together with the sale form; the handler checks the
				// current field, so it acts on whichever customer screen exists at that time.
				FormClosed += delegate { if (additionalForm != null && !additionalForm.IsDisposed) additionalForm.Close(); };
			}
			if (!additionalForm.Visible)
			{
				// Init runs only when the form is being shown, not on every refresh.
				additionalForm.Show(this);
				additionalForm.Init();
			}
			ShowReceiptOnAdditionalScreen();
			return additionalForm;
		}

		private void ShowReceiptOnAdditionalScreen()
		{
			// Nothing is refreshed while the customer screen is not open.
			if (additionalForm == null || additionalForm.IsDisposed || !additionalForm.Visible)
			{
				return;
			}
			additionalForm.Receipt = receipt != null ? ToReceiptInfo(receipt) : null;
		}

		/// <summary>Чек окна для второго экрана.</summary>
		private static ReceiptInfo ToReceiptInfo(Receipt receipt)
		{
			ReceiptInfo info = new ReceiptInfo();
			// Any receipt type other than Refund is shown as a sale.
			info.Type = receipt.Type == Receipt.ReceiptType.Refund ? ReceiptType.Refund : ReceiptType.Sale;
			info.IsOpen = receipt.IsOpen;
			info.IsPrinted = receipt.IsClosed;
			info.IsPaymentMode = receipt.IsPaymentMode;
			info.ReceiptSum = receipt.ReceiptSum;
			info.PaymentedSum = receipt.PaymentSum;
			// Change is shown only for a closed receipt; while the receipt is open it is zero.
			info.ChangeSum = receipt.IsClosed ? receipt.RestSum : new QuaneRen.Globals.Units.Money(0);
			PrinterPayment payment = new PrinterPayment();
			// The whole paid sum is shown as one cash payment, whatever payment types were
			// actually used.
			payment.SetSum(receipt.PaymentSum, PaymentType.Cash);
			info.Payments = payment;
			Receipt.ReceiptItem current = receipt.CurrentReceiptItem;
			foreach (Receipt.ReceiptItem item in receipt.ReceiptItems)
			{
				ReceiptItemInfo line = new ReceiptItemInfo();
				line.ArticleNameForView = item.ArticleName;
				line.IsCancel = item.IsCancel;
				line.Count = item.Count;
				line.Price = item.Price;
				line.Cost = item.TotalCost;
				line.OfferDescription = item.OfferDescription;
				line.TotalDiscountSum = item.TotalDiscountSum;
				line.IsCurrentItem = item == current;
				info.ReceiptItems.Add(line);
			}
			return info;
		}
	}
}
