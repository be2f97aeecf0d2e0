using System;
using QuaneRen.MP2003.TSServer.RemoteAccess;
using QuaneRen.MP2003.ManagmentConsole.ServiceManagerBase;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.EventsSupport;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.StateSupport;
using QuaneRen.Globals.Forms;

namespace QuaneRen.MP2003.TSServer.TSServerPlugin.ServerInteract
{
    /// <summary>
    /// Аргументы, передающиеся с событием, несущим состояние сервера.
    /// </summary>
    internal class ServerStateEventArgs : EventArgs
    {
        /// <summary>
        /// Состояние сервера.
        /// </summary>
        private ServerState serverState;

        /// <summary>
        /// Инициализирует новый экземпляр аргументов.
        /// </summary>
        /// <param name="serverState">Состояние сервера.</param>
        public ServerStateEventArgs(ServerState serverState)
        {
            // A null state is rejected so that handlers can read ServerState without checking for
            // null.
            if (serverState == null)
                throw new ArgumentNullException("serverState");
            this.serverState = serverState;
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
