namespace QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits
{
    using System;

    /// <summary> Параметр порядка сортировки ответа: имена полей через запятую. </summary> 
    public class OrderParameter : RequestParameter
    {
        /// <summary> Имя параметра в строке запроса. </summary> 
        public const String ParameterName = "Order";

        private String[] fields = new String[0];

        public OrderParameter()
            : base(ParameterName, RequestParameterType.String, RequestSet.All) { }

        /// <summary> Получает поля сортировки. </summary> 
        public String[] Fields
        {
            get { return fields; }
        }

        protected override void SetValue(String newValue)
        {
            String[] parts = newValue.Split(new Char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < parts.Length; i++)
                parts[i] = parts[i].Trim();
            fields = parts;
        }
    }
}
