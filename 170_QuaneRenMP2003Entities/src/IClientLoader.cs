namespace QuaneRen.MP2003.Entities
{
	/// <summary>
	/// Догружает группу клиента по требованию.
	/// </summary>
	public interface IClientLoader
	{
		ClientGroup GetClientGroup(Client client);
	}
}
