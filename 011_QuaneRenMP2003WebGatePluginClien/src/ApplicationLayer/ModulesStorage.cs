/*
 * Turns a module name from a request into a ready executor. It compares the name against each
 * known module name in turn. On the first match, it wraps a new instance of that module in an
 * ExecutionHandler, together with the caller's session id, the ServicesLauncher singleton's
 * services factory and the encoding for the packet body.
 * ServicesFactoryImplementation.GetModuleExecutor calls it with the launcher's WebGateEncoding.
 * Nothing is cached, so each call builds a new module and a new handler. A null or unrecognised
 * name ends in an ArgumentException, never a result.
 */
using System;
using System.Text;
using QuaneRen.Globals;
using QuaneRen.MP2003.WebGate.Plugin.ClientFormsPlugin.ModulesImplementation;

namespace QuaneRen.MP2003.WebGate.Plugin.ClientFormsPlugin.ApplicationLayer
{
  /// <summary>
  /// Модули плагина.
  /// </summary>
  /// <remarks>
  /// Последняя версия: MP v.5.0.
  /// </remarks>
  internal static class ModulesStorage
  {
    /// <summary>
    /// Получить обработчик модуля.
    /// </summary>
    /// <param name="moduleName">Имя модуля.</param>
    /// <param name="userSession">Сессия пользователя.</param>
    /// <param name="bodyParameterEncoder">Кодировка тела пакета.</param>
    /// <returns>Обработчик модуля.</returns>
    public static WebPartCore.Execution.CommonModule GetModuleExecutor(string moduleName, Guid userSession, Encoding bodyParameterEncoder) 
    {
      // A null name is rejected here with its own exception. Without this check it would match
      // none of the comparisons below and reach the final throw with the "doesn't exist" message
      // instead.
      if(moduleName == null)
        throw new ArgumentException("moduleName");

      // String == is an ordinal, case-sensitive comparison, so the incoming name must equal the
      // constant exactly, and a name that differs only in letter case matches no branch. The
      // branches are tried top to bottom and the first equal one wins. If two constants held the
      // same text, only the earlier module could ever be returned.
      if(moduleName == ClientFormsPluginConstants.GetAllClientsConstants.ModuleName)
        return new ExecutionHandler(new GetAllClients(), userSession, ServicesLauncher.Instance.ServicesFactory, bodyParameterEncoder);
      if(moduleName == ClientFormsPluginConstants.LogInConstants.ModuleName)
        return new ExecutionHandler(new LogIn(), userSession, ServicesLauncher.Instance.ServicesFactory, bodyParameterEncoder);
      // The handler also receives ServicesLauncher.Instance.ServicesFactory. The launcher creates
      // that factory in its private constructor, so it is not null even before StartServices has
      // run.
      if(moduleName == ClientFormsPluginConstants.LoadClientConstants.ModuleName)
        return new ExecutionHandler(new LoadClient(), userSession, ServicesLauncher.Instance.ServicesFactory, bodyParameterEncoder);
      if(moduleName == ClientFormsPluginConstants.UpdateClientConstants.ModuleName)
        return new ExecutionHandler(new UpdateClient(), userSession, ServicesLauncher.Instance.ServicesFactory, bodyParameterEncoder);
      if(moduleName == ClientFormsPluginConstants.CreateClientWithCardConstants.ModuleName)
        return new ExecutionHandler(new CreateClientWithCard(), userSession, ServicesLauncher.Instance.ServicesFactory, bodyParameterEncoder);
      if (moduleName == ClientFormsPluginConstants.LoadClientGroupConstants.ModuleName)
        return new ExecutionHandler(new LoadClientGroup(), userSession, ServicesLauncher.Instance.ServicesFactory, bodyParameterEncoder);
      if(moduleName == ClientFormsPluginConstants.GetCardsConstants.ModuleName)
        return new ExecutionHandler(new GetCards(), userSession, ServicesLauncher.Instance.ServicesFactory, bodyParameterEncoder);
      if(moduleName == ClientFormsPluginConstants.SetCardConstants.ModuleName)
        return new ExecutionHandler(new SetCard(), userSession, ServicesLauncher.Instance.ServicesFactory, bodyParameterEncoder);
      if (moduleName == ClientFormsPluginConstants.CreateCardConstants.ModuleName)
        return new ExecutionHandler(new CreateCard(), userSession, ServicesLauncher.Instance.ServicesFactory, bodyParameterEncoder);
      if (moduleName == ClientFormsPluginConstants.LoadClientFormsConstants.ModuleName)
        return new ExecutionHandler(new LoadClientForms(), userSession, ServicesLauncher.Instance.ServicesFactory, bodyParameterEncoder);
      if (moduleName == ClientFormsPluginConstants.LoadClientFormItemsConstants.ModuleName)
        return new ExecutionHandler(new LoadClientFormItems(), userSession, ServicesLauncher.Instance.ServicesFactory, bodyParameterEncoder);
      if (moduleName == ClientFormsPluginConstants.SaveClientFormItemConstants.ModuleName)
        return new ExecutionHandler(new SaveClientFormItem(), userSession, ServicesLauncher.Instance.ServicesFactory, bodyParameterEncoder);
      if (moduleName == ClientFormsPluginConstants.LogOutConstants.ModuleName)
        return new ExecutionHandler(new LogOut(), userSession, ServicesLauncher.Instance.ServicesFactory,
                                    bodyParameterEncoder);
      if (moduleName == ClientFormsPluginConstants.LoadAccountsConstants.ModuleName)
        return new ExecutionHandler(new LoadAccounts(), userSession, ServicesLauncher.Instance.ServicesFactory,
                                               bodyParameterEncoder);
      if (moduleName == ClientFormsPluginConstants.LoadSAreasConstants.ModuleName)
        return new ExecutionHandler(new LoadSAreas(), userSession, ServicesLauncher.Instance.ServicesFactory,
                               bodyParameterEncoder);
      if (moduleName == ClientFormsPluginConstants.CheckCardCodeConstants.ModuleName)
        return new ExecutionHandler(new CheckCardCode(), userSession, ServicesLauncher.Instance.ServicesFactory,
                               bodyParameterEncoder);
      if (moduleName == ClientFormsPluginConstants.CheckClientEmailConstants.ModuleName)
        return new ExecutionHandler(new CheckClientEmail(), userSession, ServicesLauncher.Instance.ServicesFactory,
                               bodyParameterEncoder);
      if (moduleName == ClientFormsPluginConstants.CheckClientPhoneConstants.ModuleName)
        return new ExecutionHandler(new CheckClientPhone(), userSession, ServicesLauncher.Instance.ServicesFactory,
                               bodyParameterEncoder);

      // This module's name comes from a member of the GetSales class itself rather than from the
      // constants class. It is checked only after every other name has failed to match.
      if (moduleName == GetSales.GetSalesName)
        return new ExecutionHandler(new GetSales(), userSession, ServicesLauncher.Instance.ServicesFactory,
                               bodyParameterEncoder);

      // Reached for any non-null name that equals none of the names above. The caller receives an
      // exception rather than a null executor.
      throw new ArgumentException("Such module doesn't exist in plugin!");
    }
  }
}
