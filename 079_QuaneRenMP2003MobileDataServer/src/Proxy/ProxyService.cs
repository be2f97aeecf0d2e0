/*
 * Starts and stops the proxy by driving a SessionManager in mobile-proxy mode, and tracks a status
 * that goes Stoped → Starting → Started on success and Stoping → Stoped on Stop. Start turns each
 * unblocked device setting into a server and hands the MDS address and port to the session
 * manager. If starting fails, it rolls back to Stoped.
 */
using System;
using System.Collections;
using QuaneRen.Globals;
using QuaneRen.MP2003.MobileDataServer.Devices.IO.Device;
using static QuaneRen.MP2003.MobileDataServer.Devices.IO.SocketDevice.SocketClient;
using QuaneRen.MP2003.MobileDataServer.ProxyDomains.ProxyDomain;
using QuaneRen.MP2003.MobileDataServer.ProxyManager;

namespace QuaneRen.MP2003.MobileDataServer.Proxy
{
    /// <summary>
    /// Сервис прокси
    /// </summary>
    internal class ProxyService
    {
        /// <summary>
        /// Статус сервиса прокси
        /// </summary>
        private ProxyServiceStatus status;
        /// <summary>
        /// Менеджер сессий
        /// </summary>
        private SessionManager sessionManager;
        /// <summary>
        /// Заглушка блокировки
        /// </summary>
        private Object lockStatus;

        /// <summary>
        /// Конструктор
        /// </summary>
        internal ProxyService()
        {
            lockStatus = new Object();
            ServiceStatus = ProxyServiceStatus.Stoped;
            sessionManager = new SessionManager(SessionManagerModeEnum.eMobileProxy);
        }

        /// <summary>
        /// Статус сервиса прокси
        /// </summary>
        internal ProxyServiceStatus ServiceStatus
        {
            get
            {
                // Reads and writes of status share lockStatus, so threads that poll the status see
                // the latest value set by Start or Stop.
                lock (lockStatus)
                    return status;
            }
            private set
            {
                lock (lockStatus)
                {
                    if (status == value)
                        return;
                    status = value;
                }
            }
        }

        /// <summary>
        /// Старт сервиса прокси
        /// </summary>
        /// <param name="settings">Настройки сервиса доступа</param>
        internal void Start(ProxyServerSettings settings)
        {
            ServiceStatus = ProxyServiceStatus.Starting;
            // Clearing first means a repeated Start rebuilds the servers from the current settings
            // instead of adding to the earlier ones; blocked devices get no server.
            sessionManager.DeviceManager.Clear();
            foreach (BaseDeviceSettings deviceItem in settings.Devices)
                if (!deviceItem.IsBlocked)
                    sessionManager.DeviceManager.Add(deviceItem.CreateDeviceServer());
            SettingsProxy settingsProxy = new SettingsProxy(new Params(settings.MDSIPAddress, settings.MDSIPPort));
            Hashtable settingsDictionary = new Hashtable();
            // The proxy settings are stored under the type's full name as the key.
            settingsDictionary.Add(typeof(SettingsProxy).ToString(), settingsProxy);
            sessionManager.Settings = settingsDictionary;
            // sessionStarted records whether sessionManager.Start succeeded, so the catch stops
            // the session manager only if it was running, for example when
            // DeviceManager.StartService fails.
            bool sessionStarted = false;
            try
            {
                sessionManager.Start();
                sessionStarted = true;
                sessionManager.DeviceManager.StartService();
                ServiceStatus = ProxyServiceStatus.Started;
            }
            catch (Exception e)
            {
                Log.Write(e, null);
                if (sessionStarted)
                    sessionManager.Stop();
                ServiceStatus = ProxyServiceStatus.Stoped;
                // The original message and the exception itself are kept as the inner exception.
                throw new MDSProxyApplicationException(e.Message, e);
            }
        }

        /// <summary>
        /// Стоп сервиса прокси
        /// </summary>
        internal void Stop()
        {
            // The status reads Stoping while sessionManager.Stop runs and becomes Stoped only
            // after that call returns.
            ServiceStatus = ProxyServiceStatus.Stoping;
            sessionManager.Stop();
            ServiceStatus = ProxyServiceStatus.Stoped;
        }
    }
}
