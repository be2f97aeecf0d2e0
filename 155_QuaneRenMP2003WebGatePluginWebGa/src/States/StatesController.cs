/*
 * Holds the nested states of one cashier session and enforces their order. The common state comes
 * first, a table view can be opened on top of it, and an order edit or an order creation can be
 * opened on top of the table view. Each transition checks which states exist and throws
 * StateException when called out of order. Exiting disposes the state and clears its field so it
 * can be entered again. Dispose unwinds from the innermost state outward.
 */
using System;
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.SessionSupport;
using QuaneRen.MP2003.CommonUnits.DataAccess;

namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.States
{
    /// <summary>
    /// Обеспечивает управление состоянием подключения
    /// каждого рабочего места кассы.
    /// </summary>
    class StatesController : IDisposable
    {
        #region Public ctor
        public StatesController() { }
        #endregion

        #region Public methods
        public void Initialize(
            int sAreaId,
            UserSessionImplementation userSession)
        {
            // The non-null common state marks that Initialize has already run, so a second call
            // throws StateException.
            if (commonState != null) throw new StateException();
            if (userSession == null) throw new ArgumentNullException("userSession");
            this.sAreaId = sAreaId;
            this.userSession = userSession;
            // The common state is created here and is never replaced until Dispose.
            this.commonState = new CommonState(userSession);
        }

        public CommonState GetCommonState()
        {
            if (commonState == null) throw new StateException();
            return commonState;
        }

        public TableViewState GetTableViewState()
        {
            if (tableViewState == null) throw new StateException();
            return tableViewState;
        }

        public OrderEditState GetOrderEditState()
        {
            if (orderEditState == null) throw new StateException();
            return orderEditState;
        }

        public void EnterTableViewState(
            int hallId,
            int tableId,
            IDbAccessContext context)
        {
            if (context == null) throw new ArgumentNullException("context");
            // A table view needs the common state and must not overlap another table view or an
            // order edit. Any other combination throws StateException, and no state changes.
            if (commonState == null || tableViewState != null || orderEditState != null)
            {
                throw new StateException();
            }
            tableViewState = new TableViewState(hallId, tableId, userSession, context); 
        }
        public void ExitTableViewState()
        {
            // Refused while an order edit is open, so the order edit has to be exited first.
            if (commonState == null || tableViewState == null || orderEditState != null)
            {
                throw new StateException();
            }
            tableViewState.Dispose();
            tableViewState = null;
        }

        public void EnterOrderEditState(int orderNumber)
        {
            if (commonState == null || tableViewState == null || orderEditState != null)
            {
                throw new StateException();
            }
            try
            {
                // The hall and the table come from the open table view, so the order is always
                // tied to the table on screen.
                orderEditState = new OrderEditState(
                    tableViewState.HallId,
                    tableViewState.TableId,
                    orderNumber,
                    userSession);
            }
            catch (SupportEntities.PrintException)
            {
                throw;
            }
        }

        /// <summary>
        /// Creates a new order for a chair at the current table. If OrderEditState throws
        /// PermissionException, the table view is also exited when needToExitToHallViewState is
        /// true, and the exception is rethrown. Any other exception leaves the table view open.
        /// </summary>
        public void EnterOrderCreateState(int chairId, bool needToExitToHallViewState)
        {
            if (commonState == null || tableViewState == null || orderEditState != null)
            {
                throw new StateException();
            }
            try
            {
                orderEditState = new OrderEditState(
                    tableViewState.HallId,
                    tableViewState.TableId,
                    userSession,
                    chairId);
            }
            catch (SupportEntities.PermissionException)
            {
                if (needToExitToHallViewState)
                {
                    // This runs while orderEditState is still null, so ExitTableViewState's checks
                    // pass and the table view is disposed.
                    ExitTableViewState();
                }
                throw;
            }
        }
        public void ExitOrderEditState()
        {
            if (commonState == null || tableViewState == null || orderEditState == null)
            {
                throw new StateException();
            }
            orderEditState.Dispose();
            orderEditState = null;
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// The order matters: ExitTableViewState refuses while an order edit exists, so the order
        /// edit is closed first. Fields are nulled as states close, so a second Dispose call does
        /// nothing.
        /// </summary>
        public void Dispose()
        {
            if (orderEditState != null)
                ExitOrderEditState();
            if (tableViewState != null)
                ExitTableViewState();
            if (commonState != null)
            {
                commonState.Dispose();
                commonState = null;
            }
        }
        #endregion

        #region private fields
        private CommonState commonState;
        private TableViewState tableViewState;
        private OrderEditState orderEditState;
        private int sAreaId;
        private UserSessionImplementation userSession;
        #endregion
    }
}
