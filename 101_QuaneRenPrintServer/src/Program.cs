using System.ServiceProcess;

namespace QuaneRen.PrintServer
{
    static class Program
    {
        /// <summary>
        /// Führt eine Prozedur aus.
        /// </summary>
        static void Main()
        {
            // Blocks until stopped and only works when the service manager launches it.
            ServiceBase.Run(new ServiceBase[] { new Service() });
        }
    }
}
