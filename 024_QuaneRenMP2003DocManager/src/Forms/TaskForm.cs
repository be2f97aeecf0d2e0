/*
 * Shows the tasks of one document as text lines, titled with the document's name and number; each
 * line reads code - executor's full name (status).
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.MP2003.Documents;
using QuaneRen.MP2003.Documents.Domain;

namespace QuaneRen.MP2003.DocManager.Forms
{
	/// <summary>
	/// Задания по документу: список с исполнителем и состоянием.
	/// </summary>
	internal class TaskForm : PickerForm
	{
		public DialogResult Execute(ITaskProvider taskProvider, bool readOnly)
		{
			Task[] tasks = Task.LoadTasks(taskProvider, Program.UserSession);
			object[] items = new object[tasks.Length];
			for (int i = 0; i < tasks.Length; i++)
				items[i] = string.Format("{0} - {1} ({2})", tasks[i].TaskCode, tasks[i].TaskUserFullName, tasks[i].Status);
			return ShowItems(taskProvider.Document.DocName + " " + taskProvider.Document.DocNumber, items, null, false, false);
		}
	}
}
