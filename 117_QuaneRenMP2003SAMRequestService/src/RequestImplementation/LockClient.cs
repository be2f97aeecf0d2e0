/*
 * Handles a request to lock an existing client. The key from request item 1 is converted to int,
 * the client row is loaded, IsLocked is set to 1 with a new update number, and the row is saved
 * before the request is deleted. Each failed check marks the request as a problem and throws
 * RequestExecutionAbortException, which leaves the request undeleted.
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
    /// Class LockClient
    /// </summary>
    internal class LockClient : RequestExecutorBase
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="LockClient"/> class.
        /// </summary>
        /// <param name="request">The request.</param>
        public LockClient(SAMRequest request)
            : base(request, RequestType.LockClient)
        {
        }
        #endregion

        #region RequestExecutorBase Members
        /// <summary>
        /// Does all needed checks.
        /// </summary>
        public override void Execute()
        {
            // primary key checks
            SAMRequestItem clntIdItem = CheckPKRequestItemForEditingDeleting(1, SyncConst.Clnt.TableName, SyncConst.Clnt.ClntID);
            // A key that SAMRequestItemHelper cannot convert to int marks the request
            // WrongDataFormat and aborts before any database read.
            int clntId = ConvertToInt(clntIdItem);
            ClientDbExecutor clntExc = new ClientDbExecutor(ContextManager, false);
            DataTable dt = clntExc.LoadByID(clntId);
            dt.TableName = SyncConst.Clnt.TableName;
            // A missing client marks the request RecordIsNotExist, and no update number is
            // requested.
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
            // Only the first loaded row is changed. The row gets the next value for the client
            // table even if it is already locked.
            DataRow row = dt.Rows[0];
            int updateNum = DataPumpManager.GetNextValue(SyncConst.Clnt.TableName);
            row[SyncConst.UpdateNumField] = updateNum;
            row[SyncConst.Clnt.IsLocked] = 1;
            // Deleting the request after Save means a failed save keeps the request.
            clntExc.Save(dt);

            // delete request
            RequestManager.DeleteRequest(Request);
        }
        #endregion
    }
}
