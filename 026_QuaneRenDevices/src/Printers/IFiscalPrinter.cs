using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using QuaneRen.Globals.TemplatePrintInfo;
using QuaneRen.Globals.Units;

namespace QuaneRen.Devices.Printers
{
	/// <summary>
	/// Фискальный принтер кассы: чеки, отчеты, внесения и выплаты, дисплей покупателя.
	/// </summary>
	public interface IFiscalPrinter : IDevice
	{
		#region Открытие и настройка
		/// <summary>Открывает принтер, ожидая версию устройства deviceVersion.</summary>
		void Open(Port port, string deviceVersion);

		/// <summary>Сброс состояния; reconnect - заново подключиться к принтеру.</summary>
		void Reset(bool reconnect);

		/// <summary>
		/// Заголовки и окончания чеков, номера нефискальных чеков продажи и возврата, настройки
		/// печати.
		/// </summary>
		void Init(string[] header, string[] footer, string[] firstHeader, string[] endFooter, string recNumberForNoFiscalReceipt, string recNumberForNoFiscalRefundReceipt, PrinterOptions options);

		PrinterFeatures Features { get; }

		bool FiscalMode { get; }

		bool DemoMode { get; }

		bool IsSknoConnectServer { get; }

		string SerialNum { get; }

		DateTime PrinterTime { get; set; }

		string CashierName { get; set; }

		/// <summary>Наименьшая сумма, которую принимает принтер.</summary>
		Money MinMoney { get; set; }

		byte DecimalPlaceMoney { get; set; }

		List<PrinterCurrency> Currencies { get; set; }

		/// <summary>Налоги принтера: TaxGrp - PrinterTaxGrp.</summary>
		Hashtable Taxes { get; set; }

		void SetPaymentTypes(Dictionary<PaymentType, string> paymentTypes);

		void SetAdditionalPayment(Dictionary<PaymentType, bool> paymentsAdditional);

		void SetLogo(Bitmap bmp);
		#endregion

		#region Смена и счетчики
		bool SessionOpened { get; }

		void OpenWorkDay();

		Money SalesSum { get; }

		Money RefundSum { get; }

		string SalesSumByTax { get; }

		string RefundSumByTax { get; }

		/// <summary>Наличные в ящике в базовой валюте.</summary>
		Money CashSum { get; }

		/// <summary>Наличные в ящике в валюте currencyId.</summary>
		decimal GetCashSum(int currencyId);

		string NextZRepNum { get; }

		string LastZRepNum { get; }

		string NextRecNum { get; }

		string LastRecNum { get; }

		string NextRefRecNum { get; }

		string LastRefRecNum { get; }
		#endregion

		#region Чек
		void BeginReceipt(ReceiptType type, int cashNum, int systemRecNum, string comment, string recNum, string unc);

		void PrintReceiptItem(PrinterReceiptItem receiptItem);

		void PrintRecDiscount(Money sum, string discountName);

		void PrintBottomComment(string[] comments);

		void PrintClientInfo(string clientName);

		/// <summary>Закрывает чек оплатой payment. Возвращает номер документа, recNumber - номер чека.</summary>
		string EndReceipt(Money receiptSum, PrinterPayment payment, out string recNumber);

		void EndReceipt();

		void EndReceipt(bool printToControlType);

		void CancelReceipt();

		/// <summary>Проверяет, поместится ли чек с таким числом позиций и кодов.</summary>
		bool CheckSizeReceipt(int qtyAllItems, int qtyUkz, int qtySi);

		/// <summary>Ищет чек по уникальному номеру unc. Возвращает номер документа.</summary>
		string FindReceipt(ReceiptType type, string unc, out string recNumber);

		void PrintRecCopy(int? number);

		string ReadRecCopy(int? number);

		void PrintNullRec();
		#endregion

		#region Текст, отчеты, деньги
		void BeginTextDoc();

		void PrintTextLine(string line);

		void PrintBarcode(string barcode);

		/// <summary>Печатает документ по шаблону, задав ему размеры и шрифты принтера.</summary>
		void PrintTemplate(ITemplatePrintInfo template);

		void Feed();

		void PrintReport(ReportType reportType);

		void PrintReport(ReportType reportType, int beginNum, int endNum);

		void PrintReport(ReportType reportType, DateTime beginDate, DateTime endDate);

		void PrintExtReport(int reportId, object parameters);

		void CashIn(Money sum, decimal currencySum = 0, int currencyId = -1);

		void CashOut(Money sum, decimal currencySum = 0, int currencyId = -1);

		void OpenDrawer();
		#endregion

		#region Заказы
		void SetOrder(PrinterOrderInfo orderInfo);

		void CancelOrder(string orderNum);

		void BillOrder(string orderNum);
		#endregion

		#region Дисплей покупателя
		void ShowItemInfo(string itemName, Quantity itemCount, Money itemCost, Money recSum);

		void ShowPaymentInfo(Money recSum, string recSumHint, Money changeSum, string changeSumHint);

		void ShowDisplayLine(string line, DisplayLineType displayLineType);

		void ClearDisplay();
		#endregion
	}
}
