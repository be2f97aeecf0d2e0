/*
 * Maps a request type to the executor class that handles it, and reports which types have one. The
 * support check and the factory list the same ten types, so a new type must be added to both. A
 * caller that checks support first never reaches the factory's final throw. Neither method uses
 * instance state.
 */
using System;

using QuaneRen.MP2003.Entities.RequestEntities;
using QuaneRen.MP2003.Globals;


namespace QuaneRen.MP2003.SAMRequestService.RequestImplementation
{
    /// <summary>
    /// ? ??? ?????- ??? ?????? ?? ?? ??? ????? help
    /// </summary>
    class RequestHelper
    {

        /// <summary>
        /// ??????? ???????????? ?? ????? ?????????? ???????
        /// </summary>
        /// <param name="type">??? ???????</param>
        /// <returns>True, ?????????, ????? ??? ???????,?? ??????????? ??????? ???</returns>
        public bool IsRequestTypeSupported(RequestType type)
        {

            // Types are compared one at a time, and any type not listed here falls through to the
            // false at the end.
            if (type == RequestType.CreateClient) return true;
            if (type == RequestType.UpdateClient) return true;
            if (type == RequestType.LockClient) return true;
            if (type == RequestType.UnlockClient) return true;
            
            if (type == RequestType.CreateCard) return true;
            if (type == RequestType.UpdateCard) return true;
            if (type == RequestType.LockCard) return true;
            if (type == RequestType.UnlockCard) return true;
            
            if (type == RequestType.UpdateCompany) return true;
            if (type == RequestType.CreateClientWithCard) return true;
            
            return false;
        }

        /// <summary>
        /// ?????? ????? ? ??? ?? ? ???????
        /// </summary>
        /// <param name="request">??? ?? ??????? ????? ???????? ??? ??????????</param>
        /// <returns>??????? ??? ??? ?????????? ?????</returns>
        /// <exception cref="ArgumentNullException">???? request - null.</exception>
        /// <exception cref="ArgumentNullException">???? ??? ?????? - ?? ???????????.</exception>
        public RequestExecutorBase CreateRequestExecutor(SAMRequest request)
        {

            // A null request is rejected before its Type is read, which would otherwise fail with
            // a null reference.
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            // Each branch builds a new executor around the given request. The order of the
            // branches does not matter, since every branch tests a different type.
            if (request.Type == RequestType.CreateClient)
            {
                return new CreateClient(request);
            }
            if (request.Type == RequestType.UpdateClient)
            {
                return new UpdateClient(request);
            }
            if (request.Type == RequestType.LockClient)
            {
                return new LockClient(request);
            }
            if (request.Type == RequestType.UnlockClient)
            {
                return new UnlockClient(request);
            }

            if (request.Type == RequestType.CreateCard)
            {
                return new CreateCard(request);
            }
            if (request.Type == RequestType.UpdateCard)
            {
                return new UpdateCard(request);
            }
            if (request.Type == RequestType.LockCard)
            {
                return new LockCard(request);
            }
            if (request.Type == RequestType.UnlockCard)
            {
                return new UnlockCard(request);
            }

            if (request.Type == RequestType.UpdateCompany)
            {
                return new UpdateCompany(request);
            }
            if (request.Type == RequestType.CreateClientWithCard)
            {
                return new CreateClientWithCard(request);
            }




            // Only types missing from the list above reach this line. It raises the same exception
            // type as a null request, with a message built from
            // CultureStrings.RequestTypeIsNotSupported and the type name, so only the message
            // tells the two cases apart.
            throw new ArgumentNullException(
                String.Format(CultureStrings.RequestTypeIsNotSupported, request.Type.ToString()));

        }


        /// <summary>
        /// Construct the single instance of RequestHelper
        /// </summary>
        public RequestHelper()
        {
        }
    }
}
