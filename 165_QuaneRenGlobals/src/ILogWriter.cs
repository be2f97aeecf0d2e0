using System;
using System.Reflection;

namespace QuaneRen.Globals
{
	/// <summary>
	/// Приёмник записей журнала. Log передаёт каждую запись всем зарегистрированным
	/// (Log.AddWriterToList) приёмникам.
	/// </summary>
	public interface ILogWriter
	{
		/// <summary>
		/// Записать одну запись журнала.
		/// </summary>
		/// <param name="inputLogLevel">Тип (уровень) сообщения</param>
		/// <param name="methodName">Метод, из которого вызван Log.Write (Тип.Метод)</param>
		/// <param name="fileName">Файл исходного текста вызвавшего метода, если известен</param>
		/// <param name="lineNumber">Строка в файле исходного текста, 0 если неизвестна</param>
		/// <param name="message">Текст сообщения</param>
		/// <param name="asmCalledFrom">Сборка вызвавшего метода</param>
		/// <param name="extInfo">Дополнительные данные вызывающего (отправитель, DBLogData и т.п.)</param>
		void Write(Log.MessageType inputLogLevel,
			string methodName,
			string fileName,
			int lineNumber,
			string message,
			Assembly asmCalledFrom,
			object extInfo);

		/// <summary>
		/// Освободить ресурсы приёмника.
		/// </summary>
		void Close();

		/// <summary>
		/// Начать новый файл (порцию) журнала.
		/// </summary>
		void SplitLog();
	}
}
