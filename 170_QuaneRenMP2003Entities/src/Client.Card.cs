namespace QuaneRen.MP2003.Entities
{
	/// <summary>
	/// Карта, по которой клиент найден на кассе (модули скидок 015: номер, название, код карты).
	/// </summary>
	public partial class Client
	{
		public string CardName { get; set; }

		public string CardCode { get; set; }

		public string CardID { get; set; }
	}
}
