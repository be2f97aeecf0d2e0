using System;
using QuaneRen.MP2003.Entities.RequestEntities;

namespace QuaneRen.MP2003.SAMRequestService.RequestImplementation
{
    /// <summary>
    /// Defines an exception which makes request executors abort working
    /// </summary>
    class RequestExecutionAbortException : Exception
    {
        /// <summary>
        /// Gets the request.
        /// </summary>
        private SAMRequest request;

        #region Constructors
        /// <summary>
        /// Constructs exception with a particular request
        /// </summary>
        /// <param name="request">The specified request</param>
        public RequestExecutionAbortException(SAMRequest request)
        {
            // Every constructor rejects a null request, so Request and ReuqestKey never see a null
            // request.
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }
            this.request = request;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="RequestExecutionAbortException"/> class.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="message">The message.</param>
        public RequestExecutionAbortException(SAMRequest request, string message)
            :base(message)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }
            this.request = request;
        }
        /// <summary>
        /// Constructs exception with a particular request and message and inner exception
        /// </summary>
        /// <param name="request">The specified request</param>
        /// <param name="message">Additional information</param>
        /// <param name="innerException">Inner exception</param>
        public RequestExecutionAbortException(SAMRequest request, string message, Exception innerException) : base(message, innerException)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }
            this.request = request;
        } 
        #endregion

        #region Public properties

        /// <summary>
        /// Gets the associated request.
        /// </summary>
        /// <value>The request.</value>
        public SAMRequest Request
        {
            get { return request; }
        }

        /// <summary>
        /// Gets the reuqest key.
        /// </summary>
        /// <value>The reuqest key.</value>
        public string ReuqestKey
        {
            // The key has the form "area;system;request;", with a trailing semicolon. For example,
            // area 3, system 7 and request 42 give "3;7;42;".
            get
            {
                return string.Format("{0};{1};{2};", 
                    request.SAreaId.ToString(), 
                    request.SystemId.ToString(), 
                    request.RequestId.ToString()
                );
            }
        }
        #endregion
    }
}
