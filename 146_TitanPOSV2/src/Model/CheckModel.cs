/*
 * Describes a check: item Lines and Corrections, optional discount and surcharge, Payments, and
 * Header and Footer blocks made of Comment entries. CheckInfo holds the result, with the same
 * number, time, UID and link fields as CheckRespDto.
 */
using System;
using System.Collections.Generic;

namespace TitanPOS_V2.Model
{
    [Serializable]
    public class CheckModel
    {
        public string Unc { get; set; }
        /// <summary>
        /// Nullable, so a check can leave out the third-party UNP.
        /// </summary>
        public long? UnpThirdParty { get; set; }
        public List<LineCheck> Lines { get; set; }
        public List<LineCheck> Corrections { get; set; }
        public decimal? DiscountSum { get; set; }
        public decimal ? SurchargeSum { get; set; }
        /// <summary>
        /// Stored as given; nothing in this type adds up the Lines or Payments.
        /// </summary>
        public decimal TotalSum { get; set; }
        public List<PaymentCheck> Payments { get; set; }
        public List<Comment> Header { get; set; }
        public List<Comment> Footer { get; set; }
        public bool NoPrint { get; set; }
        public bool ElCheckPrintCloudUrl { get; set; }
    }

    /// <summary>
    /// One printed block in a header or footer; its alignment, barcode type and separator are
    /// nullable and may be left unset.
    /// </summary>
    public class Comment
    {
        public ContentType Type { get; set; }
        public string Content { get; set; }
        public string Line2 { get; set; }
        public AlignType? Align { get; set; }
        public BarcodeType? BarcodeType { get; set; }
        public bool Dw { get; set; }
        public bool Dh { get; set; }
        public char? Separator { get; set; }
    }

    public class CheckInfo
    {
        public int Number { get; set; }
        /// <summary>
        /// Counterpart of the Position time in a fiscal reply.
        /// </summary>
        public DateTime RecTime { get; set; }
        public string Uid { get; set; }
        public string ElCheckUrl { get; set; }
    }
}
