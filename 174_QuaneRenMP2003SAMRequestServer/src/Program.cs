using System.ServiceProcess;

namespace QuaneRen.MP2003.SAMRequestServer
{
    static class Program
    {
        /// <summary>
        /// Точка входа службы заявок.
        /// </summary>
        static void Main()
        {
            // Blocks until stopped and only works when the service manager (mono-service) launches it.
            ServiceBase.Run(new ServiceBase[] { new Service() });
        }
    }
}
