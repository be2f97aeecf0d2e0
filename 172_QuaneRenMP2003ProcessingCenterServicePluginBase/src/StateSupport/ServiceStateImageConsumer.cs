using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.StateSupport
{
	/// <summary>
	/// Shows the states passed by a sink on a state image, and passes the user's click on the
	/// image back to the sink
	/// </summary>
	public class ServiceStateImageConsumer : IDisposable
	{
		private ServiceStateControl control;
		private ServiceStateSink sink;

		private delegate void SetStateDelegate(Image image, string text);

		/// <summary>
		/// Constructs object. The caller attaches it to the sink.
		/// </summary>
		/// <param name="control">State image</param>
		/// <param name="sink">Sink of states</param>
		public ServiceStateImageConsumer(ServiceStateControl control, ServiceStateSink sink)
		{
			if (control == null)
			{
				throw new ArgumentNullException("control");
			}
			if (sink == null)
			{
				throw new ArgumentNullException("sink");
			}

			this.control = control;
			this.sink = sink;
			control.StateClick += new EventHandler(control_StateClick);
		}

		/// <summary>
		/// Shows state
		/// </summary>
		public void ShowState(ServiceState state)
		{
			SetState(state.Image16x16, state.Description);
		}

		/// <summary>
		/// Shows no state
		/// </summary>
		public void ShowNoState()
		{
			SetState(null, String.Empty);
		}

		private void SetState(Image image, string text)
		{
			ServiceStateControl target = control;
			if (target == null || target.IsDisposed)
			{
				return;
			}

			if (target.InvokeRequired)
			{
				target.BeginInvoke(new SetStateDelegate(target.SetState), new object[] { image, text });
			}
			else
			{
				target.SetState(image, text);
			}
		}

		private void control_StateClick(object sender, EventArgs e)
		{
			sink.ProceedStateReaction();
		}

		public void Dispose()
		{
			if (control != null)
			{
				control.StateClick -= new EventHandler(control_StateClick);
				sink.Detach(this);
			}
			control = null;
		}
	}
}
