using System.ServiceProcess;
using QuaneRen.MP2003.MPASPServer;

namespace QuaneRen.MP2003.MPASPService
{
    /// <summary>
    /// Служба веб-сервера MPASP: при старте открывает порт управления и запускает сервер
    /// (ServerLauncher), если это задано в настройках; при остановке останавливает его.
    /// </summary>
    public class Service : ServiceBase
    {
        public Service()
        {
            this.ServiceName = "MPASPService";
        }

        protected override void OnStart(string[] args)
        {
            ServerLauncher.Instance.Start();
        }

        protected override void OnStop()
        {
            ServerLauncher.Instance.Stop();
        }
    }
}
