/*
 * Declares the view contracts that the cash-desk GUI controllers are typed with; most are empty
 * markers over IGuiPresenter, while the keyboard and profile views add the values a controller
 * reads back.
 */
namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.Accounts
{
	/// <summary>
	/// Empty interfaces still give each controller a distinct presenter type argument.
	/// </summary>
	public interface IOpenAccountPresenter : IGuiPresenter
	{
	}

	public interface IAccountsPresenter : IGuiPresenter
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
		/// <summary>
		/// Members take the implicit values 0, 1 and 2, so reordering them changes any stored
		/// numeric value.
		/// </summary>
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
	/// <summary>
	/// ShowAdminPasswordView returns the password through an out parameter, so every implementation
	/// must assign it even when the cashier refuses.
	/// </summary>
	public interface IPCashProfilePresenter : IGuiPresenter
	{
		/// <summary>
		/// Спрашивает пароль администратора; false - кассир отказался.
		/// </summary>
		bool ShowAdminPasswordView(out string password);
	}
}

namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.Keyboards
{
	using QuaneRen.Globals.Units;

	/// <summary>
	/// Экранная клавиатура суммы: введённая сумма и подтверждение.
	/// </summary>
	public interface IMoneyKeyboardPresenter : IGuiPresenter
	{
		/// <summary>
		/// Each keyboard view pairs its typed value with IsOk in the same shape: Money, int,
		/// Quantity or string.
		/// </summary>
		Money MoneyValue { get; }

		bool IsOk { get; }
	}

	public interface INumberKeyboardPresenter : IGuiPresenter
	{
		int NumberValue { get; }

		bool IsOk { get; }
	}

	public interface IQuantityKeyboardPresenter : IGuiPresenter
	{
		Quantity QuantityValue { get; }

		bool IsOk { get; }
	}

	/// <summary>
	/// Экранная буквенная клавиатура.
	/// </summary>
	public interface IKeyboardPresenter : IGuiPresenter
	{
		string StringValue { get; }

		bool IsOk { get; }
	}
}

namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.Client
{
	/// <summary>
	/// The client views likewise add no members.
	/// </summary>
	public interface ICardFormPresenter : IGuiPresenter
	{
	}

	public interface IClientFormPresenter : IGuiPresenter
	{
	}

	public interface IFindCardPresenter : IGuiPresenter
	{
	}

	public interface IFindClientPresenter : IGuiPresenter
	{
	}

	public interface IFormPresenter : IGuiPresenter
	{
	}

	public interface IFormListPresenter : IGuiPresenter
	{
	}
}
