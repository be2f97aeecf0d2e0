namespace QuaneRen.MP2003.Entities
{
	/// <summary>
	/// Догружает связанные с упаковкой объекты по требованию.
	/// </summary>
	public interface IPackLoader
	{
		Unit GetUnit(Pack pack);

		PropertyGrp GetPropertyGrp(Pack pack);

		ExBarc[] GetExBarcs(Pack pack);
	}
}
