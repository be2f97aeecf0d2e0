using QuaneRen.MP2003.ServiceSupport;

namespace QuaneRen.MP2003.SAMRequestService.IterationSupport
{
    /// <summary>
    /// Interface for iteratin support. Extendable for SAMRequestService.
    /// </summary>
    interface IServiceIterationControllerActuator: IIterationControllerActuator
    {
        /// <summary>
        /// Set the database error.
        /// </summary>
        void SetDbError();

        /// <summary>
        /// Get the current value of DbErrorCount.
        /// </summary>
        int DbErrorCount { get;}
    }
}
