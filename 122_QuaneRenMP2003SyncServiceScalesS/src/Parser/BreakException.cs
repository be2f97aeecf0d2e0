using System;

namespace QuaneRen.MP2003.SyncService.ScalesSyncManager.Parser
{
    /// <summary>
    /// The parse cycle is broken off (Break): the cycle ends with a warning and nothing is marked
    /// as loaded, so the next cycle takes the same data again. Not an error.
    /// </summary>
    internal class BreakException : Exception
    {
        public BreakException()
        {
        }
    }
}
