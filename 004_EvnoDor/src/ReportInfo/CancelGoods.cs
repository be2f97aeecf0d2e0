
namespace EvnoDor.ReportInfo
{
    /// <summary>
    /// Описывает строку из таблицы аннулированных товаров
    /// </summary>
    public class CancelGoods
    {
        #region properties

        /// <summary>
        /// Цена продажи с учетом цене со скидкой
        /// </summary>
        public decimal SalesPrice { get; set; }

        /// <summary>
        /// Количество продаж. (без учета возвратов)
        /// </summary>
        public int SalesCount { get; set; }

        /// <summary>
        /// Упаковка
        /// </summary>
        public int PackCount { get; set; }

        /// <summary>
        /// Тип товара (весовой или нет)
        /// </summary>
        public int SalesType { get; set; }

        #endregion properties

    }
}
