using System;
using System.Windows.Forms;

namespace QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.DivisionSupport
{
	/// <summary>
	/// Operation mode of the console: a control that the modes controller shows one at a time.
	/// </summary>
	public abstract class CommonMode : IDisposable
	{
		/// <summary>
		/// Mode control
		/// </summary>
		protected Control control;

		/// <summary>
		/// Mode control (docked into the console by the modes controller)
		/// </summary>
		public Control Control
		{
			get { return control; }
		}

		/// <summary>
		/// Called when the mode is added to the modes controller
		/// </summary>
		public virtual void Launch()
		{
		}

		/// <summary>
		/// Called when the mode becomes current
		/// </summary>
		/// <returns><b>false</b> if the mode refuses to become current</returns>
		public virtual bool EnterMode()
		{
			return true;
		}

		/// <summary>
		/// Called when another mode is to become current
		/// </summary>
		/// <param name="targetMode">Mode which is to become current</param>
		/// <returns><b>false</b> if the mode refuses to be left</returns>
		public virtual bool ExitMode(CommonMode targetMode)
		{
			return true;
		}

		/// <summary>
		/// Releases the mode control
		/// </summary>
		public virtual void Dispose()
		{
			if (control != null)
			{
				control.Dispose();
				control = null;
			}
		}
	}
}
