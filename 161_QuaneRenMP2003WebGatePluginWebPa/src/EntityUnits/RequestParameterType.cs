namespace QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits
{
    using System;

    /// <summary> Определяет типы параметров запросов. </summary> 
    public enum RequestParameterType { String, Integer, DateTime, Boolean, Decimal, Complex }
}
