using System;

namespace QuaneRen.Globals.TemplatePrintInfo
{
	/// <summary>
	/// Вид элемента страницы, подготовленной к печати из шаблона.
	/// </summary>
	public enum PageItemType
	{
		/// <summary>
		/// Строка текста.
		/// </summary>
		String = 0,
		/// <summary>
		/// То же, что String (так элемент называют позиции чека).
		/// </summary>
		Text = String,
		/// <summary>
		/// Штрих-код, данные - в строке.
		/// </summary>
		Barcode = 1,
		/// <summary>
		/// Картинка.
		/// </summary>
		Bitmap = 2,
		/// <summary>
		/// Логотип (картинка, загружаемая в принтер).
		/// </summary>
		Logo = 3
	}
}
