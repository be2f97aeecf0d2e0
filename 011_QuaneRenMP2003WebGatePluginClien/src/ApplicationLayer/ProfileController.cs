using System;
using System.Collections.Generic;
using QuaneRen.Globals;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.CommonUnits.MonitoredPoolSupport;
using QuaneRen.MP2003.CommonUnits.Permissions;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.ProcessingCashDesk.DBAccess;
using QuaneRen.MP2003.ProcessingCashDesk.Entities.Profile;

namespace QuaneRen.MP2003.WebGate.Plugin.ClientFormsPlugin.ApplicationLayer
{
  /// <summary>
  /// Конроллер профиля КМ.
  /// </summary>
  /// <remarks>
  /// Последняя версия: MP v.5.0.
  /// </remarks>
  internal sealed class ProfileController
  {
    /// <summary>
    /// Профиль КМ, который использует плагин.
    /// </summary>
    private PCashProfile _profile;
    /// <summary>
    /// Код профиля.
    /// </summary>
    private int _profileId;

    /// <summary>
    /// Загрузить профиль.
    /// </summary>
    /// <param name="dbContextManagerPool">Пул менеджеров контекста БД.</param>
    /// <param name="profileId">Код профиля.</param>
    public void Load(ContextManagerPool dbContextManagerPool, int profileId)
    {
      if(dbContextManagerPool == null)
        throw new ArgumentNullException("dbContextManagerPool");

      // This is stored before the load is tried, so ProfileId reports the requested code even when
      // loading failed.
      _profileId = profileId;

      // Загружаем профиль по умолчанию, чтобы ассоциировались параметры в свойстве Parameters.
      PCashProfile.GetDefaultProfile();

      // Disposing the bounder ends the lease on the pooled context manager, even when the gateway
      // throws.
      using(var boundder = dbContextManagerPool.CreateMonitoredLeasePoolBounder())
      {
        IDbContextManager contextManager = boundder.MonitoredPooledItem;

        var profileGateway = new PCashProfileGateway(contextManager, new AllowAllPermissionChecker());

        // A failed load is only logged. _profile keeps its earlier value, which is null on a first
        // load. Every getter below then throws InvalidOperationException through CheckProfile.
        try
        {
          _profile = profileGateway.Load(profileId, new List<LocalProfile>(), 0);
        }
        catch(Exception ex)
        { Log.Write(ex, this); }
      }
    }

    /// <summary>
    /// Код профиля.
    /// </summary>
    /// <value>Код профиля.</value>
    public int ProfileId
    {
      get { return _profileId; }
    }

    /// <summary>
    /// Следует обновлять справочники клиентов на ККМ?
    /// </summary>
    /// <value><c>true</c> - следует обновлять справочники клиентов на ККМ; иначе, <c>false</c>.</value>
    public bool LocalClientUpdate
    {
      get 
      {
        CheckProfile();
        return _profile.Parameters[CashPvg.pvgCLIENT_LOCATION_UPDATE];
      }
    }

    /// <summary>
    /// Следует обновлять кэш карт клиентов на ККМ?
    /// </summary>
    /// <value><c>true</c> - следует обновлять кэш карт клиентов на ККМ; иначе, <c>false</c>.</value>
    public bool LocalCardUpdate
    {
      get 
      {
        CheckProfile();
        return _profile.Parameters[CashPvg.pvgCARD_LOCATION_UPDATE];
      }
    }

    /// <summary>
    /// Путь к серверу на котором должны выполнятся удаленные программы.
    /// </summary>
    /// <value>Путь к серверу на котором должны выполнятся удаленные программы.</value>
    public string RemoteServerPath
    {
      get 
      {
        CheckProfile();
        return _profile.Parameters[CashSPvg.spvgREMOTE_SERVER];
      }
    }

    /// <summary>
    /// Таймаут ожидания запуска удаленных программ.
    /// </summary>
    /// <value>Таймаут ожидания запуска удаленных программ в секундах.</value>
    public int RemoteServerTimeout
    {
      get
      {
        CheckProfile();
        // If the parameter has no integer value, this falls back to 5 seconds.
        return _profile.Parameters.GetIntParameter(CashPvg.pvgSERVER_TRY_INTERVAL) ?? 5;
      }
    }

    /// <summary>
    /// Проверить загружен ли профиль.
    /// </summary>
    private void CheckProfile()
    {
      // Every parameter getter calls this guard, so reading a setting before a successful Load
      // fails fast.
      if(_profile == null)
        throw new InvalidOperationException(CultureStrings.ProfileWasNotLoaded);
    }
  }
}
