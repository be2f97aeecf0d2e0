/*
 * Exposes the AccountService singleton to local callers as IAccountService.
 */
namespace QuaneRen.MP2003.ProcessingCenter.Service
{
    public class CoreAccountFactory
    {
        public static IAccountService CreateLocalService()
        {
            return AccountService.Instance;
        }
    }
}
