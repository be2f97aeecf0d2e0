/*
 * Three-state enum with a transitional Suspending value between NotSuspended and Suspended.
 */
namespace QuaneRen.MP2003.ProcessingCenter.Service
{
    internal enum SuspendedType
    {
        NotSuspended,
        Suspending,
        Suspended
    }
}
