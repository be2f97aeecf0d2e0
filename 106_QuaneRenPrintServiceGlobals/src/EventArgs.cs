/*
 * Defines event argument types keyed by a Guid id: the error and info kinds add a message, and the
 * info kind also adds a MessageType, all in readonly fields set only by constructors.
 */
using System;

namespace QuaneRen.PrintService.Globals
{
	public class ErrorEventArgs: EventArgs
	{
		public readonly Guid id;
		public readonly string message;

		public ErrorEventArgs(Guid id, string message)
		{
			this.id = id;
			this.message = message;
		}
	}


	public class DocumentProcessedEventArgs: EventArgs
	{
		public readonly Guid id;
		
		public DocumentProcessedEventArgs(Guid id)
		{
			this.id = id;
		}
	}
	
	public class InfoEventArgs: EventArgs
	{
		public readonly Guid id;
		public readonly string message;
		public readonly MessageType messageType;
		
		/// <summary>
		/// Takes messageType before message, unlike ErrorEventArgs, so callers must pass the
		/// arguments in this order.
		/// </summary>
		public InfoEventArgs(Guid id, MessageType messageType, string message)
		{
			this.id = id;
			this.message = message;
			this.messageType = messageType;
		}
	}
}
