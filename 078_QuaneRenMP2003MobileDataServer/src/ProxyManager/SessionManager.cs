/*
 * Turns each device connection into its own session and tracks those sessions. The device
 * manager's accept event creates a SessionServer that shares the business logic manager and the
 * client ID list. Each session is kept in sessionList until its end event removes it. Whether the
 * manager counts as running comes only from the business logic manager. Stop must refuse new
 * connections, stop every session, wait for the list to empty and only then stop the business
 * logic manager; device, session and registration events are passed on to this class's own
 * subscribers.
 */
using System;
using System.Collections;
using QuaneRen.Globals.Threads;

namespace QuaneRen.MP2003.MobileDataServer.ProxyManager
{
	///<summary>Решает обязанности установления соединений с МТД и создания объектов для
	/// дальнейшего обслуживания каждого клиента</summary>
	public class SessionManager:IDisposable
	{
		private readonly SessionManagerModeEnum mode;
		private Devices.IO.Device.DeviceManager deviceManager;
		private Proxy.BusinessLogicManager businessLogicManager;

		///<summary>Обуъект, обеспечивающий синхронизацию операций запуска/остановки сервиса</summary>
		private object startStopMonitor = new object();

		///<summary>Сведения о текущих сессиях доступа</summary>
		private ArrayList sessionList = new ArrayList();

		private SessionClientIDList sessionClientIDList = new SessionClientIDList();

		///<summary>Признак того, что  ресурс освобождается</summary>
		private bool isDisposed;

		///<summary>Признак того, что служба находится в процессе останова</summary>
		private bool isStopping;

		///<summary>Для СТС3.5 время ожидания в мс, за которое пакет обрабатывается
		/// (совпадает со временем жизни пакета и равно 30c)</summary>
		private const int scavangerMlsTimeout = 1000 * 30;

		///<summary>Событие смерти сессии</summary>
		public event EndSessionEventHandler EndSessionEvent;

		///<summary>Событие смерти работы с устройствами</summary>
		public event EndDeviceEventHandler EndDeviceEvent;

		///<summary>Событие регистрации соединения клиентом</summary>
		public event SessionServer.RegisterClientEventHandler RegisterClientEvent;

		///<summary>Конструктор</summary>
		public SessionManager(SessionManagerModeEnum mode)
		{
			this.mode = mode;
			deviceManager = new Devices.IO.Device.DeviceManager();
			deviceManager.AcceptEvent += new Devices.IO.Device.DeviceManager.AcceptEventHandler(OnDeviceAccept);
			deviceManager.EndDeviceEvent += new Devices.IO.Device.DeviceManager.EndDeviceEventHandler(OnEndDeviceEvent);
			businessLogicManager = new Proxy.BusinessLogicManager(mode);
		}

		///<summary>Запустить менеджер сессий</summary>
		public void Start()
		{
			lock(startStopMonitor)
			{
				CheckDisposed();

				if(IsRunning)
				{
					throw new SessionException(CultureStrings.SessionManagerAlreadyRunning);
				}

				// Reset so that connections accepted after an earlier Stop are not refused by
				// CheckIsStopping.
				isStopping = false;
				businessLogicManager.Start();
			}
		}

		///<summary>Остановить менеджер сессий</summary>
		public void Stop()
		{
			lock(startStopMonitor)
			{
				CheckDisposed();

				if(!IsRunning)
				{
					return;
				}

				// Set before the session list is locked, so OnDeviceAccept throws for any
				// connection that arrives from now on.
				isStopping = true;

				deviceManager.StopService();

				lock(sessionList.SyncRoot)
				{
					foreach(SessionServer sessionServer in sessionList)
					{
						sessionServer.AsyncStop();
					}
				}

				// Sessions leave the list only through OnEndSessionEvent, so this loop polls every
				// 100 ms under the list lock until that handler has removed all of them.
				while(true)
				{
					System.Threading.Thread.Sleep(100);

					lock(sessionList.SyncRoot)
					{
						if(sessionList.Count == 0)
						{
							break;
						}
					}
				}

				// Stopped last because OnEndSessionEvent calls CheckIsRunning; if the business
				// logic manager stopped first, the ending sessions would throw there and never be
				// removed, and the loop above would never exit.
				businessLogicManager.Stop();
			}
		}

		///<summary>Работает ли менеджер сессий</summary>
		public bool IsRunning
		{
			get
			{
				// Running state is not stored here; Start and Stop change it only through the
				// business logic manager.
				return businessLogicManager.IsRunning;
			}
		}

		///<summary>Оистить все объекты</summary>
		public void Dispose()
		{
			if(isDisposed)
			{
				return;
			}

			// Runs while isDisposed is still false, so CheckDisposed inside Stop does not throw; a
			// second Dispose returns at the check above.
			Stop();
			deviceManager.AcceptEvent -= new Devices.IO.Device.DeviceManager.AcceptEventHandler(OnDeviceAccept);
			deviceManager.EndDeviceEvent -= new Devices.IO.Device.DeviceManager.EndDeviceEventHandler(OnEndDeviceEvent);
			isDisposed = true;
		}

		///<summary>Менеджер устройств</summary>
		public Devices.IO.Device.DeviceManager DeviceManager
		{
			get
			{
				CheckDisposed();
				return deviceManager;
			}
		}

		public SessionClientIDList SessionClientIDList
		{
			get
			{
				CheckDisposed();
				return sessionClientIDList;
			}
		}

		///<summary>Число установленных сессий</summary>
		public int ActiveSessionsAmount
		{
			get
			{
				CheckDisposed();

				lock(sessionList.SyncRoot)
				{
					return sessionList.Count;
				}
			}
		}

		///<summary>Сохранить параметры</summary>
		public Hashtable Settings
		{
			set
			{
				CheckDisposed();
				businessLogicManager.Settings = value;
			}
		}

		protected virtual void OnEndSession(SessionServer.EndEventArgs args)
		{
			if(EndSessionEvent != null) EndSessionEvent(this, args);
		}

		protected virtual void OnEndDevice(EndDeviceEventArgs args)
		{
			if(EndDeviceEvent != null) EndDeviceEvent(this, args);
		}

		protected virtual void OnRegisterClient(SessionServer.RegisterClientEventArgs args)
		{
			if(RegisterClientEvent != null) RegisterClientEvent(this, args);
		}

		private void OnEndDeviceEvent(object sender, Devices.IO.Device.DeviceManager.EndDeviceEventArgs args)
		{
			CheckDisposed();
			CheckIsRunning();

			// Rewraps the device event with the device manager that sent it, so subscribers see
			// which manager the device belonged to.
			OnEndDevice(new EndDeviceEventArgs(args.IsErr, args.Exception, args.DeviceServer, (Devices.IO.Device.DeviceManager)sender));
		}

		private void OnRegisterClientEvent(object sender, SessionServer.RegisterClientEventArgs args)
		{
			CheckDisposed();
			CheckIsRunning();

			OnRegisterClient(args);
		}

		private void OnDeviceAccept(object sender, Devices.IO.Device.DeviceManager.AcceptEventArgs args)
		{
			CheckDisposed();
			CheckIsRunning();
			CheckIsStopping();

			// Built outside the list lock; the session threads share the business logic manager
			// and the client ID list.
			SessionServer sessionServer = new SessionServer(mode, args.DeviceClient, businessLogicManager, sessionClientIDList);

			lock(sessionList.SyncRoot)
			{
				// Checked again under the lock to close a race with Stop. If Stop set the flag
				// after the first check, this throws. If this lock is taken first, the session is
				// added before Stop walks the list, so Stop still reaches it.
				CheckIsStopping();
				sessionList.Add(sessionServer);
				sessionServer.EndEvent += new SafeThread.EndEventHandler(OnEndSessionEvent);
				sessionServer.RegisterClientEvent += new SessionServer.RegisterClientEventHandler(OnRegisterClientEvent);
				// Started only after both handlers are attached, so a thread that ends at once
				// still raises OnEndSessionEvent and leaves the list.
				sessionServer.Start();
			}
		}

		private void OnEndSessionEvent(object sender, SafeThread.EndEventArgs args)
		{
			CheckDisposed();
			CheckIsRunning();

			SessionServer sessionServer = (SessionServer)sender;

			lock(sessionList.SyncRoot)
			{
				sessionList.Remove(sessionServer);

				sessionServer.EndEvent -= new SafeThread.EndEventHandler(OnEndSessionEvent);
				sessionServer.RegisterClientEvent -= new SessionServer.RegisterClientEventHandler(OnRegisterClientEvent);
			}

			// Assumes that every SessionServer raises its end event with
			// SessionServer.EndEventArgs; any other argument type fails this cast.
			OnEndSession((SessionServer.EndEventArgs)args);
		}

		private void CheckDisposed()
		{
			if(isDisposed)
			{
				throw new ObjectDisposedException(GetType().ToString());
			}
		}

		private void CheckIsRunning()
		{
			if(!IsRunning)
			{
				throw new SessionException(CultureStrings.SessionManagerIsNotRunning);
			}
		}

		private void CheckIsStopping()
		{
			if(isStopping)
			{
				throw new SessionException(CultureStrings.SessionManagerIsStopping);
			}
		}

		public delegate void EndSessionEventHandler(object sender, SessionServer.EndEventArgs args);

		public delegate void EndDeviceEventHandler(object sender, EndDeviceEventArgs args);

		/// <summary>
		/// Carries the device manager along with the error state, exception and device server
		/// inherited from the base arguments.
		/// </summary>
		public class EndDeviceEventArgs:Devices.IO.Device.DeviceManager.EndDeviceEventArgs
		{
			protected readonly Devices.IO.Device.DeviceManager deviceManager;

			public EndDeviceEventArgs(bool isErr, Exception exception, Devices.IO.Device.DeviceServer deviceServer, Devices.IO.Device.DeviceManager deviceManager):base(isErr, exception, deviceServer)
			{
				this.deviceManager = deviceManager;
			}

			public Devices.IO.Device.DeviceManager DeviceManager
			{
				get
				{
					return deviceManager;
				}
			}
		}
	}
}
