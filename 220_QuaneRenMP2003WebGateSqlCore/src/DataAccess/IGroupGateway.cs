using QuaneRen.MP2003.WebGate.Plugin.WebGateSqlCore.Domain;

namespace QuaneRen.MP2003.WebGate.Plugin.WebGateSqlCore.DataAccess
{
	/// <summary>
	/// Хранилище групп функций.
	/// </summary>
	public interface IGroupGateway
	{
		Group[] GetGroups();
		/// <summary>Имя группы не занято другой группой.</summary>
		bool CanBeSaved(Group group);
		void SetGroup(Group group);
		void DeleteGroup(Group group);
		void CreateNewGroup(out Group group, Connection connection);
	}
}
