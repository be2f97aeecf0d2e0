using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.Gateways
{
	/// <summary>
	/// Типы счетов (ACCOUNTTYPE).
	/// </summary>
	public interface IAccountTypeGateway
	{
		AccountType LoadByID(int accountTypeID);

		AccountType[] LoadAll();
	}
}
