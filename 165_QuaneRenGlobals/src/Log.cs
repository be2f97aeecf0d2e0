using System;
using System.Collections;
using System.Diagnostics;
using System.Reflection;

namespace QuaneRen.Globals
{
	/// <summary>
	/// Журнал приложения. Каждая запись передаётся всем зарегистрированным приёмникам
	/// (ILogWriter); по умолчанию зарегистрирован один FileLog.
	/// Запись в журнал никогда не бросает исключений в вызывающий код.
	/// </summary>
	public sealed class Log
	{
		#region MessageType
		/// <summary>
		/// Тип (уровень) сообщения. Значения возрастают с важностью сообщения:
		/// подробности и отладка меньше сообщений, сообщения меньше предупреждений,
		/// предупреждения меньше ошибок. Несколько имён одного уровня - синонимы.
		/// </summary>
		public enum MessageType
		{
			/// <summary>Подробности работы</summary>
			Detail = 0,

			/// <summary>Трассировка</summary>
			Trace = 1,
			TRACE = Trace,

			/// <summary>Отладочное сообщение (для разработчика)</summary>
			Debug = 2,
			Dbg = Debug,
			DeveloperInformation = Debug,

			/// <summary>Информационное сообщение</summary>
			Information = 3,
			Inf = Information,
			INFORM = Information,
			msgInformation = Information,

			/// <summary>Обычное сообщение</summary>
			Message = 4,
			Normal = Message,

			/// <summary>Уведомление</summary>
			Notification = 5,
			/// <summary>Успешное выполнение операции</summary>
			Success = 6,
			/// <summary>Запуск</summary>
			Start = 7,
			/// <summary>Завершение</summary>
			FINISHING = 8,
			/// <summary>Сообщение службы</summary>
			Service = 9,
			ServiceMessage = Service,
			/// <summary>Системное сообщение</summary>
			System = 10,
			/// <summary>Сообщение для пользователя</summary>
			User = 11,
			/// <summary>Действие пользовательского интерфейса</summary>
			UserInterface = 12,
			/// <summary>Прочее сообщение прикладной части</summary>
			Custom = 13,
			/// <summary>Отметка о ходе длительной операции</summary>
			Mark = 14,
			/// <summary>Подтверждение (например, о запуске сервера)</summary>
			Confirmation = 15,
			/// <summary>Событие изменения данных (очистка справочников и т.п.)</summary>
			EventML = 16,
			/// <summary>Сообщение, предназначенное для файла журнала</summary>
			LogInFile = 17,
			/// <summary>Обмен с внешней учётной системой</summary>
			AccountingExt = 18,
			/// <summary>Статистика синхронизации (для журнала в базе данных)</summary>
			MPSyncStat = 19,
			/// <summary>Событие для журнала событий системы</summary>
			TraceEvent = 20,

			/// <summary>Информация только для файла журнала: в журнал базы данных (MPDatabaseLog) не пишется</summary>
			Info = 21,

			/// <summary>Предупреждение</summary>
			Warning = 30,
			WARNING = Warning,
			Warn = Warning,
			WARN = Warning,

			/// <summary>Ошибка</summary>
			Error = 40,
			ERROR = Error,
			ERR = Error,
			MT_ERROR = Error,
			MPError = Error,
			Exception = Error,
			EXCEPTION = Error,

			/// <summary>Ошибка, обработанная без показа пользователю</summary>
			HandledAndNotShowed = 41,

			/// <summary>Системная ошибка</summary>
			SystemError = 45,

			/// <summary>Критическая (фатальная) ошибка</summary>
			FatalError = 50,
			Fatal = FatalError,
			CriticalError = FatalError,
			Critical = FatalError,

			/// <summary>Граница уровней журнала базы данных: уровни от неё и выше (кроме 100,
			/// сообщений отладчика) MPDatabaseLog не пишет</summary>
			Err = 60
		}
		#endregion

		/// <summary>
		/// Основное имя типа сообщения (у синонимов одно значение, и Enum.ToString
		/// вернул бы любое из имён).
		/// </summary>
		internal static string TypeName(MessageType type)
		{
			switch (type)
			{
				case MessageType.Detail: return "Detail";
				case MessageType.Trace: return "Trace";
				case MessageType.Debug: return "Debug";
				case MessageType.Information: return "Information";
				case MessageType.Message: return "Message";
				case MessageType.Notification: return "Notification";
				case MessageType.Success: return "Success";
				case MessageType.Start: return "Start";
				case MessageType.FINISHING: return "Finishing";
				case MessageType.Service: return "Service";
				case MessageType.System: return "System";
				case MessageType.User: return "User";
				case MessageType.UserInterface: return "UserInterface";
				case MessageType.Custom: return "Custom";
				case MessageType.Mark: return "Mark";
				case MessageType.Confirmation: return "Confirmation";
				case MessageType.EventML: return "EventML";
				case MessageType.LogInFile: return "LogInFile";
				case MessageType.AccountingExt: return "AccountingExt";
				case MessageType.MPSyncStat: return "MPSyncStat";
				case MessageType.TraceEvent: return "TraceEvent";
				case MessageType.Info: return "Info";
				case MessageType.Warning: return "Warning";
				case MessageType.Error: return "Error";
				case MessageType.HandledAndNotShowed: return "HandledAndNotShowed";
				case MessageType.SystemError: return "SystemError";
				case MessageType.FatalError: return "FatalError";
				default: return ((int)type).ToString(System.Globalization.CultureInfo.InvariantCulture);
			}
		}

		#region Writers
		private static readonly ArrayList writers = new ArrayList();

		static Log()
		{
			writers.Add(new FileLog());
		}

		private Log()
		{
		}

		/// <summary>
		/// Зарегистрировать приёмник записей. Повторная регистрация того же
		/// экземпляра ничего не меняет.
		/// </summary>
		public static void AddWriterToList(ILogWriter writer)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			lock (writers.SyncRoot)
			{
				if (!writers.Contains(writer))
				{
					writers.Add(writer);
				}
			}
		}

		/// <summary>
		/// Убрать все приёмники (в том числе FileLog по умолчанию). Приёмники не закрываются:
		/// это дело того, кто их создал.
		/// </summary>
		public static void ClearWritersList()
		{
			lock (writers.SyncRoot)
			{
				writers.Clear();
			}
		}

		/// <summary>
		/// Начать новую порцию журнала у всех приёмников.
		/// </summary>
		public static void SplitLog()
		{
			foreach (ILogWriter writer in GetWriters())
			{
				try
				{
					writer.SplitLog();
				}
				catch (System.Exception)
				{
					// журнал не должен мешать работе
				}
			}
		}

		private static ILogWriter[] GetWriters()
		{
			lock (writers.SyncRoot)
			{
				return (ILogWriter[])writers.ToArray(typeof(ILogWriter));
			}
		}
		#endregion

		#region Write
		/// <summary>Записать исключение как ошибку.</summary>
		public static void Write(System.Exception ex)
		{
			WriteEntry(MessageType.Error, ExceptionText(ex), null, null);
		}

		/// <summary>Записать исключение как ошибку.</summary>
		/// <param name="extInfo">Отправитель или данные для приёмников (DBLogData)</param>
		public static void Write(System.Exception ex, object extInfo)
		{
			WriteEntry(MessageType.Error, ExceptionText(ex), extInfo, null);
		}

		/// <summary>Записать исключение с указанным типом сообщения.</summary>
		public static void Write(System.Exception ex, MessageType type)
		{
			WriteEntry(type, ExceptionText(ex), null, null);
		}

		/// <summary>Записать исключение с указанным типом сообщения.</summary>
		public static void Write(System.Exception ex, MessageType type, object extInfo)
		{
			WriteEntry(type, ExceptionText(ex), extInfo, null);
		}

		/// <summary>Записать сообщение.</summary>
		public static void Write(string message, MessageType type)
		{
			WriteEntry(type, message, null, null);
		}

		/// <summary>Записать сообщение.</summary>
		public static void Write(MessageType type, string message)
		{
			WriteEntry(type, message, null, null);
		}

		/// <summary>Записать сообщение.</summary>
		/// <param name="extInfo">Отправитель или данные для приёмников (DBLogData)</param>
		public static void Write(string message, MessageType type, object extInfo)
		{
			WriteEntry(type, message, extInfo, null);
		}

		/// <summary>Записать запись без текста: все данные в extInfo (например, DBLogData).</summary>
		public static void Write(MessageType type, object extInfo)
		{
			WriteEntry(type, String.Empty, extInfo, null);
		}

		/// <summary>
		/// Записать сообщение только в приёмники указанных типов.
		/// </summary>
		/// <param name="writerTypes">Типы приёмников; null - во все приёмники</param>
		public static void Write(string message, MessageType type, object extInfo, Type[] writerTypes)
		{
			WriteEntry(type, message, extInfo, writerTypes);
		}

		/// <summary>
		/// Текст исключения для журнала: тип, сообщение, вложенные исключения и стек.
		/// </summary>
		private static string ExceptionText(System.Exception ex)
		{
			if (ex == null)
			{
				return String.Empty;
			}
			return ex.ToString();
		}

		private static void WriteEntry(MessageType type, string message, object extInfo, Type[] writerTypes)
		{
			ILogWriter[] list = GetWriters();
			if (list.Length == 0)
			{
				return;
			}

			string methodName = String.Empty;
			string fileName = null;
			int lineNumber = 0;
			Assembly asm = null;
			try
			{
				FindCaller(out methodName, out fileName, out lineNumber, out asm);
			}
			catch (System.Exception)
			{
			}

			if (message == null)
			{
				message = String.Empty;
			}

			foreach (ILogWriter writer in list)
			{
				if (!IsTarget(writer, writerTypes))
				{
					continue;
				}
				try
				{
					writer.Write(type, methodName, fileName, lineNumber, message, asm, extInfo);
				}
				catch (System.Exception)
				{
					// ошибка одного приёмника не мешает остальным
				}
			}
		}

		private static bool IsTarget(ILogWriter writer, Type[] writerTypes)
		{
			if (writerTypes == null)
			{
				return true;
			}
			foreach (Type t in writerTypes)
			{
				if (t != null && t.IsInstanceOfType(writer))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Первый кадр стека вне Log - метод, вызвавший Log.Write.
		/// </summary>
		private static void FindCaller(out string methodName, out string fileName, out int lineNumber, out Assembly asm)
		{
			methodName = String.Empty;
			fileName = null;
			lineNumber = 0;
			asm = null;

			StackTrace trace = new StackTrace(1, true);
			for (int i = 0; i < trace.FrameCount; i++)
			{
				StackFrame frame = trace.GetFrame(i);
				MethodBase method = frame.GetMethod();
				if (method == null)
				{
					continue;
				}
				Type declaring = method.DeclaringType;
				if (declaring == typeof(Log))
				{
					continue;
				}
				methodName = declaring != null ? declaring.FullName + "." + method.Name : method.Name;
				fileName = frame.GetFileName();
				lineNumber = frame.GetFileLineNumber();
				asm = declaring != null ? declaring.Assembly : null;
				return;
			}
		}
		#endregion
	}
}
