/*
 * Holds one process-wide print-server manager behind a remotable facade: Initialize builds the
 * static ServerManager together with the single ServerManagerInstanceHolder, and the Instance
 * property hands that holder out. Every public operation checks the static manager, logs and
 * throws InvalidOperationException when it is absent, and otherwise forwards the call unchanged
 * and returns the manager's result. Because both fields are static, any holder object, including
 * one built through the public constructor, reaches the same manager. Initialize must run before
 * Instance or any operation is used, and after Dispose clears both fields the operations throw
 * again until Initialize is called once more.
 */
namespace QuaneRen.MP2003.PrintServer
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using System.Runtime.Remoting;

	using QuaneRen.Globals;
	using QuaneRen.MP2003.DeviceSupport.Entities;
	using QuaneRen.MP2003.Globals;
	using QuaneRen.MP2003.PrintServer.PrintersSupport;
	using QuaneRen.MP2003.PrintServer.RemoteAccess;
	using QuaneRen.MP2003.PrintServer.Settings;
	using QuaneRen.MP2003.ProcessingCenter.RemoteServiceBase;

	/// <summary>
	/// Система управления печатью. Синглетон.
	/// </summary>
	internal sealed class ServerManagerInstanceHolder : MarshalByRefObject, IRemoteServer, IRemoteServiceBase, IDisposable
	{
		#region Static members

		/// <summary>
		/// Менеджер сервера.
		/// </summary>
		private static ServerManager serverManager = null;

		/// <summary>
		/// Единственный экземпляр.
		/// </summary>
		private static ServerManagerInstanceHolder instance = null;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ServerManagerInstanceHolder"/> class.
		/// </summary>
		public ServerManagerInstanceHolder()
			: base()
		{			
		}
		#endregion

		#region Properties
		
		/// <summary>
		/// Returns the holder created by Initialize; before Initialize, or after Dispose has
		/// cleared the field, reading it throws InvalidOperationException rather than returning
		/// null.
		/// </summary>
		public static ServerManagerInstanceHolder Instance
		{
			get
			{
				if (instance == null)
				{
					throw new InvalidOperationException(CultureStrings.ServerWasNotInitialized);
				}
				return instance;
			}
		}
		#endregion

		#region Static methods

		/// <summary>
		/// Инициализация.
		/// </summary>		
		public static void Initialize(MemoryLog memoryLog)
		{
			// Either field being set counts as already initialized, so a second call throws
			// instead of replacing the manager that existing callers reach.
			if (instance != null || serverManager != null)
			{
				throw new InvalidOperationException(CultureStrings.ServerWasAlreadyinitialized);
			}
			// The holder is stored before the manager is built, so if the ServerManager
			// constructor or its Initialize throws, instance stays set and a later Initialize call
			// is refused as already initialized.
			instance = new ServerManagerInstanceHolder();

			serverManager = new ServerManager(memoryLog);
			serverManager.Initialize();
		}
		#endregion

		#region IDisposable members

		/// <summary>
		/// Освобождение ресурсов.
		/// </summary>
		[SuppressMessage("Microsoft.Usage", "CA1816:CallGCSuppressFinalizeCorrectly")]
		public void Dispose()
		{
			// The manager is shared through a static field, so disposing any holder shuts it down
			// for every holder.
			serverManager.Dispose();
			serverManager = null;
			// Clearing both fields lets Initialize run again and makes Instance and every
			// operation throw until it does.
			instance = null;
		}
		#endregion

		#region Public members

		/// <summary>
		/// Запуск.
		/// </summary>
		public void Start()
		{
			// Each operation below repeats this guard: the message is logged at Info level and
			// then thrown, so a caller arriving before Initialize or after Dispose gets an
			// InvalidOperationException instead of a NullReferenceException.
			if (serverManager == null)
			{
				Log.Write(CultureStrings.ServerManagerInstanceWasNotCreated, Log.MessageType.Info, this);
				throw new InvalidOperationException(CultureStrings.ServerManagerInstanceWasNotCreated);
			}
			// The holder keeps no running flag of its own, so the manager decides what repeated
			// Start or Stop calls do.
			serverManager.Start();
		}

		/// <summary>
		/// Остановка.
		/// </summary>
		public void Stop()
		{
			if (serverManager == null)
			{
				Log.Write(CultureStrings.ServerManagerInstanceWasNotCreated, Log.MessageType.Info, this);
				throw new InvalidOperationException(CultureStrings.ServerManagerInstanceWasNotCreated);
			}
			serverManager.Stop();
		}

		/// <summary>
		/// Информация о текущем состоянии.
		/// </summary>
		public ServerState GetState()
		{
			if (serverManager == null)
			{
				Log.Write(CultureStrings.ServerManagerInstanceWasNotCreated, Log.MessageType.Info, this);
				throw new InvalidOperationException(CultureStrings.ServerManagerInstanceWasNotCreated);
			}
			return serverManager.GetState();
		}

		/// <summary>
		/// Загрузка основных параметров из настроек.
		/// </summary>
		public CommonSettings LoadSettings()
		{
			if (serverManager == null)
			{
				Log.Write(CultureStrings.ServerManagerInstanceWasNotCreated, Log.MessageType.Info, this);
				throw new InvalidOperationException(CultureStrings.ServerManagerInstanceWasNotCreated);
			}
			return serverManager.LoadSettings();
		}

		/// <summary>
		/// Сохранение выбранных настроек.
		/// </summary>
		public void SaveSettings(CommonSettings settings)
		{
			if (serverManager == null)
			{
				Log.Write(CultureStrings.ServerManagerInstanceWasNotCreated, Log.MessageType.Info, this);
				throw new InvalidOperationException(CultureStrings.ServerManagerInstanceWasNotCreated);
			}
			// The settings are passed on unchecked, so a null argument reaches the manager as it
			// is.
			serverManager.SaveSettings(settings);			
		}

		/// <summary>
		/// Получение списка принтеров.
		/// </summary>
		public IEnumerable<Device> LoadPrinters()
		{
			if (serverManager == null)
			{
				Log.Write(CultureStrings.ServerManagerInstanceWasNotCreated, Log.MessageType.Info, this);
				throw new InvalidOperationException(CultureStrings.ServerManagerInstanceWasNotCreated);
			}
			return serverManager.LoadPrinters();
		}

		/// <summary>
		/// Получение списка доступных драйверов.
		/// </summary>
		public IEnumerable<DriverDevice> GetDrivers()
		{
			if (serverManager == null)
			{
				Log.Write(CultureStrings.ServerManagerInstanceWasNotCreated, Log.MessageType.Info, this);
				throw new InvalidOperationException(CultureStrings.ServerManagerInstanceWasNotCreated);
			}
			return serverManager.GetDrivers();
		}

		/// <summary>
		/// Создается новый принтер с указанными драйверами.
		/// В данном случае нельзя использовать уже созданных Driverdevice,
		/// т.к. они пересоздаются, т.к.надо узнать настройки выбранного драйвера. 
		/// </summary>
		public Device CreateNewDevice(DriverDevice driverDevice)
		{
			if (serverManager == null)
			{
				Log.Write(CultureStrings.ServerManagerInstanceWasNotCreated, Log.MessageType.Info, this);
				throw new InvalidOperationException(CultureStrings.ServerManagerInstanceWasNotCreated);
			}
			// The driver description is handed straight to the manager, which builds and returns
			// the new device.
			return serverManager.CreateNewDevice(driverDevice);
		}

		/// <summary>
		/// Сохраняется переданный список принтеров.
		/// т.е. добавляются изменения а так же удаляются не указанные элементы в списке.
		/// </summary>
		public void SaveDevices(IEnumerable<Device> devices)
		{
			if (serverManager == null)
			{
				Log.Write(CultureStrings.ServerManagerInstanceWasNotCreated, Log.MessageType.Info, this);
				throw new InvalidOperationException(CultureStrings.ServerManagerInstanceWasNotCreated);
			}
			// The whole list goes to the manager in one call; the holder neither enumerates nor
			// copies it.
			serverManager.SaveDevices(devices);			
		}


		/// <summary>
		/// Действие с системным логом.
		/// </summary>
		public IEnumerable<SystemEvent> GetSysLogEvents(SystemEventFilter filter)
		{
			if (serverManager == null)
			{
				Log.Write(CultureStrings.ServerManagerInstanceWasNotCreated, Log.MessageType.Info, this);
				throw new InvalidOperationException(CultureStrings.ServerManagerInstanceWasNotCreated);
			}
			// The filter is passed through unchanged, so the manager alone decides which events
			// come back.
			return serverManager.GetSysLogEvents(filter);
		}

		/// <summary>
		/// Действие с шаблонами печати.
		/// </summary>
		public IEnumerable<PrintingTemplate> GetPrinterTemplates()
		{
			if (serverManager == null)
			{
				Log.Write(CultureStrings.ServerManagerInstanceWasNotCreated, Log.MessageType.Info, this);
				throw new InvalidOperationException(CultureStrings.ServerManagerInstanceWasNotCreated);
			}
			return serverManager.GetPrinterTemplates();
		}

		/// <summary>
		/// Печать сообщения через указанный принтер.
		/// </summary>
		public void ProceedPrinting(Device device, PrintingTemplate template, string message)
		{
			if (serverManager == null)
			{
				Log.Write(CultureStrings.ServerManagerInstanceWasNotCreated, Log.MessageType.Info, this);
				throw new InvalidOperationException(CultureStrings.ServerManagerInstanceWasNotCreated);
			}
			// The device, template and message reach the manager as given; the holder checks none
			// of them.
			serverManager.ProceedPrinting(device, template, message);
		}

		/// <summary>
		/// Тип системы.
		/// </summary>
		public SystemType SystemType
		{
			get
			{
				// The getter uses the same log-then-throw guard, so even reading the system type
				// needs an initialized manager.
				if (serverManager == null)
				{
					Log.Write(CultureStrings.ServerManagerInstanceWasNotCreated, Log.MessageType.Info, this);
					throw new InvalidOperationException(CultureStrings.ServerManagerInstanceWasNotCreated);
				}
				return serverManager.SystemType;
			}
		}		
		#endregion
	}
}
