/*
 * Runs one client form result request against the database. It first checks that the
 * synchronization profile allows new rows in the client form property table, that the client id is
 * present and found, and that each item exists for the form. It then writes one row per item and
 * deletes the request. A failed check marks the request as a problem through the request manager
 * and throws ClientFormRequestExecutionAbortException, so a failed request writes no rows and is
 * not deleted. The static resultTable holds only the column schema and is copied for each write.
 */
using System;
using System.Linq;
using QuaneRen.MP2003.SAMRequestService.ClientFormEntities;
using QuaneRen.MP2003.SAMRequestService.SupportServices;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.SynchronizationProfileSupport;
using System.Data;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DbExecutors;
using QuaneRen.MP2003.SAMRequestService.RequestEntities;
using QuaneRen.MP2003.CommonUnits.EntityBase;
using QuaneRen.MP2003.SAMRequestService.Settings;


namespace QuaneRen.MP2003.SAMRequestService.ClientFormProcessing
{
    /// <summary>
    /// Built for a single request; Execute is its only public entry point.
    /// </summary>
    internal class ClientFormExecutor
    {
        public ClientFormExecutor(SAMClientFormResult request,
                                ClientFormRequestManager requestManager,
                                DataPumpManager dataPumpManager,
                                SynchronizationProfileContainer profileContainer,
                                IDbContextManager contextManager,
                                SettingsContainer settings)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }
            if (requestManager == null)
            {
                throw new ArgumentNullException("requestManager");
            }
            if (dataPumpManager == null)
            {
                throw new ArgumentNullException("dataPumpManager");
            }
            if (profileContainer == null)
            {
                throw new ArgumentNullException("profileContainer");
            }
            if (contextManager == null)
            {
                throw new ArgumentNullException("contextManager");
            }
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }
            this.request = request;
            this.requestManager = requestManager;
            this.dataPumpManager = dataPumpManager;
            this.profileContainer = profileContainer;
            this.contextManager = contextManager;
            this.settings = settings;
        }

        /// <summary>
        /// All checks run before UpdateResultTable, so the first failing check stops the run before
        /// any row is built or any update number is drawn. With an empty Items list the item loop
        /// does nothing, and an empty table is still passed to UpdateDir.
        /// </summary>
        public void Execute()
        {
            this.CheckAbilityToCreateRecordDueToProfile(SyncConst.ClntFormProperty.TableName);
            this.CheckClientId();
            foreach (SAMClientFormResultItem item in request.Items)
            {
                CheckClientFormItem(request.ClientFormId, item.ItemId);
            }
            UpdateResultTable();           
        }

        /// <summary>
        /// Column template shared by all instances. The static constructor fills it once, and it
        /// never receives rows, because UpdateResultTable works on a copy.
        /// </summary>
        private static DataTable resultTable = null;

        /// <summary>
        /// Column names come from SyncConst, so they must match the columns that UpdateDir writes
        /// for the client form property table.
        /// </summary>
        static ClientFormExecutor()
        {
            resultTable = new DataTable();
            resultTable.Columns.Add(new DataColumn(SyncConst.ClntFormProperty.ClntID, typeof(int)));
            resultTable.Columns.Add(new DataColumn(SyncConst.ClntFormProperty.ClntFormID, typeof(int)));
            resultTable.Columns.Add(new DataColumn(SyncConst.ClntFormProperty.ClntFormItemID, typeof(int)));
            resultTable.Columns.Add(new DataColumn(SyncConst.ClntFormProperty.ClntPropertyVal, typeof(string)));
            resultTable.Columns.Add(new DataColumn(SyncConst.DelFlagField, typeof(int)));
            resultTable.Columns.Add(new DataColumn(SyncConst.UpdateNumField, typeof(int)));
        }

        private void UpdateResultTable()
        {
            // The template has no rows, so the copy is a fresh table with its six columns and no
            // rows. Rows from one request therefore never land in the shared template.
            DataTable localTable = resultTable.Copy();
            localTable.TableName = SyncConst.ClntFormProperty.TableName;
            DataRow row;
            int updateNum;
            foreach (SAMClientFormResultItem item in request.Items)
            {
                row = localTable.NewRow();
                row[SyncConst.ClntFormProperty.ClntID] = request.ClientId;
                row[SyncConst.ClntFormProperty.ClntFormID] = request.ClientFormId;
                row[SyncConst.ClntFormProperty.ClntFormItemID] = item.ItemId;
                // A null item value is stored as DBNull.Value, because a DataRow field takes
                // DBNull rather than null for a missing value.
                if(item.ItemValue != null)
                {
                    row[SyncConst.ClntFormProperty.ClntPropertyVal] = item.ItemValue;
                }
                else
                {
                    row[SyncConst.ClntFormProperty.ClntPropertyVal] = DBNull.Value;
                }
                // Each row is written with the delete flag cleared.
                row[SyncConst.DelFlagField] = (int)0;
                // One update number is drawn per row, so a request with three items draws three
                // numbers from the data pump manager for this table.
                updateNum = this.dataPumpManager.GetNextValue(SyncConst.ClntFormProperty.TableName);
                row[SyncConst.UpdateNumField] = updateNum;
                localTable.Rows.Add(row);
            }

            // The request is deleted only after UpdateDir returns. If UpdateDir throws,
            // DeleteRequest is skipped and the request stays, while the using block still disposes
            // the context.
            using (IDbAccessContext context = contextManager.CreateContext())
            {
                context.UpdateDir(localTable);
                requestManager.DeleteRequest(request);
            }

        }

        private void CheckClientFormItem(int clientFormId, int clientFormItemId)
        {
            if(requestManager.CheckClientFormItem(clientFormId, clientFormItemId) == false)
            {
                // The form id and item id are joined into one format argument; for example, form 5
                // and item 7 give "5; 7".
                string errorText = string.Format(CultureStrings.ClientFormItemDoesNotExist, 
                    clientFormId.ToString() + "; " + clientFormItemId.ToString());
                this.requestManager.MarkRequestAsProblem(this.request, RequestUpdateNumberCodes.NotAssigned,
                    ProblemRequestType.LogicError_WrongID, errorText);
                throw new ClientFormRequestExecutionAbortException(request, errorText);
            }
        }

        private void CheckClientId()
        {
            // A missing id is reported as LogicError_EmptyID, while an id that matches no client
            // row below is reported as LogicError_WrongID.
            if (!request.ClientId.HasValue)
            {
                string checkErrorText = CultureStrings.UnableToExecuteClientFormRequestDueClientIdAbsence;
                this.requestManager.MarkRequestAsProblem(this.request, RequestUpdateNumberCodes.NotAssigned,
                    ProblemRequestType.LogicError_EmptyID, checkErrorText);
                throw new ClientFormRequestExecutionAbortException(request, checkErrorText);   
            }

            ClientDbExecutor executor = new ClientDbExecutor(this.contextManager, false);
            DataTable table = executor.LoadByID(request.ClientId.Value);
            // An empty result from LoadByID means no client with this id exists.
            if (table.Rows.Count < 1)
            {
                string checkErrorText = CultureStrings.UnableToExecuteClientFormRequestDueClientIdOutOfRange;
                this.requestManager.MarkRequestAsProblem(this.request, RequestUpdateNumberCodes.NotAssigned,
                    ProblemRequestType.LogicError_WrongID, checkErrorText);
                throw new ClientFormRequestExecutionAbortException(request, checkErrorText);               
            }
        }

        /// <summary>
        /// Execute calls this first, before any client lookup, passing the client form property
        /// table name.
        /// </summary>
        private void CheckAbilityToCreateRecordDueToProfile(string tableName)
        {
            if (profileContainer.CheckRowCreation(tableName) == false)
            {
                string checkErrorText = CultureStrings.UnableToExecuteClientFormRequestDueToProfile;
                this.requestManager.MarkRequestAsProblem(this.request, RequestUpdateNumberCodes.NotAssigned,
                    ProblemRequestType.AttemptCreateUnfillableTable, checkErrorText);
                throw new ClientFormRequestExecutionAbortException(request, checkErrorText);
            }
        }

        /// <summary>
        /// The constructor sets each of these once and rejects null for every one of them.
        /// </summary>
        SAMClientFormResult request = null;
        ClientFormRequestManager requestManager = null;
        DataPumpManager dataPumpManager = null;
        SynchronizationProfileContainer profileContainer = null;
        IDbContextManager contextManager = null;
        SettingsContainer settings = null;
    }
}
