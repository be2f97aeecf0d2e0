/*
 * Abstract factory for the services that request handling needs: a module executor tied to a user
 * session, a response builder for each module name, a pooled database accessor and the user
 * session storage.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.WebPartCore.ApplicationLayer
{
    using System;

    using QuaneRen.MP2003.CommonUnits.MonitoredPoolSupport;
    using QuaneRen.MP2003.WebGate.Plugin.WebPartCore;
    using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.Authentication;
    using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.CommonDataAccess;
    using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.Execution;

    /// <summary>
    /// Holds no state or logic; subclasses decide how each service is created and whether instances
    /// are shared between calls.
    /// </summary>
    public abstract class ServicesFactory
    {
        /// <summary> Возвращает экземпляр исполнителя модуля. </summary> 
        public abstract CommonModule GetModuleExecutor(String moduleName, Guid userSessionGuid);

        /// <summary> Возвращает экземпляр процессора ответов на запрос методом POST. </summary> 
        public abstract IResponseBuilder GetResponseBuilder(String moduleName);

        public abstract MonitoredLeasePoolBounder<IDbAccessor> GetPooledAccessor();

        public abstract IUserSessionStorage GetUserSessionStorage();        
    }
}
