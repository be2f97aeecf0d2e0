using System.ServiceProcess;

using QuaneRen.Globals;
using QuaneRen.MP2003.Globals.ServiceInterfaces;
using QuaneRen.MP2003.MobileDataServer.Service;
using QuaneRen.MP2003.MobileDataServer.Service.WebGate;

namespace QuaneRen.MP2003.WebGateServer
{
	/// <summary>
	/// Служба сервера УСВ: запускает сервис УСВ сервера мобильных данных (137) так, как его запускает сервер
	/// (контейнер сервисов, затем RunableService.Start); база данных - из WebGateServer.xml. Лицензии нет:
	/// после запуска всем плагинам сообщается DenyAll.
	/// </summary>
	public class WebGateService : ServiceBase
	{
		private IMDSServiceProvider provider;

		public WebGateService()
		{
			ServiceName = "QuaneRen.MP2003.WebGateServer";
		}

		protected override void OnStart(string[] args)
		{
			FileSettings.Init("WebGateServer.xml");
			provider = new ServiceProvider();
			provider.RegisterServiceContainer(new ServiceContainer());
			provider.RunableService.Start();
			provider.LicConsumer.DenyAll();
		}

		protected override void OnStop()
		{
			if (provider != null)
			{
				provider.RunableService.Stop();
			}
		}
	}
}
