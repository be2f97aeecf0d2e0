using System;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.EventsSupport;
using QuaneRen.MP2003.TSServer.RemoteAccess;

namespace QuaneRen.MP2003.TSServer.TSServerPlugin.ServerInteract
{
    /// <summary>
    /// Аргументы, передающиеся с событием монитора.
    /// </summary>
    internal class ServiceMonitorEventArgs : EventArgs
    {
        /// <summary>
        /// Системное событие.
        /// </summary>
        private ServiceEvent monitorEvent;

        /// <summary>
        /// Состояние сервера.
        /// </summary>
        private ServerState serverState;

        /// <summary>
        /// Создает новый экземпляр аргументов.
        /// </summary>
        /// <param name="monitorEvent">Системное событие.</param>
        /// <param name="serverState">Состояние сервера.</param>
        public ServiceMonitorEventArgs(ServiceEvent monitorEvent, ServerState serverState)
        {
            // Both arguments are required so that handlers can use MonitorEvent and ServerState
            // without checking for null.
            if (monitorEvent == null)
                throw new ArgumentNullException("monitorEvent");
            if (serverState == null)
                throw new ArgumentNullException("serverState");
            this.monitorEvent = monitorEvent;
            // The monitor passes its current state object, which is replaced rather than modified
            // on the next poll, so handlers that keep it hold that poll's snapshot.
            this.serverState = serverState;
        }

        /// <summary>
        /// Возвращает системное событие.
        /// </summary>
        public ServiceEvent MonitorEvent
        {
            get { return monitorEvent; }
        }

        /// <summary>
        /// Возвращает состояние сервера.
        /// </summary>
        public ServerState ServerState
        {
            get { return serverState; }
        }
    }
}
