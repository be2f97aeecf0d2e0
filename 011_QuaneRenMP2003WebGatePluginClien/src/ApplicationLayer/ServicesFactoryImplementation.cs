using System;
using QuaneRen.MP2003.CommonUnits.MonitoredPoolSupport;
using QuaneRen.MP2003.WebGate.Plugin.ClientFormsPlugin.ModulesImplementation;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.Authentication;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.ApplicationLayer;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.CommonDataAccess;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.Execution;

namespace QuaneRen.MP2003.WebGate.Plugin.ClientFormsPlugin.ApplicationLayer
{
  /// <summary>
  /// Доступ к сервисам слоя приложения.
  /// </summary>
  /// <remarks>
  /// Последняя версия: MP v.5.0.
  /// </remarks>
  internal sealed class ServicesFactoryImplementation : ServicesFactory
  {
    #region Поля
    
    /// <summary>
    /// Хранилище сессий пользователей.
    /// </summary>
    private UserSessionStorage userSessionStorage;
    
    #endregion //Поля

    #region Свойства

    /// <summary>
    /// Хранилище сессий пользователей.
    /// </summary>
    /// <value>Хранилище сессий пользователей.</value>
    public UserSessionStorage UserSessionStorage
    {
      get { return userSessionStorage; }
      // ServicesLauncher assigns this on start and sets it back to null on stop.
      set { userSessionStorage = value; }
    }
    
    #endregion //Свойства
    
    #region Методы

    /// <summary>
    /// Получить обработчик модуля.
    /// </summary>
    /// <param name="moduleName">Имя модуля.</param>
    /// <param name="userSessionGuid">Object ID сессии пользователя.</param>
    /// <returns>Обработчик модуля.</returns>
    public override CommonModule GetModuleExecutor(string moduleName, Guid userSessionGuid) 
    {
      // The encoding is read from the launcher on every call. A change to WebGateEncoding affects
      // only later requests, and the value stays null until something assigns it.
      return ModulesStorage.GetModuleExecutor(moduleName, userSessionGuid, ServicesLauncher.Instance.WebGateEncoding);
    }

    /// <summary>
    /// Получить объект для создания ответа.
    /// </summary>
    /// <param name="moduleName">Имя модуля.</param>
    /// <returns>Объект для создания ответа.</returns>
    public override IResponseBuilder GetResponseBuilder(string moduleName)
    {
      // The module name is ignored. Every module gets its own new ResponseBuilder.
      return new ResponseBuilder();
    }

    /// <summary>
    /// Получить пул обектов отвечающих за доступ к БД.
    /// </summary>
    /// <returns>Пул обектов отвечающих за доступ к БД.</returns>
    public override MonitoredLeasePoolBounder<IDbAccessor> GetPooledAccessor()
    {
      throw new Exception("The method or operation is not implemented.");
    }

    /// <summary>
    /// Получить хранилище сессий пользователей.
    /// </summary>
    /// <returns>Хранилище сессий пользователей.</returns>
    public override IUserSessionStorage GetUserSessionStorage()
    {
      // This returns null whenever services are stopped or were never started.
      return userSessionStorage;
    }
    
    #endregion //Методы
  }
  
}
