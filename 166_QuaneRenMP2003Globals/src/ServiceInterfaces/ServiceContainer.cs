/*
 * Keeps one service object per type key in a dictionary. Every access locks on that dictionary, so
 * several threads may register and look up at once. RegisterService accepts only objects that
 * implement the key type. GetService<T> looks up by exactly typeof(T), with no search over base
 * types.
 */
using System;
using System.Collections.Generic;

namespace QuaneRen.MP2003.Globals.ServiceInterfaces
{
	/// <summary>
	/// Потокобезопасная реализация <see cref="IServiceContainer"/>: словарь «тип интерфейса —
	/// экземпляр сервиса».
	/// </summary>
	public class ServiceContainer : IServiceContainer
	{
		#region Members

		private readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

		#endregion

		#region IServiceContainer members

		public void RegisterService(Type serviceType, object service)
		{
			if (serviceType == null)
				throw new ArgumentNullException("serviceType");
			if (service == null)
				throw new ArgumentNullException("service");
			// Сервис должен реализовывать тип, под которым он зарегистрирован, иначе GetService
			// не сможет его привести.
			if (!serviceType.IsInstanceOfType(service))
				throw new ArgumentException(string.Format("Service {0} does not implement {1}.",
					service.GetType().FullName, serviceType.FullName), "service");

			lock (services)
			{
				// Registering the same type again replaces the earlier service without an error.
				services[serviceType] = service;
			}
		}

		public T GetService<T>()
		{
			object service;
			lock (services)
			{
				if (!services.TryGetValue(typeof(T), out service))
					return default(T);
			}
			// The cast happens outside the lock. It matches because RegisterService checked the
			// instance against this same key type.
			return (T)service;
		}

		public bool Contains(Type serviceType)
		{
			if (serviceType == null)
				return false;
			lock (services)
			{
				return services.ContainsKey(serviceType);
			}
		}

		#endregion
	}
}
