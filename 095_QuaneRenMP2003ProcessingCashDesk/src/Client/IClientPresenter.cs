namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.Client
{
	/// <summary>
	/// Раздел «Клиенты» главной формы: выбранный клиент и действия с ним.
	/// </summary>
	public interface IClientPresenter : IGuiPresenter
	{
		/// <summary>
		/// Показывает выбранного клиента (null - клиент не выбран).
		/// </summary>
		void ShowClient(QuaneRen.MP2003.Entities.Client client);
	}
}
