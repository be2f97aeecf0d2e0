using System.Data;
using QuaneRen.Globals;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.RestaurantServiceSupport;
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.States;
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.SupportEntities;
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.TableHelpers;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;

namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ExecutionSupport
{
	/// <summary>
	/// Базовый класс для реализации серверных модулей с обязательной регистрацией кассы
	/// </summary>
	internal abstract class LoginRequiredModuleExecutor : MPCashDeskModuleExecutor
	{
		/// <summary>
		/// Конструктор класса
		/// </summary>
		/// <param name="eName">Имя модуля</param>
		/// <param name="eIsPostModule">Является ли модуль постмод</param>
		public LoginRequiredModuleExecutor(string eName, bool eIsPostModule) : base(eName, eIsPostModule)
		{
		}

		/// <summary>
		/// Выполнение модуля
		/// </summary>
		/// <param name="parameterSet">Набор параметров модуля</param>
		/// <param name="context">Контекст подключения к БД</param>
		/// <returns>Результирующий набор DataSet для передачи в web</returns>
		public override DataSet ExecuteModule(ParameterSet parameterSet, IDbAccessContext context)
		{
			// Если нет авторизации
			if (!IsSessionRegistered)
				return PrepareDataSet(ResultCodesConstants.AuthenticationIsNeeded);

			// Only these four exception types become result codes, and any other exception reaches
			// the caller. If one of them derives from another, the derived catch must stay above
			// the base catch or C# rejects it.
			try
			{
				// This is reached only with a registered session. Without one the result is
				// AuthenticationIsNeeded and the module does not run.
				return ProceedModuleExecution(parameterSet, context);
			}
			catch (StateException ex)
			{
				Log.Write(ex, this);
				return this.PrepareDataSet(ResultCodesConstants.PluginInvalidState);
			}
			catch (RestaurantServiceException ex)
			{
				Log.Write(ex, this);
				return this.PrepareDataSet(ResultCodesConstants.RestaurantServiceInteractionError);
			}
			catch (PrintException ex)
			{
				Log.Write(ex, this);
				// Print and operation failures also return an error table built from the
				// exception. State and restaurant service failures return only the code.
				ErrorTableHelper errorTableHelper = new ErrorTableHelper();
				return this.PrepareDataSet(ResultCodesConstants.PrintingFailed, errorTableHelper.PrepareErrorTable(ex));
			}
			catch (OperationException ex)
			{
				Log.Write(ex, this);
				ErrorTableHelper errorTableHelper = new ErrorTableHelper();
				return this.PrepareDataSet(ResultCodesConstants.OperationFailed, errorTableHelper.PrepareErrorTable(ex));
			}
		}

		/// <summary>
		/// Выполнение модуля без контроля в данном методе всех возможных исключительных ситуаций
		/// </summary>
		/// <param name="parameterSet">Набор параметров модуля</param>
		/// <param name="context">Контекст подключения к БД</param>
		/// <returns>Результирующий набор DataSet для передачи в web</returns>
		protected abstract DataSet ProceedModuleExecution(ParameterSet parameterSet, IDbAccessContext context);
	}
}
