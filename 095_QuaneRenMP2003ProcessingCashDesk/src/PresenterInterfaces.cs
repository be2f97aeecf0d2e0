namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.Accounts
{
	public interface IOpenAccountPresenter : IGuiPresenter
	{
	}
}

namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.MainForm
{
	public interface IAboutFormPresenter : IGuiPresenter
	{
	}

	public interface IHelpFormPresenter : IGuiPresenter
	{
	}

	public interface IExitFormPresenter : IGuiPresenter
	{
	}
}

namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.PrintManagement
{
	/// <summary>
	/// Окно вопроса об оплате при печати.
	/// </summary>
	public interface IPrintPresenter : IGuiPresenter
	{
	}
}

namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.Accounts
{
	/// <summary>
	/// Движение по счёту: пополнение, снятие, перемещение на другой счёт.
	/// </summary>
	public enum MovementType
	{
		Charge,
		Withdraw,
		Shifting
	}

	public interface IMovementAccountPresenter : IGuiPresenter
	{
	}

	public interface IFindAccountPresenter : IGuiPresenter
	{
	}
}

namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.ClosedLoop
{
	public interface ICloseDepositAccountPresenter : IGuiPresenter
	{
	}
}

namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.Profile
{
	public interface IPCashProfilePresenter : IGuiPresenter
	{
		/// <summary>
		/// Спрашивает пароль администратора; false - кассир отказался.
		/// </summary>
		bool ShowAdminPasswordView(out string password);
	}
}
