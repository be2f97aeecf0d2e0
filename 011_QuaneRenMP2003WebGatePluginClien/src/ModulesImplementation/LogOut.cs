/*
 * Closes the caller's session if one is registered and always answers with the success code, so
 * logging out twice, or without a session, is not an error.
 */
using System.Data;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.WebGate.Plugin.ClientFormsPluginConstants;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;

namespace QuaneRen.MP2003.WebGate.Plugin.ClientFormsPlugin.ModulesImplementation
{
	/// <summary>
	/// Закрывает сессию
	/// </summary>
	sealed class LogOut : BaseModule
	{
		public LogOut()
			: base(LogOutConstants.ModuleName, false)
		{
		}

		public override DataSet ExecuteModule(ParameterSet parameterSet, IDbContextManager dbContextManager)
		{
			if (IsSessionRegistered)
			{
				UnregisterSesison();
			}
			return PrepareDataSet(GlobalConstants.SuccessCode);
		}
	}
}
