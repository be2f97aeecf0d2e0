namespace QuaneRen.MP2003.CashDesk.CashDeskSys.Domain
{
	public partial class Article
	{
		/// <summary>
		/// Наименование упаковки товара (131 отдаёт его терминалу самосканирования).
		/// </summary>
		public string PackName
		{
			get { return Pack != null ? Pack.PackName : string.Empty; }
		}
	}
}
