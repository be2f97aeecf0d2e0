using QuaneRen.Globals.TemplatePrintInfo;

namespace QuaneRen.Devices.Printers
{
	/// <summary>
	/// Текстовый (чековый) принтер: строки, штрихкоды, шаблоны.
	/// </summary>
	public interface ITextPrinter
	{
		void Open(Port port);

		void Close();

		void BeginReceipt();

		void EndReceipt();

		void CancelReceipt();

		void PrintLine(string line);

		void PrintLine(string line, TextStyles textStyles);

		void PrintLine(string line, TextAlignment textAlignment);

		void PrintLine(string line, TextStyles textStyles, TextAlignment textAlignment);

		/// <summary>Две колонки: line1 слева, line2 справа.</summary>
		void PrintLine(string line1, string line2);

		void PrintLine(string line1, string line2, TextStyles textStyles);

		void PrintLine(string[] line);

		void PrintLine(string[] line, TextStyles textStyles);

		void PrintLine(string[] line, TextAlignment textAlignment);

		void PrintLine(string[] line, TextStyles textStyles, TextAlignment textAlignment);

		void PrintBarcode(string barcode);

		/// <summary>Печатает документ по шаблону, задав ему размеры и шрифты принтера.</summary>
		void PrintTemplate(ITemplatePrintInfo template);

		/// <summary>Длина строки шрифтом textStyles.</summary>
		int GetLineLength(TextStyles textStyles);
	}
}
