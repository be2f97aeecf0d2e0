using System;
using System.Collections.Generic;

using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.SAMRequestService.RequestDataAccess;
using QuaneRen.MP2003.Entities.RequestEntities;
using QuaneRen.MP2003.CommonUnits.Permissions;
using QuaneRen.MP2003.SAMRequestService.RequestEntities;

namespace QuaneRen.MP2003.SAMRequestService.SupportServices
{
    class RequestManager
    {
        #region Constructors.

        /// <summary>
        /// Both arguments are required; the holder is shared so that deleted requests are also
        /// removed from it.
        /// </summary>
        public RequestManager(IDbContextManager contextManager, RequestHolder nonIntegrityRequestHolder)
        {
            if (contextManager == null)
            {
                throw new ArgumentNullException("contextManagere");
            }
            if (nonIntegrityRequestHolder == null)
            {
                throw new ArgumentNullException("nonIntegrityRequestHoldere");
            }

            this.contextManager = contextManager;
            this.nonIntegrityRequestHolder = nonIntegrityRequestHolder;
            // The gateway is built with a checker of type AllowAllPermissionChecker; profile
            // checks are made elsewhere, not by this gateway.
            IPermissionChecker checker = new AllowAllPermissionChecker();
            gateway = new RequestGateway(contextManager, checker);
        }



        #endregion

        #region Public methods and properties.

        /// <summary>
        /// Load the requests from database.
        /// </summary>
        /// <param name="topCount">Number of requests to load.</param>
        /// <returns>Collection of requests in integral state</returns>
        public IEnumerable<SAMRequest> LoadRequests(int topCount)
        {

            IEnumerable<SAMRequest> allRequests = gateway.LoadRequests(topCount);
            List<SAMRequest> integralRequests = new List<SAMRequest>();

            //check integrity for request items
            foreach (SAMRequest request in allRequests)
            {
                // Only requests whose items are in an integral state are returned; the rest are
                // marked in the database as they are met, so one call can mark several requests.
                if (request.IsInIntegralState)
                {
                    integralRequests.Add(request);
                }
                else
                {
                    gateway.MarkRequestAsNonItegrity(request);
                }
            }


            return integralRequests;

        }

        /// <summary>
        /// Mark back all requests which marked as non integrity
        /// </summary>
        public void MarkBackNonItegrityRequests()
        {
            gateway.MarkBackNonItegrityRequests();
        }

        /// <summary>
        /// Mark the specific request as problem by the specific type.
        /// </summary>
        public void MarkRequestAsProblem(SAMRequest request, RequestUpdateNumberCodes updateNumberValue, ProblemRequestType problemType, string message)
        {
            gateway.MarkRequestAsProblem(request, updateNumberValue, problemType, message);
        }

        /// <summary>
        /// Delete the specific request from the database.
        /// </summary>
        /// <param name="request">Request to delete.</param>
        /// <exception cref="ArgumentNullException">If request is null.</exception>
        public void DeleteRequest(SAMRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            // The request is removed from the holder before the database delete, so it leaves the
            // holder even if the gateway delete throws.
            nonIntegrityRequestHolder.Remove(request);
            gateway.DeleteRequest(request);

        }





        #endregion


        #region Fields
        IDbContextManager contextManager;
        RequestHolder nonIntegrityRequestHolder;
        RequestGateway gateway;
        #endregion

    }
}
