namespace QuaneRen.MP2003.ProcessingCashDesk.Gateways
{
	/// <summary>
	/// Что клиент синхронизации (088) хранит об ответе сервера (CLIENTINFO: ключ - значение).
	/// </summary>
	public interface IDataSyncClntGateway
	{
		/// <summary>
		/// Значение по ключу; нет строки - null.
		/// </summary>
		string Load(string key);
	}
}
