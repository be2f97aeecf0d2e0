using QuaneRen.MP2003.CommonUnits.SessionManagement;

namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.WorkDayManagement
{
	/// <summary>
	/// Открывает денежный ящик (через первичный принтер).
	/// </summary>
	public class OpenCashBoxController : GuiController<IOpenCashBoxPresenter>
	{
		public OpenCashBoxController(ISession session)
			: base(session)
		{
		}

		/// <summary>
		/// Кнопка меню кассира: окна нет, ящик открывается сразу.
		/// </summary>
		public override void Show()
		{
			OpenDrawer();
		}

		public void OpenDrawer()
		{
			DeviceManager.PrintManager.OpenDrawer();
		}
	}
}
