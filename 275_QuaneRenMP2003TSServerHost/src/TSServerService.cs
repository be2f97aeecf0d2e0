using System.ServiceProcess;

namespace QuaneRen.MP2003.TSServer.Host
{
	/// <summary>
	/// Служба сервера терминальных устройств: публикует сервер управления (ServerManager) на порту из TSServer.xml.
	/// </summary>
	public class TSServerService : ServiceBase
	{
		public TSServerService()
		{
			ServiceName = "QuaneRen.MP2003.TSServer";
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
