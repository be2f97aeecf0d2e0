/*
 * Loads sales-area rows into a typed SAREADataTable through a shared DataProvider. It can load all
 * not-deleted areas, one area by id with or without the delete filter, the areas of one firm, or
 * the areas a user may see. Each instance prepares five PrepQuery objects once, and each load
 * method clears the target table, sets parameters and runs a query under a lock on the provider.
 * The per-user load first reads the user through UserGateway and, depending on the user's
 * area-control flag, falls back to the all-areas load.
 */
namespace QuaneRen.MP2003.Documents.Gateways
{
	using System;
	using System.Resources;

	using QuaneRen.MP2003.Globals;
	using QuaneRen.MP2003.DataProviders;
	

	public class SAreaGateway : Gateway
	{	
		
		/// <summary>
		/// These queries are instance fields built once per gateway by static factories; the Load
		/// methods rewrite their parameter values on each call, which is why those writes happen
		/// inside the provider lock.
		/// </summary>
		private PrepQuery loadAliveSAreaQuery =
			GetAliveSAreaQuery();

		private PrepQuery loadSAreaQuery =
			GetSAreaQuery();

		private PrepQuery loadAllAliveSAreaQuery =
			GetAllAliveSAreaQuery();

		private PrepQuery loadAliveSAreaByFirmIDQuery =
			GetAliveSAreaByFirmIDQuery();

		private PrepQuery loadAliveSAreaByUserIDQuery =
			GetAliveSAreaByUserIDQuery();
		
		public SAreaGateway ( DataProvider dataProvider ) : base( dataProvider )
		{	
			
		}

		//GetAll
		public void LoadAllAliveSArea( CompanyDataSet.SAREADataTable table ) 			
		{
			lock(this.dataProvider)
			{
				table.Clear();
				// This query has no parameters, so nothing is set before loading.
				this.dataProvider.LoadData(table, this.loadAllAliveSAreaQuery);
			}
		}

		//GetOne
		public void LoadAliveSArea( int sareaID, CompanyDataSet.SAREADataTable table ) 			
		{
			lock(this.dataProvider)
			{
				table.Clear();
				loadAliveSAreaQuery.Parameters.SetValue(SyncConst.SArea.SAreaID, sareaID);
				this.dataProvider.LoadData(table, this.loadAliveSAreaQuery);
			}
		}

		//GetOne
		public void LoadSArea( int sareaID, CompanyDataSet.SAREADataTable table ) 			
		{
			lock(this.dataProvider)
			{
				// Unlike LoadAliveSArea, this query has no delete-flag condition, so an area
				// flagged as deleted is still returned.
				table.Clear();
				loadSAreaQuery.Parameters.SetValue(SyncConst.SArea.SAreaID, sareaID);
				this.dataProvider.LoadData(table, this.loadSAreaQuery);
			}
		}

		//GetByFirmID
		public void LoadAliveSAreaByFirmID(	int firmID, CompanyDataSet.SAREADataTable table ) 
		{
			lock(this.dataProvider)
			{
				table.Clear();
				loadAliveSAreaByFirmIDQuery.Parameters.SetValue(SyncConst.SArea.FirmID, firmID);
				this.dataProvider.LoadData(table, this.loadAliveSAreaByFirmIDQuery);
			}
		}

		//GetByUserID
		public void LoadAliveSAreaByUserID(int userID, CompanyDataSet.SAREADataTable sareaTable) 			
		{
			// The whole body is in one lock, including the user read and the possible
			// LoadAllAliveSArea call; C# locks are re-entrant on the same thread, so that nested
			// lock does not block.
			lock(this.dataProvider)
			{
				sareaTable.Clear();
				UserGateway uGate = new UserGateway (this.dataProvider);
				CompanyDataSet.SAUSERDataTable uTable = new CompanyDataSet.SAUSERDataTable ();
				uGate.LoadUser(userID,uTable);
				// The area table has already been cleared at this point, so when the exception is
				// thrown the caller's table is left empty.
				if (uTable.Rows.Count==0)
				{
					throw new NotFoundException(String.Format(CultureStrings.UserNotFound, userID));
				}
				CompanyDataSet.SAUSERRow userRow = (CompanyDataSet.SAUSERRow)uTable.Rows[0];			
				// A control flag of 0 means the user is unrestricted: user 12 with flag 0 gets
				// every not-deleted area, while any other flag value limits the result to the
				// areas linked to user 12.
				if (userRow.USERSAREACONTROL == 0)
				{
					this.LoadAllAliveSArea(sareaTable);
					return;	
				}

				loadAliveSAreaByUserIDQuery.Parameters.SetValue(SyncConst.SAUser.SAUserID, userID);
				this.dataProvider.LoadData(sareaTable, this.loadAliveSAreaByUserIDQuery);
			}
		}

		private static PrepQuery GetAllAliveSAreaQuery()
		{
			QueryParamCollection paramsList = new QueryParamCollection();
			string query = "";
				
			// Joins areas to firms on firm id, so an area appears only if both the area and its
			// firm have delete flag 0.
			query = String.Format(
				"select {1}.* from {1},{2} where {1}.{3}=0 and {1}.{4}={2}.{5} and {2}.{3}=0",
				QueryParam.ParamsPref, 
				SyncConst.SArea.TableName, 
				SyncConst.Firm.TableName, 
				SyncConst.DelFlagField,
				SyncConst.SArea.FirmID,
				SyncConst.Firm.FirmID);
			
			return new PrepQuery(query, paramsList);	
		}

		private static PrepQuery GetAliveSAreaQuery()
		{
			QueryParamCollection paramsList = new QueryParamCollection();
			string query = "";
				
			query = String.Format(
				"select * from {1} where {2}={0}{2} and {3}=0",
				QueryParam.ParamsPref, 
				SyncConst.SArea.TableName, 
				SyncConst.SArea.SAreaID,
				SyncConst.DelFlagField);

			paramsList.Add(new QueryParam(
				SyncConst.SArea.TableName, 
				SyncConst.SArea.SAreaID, 
				SyncConst.SArea.SAreaID));
			
			return new PrepQuery(query, paramsList);	
		}


		
		private static PrepQuery GetSAreaQuery()
		{
			QueryParamCollection paramsList = new QueryParamCollection();
			string query = "";
				
			query = String.Format(
				"select * from {1} where {2}={0}{2}",
				QueryParam.ParamsPref, 
				SyncConst.SArea.TableName, 
				SyncConst.SArea.SAreaID);

			paramsList.Add(new QueryParam(
				SyncConst.SArea.TableName, 
				SyncConst.SArea.SAreaID, 
				SyncConst.SArea.SAreaID));
			
			return new PrepQuery(query, paramsList);	
		}

		private static PrepQuery GetAliveSAreaByUserIDQuery()
		{
			QueryParamCollection paramsList = new QueryParamCollection();
			string query = "";
				
			// Joins the area–user link table to areas and firms: the user-id parameter selects
			// link rows, each link, area and firm row must have delete flag 0, and only area
			// columns are returned.
			query = String.Format(
				"select {1}.* from {1},{2},{3} where {4}={0}{4} and  {2}.{5}=0 and {2}.{6}={1}.{7} and {1}.{5}=0 and {1}.{8}={3}.{9} and {3}.{5}=0",
				QueryParam.ParamsPref, 
				SyncConst.SArea.TableName, 
				SyncConst.SareaSAUser.TableName, 
				SyncConst.Firm.TableName, 
				SyncConst.SAUser.SAUserID, 
				SyncConst.DelFlagField, 
				SyncConst.SareaSAUser.SareaID, 
				SyncConst.SArea.SAreaID,
				SyncConst.SArea.FirmID,
				SyncConst.Firm.FirmID);

			// The parameter is registered against the link table's user-id column, while the
			// placeholder and SetValue use SAUser.SAUserID; binding relies on these names being
			// equal.
			paramsList.Add(new QueryParam(
				SyncConst.SareaSAUser.TableName, 
				SyncConst.SareaSAUser.SAUserID, 
				SyncConst.SareaSAUser.SAUserID));
			
			return new PrepQuery(query, paramsList);	
		}


		private static PrepQuery GetAliveSAreaByFirmIDQuery()
		{
			QueryParamCollection paramsList = new QueryParamCollection();
			string query = "";
				
			// Keeps only not-deleted areas whose firm id equals the parameter; unlike the
			// all-areas query, the firm's own delete flag is not checked.
			query = String.Format(
				"select * from {1} where {2}=0 and {3}={0}{3}",
				QueryParam.ParamsPref, 
				SyncConst.SArea.TableName, 
				SyncConst.DelFlagField,
				SyncConst.SArea.FirmID);

			paramsList.Add(new QueryParam(
				SyncConst.SArea.TableName, 
				SyncConst.SArea.FirmID,
				SyncConst.SArea.FirmID));
			
			return new PrepQuery(query, paramsList);	
		}
	
	}
}
