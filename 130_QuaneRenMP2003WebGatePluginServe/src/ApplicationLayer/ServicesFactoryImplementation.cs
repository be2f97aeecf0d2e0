/*
 * Supplies the server-monitor plug-in's services to the web part core. It builds module executors
 * by module name, hands out one response builder kind for every module, leases database accessors
 * from the shared SQL pool and returns the session storage held in a settable property. Each
 * GetModuleExecutor call builds a fresh set of modules, so requests share no module instances.
 * Only the session storage is state shared between calls.
 */
using System;

using QuaneRen.MP2003.CommonUnits.MonitoredPoolSupport;
using QuaneRen.MP2003.WebGate.Plugin.ServerMonitorPlugin.DataAccess;
using QuaneRen.MP2003.WebGate.Plugin.ServerMonitorPlugin.Execution;
using QuaneRen.MP2003.WebGate.Plugin.ServerMonitorPlugin.Launcher;
using QuaneRen.MP2003.WebGate.Plugin.ServerMonitorPlugin.ModulesImplementation;
using QuaneRen.MP2003.WebGate.Plugin.ServerMonitorPlugin.XmlResponseBuilders;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.ApplicationLayer;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.Authentication;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.CommonDataAccess;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.Execution;

namespace QuaneRen.MP2003.WebGate.Plugin.ServerMonitorPlugin.ApplicationLayer
{
    /// <summary>
    /// The monitor plug-in's services: a new module per request, found by its name; the SQL
    /// Server accessor pool; the session storage the launcher sets on start.
    /// </summary>
    internal sealed class ServicesFactoryImplementation : ServicesFactory
    {
        /// <summary>
        /// Stays null until set, so GetUserSessionStorage returns null before start and after stop.
        /// </summary>
        private UserSessionStorage userSessionStorage;

        /// <summary>
        /// ServicesLauncher assigns this on start and sets it back to null on stop.
        /// </summary>
        public UserSessionStorage UserSessionStorage
        {
            get { return userSessionStorage; }
            set { userSessionStorage = value; }
        }

        /// <summary>
        /// Scans a new module list with a case-sensitive comparison, and the first match wins. For
        /// example, "Login" matches but "login" throws ArgumentException with the formatted
        /// ModuleDoesNotExist message.
        /// </summary>
        public override CommonModule GetModuleExecutor(string moduleName, Guid userSessionGuid)
        {
            foreach (BaseMonitorModule module in CreateModules())
            {
                if (module.Name == moduleName)
                    return new ExecutionHandler(module, userSessionGuid, this, ServicesLauncher.Instance.WebGateEncoding);
            }
            throw new ArgumentException(string.Format(ApplicationLayerStrings.ModuleDoesNotExist, moduleName));
        }

        /// <summary>
        /// moduleName is ignored; every module gets a new ResponseBuilder.
        /// </summary>
        public override IResponseBuilder GetResponseBuilder(string moduleName)
        {
            return new ResponseBuilder();
        }

        public override MonitoredLeasePoolBounder<IDbAccessor> GetPooledAccessor()
        {
            // Each call returns a new bounder over the one shared pool instance.
            return SqlDataAccessorPool.Instance.CreateMonitoredLeasePoolBounder();
        }

        public override IUserSessionStorage GetUserSessionStorage()
        {
            return userSessionStorage;
        }

        /// <summary>
        /// Creating every module only to pick one costs thirteen allocations per lookup. The order
        /// matters only if two modules share a name.
        /// </summary>
        private static BaseMonitorModule[] CreateModules()
        {
            return new BaseMonitorModule[]
            {
                new Login(),
                new GetSystemEvents(),
                new GetSystemEventsAreas(),
                new GetSystemEventsCashiers(),
                new GetSystemEventsCodes(),
                new GetSystemEventsSystems(),
                new GetClientEvents(),
                new GetClientAreas(),
                new GetClientSystems(),
                new GetClientDirectoryEvents(),
                new GetClientDirectories(),
                new GetClientDirectoryAreas(),
                new GetClientDirectorySystems()
            };
        }
    }
}
