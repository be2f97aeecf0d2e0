using System;
using System.Text;
using QuaneRen.Globals;
using QuaneRen.MP2003.CommonUnits.MonitoredPoolSupport;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.WebGate.Plugin.ClientFormsPlugin.SettingsSupport;
using QuaneRen.MP2003.WebGate.Plugin.ClientFormsPluginConstants;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.Authentication;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.ApplicationLayer;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.SettingsSupport;

namespace QuaneRen.MP2003.WebGate.Plugin.ClientFormsPlugin.ApplicationLayer
{
  /// <summary>
  /// Утилита для запуска сервисов.
  /// </summary>
  /// <remarks>
  /// Последняя версия: MP v.5.0.
  /// </remarks>
  internal sealed class ServicesLauncher
  {

    /// <summary>
    /// Семафор для блокировки определенных разделов кода.
    /// </summary>
    object locker = new object();

    #region Поля

    /// <summary>
    /// Экземпляр утилиты - QuaneRen.MP2003.WebGate.Plugin.ClientFormsPlugin.ApplicationLayer.ServicesLauncher.
    /// </summary>
    static ServicesLauncher instance = null;

    /// <summary>
    /// The field is volatile so that Launched can read the current value without taking the lock.
    /// </summary>
    private volatile bool isLaunched = false;
    /// <summary>
    /// Настройки плагина.
    /// </summary>
    private ClientFormsPluginSettings settings = null;
    
    /// <summary>
    /// Пул менеджеров контекста доступа к БД.
    /// </summary>
    private ContextManagerPool dbContextManagerPool = null;

    /// <summary>
    /// Контроллер профиля КМ.
    /// </summary>
    private ProfileController profileController = null;

    /// <summary>
    /// Фабрика сервисов для слоя приложения.
    /// </summary>
    private ServicesFactoryImplementation servicesFactory = null;

    /// <summary>
    /// Хранилище сессий пользователей.
    /// </summary>
    private UserSessionStorage userSessionStorage = null;

    /// <summary>
    /// Кодировка данных WEB-шлюза.
    /// </summary>
    private Encoding webGateEncoding = null;
    
    #endregion //Поля

    #region Конструктор

    /// <summary>
    /// Initializes a new instance of the <see cref="ServicesLauncher"/> class.
    /// </summary>
    private ServicesLauncher()
    {
      // The factory is created once and lives as long as the instance. Start and stop only swap
      // its session storage, so ServicesFactory is never null.
      servicesFactory = new ServicesFactoryImplementation();
    }
    
    #endregion //Конструктор

    #region Свойства
    /// <summary>
    /// Экземпляр утилиты - QuaneRen.MP2003.WebGate.Plugin.ClientFormsPlugin.ApplicationLayer.ServicesLauncher.
    /// </summary>
    /// <value>
    /// <c>Экземпляр утилиты - QuaneRen.MP2003.WebGate.Plugin.ClientFormsPlugin.ApplicationLayer.ServicesLauncher.</c>.
    /// </value>
    public static ServicesLauncher Instance
    {
      get
      {
        if(instance == null)
          instance = new ServicesLauncher();
        return instance;
      }
    }

    /// <summary>
    /// Кодировка данных WEB-шлюза.
    /// </summary>
    /// <value>Кодировка данных WEB-шлюза.</value>
    public Encoding WebGateEncoding
    {
      get { return webGateEncoding; }
      set { webGateEncoding = value; }
    }

    /// <summary>
    /// Сервисы запущены?
    /// </summary>
    /// <value>
    /// <c>true</c> - сервисы запущены; иначе, <c>false</c>.
    /// </value>
    public bool Launched
    {
      get { return isLaunched;  }
    }

    /// <summary>
    /// Настройки плагина.
    /// </summary>
    /// <value>Настройки плагина.</value>
    public ClientFormsPluginSettings Settings
    {
      get 
      {
        // The first read triggers a load from the database. If that load fails, this getter throws
        // MPException.
        if(settings == null)
          LoadSettings();
        return settings;
      }
      // Assigning settings here does not save them to the database. The running pool and sessions
      // keep the values they were started with.
      set { settings = value; }
    }

    /// <summary>
    /// Пул менеджеров контекста доступа к БД.
    /// </summary>
    /// <value>Пул менеджеров контекста доступа к БД.</value>
    public ContextManagerPool DbContextManagerPool
    {
      get { return dbContextManagerPool; }
    }

    /// <summary>
    /// Код ККМ.
    /// </summary>
    /// <value>Код ККМ.</value>
    public int SystemId
    {
      get { return MPLogInfoHolder.LogParam.SystemID; }
    }

    /// <summary>
    /// Контроллер профиля КМ.
    /// </summary>
    /// <value>Контроллер профиля КМ.</value>
    public ProfileController ProfileController
    {
      get { return profileController; }
    }

    /// <summary>
    /// Фабрика сервисов для слоя приложения.
    /// </summary>
    /// <value>Фабрика сервисов для слоя приложения.</value>
    public ServicesFactory ServicesFactory
    {
      get { return servicesFactory; }
    }
    
    #endregion //Свойства
    
    #region Методы

    /// <summary>
    /// Запустить сервисы (фабрику сервисов, пул менеджеров контекста и др.).
    /// </summary>
    public void StartServices()
    {
      lock(locker)
      {
        // A second start without a stop is rejected. A stop followed by a start is allowed.
        if(isLaunched)
          throw new InvalidOperationException(CultureStrings.ServicesAreRunning);

        // Settings already set through the property or loaded earlier are reused, not read again
        // from the database.
        if(settings == null)
          LoadSettings();

        dbContextManagerPool = new ContextManagerPool(settings.DataBaseName, settings.ServerName, settings.DbType, 
                                                           settings.Login, settings.Password);

        profileController = new ProfileController();
        // The profile is loaded through the pool created just above, before PoolSize is applied
        // further down.
        profileController.Load(dbContextManagerPool, settings.ProfileId);

        userSessionStorage = new UserSessionStorage();
        servicesFactory.UserSessionStorage = userSessionStorage;
        // -1 is passed for each disabled option. For example, if UseUserSessionStorageMonitor is
        // false, TimerPeriod becomes -1 and the timer below is not started.
        userSessionStorage.TimerPeriod = settings.UseUserSessionStorageMonitor ?
                                         settings.UserSessionStorageMonitorTimerPeriod : -1;
        userSessionStorage.SessionGlobalLifePeriod = settings.UseUserSessionGlobalLifePeriod ? 
                                                     settings.UserSessionGlobalLifePeriod : -1;
        userSessionStorage.SessionUsageLifePeriod = settings.UseUserOutOfUseLifePeriod ? 
                                                    settings.UserOutOfUseLifePeriod : -1;

        if(settings.UseUserSessionStorageMonitor)
          userSessionStorage.StartTimer();

        dbContextManagerPool.PoolSize = settings.DbPoolMaxSize;
        
        if(settings.UseDbPoolMonitorPeriod)
        {
          // Settings hold milliseconds. For example, a period of 60000 gives a monitor tick once a
          // minute.
          dbContextManagerPool.TimerPeriod = TimeSpan.FromMilliseconds(settings.DbPoolMonitorPeriod);
          dbContextManagerPool.ItemOutOfUseLimit = TimeSpan.FromMilliseconds(settings.DbAccessorOutUseTimeLimit);
          dbContextManagerPool.StartTimer();
        }

        // This is set only after every step above has succeeded. If any step throws, Launched
        // stays false and StartServices can be called again.
        isLaunched = true;
      }
    }

    /// <summary>
    /// Остановить сервисы (фабрику сервисов, пул менеджеров контекста и др.).
    /// </summary>
    public void StopServices()
    {
      lock(locker)
      {
        if(!isLaunched)
          throw new InvalidOperationException(CultureStrings.ServicesAreNotRunning);

        // Stopping releases the session storage and the database context pool. The next start
        // creates a new pool and a new profile controller.
        dbContextManagerPool.StopTimer();
        dbContextManagerPool.Dispose();
        dbContextManagerPool = null;
        userSessionStorage.StopTimer();
        userSessionStorage.Dispose();
        userSessionStorage = null;
        servicesFactory.UserSessionStorage = null;
        isLaunched = false;
      }
    }

    /// <summary>
    /// Загрузить настройки.
    /// </summary>
    public void LoadSettings()
    {
      lock(locker)
      {
        IMPDataBase database = null;
        try
        {
          database = new MPBaseMediator();
          // Each load or save opens its own database connection through a new mediator.
          database.Open(null, false, false);
          var loader = new DbSerializationSettingsController<ClientFormsPluginSettings>(new SettingsConsumer(), database);
          settings = loader.LoadSettings();
        }
        catch(Exception ex)
        {
          Log.Write(new Exception(CultureStrings.LoadSettingsError, ex), Log.MessageType.Error, this);
          // On failure the settings field keeps its previous value. The original error is kept as
          // the inner exception.
          throw new MPException(CultureStrings.UnableToLoadSettings, ex);
        }
        finally
        {
          if(database != null) database.Close();
        }
      }
    }

    /// <summary>
    /// Сохранить настройки.
    /// </summary>
    /// <param name="eSettings">Настройки.</param>
    public void SaveSettings(BasicSettings eSettings)
    {
      lock(locker)
      {
        IMPDataBase database = null;
        try
        {
          // Any other BasicSettings type fails this cast. The catch below rethrows it as
          // MPException.
          ClientFormsPluginSettings _settings = (ClientFormsPluginSettings) eSettings;

          database = new MPBaseMediator();
          database.Open(null, false, false);
          var saver = new DbSerializationSettingsController<ClientFormsPluginSettings>(new SettingsConsumer(), database);
          saver.SaveSettings(_settings);

          // A clone is stored only after the save succeeds. Later edits to the caller's object
          // therefore do not reach the launcher.
          settings = (ClientFormsPluginSettings) _settings.Clone();
        }
        catch(Exception ex)
        {
          Log.Write(new Exception(CultureStrings.SaveSettingsError, ex), Log.MessageType.Error, this);
          throw new MPException(CultureStrings.UnableToSaveSettings, ex);
        }
        finally
        {
          if(database != null) database.Close();
        }
      }
    }
    
    #endregion //Методы
  }
}
