/*
 * String constants that name the source of a log event. Logger.LogEvent uses the source as the
 * first part of the file name, so Common with EventType.Fatal is written to Common_Fatal.log.
 */
namespace Caldavex.Integration.ClientSDK.Logger
{
    internal class EventSource
    {
        public const string XMLProcessorComToProcessing = "XMLProcessor-Com-To-Processing";
        public const string DeviceToCom = "Device-To-Com";
        public const string OfflineModeComToProcessing = "OfflineMode-Com-To-Processing";
        public const string OfflineModeDeviceToCom = "OfflineMode-Device-To-Com";
        public const string OfflineModeCommon = "OfflineMode-Common";
        public const string Common = "Common";
        public const string ClientConfiguration = "ClientConfiguration";
        public const string RequestTiming = "RequestTiming";
    }
}
