// Stand-in for the cash desk's domain service (QuaneRen.MP2003.CashDesk.CashDeskSys.Domain), the host that loads the
// device drivers. The cash desk isn't in this tree; this gives the drivers what they ask of it: the current cash
// profile, whose parameters stay empty because no cash desk loads them.
namespace QuaneRen.MP2003.CashDesk.CashDeskSys.Domain
{
    public class CashDeskDomainService
    {
        private static readonly CashDeskDomainService uniqueInstance = new CashDeskDomainService();
        private readonly CashProfile currentCashProfile = new CashProfile();

        public static CashDeskDomainService GetUniqueInstance()
        {
            return uniqueInstance;
        }

        public CashProfile CurrentCashProfile
        {
            get { return currentCashProfile; }
        }
    }

    public class CashProfile
    {
        private readonly CashParameters parameters = new CashParameters();

        public CashParameters Parameters
        {
            get { return parameters; }
        }
    }

    public class CashParameters
    {
        public string AdminPassword
        {
            get { return string.Empty; }
        }
    }
}
