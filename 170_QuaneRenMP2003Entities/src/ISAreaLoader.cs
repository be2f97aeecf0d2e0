namespace QuaneRen.MP2003.Entities
{
	/// <summary>
	/// Догружает уровень цен торговой точки по требованию.
	/// </summary>
	public interface ISAreaLoader
	{
		PrcLevel GetPiceLevel(SArea sarea);
	}
}
