using System;
using System.Net.Mail;
using System.Reflection;
using System.Threading;

namespace QuaneRen.Globals
{
	/// <summary>
	/// Приёмник журнала, отправляющий ошибки (уровни от Error) письмом. Сервер, отправитель и
	/// получатели берутся из файла настроек программы (FileSettings): SMTPServer (адрес или
	/// адрес:порт), EMailFrom, EMailTo (адреса через запятую или точку с запятой). Пока какой-то
	/// из них не задан, письма не отправляются. Письмо уходит в фоне: запись журнала не ждёт сервер,
	/// а ошибка отправки в журнал не пишется (она сама вызвала бы письмо).
	/// </summary>
	public class MailErrorMessenger : ILogWriter
	{
		public const string SmtpServerKey = "SMTPServer";
		public const string EMailFromKey = "EMailFrom";
		public const string EMailToKey = "EMailTo";

		public void Write(Log.MessageType inputLogLevel,
			string methodName,
			string fileName,
			int lineNumber,
			string message,
			Assembly asmCalledFrom,
			object extInfo)
		{
			if (inputLogLevel < Log.MessageType.Error || inputLogLevel >= Log.MessageType.Err)
				return;

			string server = FileSettings.GetString(SmtpServerKey, "").Trim();
			string from = FileSettings.GetString(EMailFromKey, "").Trim();
			string to = FileSettings.GetString(EMailToKey, "").Trim();
			if (server.Length == 0 || from.Length == 0 || to.Length == 0)
				return;

			string program = asmCalledFrom != null ? asmCalledFrom.GetName().Name : AppDomain.CurrentDomain.FriendlyName;
			string subject = string.Format("{0}: {1}", program, inputLogLevel);
			string body = FileLog.FormatLine(DateTime.Now, inputLogLevel, methodName, fileName, lineNumber, message);
			ThreadPool.QueueUserWorkItem(delegate { Send(server, from, to, subject, body); });
		}

		/// <summary>
		/// Отправить письмо; ошибка отправки возвращается false.
		/// </summary>
		public static bool Send(string server, string from, string to, string subject, string body)
		{
			try
			{
				int port = 25;
				int colon = server.LastIndexOf(':');
				if (colon > 0)
				{
					port = int.Parse(server.Substring(colon + 1));
					server = server.Substring(0, colon);
				}
				using (MailMessage mail = new MailMessage())
				{
					mail.From = new MailAddress(from);
					foreach (string address in to.Split(',', ';'))
					{
						if (address.Trim().Length > 0)
							mail.To.Add(address.Trim());
					}
					mail.Subject = subject;
					mail.Body = body;
					SmtpClient client = new SmtpClient(server, port);
					client.Timeout = 30000;
					client.Send(mail);
				}
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public void Close()
		{
		}

		public void SplitLog()
		{
		}
	}
}
