using System;
using System.Collections.Generic;

namespace QuaneRen.Globals
{
	/// <summary>
	/// Список текущих ошибок приложения для оповещения пользователя (значок в трее,
	/// состояние сервиса для консоли). Ошибка добавляется при сбое и удаляется,
	/// когда ее причина устранена, либо весь список очищается пользователем.
	/// </summary>
	public sealed class NotifyService
	{
		/// <summary>
		/// Сколько последних ошибок хранится. Сервисы, которые только добавляют ошибки,
		/// не должны копить их бесконечно.
		/// </summary>
		private const int MaxMessages = 100;

		private static readonly List<Exception> errorList = new List<Exception>();
		private static readonly object guard = new object();

		private NotifyService()
		{
		}

		/// <summary>Добавляет ошибку в список; она становится последним сообщением.</summary>
		public static void AddMessage(Exception ex)
		{
			if (ex == null)
				return;

			lock (guard)
			{
				errorList.Add(ex);
				if (errorList.Count > MaxMessages)
					errorList.RemoveRange(0, errorList.Count - MaxMessages);
			}
		}

		/// <summary>Удаляет ранее добавленную ошибку (по ссылке на объект исключения).</summary>
		public static void DeleteMessage(Exception ex)
		{
			if (ex == null)
				return;

			lock (guard)
			{
				errorList.Remove(ex);
			}
		}

		/// <summary>Очищает список ошибок.</summary>
		public static void ClearErrorList()
		{
			lock (guard)
			{
				errorList.Clear();
			}
		}

		/// <summary>
		/// Текст последней ошибки из списка; пустая строка (не null), если ошибок нет.
		/// </summary>
		public static string LastMessage
		{
			get
			{
				lock (guard)
				{
					if (errorList.Count == 0)
						return String.Empty;

					string message = errorList[errorList.Count - 1].Message;
					return message == null ? String.Empty : message;
				}
			}
		}
	}
}
