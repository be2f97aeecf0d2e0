/*
 * Carries the ServerState that RaiseChangeStateEvent hands to OnStateChange subscribers; the
 * constructor rejects null, so handlers can read ServerState without a null check.
 */
using System;

namespace QuaneRen.MP2003.SAMRequestService.SAMRequestServicePlugin.ServerOperating
{
    /// <summary>
    /// Аргументы события, генерируемого при изменения состояния узла управления.
    /// <see cref="ServerState"/> 
    /// </summary>
    public class ServerStateEventArgs: EventArgs
    {
        public ServerStateEventArgs(ServerState serverState)
        {
            if (serverState == null)
            {
                throw new ArgumentNullException("serverState");
            }
            this.serverState = serverState;
        }

        private ServerState serverState;

        public ServerState ServerState
        {
            get { return serverState; }
        }
    }
}
