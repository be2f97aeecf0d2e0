/*
 * Wraps a ProblemRequest for display by passing its members to the base constructor and adding
 * read-only text properties for the problem type, the request type and the two timestamps.
 */
using System;
using QuaneRen.MP2003.Entities.RequestEntities;
using QuaneRen.MP2003.ProcessingCenter.RequestEntities;

namespace QuaneRen.MP2003.ProcessingCenter.ProcessingServicePlugin.ProblemRequestsDivisionUnits
{
    internal class BindingItem : ProblemRequest
    {        

        /// <summary>
        /// The request must be non-null, since each of its members is read here and handed to the
        /// base constructor.
        /// </summary>
        public BindingItem(ProblemRequest request) : 
            base(request.SAreaId, request.SystemId, request.RequestId, 
                request.Type, request.Time, request.ItemsCount, 
                request.Items, request.Delflag, request.UpdateNumber,
                request.ProblemType, request.Message, request.ParseTime)
        {}

        public string ProblemTypeDescription {
            get { return RequestInfoHelper.GetRequestProblemTypeDescription(ProblemType); }
        }

        public string RequestTypeDescription
        {
            get { return Entities.RequestEntities.RequestTypeHelper.GetRequestTypeDescription(Type); }
        }

        /// <summary>
        /// The "G" format is the current culture's general date and time pattern, a short date
        /// followed by a long time.
        /// </summary>
        public string CreateTimeString
        {
            get { return Time.ToString("G"); }
        }

        public string ParseTimeString
        {
            get { return ParseTime.ToString("G"); }
        }

    }
}
