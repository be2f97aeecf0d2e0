namespace QuaneRen.MP2003.CommonUnits.DataAccess
{
	/// <summary>
	/// Открытие и закрытие соединения с базой данных.
	/// </summary>
	public interface IConnectionManager
	{
		/// <summary>
		/// true, пока соединение открыто.
		/// </summary>
		bool IsConnected
		{
			get;
		}

		/// <summary>
		/// Открывает соединение.
		/// </summary>
		/// <exception cref="MPDataProviderException">Соединение не открылось.</exception>
		void Connect();

		/// <summary>
		/// Закрывает соединение.
		/// </summary>
		void Disconnect();
	}
}
