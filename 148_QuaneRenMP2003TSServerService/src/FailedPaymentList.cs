namespace QuaneRen.MP2003.TSServer.Service
{
	/// <summary>
	/// Чеки, оплату которых не удалось провести; поток отката повторяет их.
	/// </summary>
	internal class FailedPaymentList : RequestList<FailedPaymentItem>
	{
	}
}
