/*
 * Loads rows of the rest table into a typed RESTDataTable through a shared DataProvider. Rows are
 * filtered by sales area and warehouse, optionally also by pack or by group, and only rows whose
 * delete-flag field is 0 are kept. Each instance builds three parameterized PrepQuery objects
 * once. Every public load method clears the target table, sets that query's parameter values and
 * runs it, all under a lock on the provider, so a set-and-load pair is not interleaved with
 * another.
 */
namespace QuaneRen.MP2003.Documents.Gateways
{
	using System;
	using System.Resources;

	using QuaneRen.MP2003.Globals;
	using QuaneRen.MP2003.DataProviders;
	
	public sealed class RestGateway : Gateway
	{	
		
		/// <summary>
		/// The three queries are instance fields built by static factories, so each gateway owns
		/// its own parameter collections, and the Load methods overwrite their values on every
		/// call.
		/// </summary>
		private PrepQuery loadAliveRestQuery =
			GetAliveRestQuery();

		private PrepQuery loadAliveRestByPackQuery =
			GetAliveRestByPackQuery();

		private PrepQuery loadAliveRestByGrpQuery =
			LoadAliveRestByGrpQuery();
		
		public RestGateway ( DataProvider dataProvider ) : base( dataProvider )
		{	
			
		}

		//GetAll
		public void LoadAliveRest( int sareaID , int warehouseID,  ArticleDataSet.RESTDataTable table ) 			
		{
			// The lock covers writing the query's parameters and executing it; without it, two
			// threads using the same gateway could overwrite each other's values between SetValue
			// and LoadData.
			lock(this.dataProvider)
			{
				// Clearing first leaves the table holding only this call's result:
				// LoadAliveRest(5, 7, t) leaves t with just the rows for area 5 and warehouse 7.
				table.Clear();
				loadAliveRestQuery.Parameters.SetValue(SyncConst.Rest.SAreaID, sareaID);
				loadAliveRestQuery.Parameters.SetValue(SyncConst.Rest.WarehouseID, warehouseID);				
				this.dataProvider.LoadData(table, this.loadAliveRestQuery);
			}
		}

		//GetOne
		public void LoadAliveRest( int sareaID , int warehouseID,  int packID, ArticleDataSet.RESTDataTable table ) 			
		{
			lock(this.dataProvider)
			{
				table.Clear();
				loadAliveRestByPackQuery.Parameters.SetValue(SyncConst.Rest.SAreaID, sareaID);
				loadAliveRestByPackQuery.Parameters.SetValue(SyncConst.Rest.WarehouseID, warehouseID);				
				loadAliveRestByPackQuery.Parameters.SetValue(SyncConst.Rest.PackID, packID);				
				this.dataProvider.LoadData(table, this.loadAliveRestByPackQuery);
			}
		}

		public void LoadAliveRestByGrp( int sareaID, int warehouseID, int grpID, ArticleDataSet.RESTDataTable table ) 
		{
			lock(this.dataProvider)
			{
				table.Clear();
				loadAliveRestByGrpQuery.Parameters.SetValue(SyncConst.Rest.SAreaID, sareaID);
				loadAliveRestByGrpQuery.Parameters.SetValue(SyncConst.Rest.WarehouseID, warehouseID);	
				loadAliveRestByGrpQuery.Parameters.SetValue(SyncConst.Grp.GrpID, grpID);	
				this.dataProvider.LoadData(table, this.loadAliveRestByGrpQuery);
			}
		}

		private static PrepQuery GetAliveRestQuery()
		{
			QueryParamCollection paramsList = new QueryParamCollection();
			// {0} is the parameter prefix, so "{2}={0}{2}" compares the column with a parameter
			// named after that column; the QueryParam entries below use the same names, which is
			// how SetValue reaches them.
			string query = String.Format("select * from {1} where {2}={0}{2} and {3}={0}{3} and {4}=0",
				QueryParam.ParamsPref, SyncConst.Rest.TableName, SyncConst.Rest.SAreaID, 
				SyncConst.Rest.WarehouseID, SyncConst.DelFlagField);
			paramsList.Add	(new QueryParam(SyncConst.Rest.TableName, SyncConst.Rest.SAreaID, SyncConst.Rest.SAreaID));
			paramsList.Add	(new QueryParam(SyncConst.Rest.TableName, SyncConst.Rest.WarehouseID, SyncConst.Rest.WarehouseID));
			return new PrepQuery(query, paramsList);	
		}


		private static PrepQuery GetAliveRestByPackQuery()
		{
			QueryParamCollection paramsList = new QueryParamCollection();
			string query = String.Format("select * from {1} where {2}={0}{2} and {3}={0}{3} and {4}={0}{4} and {5}=0",
				QueryParam.ParamsPref, SyncConst.Rest.TableName, SyncConst.Rest.SAreaID, 
				SyncConst.Rest.WarehouseID, SyncConst.Rest.PackID, SyncConst.DelFlagField);
			paramsList.Add	(new QueryParam(SyncConst.Rest.TableName, SyncConst.Rest.SAreaID, SyncConst.Rest.SAreaID));
			paramsList.Add	(new QueryParam(SyncConst.Rest.TableName, SyncConst.Rest.WarehouseID, SyncConst.Rest.WarehouseID));
			paramsList.Add	(new QueryParam(SyncConst.Rest.TableName, SyncConst.Rest.PackID, SyncConst.Rest.PackID));
			return new PrepQuery(query, paramsList);	
		}

		private static PrepQuery LoadAliveRestByGrpQuery()
		{
			QueryParamCollection paramsList = new QueryParamCollection();
			// Joins the group, article, pack and rest tables: the group-id parameter filters both
			// the group and article tables, pack rows link to articles by article id, and rest
			// rows link to packs by pack id. Every joined table must have delete flag 0, and only
			// rest columns are returned.
			string query = String.Format("select {4}.* from {1},{2},{3},{4} where {1}.{8}={0}{8} and {2}.{8}={0}{8} and {1}.{10}=0 and {2}.{10}=0 and {2}.{9}={3}.{9} and {3}.{10}=0 and {4}.{5}={0}{5} and {4}.{6}={0}{6} and {4}.{10}=0 and {4}.{7}={3}.{7}",
				QueryParam.ParamsPref, SyncConst.Grp.TableName, SyncConst.ART.TableName, SyncConst.Pack.TableName, SyncConst.Rest.TableName, 
				SyncConst.Rest.SAreaID, SyncConst.Rest.WarehouseID, SyncConst.Rest.PackID, SyncConst.Grp.GrpID, SyncConst.ART.ArtID, 
				SyncConst.DelFlagField);
			paramsList.Add	(new QueryParam(SyncConst.Rest.TableName, SyncConst.Rest.SAreaID, SyncConst.Rest.SAreaID));
			paramsList.Add	(new QueryParam(SyncConst.Rest.TableName, SyncConst.Rest.WarehouseID, SyncConst.Rest.WarehouseID));
			// Only one group-id parameter is registered even though the query uses it twice,
			// because both placeholders are built as the same prefixed name.
			paramsList.Add	(new QueryParam(SyncConst.Grp.TableName, SyncConst.Grp.GrpID, SyncConst.Grp.GrpID));
			return new PrepQuery(query, paramsList);	
		}
	}
}
