/*
 * A request parameter that holds a Boolean. SetValue, overridden from RequestParameter, parses the
 * raw string into typedValue, and BooleanValue returns it. Until a value is set, it is false.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits
{
    using System;
    using System.Globalization;

    /// <summary> Представляет параметр запроса типа Boolean. </summary> 
    public class BooleanParameter : RequestParameter
    {
        private Boolean typedValue;

        /// <summary>
        /// The short form makes the parameter available in RequestSet.All.
        /// </summary>
        public BooleanParameter(String eName)
            : this(eName, RequestSet.All) { }

        public BooleanParameter(String eName, RequestSet eAvailableSet)
            : base(eName, RequestParameterType.Boolean, eAvailableSet) { }

        public BooleanParameter(String eName, RequestSet eAvailableSet, Boolean eIsMandatory, Boolean eIsUrlParameter)
            : base(eName, RequestParameterType.Boolean, eAvailableSet, eIsMandatory, eIsUrlParameter) { }

        /// <summary> Получает значение параметра. </summary> 
        public Boolean BooleanValue
        {
            get { return typedValue; }
        }

        /// <summary> Разбирает значение; неверная строка вызывает FormatException. </summary> 
        protected override void SetValue(String newValue)
        {
            typedValue = ParseBoolean(newValue);
        }

        /// <summary> 1/0 или true/false. </summary> 
        private static Boolean ParseBoolean(String text)
        {
            // Spaces are dropped first, so " 1 " gives true. Any other text goes to Boolean.Parse,
            // which accepts true or false in any letter case: "TRUE" gives true, and "yes" throws
            // FormatException.
            String value = text.Trim();
            if (value == "1")
                return true;
            if (value == "0")
                return false;
            return Boolean.Parse(value);
        }
    }
}
