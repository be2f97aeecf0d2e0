/*
 * Handles a request to unlock a card. It takes the card key from request item 1, loads that card,
 * sets its Locked field to 0 with a new update number, saves it, and only then deletes the
 * request. Every failed check records a problem on the request through RequestManager and throws
 * RequestExecutionAbortException instead of deleting it.
 */
using System;
using System.Data;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DbExecutors;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Entities.RequestEntities;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.SAMRequestService.RequestEntities;

namespace QuaneRen.MP2003.SAMRequestService.RequestImplementation
{
    /// <summary>
    /// Class UnlockCard
    /// </summary>
    internal class UnlockCard : RequestExecutorBase
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="UnlockCard"/> class.
        /// </summary>
        /// <param name="request">The request.</param>
        public UnlockCard(SAMRequest request)
            : base(request, RequestType.UnlockCard)
        {
        }
        #endregion

        #region RequestExecutorBase Members
        /// <summary>
        /// Does all needed checks.
        /// </summary>
        public override void Execute()
        {
            // checking
            SAMRequestItem dCardIdItem = CheckPKRequestItemForEditingDeleting(1, SyncConst.DCard.TableName, SyncConst.DCard.DCardID);
            // Unlike the client key, the card key is used as the item string without conversion.
            DCardDbExecutor dCardExc = new DCardDbExecutor(ContextManager, false);
            DataTable dt = dCardExc.LoadByID(dCardIdItem.Value);
            dt.TableName = SyncConst.DCard.TableName;
            // If no card has this key, the request is marked RecordIsNotExist and execution aborts
            // before any update number is drawn.
            if (dt.Rows.Count < 1)
            {
                string message = CultureStrings.RequestRowIsAbsence;
                RequestManager.MarkRequestAsProblem(
                    Request,
                    RequestUpdateNumberCodes.SAIsUnkown,
                    ProblemRequestType.RecordIsNotExist,
                    message);
                throw new RequestExecutionAbortException(Request, message);
            }
            DataRow row = dt.Rows[0];
            // The row is written even when the card is already unlocked, so each run still takes a
            // new update number.
            int updateNum = DataPumpManager.GetNextValue(SyncConst.DCard.TableName);
            row[SyncConst.UpdateNumField] = updateNum;
            row[SyncConst.DCard.Locked] = 0;
            // The request is removed only after the save succeeds.
            dCardExc.Save(dt);

            // delete request
            RequestManager.DeleteRequest(Request);
        }
        #endregion
    }
}
