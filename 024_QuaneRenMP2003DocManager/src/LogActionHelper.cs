/*
 * Writes user-interface log entries for document events, each tagged with a service area ID given
 * by the caller. Every public method formats a localized message from the document ID, plus a
 * position or task ID where it has one. It then passes the message and its event code to
 * LogAction. LogAction briefly replaces the shared SAreaID log parameter with the caller's value,
 * writes the entry, and puts the old value back.
 */
using QuaneRen.MP2003.Globals;
using QuaneRen.Globals;

namespace QuaneRen.MP2003.DocManager
{
	internal static class LogActionHelper
	{
		#region Вспомогательные функции
		/// <summary>
		/// The area is passed through the shared static log parameter rather than as an argument to
		/// Log.Write, so the swap must surround the write.
		/// </summary>
		public static void LogAction(LogEventCodes.DocManager eventCode, int sareaID, string msg)
		{
			// Saves the current area so it can be restored afterwards, because the shared
			// parameter applies to every entry written later.
			int oldSAreaID = QuaneRen.MP2003.Globals.MPLogInfoHolder.LogParam.SAreaID;
			QuaneRen.MP2003.Globals.MPLogInfoHolder.LogParam.SAreaID = sareaID;
			try
			{
				Log.Write(msg, Log.MessageType.UserInterface, MPLogInfoHolder.GetLogInfo(eventCode));
			}
			finally
			{
				// The restore sits in finally, so it also runs if Log.Write throws. For example,
				// if the area was 5 and the call passes 12, the entry is written under 12 and the
				// parameter returns to 5 afterwards.
				QuaneRen.MP2003.Globals.MPLogInfoHolder.LogParam.SAreaID = oldSAreaID;
			}
		}
		#endregion        
    
		#region Функции логирования событий
		//Функции выполняются при события в процессе работы с документом
		public static void LogDocumentOpenedForView(int docID, int sareaID)
		{
			// The document ID is the only format argument, placeholder 0.
			string msg = string.Format(CultureStrings.DocumentOpenedForView, docID);
			LogAction(LogEventCodes.DocManager.OpenDocumentForView, sareaID, msg);
		}

		public static void LogDocumentDeleted(int docID, int sareaID)
		{
			string msg = string.Format(CultureStrings.DocumentDeleted, docID);
			LogAction(LogEventCodes.DocManager.DocumentDeleted, sareaID, msg);
		}

		public static void LogDocumentPrinted(int docID, int sareaID)
		{
			string msg = string.Format(CultureStrings.DocumentPrinted, docID);
			LogAction(LogEventCodes.DocManager.DocumentPrinted, sareaID, msg);
		}

		public static void LogDocumentCreated(int docID, int sareaID)
		{
			string msg = string.Format(CultureStrings.DocumentCreated, docID);
			LogAction(LogEventCodes.DocManager.DocumentCreated, sareaID, msg);
		}

		public static void LogDocumentChanged(int docID, int sareaID)
		{
			string msg = string.Format(CultureStrings.DocumentChanged, docID);
			LogAction(LogEventCodes.DocManager.DocumentChanged, sareaID, msg);			
		}

		public static void LogDocumentClosed(int docID, int sareaID)
		{
			string msg = string.Format(CultureStrings.DocumentClosed, docID);
			LogAction(LogEventCodes.DocManager.DocumentClosed, sareaID, msg);
		}

		public static void LogDocumentHeaderChanged(int docID, int sareaID)
		{
			string msg = string.Format(CultureStrings.DocumentHeaderChanged, docID);
			LogAction(LogEventCodes.DocManager.DocumentHeaderChanged, sareaID, msg);
		}

		public static void LogDocumentPositionAdded(int docID, int packID, int sareaID)
		{
			// The document ID is format argument 0 and the pack ID is argument 1, so their order
			// must match the placeholders in the localized string.
			string msg = string.Format(CultureStrings.DocumentPositionAdded, docID, packID);
			LogAction(LogEventCodes.DocManager.DocumentAddPosition, sareaID, msg);
		}

		public static void LogDocumentPositionDeleted(int docID, int packID, int sareaID)
		{
			string msg = string.Format(CultureStrings.DocumentPositionDeleted, docID, packID);
			LogAction(LogEventCodes.DocManager.DocumentDeletedPosition, sareaID, msg);			
		}

		public static void LogDocumentChangingCanceled(int docID, int sareaID)
		{
			string msg = string.Format(CultureStrings.DocumentChangingCanceled, docID);
			LogAction(LogEventCodes.DocManager.DocumentChangingCanceled, sareaID, msg);
		}

		public static void LogDocumentTaskImported(int docID, int sareaID)
		{
            string msg = string.Format(CultureStrings.DocumentTaskImported, docID);
			LogAction(LogEventCodes.DocManager.ImportTask, sareaID, msg);
		}

		public static void LogDocumentCanceled(int docID, int sareaID)
		{
            string msg = string.Format(CultureStrings.DocumentCanceled, docID);
			LogAction(LogEventCodes.DocManager.DocumentCanceled, sareaID, msg);
		}

        public static void LogDocumentTaskCreated(int docID, int taskDocID, int sareaID)
		{
            // The task document ID is format argument 1, after the owning document's ID.
            string msg = string.Format(CultureStrings.DocumentTaskCreated, docID, taskDocID);
			LogAction(LogEventCodes.DocManager.DocumentCreatedTask, sareaID, msg);
		}

        public static void LogDocumentTaskDeleted(int docID, int taskDocID, int sareaID)
		{
			string msg = string.Format(CultureStrings.DocumentTaskDeleted, docID, taskDocID);
			LogAction(LogEventCodes.DocManager.DocumentDeletedTask, sareaID, msg);
		}
		#endregion
	}
}
