namespace ScoPlugin.Common.BaseTypes.Response.BaseTypes
{
   public class Client
   {
      /// <summary>
      /// Имя клиента в дисконтной карте
      /// </summary>
      public string ClientName { get; set; }

      /// <summary>
      /// Дисконтная группа
      /// </summary>
      public string ClientGrpName { get; set; }
      
      /// <summary>
      /// BonusSum is nullable here, while DiscountInfo.BonusSum is not.
      /// </summary>
      public decimal? BonusSum { get; set; }

      public string DiscountCard { get; set; }
   }
}
