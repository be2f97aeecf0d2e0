namespace QuaneRen.Devices
{
	/// <summary>
	/// Вид устройства, по которому реестр DeviceInfo подбирает драйверы. Имена одного вида имеют
	/// одно значение. Порядок первых значений - порядок видов в настройках кассы (там значение
	/// служит номером картинки).
	/// </summary>
	public enum DeviceType
	{
		/// <summary>Приемник наличных.</summary>
		CashReceiver = 0,

		/// <summary>Фискальный принтер.</summary>
		Printer = 1,
		FiscalPrinter = Printer,

		/// <summary>Весы.</summary>
		Scale = 2,

		/// <summary>Индикатор (дисплей покупателя).</summary>
		ExtDisplay = 3,
		Indicator = ExtDisplay,

		/// <summary>Банковский терминал (пин-пад).</summary>
		Pinpad = 4,
		BankTerminal = Pinpad,
		BankPOSTerminal = Pinpad,
		Cash_Payment = Pinpad,

		/// <summary>Датчик наличия бумаги.</summary>
		BlankPaperSensor = 5,

		/// <summary>Сканер штрихкода.</summary>
		ScanReader = 6,
		BarcodeScaner = ScanReader,
		BarcodeScanner = ScanReader,
		BarCodeReader = ScanReader,

		/// <summary>Датчик крышки оборудования.</summary>
		EquipmentCoverController = 7,

		H2H = 8,

		/// <summary>Ключ защиты.</summary>
		Protection = 9,

		/// <summary>Считыватель магнитных карт.</summary>
		CardReader = 10,

		/// <summary>Считыватель ключей Touch Memory.</summary>
		TMKeyReader = 11,
		TMKey = TMKeyReader,

		/// <summary>Клавиатура.</summary>
		Keyboard = 12,

		/// <summary>Бесконтактный считыватель карт.</summary>
		ProximityReader = 13,

		/// <summary>Удаленное устройство.</summary>
		RemoteDevice = 14,

		/// <summary>Чековый принтер.</summary>
		ReceiptPrinter = 15,
		Receipt_Printer = ReceiptPrinter,

		/// <summary>Принтер билетов.</summary>
		TicketPrinter = 16,

		/// <summary>Исполнительное устройство (турникет, шлагбаум).</summary>
		Action = 17,

		/// <summary>Устройство вывода.</summary>
		Output = 18,

		Box = 19,
		Lottery = 20,
		LotteryTerminal = 21,
		SignalStrengthMeter = 22,

		/// <summary>Текстовый принтер.</summary>
		TextPrinter = 23,

		Virtual = 24,
		Other = 25,
		Unknown = 26,

		/// <summary>Киоск-сервер (прайс-чекеры и киоски, подключающиеся к нему по сети).</summary>
		Kiosk = 27
	}
}
