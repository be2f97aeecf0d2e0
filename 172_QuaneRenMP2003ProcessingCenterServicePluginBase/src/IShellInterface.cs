using System.Windows.Forms;

namespace QuaneRen.MP2003.ProcessingCenter.ServicePluginBase
{
	/// <summary>
	/// What the console offers to a plug-in.
	/// </summary>
	public interface IShellInterface
	{
		/// <summary>
		/// Disconnects the console from the service the plug-in works with.
		/// </summary>
		void DisconnectFromService();

		/// <summary>
		/// Top control of the console (owner of message boxes).
		/// </summary>
		Control TopControl
		{
			get;
		}

		/// <summary>
		/// Time-out of remote calls, in milliseconds.
		/// </summary>
		int RemotingCallTimeout
		{
			get;
		}

		/// <summary>
		/// Key pressed anywhere in the console.
		/// </summary>
		event KeyEventHandler KeyDown;

		/// <summary>
		/// Shows the form modally through the console (the console watches its activity and
		/// closes it on disconnection).
		/// </summary>
		DialogResult ShowDialog(Form form);

		/// <summary>
		/// Closes every modal form opened through <see cref="ShowDialog"/>.
		/// </summary>
		void CloseAllModalForms();
	}
}
