/*
 * Shared wait limits. LockWaitTimeout is 80% of ActionWaitTimeout (60000 * 0.8 = 48000), so
 * ActionWaitTimeout must stay declared first.
 */
namespace QuaneRen.MP2003.ProcessingCenter.Service
{
    /// <summary>
    /// Время ожидания завершения действий 
    /// </summary>
    class Timeout
    {
        public static readonly int ActionWaitTimeout = 60000;
        public static readonly int LockWaitTimeout = (int)(Service.Timeout.ActionWaitTimeout * 0.8);
        public static readonly int SyncActionWaitTimeout = 180000;
    }
}
