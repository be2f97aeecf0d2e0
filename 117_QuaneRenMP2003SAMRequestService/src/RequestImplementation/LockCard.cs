/*
 * Handles a request to lock an existing card. It reads the card key from request item 1, loads
 * that card, sets its Locked field to 1 with a new update number, saves it and then deletes the
 * request. Each failed check marks the request as a problem through RequestManager and throws
 * RequestExecutionAbortException, so the request is not deleted.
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
    /// Class LockCard
    /// </summary>
    internal class LockCard : RequestExecutorBase
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="LockCard"/> class.
        /// </summary>
        /// <param name="request">The request.</param>
        public LockCard(SAMRequest request)
            : base(request, RequestType.LockCard)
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
            // The card key goes to LoadByID as the raw item string, with no numeric conversion.
            DCardDbExecutor dCardExc = new DCardDbExecutor(ContextManager, false);
            DataTable dt = dCardExc.LoadByID(dCardIdItem.Value);
            dt.TableName = SyncConst.DCard.TableName;
            // An unknown card marks the request RecordIsNotExist and aborts before an update
            // number is requested.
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
            // The current lock value is not checked, so locking a card that is already locked
            // still writes the row with a new update number.
            int updateNum = DataPumpManager.GetNextValue(SyncConst.DCard.TableName);
            row[SyncConst.UpdateNumField] = updateNum;
            row[SyncConst.DCard.Locked] = 1;
            // The request is deleted only after Save returns, so an exception from Save leaves the
            // request in place.
            dCardExc.Save(dt);

            // delete request
            RequestManager.DeleteRequest(Request);
        }
        #endregion
    }
}
