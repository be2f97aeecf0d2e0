namespace QuaneRen.MP2003.MobileDataServer.Service
{
	/// <summary>
	/// Data exchange of a module, run by the server on request.
	/// </summary>
	public interface IServiceExportProvider
	{
		void ImportData();

		void ExportData();
	}
}
