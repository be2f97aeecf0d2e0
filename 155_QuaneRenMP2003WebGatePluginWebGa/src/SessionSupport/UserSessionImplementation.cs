/*
 * Represents one cashier's session and the state it has reached in the SCD service. The
 * constructor only records the cashier id and creates an empty StatesController. Initialize must
 * follow before any state property or transition is used, because it creates the common state and
 * the RestaurantServiceExecutor. After that, every Enter/Exit call and every state getter is
 * passed straight to the StatesController, which checks the order of calls. Disposing the session
 * tears down every state that is still open and drops the controller.
 */
using System;

using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.Authentication;
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.States;
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.RestaurantServiceSupport;
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ApplicationLayer;

using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.SessionSupport
{
    /// <summary>
    /// Сессия пользователя, для которой определено ее состояние в системе SCD.
    /// </summary>
    class UserSessionImplementation : UserSession
    {
        #region ctors
        /// <summary>
        /// The user identifier goes to the base session and also becomes the cashier id. The state
        /// controller starts with no states, so CommonState, TableViewState and OrderEditState
        /// throw StateException until Initialize has run.
        /// </summary>
        public UserSessionImplementation(int userIdentifier)
            : base(userIdentifier)
        {
            this.cashierId = userIdentifier;
            statesController = new StatesController();
        }
        #endregion

        #region public methods
        /// <summary>
        /// Call this exactly once, after construction. A second call fails inside
        /// StatesController.Initialize with StateException, because the common state already
        /// exists. profileHelper and permisions are checked for null, but cashierName and sAreaId
        /// are stored as given.
        /// </summary>
        public void Initialize(
            int sAreaId,
            string cashierName,
            CashProfileHelper profileHelper,
            CashierGroup permisions)
        {
            if (profileHelper == null)
                throw new ArgumentNullException("profileHelper");
            if (permisions == null)
                throw new ArgumentNullException("permisions");

            this.sAreaId = sAreaId;
            this.cashierName = cashierName;
            this.profileHelper = profileHelper;
            this.permisions = permisions;

            // The controller gets this session, so the common state it creates is bound to this
            // cashier. RestaurantServiceExecutor stays null until the next statement, so the
            // executor is not yet set while this call runs.
            statesController.Initialize(this.sAreaId, this);
            restaurantServiceExecutor =
                new RestaurantServiceExecutor(
                    ServicesLauncher.Instance.RestaurantOnlineService
                    );
        }

        #endregion

        #region public props

        public int CashDeskId
        {
            get
            {
                // The machine id from the plugin settings is offset by the cashier id, so each
                // cashier appears to the service as a separate cash desk. For example, a setting
                // of 100 and cashier 7 give 107.
                return ServicesLauncher.Instance.Settings.CashDeskId + cashierId;
            }
        }
        public int CashierId
        {
            get { return cashierId; }
        }
        public string CashierName
        {
            get { return cashierName; }
        }
        public int SAreaId
        {
            get { return sAreaId; }
        }
        public int SessionId
        {
            get { return 1; }
        }
        public int WorkDayId
        {
            get { return 1; }
        }
        public RestaurantServiceExecutor RestaurantServiceExecutor
        {
            get { return restaurantServiceExecutor; }
        }
        public CashProfileHelper ProfileHelper
        {
            get { return profileHelper; }
        }
        public CashierGroup Permisions
        {
            get { return permisions;  }
        }

        /// <summary>
        /// These three getters throw StateException when the matching state has not been entered,
        /// instead of returning null.
        /// </summary>
        public CommonState CommonState
        {
            get { return statesController.GetCommonState(); }
        }
        public TableViewState TableViewState
        {
            get { return statesController.GetTableViewState(); }
        }
        public OrderEditState OrderEditState
        {
            get { return statesController.GetOrderEditState(); }
        }
        #endregion

        #region public state modification props
        /// <summary>
        /// Opens the table screen. StatesController refuses this with StateException if a table
        /// view or an order edit is already open.
        /// </summary>
        public void EnterTableViewState(int hallId, int tableId, IDbAccessContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");
            
            statesController.EnterTableViewState(hallId, tableId, context);
        }
        public void ExitTableViewState()
        {
            statesController.ExitTableViewState();
        }
        /// <summary>
        /// Both order-state entries require an open table view and no open order edit. The hall and
        /// table for the order are taken from that table view.
        /// </summary>
        public void EnterOrderEditState(int orderNumber)
        {
            statesController.EnterOrderEditState(orderNumber);
        }
        public void EnterOrderCreateState(int chairId, bool needToExitToHallViewState)
        {
            statesController.EnterOrderCreateState(chairId, needToExitToHallViewState);
        }
        public void ExitOrderEditState()
        {
            statesController.ExitOrderEditState();
        }
        #endregion

        #region
        /// <summary>
        /// The controller's Dispose closes the order edit, then the table view, then the common
        /// state. Setting the field to null afterwards makes any later state call on this session
        /// fail with a null reference.
        /// </summary>
        protected override void ProceedDisposing()
        {
            statesController.Dispose();
            statesController = null;
        }
        #endregion

        #region private fields

        private int cashierId;
        private string cashierName;
        private int sAreaId;

        private StatesController statesController;
        private RestaurantServiceExecutor restaurantServiceExecutor;
        private CashProfileHelper profileHelper;
        private CashierGroup permisions;
        #endregion
    }
}
