namespace QuaneRen.Devices.Printers
{
	/// <summary>
	/// Вид позиции чека по ее коду. Имена, которыми драйверы называют один вид, имеют одно значение.
	/// </summary>
	public enum ReceiptItemType
	{
		/// <summary>Товар по штрихкоду EAN.</summary>
		Item,
		EANCode = Item,

		/// <summary>Маркированный товар.</summary>
		Mark,
		MarkedProduction = Mark,

		/// <summary>Весовой товар.</summary>
		Weight,

		/// <summary>Товар с контрольным знаком (УКЗ).</summary>
		Ukz,
		ExciseControl = Ukz,

		/// <summary>Товар со средством идентификации (СИ).</summary>
		SpeciallyIdendificationMadings,

		/// <summary>Позиция, отсканированная кодом маркировки.</summary>
		MarkItem,

		/// <summary>Товар по артикулу, без особого кода.</summary>
		General,
		Article = General,

		Alco,
		Collective
	}
}
