using System.Collections.Generic;


namespace ScoPlugin.Common.BaseTypes.Requests.BaseTypes
{
   /// <summary>
   /// ArtCode and PackId are nullable, so an item can be identified by Barcode alone; null Qty
   /// leaves the quantity unset.
   /// </summary>
   public class Art
   {
      /// <summary>
      /// Артикул (null, если не используется)
      /// </summary>
      public int? ArtCode { get; set; }

      /// <summary>
      /// Код пакета (null, если не используется)
      /// </summary>
      public int? PackId { get; set; }
      /// <summary>
      /// ШтриКод (если 125 бит EAN-128 если 13 бит - EAN-13)
      /// </summary>
      public string Barcode { get; set; } = null;

      /// <summary>
      /// Марькировка
      /// </summary>
      public string MarkCode { get; set; } = null;

      /// <summary>
      /// Кол-во товара
      /// </summary>
      public decimal? Qty { get; set; }

      public List<AddParamArt> AddParameters { get; set; }
   }
}
