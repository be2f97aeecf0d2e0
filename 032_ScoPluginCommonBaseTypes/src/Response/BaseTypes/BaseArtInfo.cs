using ScoPlugin.Common.BaseTypes.Enums;

namespace ScoPlugin.Common.BaseTypes.Response.BaseTypes
{
   /// <summary>
   /// Shared by ArtInfo and PackageInfo. Unlike the request Art, ArtCode and PackId here are
   /// non-nullable ints. Barcode and MarkCode are strings, so leading zeros are kept.
   /// </summary>
   public abstract class BaseArtInfo
   {
      /// <summary>
      /// Артикул (если null, то не найден, отображаем ошибку)
      /// </summary>
      public int ArtCode { get; set; }

      /// <summary>
      /// Код пакета
      /// </summary>
      public int PackId { get; set; }

      /// <summary>
      /// ШтриКод (если 125 бит EAN-128 если 13 бит - EAN-13)
      /// </summary>
      public string Barcode { get; set; }

      /// <summary>
      /// Марка код товара
      /// </summary>
      public string MarkCode { get; set; }

      /// <summary>
      /// Цена
      /// </summary>
      public decimal Price { get; set; }

      /// <summary>
      /// Наименование
      /// </summary>
      public string Name { get; set; }

      /// <summary>
      /// Изображение
      /// </summary>
      public byte[] Image { get; set; }

      /// <summary>
      /// Акционный товар
      /// </summary>
      public bool IsPromotion { get; set; }

      /// <summary>
      /// Легкий ли товар
      /// </summary>
      public bool IsLightArt { get; set; }

        /// <summary>
        /// Товар не контролируется весами
        /// </summary>
        public bool IsNotArtControlScale { get; set; }

        /// <summary>
        /// Неточный контрольный вес
        /// </summary>
        public bool IsInaccurateControlWeight { get; set; }

        /// <summary>
        /// Тип item'a
        /// </summary>
       public ArtType Type { get; set; }

   }
}
