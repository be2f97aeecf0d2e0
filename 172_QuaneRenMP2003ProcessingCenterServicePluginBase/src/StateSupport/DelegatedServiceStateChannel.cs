using System;

namespace QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.StateSupport
{
	/// <summary>
	/// Channel of states which passes the user's reaction on a state to a delegate
	/// </summary>
	public class DelegatedServiceStateChannel : ServiceStateChannel
	{
		/// <summary>
		/// Method reacting on a state
		/// </summary>
		public delegate void StateReactionDelegate(ServiceState serviceState);

		private StateReactionDelegate reaction;

		/// <summary>
		/// Constructs object
		/// </summary>
		/// <param name="name">Channel name</param>
		/// <param name="visible">Whether the channel is shown</param>
		/// <param name="capacity">How many last states are kept</param>
		/// <param name="reaction">Method reacting on a state</param>
		public DelegatedServiceStateChannel(string name, bool visible, int capacity, StateReactionDelegate reaction)
			: base(name, visible, capacity)
		{
			if (reaction == null)
			{
				throw new ArgumentNullException("reaction");
			}

			this.reaction = reaction;
		}

		public override void ProceedStateReaction(ServiceState serviceState)
		{
			reaction(serviceState);
		}
	}
}
