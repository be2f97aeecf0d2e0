/*
 * Hosts the print server as a Windows service. The service name comes from Consts, and start and
 * stop are handed to the single ServerLauncher instance.
 */
using System.ServiceProcess;
using QuaneRen.MP2003.PrintServer;
using QuaneRen.PrintService.Globals;

namespace QuaneRen.PrintServer
{
    /// <summary>
    /// Служба сервера печати: запускает и останавливает сервер (ServerLauncher).
    /// </summary>
    public class Service : ServiceBase
    {
        public Service()
        {
            this.ServiceName = Consts.ServiceName;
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
