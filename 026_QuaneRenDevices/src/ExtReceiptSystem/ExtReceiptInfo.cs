/*
 * Serializable receipt holder pairing a receipt id with its list of ExtReceiptItemInfo lines.
 */
using System;
using System.Collections.Generic;
using QuaneRen.Globals.Units;

namespace QuaneRen.Devices.ExtReceiptSystem
{
    [Serializable]
    public class ExtReceiptInfo
    {
        #region Свойства
            /// <summary>
            /// Чек
            /// </summary>
            public ExtReceiptInfo()
            {
                // Items starts as an empty list and has a private setter, so callers add lines to
                // it but cannot swap the list.
                Items = new List<ExtReceiptItemInfo>();
            }

            /// <summary>
            /// Список покупок
            /// </summary>
            public List<ExtReceiptItemInfo> Items{ get; private set; }

			public string ReceiptId{get; set;}
		#endregion
	}
}
