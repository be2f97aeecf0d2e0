using System;
using System.Collections.Generic;
using QuaneRen.MP2003.Documents.Gateways;
using QuaneRen.MP2003.Documents.Services;

namespace QuaneRen.MP2003.Documents.Domain
{
	/// <summary>
	/// Документ, по которому даются задания терминалам сбора данных.
	/// </summary>
	public interface ITaskProvider
	{
		int DocID { get; }

		Document Document { get; }
	}

	/// <summary>
	/// Документ задания (вид …2Do): товары, которые пользователь терминала должен обработать по
	/// документу-основанию.
	/// </summary>
	[Serializable]
	public class TaskDocument : GoodDocument
	{
		internal TaskDocument(Session session, DocumentType docType) : base(session, docType)
		{
		}

		/// <summary>
		/// Новое задание по документу: вид задания - вид документа с «2Do», точка и склад документа.
		/// </summary>
		public static TaskDocument Create(Session session, ITaskProvider taskProvider)
		{
			DocumentType taskType = GetTaskDocumentType(taskProvider.Document.DocType);
			TaskDocument document = new TaskDocument(session, taskType);
			document.InitNew();
			document.ParentDocument = taskProvider.Document;
			document.SArea = taskProvider.Document.SArea;
			document.Warehouse = taskProvider.Document.Warehouse;
			return document;
		}

		/// <summary>Задание этого документа.</summary>
		public Task Task
		{
			get { return Task.Load(DocID, false, Session); }
		}

		/// <summary>Вид задания для вида документа.</summary>
		public static DocumentType GetTaskDocumentType(DocumentType docType)
		{
			foreach (DocumentType taskType in Enum.GetValues(typeof(DocumentType)))
				if (taskType != docType && GetBaseDocumentType(taskType) == docType)
					return taskType;
			throw new DocumentException(string.Format(CultureStrings.UnknownDocumentType, docType));
		}
	}

	/// <summary>
	/// Задание: документ задания, пользователь терминала, которому оно дано, и его состояние (TASK).
	/// </summary>
	[Serializable]
	public class Task
	{
		[NonSerialized]
		private Session session;
		private readonly TaskDocument taskDocument;
		private int taskUserID;
		private TaskStatus status;

		private Task(Session session, TaskDocument taskDocument, int taskUserID, TaskStatus status)
		{
			this.session = session;
			this.taskDocument = taskDocument;
			this.taskUserID = taskUserID;
			this.status = status;
		}

		public TaskDocument TaskDocument
		{
			get { return taskDocument; }
		}

		/// <summary>Номер (DOCID) документа задания.</summary>
		public int TaskDocumentID
		{
			get { return taskDocument.DocID; }
		}

		public TaskStatus Status
		{
			get { return status; }
		}

		public int TaskUserID
		{
			get { return taskUserID; }
		}

		public string TaskUserFullName
		{
			get
			{
				User user = User.Find(taskUserID, session);
				return user == null ? "" : user.FullName;
			}
		}

		/// <summary>Код задания, который вводят на терминале: номер документа задания.</summary>
		public string TaskCode
		{
			get { return taskDocument.DocNumber; }
		}

		/// <summary>
		/// Новое задание пользователю по документу (сохраняются документ задания и запись TASK).
		/// </summary>
		public static Task Create(ITaskProvider taskProvider, User taskUser, Session session)
		{
			TaskDocument document = TaskDocument.Create(session, taskProvider);
			Task task = new Task(session, document, taskUser.UserID, TaskStatus.New);
			task.Save();
			return task;
		}

		/// <summary>
		/// Новое задание пользователю по документу; с fillItems в задание входят товары документа
		/// (их количество по документу - ожидаемое, посчитанное - пока нулевое, цены - документа).
		/// </summary>
		public static Task Create(ITaskProvider taskProvider, bool fillItems, User taskUser, Session session)
		{
			TaskDocument document = TaskDocument.Create(session, taskProvider);
			if (fillItems)
			{
				GoodDocument source = Document.Load(taskProvider.DocID, true, session) as GoodDocument;
				if (source != null)
				{
					foreach (GoodItem item in source.DocumentItems)
					{
						if (item.IsUnknown || item.Pack == null)
							continue;
						GoodItem taskItem = document.CreateDocumentItem(item.Pack);
						taskItem.PackExpectedQuantity = item.PackQuantity;
						taskItem.PriceVAT = item.PriceVAT;
					}
				}
			}
			Task task = new Task(session, document, taskUser.UserID, TaskStatus.New);
			task.Save();
			return task;
		}

		/// <summary>Сохраняет документ задания и его запись TASK.</summary>
		public void Save()
		{
			taskDocument.Save();
			DocumentDataSet dataSet = new DocumentDataSet();
			DocumentDataSet.TASKRow row = dataSet.TASK.NewTASKRow();
			row.DOCID = taskDocument.DocID;
			row.TASKUSERID = taskUserID;
			row.TASKSTATUS = (int)status;
			dataSet.TASK.AddTASKRow(row);
			new TaskGateway(session.DataProvider).SaveTask(dataSet);
		}

		/// <summary>Меняет состояние задания.</summary>
		public void SetStatus(TaskStatus newStatus)
		{
			new TaskGateway(session.DataProvider).SetTaskStatus(taskDocument.DocID, (int)newStatus);
			status = newStatus;
		}

		/// <summary>Отмечает задание выполненным.</summary>
		public void FinishTask()
		{
			SetStatus(TaskStatus.Finished);
		}

		/// <summary>Задания по документу.</summary>
		public static Task[] LoadTasks(ITaskProvider taskProvider, Session session)
		{
			DocumentDataSet.TASKDataTable table = new DocumentDataSet.TASKDataTable();
			new TaskGateway(session.DataProvider).LoadTasks(taskProvider.DocID, table);
			return FromTable(table, true, session);
		}

		/// <summary>Задание по номеру документа задания; нет такого - NotFoundException.</summary>
		public static Task Load(int taskDocID, bool loadItems, Session session)
		{
			DocumentDataSet.TASKDataTable table = new DocumentDataSet.TASKDataTable();
			new TaskGateway(session.DataProvider).LoadTaskByTaskDocID(taskDocID, table);
			Task[] tasks = FromTable(table, loadItems, session);
			if (tasks.Length == 0)
				throw new NotFoundException(string.Format(CultureStrings.DocNotFound, taskDocID));
			return tasks[0];
		}

		/// <summary>Все задания пользователя.</summary>
		public static Task[] LoadUserTasks(int userID, Session session)
		{
			DocumentDataSet.TASKDataTable table = new DocumentDataSet.TASKDataTable();
			new TaskGateway(session.DataProvider).GetAllTasksByUserIDQuery(userID, table);
			return FromTable(table, true, session);
		}

		private static Task[] FromTable(DocumentDataSet.TASKDataTable table, bool loadItems, Session session)
		{
			List<Task> result = new List<Task>();
			foreach (DocumentDataSet.TASKRow row in table)
			{
				TaskDocument document = Document.Load(row.DOCID, loadItems, session) as TaskDocument;
				if (document == null)
					continue;
				result.Add(new Task(session, document, row.IsTASKUSERIDNull() ? 0 : row.TASKUSERID, (TaskStatus)row.TASKSTATUS));
			}
			return result.ToArray();
		}
	}
}
