namespace QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits
{
    using System;
    using System.Globalization;

    /// <summary> Параметр, выбирающий набор параметров ответа (номер набора 0..4). </summary> 
    public class SetParameter : RequestParameter
    {
        /// <summary> Имя параметра в строке запроса. </summary> 
        public const String ParameterName = "Set";

        private RequestSet set = RequestSet.ZeroSet;

        public SetParameter()
            : base(ParameterName, RequestParameterType.Integer, RequestSet.All) { }

        /// <summary> Получает выбранный набор; без параметра - нулевой. </summary> 
        public RequestSet Set
        {
            get { return set; }
        }

        protected override void SetValue(String newValue)
        {
            RequestSet parsed;
            if (!RequestSet.TryParse(Int32.Parse(newValue.Trim(), CultureInfo.InvariantCulture), out parsed))
                throw new FormatException(newValue);
            set = parsed;
        }
    }
}
