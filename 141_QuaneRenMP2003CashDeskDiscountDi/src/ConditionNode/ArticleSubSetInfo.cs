/*
 * One entry of an article subset: a code marked as article or group, a whole-number coefficient
 * and a display name. ConvertedArtCoefficient exposes the coefficient as a Quantity in the unit
 * taken from QuantityForConvert; if that property is never set, the default quantity type is used.
 */
using System;
using QuaneRen.MP2003.CashDesk.Globals.Exceptions;

namespace QuaneRen.MP2003.CashDesk.Discount.DiscParser.ConditionNode
{
    public class ArticleSubSetInfo
    {
        private int сode;
        private uint artCoefficient;
        private ArticleSubSetType codeType;
        /// <summary>
        /// Zero in the default quantity type until a caller sets it; only its Type and PartialType
        /// are read.
        /// </summary>
        private QuaneRen.Globals.Units.Quantity quantityForConvert = new QuaneRen.Globals.Units.Quantity(0, default(QuaneRen.Globals.Units.Quantity.QuantityTypes));
        /// <summary>
        /// Starts empty; the condition text never fills it.
        /// </summary>
        private string artName = string.Empty;

        public ArticleSubSetInfo(int сode, uint artCoefficient, ArticleSubSetType codeType)
        {
            this.сode = сode;
            this.artCoefficient = artCoefficient;
            this.codeType = codeType;
        }

        public QuaneRen.Globals.Units.Quantity QuantityForConvert
        {
            get { return quantityForConvert; }
            set { quantityForConvert = value; }
        }

        public int Code
        {
            get { return сode; }
            set { сode = value; }
        }

        public uint ArtCoefficient
        {
            get { return artCoefficient; }
            set { artCoefficient = value; }
        }

        public ArticleSubSetType CodeType
        {
            get { return codeType; }
            set { codeType = value; }
        }

        public QuaneRen.Globals.Units.Quantity ConvertedArtCoefficient
        {
            get {
                try
                {
                    // Any failure other than MPDomainException is rethrown as one that keeps the
                    // message and inner exception, so callers handle a single exception type.
                    return new QuaneRen.Globals.Units.Quantity(artCoefficient, QuantityForConvert.Type, QuantityForConvert.PartialType);
                }
                catch (MPDomainException)
                {
                    throw;
                }
                catch (Exception exp)
                {
                    throw new MPDomainException(exp.Message, exp);
                }
            }
            // Only the amount is stored, cast to uint; the unit of the given Quantity is not kept.
            set { artCoefficient = (uint)value.Amount; }
        }

        public string ArtName
        {
            get { return artName; }
            set { artName = value; }
        }
    }
}
