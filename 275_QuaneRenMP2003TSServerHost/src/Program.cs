using System.ServiceProcess;

namespace QuaneRen.MP2003.TSServer.Host
{
	static class Program
	{
		/// <summary>
		/// Запускает службу сервера терминальных устройств.
		/// </summary>
		static void Main()
		{
			// Blocks until stopped and only works when the service manager (mono-service) launches it.
			ServiceBase.Run(new ServiceBase[] { new TSServerService() });
		}
	}
}
