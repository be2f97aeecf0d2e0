/*
 * Contract for a startable and stoppable integration service with an identity, a running flag and
 * its settings object.
 */
namespace QuaneRen.MP2003.MobileDataServer.Service.Integration
{
    public interface IIntegrationService
    {
        string ServiceID { get; }

        string ServiceFriendlyName { get; }
        
        string ServiceDescription { get; }

        void Start();
        void Stop();
        bool IsRunning { get; }
        IntegrationSettingsBase SettingsProvider { get; }
    }
}
