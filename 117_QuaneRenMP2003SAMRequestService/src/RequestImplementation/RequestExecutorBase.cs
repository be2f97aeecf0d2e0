using System;
using System.Data;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.SynchronizationProfileSupport;
using QuaneRen.MP2003.DbExecutors;
using QuaneRen.MP2003.Entities.RequestEntities;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.SAMRequestService.RequestEntities;
using QuaneRen.MP2003.SAMRequestService.Settings;
using QuaneRen.MP2003.SAMRequestService.SupportServices;
using QuaneRen.MP2003.DbMappers;

namespace QuaneRen.MP2003.SAMRequestService.RequestImplementation
{
    /// <summary>
    /// Defines class to execute one request.
    /// </summary>
    abstract class RequestExecutorBase
    {

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="RequestExecutorBase"/> class.
        /// </summary>
        /// <param name="request">Request to execute.</param>
        /// <param name="requestType">Type of the request.</param>
        public RequestExecutorBase(SAMRequest request, RequestType requestType)
        {
            // A null request is rejected before the type check, which reads request.Type and would
            // otherwise fail with a NullReferenceException.
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }
            this.requestType = requestType;
            // Each executor is built for exactly one request type; a mismatched request is
            // rejected before any checks or database work run against it.
            if (request.Type != requestType)
            {
                throw new ArgumentException(CultureStrings.ErrorRequestType);
            }
            this.request = request;
        }
        #endregion

        #region Initialization

        /// <summary>
        /// Initializes the specified request manager.
        /// </summary>
        /// <param name="requestManager">The request manager.</param>
        /// <param name="dataPumpManager">The data pump manager.</param>
        /// <param name="profileContainer">The profile container.</param>
        /// <param name="contextManager">The context manager.</param>
        /// <param name="settings">The settings.</param>
        public void Initialize(
            RequestManager requestManager,
            DataPumpManager dataPumpManager,
            SynchronizationProfileContainer profileContainer,
            IDbContextManager contextManager,
            SettingsContainer settings)
        {
            // Initialize may run only once per executor; a second call throws, so the
            // collaborators cannot be swapped after they have been set.
            if (isInitialize)
            {
                throw new InvalidOperationException();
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
            // The fields are assigned only after every argument has passed its null check, so a
            // failed call leaves the executor uninitialized and it can be called again.
            this.requestManager = requestManager;
            this.dataPumpManager = dataPumpManager;
            this.profileContainer = profileContainer;
            this.contextManager = contextManager;
            this.settings = settings;
            // The flag is set last, so it is true only once all five collaborators have been
            // stored.
            this.isInitialize = true;
        }
        #endregion

        #region Protected properties

        /// <summary>
        /// Gets the request.
        /// </summary>
        /// <value>The request.</value>
        protected SAMRequest Request
        {
            get { return request; }
        }

        /// <summary>
        /// Gets the request manager.
        /// </summary>
        /// <value>The request manager.</value>
        protected RequestManager RequestManager
        {
            get { return requestManager; }
        }

        /// <summary>
        /// Gets the data pump manager.
        /// </summary>
        /// <value>The data pump manager.</value>
        protected DataPumpManager DataPumpManager
        {
            get { return dataPumpManager; }
        }

        /// <summary>
        /// Gets the profile container.
        /// </summary>
        /// <value>The profile container.</value>
        protected SynchronizationProfileContainer ProfileContainer
        {
            get { return profileContainer; }
        }

        /// <summary>
        /// Gets the context manager.
        /// </summary>
        /// <value>The context manager.</value>
        protected IDbContextManager ContextManager
        {
            get { return contextManager; }
        }

        /// <summary>
        /// Gets the settings.
        /// </summary>
        /// <value>The settings.</value>
        protected SettingsContainer Settings
        {
            get { return settings; }
        }
        #endregion

        #region Protected methods

        /// <summary>
        /// Does all needed checks for creating.
        /// </summary>
        /// <param name="tableName">Name of the table.</param>
        protected void CheckAbilityToCreateRecordDueToProfile(string tableName)
        {
            // Every check helper follows the same order: mark the request as a problem first, then
            // throw to stop the executor. The request is already flagged when the exception
            // reaches the caller.
            if (!ProfileContainer.CheckRowCreation(tableName))
            {
                string message = CultureStrings.UnableToExecuteCreateRequestDueToProfile;
                RequestManager.MarkRequestAsProblem(Request, RequestUpdateNumberCodes.SAIsUnkown, ProblemRequestType.ProhibitedByProfile, message);
                throw new RequestExecutionAbortException(Request, message);
            }
        }

        /// <summary>
        /// Checks the PK request item for creating.
        /// </summary>
        /// <param name="key">The key.</param>
        protected SAMRequestItem CheckPKRequestItemForCreating(int key)
        {
            // On create, the primary-key item must be absent from the request. Its presence is a
            // problem, so a non-null item never returns from here and the method always returns
            // null.
            SAMRequestItem item = Request.Items.GetItemByKey(key);
            if (item != null)
            {
                string message = string.Format(CultureStrings.RequestContainsUnallowableItem, key.ToString());
                RequestManager.MarkRequestAsProblem(
                    Request,
                    RequestUpdateNumberCodes.SAIsUnkown,
                    ProblemRequestType.RequestContainsUnallowableItem,
                    message);
                throw new RequestExecutionAbortException(Request, message);
            }
            return item;
        }

        /// <summary>
        /// Checks the non PK REquest item for creating.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="isMandatory">if set to <c>true</c> [is mandatory].</param>
        protected SAMRequestItem CheckNonPKREquestItemForCreating(int key, bool isMandatory)
        {
            // getting item
            SAMRequestItem item = Request.Items.GetItemByKey(key);

            // checking if item exist, when it doesn't
            if (item == null && isMandatory == true)
            {
                // This fires only for a missing mandatory item. A missing optional item returns
                // null, so the caller must null-check before reading Value.
                string message = string.Format(CultureStrings.MandatoryRequestItemAbsence, key.ToString());
                RequestManager.MarkRequestAsProblem(
                    Request,
                    RequestUpdateNumberCodes.SAIsUnkown,
                    ProblemRequestType.NotEnoughDataToCreate,
                    message
                    );
                throw new RequestExecutionAbortException(Request, message);
            }
            // returning
            return item;
        }

        /// <summary>
        /// Checks the PK request item for editing deleting.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="fieldName">Name of the field.</param>
        protected SAMRequestItem CheckPKRequestItemForEditingDeleting(int key, string tableName, string fieldName)
        {
            // getting item
            SAMRequestItem item = Request.Items.GetItemByKey(key);

            // if it doesn't exist
            if (item == null)
            {
                // problem
                string message = string.Format(CultureStrings.PrimaryKeyRequestItemAbsence, key.ToString());
                // Edit, lock and unlock requests must name the record by its key item; without it
                // the target row cannot be found.
                RequestManager.MarkRequestAsProblem(
                    Request,
                    RequestUpdateNumberCodes.SAIsUnkown,
                    ProblemRequestType.NotEnoughDataToEdit,
                    message
                    );
                throw new RequestExecutionAbortException(Request, message);
            }
            // returning
            return item;
        }

        /// <summary>
        /// Checks the non PK request item for editing.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="fieldName">Name of the field.</param>
        protected SAMRequestItem CheckNonPKRequestItemForEditing(int key, string tableName, string fieldName)
        {
            // getting item
            SAMRequestItem item = Request.Items.GetItemByKey(key);

            // item not exist
            if (item == null)
            {
                // An absent item on edit means that field is left unchanged. It returns null
                // before the profile check, so an absent field is never rejected by the profile.
                return null;
            }

            // checking that update of a such item is allowed
            if (!ProfileContainer.CheckRowEditing(tableName,fieldName))   
            {
                // when it is not - aborting
                string message = string.Format(CultureStrings.UnableToExecuteEditRequestDueToProfile, key.ToString(), fieldName);
                RequestManager.MarkRequestAsProblem(
                    Request,
                    RequestUpdateNumberCodes.SAIsUnkown,
                    ProblemRequestType.ProhibitedByProfile,
                    message);
                throw new RequestExecutionAbortException(Request, message);
            }

            // returning
            return item;
        }

        /// <summary>
        /// Checks the ability to delete record due to profile.
        /// </summary>
        protected void CheckAbilityToDeleteRecordDueToProfile(string tableName)
        {
            if (!ProfileContainer.CheckRowDeleting(tableName))
            {
                string message = CultureStrings.UnableToExecuteDeleteRequestDueToProfile;
                RequestManager.MarkRequestAsProblem(Request, RequestUpdateNumberCodes.SAIsUnkown, ProblemRequestType.ProhibitedByProfile, message);
                throw new RequestExecutionAbortException(Request, message);
            }
        }

        /// <summary>
        /// Converts to int.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns></returns>
        protected int ConvertToInt(SAMRequestItem item)
        {
            // check an ability to convert to int
            if (!SAMRequestItemHelper.CanBeConvertedToInt(item))
            {
                // The item is read here without a null check, so callers must pass a non-null
                // item, one that is mandatory or already null-checked.
                string message = string.Format(CultureStrings.RequestItemErrorFormat, item.Key.ToString());
                RequestManager.MarkRequestAsProblem(
                    Request, 
                    RequestUpdateNumberCodes.SAIsUnkown, 
                    ProblemRequestType.WrongDataFormat,
                    message
                    );
                throw new RequestExecutionAbortException(Request, message);
            }
            return SAMRequestItemHelper.ConvertToInt(item);
        }

        /// <summary>
        /// Converts to date time.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns></returns>
        protected DateTime ConvertToDateTime(SAMRequestItem item)
        {
            // check an ability to convert to datetime
            if (!SAMRequestItemHelper.CanBeConvertedToDateTime(item))
            {
                // As with ConvertToInt, the item must be non-null; only the format of its value is
                // checked.
                string message = string.Format(CultureStrings.RequestItemErrorFormat, item.Key.ToString());
                RequestManager.MarkRequestAsProblem(
                    Request,
                    RequestUpdateNumberCodes.SAIsUnkown,
                    ProblemRequestType.WrongDataFormat,
                    message
                    );
                throw new RequestExecutionAbortException(Request, message);
            }
            // returning
            return SAMRequestItemHelper.ConvertToDateTime(item);
        }

        /// <summary>
        /// Checks the client group existence.
        /// </summary>
        /// <param name="groupId">The group id.</param>
        protected void CheckGroupExistence(int groupId)
        {
            // checking client group existance
            ClientGroupDbExecutor clntGroupExc = new ClientGroupDbExecutor(ContextManager, false);
            // A zero-row result means the group does not exist. More than one row is not treated
            // as an error.
            DataTable dt = clntGroupExc.LoadByID(groupId);
            if (dt.Rows.Count < 1)
            {
                // when it doesn't exist
                string message = string.Format(CultureStrings.ClientGroupNotExist, groupId.ToString());
                RequestManager.MarkRequestAsProblem(
                    Request,
                    RequestUpdateNumberCodes.SAIsUnkown,
                    ProblemRequestType.ReferencedRecordIsNotExlist,
                    message);
                throw new RequestExecutionAbortException(Request, message);
            }
        }

        /// <summary>
        /// Checks the client existence.
        /// </summary>
        /// <param name="clientId">The client id.</param>
        protected void CheckClientExistence(int clientId)
        {
            // checking client existance
            ClientDbExecutor clntExc = new ClientDbExecutor(ContextManager, false);
            DataTable dt = clntExc.LoadByID(clientId);
            if (dt.Rows.Count < 1)
            {
                // when it doesn't exist
                string message = string.Format(CultureStrings.ClientDoNotExist, clientId.ToString());
                RequestManager.MarkRequestAsProblem(
                    Request,
                    RequestUpdateNumberCodes.SAIsUnkown,
                    ProblemRequestType.ReferencedRecordIsNotExlist,
                    message);
                throw new RequestExecutionAbortException(Request, message);
            }
        }

        /// <summary>
        /// Checks the card code existance.
        /// </summary>
        /// <param name="cardCode">The card code.</param>
        protected void CheckCardCodeExistance(string cardCode)
        {
            // This checks for uniqueness, the opposite of the other existence checks: any row with
            // this code aborts the request because the card already exists.
            if (cardCode == null)
            {
                throw new ArgumentNullException("cardCode");
            }
            // The executor is built from the field, not the ContextManager property; both return
            // the same instance.
            DCardDbExecutor dCardExc = new DCardDbExecutor(contextManager, false);
            DataTable dt = dCardExc.LoadByID(cardCode);
            if (dt.Rows.Count > 0)
            {
                string message = string.Format(CultureStrings.CardCodeAlreadyExist, cardCode);
                // The problem type reused here is the one for a missing referenced record, even
                // though the fault is a duplicate code.
                RequestManager.MarkRequestAsProblem(
                    Request,
                    RequestUpdateNumberCodes.SAIsUnkown,
                    ProblemRequestType.ReferencedRecordIsNotExlist,
                    message);
                throw new RequestExecutionAbortException(Request, message);
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Executes this instance.
        /// </summary>
        public abstract void Execute();

        #endregion

        #region Private fields

        /// <summary>
        /// Gets or sets is initialized.
        /// </summary>
        /// <value>Is initialized.</value>
        bool isInitialize;

        /// <summary>
        /// Gets or sets the request.
        /// </summary>
        /// <value>The request.</value>
        SAMRequest request;

        /// <summary>
        /// Gets or sets the type of the request.
        /// </summary>
        /// <value>The type of the request.</value>
        RequestType requestType;

        /// <summary>
        /// Gets or sets the request manager.
        /// </summary>
        /// <value>The request manager.</value>
        RequestManager requestManager;

        /// <summary>
        /// Gets or sets the data pump manager.
        /// </summary>
        /// <value>The data pump manager.</value>
        DataPumpManager dataPumpManager;

        /// <summary>
        /// Gets or sets the profile container.
        /// </summary>
        /// <value>The profile container.</value>
        SynchronizationProfileContainer profileContainer;

        /// <summary>
        /// Gets or sets the context manager.
        /// </summary>
        /// <value>The context manager.</value>
        IDbContextManager contextManager;

        /// <summary>
        /// Gets or sets the settings.
        /// </summary>
        /// <value>The settings.</value>
        SettingsContainer settings;
        #endregion
    }
}
