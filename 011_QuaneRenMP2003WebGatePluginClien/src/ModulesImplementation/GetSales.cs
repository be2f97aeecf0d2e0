/*
 * Returns the sales of the session's client. GetSales checks the session and hands UserIdentifier
 * to SalesDbExecutor, which runs one SQL statement over the sales and ART tables and returns the
 * rows with result code 0.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.ClientFormsPlugin.ModulesImplementation
{
	#region Using

	using System;
	using System.Data;
	using CommonUnits.DataAccess;
	using DataProviders;
	using ClientFormsPluginConstants;
	using WebPartCore.EntityUnits;

	#endregion

	/// <summary>
	/// Предоставляет функциональность для модуля загрузки покупок клиента.
	/// </summary>
	internal sealed class GetSales : BaseModule
	{
		/// <summary>
		/// This public static field supplies the module name to the base constructor and to the
		/// console message. Changing it at run time affects only instances created afterwards.
		/// </summary>
		public static string GetSalesName = "GetSales";

		#region Constructors

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="GetSales"/>.
		/// </summary>
		public GetSales()
			: base(GetSalesName, false)
		{
			Console.WriteLine(string.Format(@"{0} запущен", GetSalesName));
		}

		#endregion

		#region Methods

		/// <summary>
		/// Предоставляет функциональность для создания запроса.	
		/// </summary>
		/// <param name="parameterSet">Набор параметров модуля.</param>
		/// <param name="dbContextManager">Менеджер контекстов.</param>
		/// <returns>Результат запроса, оформленный в виде представления <see cref="DataSet"/>.</returns>
		public override DataSet ExecuteModule(ParameterSet parameterSet, IDbContextManager dbContextManager)
		{
			if (!IsSessionRegistered)
			{
				return PrepareDataSet(GlobalConstants.AuthenticationIsNeeded);
			}

			//Параметров нет
			var salesDbExecutor = new SalesDbExecutor(dbContextManager, false);
			DataTable dt = salesDbExecutor.DoWork(UserIdentifier);

			return PrepareDataSet(0, dt);
		}

		#endregion
	}

	public class SalesDbExecutor : DbExecutor
	{
		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="SalesDbExecutor"/>.
		/// </summary>
		/// <param name="contextManager">Контекст приложения.</param>
		/// <param name="loadDeletedRecords">Признак того, будут ли загружаться удаленные записи.</param>
		public SalesDbExecutor(IDbContextManager contextManager, bool loadDeletedRecords)
			: base(contextManager, loadDeletedRecords)
		{ }
		public DataTable DoWork(int clientId)
		{
			using (IDbAccessContext context = ContextManager.CreateContext())
			{
				var parameters = new QueryParamCollection();

				// Every placeholder is filled by string.Format and the parameter collection stays
				// empty, so clientId appears as digits in the SQL text. Sales rows are joined to
				// ART on SalesCode = ArtID. A row is kept when its tag, cancel and refund columns
				// are all 0 and its SalesTime equals the time of some sales row with tag 2 for
				// this client. Ordering is by positions 4, 2, 3 and 1 of the select-star result,
				// so it follows the column order of the joined tables.
				PrepQuery query = new PrepQuery(string.Format(@"select * from {0} s LEFT OUTER JOIN {9} a ON s.{1} = a.{2} where s.{3} = 0 and s.{4} = 0 and s.{5} = 0 and s.{6} IN (SELECT {6} FROM {0} WHERE {3} = 2 and {7} = {8} ) order by 4,2,3,1",
					Globals.SyncConst.Sales.TableName,
					Globals.SyncConst.Sales.SalesCode,
					Globals.SyncConst.ART.ArtID,
					Globals.SyncConst.Sales.SalesTag, 
					Globals.SyncConst.Sales.SalesCanc, 
					Globals.SyncConst.Sales.SalesRefund, 
					Globals.SyncConst.Sales.SalesTime,
					Globals.SyncConst.Clnt.ClntID,
					clientId,
					Globals.SyncConst.ART.TableName
					), parameters);

				// The context is disposed after ExecSql returns the filled table.
				return context.ExecSql(query);
			}
		}
	}
}
