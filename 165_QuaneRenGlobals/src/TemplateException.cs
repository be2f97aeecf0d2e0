using System;
using System.Runtime.Serialization;

namespace QuaneRen.Globals
{
	/// <summary>
	/// Ошибка шаблона печатной формы: неверная структура шаблона, элемент не помещается
	/// по ширине, неизвестный размер шрифта и т.п. Принтеры пропускают её наружу
	/// без обёртки, чтобы вызывающий мог отличить ошибку шаблона от сбоя устройства.
	/// </summary>
	/// <remarks>
	/// Пространство имён QuaneRen.Globals, а не TemplatePrintInfo: исключение видно из
	/// QuaneRen.Globals.PrintService.Templates без using TemplatePrintInfo.
	/// </remarks>
	[Serializable]
	public class TemplateException : Exception
	{
		public TemplateException()
			: base()
		{
		}

		public TemplateException(string message)
			: base(message)
		{
		}

		public TemplateException(string message, Exception inner)
			: base(message, inner)
		{
		}

		protected TemplateException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
