/*
 * Supplies the shared pieces the core web part asks for, all drawn from ServicesLauncher.Instance:
 * module executors from ModulesStorage, the launcher's session storage, and a new ResponseBuilder
 * on every call.
 */
using System;

using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.ApplicationLayer;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.Execution;
using QuaneRen.MP2003.CommonUnits.MonitoredPoolSupport;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.CommonDataAccess;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.Authentication;

namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ApplicationLayer
{
    internal class ServicesFactoryImplementation : ServicesFactory
    {
        #region ServicesFactory Members

        public override CommonModule GetModuleExecutor(string moduleName, Guid userSessionGuid)
        {
            return ModulesStorage.GetModuleExecutor(moduleName, userSessionGuid, ServicesLauncher.Instance.WebGateEncoding);
        }

        public override IUserSessionStorage GetUserSessionStorage()
        {
            // Returns null until StartServices has run, and again after StopServices.
            return ServicesLauncher.Instance.UserSessionStorage;
        }

        public override IResponseBuilder GetResponseBuilder(string moduleName)
        {
            return new ResponseBuilder();
        }

        /// <summary>
        /// Marked obsolete as an error, so code calling this override directly does not compile; a
        /// call that still reaches it throws InvalidOperationException.
        /// </summary>
        [Obsolete("This method should not be called in this plugin", true)]
        public override MonitoredLeasePoolBounder<IDbAccessor> GetPooledAccessor()
        {
            throw new InvalidOperationException();
        }

        #endregion
    }
}
