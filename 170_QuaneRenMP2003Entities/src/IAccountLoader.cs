namespace QuaneRen.MP2003.Entities
{
	/// <summary>
	/// Догружает тип и валюту счета по требованию.
	/// </summary>
	public interface IAccountLoader
	{
		AccountType GetAccountType(Account account);

		Currency GetCurrency(Account account);
	}
}
