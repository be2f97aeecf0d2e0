namespace QuaneRen.Devices.Printers
{
	/// <summary>
	/// Вид оплаты чека на фискальном принтере.
	/// </summary>
	public enum PaymentType
	{
		Cash,
		Card,
		Check,
		Credit,
		Ext1,
		Ext2,
		Ext3
	}
}
