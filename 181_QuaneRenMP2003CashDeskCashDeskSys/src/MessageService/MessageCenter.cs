using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using QuaneRen.Globals;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.Globals.CashDesk.MessageService;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys.MessageService
{
	/// <summary>
	/// Событие кассы, пришедшее подсистеме вывода сообщений.
	/// </summary>
	public class EventRecivedEventArgs : EventArgs
	{
		public EventRecivedEventArgs(CashDeskEvents eventCode, Hashtable parameters)
		{
			EventCode = eventCode;
			Parameters = parameters ?? new Hashtable();
		}

		public CashDeskEvents EventCode { get; private set; }

		public Hashtable Parameters { get; private set; }
	}

	public delegate void EventRecivedEventHandler(object sender, EventRecivedEventArgs e);

	/// <summary>
	/// Сообщения, которые подсистема вывода получила от клиентов по одному событию.
	/// </summary>
	public class MessagesSentEventArgs : EventArgs
	{
		public MessagesSentEventArgs(CashDeskEvents eventCode, MessageInfo[] messages)
		{
			EventCode = eventCode;
			Messages = messages;
		}

		public CashDeskEvents EventCode { get; private set; }

		public MessageInfo[] Messages { get; private set; }
	}

	/// <summary>
	/// Подсистема вывода сообщений (нижняя строка, окно оплаты, печать чека ...): получает события кассы
	/// для клиентов и собирает их сообщения.
	/// </summary>
	public interface ICashDeskMessage
	{
		/// <summary>Имя подсистемы (ключ InputSubsystemsInfo клиентов).</summary>
		string Name { get; }

		/// <summary>Событие кассы для клиентов.</summary>
		event EventRecivedEventHandler EventRecived;

		/// <summary>Сообщение клиента для вывода.</summary>
		void SendMessage(MessageInfo message);
	}

	/// <summary>
	/// Подсистема вывода: событие уходит подписанным клиентам, их сообщения - тем, кто выводит (MessagesSent).
	/// </summary>
	public class CashDeskMessageSubsystem : ICashDeskMessage
	{
		private readonly string name;
		private readonly object sync = new object();
		private List<MessageInfo> collected;

		public CashDeskMessageSubsystem(string name)
		{
			this.name = name;
		}

		public string Name
		{
			get { return name; }
		}

		public event EventRecivedEventHandler EventRecived;

		/// <summary>Сообщения клиентов по событию (выводит интерфейс кассы).</summary>
		public event EventHandler<MessagesSentEventArgs> MessagesSent;

		public void SendMessage(MessageInfo message)
		{
			lock (sync)
			{
				if (collected != null)
				{
					collected.Add(message);
					return;
				}
			}
			Raise(default(CashDeskEvents), new MessageInfo[] { message });
		}

		/// <summary>
		/// Событие кассы клиентам подсистемы; их сообщения - результат (и событие MessagesSent).
		/// </summary>
		public MessageInfo[] SendEvent(CashDeskEvents eventCode, Hashtable parameters)
		{
			lock (sync)
			{
				List<MessageInfo> previous = collected;
				collected = new List<MessageInfo>();
				try
				{
					EventRecivedEventHandler handler = EventRecived;
					if (handler != null)
					{
						foreach (EventRecivedEventHandler client in handler.GetInvocationList())
						{
							try
							{
								client(this, new EventRecivedEventArgs(eventCode, parameters));
							}
							catch (Exception ex)
							{
								Log.Write(ex, client.Target);
							}
						}
					}
					MessageInfo[] result = collected.ToArray();
					if (result.Length > 0)
					{
						Raise(eventCode, result);
					}
					return result;
				}
				finally
				{
					collected = previous;
				}
			}
		}

		private void Raise(CashDeskEvents eventCode, MessageInfo[] messages)
		{
			EventHandler<MessagesSentEventArgs> handler = MessagesSent;
			if (handler != null)
			{
				handler(this, new MessagesSentEventArgs(eventCode, messages));
			}
		}

		public override string ToString()
		{
			return name;
		}
	}

	/// <summary>
	/// Сервис сообщений кассы: его подсистемы вывода и клиенты (ICashDeskMessageClient из *.dll папки
	/// программы или добавленные), которые по событиям кассы дают сообщения.
	/// </summary>
	public static class MessageCenter
	{
		public const string BottomLineName = "BottomLine";
		public const string PaymentWindowName = "PaymentWindow";
		public const string ReceiptPrintName = "ReceiptPrint";
		public const string ReceiptSecondaryPrintName = "ReceiptSecondaryPrint";

		private static readonly CashDeskMessageSubsystem bottomLine = new CashDeskMessageSubsystem(BottomLineName);
		private static readonly CashDeskMessageSubsystem paymentWindow = new CashDeskMessageSubsystem(PaymentWindowName);
		private static readonly CashDeskMessageSubsystem receiptPrint = new CashDeskMessageSubsystem(ReceiptPrintName);
		private static readonly CashDeskMessageSubsystem receiptSecondaryPrint = new CashDeskMessageSubsystem(ReceiptSecondaryPrintName);
		private static readonly List<ICashDeskMessageClient> clients = new List<ICashDeskMessageClient>();
		private static readonly object sync = new object();

		public static CashDeskMessageSubsystem BottomLine { get { return bottomLine; } }
		public static CashDeskMessageSubsystem PaymentWindow { get { return paymentWindow; } }
		public static CashDeskMessageSubsystem ReceiptPrint { get { return receiptPrint; } }
		public static CashDeskMessageSubsystem ReceiptSecondaryPrint { get { return receiptSecondaryPrint; } }

		public static CashDeskMessageSubsystem[] Subsystems
		{
			get { return new CashDeskMessageSubsystem[] { bottomLine, paymentWindow, receiptPrint, receiptSecondaryPrint }; }
		}

		public static ICashDeskMessageClient[] Clients
		{
			get
			{
				lock (sync)
				{
					return clients.ToArray();
				}
			}
		}

		/// <summary>
		/// Клиенты из *.dll папки программы с параметрами loader (прежние клиенты отключаются).
		/// </summary>
		public static void Start(ICashDeskMessageClientParamLoader loader)
		{
			Stop();
			foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
			{
				Type[] types;
				try
				{
					types = EventCenter.LoadAssembly(file).GetExportedTypes();
				}
				catch (Exception)
				{
					continue;
				}
				foreach (Type type in types)
				{
					if (type.IsClass && !type.IsAbstract && typeof(ICashDeskMessageClient).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
					{
						try
						{
							AddClient((ICashDeskMessageClient)Activator.CreateInstance(type), loader);
						}
						catch (Exception ex)
						{
							Log.Write(ex, null);
						}
					}
				}
			}
		}

		/// <summary>
		/// Подключает клиента: он берёт свои параметры из loader и подписывается на подсистемы.
		/// </summary>
		public static void AddClient(ICashDeskMessageClient client, ICashDeskMessageClientParamLoader loader)
		{
			client.ParametersLoader = loader;
			IMessageCenterClient own = client as IMessageCenterClient;
			if (own != null)
			{
				own.Connect();
			}
			lock (sync)
			{
				clients.Add(client);
			}
		}

		/// <summary>
		/// Отключает всех клиентов.
		/// </summary>
		public static void Stop()
		{
			lock (sync)
			{
				foreach (ICashDeskMessageClient client in clients)
				{
					IMessageCenterClient own = client as IMessageCenterClient;
					if (own != null)
					{
						own.Disconnect();
					}
				}
				clients.Clear();
			}
		}

		/// <summary>
		/// Событие кассы всем подсистемам: сообщения клиентов по подсистемам (пустые не входят).
		/// </summary>
		public static Dictionary<ICashDeskMessage, MessageInfo[]> SendEvent(CashDeskEvents eventCode, Hashtable parameters)
		{
			Dictionary<ICashDeskMessage, MessageInfo[]> result = new Dictionary<ICashDeskMessage, MessageInfo[]>();
			foreach (CashDeskMessageSubsystem subsystem in Subsystems)
			{
				MessageInfo[] messages = subsystem.SendEvent(eventCode, parameters);
				if (messages.Length > 0)
				{
					result.Add(subsystem, messages);
				}
			}
			return result;
		}
	}

	/// <summary>
	/// Имена подсистем вывода сообщений.
	/// </summary>
	public static class Subsystems
	{
		public const string BottomLine = MessageCenter.BottomLineName;
		public const string PaymentWindow = MessageCenter.PaymentWindowName;
		public const string ReceiptPrint = MessageCenter.ReceiptPrintName;
		public const string ReceiptSecondaryPrint = MessageCenter.ReceiptSecondaryPrintName;
	}

	/// <summary>
	/// Клиент центра событий, через который события кассы доходят до сервиса сообщений.
	/// </summary>
	public class MessageCenterEventClient : IEventCenterClient
	{
		public string ClientName
		{
			get { return "MessageCenter"; }
		}

		public void OnEvent(CashDeskEvents eventCode, Hashtable parameters)
		{
			MessageCenter.SendEvent(eventCode, parameters);
		}
	}

	/// <summary>
	/// Клиент, которого сервис сообщений подключает к подсистемам сам (MessageCenterClient).
	/// </summary>
	internal interface IMessageCenterClient
	{
		void Connect();

		void Disconnect();
	}
}
