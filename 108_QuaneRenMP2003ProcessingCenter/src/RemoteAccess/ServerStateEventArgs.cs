/*
 * Carries a ServerState to handlers of a server state change. The state is set once in the
 * constructor and exposed read-only, so a handler always gets a non-null state.
 */
using System;
using QuaneRen.Globals;
using QuaneRen.MP2003.Entities.RequestEntities;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ProcessingCenter.Service;
using QuaneRen.MP2003.ProcessingCenter.Settings;
using QuaneRen.MP2003.ProcessingCenter.RequestEntities;


namespace QuaneRen.MP2003.ProcessingCenter.RemoteAccess
{
	/// <summary>
	/// Arguments for ServerStateChanged event.
	/// </summary>
	public class ServerStateEventArgs: EventArgs
	{
		#region Private members
		/// <summary>
		/// Assigned only in the constructor, after the null check, so it is never null.
		/// </summary>
		private ServerState serverState;
		#endregion
		#region Constructors
		/// <exception cref="ArgumentNullException">serverState</exception>
		public ServerStateEventArgs(ServerState serverState)
		{
			// Rejecting null here lets handlers read ServerState without checking it.
			if (serverState == null) {
				throw new ArgumentNullException("serverState");
			}
			this.serverState = serverState;
		}
		#endregion
		#region Properties
		#region ServerState
		/// <summary>
		/// Server state.
		/// </summary>
		public ServerState ServerState {
			get { return this.serverState; }
		}
		#endregion
		#endregion
	}
}
