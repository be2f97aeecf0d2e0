using System;
using QuaneRen.MP2003.Globals;
using QuaneRen.Globals;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.ProcessingCenter.Service
{
    /// <summary>
    /// Class for data handling
    /// </summary>
    internal abstract class IntegrationServiceBase
    {
        /// <summary>
        /// Both handlers are supplied by the caller. checkTerminatedHandler is called without a
        /// null check, so it must be provided; sendInfoEventHandler may be null.
        /// </summary>
        private CheckTerminatedHandler checkTerminatedHandler;
        private EventHandler<ProcessingInfoEventArgs> sendInfoEventHandler;

        /// <summary>
        /// Process information
        /// </summary>
        abstract public void Process();

        /// <summary>
        /// Constructor with initialization
        /// </summary>
        /// <param name="checkTerminatedHandler">Handler for termination checking</param>
        /// <param name="sendInfoEventHandler">Handler for sending information to client</param>
        public IntegrationServiceBase(CheckTerminatedHandler checkTerminatedHandler, EventHandler<ProcessingInfoEventArgs> sendInfoEventHandler)
        {
            this.checkTerminatedHandler = checkTerminatedHandler;
            this.sendInfoEventHandler = sendInfoEventHandler;
        }

        /// <summary>
        /// Is terminated?
        /// </summary>
        public bool IsTerminated
        {
            // The handler is called on every read, so each loop iteration checks cancellation
            // again.
            get
            {
                return checkTerminatedHandler();
            }
        }

        /// <summary>
        /// Send info to client
        /// </summary>
        protected void SendInfo(string msg)
        {
            // Progress messages are dropped when no handler is attached.
            if (sendInfoEventHandler != null)
                sendInfoEventHandler(this, new ProcessingInfoEventArgs(ProcessingServiceTypes.DataIntegrationProcessing, msg));
        }
    }
}
