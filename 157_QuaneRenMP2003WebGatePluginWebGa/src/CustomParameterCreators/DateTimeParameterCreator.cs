/*
 * Supplies custom parameter creators for the constructor-based mapper. Each class derives from
 * SingleFieldParameterCreator and overrides ConvertCustomParameter, which turns the value the base
 * passes in for one DataRow column into a domain value: a date, a Money, a Quantity, or one of
 * three enums. Every override throws ArgumentNullException on a null value before converting.
 * QuantityParameterCreator also reads two more columns of the same row, so the row it is given
 * must contain them.
 */
using System;
using System.Globalization;
using System.Data;
using QuaneRen.Globals;
using QuaneRen.MP2003.CommonUnits.ConstructorBasedMapping;
using QuaneRen.MP2003.CommonUnits.ConstructorBasedMapping.Converters;
using QuaneRen.MP2003.CommonUnits.ConstructorBasedMapping.ParameterCreatorse;
using QuaneRen.MP2003.CommonUnits.ConstructorBasedMapping.ParameterCreators;
using QuaneRen.MP2003.Wrappers;
using QuaneRen.Globals.Units;

namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.CustomParameterCreators
{
    /// <summary>
    /// Gets its result by passing the value's string form to DateTimeHelper.LogToDate and returning
    /// whatever that call returns.
    /// </summary>
    public class DateTimeParameterCreator : SingleFieldParameterCreator
    {
        public DateTimeParameterCreator(String fieldName) : base(fieldName, DataType.DateTime)
        {
        }


        public DateTimeParameterCreator(String fieldName, params CustomConverter[] customConverters)
            : base(fieldName, DataType.DateTime, customConverters)
        {
        }


        protected override object ConvertCustomParameter(DataRow row, object covertedValue)
        {
            // Rejecting null here gives a named ArgumentNullException instead of a
            // NullReferenceException from ToString.
            if (covertedValue == null)
            {
                throw new ArgumentNullException("covertedValue");
            }

            return DateTimeHelper.LogToDate(covertedValue.ToString());
        }
    }

    /// <summary>
    /// Parses the value's string form as a decimal that uses a comma as the decimal mark, and wraps
    /// the result in Money.
    /// </summary>
    public class MoneyParameterCreator : SingleFieldParameterCreator
    {
        public MoneyParameterCreator(String fieldName) : base(fieldName, DataType.DateTime)
        {
        }


        public MoneyParameterCreator(String fieldName, params CustomConverter[] customConverters)
            : base(fieldName, DataType.DateTime, customConverters)
        {
        }


        protected override object ConvertCustomParameter(DataRow row, object covertedValue)
        {
            if (covertedValue == null)
            {
                throw new ArgumentNullException("covertedValue");
            }


            // A new NumberFormatInfo is built on every call, and only its decimal separator is
            // changed, so the text "12,50" parses to 12.50.
            NumberFormatInfo provider = new NumberFormatInfo();
            provider.NumberDecimalSeparator = ",";
            // decimal.Parse throws FormatException for text it cannot read and OverflowException
            // for values beyond the decimal range.
            return new Money(decimal.Parse(covertedValue.ToString(),provider));
        }
    }

    public class PartialClassParameterCreator : SingleFieldParameterCreator
    {
        public PartialClassParameterCreator(String fieldName) : base(fieldName, DataType.DateTime)
        {
        }


        public PartialClassParameterCreator(String fieldName, params CustomConverter[] customConverters)
            : base(fieldName, DataType.DateTime, customConverters)
        {
        }


        protected override object ConvertCustomParameter(DataRow row, object covertedValue)
        {
            if (covertedValue == null)
            {
                throw new ArgumentNullException("covertedValue");
            }

            // Convert.ToInt32 accepts numbers or numeric strings. The enum cast does not check
            // membership, so an integer with no named member still comes back as a PartialTypes
            // value.
            return (Quantity.PartialTypes)Convert.ToInt32(covertedValue);
        }
    }






    public class QuantityParameterCreator : SingleFieldParameterCreator
    {
        /// <summary>
        /// Column names for the quantity type and the pack type. ConvertCustomParameter reads these
        /// columns from the same row as the amount.
        /// </summary>
        private readonly string quantityPackTypeFieldName;
        private readonly string quantutyTypeFieldName;


        /// <summary>
        /// Both extra column names are required, so this constructor rejects either one if it is
        /// null.
        /// </summary>
        public QuantityParameterCreator(String fieldName, String quantutyTypeFieldName, string quantityPackTypeFieldName)
            : base(fieldName, DataType.DateTime)
        {
            if (quantutyTypeFieldName == null)
            {
                throw new ArgumentNullException("quantutyTypeFieldName");
            }
            if (quantityPackTypeFieldName == null)
            {
                throw new ArgumentNullException("quantityPackTypeFieldName");
            }

            this.quantityPackTypeFieldName = quantityPackTypeFieldName;
            this.quantutyTypeFieldName = quantutyTypeFieldName;
        }


        /// <summary>
        /// As the constructor above, with converters applied to the amount column's value.
        /// </summary>
        public QuantityParameterCreator(String fieldName,
                                        String quantutyTypeFieldName,
                                        string quantityPackTypeFieldName,
                                        params CustomConverter[] customConverters)
            : base(fieldName, DataType.DateTime, customConverters)
        {
            if (quantutyTypeFieldName == null)
            {
                throw new ArgumentNullException("quantutyTypeFieldName");
            }

            this.quantityPackTypeFieldName = quantityPackTypeFieldName;
            this.quantutyTypeFieldName = quantutyTypeFieldName;
        }


        protected override object ConvertCustomParameter(DataRow row, object covertedValue)
        {
            if (covertedValue == null)
            {
                throw new ArgumentNullException("covertedValue");
            }

            
            // The DataRow indexer throws if the named column is absent. Convert.ToInt32 throws
            // InvalidCastException if the cell holds DBNull.
            Quantity.QuantityTypes quantityType = (Quantity.QuantityTypes) Convert.ToInt32(row[quantutyTypeFieldName]);
            Quantity.PartialTypes partialType = (Quantity.PartialTypes)Convert.ToInt32(row[quantityPackTypeFieldName]);

            // For example, an amount of 3, a type cell of 1 and a pack cell of 0 produce new
            // Quantity(3, (QuantityTypes)1, (PartialTypes)0).
            return new Quantity(Convert.ToInt32(covertedValue),quantityType,partialType);
        }
    }

    public class QuntityTypeParameterCreator : SingleFieldParameterCreator
    {
        public QuntityTypeParameterCreator(String fieldName) : base(fieldName, DataType.DateTime)
        {
        }


        public QuntityTypeParameterCreator(String fieldName, params CustomConverter[] customConverters)
            : base(fieldName, DataType.DateTime, customConverters)
        {
        }


        protected override object ConvertCustomParameter(DataRow row, object covertedValue)
        {
            if (covertedValue == null)
            {
                throw new ArgumentNullException("covertedValue");
            }

            // Same integer-to-enum cast as PartialClassParameterCreator, here producing
            // Quantity.QuantityTypes.
            return (Quantity.QuantityTypes) Convert.ToInt32(covertedValue);
        }
    }



    public class TarifficationStatusParameterCreator : SingleFieldParameterCreator
    {
        public TarifficationStatusParameterCreator(String fieldName)
            : base(fieldName, DataType.DateTime)
        {
        }


        public TarifficationStatusParameterCreator(String fieldName, params CustomConverter[] customConverters)
            : base(fieldName, DataType.DateTime, customConverters)
        {
        }


        protected override object ConvertCustomParameter(DataRow row, object covertedValue)
        {
            if (covertedValue == null)
            {
                throw new ArgumentNullException("covertedValue");
            }


            // Casts the integer to SimpleReceiptItem.ReceiptItemTarifficationStatus without
            // checking that a matching member exists.
            return (SimpleReceiptItem.ReceiptItemTarifficationStatus) Convert.ToInt32(covertedValue);
        }
    }
}
