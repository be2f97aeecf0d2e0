/*
 * Declares a parameterless delegate type that returns a bool.
 */
namespace QuaneRen.MP2003.ProcessingCenter.Service
{
    internal delegate bool CheckTerminatedHandler();
}
