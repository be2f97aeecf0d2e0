using System;
using QuaneRen.Globals.Units;

namespace QuaneRen.Devices.ExtReceiptSystem
{
    /// <summary>
    /// Marked Serializable, so every property type here, Quantity and Money included, must be
    /// serializable too.
    /// </summary>
    [Serializable]
    public class ExtReceiptItemInfo
    {
        #region Свойства
            /// <summary>
            /// Внутренний код артикула
            /// </summary>
		    public int? PackId { get; set;}
            /// <summary>
            /// Штрих-код артикула
            /// </summary>
		    public string Barcode {get; set;}
            /// <summary>
            /// Количество артикулов, null если отменен
            /// </summary>
            public Quantity? Qty { get; set; }
            /// <summary>
            /// Цена артикула
            /// </summary>
		    public Money Price { get; set;}
            /// <summary>
            /// Скидка по артикулу
            /// </summary>
		    public Money Discount {get; set;}
            /// <summary>
            /// Полная стоимость с учетом акций
            /// </summary>
            public Money TotalSum { get; set; }
		#endregion        
    }
}
