/*
 * Holds one process-wide set of the plugin's three data gateways. Initialize checks all three for
 * null and then replaces the whole holder in a single assignment, so a reader of Instance gets
 * either the complete old set or the complete new set, never a mix. Instance throws until
 * Initialize has run at least once, and IsInitialized lets callers check before they ask for it.
 */
using System;

namespace QuaneRen.MP2003.WebGate.Plugin.WebGateSqlCore.DataAccess
{
	/// <summary>
	/// Хранилища плагина, заданные один раз (Initialize) реализациями для его базы данных.
	/// </summary>
	public sealed class DBInterfacesFactory
	{
		/// <summary>
		/// Only writers in Initialize take this lock; readers take no lock and read the instance
		/// reference once.
		/// </summary>
		private static readonly object syncRoot = new object();
		private static DBInterfacesFactory instance;

		private readonly IConnectionGateway connectionGateway;
		private readonly IGroupGateway groupGateway;
		private readonly IFunctionGateway functionGateway;

		private DBInterfacesFactory(IConnectionGateway connectionGateway, IGroupGateway groupGateway, IFunctionGateway functionGateway)
		{
			this.connectionGateway = connectionGateway;
			this.groupGateway = groupGateway;
			this.functionGateway = functionGateway;
		}

		public static bool IsInitialized
		{
			get { return instance != null; }
		}

		/// <summary>
		/// Задаёт хранилища; повторный вызов заменяет прежние.
		/// </summary>
		public static void Initialize(IConnectionGateway connectionGateway, IGroupGateway groupGateway, IFunctionGateway functionGateway)
		{
			if (connectionGateway == null)
				throw new ArgumentNullException("connectionGateway");
			if (groupGateway == null)
				throw new ArgumentNullException("groupGateway");
			if (functionGateway == null)
				throw new ArgumentNullException("functionGateway");
			lock (syncRoot)
			{
				instance = new DBInterfacesFactory(connectionGateway, groupGateway, functionGateway);
			}
		}

		/// <exception cref="InvalidOperationException">Хранилища не заданы.</exception>
		public static DBInterfacesFactory Instance
		{
			get
			{
				// The static field is read once into a local, so the null check and the return
				// both see the same object even if Initialize replaces it in between.
				DBInterfacesFactory result = instance;
				if (result == null)
					throw new InvalidOperationException(CoreStrings.FactoryIsNotInitialized);
				return result;
			}
		}

		public IConnectionGateway ConnectionGateway { get { return connectionGateway; } }
		public IGroupGateway GroupGateway { get { return groupGateway; } }
		public IFunctionGateway FunctionGateway { get { return functionGateway; } }
	}
}
