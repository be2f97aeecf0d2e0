namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.RefundManagement
{
	/// <summary>
	/// Возврат чека: кнопка главной формы (поиск чека или незавершённый возврат).
	/// </summary>
	public interface IRefundReceiptPresenter : IGuiPresenter
	{
	}

	/// <summary>
	/// Поиск чека для возврата: штрихкод, номера, касса, торговая точка, дата.
	/// </summary>
	public interface IFindRefundReceiptPresenter : IGuiPresenter
	{
	}

	/// <summary>
	/// Выбор чека из найденных.
	/// </summary>
	public interface IChooseRefundPresenter : IGuiPresenter
	{
	}

	/// <summary>
	/// Строки возврата: количество каждой возвращаемой строки.
	/// </summary>
	public interface IRefundBodyPresenter : IGuiPresenter
	{
	}

	/// <summary>
	/// Выбор причины возврата.
	/// </summary>
	public interface IRefundReasonPresenter : IGuiPresenter
	{
	}

	/// <summary>
	/// Выплата суммы возврата: наличными или на карту.
	/// </summary>
	public interface IRefundPaymentPresenter : IGuiPresenter
	{
	}
}
