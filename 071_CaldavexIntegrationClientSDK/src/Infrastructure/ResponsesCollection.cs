/*
 * Gives interface-typed access to a list of responses. The list can be walked with one enumerator
 * created along with the collection, or searched by OperationID or ElementID, where the first
 * match wins and a miss returns null.
 */
using System.Collections;
using System.Collections.Generic;

namespace Caldavex.Integration.ClientSDK.Infrastructure
{
    internal abstract class ResponsesCollection<TInterface, TClass>
        where TInterface : class
        where TClass : MessageResponse, TInterface
    {
        private readonly List<TClass> responses;
        private readonly IEnumerator<TClass> enumerator;

        protected ResponsesCollection(List<TClass> responses)
        {
            this.responses = responses;
            // The enumerator is taken once here, so changing the list afterwards makes MoveNext
            // throw InvalidOperationException.
            this.enumerator = responses.GetEnumerator();
        }

        public TInterface Current => enumerator.Current;

        public TInterface GetByOperationId(string operationId)
        {
            for (int i = 0; i < responses.Count; i++)
            {
                TClass response = responses[i];
                // Plain case-sensitive string equality; passing null finds the first response
                // whose OperationID is null.
                if (response.OperationID == operationId)
                {
                    return responses[i];
                }
            }
            // TInterface is constrained to a reference type, so this returns null.
            return default(TInterface);
        }

        public TInterface GetByElementId(int elementId)
        {
            for (int i = 0; i < responses.Count; i++)
            {
                TClass response = responses[i];
                // Responses without an ElementID never match.
                if (response.ElementId.HasValue && response.ElementId.Value == elementId)
                {
                    return responses[i];
                }
            }
            return default(TInterface);
        }

        public bool MoveNext() => enumerator.MoveNext();

        public void Reset()
        {
            enumerator.Reset();
        }
    }
}
