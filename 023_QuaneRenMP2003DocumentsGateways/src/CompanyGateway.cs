/*
 * Loads rows of the company table into a caller's typed COMPANY table, by ID, registry number, tax
 * number or a part of the name. Four prepared queries are built once per instance from static
 * factories and then reused. Each public method clears the target table, sets the one parameter on
 * the shared query and hands the query to the data provider, which merges the result into the
 * table. Each method does this under a lock on the data provider, so setting a parameter and
 * running that shared query cannot interleave with another call on the same provider.
 */
using System;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.Documents.Gateways
{
	public class CompanyGateway : Gateway
	{
		/// <summary>
		/// Each alive query keeps only rows whose delete-flag column is 0. The parameter value is
		/// overwritten on each call, so these shared objects must only be used inside the locked
		/// methods.
		/// </summary>
		private PrepQuery loadAliveCompanyQuery = GetAliveCompanyQuery();
		private PrepQuery loadAliveCompanyByRegistryNumQuery = GetAliveCompanyByRegistryNumQuery();
		private PrepQuery loadAliveCompanyByTaxIdentNumQuery = GetAliveCompanyByTaxIdentNumQuery();
		/// <summary>
		/// Unlike the other queries, this one has no delete-flag filter, so it also returns deleted
		/// companies.
		/// </summary>
		private PrepQuery loadCompanyQuery = GetCompanyQuery();

		public CompanyGateway(DataProvider dataProvider) : base(dataProvider)
		{
		}

		/// <summary>
		/// Заполняет таблицу живой компанией с указанным ID
		/// </summary>
		public void LoadAliveCompany(int companyID, CompanyDataSet.COMPANYDataTable table)
		{
			lock(dataProvider)
			{
				// The provider merges fetched rows into the table rather than replacing its
				// contents, so without this clear, rows from an earlier load would stay alongside
				// the new ones.
				table.Clear();
				loadAliveCompanyQuery.Parameters.SetValue(SyncConst.Company.CompanyID, companyID);
				dataProvider.LoadData(table, loadAliveCompanyQuery);
			}
		}

		/// <summary>
		/// Заполняет таблицу компанией с указанным ID
		/// </summary>
		public void LoadCompany(int companyID, CompanyDataSet.COMPANYDataTable table)
		{
			lock(dataProvider)
			{
				table.Clear();
				loadCompanyQuery.Parameters.SetValue(SyncConst.Company.CompanyID, companyID);
				dataProvider.LoadData(table, loadCompanyQuery);
			}
		}

		/// <summary>
		/// Заполняет таблицу живыми компаниями, имя которых содержит подстроку
		/// </summary>
		/// <param name="companySubName">Подстрока в имени компании</param>
		/// <param name="topCount">Число первых найденых компаний.
		/// Всего будет возвращено (topCount+1), т.к. прочитанная запись topCount+1
		/// служит признаком, что будут возвращены не все прочитанные записи.
		/// </param>
		/// <param name="table">Таблица, которая будет заполнена. Перед
		/// заполнением таблица предварительно очищается</param>
		public void LoadAliveCompanyBySubName(string companySubName, int topCount, CompanyDataSet.COMPANYDataTable table)
		{
			lock(dataProvider)
			{
				table.Clear();
				// The name query is built fresh on each call rather than shared, with the search
				// text already set as its parameter value.
				PrepQuery prepQuery = GetAliveCompanyBySubNameQuery(companySubName);
				// This overload reads at most topCount records through the provider's read stream
				// instead of fetching the whole result.
				dataProvider.LoadData(table, prepQuery, topCount);
			}
		}

		/// <summary>
		/// Заполняет таблицу живой компанией с указанным номером регистрации
		/// </summary>
		public void LoadAliveCompanyByRegistryNum(string registryNum, CompanyDataSet.COMPANYDataTable table)
		{
			lock(dataProvider)
			{
				table.Clear();
				loadAliveCompanyByRegistryNumQuery.Parameters.SetValue(SyncConst.Company.RegistryNum, registryNum);
				dataProvider.LoadData(table, loadAliveCompanyByRegistryNumQuery);
			}
		}

		/// <summary>
		/// Заполняет таблицу живой компанией с указанным налоговым номером
		/// </summary>
		public void LoadAliveCompanyByTaxIdentNum(string taxIdentNum, CompanyDataSet.COMPANYDataTable table)
		{
			lock(dataProvider)
			{
				table.Clear();
				loadAliveCompanyByTaxIdentNumQuery.Parameters.SetValue(SyncConst.Company.TaxIdentNum, taxIdentNum);
				dataProvider.LoadData(table, loadAliveCompanyByTaxIdentNumQuery);
			}
		}

		private static PrepQuery GetAliveCompanyQuery()
		{
			QueryParamCollection prepParams = new QueryParamCollection();
			string queryText = "";
			// With {0} as the parameter prefix, {1} the table, {2} the ID column and {3} the
			// delete-flag column, the text becomes "select * from table where ID = prefix+ID and
			// flag = 0", so each parameter is named after its column.
			queryText = string.Format("select * from {1} where {2}={0}{2} and {3}=0",
				QueryParam.ParamsPref, SyncConst.Company.TableName,
				SyncConst.Company.CompanyID, SyncConst.DelFlagField);
			prepParams.Add(new QueryParam(SyncConst.Company.TableName,
				SyncConst.Company.CompanyID, SyncConst.Company.CompanyID));
			return new PrepQuery(queryText, prepParams);
		}

		private static PrepQuery GetCompanyQuery()
		{
			QueryParamCollection prepParams = new QueryParamCollection();
			string queryText = "";
			queryText = string.Format("select * from {1} where {2}={0}{2}",
				QueryParam.ParamsPref, SyncConst.Company.TableName,
				SyncConst.Company.CompanyID);
			prepParams.Add(new QueryParam(SyncConst.Company.TableName,
				SyncConst.Company.CompanyID, SyncConst.Company.CompanyID));
			return new PrepQuery(queryText, prepParams);
		}

		private static PrepQuery GetAliveCompanyBySubNameQuery(string name)
		{
			QueryParamCollection prepParams = new QueryParamCollection();
			string queryText = "";
			queryText = string.Format("select * from {1} where {2} like {0}{2} and {3}=0",
				QueryParam.ParamsPref, 
				SyncConst.Company.TableName,
				SyncConst.Company.CompanyName,
				SyncConst.DelFlagField);
			prepParams.Add(new QueryParam(SyncConst.Company.TableName,
				SyncConst.Company.CompanyName, SyncConst.Company.CompanyName));
			PrepQuery prepQuery = new PrepQuery(queryText, prepParams);
			// The text is wrapped in % for a substring LIKE match, so "Ltd" becomes "%Ltd%". A
			// null name concatenates as empty, which gives "%%" and matches every non-null name.
			prepQuery.Parameters.SetValue(SyncConst.Company.CompanyName, "%" + name + "%");
			return prepQuery;
		}

		private static PrepQuery GetAliveCompanyByRegistryNumQuery()
		{
			QueryParamCollection prepParams = new QueryParamCollection();
			string queryText = "";
			queryText = string.Format("select * from {1} where " + 
				" {2}={0}{2} and {3}=0",
				QueryParam.ParamsPref, SyncConst.Company.TableName,
				SyncConst.Company.RegistryNum, SyncConst.DelFlagField);
			prepParams.Add(new QueryParam(SyncConst.Company.TableName,
				SyncConst.Company.RegistryNum, SyncConst.Company.RegistryNum));
			return new PrepQuery(queryText, prepParams);
		}

		private static PrepQuery GetAliveCompanyByTaxIdentNumQuery()
		{
			QueryParamCollection prepParams = new QueryParamCollection();
			string queryText = "";
			queryText = string.Format("select * from {1} where " + 
				" {2}={0}{2} and {3}=0",
				QueryParam.ParamsPref, SyncConst.Company.TableName,
				SyncConst.Company.TaxIdentNum, SyncConst.DelFlagField);
			prepParams.Add(new QueryParam(SyncConst.Company.TableName,
				SyncConst.Company.TaxIdentNum, SyncConst.Company.TaxIdentNum));
			return new PrepQuery(queryText, prepParams);
		}
	}
}
