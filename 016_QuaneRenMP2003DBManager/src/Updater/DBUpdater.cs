/*
 * Brings a database's structure up to date from a script file, or builds a new database from one.
 * UpdateBase reads the update scripts for the requested system and engine type and checks that the
 * database belongs to that system. It then sorts the scripts by version and applies each one that
 * is newer than the stored version and below the maximum high version, recording the new version
 * after each SQL step. CreateBase creates the database, opens it and runs the schema scripts in
 * their order. Each SQL script runs in its own transaction, split into statements on the query
 * delimiter, so a failure rolls back only the script in progress and leaves earlier ones applied.
 */
using System;
using System.IO;
using System.Data;
using System.Collections;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;


namespace QuaneRen.MP2003.DBManager.Updater
{
	/// <summary>
	/// Предоставляет функции для обновления структуры БД
	/// </summary>
	public class DBUpdater
	{
		/// <summary>
		/// Opens its own MPBaseMediator with a null parameter table and delegates to the main
		/// overload. The finally block closes the connection even when the update throws.
		/// </summary>
		public static void UpdateBase( QuaneRen.MP2003.Globals.SystemType sysType, ushort maxHiDbVer, string scriptPath )
		{
			IMPDataBase dBase = new MPBaseMediator();
			try
			{
				dBase.Open( (Hashtable)null, false, false );
				UpdateBase( dBase, sysType, maxHiDbVer, scriptPath );
			}
			finally
			{
				dBase.Close();
			}
		}

		/// <summary>
		/// The database must already be open. A missing script file or an empty script list is not
		/// an error and returns silently. Example: the stored version has high 2 and low 3,
		/// maxHiDbVer is 3, and the scripts are 2.1, 2.4, 2.5 and 3.0. Scripts 2.4 and 2.5 run, and
		/// the loop returns at 3.0.
		/// </summary>
		public static void UpdateBase( IMPDataBase dataBase, QuaneRen.MP2003.Globals.SystemType sysType, ushort maxHiDbVer, string scriptPath )
		{
			if(!dataBase.IsOpened())
				throw new MPDbException( CultureStrings.DBUpdatenotOpen );

			if(!File.Exists(scriptPath))
				return;

			ScriptFile scriptFile = new ScriptFile();
			
			try
			{
				scriptFile.Open( scriptPath, true );
				ScriptUpdateVal[] scriptUpdateValList = scriptFile.GetScriptUpdateList(sysType,dataBase.GetEngineType());
				if(scriptUpdateValList.Length==0)
					return;

				// A database whose info table lacks the system entry reports None, so it fails
				// this check unless sysType is None too.
				QuaneRen.MP2003.Globals.SystemType currentSysType = GetBaseSystemType(dataBase);
				if(sysType!=currentSysType)
				{
					string msg = string.Format(CultureStrings.DBTypeDifferent, currentSysType.ToString(), sysType.ToString());
					throw new MPDbException(msg);
				}
			
				// GetBaseVersion throws when the version record is missing or empty, so updating
				// needs an already stamped database.
				BaseVersion currentVersion = GetBaseVersion( dataBase );
				if (currentVersion.HiVer>=maxHiDbVer)
					return;

				// Ascending order matters because the loop returns at the first script at or above
				// the maximum; unsorted, lower scripts after it would never run.
				IComparer scriptUpdateComparer = new ScriptUpdateComparer();
				System.Array.Sort( scriptUpdateValList, scriptUpdateComparer );

				foreach (ScriptUpdateVal scriptVal in scriptUpdateValList)
				{
					// Return rather than continue, because every later script in the sorted list
					// is at least as high.
					if (scriptVal.dbVersion.HiVer>=maxHiDbVer)
						return;
				
					// currentVersion is read once before the loop; this works because the list
					// ascends. Versions equal to the stored one count as already applied.
					if(currentVersion >= scriptVal.dbVersion)
						continue;

					if( scriptVal.scriptType == ScriptType.SQLScript )
						ExecuteSQL(dataBase,scriptVal);
					else
						ExecuteDLL(dataBase,scriptVal);
				}
			}
			catch(Exception ex)
			{
				// Logged, then rethrown with the original stack; the finally still releases the
				// script file.
				QuaneRen.Globals.Log.Write(ex);
				throw;
			}
			finally
			{
				scriptFile.Close();
			}        
		}

		/// <summary>
		/// A missing script file is fatal here, unlike in UpdateBase: it is logged and a
		/// FileNotFoundException is thrown. The database is created from dbParam, opened with the
		/// same parameters, and every schema script for the system and engine runs in scriptOrder.
		/// No version is written, since schema scripts carry none.
		/// </summary>
		public static void CreateBase( Hashtable dbParam, QuaneRen.MP2003.Globals.SystemType sysType, string scriptPath )
		{
			if(!File.Exists(scriptPath))
			{
				QuaneRen.Globals.Log.Write(	string.Format(CultureStrings.NewDBScriptNotFoundFull,scriptPath), 
									QuaneRen.Globals.Log.MessageType.Fatal);
				throw new FileNotFoundException(CultureStrings.NewDBScriptNotFound);
			}
			ScriptFile scriptFile = new ScriptFile();
			IMPDataBase dBase = null;
			try
			{

				// Assigned inside try so the finally closes it only once it exists; the null check
				// covers a throwing constructor.
				dBase = new MPBaseMediator();

				IMPDataBaseService dbService = (IMPDataBaseService)dBase;
				// The mediator must also implement IMPDataBaseService, and creation has to precede
				// Open.
				dbService.CreateDatabase( dbParam );
				dBase.Open( dbParam, false, false );

				scriptFile.Open( scriptPath, true );
				ScriptSchemaVal[] scriptSchemaValList = scriptFile.GetScriptSchemaList(sysType,dBase.GetEngineType());

				IComparer scriptSchemaComparer = new ScriptSchemaComparer();
				System.Array.Sort( scriptSchemaValList, scriptSchemaComparer );

				foreach (ScriptSchemaVal scriptVal in scriptSchemaValList)
					ExecuteSQL(dBase,scriptVal);
			}
			catch(Exception ex)
			{
				QuaneRen.Globals.Log.Write(ex);
				throw;
			}
			finally
			{
				scriptFile.Close();
				if(dBase != null)
					dBase.Close();
			}        
		}

		/// <summary>
		/// Rows.Find looks the row up by primary key, so the table returned by GetDir must have
		/// one. A missing row, DBNull or an empty string all throw MPDbException; otherwise
		/// BaseVersion parses the text.
		/// </summary>
		public static BaseVersion GetBaseVersion(IMPDataBase dataBase)
		{
			DataTable dt = new DataTable();

			dt = dataBase.GetDir(Globals.SyncConst.MPDbInfo.TableName);
			DataRow dr = dt.Rows.Find( Globals.SyncConst.MPDbInfo.Ver);
			if(dr == null)
				throw new MPDbException(CultureStrings.DBVersionAbsent);

			object val = dr[Globals.SyncConst.MPDbInfo.InfoVal];
			// The DBNull test short-circuits, so the string cast is only reached for a real value.
			if(val is System.DBNull || ((string)val).Length==0)
				throw new MPDbException(CultureStrings.DBVersionAbsent);

			return new BaseVersion( (string)val);
		}

		/// <summary>
		/// Unlike GetBaseVersion, this never throws for missing data: no table, no row, DBNull or
		/// empty text all yield None.
		/// </summary>
		public static QuaneRen.MP2003.Globals.SystemType GetBaseSystemType(IMPDataBase dataBase)
		{
			DataTable dt = new DataTable();

			QuaneRen.MP2003.Globals.SystemType sType = 0;

			if(!dataBase.HasDir(Globals.SyncConst.MPDbInfo.TableName))
				return QuaneRen.MP2003.Globals.SystemType.None;

			dt = dataBase.GetDir(Globals.SyncConst.MPDbInfo.TableName);
			DataRow dr = dt.Rows.Find( Globals.SyncConst.MPDbInfo.Appl );
			if(dr == null)
				return QuaneRen.MP2003.Globals.SystemType.None;

			object val = dr[Globals.SyncConst.MPDbInfo.InfoVal];
			if(val is System.DBNull || ((string)val).Length==0)
				return QuaneRen.MP2003.Globals.SystemType.None;

			try
			{
				// Parsing ignores case. Unrecognised text is logged and the method returns sType
				// unchanged, the enum's zero value.
				sType = (QuaneRen.MP2003.Globals.SystemType)Enum.Parse( typeof(QuaneRen.MP2003.Globals.SystemType), (string)val, true);			
			}
			catch( Exception e)
			{
				QuaneRen.Globals.Log.Write( e );
			}
			return sType;
		}

		/// <summary>
		/// Runs an update implemented in code by UpdateService for the script's system and high/low
		/// version, then stamps that version. On any failure it calls EndTransaction(false) and
		/// rethrows.
		/// </summary>
		private static void ExecuteDLL(IMPDataBase dataBase, ScriptUpdateVal scriptVal)
		{
			try
			{
				if( scriptVal.scriptType != ScriptType.DLLScript )
					throw new ArgumentException("Script type is invalid: DLLScript-type expected");
				QuaneRen.MP2003.Update.UpdateService service = new QuaneRen.MP2003.Update.UpdateService();

				service.Run( dataBase, 
					scriptVal.systemType, 
					scriptVal.dbVersion.HiVer, 
					scriptVal.dbVersion.LowVer );

				SetBaseVersion(dataBase, scriptVal.dbVersion );
			}
			catch(Exception)
			{
				dataBase.EndTransaction(false);
				throw;
			}
		}

		/// <summary>
		/// The text is split on DBConst.QueryDelimiter and each piece runs as its own statement.
		/// One transaction also holds the version stamp, so the statements and the new version
		/// commit or roll back together.
		/// </summary>
		private static void ExecuteSQL(IMPDataBase dataBase, ScriptUpdateVal scriptVal)
		{
			try
			{
				if( scriptVal.scriptType != ScriptType.SQLScript )
					throw new ArgumentException("Script type is invalid: SQLScript-type expected");
				IMPDbCommandExecuter cmdExecuter = (IMPDbCommandExecuter)dataBase;

				String[] queryLines = scriptVal.script.Split(DBConst.QueryDelimiter);

				dataBase.BeginTransaction();

				foreach(string line in queryLines)
				{
					// Blank pieces, such as the one after a trailing delimiter, are skipped.
					if(line.Trim().Length!=0)
						cmdExecuter.ExecuteNonQuery(line);
				}

				SetBaseVersion(dataBase, scriptVal.dbVersion );
				dataBase.EndTransaction(true);
			}
			catch(Exception)
			{
				dataBase.EndTransaction(false);
				throw;
			}
		}

		/// <summary>
		/// Works like the update overload, but it has no script-type check and writes no version.
		/// </summary>
		private static void ExecuteSQL(IMPDataBase dataBase, ScriptSchemaVal scriptVal)
		{
			try
			{
				IMPDbCommandExecuter cmdExecuter = (IMPDbCommandExecuter)dataBase;

				String[] queryLines = scriptVal.script.Split(DBConst.QueryDelimiter);

				dataBase.BeginTransaction();

				foreach(string line in queryLines)
				{
					if(line.Trim().Length!=0)
						cmdExecuter.ExecuteNonQuery(line);
				}

				dataBase.EndTransaction(true);
			}
			catch(Exception)
			{
				dataBase.EndTransaction(false);
				throw;
			}
		}

		/// <summary>
		/// Sorts update scripts ascending by dbVersion using BaseVersion's comparison operators.
		/// Any argument that is not a ScriptUpdateVal throws.
		/// </summary>
		private class ScriptUpdateComparer : IComparer
		{
			#region Члены IComparer

			public int Compare(object x, object y)
			{
				if(!(x is ScriptUpdateVal) || !(y is ScriptUpdateVal) )
					throw new ArgumentException("object is not a ScriptUpdateKey");

				ScriptUpdateVal scX = (ScriptUpdateVal)x;
				ScriptUpdateVal scY = (ScriptUpdateVal)y;

				if( scX.dbVersion>scY.dbVersion)
					return 1;

				if( scX.dbVersion<scY.dbVersion)
					return -1;

				return 0;
			}
			#endregion
		}

		/// <summary>
		/// Sorts schema scripts ascending by scriptOrder. Equal orders compare as 0, and Array.Sort
		/// is not stable, so scripts sharing an order have no fixed relative order.
		/// </summary>
		private class ScriptSchemaComparer : IComparer
		{
			#region Члены IComparer

			public int Compare(object x, object y)
			{
				if(!(x is ScriptSchemaVal) || !(y is ScriptSchemaVal) )
					throw new ArgumentException("object is not a ScriptSchemaKey");

				ScriptSchemaVal scX = (ScriptSchemaVal)x;
				ScriptSchemaVal scY = (ScriptSchemaVal)y;

				if( scX.scriptOrder > scY.scriptOrder)
					return 1;

				if( scX.scriptOrder < scY.scriptOrder)
					return -1;

				return 0;
			}
			#endregion
		}

		/// <summary>
		/// Stores the version text in InfoVal of the info row whose InfoKey is Ver. The text comes
		/// from BaseVersion.ToString, which GetBaseVersion parses back. ExecuteSQL calls this
		/// inside its transaction.
		/// </summary>
		private static void SetBaseVersion(IMPDataBase dataBase, BaseVersion dbVersion )
		{
			IMPDbCommandExecuter cmdExecuter = (IMPDbCommandExecuter)dataBase;

			string query = string.Format( 
				"update {0} set {1}='{2}' where {3}='{4}'", 
				Globals.SyncConst.MPDbInfo.TableName,
				Globals.SyncConst.MPDbInfo.InfoVal,
				dbVersion.ToString(),
				Globals.SyncConst.MPDbInfo.InfoKey,
				Globals.SyncConst.MPDbInfo.Ver);

			cmdExecuter.ExecuteNonQuery(query);
		}	
	}
}
