/*
 * Declares a contract whose implementers expose a read-only SystemType value.
 */
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.ProcessingCenter.RemoteServiceBase
{
    public interface IRemoteServiceBase
    {
        SystemType SystemType { get; }
    }
}
