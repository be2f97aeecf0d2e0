namespace QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits
{
    using System;
    using System.Text;

    /// <summary> Параметр кодировки ответа (имя кодировки, например utf-8 или windows-1251). </summary> 
    public class EncodingParameter : RequestParameter
    {
        /// <summary> Имя параметра. </summary> 
        public const String ParameterName = "Encoding";

        private Encoding encoding = Encoding.UTF8;

        /// <param name="eIsUrlParameter"> Передается ли параметр в строке запроса (иначе в теле). </param> 
        public EncodingParameter(Boolean eIsUrlParameter)
            : base(ParameterName, RequestParameterType.String, RequestSet.All, false, eIsUrlParameter) { }

        /// <summary> Получает кодировку; без параметра - UTF-8. </summary> 
        public Encoding Encoding
        {
            get { return encoding; }
        }

        protected override void SetValue(String newValue)
        {
            encoding = Encoding.GetEncoding(newValue.Trim());
        }
    }
}
