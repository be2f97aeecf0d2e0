namespace ScoPlugin.Common.BaseTypes.Response.BaseTypes
{
   /// <summary>
   /// Plain decimal sums, so zero cannot be told apart from not provided.
   /// </summary>
   public class DiscountInfo
	{
		/// <summary>
		/// Имя клиента 
		/// </summary>
		public string ClientName { get; set; }
		/// <summary>
		/// Дисконтная группа 
		/// </summary>
		public string ClientGrpName { get; set; }
		public decimal ClntSum { get; set; }
		/// <summary>
		/// Бонусы
		/// </summary>
		public decimal BonusSum { get; set; }
    }
}
