/*
 * Wraps a SAMProblemRequest for DataGridView binding by copying every constructor value of the
 * source request into a new instance. It adds read-only string columns: problem-type and
 * request-type descriptions from helper classes, plus the creation and parse times formatted as
 * text.
 */
using QuaneRen.MP2003.Entities.RequestEntities;
using QuaneRen.MP2003.SAMRequestService.RequestEntities;

namespace QuaneRen.MP2003.SAMRequestService.SAMRequestServicePlugin.ProblemRequestsDivisionUnits
{
    /// <summary>
    /// Класс-обертка для биндинга к DataGridView.
    /// </summary>
    internal class BindingItem : SAMProblemRequest
    {
        /// <summary>
        /// The source request is read field by field, so a null request fails here before the base
        /// constructor runs.
        /// </summary>
        public BindingItem(SAMProblemRequest request)
            : base(request.SAreaId,
            request.SystemId,
            request.RequestId,
            request.Type,
            request.Time,
            request.ItemsCount,
            request.Items,
            request.Delflag,
            request.UpdateNumber,
            request.ProblemType,
            request.Message,
            request.ParseTime)
        {
        }

        /// <summary>
        /// Описание типа проблемы.
        /// </summary>
        public string ProblemTypeDescription
        {
            get
            {
                return RequestInfoHelper.GetRequestProblemTypeDescription(base.ProblemType);
            }
        }

        public string RequestTypeDescription
        {
            get
            {
                return RequestTypeHelper.GetRequestTypeDescription(base.Type);
            }
        }

        /// <summary>
        /// Время создания.
        /// </summary>
        public string CreateTimeString
        {
            get
            {
                // The "G" format uses the current culture's short date and long time patterns, so
                // the column text changes with the culture.
                return base.Time.ToString("G");
            }
        }

        /// <summary>
        /// Время разбора.
        /// </summary>
        public string ParseTimeString
        {
            get
            {
                // Uses the same culture-dependent "G" format as CreateTimeString.
                return base.ParseTime.ToString("G");
            }
        }
    }
}
