using System;
using System.Collections.Generic;
using QuaneRen.Devices.BankTerminals;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.CashDesk.Globals.OnlineArticleServices;
using QuaneRen.MP2003.Globals.CashDesk;
using DataHolder = QuaneRen.MP2003.CashDesk.CashDeskSys.DataBaseGateway.DataHolder;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys.Domain
{
	/// <summary>
	/// Домен чека вне интерфейса кассы (обёртки чека 113: киоск, веб-шлюз, сервер самообслуживания):
	/// сессия, кассир и профиль кассы заданы при создании; сообщения домена приходят событием MessageEvent,
	/// вопросы считаются подтверждёнными, окон нет.
	/// </summary>
	public class DomainCommon : IDomainCommon
	{
		/// <summary>Аргументы сообщения домена.</summary>
		public class MessageEventArgs : EventArgs
		{
			public MessageEventArgs(MessageType messageType, string message)
			{
				MessageType = messageType;
				Message = message;
			}

			public MessageType MessageType { get; private set; }

			public string Message { get; private set; }
		}

		public delegate void MessageEventHandler(object sender, MessageEventArgs arg);

		/// <summary>Сообщение домена пользователю.</summary>
		public event MessageEventHandler MessageEvent;

		private static readonly Dictionary<string, CashProfile> profiles = new Dictionary<string, CashProfile>();

		private readonly int sessId;
		private readonly int sareaId;
		private readonly int systemId;
		private readonly int cashierId;
		private readonly string cashierName;
		private readonly int workdayId;
		private readonly PrintManager printManager;
		private readonly DataHolder dataHolder;
		private readonly CashProfile cashProfile;
		private readonly bool loadHall;
		private Cashier cashier;
		private SessionInfo sessionInfo;
		private readonly List<OnlineArticleTransactionParameter> onlineParameters = new List<OnlineArticleTransactionParameter>();

		public DomainCommon(int sessId, int sareaId, int systemId, int cashierId, string cashierName, int workdayId,
			PrintManager printManager, DataHolder dataHolder, CashProfile cashProfile, bool loadHall)
		{
			this.sessId = sessId;
			this.sareaId = sareaId;
			this.systemId = systemId;
			this.cashierId = cashierId;
			this.cashierName = cashierName ?? string.Empty;
			this.workdayId = workdayId;
			this.printManager = printManager;
			this.dataHolder = dataHolder;
			this.cashProfile = cashProfile;
			this.loadHall = loadHall;
		}

		/// <summary>
		/// Профиль кассы - онлайн-профиль cashProfileId (CASHPROFILE) для кассы systemId торговой точки
		/// sareaId; загружается из БД dataHolder один раз на процесс.
		/// </summary>
		public DomainCommon(int sessId, int sareaId, int systemId, int cashierId, string cashierName, int workdayId,
			PrintManager printManager, DataHolder dataHolder, int cashProfileId, bool loadHall)
			: this(sessId, sareaId, systemId, cashierId, cashierName, workdayId, printManager, dataHolder,
				LoadProfile(dataHolder, cashProfileId, sareaId, systemId), loadHall)
		{
		}

		private static CashProfile LoadProfile(DataHolder dataHolder, int cashProfileId, int sareaId, int systemId)
		{
			string key = cashProfileId + "_" + sareaId + "_" + systemId;
			lock (profiles)
			{
				CashProfile profile;
				if (!profiles.TryGetValue(key, out profile))
				{
					dataHolder.RefreshConnection();
					profile = new CashProfile();
					profile.LoadSettings(dataHolder.LocalDB, sareaId, systemId, cashProfileId);
					profiles[key] = profile;
				}
				return profile;
			}
		}

		public int SessId
		{
			get { return sessId; }
		}

		public int WorkdayId
		{
			get { return workdayId; }
		}

		public PrintManager PrintManager
		{
			get { return printManager; }
		}

		/// <summary>Загружать ли схему зала (ресторан).</summary>
		public bool LoadHall
		{
			get { return loadHall; }
		}

		/// <summary>Ошибка домена прервала текущую операцию.</summary>
		public bool IsBreakByError { get; private set; }

		/// <summary>Прервать текущую операцию домена (после сообщения об ошибке).</summary>
		public void SetBreakByError()
		{
			IsBreakByError = true;
		}

		/// <summary>Параметры оплаты картой для следующей оплаты (внешний банковский терминал).</summary>
		public PaymentParameters PaymentParameters { get; set; }

		#region Онлайн-товары

		/// <summary>Параметры транзакции онлайн-товара: полученные от службы или заданные для отправки.</summary>
		public OnlineArticleTransactionParameter[] OnlineArticleTransactionParameters
		{
			get { return onlineParameters.ToArray(); }
		}

		/// <summary>Следующий онлайн-товар: параметры ждут от его службы.</summary>
		public bool IsOnlineArticleTransactionParametersForSend { get; private set; }

		public void InitOnlineArticleTransactionParameterForReceive()
		{
			onlineParameters.Clear();
			IsOnlineArticleTransactionParametersForSend = false;
		}

		/// <summary>Следующий онлайн-товар отправляет службе параметры parameters.</summary>
		public void InitOnlineArticleTransactionParameterForSend(OnlineArticleTransactionParameter[] parameters)
		{
			onlineParameters.Clear();
			onlineParameters.AddRange(parameters);
			IsOnlineArticleTransactionParametersForSend = true;
		}

		public void ResetOnlineArticleTransactionParameters()
		{
			onlineParameters.Clear();
			IsOnlineArticleTransactionParametersForSend = false;
		}

		/// <summary>Параметры, которые служба онлайн-товара ждёт (режим получения): их читает обёртка.</summary>
		internal void SetOnlineArticleTransactionParameters(IEnumerable<OnlineArticleTransactionParameter> parameters)
		{
			onlineParameters.Clear();
			onlineParameters.AddRange(parameters);
		}

		#endregion

		#region IDomainCommon

		public int CurrentCashierId
		{
			get { return cashierId; }
		}

		public string CurrentCashierName
		{
			get { return cashierName; }
		}

		/// <summary>Права кассира (CASHIER, его группа); без кассира (киоск) - права есть.</summary>
		public bool CheckPermission(CashierPermissions pvg)
		{
			if (cashierId <= 0)
			{
				return true;
			}
			if (cashier == null)
			{
				cashier = new Cashier(dataHolder, cashierId, sareaId);
			}
			return cashier.ChekPermission(pvg);
		}

		public bool CheckPermissionNotRisePermissions(CashierPermissions pvg)
		{
			return CheckPermission(pvg);
		}

		/// <summary>Сообщение - событию MessageEvent; ответ на вопрос - да.</summary>
		public bool ShowDomainMessage(MessageType msgType, string message)
		{
			MessageEventHandler handler = MessageEvent;
			if (handler != null)
			{
				handler(this, new MessageEventArgs(msgType, message));
			}
			return true;
		}

		public bool ShowDomainMessage(MessageType msgType, bool useStackMsg, string message)
		{
			return ShowDomainMessage(msgType, message);
		}

		public void CloseAllMessageForm()
		{
		}

		public void RunDomainAction(DomainActions action)
		{
			RunDomainAction(action, null);
		}

		/// <summary>Действий интерфейса нет: ничего не выполняется.</summary>
		public object[] RunDomainAction(DomainActions action, object extData)
		{
			return new object[0];
		}

		public void ShowWait(string message)
		{
		}

		public void HideWait()
		{
		}

		/// <summary>Смена кассы профиля (нет - открывается).</summary>
		public SessionInfo SessionInfo
		{
			get
			{
				if (sessionInfo == null)
				{
					sessionInfo = SessionInfo.OpenOrCreate(DomainDb.Open(this), cashProfile, cashierId);
				}
				return sessionInfo;
			}
		}

		/// <summary>Модуль скидок, который называет параметр DiscountName профиля (пусто - скидок нет).</summary>
		public IDiscount DiscountLib
		{
			get
			{
				string name = CurrentCashProfile.Parameters.DiscountName;
				return string.IsNullOrEmpty(name) ? null : CashDeskDomainService.GetDiscountLib(name);
			}
		}

		public DataHolder DataHolder
		{
			get { return dataHolder; }
		}

		public DeviceManager DeviceManager
		{
			get { return DeviceManager.GetUniqueInstance(); }
		}

		public CashProfile CurrentCashProfile
		{
			get { return cashProfile ?? CashProfile.GetUniqueInstance(); }
		}

		#endregion
	}

	public partial class CashDeskDomainService
	{
		private static readonly Dictionary<string, IDiscount> discountLibs = new Dictionary<string, IDiscount>();

		/// <summary>Модуль скидок с именем name из папки программы, один на процесс.</summary>
		internal static IDiscount GetDiscountLib(string name)
		{
			lock (discountLibs)
			{
				IDiscount lib;
				if (!discountLibs.TryGetValue(name, out lib))
				{
					lib = FindDiscount(name);
					discountLibs[name] = lib;
				}
				return lib;
			}
		}
	}
}
