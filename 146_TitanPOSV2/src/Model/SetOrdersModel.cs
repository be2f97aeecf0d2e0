/*
 * Order settings: an Enabled flag plus the same five count and sum pairs for orders that
 * ReportCounterDto reports per shift.
 */
using System;
namespace TitanPOS_V2.Model
{
    [Serializable]
    public class SetOrdersModel
    {
        public bool Enabled { get; set; }
        /// <summary>
        /// Each counter and sum is nullable, so any of them can be left out while Enabled is always
        /// set.
        /// </summary>
        public int? OrdersCount { get; set; }
        public decimal? OrdersSum { get; set; }
        public int? OrdersCancelCount { get; set; }
        public decimal? OrdersCancelSum { get; set; }
        public int? OrdersClosedCount { get; set; }
        public decimal? OrdersClosedSum { get; set; }
        public int? OrdersCorrectionCount { get; set; }
        public decimal? OrdersCorrectionSum { get; set; }
        public int? OrdersMovedCount { get; set; }
        public decimal? OrdersMovedSum { get; set; }
    }
}
