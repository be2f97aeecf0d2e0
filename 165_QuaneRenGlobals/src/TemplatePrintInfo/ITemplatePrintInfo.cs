using System.Collections.Generic;
using System.Drawing;

namespace QuaneRen.Globals.TemplatePrintInfo
{
	/// <summary>
	/// Измеряет строку шрифтом принтера (принтер передаёт свой метод в шаблон).
	/// </summary>
	public delegate SizeF MeasureStringHandler(string text, Font font);

	/// <summary>
	/// Документ по шаблону печати, как его видит принтер: принтер задаёт свои параметры
	/// (лента, размер страницы, цвет, пропорции шрифтов, измерение строки), затем шаблон
	/// раскладывается на страницы (CreatePages) и принтер печатает их элементы по порядку.
	/// </summary>
	public interface ITemplatePrintInfo
	{
		bool IsTape { set; }

		PrinterType PrinterType { set; }

		Size PageSize { set; }

		PrinterColorType PrinterColorType { set; }

		MeasureStringHandler MeasureString { set; }

		FontRatio FontRatio { set; }

		/// <summary>
		/// Чек ресторана, по которому построен документ; null для прочих документов.
		/// </summary>
		object RestaurantReceipt { get; }

		void CreatePages();

		/// <summary>
		/// Страницы после CreatePages.
		/// </summary>
		IEnumerable<ITemplatePrintInfoPage> Pages { get; }
	}

	/// <summary>
	/// Одна страница документа.
	/// </summary>
	public interface ITemplatePrintInfoPage
	{
		/// <summary>
		/// Элементы страницы в порядке печати.
		/// </summary>
		IEnumerable<ITemplatePrintInfoPageItem> PageItems { get; }
	}

	/// <summary>
	/// Элемент страницы: строка текста нужного размера, штрихкод или картинка.
	/// </summary>
	public interface ITemplatePrintInfoPageItem
	{
		PageItemType PageItemType { get; }

		string StringItem { get; }

		Bitmap BitmapItem { get; }

		FontSizeType FontSizeType { get; }
	}
}
