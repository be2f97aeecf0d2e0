using QuaneRen.MP2003.WebGate.Plugin.WebGateSqlCore.Domain;

namespace QuaneRen.MP2003.WebGate.Plugin.WebGateSqlCore.DataAccess
{
	/// <summary>
	/// Хранилище соединений групп.
	/// </summary>
	public interface IConnectionGateway
	{
		Connection[] GetConnections();
		/// <summary>Имя соединения не занято другим соединением.</summary>
		bool CanBeSaved(Connection connection);
		void SetConnection(Connection connection);
		void CreateNewConnection(out Connection connection);
		/// <summary>Соединение используется группами.</summary>
		bool HasGroups(Connection connection);
		void Delete(Connection connection);
	}
}
