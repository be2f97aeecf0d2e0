using System;
using System.Drawing;

namespace QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.ActionSupport
{
	/// <summary>
	/// Action which executes a delegate
	/// </summary>
	public class DelegatedAction : GUIAction
	{
		/// <summary>
		/// Method executed by the action
		/// </summary>
		public delegate void ActionDelegate();

		private ActionDelegate action;

		/// <summary>
		/// Constructs object
		/// </summary>
		/// <param name="name">Action name</param>
		/// <param name="image16x16">Small image</param>
		/// <param name="image32x32">Medium image</param>
		/// <param name="action">Method executed by the action</param>
		public DelegatedAction(string name, Image image16x16, Image image32x32, ActionDelegate action)
			: base(name, image16x16, image32x32)
		{
			if (action == null)
			{
				throw new ArgumentNullException("action");
			}

			this.action = action;
		}

		/// <summary>
		/// Executes the delegate, if the action is enabled
		/// </summary>
		public override void Execute()
		{
			if (Enabled)
			{
				action();
			}
		}
	}
}
