/*
 * Wraps a task for display, turning its status into a localized description and reading code,
 * author, assignee and parent document from the task and its task document.
 */
using System;

using QuaneRen.MP2003.Documents;
using QuaneRen.MP2003.Documents.Domain;

namespace QuaneRen.MP2003.DocManager.Wrappers
{
	internal class TaskWrapper
	{
		private Task task;

		public TaskWrapper(Task task)
		{
			this.task=task;
		}

		public Task Task{get{return this.task;}}

		public string StatusDescription
		{
			get
			{
				switch (this.task.Status)
				{
					case TaskStatus.New:
					{
						// A new task whose document is held by a blocking user is shown as in
						// process rather than new.
						if(task.TaskDocument.BlockingUser!=null)
							return CultureStrings.TaskStatusInProcess;
						return CultureStrings.TaskStatusNew;
					}
					case TaskStatus.Finished:
					{
						return CultureStrings.TaskStatusFinished;
					}
					case TaskStatus.Imported:
					{
						return CultureStrings.TaskStatusImported;
					}
				}
				// Reached for any status not matched above.
				return CultureStrings.TaskStatusUnknown;
			}
		}

		/// <summary>
		/// Joins the parent document's name and number with one space, so a parent named "Invoice"
		/// with number "15" gives "Invoice 15".
		/// </summary>
		public string ParentDocumentName{get{return String.Format("{0} {1}", task.TaskDocument.ParentDocument.DocName, task.TaskDocument.ParentDocument.DocNumber);}}

		
		public string TaskCode{get{return task.TaskCode;}}

		public int AuthorID{get{return task.TaskDocument.OwnerUserID.Value;}}
		public string AuthorFullName{get{return task.TaskDocument.OwnerUserFullName;}}

		public int TaskUserID{get{return task.TaskUserID;}}
		public string TaskUserFullName{get{return task.TaskUserFullName;}}

		/// <summary>
		/// Reads and writes the flag on the task document itself, not on the wrapper.
		/// </summary>
		public bool CanModifyDocGoodsList{get{return this.task.TaskDocument.CanModifyDocGoodsList;}set{this.task.TaskDocument.CanModifyDocGoodsList=value;}}
	}
}
