using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.LicManager;
using QuaneRen.MP2003.Globals.ServiceInterfaces;
using QuaneRen.MP2003.MobileDataServer.Service;

namespace SstScoPlugin
{
    /// <summary>
    /// Служба сервера данных для мобильных устройств: сервер кассы самообслуживания (SST), как его
    /// находит и запускает MDS.
    /// </summary>
    public class SstScoServiceProvider : IMDSServiceProvider
    {
        /// <summary>Название службы.</summary>
        internal const string FriendlyName = "Касса самообслуживания (SST)";

        private readonly object _guard = new object();

        private IRunableService _runableService;

        #region IMDSServiceProvider Members

        public ErrorBounds[] ErrorBounds => new ErrorBounds[] {};

        /// <summary>
        /// Идентификатор службы; по нему сервер данных считает лицензию кассы (SynchronizationService).
        /// </summary>
        public string ServiceID => "SST_SCO_PROXY_SERVISE";

        public string ServiceFriendlyName => FriendlyName;

        /// <summary>Настройки - строки MDSICHECKCFG (как у плагина SCO), своего окна настроек нет.</summary>
        public IServiceSettingsProvider ServiceSettingsProvider => null;

        public IServiceExportProvider ServiceExportProvider => null;

        public IRunableService RunableService
        {
            get
            {
                lock (this._guard)
                {
                    return this._runableService ?? (this._runableService = SstScoServiceManager.GetUniqueInstance());
                }
            }
        }

        public void RegisterServiceContainer(IServiceContainer serviceContainer)
        {
        }

        public ILicConsumer LicConsumer => null;

        #endregion
    }
}
