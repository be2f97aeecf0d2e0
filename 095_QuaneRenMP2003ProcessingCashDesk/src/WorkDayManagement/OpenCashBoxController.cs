using QuaneRen.MP2003.CommonUnits.SessionManagement;

namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.WorkDayManagement
{
	/// <summary>
	/// Открывает денежный ящик (через первичный принтер).
	/// </summary>
	public class OpenCashBoxController : CommonController
	{
		public OpenCashBoxController(ISession session)
			: base(session)
		{
		}

		public void OpenDrawer()
		{
			DeviceManager.PrintManager.OpenDrawer();
		}
	}
}
