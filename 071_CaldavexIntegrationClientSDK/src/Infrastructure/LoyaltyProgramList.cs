/*
 * Wraps an array of loyalty programs in a one-pass cursor for ILoyaltyProgramList callers.
 */
using System.Collections;
using System.Collections.Generic;
using Caldavex.Integration.ClientSDK.Response;

namespace Caldavex.Integration.ClientSDK.Infrastructure
{
    public class LoyaltyProgramList : ILoyaltyProgramList
    {
        private readonly IEnumerator<LoyaltyProgramInfo> enumerator;
        public LoyaltyProgramList(LoyaltyProgramInfo[] source)
        {
            // The array is copied, so later changes to it are not seen. A null array gives an
            // empty list, where the first MoveNext returns false.
            var rangeSource = new List<LoyaltyProgramInfo>();
            if (source != null)
            {
                rangeSource.AddRange(source);
            }
            enumerator = rangeSource.GetEnumerator();
        }


        ILoyaltyProgram ILoyaltyProgramList.Current => enumerator.Current;
        
        bool ILoyaltyProgramList.MoveNext()
        {
            return enumerator.MoveNext();
        }

        void ILoyaltyProgramList.Reset()
        {
            enumerator.Reset();
        }
    }
}
