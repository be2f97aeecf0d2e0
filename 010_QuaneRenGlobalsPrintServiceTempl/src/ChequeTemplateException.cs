/*
 * Defines an exception type for cheque templates that adds no state and hands its message, inner
 * exception or serialization data to TemplateException.
 */
using System;

namespace QuaneRen.Globals.PrintService.Templates.Cheque
{
    /// <summary>
    /// The class of exceptions for ChequeTemplate class.
    /// </summary>
    [Serializable]
    public class ChequeTemplateException : TemplateException
    {
		public ChequeTemplateException() {
        }

		public ChequeTemplateException(string message) : base(message) {
        }

		public ChequeTemplateException(string message, Exception inner) 
			: base(message, inner) {
        }

		/// <summary>
		/// Rebuilds the exception from serialized data; the Serializable attribute relies on this
		/// constructor.
		/// </summary>
		protected ChequeTemplateException(
			System.Runtime.Serialization.SerializationInfo info,
			System.Runtime.Serialization.StreamingContext context) 
			: base(info, context) {
	    }
    }
}
