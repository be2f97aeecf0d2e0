/*
 * Reads, saves and deletes request registry rows and their item rows, using typed RequestDataSet
 * tables and a shared DataProvider. Each instance builds its prepared queries once in field
 * initializers. Public methods set the parameters and run them inside lock(dataProvider), so
 * setting and executing stay together for callers that share the provider. Load methods clear the
 * whole data set and fill REQUESTREGISTRY, then fill REQUESTREGISTRYITEMS only when rows came back
 * and loadItems is true. Save overloads write the header and item tables inside a transaction, and
 * commit or roll it back only when they opened it themselves.
 */
using System;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Documents;

namespace QuaneRen.MP2003.Documents.Gateways
{
	public sealed class RequestGateway : Gateway
    {
		/// <summary>
		/// Query objects are shared mutable state: their parameter values persist between calls, so
		/// each use sets its parameters first and runs under the provider lock.
		/// </summary>
		PrepQuery loadRequestByIdQuery = RequestGateway.GetRequestByIdQuery();
		PrepQuery loadRequestByTypeQuery = RequestGateway.GetRequestByTypeQuery();
		PrepQuery loadRequestByParentIdQuery = RequestGateway.GetRequestByParentIdQuery();
		/// <summary>
		/// The root variants add a null test on ParentRequestID, so they only match requests that
		/// have no parent.
		/// </summary>
		PrepQuery loadRootRequestByTypeQuery = RequestGateway.GetRootRequestByTypeQuery();
		PrepQuery loadSentRequestByTypeQuery = RequestGateway.GetSentRequestByTypeQuery();
		PrepQuery loadRootSentRequestByTypeQuery = RequestGateway.GetRootSentRequestByTypeQuery();
		PrepQuery loadRequestByIdAndTypeQuery = RequestGateway.GetRequestByIdAndTypeQuery();
		PrepQuery loadRequestItemsQuery = RequestGateway.GetRequestItemsQuery();
        PrepQuery deleteRequestQuery = RequestGateway.DeleteRequestByIDQuery();
        PrepQuery deleteRequestItemsQuery = RequestGateway.DeleteRequestItemsByRequestIDQuery();
		
        
        #region Construction

        public RequestGateway(DataProvider dataProvider)
            : base(dataProvider)
		{
            ;
		}

		#endregion
		
		#region Load methods

		/// <summary>
		/// Loads one request by ID; with loadItems set, the items are fetched using the requestID
		/// argument rather than a value read back from the loaded row.
		/// </summary>
		public void Load(int requestID, RequestDataSet dataSet, bool loadItems)
		{
			lock(dataProvider)
			{
                // Clear empties every table in the set, so items from an earlier call never carry
                // over into this result.
                dataSet.Clear();
				loadRequestByIdQuery.Parameters.SetValue(SyncConst.RequestRegistry.RequestID, requestID);
				dataProvider.LoadData(dataSet.REQUESTREGISTRY, loadRequestByIdQuery);

				// If no registry row matches, no items query runs, and REQUESTREGISTRYITEMS stays
				// empty after the Clear.
				if (dataSet.REQUESTREGISTRY.Rows.Count == 0)
					return;

				if (!loadItems)
					return;

				loadRequestItemsQuery.Parameters.SetValue(SyncConst.RequestRegistryItems.RequestID, requestID);
				dataProvider.LoadData(dataSet.REQUESTREGISTRYITEMS, loadRequestItemsQuery);
			}
		}

        /// <summary>
        /// Loads every child of a parent request. With loadItems set, the items query runs once per
        /// child row, reusing the same query object with a new RequestID each pass. For example,
        /// three children produce one registry query followed by three items queries.
        /// </summary>
        public void LoadByParentId(int parentRequestID, RequestDataSet dataSet, bool loadItems)
		{
			lock(dataProvider)
			{
                dataSet.Clear();
                loadRequestByParentIdQuery.Parameters.SetValue(SyncConst.RequestRegistry.ParentRequestID, parentRequestID);
				dataProvider.LoadData(dataSet.REQUESTREGISTRY, loadRequestByParentIdQuery);

				if (dataSet.REQUESTREGISTRY.Rows.Count == 0)
					return;

				if (!loadItems)
					return;

				// The loop enumerates REQUESTREGISTRY rows while the loads inside it fill the
				// separate items table, so the collection being enumerated is not changed.
				foreach (RequestDataSet.REQUESTREGISTRYRow row in dataSet.REQUESTREGISTRY.Rows)
				{
                    loadRequestItemsQuery.Parameters.SetValue(SyncConst.RequestRegistryItems.RequestID, row.REQUESTID);
                    dataProvider.LoadData(dataSet.REQUESTREGISTRYITEMS, loadRequestItemsQuery);
				}
			}
		}

        /// <summary>
        /// Matches all requests of a type, but when loadItems is set only the items of the first
        /// returned row, Rows[0], are loaded. Which row comes first depends on the result order,
        /// since the select has no ordering clause.
        /// </summary>
        public void LoadByRequestType(int requestType, RequestDataSet dataSet, bool loadItems)
		{
			lock(dataProvider)
			{
                dataSet.Clear();
				loadRequestByTypeQuery.Parameters.SetValue(SyncConst.RequestRegistry.RequestType, requestType);
				dataProvider.LoadData(dataSet.REQUESTREGISTRY, loadRequestByTypeQuery);

				if (dataSet.REQUESTREGISTRY.Rows.Count == 0)
					return;

				if (!loadItems)
					return;

				// Convert.ToInt32 reads the ID through untyped column access; a DBNull value in
				// this column would throw.
				int requestID = Convert.ToInt32(dataSet.REQUESTREGISTRY.Rows[0][SyncConst.RequestRegistry.RequestID]);

				loadRequestItemsQuery.Parameters.SetValue(SyncConst.RequestRegistryItems.RequestID, requestID);
				dataProvider.LoadData(dataSet.REQUESTREGISTRYITEMS, loadRequestItemsQuery);
			}
		}

		/// <summary>
		/// Same flow as LoadByRequestType but through the root query, so child requests are
		/// excluded both from the registry rows and from the choice of Rows[0].
		/// </summary>
		public void LoadRootByRequestType(int requestType, RequestDataSet dataSet, bool loadItems)
		{
			lock(dataProvider)
			{
                dataSet.Clear();
				loadRootRequestByTypeQuery.Parameters.SetValue(SyncConst.RequestRegistry.RequestType, requestType);
				dataProvider.LoadData(dataSet.REQUESTREGISTRY, loadRootRequestByTypeQuery);

				if (dataSet.REQUESTREGISTRY.Rows.Count == 0)
					return;

				if (!loadItems)
					return;

				int requestID = Convert.ToInt32(dataSet.REQUESTREGISTRY.Rows[0][SyncConst.RequestRegistry.RequestID]);

				loadRequestItemsQuery.Parameters.SetValue(SyncConst.RequestRegistryItems.RequestID, requestID);
				dataProvider.LoadData(dataSet.REQUESTREGISTRYITEMS, loadRequestItemsQuery);
			}
		}

		/// <summary>
		/// These four wrappers fix the sent flag, with true selecting sent requests and false those
		/// still to send. Each delegates to the private overload that takes isSent.
		/// </summary>
		public void LoadSentByRequestType(int requestType, RequestDataSet dataSet, bool loadItems)
		{
			this.LoadByRequestType(requestType, true, dataSet, loadItems);
		}

		public void LoadRootSentByRequestType(int requestType, RequestDataSet dataSet, bool loadItems)
		{
			this.LoadRootByRequestType(requestType, true, dataSet, loadItems);
		}

		public void LoadToSendByRequestType(int requestType, RequestDataSet dataSet, bool loadItems)
		{
			this.LoadByRequestType(requestType, false, dataSet, loadItems);
		}

		public void LoadRootToSendByRequestType(int requestType, RequestDataSet dataSet, bool loadItems)
		{
			this.LoadRootByRequestType(requestType, false, dataSet, loadItems);
		}

        /// <summary>
        /// Both ID and type must match; an ID that exists under a different type yields no rows and
        /// therefore no items.
        /// </summary>
        public void Load(int requestID, int requestType, RequestDataSet dataSet, bool loadItems)
		{
			lock(dataProvider)
			{
                dataSet.Clear();
				
				// Both parameters are set on every call because the query object keeps the values
				// from the previous call.
				loadRequestByIdAndTypeQuery.Parameters.SetValue(SyncConst.RequestRegistry.RequestID, requestID);
				loadRequestByIdAndTypeQuery.Parameters.SetValue(SyncConst.RequestRegistry.RequestType, requestType);
				
				dataProvider.LoadData(dataSet.REQUESTREGISTRY, loadRequestByIdAndTypeQuery);

				if (dataSet.REQUESTREGISTRY.Rows.Count == 0)
					return;

				if (!loadItems)
					return;

				loadRequestItemsQuery.Parameters.SetValue(SyncConst.RequestRegistryItems.RequestID, requestID);
				dataProvider.LoadData(dataSet.REQUESTREGISTRYITEMS, loadRequestItemsQuery);
			}
		}

		/// <summary>
		/// Fills only the given items table after clearing it; unlike the data set loaders, it does
		/// not touch the registry table.
		/// </summary>
		public void LoadItems(int requestID, RequestDataSet.REQUESTREGISTRYITEMSDataTable table)
		{
			lock(dataProvider)
			{
				table.Clear();
				loadRequestItemsQuery.Parameters.SetValue(SyncConst.RequestRegistryItems.RequestID, requestID);
				dataProvider.LoadData(table, loadRequestItemsQuery);
			}
		}

        /// <summary>
        /// Saves the registry rows and, when an items table is passed, clears the stored items of
        /// each registry row before saving registryItems.
        /// </summary>
        public void Save(RequestDataSet.REQUESTREGISTRYDataTable registry, RequestDataSet.REQUESTREGISTRYITEMSDataTable registryItems)
		{
			lock(dataProvider)
			{
                // Records whether this call opened the transaction, so that an outer caller's
                // transaction is neither committed nor rolled back here.
                bool startedTransactionLocally = false;

                try
                {
                    if (!dataProvider.InTransaction)
                    {
                        dataProvider.BeginTransaction();
                        startedTransactionLocally = true;
                    }

                    // Registry rows are written before items; with a null registryItems only the
                    // registry is saved and stored items are left as they are.
                    dataProvider.SaveData(registry);

                    if (registryItems != null)
                    {
                        // For every registry row, the stored items with that REQUESTID are deleted
                        // before registryItems is saved. What remains stored for those requests is
                        // therefore only what SaveData writes from the table.
                        foreach (RequestDataSet.REQUESTREGISTRYRow row in registry.Rows)
                        {
                            // This query's parameter is set through the indexer rather than
                            // SetValue; either way the value stays on the shared query object.
                            deleteRequestItemsQuery.Parameters[SyncConst.RequestRegistryItems.RequestID].ParamValue = row.REQUESTID;
                            dataProvider.ExecuteNonQuery(deleteRequestItemsQuery);
                        }

                        dataProvider.SaveData(registryItems);
                    }
                    
                    if (startedTransactionLocally)
                        dataProvider.Commit();
                }
                catch (Exception e)
                {
                    // Rollback runs only for a transaction opened here; inside a caller's
                    // transaction the exception is passed up and the caller decides.
                    if (startedTransactionLocally)
                        dataProvider.Rollback();

                    // A bare throw rethrows the original exception with its stack trace intact.
                    throw;
                }
			}
		}

		/// <summary>
		/// Uses the same transaction handling as the REQUESTREGISTRY overload. Both tables are
		/// saved as given, with no delete of existing items first, and registryItems goes to
		/// SaveData without a null check.
		/// </summary>
		public void Save(RequestDataSet.BACKREQUESTDataTable registry, RequestDataSet.BACKREQUESTITEMSDataTable registryItems)
		{
			lock(dataProvider)
			{
                bool startedTransactionLocally = false;

                try
                {
                    if (!dataProvider.InTransaction)
                    {
                        dataProvider.BeginTransaction();
                        startedTransactionLocally = true;
                    }

                    dataProvider.SaveData(registry);

                    dataProvider.SaveData(registryItems);

                    if (startedTransactionLocally)
                        dataProvider.Commit();
                }
                catch (Exception e)
                {
					if (startedTransactionLocally)
						dataProvider.Rollback();
					
					throw;
                }
			}
		}

        /// <summary>
        /// Same flow as the BACKREQUEST overload, applied to the local request tables.
        /// </summary>
        public void Save(RequestDataSet.LOCALREQUESTDataTable registry, RequestDataSet.LOCALREQUESTITEMSDataTable registryItems)
        {
            lock (dataProvider)
            {
                bool startedTransactionLocally = false;

                try
                {
                    if (!dataProvider.InTransaction)
                    {
                        dataProvider.BeginTransaction();
                        startedTransactionLocally = true;
                    }

                    dataProvider.SaveData(registry);

                    dataProvider.SaveData(registryItems);

                    if (startedTransactionLocally)
                        dataProvider.Commit();
                }
                catch (Exception e)
                {
                    if (startedTransactionLocally)
                        dataProvider.Rollback();

                    throw;
                }
            }
        }

		/// <summary>
		/// Runs a single delete on the registry table by RequestID; item rows are not deleted by
		/// this method.
		/// </summary>
		public void Delete(int requestID)
		{
			lock(dataProvider)
			{
				deleteRequestQuery.Parameters[SyncConst.RequestRegistry.RequestID].ParamValue = requestID;
				dataProvider.ExecuteNonQuery(deleteRequestQuery);
			}
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Shared body of the sent and to-send wrappers: it filters by type and by the sent flag,
		/// then loads items for Rows[0] only.
		/// </summary>
		private void LoadByRequestType(int requestType, bool isSent, RequestDataSet dataSet, bool loadItems)
		{
			lock(dataProvider)
			{
                dataSet.Clear();
				loadSentRequestByTypeQuery.Parameters.SetValue(SyncConst.RequestRegistry.RequestType, requestType);
				// The boolean is passed as the integer 1 or 0 for the equality test on IsSent.
				loadSentRequestByTypeQuery.Parameters.SetValue(SyncConst.RequestRegistry.IsSent, isSent ? 1 : 0);
				dataProvider.LoadData(dataSet.REQUESTREGISTRY, loadSentRequestByTypeQuery);

				if (dataSet.REQUESTREGISTRY.Rows.Count == 0)
					return;

				if (!loadItems)
					return;

				int requestID = Convert.ToInt32(dataSet.REQUESTREGISTRY.Rows[0][SyncConst.RequestRegistry.RequestID]);

				loadRequestItemsQuery.Parameters.SetValue(SyncConst.RequestRegistryItems.RequestID, requestID);
				dataProvider.LoadData(dataSet.REQUESTREGISTRYITEMS, loadRequestItemsQuery);
			}
		}

		/// <summary>
		/// Root counterpart of the method above; it additionally excludes rows that have a parent.
		/// </summary>
		private void LoadRootByRequestType(int requestType, bool isSent, RequestDataSet dataSet, bool loadItems)
		{
			lock(dataProvider)
			{
                dataSet.Clear();
				loadRootSentRequestByTypeQuery.Parameters.SetValue(SyncConst.RequestRegistry.RequestType, requestType);
				loadRootSentRequestByTypeQuery.Parameters.SetValue(SyncConst.RequestRegistry.IsSent, isSent ? 1 : 0);
				dataProvider.LoadData(dataSet.REQUESTREGISTRY, loadRootSentRequestByTypeQuery);

				if (dataSet.REQUESTREGISTRY.Rows.Count == 0)
					return;

				if (!loadItems)
					return;

				int requestID = Convert.ToInt32(dataSet.REQUESTREGISTRY.Rows[0][SyncConst.RequestRegistry.RequestID]);

				loadRequestItemsQuery.Parameters.SetValue(SyncConst.RequestRegistryItems.RequestID, requestID);
				dataProvider.LoadData(dataSet.REQUESTREGISTRYITEMS, loadRequestItemsQuery);
			}
		}

		#endregion

        #region Query factory

        /// <summary>
        /// Each factory builds text of the form select * from Table where Col=&lt;prefix&gt;Col,
        /// with {0} as the parameter prefix. It registers one QueryParam per placeholder, using the
        /// column name as the parameter name.
        /// </summary>
        private static PrepQuery GetRequestByIdQuery()
		{
			QueryParamCollection paramCol = new QueryParamCollection();

			string query = "";

			query = String.Format("select * from {1} where {2}={0}{2}",
				QueryParam.ParamsPref,
				SyncConst.RequestRegistry.TableName,
				SyncConst.RequestRegistry.RequestID);

			paramCol.Add(new QueryParam(
                SyncConst.RequestRegistry.TableName, 
                SyncConst.RequestRegistry.RequestID, 
                SyncConst.RequestRegistry.RequestID));

			return new PrepQuery(query, paramCol);
		}

        private static PrepQuery GetRequestByParentIdQuery()
        {
        	QueryParamCollection paramCol = new QueryParamCollection();
				
            string query = "";
				
            query = String.Format("select * from {1} where {2}={0}{2}",
            	QueryParam.ParamsPref,
                SyncConst.RequestRegistry.TableName,
                SyncConst.RequestRegistry.ParentRequestID);
				
            paramCol.Add(new QueryParam(
                SyncConst.RequestRegistry.TableName,
                SyncConst.RequestRegistry.ParentRequestID,
                SyncConst.RequestRegistry.ParentRequestID));
				
            return new PrepQuery(query, paramCol);
        }

        private static PrepQuery GetRequestByTypeQuery()
		{
			QueryParamCollection paramCol = new QueryParamCollection();

			string query = "";

			query = String.Format("select * from {1} where {2}={0}{2}",
				QueryParam.ParamsPref,
				SyncConst.RequestRegistry.TableName,
				SyncConst.RequestRegistry.RequestType);

			paramCol.Add(new QueryParam(
                SyncConst.RequestRegistry.TableName, 
                SyncConst.RequestRegistry.RequestType, 
                SyncConst.RequestRegistry.RequestType));

			return new PrepQuery(query, paramCol);
		}

		private static PrepQuery GetRootRequestByTypeQuery()
		{
			QueryParamCollection paramCol = new QueryParamCollection();

			string query = "";

			// Only RequestType gets a parameter here, because the is null test on ParentRequestID
			// needs no value.
			query = String.Format("select * from {1} where {2}={0}{2} and {3} is null",
				QueryParam.ParamsPref,
				SyncConst.RequestRegistry.TableName,
				SyncConst.RequestRegistry.RequestType,
				SyncConst.RequestRegistry.ParentRequestID);

			paramCol.Add(new QueryParam(
				SyncConst.RequestRegistry.TableName, 
				SyncConst.RequestRegistry.RequestType, 
				SyncConst.RequestRegistry.RequestType));

			return new PrepQuery(query, paramCol);
		}

		private static PrepQuery GetSentRequestByTypeQuery()
		{
			QueryParamCollection paramCol = new QueryParamCollection();

			string query = "";

			// Two placeholders mean two registered parameters; both must be set before each run,
			// since their values stay from the last call.
			query = String.Format("select * from {1} where {2}={0}{2} and {3}={0}{3}",
				QueryParam.ParamsPref,
				SyncConst.RequestRegistry.TableName,
				SyncConst.RequestRegistry.RequestType,
				SyncConst.RequestRegistry.IsSent);

			paramCol.Add(new QueryParam(
				SyncConst.RequestRegistry.TableName, 
				SyncConst.RequestRegistry.RequestType, 
				SyncConst.RequestRegistry.RequestType));

			paramCol.Add(new QueryParam(
				SyncConst.RequestRegistry.TableName, 
				SyncConst.RequestRegistry.IsSent, 
				SyncConst.RequestRegistry.IsSent));
			
			return new PrepQuery(query, paramCol);
		}

		private static PrepQuery GetRootSentRequestByTypeQuery()
		{
			QueryParamCollection paramCol = new QueryParamCollection();

			string query = "";

			// Combines the sent filter with the root test: it filters on type, on IsSent and on a
			// null parent.
			query = String.Format("select * from {1} where {2}={0}{2} and {3}={0}{3} and {4} is null",
				QueryParam.ParamsPref,
				SyncConst.RequestRegistry.TableName,
				SyncConst.RequestRegistry.RequestType,
				SyncConst.RequestRegistry.IsSent,
				SyncConst.RequestRegistry.ParentRequestID);

			paramCol.Add(new QueryParam(
				SyncConst.RequestRegistry.TableName, 
				SyncConst.RequestRegistry.RequestType, 
				SyncConst.RequestRegistry.RequestType));

			paramCol.Add(new QueryParam(
				SyncConst.RequestRegistry.TableName, 
				SyncConst.RequestRegistry.IsSent, 
				SyncConst.RequestRegistry.IsSent));
			
			return new PrepQuery(query, paramCol);
		}

		private static PrepQuery GetRequestByIdAndTypeQuery()
		{
			QueryParamCollection paramCol = new QueryParamCollection();

			string query = "";

			query = String.Format("select * from {1} where {2}={0}{2} and {3}={0}{3}",
				QueryParam.ParamsPref,
				SyncConst.RequestRegistry.TableName,
				SyncConst.RequestRegistry.RequestID,
				SyncConst.RequestRegistry.RequestType);

			paramCol.Add(new QueryParam(
				SyncConst.RequestRegistry.TableName, 
				SyncConst.RequestRegistry.RequestID, 
				SyncConst.RequestRegistry.RequestID));

			paramCol.Add(new QueryParam(
				SyncConst.RequestRegistry.TableName, 
				SyncConst.RequestRegistry.RequestType, 
				SyncConst.RequestRegistry.RequestType));

			return new PrepQuery(query, paramCol);
		}

        /// <summary>
        /// Every items load uses this query, including the per-row loop, so its single RequestID
        /// parameter is reset before each run.
        /// </summary>
        private static PrepQuery GetRequestItemsQuery()
        {
        	QueryParamCollection paramCol = new QueryParamCollection();
				
			string query = "";
				
			query = String.Format("select * from {1} where {2}={0}{2}",
				QueryParam.ParamsPref,
                SyncConst.RequestRegistryItems.TableName,
				SyncConst.RequestRegistryItems.RequestID);
				
			paramCol.Add(new QueryParam(
                SyncConst.RequestRegistryItems.TableName,
				SyncConst.RequestRegistryItems.RequestID,
				SyncConst.RequestRegistryItems.RequestID));
				
            return new PrepQuery(query, paramCol);
		}

		private static PrepQuery DeleteRequestByIDQuery()
		{
			QueryParamCollection paramCol = new QueryParamCollection();

			string query = "";

			query = String.Format("delete from {1} where {2}={0}{2}",
				QueryParam.ParamsPref,
				SyncConst.RequestRegistry.TableName,
				SyncConst.RequestRegistry.RequestID);

			paramCol.Add(new QueryParam(
                SyncConst.RequestRegistry.TableName, 
                SyncConst.RequestRegistry.RequestID, 
                SyncConst.RequestRegistry.RequestID));

			return new PrepQuery(query, paramCol);
		}

        private static PrepQuery DeleteRequestItemsByRequestIDQuery()
		{
			QueryParamCollection paramCol = new QueryParamCollection();

			string query = "";

			// Removes all item rows of one request; Save runs it once per registry row before
			// saving the items.
			query = String.Format("delete from {1} where {2}={0}{2}",
				QueryParam.ParamsPref,
                SyncConst.RequestRegistryItems.TableName,
                SyncConst.RequestRegistryItems.RequestID);

			paramCol.Add(new QueryParam(
                SyncConst.RequestRegistryItems.TableName, 
                SyncConst.RequestRegistryItems.RequestID, 
                SyncConst.RequestRegistryItems.RequestID));

			return new PrepQuery(query, paramCol);
		}

        #endregion
	}
}
