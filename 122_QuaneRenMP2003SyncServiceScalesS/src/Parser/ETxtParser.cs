/*
 * Copies changed scale texts and property groups from the source database into the scale tables of
 * the target database, and keeps their per-department numbering and dirty marks current.
 * PrepareScaleTxt streams the changed source rows in packets and upserts ScaleETxt and
 * ScalePropertyGrp from them. PrepareScaleTxtEx then gives each live text a per-department number
 * in ScaleETxtEx, creates or restores its ScaleETxtMap rows, and marks article map rows dirty.
 * MarkObsolete later flags texts that no live article in a department uses. All SQL is built once
 * in CreateQueries and held in PrepQuery fields, whose parameters are overwritten before every
 * execution.
 */
using System;
using System.Collections.Generic;
using System.Data;

using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ScaleManager.Globals;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.SyncService.ScalesSyncManager.Parser
{
	/// <summary>
	/// Relies on inherited state and helpers: mpDatabaseFrom, mpDatabaseTo, packetSize,
	/// GenCollection, scaleSDeptSuppForObsoleteQuery, and the progress and status methods.
	/// </summary>
	internal class ETxtParser : DirsParser 
	{
		/// <summary>
		/// Parameter names of the source update-number filters; they appear both in the SQL text
		/// (after QueryParam.ParamsPref) and in the SetValue calls, so the two must stay equal.
		/// </summary>
		readonly string STRPROPERTY_UN = "STRPROPERTY_UN";
		readonly string STRINGS_UN = "STRINGS_UN";
		readonly string PROPERTYGRP_UN = "PROPERTYGRP_UN";

		/// <summary>
		/// Column aliases given to the three source delete flags in txtFindNewQuery, so
		/// PrepareScaleTxt can read each one from the joined result row by name.
		/// </summary>
		readonly string STRPROPERTY_DF = "STRPROPERTY_DF";
		readonly string STRINGS_DF = "STRINGS_DF";
		readonly string PROPERTYGRP_DF = "PROPERTYGRP_DF";

		/// <summary>
		/// Built once by CreateQueries. Parameter values set for one execution remain in the object
		/// until they are overwritten, so every caller sets all of a query's parameters before
		/// running it.
		/// </summary>
		private PrepQuery txtFindNewQuery;
		private PrepQuery scaleETxtFindByIDQuery;
		private PrepQuery scalePropertyGrpFindByIDQuery;
		private PrepQuery scaleETxtInsQuery;
		private PrepQuery scalePropertyGrpInsQuery;
		private PrepQuery scaleETxtExMarkDelQuery;
		private PrepQuery scaleETxtMapMarkDirtyQuery;
		private PrepQuery scaleETxtUpdateQuery;
		private PrepQuery scalePropertyGrpUpdateQuery;
		private PrepQuery txtFindNewAliveQuery;
		private PrepQuery scaleArtMapMarkDirtyQuery;
		private PrepQuery scaleETxtMapObsoleteQuery;
		private PrepQuery scaleETxtExObsoleteQuery;

		private PrepQuery scaleETxtExFindQuery;
		private PrepQuery scaleETxtExInsQuery;
		private PrepQuery scaleETxtExUpdateQuery;

		private PrepQuery scaleETxtMapInsByIDQuery;
		private PrepQuery scaleETxtMapRestoreQuery;
		private PrepQuery scaleArtMapMarkDirtyByETxtQuery;
		private PrepQuery scaleArtMapMarkDirtyByGrpQuery;
		private PrepQuery scaleArtMapMarkDepDirtyByETxtQuery;
		private PrepQuery scaleArtMapMarkDepDirtyByGrpQuery;

		/// <summary>
		/// The constructor fills every query field before any public method can run.
		/// </summary>
		public ETxtParser(string suppSArea) : base(suppSArea) 
		{
			CreateQueries();
		}

		/// <summary>
		/// Source row flags are read by name from the txtFindNewQuery result, so renaming an alias
		/// there breaks the reads below.
		/// </summary>
		public void PrepareScaleTxt() 
		{
			// Returns before any database work when none of the three source tables reports new
			// data.
			if(!HasNewDataForScaleETxt()) return;

			// Only source rows whose update number is greater than these values are selected,
			// because of the ">" filters in txtFindNewQuery.
			int strings_un = GetDirUpdatenum(SyncConst.Strings.TableName);
			int strproperty_un = GetDirUpdatenum(SyncConst.StrProperty.TableName);
			int propertygrp_un = GetDirUpdatenum(SyncConst.PropertyGrp.TableName);


			// These casts run before the try block, so a wrong connection type fails before any
			// stream or transaction is opened.
			IMPDataBaseReadStream db_from = (IMPDataBaseReadStream) mpDatabaseFrom;
			IMPDbCommandExecuter db_to = (IMPDbCommandExecuter) mpDatabaseTo;

			// Becomes true the first time this method opens a transaction itself. If the caller
			// already holds one, the flag stays false and this method neither commits nor rolls
			// back.
			bool transaction_started = false;

			txtFindNewQuery.Parameters.SetValue(STRINGS_UN, strings_un);
			txtFindNewQuery.Parameters.SetValue(STRPROPERTY_UN, strproperty_un);
			txtFindNewQuery.Parameters.SetValue(PROPERTYGRP_UN, propertygrp_un);

			SendInfoChanged(CultureStrings.ETxtParseStarted);

			try 
			{
				int parsed_txt_count = 0;
				bool trace_finished = false;

				// The loop body runs at least once, even when the stream returns no rows, because
				// trace_finished starts false.
				db_from.OpenReadStream(txtFindNewQuery);
				while(!trace_finished) 
				{
					DataTable new_rec_tbl = db_from.ReadRecords(packetSize, out trace_finished);

					// A new transaction is opened for each packet, because the previous packet's
					// transaction was ended below. Each packet therefore commits on its own.
					if(!mpDatabaseTo.InTransaction()) 
					{
						mpDatabaseTo.BeginTransaction();
						transaction_started = true;
					}

					foreach (DataRow strprop in new_rec_tbl.Rows) 
					{	
						// Checked before each row. Any exception raised here reaches the catch,
						// which ends only the current packet's transaction with false; packets
						// already ended with true are not undone.
						CheckAborted();
						CheckBreaked();
				
						// A nonzero delete flag in either StrProperty or PropertyGrp makes the
						// target property group deleted. For example, PROPERTYGRP_DF 0 with
						// STRPROPERTY_DF 1 yields a flag of 1.
						int propertygrp_df_flz = Convert.ToInt32(strprop[PROPERTYGRP_DF]);
						int strproperty_df = Convert.ToInt32(strprop[STRPROPERTY_DF]);
						int writedtxt_id = Convert.ToInt32(strprop[SyncConst.StrProperty.StringID]);
					
						object stringtxt = strprop[SyncConst.Strings.StringVal];
						int writedpropgrp_id = Convert.ToInt32(strprop[SyncConst.StrProperty.PropertyGrpID]);
						// Both target lookups run before either insert, so their row counts show
						// the state before this row was processed.
						scalePropertyGrpFindByIDQuery.Parameters.SetValue(SyncConst.ScalePropertyGrp.PropGrpID, writedpropgrp_id);
						DataTable sprop_tbl = db_to.GetDir(scalePropertyGrpFindByIDQuery, false);

						scaleETxtFindByIDQuery.Parameters.SetValue(SyncConst.ScaleETxt.StringID, strprop[SyncConst.StrProperty.StringID]);
						DataTable stxt_tbl = mpDatabaseTo.GetDir(scaleETxtFindByIDQuery, false);
					
						// A new text gets the source Strings delete flag as its own flag.
						if (stxt_tbl.Rows.Count == 0) 
						{	
							scaleETxtInsQuery.Parameters.SetValue(SyncConst.ScaleETxt.StringID, writedtxt_id);
							scaleETxtInsQuery.Parameters.SetValue(SyncConst.ScaleETxt.ETxtText, stringtxt);
							scaleETxtInsQuery.Parameters.SetValue(SyncConst.DelFlagField, strprop[STRINGS_DF]);

							db_to.ExecuteNonQuery(scaleETxtInsQuery);
						}

						// A new group points at this row's string, and its delete flag combines
						// the two source flags.
						if (sprop_tbl.Rows.Count == 0) 
						{
							scalePropertyGrpInsQuery.Parameters.SetValue(SyncConst.ScalePropertyGrp.PropGrpID, writedpropgrp_id);
							scalePropertyGrpInsQuery.Parameters.SetValue(SyncConst.ScalePropertyGrp.StringID, writedtxt_id);

							if ((propertygrp_df_flz!=0) || (strproperty_df!=0))
								scalePropertyGrpInsQuery.Parameters.SetValue(SyncConst.DelFlagField, 1);
							else
								scalePropertyGrpInsQuery.Parameters.SetValue(SyncConst.DelFlagField, 0);

							db_to.ExecuteNonQuery(scalePropertyGrpInsQuery);
						}

						// The update path runs only when at least one of the two target rows
						// already existed. When both were just inserted, nothing is marked dirty.
						if ((stxt_tbl.Rows.Count !=0) || (sprop_tbl.Rows.Count !=0)) 
						{
							// Reloads a row that was just inserted above, so both Rows[0] reads
							// below have a row to read. A reloaded row holds the new values, so
							// the comparisons below see no change for it.
							if(stxt_tbl.Rows.Count == 0)
								stxt_tbl = mpDatabaseTo.GetDir(scaleETxtFindByIDQuery, false);

							if(sprop_tbl.Rows.Count == 0)
								sprop_tbl = db_to.GetDir(scalePropertyGrpFindByIDQuery, false);

							DataRow sprop = sprop_tbl.Rows[0];
							DataRow stxt = stxt_tbl.Rows[0];
							
							// These are the target values before the updates below. The exception
							// is old_stxt_df, which holds the source Strings delete flag of the
							// incoming row.
							object old_stxt_val = stxt[SyncConst.ScaleETxt.ETxtText];
							int old_stxt_df = Convert.ToInt32(strprop[STRINGS_DF]);
							int old_sptxt_df = Convert.ToInt32(stxt[SyncConst.DelFlagField]);
							int old_sprop_df = Convert.ToInt32(sprop[SyncConst.DelFlagField]);

							// The text row and the group row are always rewritten with the
							// incoming values, even when nothing changed.
							scaleETxtUpdateQuery.Parameters.SetValue(SyncConst.ScaleETxt.ETxtText, stringtxt );
							scaleETxtUpdateQuery.Parameters.SetValue(SyncConst.ScaleETxt.StringID, writedtxt_id);
							scaleETxtUpdateQuery.Parameters.SetValue(SyncConst.DelFlagField, old_stxt_df);
							db_to.ExecuteNonQuery(scaleETxtUpdateQuery);

							scalePropertyGrpUpdateQuery.Parameters.SetValue(SyncConst.ScalePropertyGrp.PropGrpID, writedpropgrp_id);
							scalePropertyGrpUpdateQuery.Parameters.SetValue(SyncConst.ScalePropertyGrp.StringID, writedtxt_id);

							if ((propertygrp_df_flz!=0) || (strproperty_df!=0))
								scalePropertyGrpUpdateQuery.Parameters.SetValue(SyncConst.DelFlagField, 1);
							else
								scalePropertyGrpUpdateQuery.Parameters.SetValue(SyncConst.DelFlagField, 0);

							db_to.ExecuteNonQuery(scalePropertyGrpUpdateQuery);

							// Dirty marking for changed content happens only when every flag,
							// source and target, is zero, that is, when the text and group are
							// live before and after the update.
							if ((old_stxt_df == 0) && (strproperty_df == 0) && (propertygrp_df_flz == 0) && (old_sptxt_df == 0) && (old_sprop_df == 0)) 
							{
								object old_grp_strid = sprop[SyncConst.ScalePropertyGrp.StringID];

								// If the group now points to a different string than before, every
								// map row of a live article using that group is marked dirty,
								// across all scales.
								if(!(old_grp_strid is System.DBNull) && (Convert.ToInt32(old_grp_strid) != writedtxt_id)) 
								{
									scaleArtMapMarkDirtyByGrpQuery.Parameters.SetValue(SyncConst.ScaleArt.PropertyGrpID, writedpropgrp_id);
									db_to.ExecuteNonQuery(scaleArtMapMarkDirtyByGrpQuery);
								}
	
								// A changed text value marks dirty the article map rows of live
								// articles whose group points to this string, and every
								// ScaleETxtMap row of the string. The comparison uses object
								// Equals on the raw column values.
								if (!stringtxt.Equals(old_stxt_val)) 
								{
									scaleArtMapMarkDirtyByETxtQuery.Parameters.SetValue(SyncConst.ScalePropertyGrp.StringID, writedtxt_id);
									db_to.ExecuteNonQuery(scaleArtMapMarkDirtyByETxtQuery);

									scaleETxtMapMarkDirtyQuery.Parameters.SetValue(SyncConst.ScaleETxtMap.StringID, writedtxt_id);
									db_to.ExecuteNonQuery(scaleETxtMapMarkDirtyQuery);
								}
							}
							
							// The source now deletes a text that was live in the target. Its
							// department rows in ScaleETxtEx are flagged deleted for every
							// department, and its article and text map rows are marked dirty. For
							// example, STRINGS_DF 1 with a stored flag of 0 takes this branch.
							if ((old_stxt_df == 1) && (old_sptxt_df == 0)) 
							{
								scaleETxtExMarkDelQuery.Parameters.SetValue(SyncConst.ScaleETxtEx.StringID, writedtxt_id);
								db_to.ExecuteNonQuery(scaleETxtExMarkDelQuery);

								scaleArtMapMarkDirtyByETxtQuery.Parameters.SetValue(SyncConst.ScalePropertyGrp.StringID, writedtxt_id);
								db_to.ExecuteNonQuery(scaleArtMapMarkDirtyByETxtQuery);

								scaleETxtMapMarkDirtyQuery.Parameters.SetValue(SyncConst.ScaleETxtMap.StringID, writedtxt_id);
								db_to.ExecuteNonQuery(scaleETxtMapMarkDirtyQuery);

							}

							// A group that goes from live to deleted marks the map rows of its
							// live articles dirty. This compares with 1 exactly, not with nonzero.
							if (((strproperty_df == 1) || (propertygrp_df_flz == 1)) && (old_sprop_df == 0)) 
							{
								scaleArtMapMarkDirtyByGrpQuery.Parameters.SetValue(SyncConst.ScaleArt.PropertyGrpID, writedpropgrp_id);
								db_to.ExecuteNonQuery(scaleArtMapMarkDirtyByGrpQuery);
							}
						}
					}

					// Ends this packet's transaction with true. The next packet opens a new one at
					// the top of the loop.
					if(transaction_started)
						mpDatabaseTo.EndTransaction(true);

					parsed_txt_count += new_rec_tbl.Rows.Count;
					SendInfoChanged(String.Format(CultureStrings.ETxtParseProgress, parsed_txt_count));
				}

				// Closes the source stream on the success path. The catch closes it as well before
				// rethrowing.
				db_from.FinishReading();

				// The has-data status is set only when at least one source row was processed.
				if(parsed_txt_count > 0)
					SetHasDataStatus();
			} 
			catch(Exception) 
			{
				// The stream is closed first, and only a transaction opened by this method is
				// ended with false. The exception is then rethrown unchanged.
				db_from.FinishReading();
				if(transaction_started)
					mpDatabaseTo.EndTransaction(false);

				throw;
			}
			finally 
			{
				// The progress text is cleared on both success and failure.
				SendInfoChanged("");
			}
		}
	
		/// <summary>
		/// Departments are processed in order of reload type: full reload first, then nulling, then
		/// the rest. Nulling departments are passed with ReloadType.Nulling, so they read all alive
		/// linked texts, like full reload departments.
		/// </summary>
		public void PrepareScaleTxtEx() 
		{
			// сначало работаем только с физическими весами...
			PrepareScaleETxtEx(GetModifyDeps(ReloadType.Full), ReloadType.Full);

			// дальше с обнуляемыми...
			PrepareScaleETxtEx(GetModifyDeps(ReloadType.Nulling), ReloadType.Nulling);
			
			// потом с остальными...
			PrepareScaleETxtEx(GetModifyDeps(ReloadType.None), ReloadType.None);

		}

		/// <summary>
		/// Passes the extended text table and its map table to the base reset for departments being
		/// reloaded.
		/// </summary>
		public override void ClearSDeptForReload() 
		{
			this.ClearSDeptForReload(SyncConst.ScaleETxtEx.TableName, SyncConst.ScaleETxtMap.TableName);
		}

		/// <summary>
		/// Passes the text map table to the base routine that removes map rows for scales.
		/// </summary>
		public override void UnMapScales() 
		{
			this.UnMapScales(SyncConst.ScaleETxtMap.TableName);
		}
	
		/// <summary>
		/// Adds one dirty ScaleETxtMap row for every pairing of a scale whose ScaleStatus equals 3
		/// with a ScaleETxtEx row of that scale's department. The ScaleETxtEx delete flag is not
		/// filtered, and scales with a null department are skipped.
		/// </summary>
		public override void MapNewScales() 
		{
			QueryParamCollection  query_param = new QueryParamCollection();
					
			string mapscales_sql = String.Format(
				"insert into {0}({3},{4},{5}) " +
				"select {3},{4},1 as {5} from {1},{2} where {1}.{6}={2}.{7} and {8}={9} and {1}.{6} is not null",
				//0                        1                      2                       3               
				SyncConst.ScaleETxtMap.TableName, SyncConst.Scale.TableName, SyncConst.ScaleETxtEx.TableName, SyncConst.ScaleETxtMap.StringID, 
				//4                                 5                  6                                     7                             8                		
				SyncConst.ScaleETxtMap.ScaleID, SyncConst.ScaleETxtMap.Dirty, SyncConst.Scale.SDeptID, SyncConst.ScaleETxtEx.SDeptID,
				//8                  9
				SyncConst.Scale.ScaleStatus, 3); // новые веса...

			// The SQL contains no parameters, so the collection stays empty and the query is built
			// fresh on every call.
			PrepQuery scaleETxtMapInsByTxtQry = new PrepQuery(mapscales_sql, query_param);

			IMPDbCommandExecuter mp_db_command = (IMPDbCommandExecuter) mpDatabaseTo;

			mp_db_command.ExecuteNonQuery(scaleETxtMapInsByTxtQry);
		}

		/// <summary>
		/// Returns true as soon as one of PropertyGrp, StrProperty or Strings reports new data. The
		/// order of the checks only affects which tables are queried.
		/// </summary>
		public override bool HasNewData() 
		{
			if (HasNewData(SyncConst.PropertyGrp.TableName))
				return true;

			if (HasNewData(SyncConst.StrProperty.TableName))
				return true;

			if (HasNewData(SyncConst.Strings.TableName))
				return true;
		
			return false;
		}

		/// <summary>
		/// Applies the base update-number bookkeeping to the same three source tables that the
		/// source queries filter on.
		/// </summary>
		public override void UpdateScaleDirs() 
		{
			UpdateScaleDirs(SyncConst.PropertyGrp.TableName);
			UpdateScaleDirs(SyncConst.StrProperty.TableName);
			UpdateScaleDirs(SyncConst.Strings.TableName);
		}

		/// <summary>
		/// The department list is read before any transaction begins, and one transaction then
		/// covers every department.
		/// </summary>
		public void MarkObsolete() 
		{
			bool lTransactionStarted = false;

			IMPDbCommandExecuter db_command = (IMPDbCommandExecuter) mpDatabaseTo;

			try 
			{
				SendInfoChanged(CultureStrings.ETxtObsoleteParseProgress);

				DataTable sdept_tbl = mpDatabaseTo.GetDir(scaleSDeptSuppForObsoleteQuery, false);
				
				if(!mpDatabaseTo.InTransaction()) 
				{
					mpDatabaseTo.BeginTransaction();
					lTransactionStarted = true;
				}
			
				// For each department, the map update runs before the ScaleETxtEx update. The map
				// query skips texts already flagged deleted, so reversing the order would leave
				// the map rows of newly obsolete texts clean.
				foreach (DataRow arrange in sdept_tbl.Rows) 
				{
					// пометка мап записей на удаление...
					scaleETxtMapObsoleteQuery.Parameters.SetValue(SyncConst.Scale.SDeptID, arrange[SyncConst.ScaleSDept.SDeptID]);
					
					// Marks dirty the map rows, on this department's scales, for texts that no
					// live article there uses and that are not yet flagged deleted.
					db_command.ExecuteNonQuery(scaleETxtMapObsoleteQuery);

					
					// пометка основной таблицы записей на удаление (no more locals)...
					scaleETxtExObsoleteQuery.Parameters.SetValue(SyncConst.ScaleETxtEx.SDeptID, arrange[SyncConst.ScaleETxtEx.SDeptID]);
					// Flags deleted every ScaleETxtEx row of the department whose string is not in
					// the in-use set.
					db_command.ExecuteNonQuery(scaleETxtExObsoleteQuery);
				}

				// Commits only a transaction this method opened. On failure the catch ends it with
				// false and rethrows.
				if(lTransactionStarted)
					mpDatabaseTo.EndTransaction(true);
			}
			catch(Exception) 
			{
				if(lTransactionStarted)
					mpDatabaseTo.EndTransaction(false);

				throw;
			}
			finally 
			{
				SendInfoChanged("");
			}
		}

		#region Query

		/// <summary>
		/// Returns the stored department number and delete flag of one text in one department.
		/// PrepareScaleETxtEx treats an empty result as "insert".
		/// </summary>
		public static PrepQuery GetETxtExFindQuery() 
		{
			QueryParamCollection query_param = new QueryParamCollection();

			string sql = String.Format("select {0},{1} from {2} where {3}={4}{3} and {5}={4}{5}",
				//0                       1                        2                             3                                          4
				SyncConst.ScaleETxtEx.ETxtNum, SyncConst.DelFlagField, SyncConst.ScaleETxtEx.TableName, SyncConst.ScaleETxtEx.StringID, QueryParam.ParamsPref,
				//5
				SyncConst.ScaleETxtEx.SDeptID);

			query_param.Add(new QueryParam(SyncConst.ScaleETxtEx.TableName, SyncConst.ScaleETxtEx.StringID, SyncConst.ScaleETxtEx.StringID));
			query_param.Add(new QueryParam(SyncConst.ScaleETxtEx.TableName, SyncConst.ScaleETxtEx.SDeptID, SyncConst.ScaleETxtEx.SDeptID));
	
			return new PrepQuery(sql, query_param);
		}

		/// <summary>
		/// Restores a row: writes the new department number and forces the delete flag back to 0,
		/// keyed by string and department.
		/// </summary>
		public static PrepQuery GetETxtExUpdateQuery() 
		{
			QueryParamCollection query_param = new QueryParamCollection();

			string sql = String.Format(
				"update {0} set {1}={2}{1},{3}=0 " +
				"where {4}={2}{4} and {5}={2}{5}",
				// 0                           1                                        2                  3               
				SyncConst.ScaleETxtEx.TableName, SyncConst.ScaleETxtEx.ETxtNum, QueryParam.ParamsPref, SyncConst.DelFlagField, 
				// 4                                                         5         
				SyncConst.ScaleETxtEx.StringID, SyncConst.ScaleETxtEx.SDeptID);

			query_param.Add(new QueryParam(SyncConst.ScaleETxtEx.TableName, SyncConst.ScaleETxtEx.StringID, SyncConst.ScaleETxtEx.StringID));
			query_param.Add(new QueryParam(SyncConst.ScaleETxtEx.TableName, SyncConst.ScaleETxtEx.SDeptID, SyncConst.ScaleETxtEx.SDeptID));
			query_param.Add(new QueryParam(SyncConst.ScaleETxtEx.TableName, SyncConst.ScaleETxtEx.ETxtNum, SyncConst.ScaleETxtEx.ETxtNum));
	
			return new PrepQuery(sql, query_param);
		}

		/// <summary>
		/// Inserts a department row with all four values supplied by the caller. PrepareScaleETxtEx
		/// always passes a delete flag of 0.
		/// </summary>
		public static PrepQuery GetETxtExInsQuery() 
		{
			QueryParamCollection query_param = new QueryParamCollection();

			string sql = String.Format(
				"insert into {0}({1},{2},{3},{4}) " +
				"values({5}{1},{5}{2},{5}{3},{5}{4})",
				//0                                           1 						    2                          3                       4                   5			
				SyncConst.ScaleETxtEx.TableName, SyncConst.ScaleETxtEx.StringID, SyncConst.ScaleETxtEx.SDeptID , SyncConst.ScaleETxtEx.ETxtNum, SyncConst.DelFlagField, QueryParam.ParamsPref);

			query_param.Add(new QueryParam(SyncConst.ScaleETxtEx.TableName, SyncConst.ScaleETxtEx.StringID, SyncConst.ScaleETxtEx.StringID));
			query_param.Add(new QueryParam(SyncConst.ScaleETxtEx.TableName, SyncConst.ScaleETxtEx.SDeptID, SyncConst.ScaleETxtEx.SDeptID));
			query_param.Add(new QueryParam(SyncConst.ScaleETxtEx.TableName, SyncConst.ScaleETxtEx.ETxtNum, SyncConst.ScaleETxtEx.ETxtNum));
			query_param.Add(new QueryParam(SyncConst.ScaleETxtEx.TableName, SyncConst.DelFlagField, SyncConst.DelFlagField));
	
			return new PrepQuery(sql, query_param);
		}

		/// <summary>
		/// Creates one dirty map row for the given string on every scale that belongs to the given
		/// department, and none if the department has no scales.
		/// </summary>
		public static PrepQuery GetETxtMapInsQuery() 
		{
			QueryParamCollection  query_param = new QueryParamCollection();
				
			// id,scaleid,dirty
			string sql = String.Format(
				"insert into {0}({1},{2},{3}) " +
				"select cast({4}{1} as integer) as {1},{2},1 as {3} " + // явное приведение параметра к integer изза кривой субд в торгашах...
				"from {5} " +
				"where {6}={4}{6}",
				//0                      1                   2                 3
				SyncConst.ScaleETxtMap.TableName, SyncConst.ScaleETxtMap.StringID, SyncConst.ScaleETxtMap.ScaleID, SyncConst.ScaleETxtMap.Dirty, 
				//4                    5                   6
				QueryParam.ParamsPref, SyncConst.Scale.TableName, SyncConst.Scale.SDeptID);
			
			query_param.Add(new QueryParam(SyncConst.ScaleETxtMap.TableName, SyncConst.ScaleETxtMap.StringID, SyncConst.ScaleETxtMap.StringID));
			query_param.Add(new QueryParam(SyncConst.Scale.TableName, SyncConst.Scale.SDeptID, SyncConst.Scale.SDeptID));

			return new PrepQuery(sql, query_param);
		}

		/// <summary>
		/// Only updates map rows that already exist for the department's scales. It never inserts
		/// rows for scales that were added since.
		/// </summary>
		public static PrepQuery GetETxtMapRestoreQuery() 
		{
			QueryParamCollection  query_param = new QueryParamCollection();

			string sql = String.Format(
				"update {0} set {1}=1 " + // пометить запись карты на пересыл...
				"where {2}={3}{2} and {4} in (select {5} from {6} where {7}={3}{7})",
				//0                      1               2                          3                
				SyncConst.ScaleETxtMap.TableName, SyncConst.ScaleETxtMap.Dirty, SyncConst.ScaleETxtMap.StringID, QueryParam.ParamsPref, 
				//4					           5					  6				        7			   
				SyncConst.ScaleETxtMap.ScaleID, SyncConst.Scale.ScaleID, SyncConst.Scale.TableName, SyncConst.Scale.SDeptID);
			
			query_param.Add(new QueryParam(SyncConst.ScaleETxtMap.TableName, SyncConst.ScaleETxtMap.StringID, SyncConst.ScaleETxtMap.StringID));
			query_param.Add(new QueryParam(SyncConst.Scale.TableName, SyncConst.Scale.SDeptID, SyncConst.Scale.SDeptID));

			return new PrepQuery(sql, query_param);
		}

		/// <summary>
		/// Marks dirty the article map rows for articles in the given property group, limited to
		/// scales of one department. The delete flag of the article is not checked here.
		/// </summary>
		public static PrepQuery GetArtMapMarkDepDirtyByGrpQuery() 
		{
			QueryParamCollection  query_param = new QueryParamCollection();
				
			string mapscales_sql = String.Format(
				"update {0} set {1}=1 where {2} in (select {3} from {4} " +
				"where {5}={6}{5}) and {7} in (select {8} from {9} where {10}={6}{10})",
				//0                       1                       2                     3                        4  
				SyncConst.ScaleArtMap.TableName, SyncConst.ScaleArtMap.Dirty, SyncConst.ScaleArtMap.ArtCode, SyncConst.ScaleArt.ArtCode, SyncConst.ScaleArt.TableName,
				//5                               6                  7                         8                
				SyncConst.ScaleArt.PropertyGrpID ,QueryParam.ParamsPref, SyncConst.ScaleArtMap.ScaleID, SyncConst.Scale.ScaleID, 
				//9                10
				SyncConst.Scale.TableName, SyncConst.Scale.SDeptID
				);

			query_param.Add(new QueryParam(SyncConst.ScaleArt.TableName, SyncConst.ScaleArt.PropertyGrpID, SyncConst.ScaleArt.PropertyGrpID));
			query_param.Add(new QueryParam(SyncConst.Scale.TableName, SyncConst.Scale.SDeptID, SyncConst.Scale.SDeptID));
			
			return new PrepQuery(mapscales_sql, query_param);
		}

		/// <summary>
		/// Marks dirty the article map rows whose article's property group points to the given
		/// string, limited to scales of one department. The SQL uses the ScalePropertyGrp.StringID
		/// parameter name, while callers set the value by name.
		/// </summary>
		public static PrepQuery GetArtMapMarkDepDirtyByETxtQuery() 
		{
			QueryParamCollection  query_param = new QueryParamCollection();
				
			string mapscales_sql = String.Format(
				"update {0} set {1}=1 where {2} in (select {3} from {4},{5} " +
				"where {4}.{6}={5}.{7} and {8}={9}{8}) and {10} in (select {11} from {12} where {13}={9}{13})",
				//0                       1                       2                     3                       4                                      5
				SyncConst.ScaleArtMap.TableName, SyncConst.ScaleArtMap.Dirty, SyncConst.ScaleArtMap.ArtCode, SyncConst.ScaleArt.ArtCode, SyncConst.ScaleArt.TableName, SyncConst.ScalePropertyGrp.TableName,
				//6                                7                                          8                                   9
				SyncConst.ScaleArt.PropertyGrpID ,SyncConst.ScalePropertyGrp.PropGrpID, SyncConst.ScalePropertyGrp.StringID, QueryParam.ParamsPref,
                //10                       11                     12                         13
				SyncConst.ScaleArtMap.ScaleID, SyncConst.Scale.ScaleID, SyncConst.Scale.TableName, SyncConst.Scale.SDeptID
				);

			query_param.Add(new QueryParam(SyncConst.ScalePropertyGrp.TableName, SyncConst.ScalePropertyGrp.StringID, SyncConst.ScalePropertyGrp.StringID));
			query_param.Add(new QueryParam(SyncConst.Scale.TableName, SyncConst.Scale.SDeptID, SyncConst.Scale.SDeptID));
			
			return new PrepQuery(mapscales_sql, query_param);
		}

		/// <summary>
		/// Fetches every column of one target property group by id. PrepareScaleTxt reads its
		/// StringID and delete flag.
		/// </summary>
		public static PrepQuery GetScalePropertyGrpFindByIDQuery() 
		{
			QueryParamCollection  query_param = new QueryParamCollection();
					
			string scaleST_sql = String.Format("select * from {1} where {2}={0}{2}",
				//0                       1					       2 				    
				QueryParam.ParamsPref , SyncConst.ScalePropertyGrp.TableName,  SyncConst.ScalePropertyGrp.PropGrpID);

			query_param.Add(new QueryParam(SyncConst.ScalePropertyGrp.TableName, SyncConst.ScalePropertyGrp.PropGrpID, SyncConst.ScalePropertyGrp.PropGrpID));
	
			return new PrepQuery(scaleST_sql, query_param);
		}

		/// <summary>
		/// Inserts a target property group with its id, its string and its delete flag.
		/// </summary>
		public static PrepQuery GetScalePropertyGrpInsQuery() 
		{
			QueryParamCollection query_param = new QueryParamCollection();

			string scaleET_sql = String.Format(
				"insert into {1}({2},{3},{4}) " +
				"values({0}{2},{0}{3},{0}{4})",  
				//0                1                                       2                       3                      4                      		
				QueryParam.ParamsPref, SyncConst.ScalePropertyGrp.TableName, SyncConst.ScalePropertyGrp.PropGrpID, SyncConst.ScalePropertyGrp.StringID, SyncConst.DelFlagField);
	        
			query_param.Add(new QueryParam(SyncConst.ScalePropertyGrp.TableName, SyncConst.ScalePropertyGrp.PropGrpID, SyncConst.ScalePropertyGrp.PropGrpID));
			query_param.Add(new QueryParam(SyncConst.ScalePropertyGrp.TableName, SyncConst.ScalePropertyGrp.StringID, SyncConst.ScalePropertyGrp.StringID));
			query_param.Add(new QueryParam(SyncConst.ScalePropertyGrp.TableName, SyncConst.DelFlagField, SyncConst.DelFlagField));

			return new PrepQuery(scaleET_sql, query_param);
		}

		/// <summary>
		/// Fetches every column of one target text by string id. PrepareScaleTxt reads its text and
		/// delete flag.
		/// </summary>
		public static PrepQuery GetScaleETxtFindByIDQuery()
		{
			QueryParamCollection query_param = new QueryParamCollection();

			string etxt_sql = String.Format("select * from {1} where {2}={0}{2}",
				//0                       1					   2             
				QueryParam.ParamsPref, SyncConst.ScaleETxt.TableName, SyncConst.ScaleETxt.StringID);
	
			query_param.Add(new QueryParam(SyncConst.ScaleETxt.TableName, SyncConst.ScaleETxt.StringID, SyncConst.ScaleETxt.StringID));			

			return new PrepQuery(etxt_sql, query_param);
		}

		#endregion Query

		#region Private Methods

		/// <summary>
		/// The SQL embeds the department list as text, so the department lookup query is rebuilt on
		/// every call instead of being cached in a field.
		/// </summary>
		private void PrepareScaleETxtEx(SortedDictionary<int, ScaleSDept> sdeptList, ReloadType reloadType) 
		{
			// если список подразделений пуст, то выходим...
			if(sdeptList.Count == 0) return;

			// если ничего не перегружаем и не было обновлений в русских надписях, то выходим....
			if (reloadType == ReloadType.None && !HasNewDataForScaleETxtEx()) return;

			SendInfoChanged(CultureStrings.ETxtExParseStarted);

			// For Full and Nulling these stay 0. With the ">" filters, every live source row whose
			// update numbers exceed 0 is then read, not only the changed ones.
			int strings_un = 0; // верхние границы инкрементов в таблицах русских надписей (из таблицы инфо об обновлениях)...
			int strproperty_un = 0; // ... (STRPROPERTY - таблица пропертей для версий, у которых есть наборы пропертей)...
			int propertygrp_un = 0;// ... (PROPERTYGRP - таблица пропертей для версий, у которых нет пропертей)...
			
			if(reloadType == ReloadType.None) 
			{
				strings_un = GetDirUpdatenum(SyncConst.Strings.TableName);
				strproperty_un = GetDirUpdatenum(SyncConst.StrProperty.TableName);
				propertygrp_un = GetDirUpdatenum(SyncConst.PropertyGrp.TableName);
			}
			
			txtFindNewAliveQuery.Parameters.SetValue(STRINGS_UN, strings_un);
			txtFindNewAliveQuery.Parameters.SetValue(STRPROPERTY_UN, strproperty_un);
			txtFindNewAliveQuery.Parameters.SetValue(PROPERTYGRP_UN, propertygrp_un);

			// SDeptToString turns the department keys into the text placed inside "in (...)"
			// below.
			String suppSArea = SDeptToString(sdeptList);

			bool transaction_started = false;
				
			IMPDataBaseReadStream db_from = (IMPDataBaseReadStream) mpDatabaseFrom;
			IMPDbCommandExecuter db_to = (IMPDbCommandExecuter) mpDatabaseTo;

			PrepQuery scalePropertyGrpFindQuery = null;
			// Selects the departments from the list where a live extended article uses a property
			// group whose string is the current text. A text with no such article gets no
			// department rows.
			String scalePropertyGrpFindSql = String.Format(
				"select distinct {4} from {1},{2},{3} where {5}={0}{5} and {1}.{6}={3}.{7} and " +
				"{2}.{8}={3}.{9} and {2}.{10}=0 and {4} in ({11})", 
				// 0                1                          2										 3				                   4
				QueryParam.ParamsPref, SyncConst.ScalePropertyGrp.TableName, SyncConst.ScaleArtEx.TableName, SyncConst.ScaleArt.TableName, SyncConst.ScaleArtEx.SDeptID,
				// 5                                         6							7                       8							9                      
				SyncConst.ScalePropertyGrp.StringID, SyncConst.ScalePropertyGrp.PropGrpID, SyncConst.ScaleArt.PropertyGrpID, SyncConst.ScaleArtEx.ArtCode, SyncConst.ScaleArt.ArtCode,  
				//10                                      11
				SyncConst.DelFlagField, suppSArea);

			QueryParamCollection suppSDeptParam = new QueryParamCollection();

			suppSDeptParam.Add(new QueryParam(SyncConst.ScalePropertyGrp.TableName, SyncConst.ScalePropertyGrp.StringID, SyncConst.ScalePropertyGrp.StringID));
			scalePropertyGrpFindQuery = new PrepQuery(scalePropertyGrpFindSql, suppSDeptParam);

			try 
			{
				int parsed_txt_count = 0;
				bool trace_finished = false;

				// Uses the same packet loop and per-packet transaction scheme as PrepareScaleTxt.
				db_from.OpenReadStream(txtFindNewAliveQuery);
				while(!trace_finished) 
				{
					DataTable new_rec_tbl = db_from.ReadRecords(packetSize, out trace_finished);

					if(!mpDatabaseTo.InTransaction()) 
					{
						mpDatabaseTo.BeginTransaction();
						transaction_started = true;
					}
		
					foreach (DataRow read_table_row in new_rec_tbl.Rows) 
					{
						CheckAborted();
						CheckBreaked();

						int etxt_strid = Convert.ToInt32(read_table_row[SyncConst.StrProperty.StringID]);

						// Department rows are chosen by target data (ScalePropertyGrp, ScaleArt,
						// ScaleArtEx), so this method depends on PrepareScaleTxt having written
						// the groups first.
						scalePropertyGrpFindQuery.Parameters.SetValue(SyncConst.ScalePropertyGrp.StringID, etxt_strid);
						DataTable property_grp_tbl = mpDatabaseTo.GetDir(scalePropertyGrpFindQuery, false); // отбираем измененные грыппы пропертей...

						// The string parameter is set once per text, and the department parameter
						// is reset for each department inside the loop.
						scaleETxtExFindQuery.Parameters.SetValue(SyncConst.ScaleETxtEx.StringID, etxt_strid);
						foreach (DataRow prop_row in property_grp_tbl.Rows) // пробегаемся по измененным грыппам пропертей...
						{
							int loc_num = -1;

							// Each department has its own number generator, so the same text can
							// carry different numbers in different departments.
							int sdeptid = Convert.ToInt32(prop_row[SyncConst.ScaleTareEx.SDeptID]);
							Generator td_gen = GenCollection.Get(Generator.DirType.dirETxt, sdeptid);

							scaleETxtExFindQuery.Parameters.SetValue(SyncConst.ScaleETxtEx.SDeptID, sdeptid);
							DataTable text_tbl = mpDatabaseTo.GetDir(scaleETxtExFindQuery, false);
		
							// Insert path: a new number, a department row, one dirty map row per
							// scale of the department, and dirty marks on that department's
							// article maps for this string.
							if (text_tbl.Rows.Count == 0) 
							{	
								loc_num = td_gen.GetNextNum(mpDatabaseTo);

								scaleETxtExInsQuery.Parameters.SetValue(SyncConst.ScaleETxtEx.StringID, etxt_strid);
								scaleETxtExInsQuery.Parameters.SetValue(SyncConst.ScaleETxtEx.SDeptID, sdeptid);
								scaleETxtExInsQuery.Parameters.SetValue(SyncConst.ScaleETxtEx.ETxtNum, loc_num);
								scaleETxtExInsQuery.Parameters.SetValue(SyncConst.DelFlagField, 0);

								// вставляем запись в основную таблицу (физические веса вмещают в себе все локальные)...
								db_to.ExecuteNonQuery(scaleETxtExInsQuery);
								
								// вставляем запись в карту сопоставления...
								scaleETxtMapInsByIDQuery.Parameters.SetValue(SyncConst.Scale.SDeptID, sdeptid);
								scaleETxtMapInsByIDQuery.Parameters.SetValue(SyncConst.ScaleETxtMap.StringID, etxt_strid);

								db_to.ExecuteNonQuery(scaleETxtMapInsByIDQuery);
								
								//маркируем записи в карте сопоставления расш. артикулов на пересыл...
								scaleArtMapMarkDepDirtyByETxtQuery.Parameters.SetValue(SyncConst.Scale.SDeptID, sdeptid);
								scaleArtMapMarkDepDirtyByETxtQuery.Parameters.SetValue(SyncConst.ScaleETxtMap.StringID, etxt_strid);

								db_to.ExecuteNonQuery(scaleArtMapMarkDepDirtyByETxtQuery);
							} 
							else  // значит надо обновить...
							{
								// A row that exists and is live is left untouched. Only a row
								// flagged deleted is restored.
								int old_etxtex_df = Convert.ToInt32(text_tbl.Rows[0][SyncConst.DelFlagField]);

								if (old_etxtex_df != 0) // запись была помечена на удаление...
								{  
									int pick_num = Convert.ToInt32(text_tbl.Rows[0][SyncConst.ScaleETxtEx.ETxtNum]);
									
									// A negative stored number means the row has no reusable
									// number, so a fresh one is drawn. Otherwise the old number is
									// kept and removed from the generator's list so it is not
									// issued again. For example, a stored 7 stays 7, while a
									// stored -1 gets the next number.
									if (pick_num < 0)
										loc_num = td_gen.GetNextNum(mpDatabaseTo);
									else 
									{
										loc_num = pick_num;
										td_gen.DeleteNumFromList(pick_num);
									}

									scaleETxtExUpdateQuery.Parameters.SetValue(SyncConst.ScaleETxtEx.ETxtNum, loc_num);
									scaleETxtExUpdateQuery.Parameters.SetValue(SyncConst.ScaleETxtEx.StringID, etxt_strid);
									scaleETxtExUpdateQuery.Parameters.SetValue(SyncConst.ScaleETxtEx.SDeptID, sdeptid);

									db_to.ExecuteNonQuery(scaleETxtExUpdateQuery);
								
									// пересылаем запись в карту сопоставления (со старыми врационными весами)...
									scaleETxtMapRestoreQuery.Parameters.SetValue(SyncConst.ScaleETxtMap.StringID, etxt_strid);
									scaleETxtMapRestoreQuery.Parameters.SetValue(SyncConst.Scale.SDeptID, sdeptid);

									db_to.ExecuteNonQuery(scaleETxtMapRestoreQuery);
								
									//маркируем записи в карте сопоставления расш. артикулов на пересыл...
									scaleArtMapMarkDepDirtyByETxtQuery.Parameters.SetValue(SyncConst.Scale.SDeptID, sdeptid);
									scaleArtMapMarkDepDirtyByETxtQuery.Parameters.SetValue(SyncConst.ScaleETxtMap.StringID, etxt_strid);

									db_to.ExecuteNonQuery(scaleArtMapMarkDepDirtyByETxtQuery);									
								}  
							}
						}
					}

					// Ends this packet's transaction with true when this method opened it, so each
					// packet commits separately.
					if(transaction_started)
						mpDatabaseTo.EndTransaction(true);

					parsed_txt_count += new_rec_tbl.Rows.Count;
					SendInfoChanged(String.Format(CultureStrings.ETxtExParseProgress, parsed_txt_count));
				}

				db_from.FinishReading();

				if(parsed_txt_count > 0)
					SetHasDataStatus();

			} 
			catch(Exception) 
			{
				// On failure the stream is closed, only a transaction this method opened is ended
				// with false, and the exception is rethrown.
				db_from.FinishReading();

				if(transaction_started)
					mpDatabaseTo.EndTransaction(false);

				throw;
			}
			finally 
			{
				SendInfoChanged("");
			}
		}

		/// <summary>
		/// Checks the same three tables as HasNewData. PrepareScaleTxt calls it as its early-exit
		/// test.
		/// </summary>
		private bool HasNewDataForScaleETxt() 
		{
			if (HasNewData(SyncConst.PropertyGrp.TableName))
				return true;

			if (HasNewData(SyncConst.StrProperty.TableName))
				return true;

			if (HasNewData(SyncConst.Strings.TableName))
				return true;
		
			return false;
		}

		/// <summary>
		/// Same three-table test, used by PrepareScaleETxtEx only when reloadType is None.
		/// </summary>
		private bool HasNewDataForScaleETxtEx() 
		{
			if (HasNewData(SyncConst.PropertyGrp.TableName))
				return true;

			if (HasNewData(SyncConst.StrProperty.TableName))
				return true;

			if (HasNewData(SyncConst.Strings.TableName))
				return true;
		
			return false;
		}

		/// <summary>
		/// Static builders create the extended-text and department queries. The SQL strings below
		/// create the rest, and each one gets its own new parameter collection.
		/// </summary>
		private void CreateQueries() 
		{
			QueryParamCollection  query_param = null;

			string query_sql = "";

			// запросы для расширенных надписей и груп бла бла бла...
			scaleETxtExFindQuery = GetETxtExFindQuery();
			// The department-level queries: find, insert and restore ScaleETxtEx rows, insert or
			// restore map rows, and mark article maps dirty per department.
			scaleETxtExInsQuery = GetETxtExInsQuery();
			scaleETxtMapInsByIDQuery = GetETxtMapInsQuery();
			scaleETxtMapRestoreQuery = GetETxtMapRestoreQuery();
			scaleETxtExUpdateQuery = GetETxtExUpdateQuery();

			scaleArtMapMarkDepDirtyByETxtQuery = GetArtMapMarkDepDirtyByETxtQuery();
			
			scaleArtMapMarkDepDirtyByGrpQuery = GetArtMapMarkDepDirtyByGrpQuery();

			// для физических весов...
			scalePropertyGrpFindByIDQuery = GetScalePropertyGrpFindByIDQuery();
			scalePropertyGrpInsQuery = GetScalePropertyGrpInsQuery();
			scaleETxtFindByIDQuery = GetScaleETxtFindByIDQuery();

			query_param = new QueryParamCollection();

			// Joins StrProperty, Strings and PropertyGrp for rows whose StrPropertyKey equals 1.
			// It returns the string id, the group id, the three delete flags under the aliases
			// above, and the text, for any row where one of the three update numbers exceeds its
			// parameter.
			query_sql = String.Format(
				"select {1}.{4},{1}.{5},{1}.{6} as {7},{2}.{6} as {8},{3}.{6} as {9},{10} from {1},{2},{3} " +
				"where {11}={12} and {1}.{5}={3}.{13} and {1}.{4}={2}.{14} and ({1}.{15}>{0}{16} " +
				"or {2}.{15}>{0}{17} or {3}.{15}>{0}{18})",
				//0                1                              2                                              3  
				QueryParam.ParamsPref, SyncConst.StrProperty.TableName, SyncConst.Strings.TableName, SyncConst.PropertyGrp.TableName, SyncConst.StrProperty.StringID,
				//4                                    5                                           6                  7
				SyncConst.StrProperty.PropertyGrpID, SyncConst.DelFlagField, STRPROPERTY_DF, STRINGS_DF, 
				//8                   9                  10                  11                         12;
				PROPERTYGRP_DF, SyncConst.Strings.StringVal, SyncConst.StrProperty.StrPropertyKey, 1, SyncConst.PropertyGrp.PropertyGrpID,
				//13                                  14                                   15                      16                  17                  18
				SyncConst.Strings.StringID, SyncConst.UpdateNumField, STRPROPERTY_UN, STRINGS_UN, PROPERTYGRP_UN);

			// The third QueryParam argument is the parameter name, so these entries carry the _UN
			// names used in the SQL rather than the column name.
			query_param.Add(new QueryParam(SyncConst.StrProperty.TableName, SyncConst.UpdateNumField, STRPROPERTY_UN));
			query_param.Add(new QueryParam(SyncConst.Strings.TableName, SyncConst.UpdateNumField, STRINGS_UN));
			query_param.Add(new QueryParam(SyncConst.PropertyGrp.TableName, SyncConst.UpdateNumField, PROPERTYGRP_UN));

			txtFindNewQuery = new PrepQuery(query_sql, query_param);

			query_param = new QueryParamCollection();

			// Insert into the target text table: string id, text and delete flag.
			query_sql = String.Format(
				"insert into {1} ({2},{3},{4}) values ({0}{2},{0}{3},{0}{4})",
				//0                 1                      2                      3                4
				QueryParam.ParamsPref, SyncConst.ScaleETxt.TableName, SyncConst.ScaleETxt.StringID, SyncConst.ScaleETxt.ETxtText, SyncConst.DelFlagField);
	        
			query_param.Add(new QueryParam(SyncConst.ScaleETxt.TableName, SyncConst.ScaleETxt.StringID, SyncConst.ScaleETxt.StringID));
			query_param.Add(new QueryParam(SyncConst.ScaleETxt.TableName, SyncConst.ScaleETxt.ETxtText, SyncConst.ScaleETxt.ETxtText));
			query_param.Add(new QueryParam(SyncConst.ScaleETxt.TableName, SyncConst.DelFlagField, SyncConst.DelFlagField));

			scaleETxtInsQuery = new PrepQuery(query_sql, query_param);

			query_param = new QueryParamCollection();

			// Flags deleted every department row of one string, across all departments.
			query_sql = String.Format("update {1} set {2}=1 where {3}={0}{3}",
				//0                 1                     2                      3
				QueryParam.ParamsPref, SyncConst.ScaleETxtEx.TableName, SyncConst.DelFlagField, SyncConst.ScaleETxtEx.StringID);
	        
			query_param.Add(new QueryParam(SyncConst.ScaleETxtEx.TableName, SyncConst.ScaleETxtEx.StringID, SyncConst.ScaleETxtEx.StringID));
	
			scaleETxtExMarkDelQuery = new PrepQuery(query_sql, query_param);

			query_param = new QueryParamCollection();

			// Marks dirty every map row of one string, across all scales.
			query_sql = String.Format("update {1} set {2}=1 where {3}={0}{3}",
				//0                 1                         2                  3
				QueryParam.ParamsPref, SyncConst.ScaleETxtMap.TableName, SyncConst.ScaleETxtMap.Dirty, SyncConst.ScaleETxtMap.StringID);
	      
			query_param.Add(new QueryParam(SyncConst.ScaleETxtMap.TableName, SyncConst.ScaleETxtMap.StringID, SyncConst.ScaleETxtMap.StringID));
	
			scaleETxtMapMarkDirtyQuery = new PrepQuery(query_sql, query_param);

			query_param = new QueryParamCollection();

			// Overwrites the text and the delete flag of one target text.
			query_sql = String.Format(
				"update {1} set {2}={0}{2},{3}={0}{3} where {4}={0}{4}",
				//0                 1                    2                      3                   4
				QueryParam.ParamsPref, SyncConst.ScaleETxt.TableName, SyncConst.ScaleETxt.ETxtText, SyncConst.DelFlagField, SyncConst.ScaleETxt.StringID);

			query_param.Add(new QueryParam(SyncConst.ScaleETxt.TableName, SyncConst.ScaleETxt.ETxtText, SyncConst.ScaleETxt.ETxtText));
			query_param.Add(new QueryParam(SyncConst.ScaleETxt.TableName, SyncConst.DelFlagField, SyncConst.DelFlagField));
			query_param.Add(new QueryParam(SyncConst.ScaleETxt.TableName, SyncConst.ScaleETxt.StringID, SyncConst.ScaleETxt.StringID));
	
			scaleETxtUpdateQuery = new PrepQuery(query_sql, query_param);

			query_param = new QueryParamCollection();

			// Same join and update-number filter as txtFindNewQuery, but keeps only rows whose
			// three delete flags are all 0 and returns just the string id.
			query_sql = String.Format(
				"select {1}.{4} from {1},{2},{3} where {7}={8} and " +
				"{1}.{5}={3}.{9} and {1}.{4}={2}.{10} and ({1}.{11}>{0}{12} or {2}.{11}>{0}{13} or {3}.{11}>{0}{14}) and " +
				"{1}.{6}=0 and {2}.{6}=0 and {3}.{6}=0",
				//0                 1                         2                        3                    4
				QueryParam.ParamsPref, SyncConst.StrProperty.TableName, SyncConst.Strings.TableName, SyncConst.PropertyGrp.TableName, SyncConst.StrProperty.StringID, 
				//5                                6                     7                               8                           9
				SyncConst.StrProperty.PropertyGrpID, SyncConst.DelFlagField, SyncConst.StrProperty.StrPropertyKey, 1, SyncConst.PropertyGrp.PropertyGrpID, 
				//10                   11                              12              13              14
				SyncConst.Strings.StringID, SyncConst.UpdateNumField, STRPROPERTY_UN, STRINGS_UN, PROPERTYGRP_UN);

			
			query_param.Add(new QueryParam(SyncConst.StrProperty.TableName, SyncConst.UpdateNumField, STRPROPERTY_UN));
			query_param.Add(new QueryParam(SyncConst.Strings.TableName, SyncConst.UpdateNumField, STRINGS_UN));
			query_param.Add(new QueryParam(SyncConst.PropertyGrp.TableName, SyncConst.UpdateNumField, PROPERTYGRP_UN));

			txtFindNewAliveQuery = new PrepQuery(query_sql, query_param);

			query_param = new QueryParamCollection();

			// Marks dirty the map rows of live articles in a given property group, across all
			// scales.
			query_sql = String.Format(
				"update {1} set {3}=1 where " +
				" {4} in (select {5} from {2} where {6}={0}{6} and {7}=0)",
				//0                 1                       2                     3                      4
				QueryParam.ParamsPref, SyncConst.ScaleArtMap.TableName, SyncConst.ScaleArt.TableName, SyncConst.ScaleArtMap.Dirty, SyncConst.ScaleArtMap.ArtCode, 
				//5                                6                                7
				SyncConst.ScaleArt.ArtCode, SyncConst.ScaleArt.PropertyGrpID, SyncConst.DelFlagField);

			query_param.Add(new QueryParam(SyncConst.ScaleArt.TableName, SyncConst.ScaleArt.PropertyGrpID, SyncConst.ScaleArt.PropertyGrpID));

			scaleArtMapMarkDirtyQuery = new PrepQuery(query_sql, query_param);

			query_param = new QueryParamCollection();

			// Rewrites the string and the delete flag of one target property group.
			query_sql = String.Format(
				"update {1} set {2}={0}{2}, {3}={0}{3} where {4}={0}{4}",
				//0            1                                   2                         3                                 4
				QueryParam.ParamsPref, SyncConst.ScalePropertyGrp.TableName, SyncConst.ScalePropertyGrp.StringID, SyncConst.DelFlagField, SyncConst.ScalePropertyGrp.PropGrpID);
	        
			query_param.Add(new QueryParam(SyncConst.ScalePropertyGrp.TableName, SyncConst.ScalePropertyGrp.PropGrpID, SyncConst.ScalePropertyGrp.PropGrpID));
			query_param.Add(new QueryParam(SyncConst.ScalePropertyGrp.TableName, SyncConst.ScalePropertyGrp.StringID, SyncConst.ScalePropertyGrp.StringID));
			query_param.Add(new QueryParam(SyncConst.ScalePropertyGrp.TableName, SyncConst.DelFlagField, SyncConst.DelFlagField));

			scalePropertyGrpUpdateQuery = new PrepQuery(query_sql, query_param);

			query_param = new QueryParamCollection();

			// Marks dirty the map rows of live articles whose property group points to a given
			// string, across all scales.
			query_sql = String.Format(
				"update {0} set {1}=1 where {2} in (select {3} from {4},{5} " +
				"where {4}.{6}={5}.{7} and {8}={9}{8} and {4}.{10}=0)",
				//0                 1                      2                       3                        4                                      5
				SyncConst.ScaleArtMap.TableName, SyncConst.ScaleArtMap.Dirty, SyncConst.ScaleArtMap.ArtCode, SyncConst.ScaleArt.ArtCode, SyncConst.ScaleArt.TableName, SyncConst.ScalePropertyGrp.TableName,
				//6                                7                                          8                                   9
				SyncConst.ScaleArt.PropertyGrpID ,SyncConst.ScalePropertyGrp.PropGrpID, SyncConst.ScalePropertyGrp.StringID,  QueryParam.ParamsPref,
				//10
				SyncConst.DelFlagField
				);

			query_param.Add(new QueryParam(SyncConst.ScalePropertyGrp.TableName, SyncConst.ScalePropertyGrp.StringID, SyncConst.ScalePropertyGrp.StringID));
						
			scaleArtMapMarkDirtyByETxtQuery = new PrepQuery(query_sql, query_param);

			query_param = new QueryParamCollection();

			// Marks dirty the map rows of live articles in a given property group, across all
			// scales. PrepareScaleTxt runs this one.
			query_sql = String.Format(
				"update {0} set {1}=1 where {2} in (select {3} from {4} " +
				"where {5}={6}{5} and {7}=0)",
				//0                       1                  2                     3                        4                    5
				SyncConst.ScaleArtMap.TableName, SyncConst.ScaleArtMap.Dirty, SyncConst.ScaleArtMap.ArtCode, SyncConst.ScaleArt.ArtCode, 
				SyncConst.ScaleArt.TableName, SyncConst.ScaleArt.PropertyGrpID, QueryParam.ParamsPref, SyncConst.DelFlagField);

			query_param.Add(new QueryParam(SyncConst.ScaleArt.TableName, SyncConst.ScaleArt.PropertyGrpID, SyncConst.ScaleArt.PropertyGrpID));

			scaleArtMapMarkDirtyByGrpQuery = new PrepQuery(query_sql, query_param);

			// The in-use set for one department: strings with a live ScaleETxtEx row and a live
			// property group that some live extended article of the same department uses. It is
			// spliced into the two queries below as text, so its parameter becomes part of theirs.
			String find_exeptions_sql = String.Format(
				"select distinct {1}.{5} from {1},{2},{3},{4} where {1}.{5}={2}.{6} and {1}.{7}={0}{7} and {1}.{8}=0 and {2}.{8}=0 and {2}.{9}={3}.{10} and {4}.{11}={3}.{12} " +
				"and {4}.{13}={0}{7} and {4}.{8}=0", 
				//0                1                                  2                                           3       
				QueryParam.ParamsPref, SyncConst.ScaleETxtEx.TableName, SyncConst.ScalePropertyGrp.TableName, SyncConst.ScaleArt.TableName,
				// 4                        5                             6                                          7                             8  
				SyncConst.ScaleArtEx.TableName, SyncConst.ScaleETxtEx.StringID, SyncConst.ScalePropertyGrp.StringID, SyncConst.ScaleETxtEx.SDeptID, SyncConst.DelFlagField,  
				//9                                   10                         11                          12                        13
				SyncConst.ScalePropertyGrp.PropGrpID, SyncConst.ScaleArt.PropertyGrpID, SyncConst.ScaleArtEx.ArtCode, SyncConst.ScaleArt.ArtCode, SyncConst.ScaleArtEx.SDeptID);
			
			query_param = new QueryParamCollection();

			// Marks dirty the map rows on the department's scales for strings outside the in-use
			// set that are not already flagged deleted in that department.
			query_sql = String.Format(
				"update {1} set {3}=1 where {5} in (select {6} from {2} where {7}={0}{7}) and " +
				"{8} not in ({9}) and {8} not in (select {10} from {4} where {11}={0}{7} and {12}=1)",
				//0                    1                                2                                3                  4
				QueryParam.ParamsPref, SyncConst.ScaleETxtMap.TableName, SyncConst.Scale.TableName, SyncConst.ScaleETxtMap.Dirty, SyncConst.ScaleETxtEx.TableName,  
				//5                               6                 7                             8
				SyncConst.ScaleETxtMap.ScaleID, SyncConst.Scale.ScaleID, SyncConst.Scale.SDeptID, SyncConst.ScaleETxtMap.StringID,   
				//9                       10                         11                             12
				find_exeptions_sql, SyncConst.ScaleETxtEx.StringID, SyncConst.ScaleETxtEx.SDeptID, SyncConst.DelFlagField);

			query_param.Add(new QueryParam(SyncConst.Scale.TableName, SyncConst.Scale.SDeptID, SyncConst.Scale.SDeptID));

			scaleETxtMapObsoleteQuery = new PrepQuery(query_sql, query_param);			

			query_param = new QueryParamCollection();

			// Flags deleted each department row whose string is outside the in-use set. Rows
			// already flagged deleted are never in that set, so they are flagged again, with no
			// change.
			query_sql = String.Format(
				"update {1} set {2}=1 where {3}={0}{3} and {4} not in ({5})",
				//0                 1                     2                      3                  4                        5
				QueryParam.ParamsPref, SyncConst.ScaleETxtEx.TableName, SyncConst.DelFlagField, SyncConst.ScaleETxtEx.SDeptID, 
				SyncConst.ScaleETxtEx.StringID, find_exeptions_sql);

			query_param.Add(new QueryParam(SyncConst.ScaleETxtEx.TableName, SyncConst.ScaleETxtEx.SDeptID, SyncConst.ScaleETxtEx.SDeptID));

			scaleETxtExObsoleteQuery = new PrepQuery(query_sql, query_param);			
		}
		
		#endregion Private Methods
	}
}
