namespace QuaneRen.MP2003.SAManager.Domain.BaseFunctionality
{
	/// <summary>
	/// Презентер окна: получает точку продаж главного окна и извещения об изменении данных.
	/// </summary>
	public interface IPresenter
	{
		void SetSareaId(int? sareaId);
		void ApplyLatestDataModifications();
	}
}
