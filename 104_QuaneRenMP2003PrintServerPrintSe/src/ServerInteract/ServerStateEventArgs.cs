using System;

using QuaneRen.MP2003.PrintServer.RemoteAccess;

namespace QuaneRen.MP2003.PrintServer.PrintServerPlugin.ServerInteract
{
    /// <summary>
    /// Параметры события - сервер изменил своё состояние
    /// </summary>
    class ServerStateEventArgs : EventArgs
    {
        private ServerState serverState;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="serverState">состояние сервера</param>
        public ServerStateEventArgs(ServerState serverState)
        {
            // Null is rejected here, so handlers can rely on ServerState never being null;
            // RaiseChangeStateEvent substitutes an empty ServerState for that reason.
            if (serverState == null)
            {
                throw new ArgumentNullException("serverState");
            }
            this.serverState = serverState;
        }

        /// <summary>
        /// Состояние сервера
        /// </summary>
        public ServerState ServerState
        {
            get { return serverState; }
        }
    }
}
