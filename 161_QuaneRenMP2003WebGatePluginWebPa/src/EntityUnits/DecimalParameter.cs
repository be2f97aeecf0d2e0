/*
 * A request parameter that holds a Decimal. SetValue parses the raw string into typedValue, which
 * DecimalValue returns; until a value is set, it is 0.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits
{
    using System;
    using System.Globalization;

    /// <summary> Представляет параметр запроса типа Decimal. </summary> 
    public class DecimalParameter : RequestParameter
    {
        private Decimal typedValue;

        public DecimalParameter(String eName)
            : this(eName, RequestSet.All) { }

        public DecimalParameter(String eName, RequestSet eAvailableSet)
            : base(eName, RequestParameterType.Decimal, eAvailableSet) { }

        public DecimalParameter(String eName, RequestSet eAvailableSet, Boolean eIsMandatory, Boolean eIsUrlParameter)
            : base(eName, RequestParameterType.Decimal, eAvailableSet, eIsMandatory, eIsUrlParameter) { }

        /// <summary> Получает значение параметра. </summary> 
        public Decimal DecimalValue
        {
            get { return typedValue; }
        }

        /// <summary> Разбирает значение; неверная строка вызывает FormatException. </summary> 
        protected override void SetValue(String newValue)
        {
            // The comma becomes a point and the invariant culture is used, so "12,5" and "12.5"
            // both give 12.5 whatever the server culture. A value beyond the Decimal range throws
            // OverflowException.
            typedValue = Decimal.Parse(newValue.Trim().Replace(",", "."), NumberStyles.Number, CultureInfo.InvariantCulture);
        }
    }
}
