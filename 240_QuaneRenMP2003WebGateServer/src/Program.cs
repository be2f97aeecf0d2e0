using System.ServiceProcess;

namespace QuaneRen.MP2003.WebGateServer
{
	static class Program
	{
		/// <summary>
		/// Запускает службу сервера УСВ.
		/// </summary>
		static void Main()
		{
			// Blocks until stopped and only works when the service manager (mono-service) launches it.
			ServiceBase.Run(new ServiceBase[] { new WebGateService() });
		}
	}
}
