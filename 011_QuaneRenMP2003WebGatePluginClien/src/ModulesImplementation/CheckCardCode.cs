/*
 * Module that reports whether a card code is already taken. It declares one card code parameter,
 * passes its value to CardCodeHelper, and turns the answer into a result-code DataSet.
 */
using System.Collections.Generic;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using System.Data;
using QuaneRen.MP2003.DbExecutors;
using QuaneRen.MP2003.WebGate.Plugin.ClientFormsPluginConstants;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.ResponseParsing;
using QuaneRen.MP2003.WebGate.Plugin.ClientFormsPlugin.ApplicationLayer;

namespace QuaneRen.MP2003.WebGate.Plugin.ClientFormsPlugin.ModulesImplementation
{
    internal sealed class CheckCardCode : BaseModule
    {
        public CheckCardCode()
            :
            base(CheckCardCodeConstants.ModuleName, false)
        {
        }

        public override ParameterSet GetParameterSet()
        {
            List<RequestParameter> parameters = new List<RequestParameter>();
            parameters.Add(new RequestParameter(CheckCardCodeConstants.CardCode, RequestSet.All, true, true));

            return new ParameterSet(parameters);
        }

        public override DataSet ExecuteModule(ParameterSet parameterSet, IDbContextManager dbContextManager)
        {
            // CardExists is returned when the code is found; SuccessCode means no card with that
            // code exists. The helper throws ArgumentNullException if the value is null.
            if(CardCodeHelper.CheckCardCodeExistance(parameterSet[CheckCardCodeConstants.CardCode].Value, dbContextManager))
            {
                return PrepareDataSet(CheckCardCodeConstants.CardExists);
            }

            return PrepareDataSet(GlobalConstants.SuccessCode);
        }
    }
}
