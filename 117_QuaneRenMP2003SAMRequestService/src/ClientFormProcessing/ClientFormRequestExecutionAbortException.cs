/*
 * Carries a failed client form result out of request execution so the caller can count and log it.
 * The constructor rejects a null result, so Request and ReuqestKey can always read it.
 */
using System;

namespace QuaneRen.MP2003.SAMRequestService.ClientFormProcessing
{
    internal class ClientFormRequestExecutionAbortException : Exception
    {
        private QuaneRen.MP2003.SAMRequestService.ClientFormEntities.SAMClientFormResult request;

        public ClientFormRequestExecutionAbortException(QuaneRen.MP2003.SAMRequestService.ClientFormEntities.SAMClientFormResult request, string message)
            : base(message)
        {
            if(request == null)
                throw new ArgumentNullException("request");

            this.request = request;
        }

        public QuaneRen.MP2003.SAMRequestService.ClientFormEntities.SAMClientFormResult Request
        {
            get
            {
                return request;
            }
        }

        /// <summary>
        /// Joins the area, system and result ids with trailing semicolons; for example, ids 5, 2
        /// and 17 give "5;2;17;".
        /// </summary>
        public string ReuqestKey
        {
            get
            {
                return string.Format("{0};{1};{2};", request.SAreaId.ToString(), 
                    request.SystemId.ToString(), request.ClientFormResultId.ToString());
            }
        }
    }
}
