/*
 * A request parameter that holds an Int32. SetValue parses the raw string into typedValue, which
 * IntValue returns; until a value is set, it is 0.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits
{
    using System;
    using System.Globalization;

    /// <summary> Представляет параметр запроса типа Int32. </summary> 
    public class IntegerParameter : RequestParameter
    {
        private Int32 typedValue;

        public IntegerParameter(String eName)
            : this(eName, RequestSet.All) { }

        public IntegerParameter(String eName, RequestSet eAvailableSet)
            : base(eName, RequestParameterType.Integer, eAvailableSet) { }

        public IntegerParameter(String eName, RequestSet eAvailableSet, Boolean eIsMandatory, Boolean eIsUrlParameter)
            : base(eName, RequestParameterType.Integer, eAvailableSet, eIsMandatory, eIsUrlParameter) { }

        /// <summary> Получает значение параметра. </summary> 
        public Int32 IntValue
        {
            get { return typedValue; }
        }

        /// <summary> Разбирает значение; неверная строка вызывает FormatException. </summary> 
        protected override void SetValue(String newValue)
        {
            // Parsed with the invariant culture and NumberStyles.Integer, which allow a leading
            // sign and surrounding spaces. "-42" gives -42, "4.0" throws FormatException, and
            // "2147483648" throws OverflowException.
            typedValue = Int32.Parse(newValue.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
        }
    }
}
