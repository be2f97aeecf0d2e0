using ScoPlugin.Common.BaseTypes.Enums;
using System.Collections.Generic;

namespace ScoPlugin.Common.BaseTypes.Response.BaseTypes
{
   /// <summary>
   /// Информация о товаре
   /// </summary>
    public class ArtInfo : BaseArtInfo
    {
		/// <summary>
		/// Дополнительные параметры добавляемые к товару
		/// </summary>
		public List<AddParamArt> AddParameters { get; set; }

		/// <summary>
		/// Да - сначала ввод товара , потом ввод веса
		/// Если не задано то по умолчани считаем что товар весовой
		/// </summary>
		public bool IsWeight { get; set; }

        /// <summary>
        /// Трёхсекундная зона возможно оставить для весов
        /// </summary>
        public int? ToleranceRange { get; set; }
    }
}
