namespace QuaneRen.MP2003.DocManager.Enviroment
{
	/// <summary>
	/// Сводная информация интерфейса
	/// </summary>
	public interface IEnviromentInfo
	{
		/// <summary>
		/// Identifies the workstation.
		/// </summary>
		string StationID
		{
			get;
		}
	}
}
