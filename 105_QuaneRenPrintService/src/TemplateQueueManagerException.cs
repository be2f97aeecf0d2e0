/*
 * Declares a serializable exception type derived from PrintServiceException, whose constructors
 * forward an optional message and inner exception to the base.
 */
using System;
using QuaneRen.Globals.PrintService;
using System.Runtime.Serialization;

namespace QuaneRen.PrintService
{
	[Serializable]
	public class TemplateQueueManagerException : PrintServiceException
	{		
		public TemplateQueueManagerException(){}

		public TemplateQueueManagerException(string message) : base(message){}

		public TemplateQueueManagerException(string message, Exception inner) : base(message, inner){}

		/// <summary>
		/// Called during deserialization so that, with the Serializable attribute, the exception is
		/// rebuilt from the stored SerializationInfo.
		/// </summary>
		protected TemplateQueueManagerException(SerializationInfo info, StreamingContext context) : base(info, context){}
	}
}
