using System;
using System.Collections.Generic;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;

namespace ScoPlugin.ReceiptWrapper
{
    /// <summary>
    /// Компаратор позиций
    /// </summary>
    public class ReceiptItemComparer : IComparer<Receipt.ReceiptItem>
    {
        /// <summary>
        /// Сравнение
        /// </summary>
        /// <param name="p1">Первый элемент</param>
        /// <param name="p2">Второй элемент</param>
        /// <returns>Результат сравнения</returns>
        public int Compare(Receipt.ReceiptItem p1, Receipt.ReceiptItem p2)
        {
            // Nulls are rejected instead of being ordered, so lists sorted with this comparer must
            // not contain null items.
            if (p1 == null || p2 == null) throw new ArgumentException("Некорректное значение параметра");
            // Orders positions by ascending ItemId; equal ids compare as equal.
            return p1.ItemId.CompareTo(p2.ItemId);
        }
    }
}
