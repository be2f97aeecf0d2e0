/*
 * View-side contract for plain or modal display, cursor toggling, controller info and a ViewShowed
 * event.
 */
using System;

namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers
{
	public interface IGuiPresenter : IPresenter
	{
		void Show();
		void Hide();
		void ShowModal();

		void ShowCursor();
		void HideCursor();

		ControllerInfo ControllerInfo { get; }
		event EventHandler ViewShowed;
	}
}
