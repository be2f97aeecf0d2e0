using System;
using System.Collections.Generic;

namespace TitanPOS_V2.Model
{
    /// <summary>
    /// Shift report in the client model, the counterpart of CloseShiftRespDto.
    /// </summary>
    [Serializable]
    public class ShiftInfo
    {
        // Суммы наличных в кассе в каждой валюте
        public Dictionary<string, decimal > CashInAll { get; set; }
        // Накопительные итоги
        public Dictionary<string, decimal> CumulativeTotals { get; set; }
        // Кассир
        public string Cashier { get; set; }
        // Количество валют в ККМ
        public int CurrCount { get; set; }
        // Дата формирования отчёта
        public DateTime DocDate { get; set; }
        // Номер отчёта
        public string DocNumber { get; set; }
        // Номер первого чека
        public int FirstSaleNumber { get; set; }
        // Номер последнего чека
        public int LastSaleNumber { get; set; }
        // Фискальный отчёт с гашением
        public bool IsZReport { get; set; }
        // Регистрационный номер СКО 
        public long RnSkko { get; set; }
        // Количество чеков продаж за смену
        public int SalesCount { get; set; }
        // Дата открытия смены
        public DateTime ShiftOpenDate { get; set; }
        // Смена открыта
        public bool ShiftOpened { get; set; }
        // Уникальный номер операции в ККМ
        public string Uid { get; set; }
        // УНП владельца
        public long Unp { get; set; }
        // Счетчики в каждой валюте за смену
        public List<ShiftCounter> Counters { get; set; }
    }
}
