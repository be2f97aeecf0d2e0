namespace QuaneRen.MP2003.Entities
{
	public partial class Client
	{
		/// <summary>
		/// Клиент во внешней системе лояльности, как его записывает модуль скидок (для MeltaZa: "код:клиент:признак").
		/// </summary>
		public string ExtDiscountId { get; set; }
	}
}
