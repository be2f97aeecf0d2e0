/*
 * Declares the document manager's numeric log event codes as a nested enum of the shared
 * LogEventCodes partial class.
 */
using System;

namespace QuaneRen.MP2003.Globals
{
	public static partial class LogEventCodes
	{
		/// <summary>
		/// Коды событий: Менеджер документов. Диапазон 150001-154999.
		/// </summary>
		public enum DocManager
		{
			/// <summary>
			/// Values run consecutively from 150001 to 150016 and are explicit, so inserting a
			/// member elsewhere does not renumber the others.
			/// </summary>
			AddTaskForDocument = 150001,
			DocumentAddPosition = 150002,
			DocumentCanceled = 150003,
			DocumentChanged = 150004,
			DocumentChangingCanceled = 150005,
			DocumentClosed = 150006,
			DocumentCreated = 150007,
			DocumentCreatedTask = 150008,
			DocumentDeleted = 150009,
			DocumentDeletedPosition = 150010,
			DocumentDeletedTask = 150011,
			DocumentHeaderChanged = 150012,
			DocumentPrinted = 150013,
			GetDocument = 150014,
			ImportTask = 150015,
			OpenDocumentForView = 150016,
		}
	}
}
