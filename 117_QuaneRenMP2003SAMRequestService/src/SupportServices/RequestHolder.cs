using System;
using System.Collections.Generic;


using QuaneRen.MP2003.Entities.RequestEntities;

namespace QuaneRen.MP2003.SAMRequestService.SupportServices
{
    /// <summary>
    /// ??? ?????? ????????? ?????? ? ?? ??? ????????????? ???????
    /// </summary>
    /// <remarks>
    /// ?? ????? ???? ????????? ??? 15 ???????? ???? ?????????? 5 ?????? ? ?? ? ???????? ?????? ?????????- 
    /// ?? ?????????? ?????? ? ?? ?? NonIntegrityHolder. ???? ??????? ?????????? ???? ? ??? ????? ?? ? ?? ?- 
    /// ???? CreateItem ??? ???????? ?????? ?????? ?? ????? ??????.
    /// ? ?????? ???? ?????-????????? ??? ?? ????-???????? ?? ????? ?? ???? ????? ?? ??????(5) ???? ???????? 
    /// ? DbErrorCount &lt; 5 - ?????? ?????????? ? ?? ?????????? ?? ?????? ?????? ?????. ???? &gt; 5 - DataPump 
    /// ???? ?? ?? ???????? ???????????? ??????.
    /// </remarks>
    internal class RequestHolder
    {

        #region Fields

        /// <summary>
        /// Holds at most one item per request, as decided by RequestHolderItem.Equals; order of
        /// addition is kept but not relied on.
        /// </summary>
        List<RequestHolderItem> items = new List<RequestHolderItem>();

        #endregion

        #region Constructors
        /// <summary>
        /// Construct the single instance of RequestHolder.
        /// </summary>
        public RequestHolder()
        {

        }
        #endregion


        #region Public Methods

        /// <summary>
        /// Add the specific request to the service holder.
        /// </summary>
        /// <param name="request">Request to add.</param>
        /// <exception cref="ArgumentNullException">If request is null.</exception>
        public void AddRequest(SAMRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            // Adding a request that is already held is a silent no-op, so its generation number is
            // kept rather than reset to zero.
            if (!Exists(request))
            {
                items.Add(new RequestHolderItem(request));
            }
        }

        /// <summary>
        /// Determines whether the specific request is in the service holder.
        /// </summary>
        /// <param name="request">Request to check;</param>
        /// <returns>True if request is in the holder, otherwise false.</returns>
        /// <exception cref="ArgumentNullException">If request is null.</exception>
        public bool Exists(SAMRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            RequestHolderItem item = FindItemByRequest(request);

            return item != null;

        }

        /// <summary>
        /// Remove the specific request.
        /// </summary>
        /// <param name="request">Request to remove.</param>
        /// <returns>True if request removed otherwise false.</returns>
        /// <exception cref="ArgumentNullException">If request is null.</exception>
        public bool Remove(SAMRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            RequestHolderItem item = FindItemByRequest(request);
        
            if (item == null)
            {
                return false;
            }

            // Removes the first item equal to the found one; since AddRequest never stores
            // duplicates, this clears the request completely.
            items.Remove(item);
            return true;

        }

        /// <summary>
        /// Update the generations for all requests
        /// </summary>
        public void UpdateGeneration()
        {
            // Increments every held item by one per call, so an item's generation counts the calls
            // made since it was added.
            foreach (RequestHolderItem item in items)
            {
                item.UpdateGeneration();
            }
        }

        #endregion



        #region Private Methods.

        /// <summary>
        /// Find item in holder by the specific request.
        /// </summary>
        /// <param name="request">Request to find</param>
        /// <returns>Deteceted item</returns>
        /// <exception cref="ArgumentNullException">If request is null.</exception>
        private RequestHolderItem FindItemByRequest(SAMRequest request)
        {

            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            return items.Find(delegate(RequestHolderItem obj)
            {
                // The cast to object calls the overridden RequestHolderItem.Equals with a
                // SAMRequest argument, which compares the held request with the one searched for.
                // Matching therefore follows SAMRequest.Equals, not reference identity of the
                // holder items.
                return ((object)obj).Equals(request);
            });

        }

        #endregion

        #region Service types

        /// <summary>
        /// Hold the request and its generation number.
        /// </summary>
        class RequestHolderItem
        {

            #region Constructors.
            /// <summary>
            /// Construct the single instance of RequestHolderItem
            /// </summary>
            /// <param name="request">Request to hold</param>
            public RequestHolderItem(SAMRequest request)
            {
                this.request = request;
            }

            #endregion

            #region Public methods
            /// <summary>
            /// Get the request instance
            /// </summary>
            public SAMRequest Request
            {
                get
                {
                    return request;
                }
            }

            /// <summary>
            /// Update generation number
            /// </summary>
            public void UpdateGeneration()
            {
                generationNumber++;
            }
            #endregion


            #region Service methods
            /// <summary>
            /// Determine whether the current instance equals with the specific object
            /// </summary>
            /// <param name="obj">Object to check.</param>
            /// <returns>True if the current instance eqauls to the specific object.</returns>
            public override bool Equals(object obj)
            {

                // Accepts either a bare SAMRequest or another holder item, so FindItemByRequest
                // can pass the request directly; this makes Equals asymmetric, because
                // SAMRequest.Equals is not given a holder item.
                SAMRequest request = obj as SAMRequest;

                if (request != null)
                {
                    return this.request.Equals(request);
                }
                else
                {

                    RequestHolderItem item = obj as RequestHolderItem;
                    if (item != null)
                    {
                        return this.request.Equals(item.request);
                    }
                    else
                    {
                        // Null or any other type is never equal.
                        return false;
                    }

                }
            }

            /// <summary>
            /// Get the hash code of current instance.
            /// </summary>
            /// <returns>The hash code of current instance.</returns>
            public override int GetHashCode()
            {
                // Must agree with Equals: both delegate to the held request.
                return request.GetHashCode();
            }

            #endregion

            #region Fields.

            SAMRequest request;
            /// <summary>
            /// Starts at zero for a new item and is changed only by UpdateGeneration.
            /// </summary>
            int generationNumber;

            #endregion

        }
        #endregion
    }
}
