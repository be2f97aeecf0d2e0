/*
 * Plain model with the same three figures as CancellationReqDto, where Sum is named TotalSum.
 */
using System;
namespace TitanPOS_V2.Model
{
    [Serializable]
    public class CancellationModel
    {
        public decimal TotalSum { get; set; }
        public int CorrectionsCount { get; set; }
        public decimal CorrectionsSum { get; set; }

        public CancellationModel()
        {
        }
    }
}
