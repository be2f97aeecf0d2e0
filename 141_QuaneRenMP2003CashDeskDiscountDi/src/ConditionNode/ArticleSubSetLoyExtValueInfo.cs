/*
 * One entry of an E subset: a coefficient and raw colon-separated value text. ExtValues splits
 * that text on each read, ArtName is a second name for the same text, and ConvertedArtCoefficient
 * turns the coefficient into a Quantity in the unit of QuantityForConvert.
 */
using System;
using System.Collections.Generic;

using QuaneRen.MP2003.CashDesk.Globals.Exceptions;

namespace QuaneRen.MP2003.CashDesk.Discount.DiscParser.ConditionNode
{
    public class ArticleSubSetLoyExtValueInfo
    {
        private uint _artCoefficient;

        public QuaneRen.Globals.Units.Quantity QuantityForConvert { get; set; } = new QuaneRen.Globals.Units.Quantity(0, default(QuaneRen.Globals.Units.Quantity.QuantityTypes));

        public ArticleSubSetLoyExtValueInfo(string extValue, uint artCoefficient)
        {
            ExtValueStr = extValue;
            _artCoefficient = artCoefficient;
        }

        public string ExtValueStr { get; set; }

        public List<string> ExtValues
        {
            // Returns a new list on each read, so changes made to it are lost. Surrounding spaces
            // and empty parts are dropped, so " a::b " gives "a" and "b"; ExtValueStr must not be
            // null when this is read.
            get { return new List<string>(ExtValueStr.Trim().Split(new[] { ':' }, StringSplitOptions.RemoveEmptyEntries)); }
        }

        public uint ArtCoefficient
        {
            get { return _artCoefficient; }
            set { _artCoefficient = value; }
        }

        public QuaneRen.Globals.Units.Quantity ConvertedArtCoefficient
        {
            get
            {
                try
                {
                    return new QuaneRen.Globals.Units.Quantity(_artCoefficient, QuantityForConvert.Type, QuantityForConvert.PartialType);
                }
                catch (MPDomainException)
                {
                    throw;
                }
                catch (Exception exp)
                {
                    // Other failures are rethrown as MPDomainException, keeping the message and
                    // inner exception.
                    throw new MPDomainException(exp.Message, exp);
                }
            }
            // Only the amount is stored, cast to uint; the unit is not kept.
            set { _artCoefficient = (uint)value.Amount; }
        }

        public string ArtName
        {
            get { return ExtValueStr; }
            set { ExtValueStr = value; }
        }
    }
}
