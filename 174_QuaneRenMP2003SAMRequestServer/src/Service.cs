using System.ServiceProcess;
using QuaneRen.MP2003.SAMRequestService;

namespace QuaneRen.MP2003.SAMRequestServer
{
    /// <summary>
    /// Служба заявок: при старте публикует сервер заявок (RequestServiceManager), при
    /// остановке снимает его.
    /// </summary>
    public class Service : ServiceBase
    {
        public Service()
        {
            this.ServiceName = "SAMRequestService";
        }

        protected override void OnStart(string[] args)
        {
            RequestServiceManager.Instance.Start();
        }

        protected override void OnStop()
        {
            RequestServiceManager.Instance.Stop();
        }
    }
}
