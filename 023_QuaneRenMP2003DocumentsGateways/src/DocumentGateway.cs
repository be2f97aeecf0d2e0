/*
 * Reads and writes a document as three tables through one shared data provider: the document row,
 * its header rows and its item rows, all keyed by DOCID. Each prepared query is built once per
 * instance and kept in a field. Every public method locks the provider before setting a query's
 * parameters and running it, so two callers cannot interleave their parameter values on the same
 * query object. Loading clears the data set, reads the document rows, then reads each document's
 * header and, optionally, its items. Saving deletes each document's stored header and items and
 * writes the set back in one transaction. Blocking marks a document with a user and station
 * through a conditional update.
 */
using System;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.Documents.Gateways
{
	/// <summary>
	/// Чтение и запись документов: LOCALDOC, его заголовок (LOCALDOCHEADER, пары ключ - значение)
	/// и позиции (LOCALDOCITEMS).
	/// </summary>
	public sealed class DocumentGateway : Gateway
	{
		/// <summary>Номер позиции в документе (часть ключа LOCALDOCITEMS).</summary>
		public const string ItemNumField = "ITEMNUM";

		/// <summary>
		/// The three load queries select by DOCID and are built by GetByDocIDQuery; the items query
		/// is also ordered by ITEMNUM. LoadDetails and LoadDocumentItems share loadItemsQuery, so
		/// its parameter is only ever set while the provider lock is held.
		/// </summary>
		private PrepQuery loadDocQuery = GetByDocIDQuery(SyncConst.LocalDoc.TableName, SyncConst.LocalDoc.DocID, false);
		private PrepQuery loadHeaderQuery = GetByDocIDQuery(SyncConst.LocalDocHeader.TableName, SyncConst.LocalDocHeader.DocID, false);
		private PrepQuery loadItemsQuery = GetByDocIDQuery(SyncConst.LocalDocItems.TableName, SyncConst.LocalDocItems.DocID, false);
		/// <summary>
		/// These delete-by-DOCID queries are run by SaveDocument before it writes a document's
		/// header and items, so stored rows that are no longer in the set do not remain.
		/// </summary>
		private PrepQuery deleteHeaderQuery = GetByDocIDQuery(SyncConst.LocalDocHeader.TableName, SyncConst.LocalDocHeader.DocID, true);
		private PrepQuery deleteItemsQuery = GetByDocIDQuery(SyncConst.LocalDocItems.TableName, SyncConst.LocalDocItems.DocID, true);

		/// <summary>
		/// These fields are initialized per instance, so each gateway has its own query objects,
		/// whose parameters are set before every run.
		/// </summary>
		private PrepQuery blockQuery = GetBlockQuery();
		private PrepQuery childCountQuery = GetChildCountQuery();
		private PrepQuery releaseBlockQuery = GetReleaseBlockQuery();

		public DocumentGateway(DataProvider dataProvider) : base(dataProvider)
		{
		}

		/// <summary>
		/// Загружает документ (с заголовком, и позициями, если loadItems) в набор; набор очищается.
		/// Нет документа - таблицы остаются пустыми.
		/// </summary>
		public void LoadDocument(int docID, DocumentDataSet dataSet, bool loadItems)
		{
			lock (dataProvider)
			{
				// Clearing first means that a docID which is not found leaves every table empty,
				// rather than still holding the previously loaded document.
				dataSet.Clear();
				loadDocQuery.Parameters.SetValue(SyncConst.LocalDoc.DocID, docID);
				dataProvider.LoadData(dataSet.LOCALDOC, loadDocQuery);
				// With no LOCALDOC row, the header and items are not queried at all.
				if (dataSet.LOCALDOC.Rows.Count == 0)
					return;
				LoadDetails(docID, dataSet, loadItems);
			}
		}

		/// <summary>
		/// Загружает документы, отвечающие фильтру, с их заголовками (и позициями, если loadItems).
		/// </summary>
		public void LoadDocument(DocumentFilter filter, DocumentDataSet dataSet, bool loadItems)
		{
			// A topCount of 0 means no limit; see the overload below.
			LoadDocument(filter, dataSet, loadItems, 0);
		}

		/// <summary>
		/// То же, не более topCount документов (0 - все).
		/// </summary>
		public void LoadDocument(DocumentFilter filter, DocumentDataSet dataSet, bool loadItems, int topCount)
		{
			// The filter query is built outside the lock because it touches no shared query field.
			PrepQuery query = new DBQueryBuilder().BuildQuery(filter);
			lock (dataProvider)
			{
				dataSet.Clear();
				// Only a positive topCount limits the rows; 0 or a negative value loads every
				// matching document.
				if (topCount > 0)
					dataProvider.LoadData(dataSet.LOCALDOC, query, topCount);
				else
					dataProvider.LoadData(dataSet.LOCALDOC, query);
				// The header and item rows of all found documents are appended to the same tables,
				// because LoadDetails does not clear them. With three documents found, the header
				// table ends up holding the header rows of all three.
				foreach (DocumentDataSet.LOCALDOCRow row in dataSet.LOCALDOC)
					LoadDetails(row.DOCID, dataSet, loadItems);
			}
		}

		/// <summary>
		/// Загружает позиции документа в таблицу (таблица очищается).
		/// </summary>
		public void LoadDocumentItems(int docID, DocumentDataSet.LOCALDOCITEMSDataTable table)
		{
			lock (dataProvider)
			{
				// The table is cleared here, unlike in LoadDetails, which appends.
				table.Clear();
				loadItemsQuery.Parameters.SetValue(SyncConst.LocalDocItems.DocID, docID);
				dataProvider.LoadData(table, loadItemsQuery);
			}
		}

		/// <summary>
		/// Сохраняет документы набора: строки LOCALDOC, а заголовок и позиции каждого документа
		/// заменяются строками набора. Всё в одной транзакции (своей, если вызывающий не начал).
		/// </summary>
		public void SaveDocument(DocumentDataSet dataSet)
		{
			lock (dataProvider)
			{
				// If the caller already opened a transaction, this method joins it and neither
				// commits nor rolls back; that is left to the caller.
				bool startedTransactionLocally = !dataProvider.InTransaction;
				if (startedTransactionLocally)
					dataProvider.BeginTransaction();
				try
				{
					// For every document row not marked deleted, the stored header and items are
					// deleted before any table is saved. All of this runs inside the same
					// transaction, so a failure anywhere undoes the deletes too.
					foreach (DocumentDataSet.LOCALDOCRow row in dataSet.LOCALDOC)
					{
						// The fields of a deleted DataRow cannot be read from its current version,
						// so these rows are skipped. Their header and item rows are therefore not
						// deleted by this loop.
						if (row.RowState == System.Data.DataRowState.Deleted)
							continue;
						deleteHeaderQuery.Parameters.SetValue(SyncConst.LocalDocHeader.DocID, row.DOCID);
						dataProvider.ExecuteNonQuery(deleteHeaderQuery);
						deleteItemsQuery.Parameters.SetValue(SyncConst.LocalDocItems.DocID, row.DOCID);
						dataProvider.ExecuteNonQuery(deleteItemsQuery);
					}
					dataProvider.SaveData(dataSet.LOCALDOC);
					dataProvider.SaveData(dataSet.LOCALDOCHEADER);
					dataProvider.SaveData(dataSet.LOCALDOCITEMS);
					if (startedTransactionLocally)
						dataProvider.Commit();
				}
				catch
				{
					// Rollback happens only when this call opened the transaction. The exception
					// is rethrown in every case, so a caller's own transaction can be rolled back
					// by that caller.
					if (startedTransactionLocally)
						dataProvider.Rollback();
					throw;
				}
			}
		}

		/// <summary>
		/// Блокирует документ за пользователем на рабочем месте, если он не заблокирован другим
		/// пользователем; возвращает, удалось ли.
		/// </summary>
		public bool TryBlockDocument(int docID, int userID, string station)
		{
			lock (dataProvider)
			{
				blockQuery.Parameters.SetValue(SyncConst.LocalDoc.DocID, docID);
				blockQuery.Parameters.SetValue(SyncConst.LocalDoc.BlockSAUserID, userID);
				blockQuery.Parameters.SetValue(SyncConst.LocalDoc.BlockStation, station);
				// The update matches only when the document is unblocked or already blocked by the
				// same user. One affected row means the block was taken or renewed, and the
				// station is overwritten on renewal. Zero rows means another user holds the block
				// or the DOCID does not exist.
				return dataProvider.ExecuteNonQuery(blockQuery) > 0;
			}
		}

		/// <summary>
		/// Снимает блокировку документа, поставленную пользователем.
		/// </summary>
		public void ReleaseDocumentBlock(int docID, int userID)
		{
			lock (dataProvider)
			{
				releaseBlockQuery.Parameters.SetValue(SyncConst.LocalDoc.DocID, docID);
				releaseBlockQuery.Parameters.SetValue(SyncConst.LocalDoc.BlockSAUserID, userID);
				// The affected-row count is ignored. Releasing a document that is unblocked or
				// blocked by another user changes nothing and raises no error.
				dataProvider.ExecuteNonQuery(releaseBlockQuery);
			}
		}

		/// <summary>
		/// Есть ли документы (не помеченные на удаление), созданные на основании данного.
		/// </summary>
		public bool HasChildDocuments(int docID)
		{
			lock (dataProvider)
			{
				childCountQuery.Parameters.SetValue(SyncConst.LocalDoc.ParentDocID, docID);
				// Convert.ToInt32 accepts whatever numeric type the provider returns for count(*);
				// for example, a 64-bit count of 2 becomes 2 and the method returns true.
				return Convert.ToInt32(dataProvider.GetScalar(childCountQuery)) > 0;
			}
		}

		/// <summary>
		/// Резервирует номер (DOCID) нового документа.
		/// </summary>
		public int GetNextDocID()
		{
			// The new ID is obtained from the provider for the LOCALDOC DOCID column; no prepared
			// query field is involved, so no shared parameter is set here.
			return dataProvider.GetNextID(SyncConst.LocalDoc.TableName, SyncConst.LocalDoc.DocID);
		}

		/// <summary>
		/// Callers must already hold the provider lock, because this method sets the shared
		/// loadHeaderQuery and loadItemsQuery parameters. Rows are only appended, never cleared.
		/// </summary>
		private void LoadDetails(int docID, DocumentDataSet dataSet, bool loadItems)
		{
			loadHeaderQuery.Parameters.SetValue(SyncConst.LocalDocHeader.DocID, docID);
			dataProvider.LoadData(dataSet.LOCALDOCHEADER, loadHeaderQuery);
			if (!loadItems)
				return;
			loadItemsQuery.Parameters.SetValue(SyncConst.LocalDocItems.DocID, docID);
			dataProvider.LoadData(dataSet.LOCALDOCITEMS, loadItemsQuery);
		}

		private static PrepQuery GetChildCountQuery()
		{
			QueryParamCollection paramList = new QueryParamCollection();
			// {0} is the parameter prefix, so the condition compares the parent-ID column with a
			// parameter named after it. Only rows whose delete-flag column is 0 are counted.
			string sql = string.Format("select count(*) from {1} where {2}={0}{2} and {3}=0",
				QueryParam.ParamsPref, SyncConst.LocalDoc.TableName, SyncConst.LocalDoc.ParentDocID, SyncConst.DelFlagField);
			paramList.Add(new QueryParam(SyncConst.LocalDoc.TableName, SyncConst.LocalDoc.ParentDocID, SyncConst.LocalDoc.ParentDocID));
			return new PrepQuery(sql, paramList);
		}

		private static PrepQuery GetBlockQuery()
		{
			QueryParamCollection paramList = new QueryParamCollection();
			// The user and station are set only where the DOCID matches and the block user is
			// either null or equal to the given user. For example, with user 5 requesting and a
			// stored block user of 7, no row is updated.
			string sql = string.Format("update {1} set {3}={0}{3}, {4}={0}{4} where {2}={0}{2} and ({3} is null or {3}={0}{3})",
				QueryParam.ParamsPref, SyncConst.LocalDoc.TableName, SyncConst.LocalDoc.DocID,
				SyncConst.LocalDoc.BlockSAUserID, SyncConst.LocalDoc.BlockStation);
			// BLOCKSAUSERID appears twice in the SQL but is listed once; both places use the same
			// named value.
			paramList.Add(new QueryParam(SyncConst.LocalDoc.TableName, SyncConst.LocalDoc.BlockSAUserID, SyncConst.LocalDoc.BlockSAUserID));
			paramList.Add(new QueryParam(SyncConst.LocalDoc.TableName, SyncConst.LocalDoc.BlockStation, SyncConst.LocalDoc.BlockStation));
			paramList.Add(new QueryParam(SyncConst.LocalDoc.TableName, SyncConst.LocalDoc.DocID, SyncConst.LocalDoc.DocID));
			return new PrepQuery(sql, paramList);
		}

		private static PrepQuery GetReleaseBlockQuery()
		{
			QueryParamCollection paramList = new QueryParamCollection();
			// The user and station are cleared only if the block belongs to the given user, so
			// releasing another user's block has no effect.
			string sql = string.Format("update {1} set {3}=null, {4}=null where {2}={0}{2} and {3}={0}{3}",
				QueryParam.ParamsPref, SyncConst.LocalDoc.TableName, SyncConst.LocalDoc.DocID,
				SyncConst.LocalDoc.BlockSAUserID, SyncConst.LocalDoc.BlockStation);
			// Only the user and DOCID are parameters; the station is not checked on release.
			paramList.Add(new QueryParam(SyncConst.LocalDoc.TableName, SyncConst.LocalDoc.BlockSAUserID, SyncConst.LocalDoc.BlockSAUserID));
			paramList.Add(new QueryParam(SyncConst.LocalDoc.TableName, SyncConst.LocalDoc.DocID, SyncConst.LocalDoc.DocID));
			return new PrepQuery(sql, paramList);
		}

		private static PrepQuery GetByDocIDQuery(string tableName, string docIDField, bool delete)
		{
			QueryParamCollection paramList = new QueryParamCollection();
			// The delete flag chooses between a DELETE and a SELECT with the same DOCID condition:
			// the DOCID column must equal the prefixed parameter of the same name.
			string sql = string.Format(delete ? "delete from {1} where {2}={0}{2}" : "select * from {1} where {2}={0}{2}",
				QueryParam.ParamsPref, tableName, docIDField);
			// Only item selects are ordered by ITEMNUM; delete queries and selects on the other
			// tables have no order by.
			if (!delete && tableName == SyncConst.LocalDocItems.TableName)
				sql += " order by " + ItemNumField;
			paramList.Add(new QueryParam(tableName, docIDField, docIDField));
			return new PrepQuery(sql, paramList);
		}
	}
}
