namespace QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits
{
    using System;

    /// <summary> Параметр даты и времени, от которой отсчитываются запросы (базисная дата). </summary> 
    public class BasisDateTimeParameter : DateTimeParameter
    {
        public BasisDateTimeParameter(String eName)
            : base(eName) { }

        public BasisDateTimeParameter(String eName, RequestSet eAvailableSet, Boolean eIsMandatory, Boolean eIsUrlParameter)
            : base(eName, eAvailableSet, eIsMandatory, eIsUrlParameter) { }
    }
}
