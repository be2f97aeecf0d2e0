/*
 * Keeps a user session: its ID, user and permission checker, plus gateways made on demand.
 * Factories are registered per interface type. The first GetGateway call for a type runs its
 * factory, and later calls return the cached object. Re-registering a type drops the cached
 * gateway. Close marks the session closed, drops all cached gateways and raises Closed once. After
 * that GetGateway throws, while the registered factories stay in place.
 */
using System;
using System.Collections.Generic;
using QuaneRen.MP2003.CommonUnits.Permissions;

namespace QuaneRen.MP2003.CommonUnits.SessionManagement
{
	/// <summary>
	/// Сессия со списком шлюзов: интерфейс шлюза -> фабрика; шлюз создаётся при первом запросе.
	/// </summary>
	public class Session : ISession
	{
		/// <summary>
		/// Registrations are kept by Close; only the created gateways are cleared.
		/// </summary>
		private readonly Dictionary<Type, Func<object>> factories = new Dictionary<Type, Func<object>>();
		private readonly Dictionary<Type, object> gateways = new Dictionary<Type, object>();
		private readonly IPermissionChecker permissionChecker;
		private readonly IUser user;
		private readonly int sessID;
		private bool closed;

		public event EventHandler Closed;

		public Session(int sessID, IUser user, IPermissionChecker permissionChecker)
		{
			this.sessID = sessID;
			this.user = user;
			this.permissionChecker = permissionChecker;
		}

		/// <summary>
		/// Регистрирует фабрику шлюза для интерфейса T.
		/// </summary>
		public void RegisterGateway<T>(Func<T> factory) where T : class
		{
			lock (gateways)
			{
				// Wraps the typed factory so both overloads store the same Func<object> form.
				factories[typeof(T)] = delegate { return factory(); };
				// Removes the cached gateway so the next GetGateway uses the new factory.
				gateways.Remove(typeof(T));
			}
		}

		/// <summary>
		/// Регистрирует фабрику шлюза для интерфейса gatewayInterface.
		/// </summary>
		public void RegisterGateway(Type gatewayInterface, Func<object> factory)
		{
			lock (gateways)
			{
				factories[gatewayInterface] = factory;
				gateways.Remove(gatewayInterface);
			}
		}

		public T GetGateway<T>() where T : class
		{
			// Checked before taking the lock, so a call running at the same moment as Close can
			// still get a gateway.
			if (closed)
			{
				throw new InvalidOperationException("Сессия закрыта.");
			}
			lock (gateways)
			{
				object gateway;
				if (!gateways.TryGetValue(typeof(T), out gateway))
				{
					Func<object> factory;
					if (!factories.TryGetValue(typeof(T), out factory))
					{
						throw new NotSupportedException(String.Format("Шлюз {0} не зарегистрирован.", typeof(T).FullName));
					}
					// Runs inside the lock. A factory that calls GetGateway on the same thread
					// re-enters the lock and does not block.
					gateway = factory();
					gateways[typeof(T)] = gateway;
				}
				return (T)gateway;
			}
		}

		public IPermissionChecker PermissionChecker
		{
			get { return permissionChecker; }
		}

		public IUser User
		{
			get { return user; }
		}

		public int SessID
		{
			get { return sessID; }
		}

		public bool IsClosed
		{
			get { return closed; }
		}

		public void Close()
		{
			// A second Close returns here, so Closed is raised only once.
			if (closed)
			{
				return;
			}
			closed = true;
			lock (gateways)
			{
				gateways.Clear();
			}
			if (Closed != null)
			{
				Closed(this, EventArgs.Empty);
			}
		}
	}
}
