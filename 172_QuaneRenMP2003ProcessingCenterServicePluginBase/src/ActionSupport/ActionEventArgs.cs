using System;

namespace QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.ActionSupport
{
	/// <summary>
	/// Data of <see cref="GUIAction.EnabledChanged"/>
	/// </summary>
	public class ActionEventArgs : EventArgs
	{
		private bool enabled;

		/// <summary>
		/// Constructs object
		/// </summary>
		/// <param name="enabled">New enabled state</param>
		public ActionEventArgs(bool enabled)
		{
			this.enabled = enabled;
		}

		/// <summary>
		/// New enabled state
		/// </summary>
		public bool Enabled
		{
			get { return enabled; }
		}
	}
}
