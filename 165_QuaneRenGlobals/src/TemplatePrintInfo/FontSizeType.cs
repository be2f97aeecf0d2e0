using System;

namespace QuaneRen.Globals.TemplatePrintInfo
{
	/// <summary>
	/// Размер шрифта элемента шаблона. Соотношение ширины и высоты символов для Medium и Large
	/// задаёт принтер через FontRatio; Normal всегда 1:1.
	/// Числовые значения хранятся в файлах шаблонов - не менять.
	/// </summary>
	public enum FontSizeType
	{
		Normal = 0,
		Medium = 1,
		Large = 2
	}
}
