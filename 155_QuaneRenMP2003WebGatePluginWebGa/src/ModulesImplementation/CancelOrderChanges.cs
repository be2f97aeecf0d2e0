using System.Data;

using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ExecutionSupport;


namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ModulesImplementation
{
	/// <summary>
	/// Модмуль отмены изменений заказа
	/// </summary>
	class CancelOrderChanges : LoginRequiredModuleExecutor
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		public CancelOrderChanges()
            : base( CancelOrderChangesConstants.MethodName, false )
		{
		}


		/// <summary>
		/// Takes no parameters; it acts only on the order being edited in the current session.
		/// </summary>
		public override ParameterSet GetParameterSet()
		{
            return new ParameterSet( new RequestParameter[]{} );
		}


		/// <summary>
		/// Реализация обработки модуля
		/// </summary>
		/// <param name="parameterSet">Входной набор параметров</param>
		/// <param name="context">Контекст доступа к БД</param>
		/// <returns>Параметры результата выполнения</returns>
		protected override DataSet ProceedModuleExecution( ParameterSet parameterSet, IDbAccessContext context )
		{
			// Discards the session's unsaved edits; nothing is sent to the restaurant service
			// here.
			MSUserSession.OrderEditState.CancelOrderChanges();

			return this.PrepareDataSet( ResultCodesConstants.SuccessCode );
		}
	}
}
