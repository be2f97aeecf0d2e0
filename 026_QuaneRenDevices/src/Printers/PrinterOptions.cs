using System;

namespace QuaneRen.Devices.Printers
{
	/// <summary>
	/// Настройки печати, которые касса передает принтеру в IFiscalPrinter.Init (набор флагов).
	/// </summary>
	[Flags]
	public enum PrinterOptions
	{
		None = 0,

		/// <summary>Ресторанный режим (заказы).</summary>
		RESTAURANT_MODE = 1,

		/// <summary>Передавать секцию (отдел) позиции.</summary>
		IS_SEND_SECTION = 2,

		/// <summary>Печатать скидку после каждой позиции.</summary>
		PRINT_DISCOUNT_EACH_POSITION = 4,
		PrintDiscAfterItem = PRINT_DISCOUNT_EACH_POSITION,

		/// <summary>Печатать штрихкод товара.</summary>
		PRINT_BARCODE = 8,

		/// <summary>Печатать цену в дополнительной валюте.</summary>
		PRINT_PRICE_ADDING_CURRENCY = 16,

		/// <summary>Оплата чека несколькими видами оплаты.</summary>
		IS_USE_MULTY_PAYMENT = 32,

		/// <summary>Передавать дополнительные параметры партнера.</summary>
		SendPartnerAdditionalParameters = 64,

		/// <summary>Печатать номер секции в отчетах.</summary>
		PrintSectionNumberInReadingRep = 128
	}
}
