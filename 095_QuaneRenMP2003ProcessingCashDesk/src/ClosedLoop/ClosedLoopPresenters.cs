namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.ClosedLoop
{
	/// <summary>
	/// Окно замкнутого контура: клиент, его счета и действия над ними.
	/// </summary>
	public interface IClosedLoopPresenter : IGuiPresenter
	{
	}

	/// <summary>
	/// Окно дополнительных услуг клиенту.
	/// </summary>
	public interface IAdditionalServicesPresenter : IGuiPresenter
	{
	}

	/// <summary>
	/// Окно открытия депозитных счетов.
	/// </summary>
	public interface IOpenDepositLoopPresenter : IGuiPresenter
	{
	}

	/// <summary>
	/// Окно открытия кредитных счетов.
	/// </summary>
	public interface IOpenCreditLoopPresenter : IGuiPresenter
	{
	}

	/// <summary>
	/// Окно пополнения счёта.
	/// </summary>
	public interface IChargeLoopPresenter : IGuiPresenter
	{
	}

	/// <summary>
	/// Окно закрытия кредитного счёта.
	/// </summary>
	public interface ICloseCreditAccountPresenter : IGuiPresenter
	{
	}

	/// <summary>
	/// Окно счетов-фактур клиента (возврат по счёту).
	/// </summary>
	public interface IInvoicesPresenter : IGuiPresenter
	{
	}
}
