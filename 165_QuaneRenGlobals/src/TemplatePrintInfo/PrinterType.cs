using System;

namespace QuaneRen.Globals.TemplatePrintInfo
{
	/// <summary>
	/// Тип печатающего устройства.
	/// Числовые значения совпадают с типами принтеров менеджера печати кассы
	/// (0-Fiscal, 1-Text, 2-Secondary): вызывающие приводят одно к другому.
	/// </summary>
	public enum PrinterType
	{
		Fiscal = 0,
		Text = 1,
		Secondary = 2,
		/// <summary>
		/// Матричный/чековый принтер, печатающий шаблон командами ESC/POS.
		/// </summary>
		Matrix = 3
	}
}
