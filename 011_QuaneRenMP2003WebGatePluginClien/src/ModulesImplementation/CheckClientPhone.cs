/*
 * Module that reports whether a client phone is already in use. It declares one phone parameter
 * and answers with a result-code DataSet built from CardCodeHelper's scan of all clients.
 */
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using System.Data;
using QuaneRen.MP2003.DbExecutors;
using QuaneRen.MP2003.WebGate.Plugin.ClientFormsPluginConstants;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.ResponseParsing;
using QuaneRen.MP2003.WebGate.Plugin.ClientFormsPlugin.ApplicationLayer;
using System.Collections.Generic;

namespace QuaneRen.MP2003.WebGate.Plugin.ClientFormsPlugin.ModulesImplementation
{
    internal sealed class CheckClientPhone : BaseModule
    {
        public CheckClientPhone()
            :
            base(CheckClientPhoneConstants.ModuleName, false)
        {
        }

        public override ParameterSet GetParameterSet()
        {
            List<RequestParameter> parameters = new List<RequestParameter>();
            parameters.Add(new RequestParameter(CheckClientPhoneConstants.Phone, RequestSet.All, true, true));

            return new ParameterSet(parameters);
        }

        public override DataSet ExecuteModule(ParameterSet parameterSet, IDbContextManager dbContextManager)
        {
            // ClientExists is returned on an exact ordinal match of the phone string. SuccessCode
            // means no client has that phone, and an empty client list also ends here.
            if(CardCodeHelper.CheckClientPhone(parameterSet[CheckClientPhoneConstants.Phone].Value, dbContextManager))
            {
                return PrepareDataSet(CheckClientPhoneConstants.ClientExists);
            }

            return PrepareDataSet(GlobalConstants.SuccessCode);
        }
    }
}
