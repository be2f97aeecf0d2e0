/*
 * Runs one packet of client form results inside a packet controller. CanBeStarted opens a database
 * context and loads up to PacketRecordsMaxCount pending results, then BeginIteration hands each
 * one to a ClientFormExecutor. The loaded list and the request manager are fields shared between
 * these two calls, so CanBeStarted must run first. An abort from a single result is counted and
 * logged and the loop moves on. A database error or any other exception marks the context for
 * rollback, reports to the service controller and stops the packet controller. Dispose releases
 * the context opened in CanBeStarted.
 */
using System.Collections.Generic;
using System;

using QuaneRen.MP2003.SAMRequestService.ClientFormEntities;
using QuaneRen.MP2003.SAMRequestService.ClientFormProcessing;
using QuaneRen.MP2003.SAMRequestService.Settings;
using QuaneRen.MP2003.SAMRequestService.SupportServices;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.SynchronizationProfileSupport;
using QuaneRen.MP2003.ServiceSupport;
using QuaneRen.MP2003.Entities.RequestEntities;
using QuaneRen.MP2003.SAMRequestService.RequestImplementation;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.SAMRequestService.IterationSupport
{
    internal class ClientFormPacketIteration : Iteration
    {
        IDbContextManager contextManager;
        IDbAccessContext dbContext;
        IServiceIterationControllerActuator serviceActuator;
        SynchronizationProfileContainer profileContainer;        
        SettingsContainer settings;
        List<SAMClientFormResult> requests;
        ClientFormRequestManager requestManager;
        /// <summary>
        /// True only for the first packet a controller creates; it gates the single start-of-run
        /// log message.
        /// </summary>
        bool isFirstPacket;

        public ClientFormPacketIteration (QuaneRen.MP2003.CommonUnits.DataAccess.IDbContextManager contextManager, IIterationControllerActuator packetIterationControllerActuator,
            IServiceIterationControllerActuator serviceActuator, SynchronizationProfileContainer profileContainer, SettingsContainer settings, bool isFirstPacket)
               : base (packetIterationControllerActuator)
	    {
            if (contextManager == null)
                throw new ArgumentNullException("contextManager");
            if (serviceActuator == null)
                throw new ArgumentNullException("serviceActuator");
            // The connection must already be open, because the iteration only creates contexts on
            // it.
            if (!contextManager.ConnectionManager.IsConnected)
                throw new InvalidOperationException(CultureStrings.DbNotOpenOnPacketIterationStarted);
            if (profileContainer == null)
                throw new ArgumentNullException("profileContainer");
            if (settings == null)
                throw new ArgumentNullException("settings");
                            
            this.serviceActuator = serviceActuator;
            this.contextManager = contextManager;            
            this.profileContainer = profileContainer;            
            this.settings = settings;
            this.isFirstPacket = isFirstPacket;
            
        }
        
        public override bool CanBeStarted()
        {
            try
            {
                // The context is kept in a field so that Dispose can release it and the error
                // handlers can flag it for rollback.
                dbContext = contextManager.CreateContext();
                requestManager = new ClientFormRequestManager(contextManager);

                // The loaded sequence is copied into a list so that BeginIteration can read its
                // Count and iterate over it.
                requests = new List<SAMClientFormResult>(requestManager.LoadRequests(settings.PacketRecordsMaxCount));

                
                // An empty load means no work is left, so the packet controller is told to stop
                // and this iteration does not start.
                if (requests.Count == 0)
                {
                    this.Actuator.StopController();
                    return false;
                }

                if (isFirstPacket)
                    Log.Write(CultureStrings.NewClientFormIteration, Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(LogEventCodes.SAMRequestService.PacketIterationStarted));
                    
                return true;

            }
            catch (MPDataProviderException err)
            {
                // Failures while loading are handled here instead of being thrown, so the caller
                // only sees false; the handlers also stop the controllers.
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

			    // Requests run one after another on the shared request manager and data pump, and
			    // one abort does not stop the rest.
			    foreach (SAMClientFormResult request in requests)
			    {
				    try
				    {

                        ClientFormExecutor executor = new ClientFormExecutor(request, requestManager,
                            dataPumpManager, profileContainer, contextManager, settings);
            
                        // Execute either finishes the result, which is counted as executed, or
                        // throws ClientFormRequestExecutionAbortException for this one result. Any
                        // other exception leaves the loop and goes to the outer handlers.
                        executor.Execute();
                        info.ExecutedRequestCount += 1;
				    }
				    catch (ClientFormRequestExecutionAbortException err)
				    {
					    // Aborted results are logged at Information level, wrapped in a message
					    // that names the ReuqestKey, for example "5;2;17;".
					    info.CountOfProblemMarkedRequests += 1;
                        string message = String.Format(CultureStrings.ClientFormRequestMarkedAsProblemMessage, err.ReuqestKey);		
					    Exception loggedError = new Exception(message, err);
					
					    Log.Write(loggedError, Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(LogEventCodes.SAMRequestService.IterationRequestError));
                    
				    }
			    }
            
            }
            catch (MPDataProviderException err)
            {
                // A database error ends the whole packet, and results after the failing one are
                // not reached in this pass.
                OnDbError(err);
            }		
            catch (Exception err)
            {
                OnUnknownError(err);
            }
        }

        public override void Dispose()
        {
            // The null check and the reset make a second Dispose do nothing. A failing Dispose
            // goes through the same error handlers as the iteration.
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
        /// Logs at Error level, flags the open context for rollback, sets the service controller's
        /// database error state and then stops the packet controller.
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
        /// Unlike OnDbError, this stops the service controller itself as well as the packet
        /// controller, after logging the wrapped exception and flagging the context for rollback.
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
