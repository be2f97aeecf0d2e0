namespace QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits
{
    using System;
    using System.Globalization;

    /// <summary> Представляет параметр запроса типа DateTime. </summary> 
    public class DateTimeParameter : RequestParameter
    {
        private DateTime typedValue;


        public DateTimeParameter(String eName)
            : this(eName, RequestSet.All) { }

        public DateTimeParameter(String eName, RequestSet eAvailableSet)
            : base(eName, RequestParameterType.DateTime, eAvailableSet) { }

        public DateTimeParameter(String eName, RequestSet eAvailableSet, Boolean eIsMandatory, Boolean eIsUrlParameter)
            : base(eName, RequestParameterType.DateTime, eAvailableSet, eIsMandatory, eIsUrlParameter) { }

        /// <summary> Получает значение параметра. </summary> 
        public DateTime DateTimeValue
        {
            get { return typedValue; }
        }

        /// <summary> Разбирает значение; неверная строка вызывает FormatException. </summary> 
        protected override void SetValue(String newValue)
        {
            typedValue = ParseDateTime(newValue);
        }

        /// <summary> Дата в инвариантном формате (yyyy-MM-dd[THH:mm:ss]) или в формате dd.MM.yyyy [HH:mm:ss]. </summary> 
        protected static DateTime ParseDateTime(String text)
        {
            String[] formats = new String[] { "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-dd HH:mm:ss", "dd.MM.yyyy", "dd.MM.yyyy HH:mm:ss", "dd.MM.yyyy HH:mm" };
            return DateTime.ParseExact(text.Trim(), formats, CultureInfo.InvariantCulture, DateTimeStyles.None);
        }
    }
}
