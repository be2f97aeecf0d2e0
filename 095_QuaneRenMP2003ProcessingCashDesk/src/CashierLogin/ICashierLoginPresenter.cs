namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.CashierLogin
{
	/// <summary>
	/// Окно входа кассира: пароль с клавиатуры или ключ/карта устройства авторизации.
	/// </summary>
	public interface ICashierLoginPresenter : IGuiPresenter
	{
	}
}
