using System.ServiceProcess;

using QuaneRen.MP2003.ProcessingCenter;

namespace QuaneRen.MP2003.ProcessingServer
{
	/// <summary>
	/// Служба Центра обработки: публикует сервер управления (ProcessingManager) на порту из ProcessingServer.xml.
	/// </summary>
	public class ProcessingService : ServiceBase
	{
		public ProcessingService()
		{
			ServiceName = "QuaneRen.MP2003.ProcessingServer";
		}

		protected override void OnStart(string[] args)
		{
			ProcessingManager.Instance.Start();
		}

		protected override void OnStop()
		{
			ProcessingManager.Instance.Stop();
		}
	}
}
