using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.Gateways
{
	/// <summary>
	/// Клубы лояльности.
	/// </summary>
	public interface ILoyaltyClubGateway
	{
		LoyaltyClub Load(int loyaltyClubID);
	}
}
