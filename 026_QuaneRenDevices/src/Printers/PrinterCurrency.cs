using System;

namespace QuaneRen.Devices.Printers
{
	/// <summary>
	/// Валюта, в которой принтер принимает оплату.
	/// </summary>
	[Serializable]
	public struct PrinterCurrency
	{
		public int Id { get; set; }

		/// <summary>Буквенный код валюты.</summary>
		public string Code { get; set; }

		public string Name { get; set; }

		/// <summary>Курс к базовой валюте.</summary>
		public decimal Rate { get; set; }

		public bool IsBaseCurrency { get; set; }

		/// <summary>Дополнительная валюта, в которой печатается цена.</summary>
		public bool IsAddingCurrency { get; set; }

		/// <summary>Знаков после запятой.</summary>
		public byte DecimalPlace { get; set; }

		/// <summary>Наименьшая банкнота, в единицах валюты.</summary>
		public decimal MinBanknote { get; set; }
	}
}
