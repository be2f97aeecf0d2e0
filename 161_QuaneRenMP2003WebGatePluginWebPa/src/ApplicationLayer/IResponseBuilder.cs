/*
 * Declares how response bodies are built as strings: one GET builder from a result data set and
 * its parameters, and two POST builders, from a response code or from a data set.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.WebPartCore.ApplicationLayer
{
    using System;
    using System.Data;

    using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;

    /// <summary> Представляет строителя тела ответов на запросы. </summary> 
    public interface IResponseBuilder
    {
        String BuildGetResponse(DataSet resultDataSet, ParameterSet parameterSet, String moduleName);

        String BuildPostResponse(Int32 responseCode, String moduleName);

        String BuildPostResponse(DataSet resultDataSet, String moduleName);
    }
}
