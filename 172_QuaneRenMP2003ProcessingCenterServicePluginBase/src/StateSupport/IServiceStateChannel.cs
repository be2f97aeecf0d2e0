using System;

namespace QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.StateSupport
{
	/// <summary>
	/// Channel of the states of a service part shown in the console status panel
	/// </summary>
	public interface IServiceStateChannel
	{
		/// <summary>
		/// Channel name
		/// </summary>
		string Name
		{
			get;
		}

		/// <summary>
		/// Whether the channel is shown
		/// </summary>
		bool Visible
		{
			get;
		}

		/// <summary>
		/// Current state or null
		/// </summary>
		ServiceState CurrentState
		{
			get;
		}

		/// <summary>
		/// When set, the next state is passed on even if it equals the current one
		/// </summary>
		bool ForcedProceedNextState
		{
			get;
			set;
		}

		/// <summary>
		/// Occurs when the channel takes a new state
		/// </summary>
		event EventHandler<ServiceStateEventArgs> StateChanged;

		/// <summary>
		/// Reacts on the user's request about a state (the user clicked the state image)
		/// </summary>
		void ProceedStateReaction(ServiceState serviceState);
	}
}
