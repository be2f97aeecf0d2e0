/*
 * Returns a new AccountServiceProxy, given the server location and timeout, as IAccountService.
 */
namespace QuaneRen.MP2003.ProcessingCenter.Service
{
	public class AccountFactory
	{
		public static IAccountService CreateRemoteService(string serverLocation, int timeout)
		{
			return new AccountServiceProxy(serverLocation, timeout);
		}
	}
}
