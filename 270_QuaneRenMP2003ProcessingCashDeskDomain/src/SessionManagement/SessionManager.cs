using System;
using System.Collections.Generic;
using System.Reflection;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.CommonUnits.Permissions;
using QuaneRen.MP2003.CommonUnits.SessionManagement;
using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.ProcessingCashDesk.SessionManagement
{
	/// <summary>
	/// Сессия кассира процессинговой кассы: кассир и шлюзы к базе кассы.
	/// </summary>
	public class PCashSession : Session
	{
		private readonly Cashier cashier;

		public PCashSession(int sessID, Cashier cashier, IPermissionChecker permissionChecker)
			: base(sessID, new CashierUser(cashier), permissionChecker)
		{
			this.cashier = cashier;
		}

		/// <summary>
		/// Кассир сессии; null у гостевой сессии (до входа кассира).
		/// </summary>
		public Cashier Cashier
		{
			get { return cashier; }
		}

		private class CashierUser : IUser
		{
			private readonly Cashier cashier;

			public CashierUser(Cashier cashier)
			{
				this.cashier = cashier;
			}

			public int Id
			{
				get { return cashier != null ? cashier.CashierID : 0; }
			}

			public string Name
			{
				get { return cashier != null ? cashier.CashierName : string.Empty; }
			}
		}
	}

	/// <summary>
	/// Сессии кассиров: одна текущая. Шлюзы сессии — все классы шлюзов 056 (QuaneRen.MP2003.DbAccess) и
	/// этой части (DBAccess) с конструктором (IDbContextManager, IPermissionChecker), по интерфейсам
	/// QuaneRen.MP2003.Gateways и QuaneRen.MP2003.ProcessingCashDesk.Gateways, которые они реализуют.
	/// </summary>
	public class SessionManager
	{
		private static readonly SessionManager instance = new SessionManager();

		private static readonly string[] GatewayNamespaces = new string[]
		{
			"QuaneRen.MP2003.Gateways",
			"QuaneRen.MP2003.ProcessingCashDesk.Gateways",
			// загрузчики сущностей (IClientLoader ...), их реализуют те же шлюзы 056
			"QuaneRen.MP2003.Entities"
		};

		private readonly object sync = new object();
		private readonly List<Assembly> gatewayAssemblies = new List<Assembly>();
		private IDbContextManager contextManager;
		private PCashSession currentSession;
		private int lastSessID;
		private int sareaID;
		private int systemID;

		public event EventHandler<BaseSessionManagerEventArgs> OnSessionOpened;
		public event EventHandler<BaseSessionManagerEventArgs> OnSessionClosed;

		private SessionManager()
		{
			gatewayAssemblies.Add(typeof(QuaneRen.MP2003.DbAccess.SAreaGateway).Assembly);
			gatewayAssemblies.Add(typeof(SessionManager).Assembly);
		}

		public static SessionManager Instance
		{
			get { return instance; }
		}

		/// <summary>
		/// Менеджер контекстов базы кассы; задаётся при подключении к базе до открытия сессий.
		/// </summary>
		public IDbContextManager ContextManager
		{
			get { return contextManager; }
			set { contextManager = value; }
		}

		/// <summary>
		/// Добавляет сборку, в которой ищутся классы шлюзов.
		/// </summary>
		public void AddGatewayAssembly(Assembly assembly)
		{
			lock (sync)
			{
				if (!gatewayAssemblies.Contains(assembly))
				{
					gatewayAssemblies.Add(assembly);
				}
			}
		}

		/// <summary>
		/// Торговая область кассы (из профиля): шлюз рабочих дней сессии читает её дни.
		/// </summary>
		public int SAreaID
		{
			get { return sareaID; }
			set { sareaID = value; }
		}

		/// <summary>
		/// Номер кассы (из профиля).
		/// </summary>
		public int SystemID
		{
			get { return systemID; }
			set { systemID = value; }
		}

		public PCashSession CurrentSession
		{
			get { return currentSession; }
		}

		/// <summary>
		/// Открывает сессию кассира cashier (закрывая текущую) и делает её текущей.
		/// </summary>
		public PCashSession OpenSession(Cashier cashier, IPermissionChecker permissionChecker)
		{
			if (contextManager == null)
			{
				throw new InvalidOperationException("Нет подключения к базе кассы.");
			}
			PCashSession session;
			lock (sync)
			{
				CloseSession();
				lastSessID++;
				// Без проверяющего права проверяются по группе кассира.
				session = new PCashSession(lastSessID, cashier, permissionChecker ?? new CashierPermissionChecker(cashier));
				RegisterGateways(session);
				currentSession = session;
			}
			if (OnSessionOpened != null)
			{
				OnSessionOpened(this, new BaseSessionManagerEventArgs(session));
			}
			return session;
		}

		/// <summary>
		/// Гостевая сессия без кассира (запуск до входа кассира): все права.
		/// </summary>
		public PCashSession OpenGuestSession()
		{
			return OpenSession(null, new AllowAllPermissionChecker());
		}

		/// <summary>
		/// Закрывает текущую сессию.
		/// </summary>
		public void CloseSession()
		{
			PCashSession session;
			lock (sync)
			{
				session = currentSession;
				currentSession = null;
			}
			if (session == null)
			{
				return;
			}
			session.Close();
			if (OnSessionClosed != null)
			{
				OnSessionClosed(this, new BaseSessionManagerEventArgs(session));
			}
		}

		private void RegisterGateways(Session session)
		{
			IDbContextManager manager = contextManager;
			IPermissionChecker checker = session.PermissionChecker;
			Type[] ctorTypes = new Type[] { typeof(IDbContextManager), typeof(IPermissionChecker) };
			foreach (Assembly assembly in gatewayAssemblies)
			{
				foreach (Type type in assembly.GetTypes())
				{
					if (!type.IsClass || type.IsAbstract || !type.IsPublic)
					{
						continue;
					}
					ConstructorInfo ctor = type.GetConstructor(ctorTypes);
					if (ctor == null)
					{
						continue;
					}
					foreach (Type gatewayInterface in type.GetInterfaces())
					{
						if (Array.IndexOf(GatewayNamespaces, gatewayInterface.Namespace) < 0)
						{
							continue;
						}
						ConstructorInfo c = ctor;
						session.RegisterGateway(gatewayInterface, delegate { return c.Invoke(new object[] { manager, checker }); });
					}
				}
			}
			int sarea = sareaID;
			int system = systemID;
			session.RegisterGateway<QuaneRen.MP2003.ProcessingCashDesk.Gateways.IWorkDayGateway>(
				delegate { return new QuaneRen.MP2003.ProcessingCashDesk.DBAccess.WorkDayGateway(manager, checker, sarea, system); });
		}
	}
}
