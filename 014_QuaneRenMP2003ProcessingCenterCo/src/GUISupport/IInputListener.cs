using System.Windows.Forms;

namespace QuaneRen.MP2003.ProcessingCenter.ConsoleBase.GUISupport
{
	/// <summary>
	/// Notifies listeners about events from input devices
	/// </summary>
	public interface IInputListener
	{
		/// <summary>
		/// Key and mouse activity are exposed as events for listeners to subscribe to.
		/// </summary>
		event KeyEventHandler KeyDown;
		event MouseEventHandler MouseMove;
	}
}
