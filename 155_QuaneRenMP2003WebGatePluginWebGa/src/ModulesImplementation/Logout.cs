using System.Collections.Generic;
using System.Data;
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ExecutionSupport;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;
using QuaneRen.MP2003.CommonUnits.DataAccess;

namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ModulesImplementation
{
	/// <summary>
	/// Осуществляет выход из системы кассира
	/// </summary>
	internal class Logout : LoginRequiredModuleExecutor
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		public Logout()
			: base(LogoutConstants.MethodName, false)
		{
		}
		/// <summary>
		/// Возвращает набор параметров
		/// </summary>
		/// <returns></returns>
		public override ParameterSet GetParameterSet()
		{
			// Logout takes no parameters; the session to drop comes from the request context.
			return new ParameterSet(new List<RequestParameter>());
		}
		/// <summary>
		/// Выход кассира
		/// </summary>
		/// <param name="parameterSet"></param>
		/// <param name="context"></param>
		protected override DataSet ProceedModuleExecution(ParameterSet parameterSet, IDbAccessContext context)
		{
			// Only this request's session is unregistered; other sessions of the same user are
			// left alone.
			UnregisterSesison();
			return PrepareDataSet(ResultCodesConstants.SuccessCode);
		}
	}
}
