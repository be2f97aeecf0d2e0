/*
 * The results a form can close with, and the show, hide and result contract that controllers
 * expose.
 */
namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers
{
	public enum FormResult
	{
		Unknown,
		Ok,
		Cancel
	}

	public interface IGuiController
	{
		void Show();
		void Hide();

		ControllerInfo ControllerInfo { get; }

		FormResult FormResult { get; set; }
	}
}
