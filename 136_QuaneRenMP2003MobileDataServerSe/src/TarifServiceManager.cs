/*
 * Controls the tariff service's lifecycle through one process-wide instance. Creating it registers
 * TarifService as a remoting singleton, and Start and Stop toggle the flag that TarifServiceImpl
 * checks before each operation. Only the first successful Start initializes tariffication; later
 * restarts reuse the loaded profile and the open devices.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting;

using QuaneRen.Globals;
using static QuaneRen.Globals.Threads.SafeThread;

using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.ServiceInterfaces;
using static QuaneRen.MP2003.Globals.LogEventCodes;

namespace QuaneRen.MP2003.MobileDataServer.Service.Tariffication
{
	internal class TarifServiceManager: IRunableService
	{
		private static TarifServiceManager tarifServiceMgr;

		private bool isRunning;
		/// <summary>
		/// Stays true until a Start completes, so if InitTariffication throws, the next Start tries
		/// initialization again.
		/// </summary>
		private bool isFirstStart = true;

		private EventHandler<EndEventArgs> serviceEndEvent;

		private TarifServiceManager()
		{
			// Runs once, since the instance is built once; TarifService objects then answer remote
			// calls under the TarifficationService name.
			RemotingConfiguration.RegisterWellKnownServiceType(
						typeof(TarifService),
						ServiceInterfaceNames.TarifficationService,
						WellKnownObjectMode.Singleton);
		}

		[MethodImplAttribute(MethodImplOptions.Synchronized)]
		internal static TarifServiceManager GetUniqueInstance()
		{
			if (tarifServiceMgr == null)
			{
				tarifServiceMgr = new TarifServiceManager();
			}
			return tarifServiceMgr;
		}

		#region IRunableService members

		public void Start()
		{
			try
			{
				if (this.isRunning)
				{
					throw new MPOnlineException(CultureStrings.ServiceAlreadyStarted);
				}

				if (this.isFirstStart)
				{
					TarifServiceImpl.GetUniqueInstance().InitTariffication();
				}

				this.isRunning = true;
				this.isFirstStart = false;

				Log.Write(String.Format("{0}.{1}",
									CultureStrings.TariffServiceName,
									CultureStrings.ServiceStart),
								Log.MessageType.Information,
								MPLogInfoHolder.GetLogInfo(PDTService.ServiceLifeCycle));
			}
			catch (Exception e)
			{
				// Failures, including the already-started case, are logged both as an exception
				// and as a lifecycle error entry, then rethrown to the caller.
				Log.Write(e, this);

				Log.Write(String.Format("{0}.{1}",
									CultureStrings.TariffServiceName,
									e.Message),
								Log.MessageType.Error,
								MPLogInfoHolder.GetLogInfo(PDTService.ErrorServiceLifeCycle));

				throw;
			}
		}

		/// <summary>
		/// Only clears the flag and logs; devices stay open and session records are left unchanged,
		/// and the next Start does not initialize again.
		/// </summary>
		public void Stop()
		{
			this.isRunning = false;

			Log.Write(String.Format("{0}.{1}",
								CultureStrings.TariffServiceName,
								CultureStrings.ServiceStop),
							Log.MessageType.Information,
							MPLogInfoHolder.GetLogInfo(PDTService.ServiceLifeCycle));
		}

		public bool IsRunning
		{
			get
			{
				return this.isRunning;
			}
		}

		public event EventHandler<EndEventArgs> EndService
		{
			add
			{
				this.serviceEndEvent += value;
			}
			remove
			{
				this.serviceEndEvent -= value;
			}
		}

		#endregion IRunableService members
	}
}
