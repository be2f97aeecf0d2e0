/*
 * Runs one packet of generic requests for the packet controller. CanBeStarted opens a database
 * context and loads up to PacketRecordsMaxCount requests through a RequestManager built with the
 * non-integrity request holder. BeginIteration then executes the requests one by one. For each
 * request, RequestHelper chooses an executor by request type; an unsupported type is marked as a
 * problem in the database and handled like any other single-request abort. Aborts are counted and
 * logged and processing goes on, while database or other errors mark the context for rollback and
 * stop the controllers. The request list and the manager are fields set in CanBeStarted, so it
 * must run before BeginIteration.
 */
using System.Collections.Generic;
using System;
using QuaneRen.MP2003.SAMRequestService.IterationSupport;
using QuaneRen.MP2003.SAMRequestService.RequestEntities;
using QuaneRen.MP2003.SAMRequestService.SupportServices;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.Entities.RequestEntities;
using QuaneRen.MP2003.ServiceSupport;
using QuaneRen.MP2003.SAMRequestService.Settings;
using QuaneRen.MP2003.SAMRequestService.RequestImplementation;
using QuaneRen.MP2003.SynchronizationProfileSupport;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.SAMRequestService.IterationSupport
{
    internal class RequestPacketIteration : Iteration
    {
        IDbContextManager contextManager;
        IDbAccessContext dbContext;
        IServiceIterationControllerActuator serviceActuator;
        SynchronizationProfileContainer profileContainer;
        /// <summary>
        /// Passed through to the RequestManager built in CanBeStarted; the constructor requires it.
        /// </summary>
        RequestHolder nonIntegrityRequestHolder;    
        SettingsContainer settings;
        List<SAMRequest> requests;
        RequestManager requestManager;
        bool isFirstPacket;

        public RequestPacketIteration(IDbContextManager contextManager, IIterationControllerActuator packetIterationControllerActuator,
            IServiceIterationControllerActuator serviceActuator, SynchronizationProfileContainer profileContainer, RequestHolder nonIntegrityRequestHolder,
            SettingsContainer settings, bool isFirstPacket)
               : base (packetIterationControllerActuator)
	    {
            if (contextManager == null)
                throw new ArgumentNullException("contextManager");
            if (serviceActuator == null)
                throw new ArgumentNullException("serviceActuator");
            // The connection must already be open when the iteration is built.
            if (!contextManager.ConnectionManager.IsConnected)
                throw new InvalidOperationException(CultureStrings.DbNotOpenOnPacketIterationStarted);
            if (profileContainer == null)
                throw new ArgumentNullException("profileContainer");
            if (nonIntegrityRequestHolder == null)
                throw new ArgumentNullException("nonIntegrityRequestHolder");
            if (settings == null)
                throw new ArgumentNullException("settings");
                            
            this.serviceActuator = serviceActuator;
            this.contextManager = contextManager;            
            this.profileContainer = profileContainer;
            this.nonIntegrityRequestHolder = nonIntegrityRequestHolder;
            this.settings = settings;
            this.isFirstPacket = isFirstPacket;
        }

        public override bool CanBeStarted()
        {
            try
            {
                dbContext = contextManager.CreateContext();
                requestManager = new RequestManager(contextManager, nonIntegrityRequestHolder);

                // Copied into a list so that its Count feeds RequestsLoaded and BeginIteration can
                // iterate over it.
                requests = new List<SAMRequest>(requestManager.LoadRequests(settings.PacketRecordsMaxCount));

                // No pending requests: the packet controller is stopped and the iteration reports
                // that it cannot start.
                if (requests.Count == 0)
                {
                    this.Actuator.StopController();
                    return false;
                }
                
				// Only the first packet of a run writes the start message, so later packets add
				// nothing to the log here.
				if (isFirstPacket)
                    Log.Write(CultureStrings.NewRequestIteration, Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(LogEventCodes.SAMRequestService.PacketIterationStarted));

                return true;

            }
            catch (MPDataProviderException err)
            {
                // Load errors are reported through the handlers and turned into false instead of
                // being thrown to the caller.
                OnDbError(err);
                return false;
            }
            catch (Exception err)
            {
                OnUnknownError(err);
                return false;
            }
        }

        protected override IterationInfo CreateIterationInfo()
        {
            return new PacketIterationInfo();

        }

        protected override void BeginIteration(IterationInfo iterationInfo)
        {
            try
            {
                PacketIterationInfo info = (PacketIterationInfo)iterationInfo;
                info.RequestsLoaded = requests.Count;
                DataPumpManager dataPumpManager = new DataPumpManager(contextManager);
                RequestHelper requestHelper = new RequestHelper();

			    foreach (SAMRequest request in requests)
			    {
				    try
				    {
				        // The type check decides between running an executor and marking the
				        // request as a problem.
				        if (requestHelper.IsRequestTypeSupported(request.Type))
				        {
				            RequestExecutorBase requestExecutor = requestHelper.CreateRequestExecutor(request);
                            // Initialize must come before Execute, because it hands the executor
                            // the shared manager, data pump, profiles, context manager and
                            // settings.
                            requestExecutor.Initialize(requestManager, dataPumpManager, profileContainer, contextManager, settings);
                            requestExecutor.Execute();
                            info.ExecutedRequestCount += 1;

				        }
				        else
				        {
				            // The problem mark is written before the throw, so the request is
				            // already flagged when the catch below counts it.
				            string errorMessage = String.Format(CultureStrings.RequestTypeIsNotSupported, request.Type.ToString());
                            requestManager.MarkRequestAsProblem(request, RequestUpdateNumberCodes.RequestKindIsNotSupported, 
					            ProblemRequestType.KindOfRequestIsNotSupported, errorMessage);
				            // Thrown into the catch just below, so an unsupported type counts as a
				            // problem-marked request and the loop moves on to the next one.
				            throw new RequestExecutionAbortException(request, errorMessage);
				        }

				    }
				    catch (RequestExecutionAbortException err)
				    {					    
					    // Logged at Information level, with the request key in the message and the
					    // abort as the inner exception.
					    info.CountOfProblemMarkedRequests += 1;
                        string message = String.Format(CultureStrings.RequestMarkedAsProblemMessage, err.ReuqestKey);		
					    Exception loggedError = new Exception(message, err);
					
					    Log.Write(loggedError, Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(LogEventCodes.SAMRequestService.IterationRequestError));
				    }
			    }
            
            }
            catch (MPDataProviderException err)
            {
                // Any database error ends the rest of the packet, and requests after the failing
                // one are not reached in this pass.
                OnDbError(err);
            }		
            catch (Exception err)
            {
                OnUnknownError(err);
            }
        }

        public override void Dispose()
        {
            // The check and the reset make repeated Dispose calls do nothing; errors while
            // disposing use the same handlers.
            if (dbContext != null)
            {
                try
                {
                    dbContext.Dispose();
                }
                catch (MPDataProviderException err)
                {
                    OnDbError(err);
                }
                catch (Exception err)
                {
                    OnUnknownError(err);
                }
                dbContext = null;
            }
        }


        /// <summary>
        /// Database errors set the service controller's database error state but only stop the
        /// packet controller.
        /// </summary>
        void OnDbError(MPDataProviderException exception)
        {            
            if (exception == null)
                throw new ArgumentNullException("exception");
            Log.Write(exception, Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(LogEventCodes.SAMRequestService.PacketIterationDbError));

            if (dbContext != null)
                dbContext.NeedToRollback = true;		
            
            serviceActuator.SetDbError();
            

            this.Actuator.StopController();
            
        }

        /// <summary>
        /// Other errors stop both the service controller and the packet controller, after flagging
        /// the context for rollback.
        /// </summary>
        void OnUnknownError(Exception exception)
        {
            if (exception == null)
                throw new ArgumentNullException("exception");	    
                
            
            Exception loggedException = new Exception(CultureStrings.ServiceEnknownError, exception);	
			Log.Write(loggedException, Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(LogEventCodes.SAMRequestService.PacketIterationDbError));
			
            if (dbContext != null)
                dbContext.NeedToRollback = true;			
            
            serviceActuator.StopController();
            
            this.Actuator.StopController();            
        }

    }
}
