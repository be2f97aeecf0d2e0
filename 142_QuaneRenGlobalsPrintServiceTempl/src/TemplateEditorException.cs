/*
 * Exception type for the template editor; because it derives from TemplateException, handlers that
 * catch TemplateException also catch it, and each constructor passes its arguments straight to the
 * base.
 */
using System;
using System.Runtime.Serialization;

namespace QuaneRen.Globals.PrintService.Templates
{
	/// <summary>
	/// Исключение для классов редактора печатных форм.
	/// </summary>
	[Serializable]
	public class TemplateEditorException : TemplateException
	{
		public TemplateEditorException()
			: base()
		{
		}

		public TemplateEditorException(string message)
			: base(message)
		{
		}

		public TemplateEditorException(string message, Exception inner)
			: base(message, inner)
		{
		}

		/// <summary>
		/// Used when an instance is deserialized.
		/// </summary>
		protected TemplateEditorException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
