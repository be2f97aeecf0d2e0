using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using QuaneRen.Globals;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.CashDesk.Globals.Exceptions;
using QuaneRen.MP2003.Globals.CashDesk;
using DataHolder = QuaneRen.MP2003.CashDesk.CashDeskSys.DataBaseGateway.DataHolder;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys.Domain
{
	/// <summary>
	/// Доменная служба кассы: текущий профиль кассы, который читают драйверы и модули, и вошедший кассир.
	/// </summary>
	public partial class CashDeskDomainService
	{
		private static readonly CashDeskDomainService uniqueInstance = new CashDeskDomainService();

		private Cashier currentCashier;

		/// <summary>
		/// Слоты кассы: чеки, открытые в них, и текущий.
		/// </summary>
		public partial class ReceiptSlots
		{
			private readonly Dictionary<int, Receipt> receipts = new Dictionary<int, Receipt>();
			private readonly object sync = new object();
			private Receipt currentReceipt;

			/// <summary>Текущий чек (null - нет открытого).</summary>
			public Receipt CurrentReceipt
			{
				get { return currentReceipt; }
			}

			/// <summary>Слот текущего чека (0 - нет открытого).</summary>
			public int CurrentSlotNumber
			{
				get
				{
					Receipt receipt = currentReceipt;
					return receipt != null ? receipt.Slot : 0;
				}
				set
				{
					// текущим становится чек слота value (нет чека в слоте - текущего нет)
					lock (sync)
					{
						Receipt receipt;
						currentReceipt = receipts.TryGetValue(value, out receipt) ? receipt : null;
					}
				}
			}

			public Receipt this[int slot]
			{
				get
				{
					lock (sync)
					{
						Receipt receipt;
						return receipts.TryGetValue(slot, out receipt) ? receipt : null;
					}
				}
			}

			internal void SetReceipt(int slot, Receipt receipt)
			{
				lock (sync)
				{
					receipts[slot] = receipt;
					currentReceipt = receipt;
					SetMarketReceipt(receipt);
				}
			}

			internal void RemoveReceipt(Receipt receipt)
			{
				lock (sync)
				{
					if (receipts.ContainsKey(receipt.Slot) && receipts[receipt.Slot] == receipt)
					{
						receipts.Remove(receipt.Slot);
					}
					if (currentReceipt == receipt)
					{
						currentReceipt = null;
					}
					RemoveMarketReceipt(receipt);
				}
			}
		}

		/// <summary>
		/// Сообщение домена, которое показывает интерфейс.
		/// </summary>
		public partial class ShowMessageEventArgs : EventArgs
		{
			public ShowMessageEventArgs(MessageType messageType, string message)
			{
				MessageType = messageType;
				Message = message;
			}

			public MessageType MessageType { get; private set; }

			public string Message { get; private set; }

			/// <summary>Ответ пользователя на вопрос.</summary>
			public bool Result { get; set; }
		}

		/// <summary>
		/// Действие, которое домен просит выполнить интерфейс.
		/// </summary>
		public class RunActionEventArgs : EventArgs
		{
			public RunActionEventArgs(DomainActions action, object extData)
			{
				Action = action;
				ExtData = extData;
			}

			public DomainActions Action { get; private set; }

			public object ExtData { get; private set; }

			public object[] Result { get; set; }
		}

		public delegate void ShowMessageEventHandler(object sender, ShowMessageEventArgs arg);

		public delegate void RunActionEventHandler(object sender, RunActionEventArgs arg);

		/// <summary>Сообщения домена без интерфейса чека.</summary>
		public event ShowMessageEventHandler OnShowMessage;

		/// <summary>Действия домена без интерфейса чека.</summary>
		public event RunActionEventHandler OnRunAction;

		private readonly ReceiptSlots slots = new ReceiptSlots();
		private IDomainCommon domainCommon;
		private IDiscount discountLib;
		private string discountLibName;

		public ReceiptSlots Slots
		{
			get { return slots; }
		}

		/// <summary>Ресторан кассы (null - касса работает без ресторана).</summary>
		public RestaurantService Restaurant { get; set; }

		/// <summary>Интерфейс, в котором работает домен (null - не задан).</summary>
		public IDomainCommon DomainCommon
		{
			get { return domainCommon; }
		}

		/// <summary>
		/// Интерфейс кассы и её БД: ему идут сообщения и действия домена.
		/// </summary>
		public void SetDomainCommon(IDomainCommon domainCommon, DataHolder dataHolder)
		{
			this.domainCommon = domainCommon;
			if (dataHolder != null && dataHolder != DataHolder.GetUniqueInstance() && dataHolder.LocalDB != null)
			{
				DataHolder.GetUniqueInstance().Connect(dataHolder.LocalDB);
			}
		}

		/// <summary>Смена кассы: текущий чек, иначе последняя смена в БД (нет - открывается; БД нет - null).</summary>
		public SessionInfo SessionInfo
		{
			get
			{
				Receipt receipt = slots.CurrentReceipt;
				if (receipt != null && receipt.Session != null)
				{
					return receipt.Session;
				}
				if (lastSession == null && domainCommon != null)
				{
					// после старта смены этого запуска ещё нет: последняя смена кассы в БД
					try
					{
						lastSession = SessionInfo.OpenOrCreate(DomainDb.Open(domainCommon), CurrentCashProfile, domainCommon.CurrentCashierId);
					}
					catch (Exception ex)
					{
						Log.Write(ex, this);
					}
				}
				return lastSession;
			}
		}

		private SessionInfo lastSession;

		/// <summary>Рабочий день смены кассы (смен ещё нет - 0).</summary>
		public int WorkDayId
		{
			get
			{
				SessionInfo session = SessionInfo;
				return session != null ? session.WorkDayId : 0;
			}
		}

		/// <summary>Номер следующего Z-отчёта основного принтера (принтера нет - MPCashDeskException).</summary>
		public string NextZRepNum
		{
			get
			{
				DeviceManager devices = domainCommon != null && domainCommon.DeviceManager != null ? domainCommon.DeviceManager : DeviceManager.GetUniqueInstance();
				return devices.PrintManager.PrimaryPrinter.NextZRepNum;
			}
		}

		internal void SetSession(SessionInfo session)
		{
			lastSession = session;
		}

		/// <summary>
		/// Сообщение пользователю: через интерфейс кассы, иначе событием OnShowMessage.
		/// </summary>
		public bool ShowDomainMessage(MessageType messageType, string message)
		{
			if (domainCommon != null)
			{
				return domainCommon.ShowDomainMessage(messageType, message);
			}
			ShowMessageEventArgs arg = new ShowMessageEventArgs(messageType, message);
			ShowMessageEventHandler handler = OnShowMessage;
			if (handler != null)
			{
				handler(this, arg);
			}
			else
			{
				Log.Write(message, Log.MessageType.Info, this);
			}
			return arg.Result;
		}

		/// <summary>Сообщение пользователю (как ShowDomainMessage).</summary>
		public bool ShowMessage(MessageType messageType, string message)
		{
			return ShowDomainMessage(messageType, message);
		}

		/// <summary>
		/// Действие интерфейса: через интерфейс кассы, иначе событием OnRunAction.
		/// </summary>
		public object[] RunAction(DomainActions action, object extData)
		{
			if (domainCommon != null)
			{
				return domainCommon.RunDomainAction(action, extData);
			}
			RunActionEventArgs arg = new RunActionEventArgs(action, extData);
			RunActionEventHandler handler = OnRunAction;
			if (handler != null)
			{
				handler(this, arg);
			}
			return arg.Result;
		}

		/// <summary>
		/// Модуль скидок профиля: класс IDiscount из *.dll папки программы, чьё DiscountName - параметр
		/// профиля DiscountName (пусто - скидок нет). Не найден - MPDomainException.
		/// </summary>
		public IDiscount DiscountLib
		{
			get
			{
				string name = CurrentCashProfile.Parameters.DiscountName;
				if (string.IsNullOrEmpty(name))
				{
					return null;
				}
				lock (slots)
				{
					if (discountLib == null || discountLibName != name)
					{
						discountLib = FindDiscount(name);
						discountLibName = name;
					}
					return discountLib;
				}
			}
		}

		private static IDiscount FindDiscount(string name)
		{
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
					if (type.IsClass && !type.IsAbstract && typeof(IDiscount).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
					{
						try
						{
							IDiscount discount = (IDiscount)Activator.CreateInstance(type);
							if (discount.DiscountName == name)
							{
								discount.Init();
								return discount;
							}
						}
						catch (Exception ex)
						{
							Log.Write(ex, null);
						}
					}
				}
			}
			throw new MPDomainException(string.Format(CashDeskStings.GetString(CashDeskStings.DiscountNotFound), name));
		}

		public static CashDeskDomainService GetUniqueInstance()
		{
			return uniqueInstance;
		}

		/// <summary>
		/// Профиль кассы, загруженный из локальной БД (CashProfile.LoadSettings).
		/// </summary>
		public CashProfile CurrentCashProfile
		{
			get { return CashProfile.GetUniqueInstance(); }
		}

		/// <summary>
		/// Вошедший кассир (null - никто не вошёл).
		/// </summary>
		public Cashier CurrentCashier
		{
			get { return currentCashier; }
		}

		/// <summary>
		/// Вход кассира по паролю на торговой точке профиля (device - устройство, с которого введён пароль).
		/// Неверный пароль или кассир без допуска - MPDomainException и событие LoginFailed.
		/// </summary>
		public void Login(string password, CashProfile.Device device)
		{
			Cashier cashier;
			try
			{
				cashier = new Cashier(DataHolder.GetUniqueInstance(), password, CurrentCashProfile.SareaId);
			}
			catch (MPDomainException ex)
			{
				Hashtable failed = new Hashtable();
				failed.Add(CashDeskEventInfo.ErrorMessage, ex.Message);
				if (device != null)
				{
					failed.Add(CashDeskEventInfo.Device, device);
				}
				EventCenter.SendEvent(CashDeskEvents.LoginFailed, failed);
				throw;
			}
			currentCashier = cashier;
			CurrentCashProfile.Cashier = cashier;
			Hashtable parameters = new Hashtable();
			parameters.Add(CashDeskEventInfo.Cashier, cashier);
			EventCenter.SendEvent(CashDeskEvents.APP_CashierLogin, parameters);
		}

		/// <summary>
		/// Выход кассира.
		/// </summary>
		public void Logout()
		{
			Cashier cashier = currentCashier;
			currentCashier = null;
			if (cashier != null)
			{
				Hashtable parameters = new Hashtable();
				parameters.Add(CashDeskEventInfo.Cashier, cashier);
				EventCenter.SendEvent(CashDeskEvents.APP_CashierLogout, parameters);
			}
			CurrentCashProfile.Cashier = null;
		}

		/// <summary>
		/// Право вошедшего кассира (никто не вошёл - прав нет).
		/// </summary>
		public bool CheckPermission(CashierPermissions permission)
		{
			Cashier cashier = currentCashier;
			return cashier != null && cashier.ChekPermission(permission);
		}
	}
}
