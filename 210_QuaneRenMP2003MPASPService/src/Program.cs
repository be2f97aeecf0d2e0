using System.ServiceProcess;

namespace QuaneRen.MP2003.MPASPService
{
    static class Program
    {
        /// <summary>
        /// Точка входа службы веб-сервера MPASP.
        /// </summary>
        static void Main()
        {
            // Blocks until stopped and only works when the service manager (mono-service) launches it.
            ServiceBase.Run(new ServiceBase[] { new Service() });
        }
    }
}
