/*
 * Loads one cash profile's parameter set from the database and exposes it, along with two boolean
 * flags read from it. LoadProfile leases a context manager from the shared pool, loads the
 * parameters through a gateway and hands the manager back. LoadProfile must run before any
 * property other than ProfileId is read, because the flags and ProfileParameters all read the
 * field it fills.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ApplicationLayer
{
    using QuaneRen.MP2003.CommonUnits.DataAccess;
    using QuaneRen.MP2003.Globals.CashDesk;
    using QuaneRen.MP2003.ProcessingCashDesk.DBAccess;
    using QuaneRen.MP2003.ProcessingCashDesk.Entities.Profile;
    using ExecutionSupport;

    internal class CashProfileHelper
    {
        private ContextManagerPool contextManagerPool;
        private CashParameters profileParameters;
        private int profileId;

        public CashProfileHelper( ContextManagerPool contextManagerPool )
        {
            if ( contextManagerPool == null )
            {
                throw new System.ArgumentNullException( "contextManagerPool" );
            }

            this.contextManagerPool = contextManagerPool;
        }

        public void LoadProfile( int profileId )
        {
            // The id is stored before loading, so ProfileId reports the requested id even when
            // Load throws.
            this.profileId = profileId;
            DbContextManager contextManager = null;
            try
            {
                // The lease sits inside the try, so a failed lease leaves contextManager null and
                // the finally block skips the release.
                contextManager = this.contextManagerPool.LeaseMonitoredItem();

                // The gateway gets a permission checker that allows every operation, so Load
                // applies no per-user permission filtering here.
                CashParametersGateway cashParametersGateway = new CashParametersGateway( contextManager,
                    new CommonUnits.Permissions.AllowAllPermissionChecker() );

                this.profileParameters = cashParametersGateway.Load( profileId );
            }
            finally
            {
                if ( contextManager != null )
                {
                    // Runs on both success and failure, so every manager leased here goes back to
                    // the pool exactly once.
                    this.contextManagerPool.ReleaseMonitoredItem( contextManager );
                }
            }
        }

        public bool UseAlternativeGroups
        {
            get
            {
                // Each flag is read by indexing the loaded parameter set with a CashPvg key.
                return this.profileParameters[ CashPvg.ApproachType1 ];
            }
        }

        public bool EditQuantityForPartialTypes
        {
            get
            {
                return this.profileParameters[ CashPvg.CanChQuantityPartCheck ];
            }
        }

        public int ProfileId
        {
            get
            {
                return this.profileId;
            }
        }

        public CashParameters ProfileParameters
        {
            get
            {
                // This guard makes reading the parameters before a successful LoadProfile an
                // InvalidOperationException rather than a null result.
                if ( this.profileParameters == null )
                {
                    throw new System.InvalidOperationException();
                }

                return this.profileParameters;
            }
        }
    }
}
