/*
 * Answers cash-desk events on four output subsystems with messages built from the client's
 * parameters: the bottom line, the payment window, receipt print and secondary receipt print.
 * Setting ParametersLoader rebuilds all four lists. Load asks the loader for each subsystem named
 * in InputSubsystemsInfo, and InitSubsystem turns every parameter into a T: ParseDateTime strips
 * and stores the bracketed validity period, then the subclass's Parse reads the rest. Connect
 * subscribes one handler per subsystem. Each handler passes its own list and event set to Answer,
 * which calls the subclass's CheckEvent and sends every returned MessageInfo back to that
 * subsystem. Within this class the lists change only through the ParametersLoader setter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using QuaneRen.Globals;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.Globals.CashDesk.MessageService;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys.MessageService
{
	/// <summary>
	/// Одно сообщение клиента: текст и условие, которое клиент разбирает (Parse). Перед условием может
	/// стоять срок действия в квадратных скобках: "[ггггММдд-ггггММдд ЧЧмм-ЧЧмм]" (любая часть может быть
	/// пуста).
	/// </summary>
	public abstract class MessageParamBase
	{
		/// <summary>
		/// Validity bounds; each stays null when its side of the period is empty. Dates hold
		/// midnight values and are compared with time.Date; times are compared with the time of
		/// day.
		/// </summary>
		private DateTime? beginDate;
		private DateTime? endDate;
		private TimeSpan? beginTime;
		private TimeSpan? endTime;

		/// <summary>Текст (маска) сообщения.</summary>
		public string Text { get; set; }

		/// <summary>Разбор условия (без срока действия); ошибка - MPException. Без своего условия - ничего.</summary>
		public virtual void Parse(string condition)
		{
		}

		/// <summary>
		/// Снимает с условия срок действия и запоминает его.
		/// </summary>
		public void ParseDateTime(ref string condition)
		{
			// The period must be read before the condition is overwritten, because ClearDateTime
			// removes the bracketed prefix it comes from.
			string period = GetDateTime(condition);
			condition = ClearDateTime(condition);
			if (period == null)
			{
				return;
			}
			// Space-separated parts are handled in order, and a later part of the same kind
			// overwrites the bounds an earlier one set. For "[0900-1800]", both ends have four
			// characters, so the date test fails and the part becomes a time range from 09:00 to
			// 18:00.
			foreach (string part in period.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string[] ends = part.Split('-');
				string begin = ends[0].Trim();
				// A part without a dash uses one value for both ends, so a single eight-digit part
				// limits the message to that one day.
				string end = ends.Length > 1 ? ends[1].Trim() : begin;
				// A part counts as a date range when each end is empty or eight characters long
				// and the two together are longer than four. For "-" followed by eight digits, the
				// lengths are 0 and 8, and 8 > 4, so only endDate is set. If both ends are empty,
				// the sum is 0, so the time branch runs and sets both time bounds to null.
				if ((begin.Length == 8 || begin.Length == 0) && (end.Length == 8 || end.Length == 0) && (begin + end).Length > 4)
				{
					// A malformed end makes ParseDate or ParseTime throw MPException.
					// InitSubsystem catches it and drops that message.
					beginDate = ParseDate(begin);
					endDate = ParseDate(end);
				}
				else
				{
					beginTime = ParseTime(begin);
					endTime = ParseTime(end);
				}
			}
		}

		/// <summary>
		/// Действует ли сообщение в момент time.
		/// </summary>
		public bool CheckDateTime(DateTime time)
		{
			// A bound is checked only when it is set, so a message with no period is valid at any
			// moment. Bounds are inclusive: with 0900-1800, 18:00:00 passes and 18:00:01 is
			// rejected, and an end date accepts its whole day.
			if (beginDate.HasValue && time.Date < beginDate.Value)
				return false;
			if (endDate.HasValue && time.Date > endDate.Value)
				return false;
			if (beginTime.HasValue && time.TimeOfDay < beginTime.Value)
				return false;
			if (endTime.HasValue && time.TimeOfDay > endTime.Value)
				return false;
			return true;
		}

		/// <summary>
		/// Условие без срока действия.
		/// </summary>
		public static string ClearDateTime(string condition)
		{
			// Null becomes an empty string. An opening '[' with no ']' is left in place, and the
			// whole condition comes back trimmed. Position 0 holds the '[', so a ']' that is found
			// is always at an index above 0.
			condition = condition ?? string.Empty;
			string trimmed = condition.TrimStart();
			if (trimmed.StartsWith("["))
			{
				int end = trimmed.IndexOf(']');
				if (end > 0)
				{
					return trimmed.Substring(end + 1).Trim();
				}
			}
			return condition.Trim();
		}

		private static string GetDateTime(string condition)
		{
			// Uses the same test as ClearDateTime and returns the text between the brackets, or
			// null when the condition does not start with a complete bracket pair. ParseDateTime
			// treats null as no period, and "[]" gives an empty string that splits into no parts.
			string trimmed = (condition ?? string.Empty).TrimStart();
			if (trimmed.StartsWith("["))
			{
				int end = trimmed.IndexOf(']');
				if (end > 0)
				{
					return trimmed.Substring(1, end - 1);
				}
			}
			return null;
		}

		private static DateTime? ParseDate(string s)
		{
			DateTime d;
			if (s.Length == 0)
				return null;
			// Requires exactly yyyyMMdd in the invariant culture. The parsed date has a zero time,
			// which matches the time.Date comparison in CheckDateTime.
			if (!DateTime.TryParseExact(s, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
				throw new QuaneRen.MP2003.Globals.MPException(s);
			return d;
		}

		private static TimeSpan? ParseTime(string s)
		{
			DateTime t;
			if (s.Length == 0)
				return null;
			// Values longer than four characters are read as HHmmss and shorter ones as HHmm, so
			// "093000" and "0930" both give 09:30. Only the time of day of the parsed value is
			// kept.
			if (!DateTime.TryParseExact(s, s.Length > 4 ? "HHmmss" : "HHmm", CultureInfo.InvariantCulture, DateTimeStyles.None, out t))
				throw new QuaneRen.MP2003.Globals.MPException(s);
			return t.TimeOfDay;
		}
	}

	/// <summary>
	/// Основа клиента сервиса сообщений: для каждой подсистемы вывода, которую клиент поддерживает
	/// (InputSubsystemsInfo), берёт его параметры у ParametersLoader (InitSubsystem), а на события
	/// подсистемы из её списка событий отвечает сообщениями (CheckEvent).
	/// </summary>
	public abstract class MessageCenterClient<T> : IMessageCenterClient where T : MessageParamBase, new()
	{
		/// <summary>
		/// There is one list per output subsystem. Load fills them and Answer reads them. The lists
		/// are never replaced, so the protected IEnumerable views always show the current contents.
		/// </summary>
		private readonly List<T> bottomLineMessages = new List<T>();
		private readonly List<T> paymentWindowMessages = new List<T>();
		private readonly List<T> receiptPrintMessages = new List<T>();
		private readonly List<T> receiptSecondaryPrintMessages = new List<T>();
		private ICashDeskMessageClientParamLoader parametersLoader;
		/// <summary>
		/// Stops Connect from subscribing the handlers twice. Disconnect clears it and unsubscribes
		/// whether or not Connect ran.
		/// </summary>
		private bool connected;

		public abstract Guid ClientId { get; }

		public abstract Dictionary<string, string> InputSubsystemsInfo { get; }

		/// <summary>
		/// Откуда клиент берёт параметры; заданный - клиент (пере)читывает их.
		/// </summary>
		public ICashDeskMessageClientParamLoader ParametersLoader
		{
			get { return parametersLoader; }
			// Every assignment reloads all four lists, even when the same loader is set again. A
			// null loader empties all four.
			set
			{
				parametersLoader = value;
				LoadParameters();
			}
		}

		#region Подсистемы

		protected ICashDeskMessage BottomLineMessageSubsystem { get { return MessageCenter.BottomLine; } }
		protected ICashDeskMessage PaymentWindowMessageSubsystem { get { return MessageCenter.PaymentWindow; } }
		protected ICashDeskMessage ReceiptPrintMessageSubsystem { get { return MessageCenter.ReceiptPrint; } }
		protected ICashDeskMessage ReceiptSecondaryPrintMessageSubsystem { get { return MessageCenter.ReceiptSecondaryPrint; } }

		protected IEnumerable<T> BottomLineMessages { get { return bottomLineMessages; } }
		protected IEnumerable<T> PaymentWindowMessages { get { return paymentWindowMessages; } }
		protected IEnumerable<T> ReceiptPrintMessages { get { return receiptPrintMessages; } }
		protected IEnumerable<T> ReceiptSecondaryPrintMessages { get { return receiptSecondaryPrintMessages; } }

		/// <summary>События, на которые отвечает нижняя строка.</summary>
		protected virtual CashDeskEvents[] BottomLineEvents
		{
			// Each read returns a new array, and subclasses override these properties to answer
			// other events. By default both receipt subsystems answer PrintReceipt.
			get { return new CashDeskEvents[] { CashDeskEvents.ArticleCallWithPrice }; }
		}

		/// <summary>События, на которые отвечает окно оплаты.</summary>
		protected virtual CashDeskEvents[] PaymentWindowEvents
		{
			get { return new CashDeskEvents[] { CashDeskEvents.StartPaymentWindow }; }
		}

		/// <summary>События, на которые отвечает печать чека.</summary>
		protected virtual CashDeskEvents[] ReceiptPrintEvents
		{
			get { return new CashDeskEvents[] { CashDeskEvents.PrintReceipt }; }
		}

		/// <summary>События, на которые отвечает вторая печать чека.</summary>
		protected virtual CashDeskEvents[] ReceiptSecondaryPrintEvents
		{
			get { return new CashDeskEvents[] { CashDeskEvents.PrintReceipt }; }
		}

		#endregion

		/// <summary>
		/// Параметры подсистемы inputSubsystem в сообщения messages; false - подсистема клиенту не нужна.
		/// </summary>
		protected virtual bool InitSubsystem(string inputSubsystem, List<T> messages, CashDeskMessageClientParam[] parameters)
		{
			// The list is cleared first, so a subsystem the client does not support never keeps
			// earlier messages.
			messages.Clear();
			if (!InputSubsystemsInfo.ContainsKey(inputSubsystem))
			{
				return false;
			}
			foreach (CashDeskMessageClientParam parameter in parameters)
			{
				try
				{
					// The condition is a local copy passed by ref. ParseDateTime strips the period
					// from it before Parse sees it, and the parameter object is left unchanged.
					string condition = parameter.Condition;
					// A message is added only after both parses succeed, so a bad condition leaves
					// no half-built entry.
					T message = new T();
					message.Text = parameter.Text;
					message.ParseDateTime(ref condition);
					message.Parse(condition);
					messages.Add(message);
				}
				catch (QuaneRen.MP2003.Globals.MPException ex)
				{
					// сообщение с неверным условием пропускается
					Log.Write(ex, this);
				}
			}
			// Returns true only if at least one message parsed. If every condition was bad, Load
			// treats the subsystem as unused.
			return messages.Count > 0;
		}

		/// <summary>
		/// Ответ на событие eventCode подсистемы msgSubsystem: сообщения из subsystemMessages, чьи условия
		/// выполнены (events - события подсистемы; receiptMustBeInPaymentMode - только для чека в оплате).
		/// </summary>
		protected abstract MessageInfo[] CheckEvent(ICashDeskMessage msgSubsystem, CashDeskEvents eventCode, Hashtable parameters,
			IEnumerable<T> subsystemMessages, IEnumerable<CashDeskEvents> events, bool receiptMustBeInPaymentMode);

		/// <summary>
		/// Сообщение с тегами маски (чек даёт номер).
		/// </summary>
		protected MessageInfo ParseMessageString(string message, Dictionary<string, string> tags, Receipt receipt)
		{
			// The tags are copied so the caller's dictionary stays unchanged, and null tags become
			// an empty set. ReceiptNumber is added from the receipt only when the caller did not
			// supply one. Example: tags {Sum} and a receipt with SystemNumber 15 give {Sum,
			// ReceiptNumber="15"}.
			Dictionary<string, string> all = new Dictionary<string, string>(tags ?? new Dictionary<string, string>());
			if (receipt != null && !all.ContainsKey("ReceiptNumber"))
			{
				all.Add("ReceiptNumber", receipt.SystemNumber.ToString(CultureInfo.InvariantCulture));
			}
			return new MessageInfo(message, all);
		}

		private void LoadParameters()
		{
			Load(MessageCenter.BottomLineName, bottomLineMessages);
			Load(MessageCenter.PaymentWindowName, paymentWindowMessages);
			Load(MessageCenter.ReceiptPrintName, receiptPrintMessages);
			Load(MessageCenter.ReceiptSecondaryPrintName, receiptSecondaryPrintMessages);
		}

		private void Load(string subsystem, List<T> messages)
		{
			// The list is cleared first, so with a null loader or a subsystem missing from
			// InputSubsystemsInfo it stays empty, and Answer ignores that subsystem's events.
			messages.Clear();
			if (parametersLoader == null || !InputSubsystemsInfo.ContainsKey(subsystem))
			{
				return;
			}
			try
			{
				// A null answer from the loader counts as no parameters.
				CashDeskMessageClientParam[] parameters = parametersLoader.LoadParameters(ClientId, subsystem) ?? new CashDeskMessageClientParam[0];
				if (!InitSubsystem(subsystem, messages, parameters))
				{
					// A false result empties the list even if an override of InitSubsystem left
					// items in it.
					messages.Clear();
				}
			}
			catch (Exception ex)
			{
				// Any failure leaves only this subsystem empty and is logged. The remaining
				// subsystems still load.
				messages.Clear();
				Log.Write(ex, this);
			}
		}

		void IMessageCenterClient.Connect()
		{
			// Handlers are attached straight to the MessageCenter subsystems, the same objects
			// that the protected subsystem properties return.
			if (connected)
			{
				return;
			}
			connected = true;
			MessageCenter.BottomLine.EventRecived += BottomLineMessageSubsystem_EventRecived;
			MessageCenter.PaymentWindow.EventRecived += PaymentWindowMessageSubsystem_EventRecived;
			MessageCenter.ReceiptPrint.EventRecived += ReceiptPrintMessageSubsystem_EventRecived;
			MessageCenter.ReceiptSecondaryPrint.EventRecived += ReceiptSecondaryPrintMessageSubsystem_EventRecived;
		}

		void IMessageCenterClient.Disconnect()
		{
			connected = false;
			MessageCenter.BottomLine.EventRecived -= BottomLineMessageSubsystem_EventRecived;
			MessageCenter.PaymentWindow.EventRecived -= PaymentWindowMessageSubsystem_EventRecived;
			MessageCenter.ReceiptPrint.EventRecived -= ReceiptPrintMessageSubsystem_EventRecived;
			MessageCenter.ReceiptSecondaryPrint.EventRecived -= ReceiptSecondaryPrintMessageSubsystem_EventRecived;
		}

		protected virtual void BottomLineMessageSubsystem_EventRecived(object sender, EventRecivedEventArgs e)
		{
			// The bottom line passes false for receiptMustBeInPaymentMode, and the other three
			// subsystems pass true.
			Answer(BottomLineMessageSubsystem, e, bottomLineMessages, BottomLineEvents, false);
		}

		protected virtual void PaymentWindowMessageSubsystem_EventRecived(object sender, EventRecivedEventArgs e)
		{
			Answer(PaymentWindowMessageSubsystem, e, paymentWindowMessages, PaymentWindowEvents, true);
		}

		protected virtual void ReceiptPrintMessageSubsystem_EventRecived(object sender, EventRecivedEventArgs e)
		{
			Answer(ReceiptPrintMessageSubsystem, e, receiptPrintMessages, ReceiptPrintEvents, true);
		}

		protected virtual void ReceiptSecondaryPrintMessageSubsystem_EventRecived(object sender, EventRecivedEventArgs e)
		{
			Answer(ReceiptSecondaryPrintMessageSubsystem, e, receiptSecondaryPrintMessages, ReceiptSecondaryPrintEvents, true);
		}

		/// <summary>Ошибка клиента пишется в журнал: остальные клиенты и касса работают дальше.</summary>
		private void Answer(ICashDeskMessage subsystem, EventRecivedEventArgs e, List<T> messages, CashDeskEvents[] events, bool receiptMustBeInPaymentMode)
		{
			// A subsystem with no messages never reaches CheckEvent.
			if (messages.Count == 0)
			{
				return;
			}
			try
			{
				// Each returned message goes back to the subsystem that raised the event. An
				// exception from CheckEvent or SendMessage stops the remaining sends for this
				// event and is logged.
				foreach (MessageInfo item in CheckEvent(subsystem, e.EventCode, e.Parameters, messages, events, receiptMustBeInPaymentMode))
				{
					subsystem.SendMessage(item);
				}
			}
			catch (Exception ex)
			{
				Log.Write(ex, this);
			}
		}
	}
}
