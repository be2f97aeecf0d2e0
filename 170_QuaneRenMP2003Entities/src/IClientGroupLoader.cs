namespace QuaneRen.MP2003.Entities
{
	/// <summary>
	/// Догружает скидку и бонус группы клиентов по требованию.
	/// </summary>
	public interface IClientGroupLoader
	{
		Disc GetDiscont(int discID);

		Bonus GetBonus(int bonusID);
	}
}
