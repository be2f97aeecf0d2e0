/*
 * Client's setters move a record from Current to Changed.
 */
namespace QuaneRen.MP2003.MobileDataServer.Settings.Clients
{
    internal enum ClientRecordState
    {
        Current,
        Changed,
        Removed
    }
}
