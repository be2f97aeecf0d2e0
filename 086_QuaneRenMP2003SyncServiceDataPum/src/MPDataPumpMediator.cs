/*
 * Connects the data pump to the MP database and routes reads and writes through a MaskParser,
 * which reshapes tables according to a mask file. One MPBaseMediator instance serves as the
 * database, the command executer and the write stream, so Open must run before any read, write or
 * export call. Writing goes OpenWriteStream, WriteRecords, FinishWriting, and reading goes
 * OpenReadStream, ReadRecords, FinishReading; both keep the current table name in the shared
 * dirName field. A read request names a table: the DataPumpDirs name and tables with fixed mask
 * values are served from memory, and the rest by SQL built from the mask. GetExportCommand parses
 * the first row of the export command table, and ExportCommandCompleted empties that table.
 */
using System;
using System.Data;
using System.Collections;

using QuaneRen.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Mask;

namespace QuaneRen.MP2003.SyncService.DataPump
{
	/// <summary>
	/// Медиатор для взаимодействия механизма передачи данных с MP-базой.
	/// </summary>
	internal class MPDataPumpMediator : IMPDataBaseWriteStream, IMPDataBaseReadStream
	{
		#region fields

		private MaskParser maskParser;					// Механизм работы с маскированной базой
		private MPBaseMediator baseMediator = new MPBaseMediator();
		private IMPDataBaseWriteStream writeStream;
		private IMPDataBaseReadStream readStream;
		private IMPDataBase dataBase;
		private IMPDbCommandExecuter commandExecuter;
		/// <summary>
		/// Mask-filtered DataPumpDirs table. CreateDataPumpDirs rebuilds it on each request for
		/// that name, and ReadRecords returns it in one piece.
		/// </summary>
		private DataTable dataPumpDirs;
		/// <summary>
		/// Table name of the stream open for reading or writing. OpenReadStream and OpenWriteStream
		/// set it, and FinishReading and FinishWriting clear it to empty.
		/// </summary>
		private string dirName;
		private bool isReadOpen;
		/// <summary>
		/// UPDATE_NUM taken from the last read request for a table with fixed values. ReadRecords
		/// passes it to GetFixedValues.
		/// </summary>
		private int updateNum;
		/// <summary>
		/// Write table cached by OpenWriteStream and reused while consecutive opens name the same
		/// table. Open and Close reset it.
		/// </summary>
		private DataTable dirToWriteSchema;
		private RoleType roleType;
		/// <summary>
		/// True only when the connection's dbType is SQLSERVER. It is passed to GetSQLForRead when
		/// masked queries are built.
		/// </summary>
		private bool useQueryTypeCast;

		#endregion

		#region constructor

		public MPDataPumpMediator(RoleType roleType)
		{
			this.roleType = roleType;
			maskParser = new MaskParser(roleType);

			// One instance is used through three interfaces. readStream stays null until
			// OpenReadStream asks the command executer for one.
			dataBase = baseMediator;
			commandExecuter = baseMediator;
			writeStream = baseMediator;
		}

		#endregion

		#region public methods

		public void Open(Hashtable conParam, bool usePool)
		{
			// Drops a schema cached for an earlier connection, so the first OpenWriteStream
			// rebuilds it against the new mask.
			dirToWriteSchema = null;
			if (conParam == null)
				throw new PumpServiceException(CultureStrings.BackConnParamAbsent);
			if (!conParam.Contains(DBConst.MaskFileName))
				throw new PumpServiceException(CultureStrings.MaskPathParamAbsent);
			// The mask must be open before its code pages are read below.
			maskParser.Open((string)conParam[DBConst.MaskFileName]);

			// перекодировка parameter maskParser.GetCodePages в conParam
			Hashtable dirCodePages = maskParser.GetCodePages();
			// Adds one entry per mask dir to the caller's own conParam, keyed CodePagePrefix plus
			// the dir name, before the database opens with it.
			foreach(string dir in dirCodePages.Keys)
				conParam[DBConst.CodePagePrefix+dir] = dirCodePages[dir];

			// Parsing ignores case. A missing or unknown dbType makes Enum.Parse throw before the
			// database is opened.
			DBType dbType = (DBType)Enum.Parse(typeof(DBType), 
				(string)conParam[DBConst.dbType], true);
			useQueryTypeCast = dbType == DBType.SQLSERVER;

			dataBase.Open(conParam, usePool, false);
		}

		public void Close()
		{
			dirToWriteSchema = null;
			dataBase.Close();
		}

		public IMPDataBase NativeInterface
		{
			get 
			{
				return dataBase;
			}
		}

		public Hashtable GetDirsForWrite()
		{
			// получить конфигурацию по таблицам, для записи данных в соответствии с маской
			return maskParser.GetDirsForWrite();
		}

		public void UpdatePumpDirs(string dirName)
		{
			// An empty name from the mask means there is nothing to reset for this dir.
			string dpDir = maskParser.GetDirNameForDataPumpDirs(dirName);
			if (dpDir=="") return;

			Hashtable dirValues = new Hashtable();
			dirValues.Add(SyncConst.DataPump.RecordNum, "0");
			// Sets RecordNum to 0 under a condition on the dir name. Single quotes are doubled, so
			// a'b is written as 'a''b'.
			dataBase.ModifyDir(SyncConst.DataPump.TableName, dirValues, 
				String.Format("{0}='{1}'",SyncConst.DataPump.DirName, dpDir.Replace("'", "''")));
		}

		public void UpdatePumpDirs()
		{
			Hashtable dirValues = new Hashtable();
			dirValues.Add(SyncConst.DataPump.RecordNum, "0");
			// Unlike the overload, this passes an empty condition instead of a dir filter.
			dataBase.ModifyDir(SyncConst.DataPump.TableName, dirValues, "");
		}

		public string GetSQLForWrite(string dirName)
		{
			return maskParser.GetSQLForWrite(dirName);
		}

		public ExportCommand GetExportCommand()
		{
			// RunExport stays false unless the table exists, has a row, and its type and range
			// fields pass the checks below. Only the first row is read. Invalid data is logged as
			// information with the role's warning code and ends parsing early.
			string errDescr = CultureStrings.DirInvalidData + SyncConst.ExportCmd.TableName;
			ExportCommand exportCommand = new ExportCommand();
			exportCommand.RunExport = false;

			if (!dataBase.HasDir(SyncConst.ExportCmd.TableName))
				return exportCommand;

			DataTable dt = dataBase.GetDir(SyncConst.ExportCmd.TableName);
			if (dt.Rows.Count == 0)
				return exportCommand;

			if(dt.Rows[0][SyncConst.ExportCmd.ExportType] is DBNull)
			{
				Log.Write(errDescr, Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(WrnCommon));
				return exportCommand;
			}
			int exportType = Convert.ToInt32(dt.Rows[0][SyncConst.ExportCmd.ExportType]);
			if (!Enum.IsDefined(typeof(ExportCommand.ExportType), exportType))
			{
				Log.Write(errDescr, Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(WrnCommon));
				return exportCommand;
			}
			exportCommand.exportType = (ExportCommand.ExportType)exportType;

			// A null or 0 mask becomes Int32.MaxValue, which has every bit set, so flag tests such
			// as the Bonus check in SalesBonusQueryHelper pass.
			if (dt.Rows[0][SyncConst.ExportCmd.ExportMask] is DBNull || 
				Convert.ToInt32(dt.Rows[0][SyncConst.ExportCmd.ExportMask])==0)
				exportCommand.exportMask = (ExportCommand.ExportMask)Int32.MaxValue;
			else
				exportCommand.exportMask = (ExportCommand.ExportMask)Convert.ToInt32(dt.Rows[0][SyncConst.ExportCmd.ExportMask]);

			// проверяем исходные данные на валидность
			object WorkDayBegin = dt.Rows[0][SyncConst.ExportCmd.WorkDayBegin];
			object WorkDayEnd = dt.Rows[0][SyncConst.ExportCmd.WorkDayEnd];
			object DateBegin = dt.Rows[0][SyncConst.ExportCmd.DateBegin];
			object DateEnd = dt.Rows[0][SyncConst.ExportCmd.DateEnd];
			// workID needs both work day bounds and date needs both date bounds. Other types, such
			// as allNew, need neither.
			if (exportCommand.exportType == ExportCommand.ExportType.workID)
			{
				if (WorkDayBegin is DBNull || WorkDayEnd is DBNull)
				{
					Log.Write(errDescr, Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(WrnCommon));
					return exportCommand;
				}
			}
			if (exportCommand.exportType == ExportCommand.ExportType.date)
			{
				if (DateBegin is DBNull || DateEnd is DBNull)
				{
					Log.Write(errDescr, Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(WrnCommon));
					return exportCommand;
				}
			}
			exportCommand.RunExport = true;
			if (exportCommand.exportType == ExportCommand.ExportType.workID)
			{
				exportCommand.WorkDayBegin = Convert.ToInt32(WorkDayBegin);
				exportCommand.WorkDayEnd = Convert.ToInt32(WorkDayEnd);
			}
			else if (exportCommand.exportType == ExportCommand.ExportType.date)
			{
				// The stored day value gets 000000 for the start and 235959 for the end before
				// conversion, so the range covers both whole days.
				exportCommand.DateBegin = DateTimeHelper.LogToDate(Convert.ToString(DateBegin) + "000000");
				exportCommand.DateEnd = DateTimeHelper.LogToDate(Convert.ToString(DateEnd) + "235959");
			}

			// allNew ignores the stored flag, and a null flag also counts as not yet exported.
			if(exportCommand.exportType == ExportCommand.ExportType.allNew || 
				dt.Rows[0][SyncConst.ExportCmd.Exported] is DBNull)
				exportCommand.Exported = false;
			else
				exportCommand.Exported = Convert.ToBoolean(dt.Rows[0][SyncConst.ExportCmd.Exported]);

			// A null sales area becomes 0, which the query helpers read as no sales area filter.
			if(dt.Rows[0][SyncConst.ExportCmd.SAreaID] is DBNull)
				exportCommand.sareaID = 0;
			else
				exportCommand.sareaID = Convert.ToInt32(dt.Rows[0][SyncConst.ExportCmd.SAreaID]);

			if(dt.Rows[0][SyncConst.ExportCmd.FirmID] is DBNull)
				exportCommand.firmID = null;
			else
				exportCommand.firmID = Convert.ToInt32(dt.Rows[0][SyncConst.ExportCmd.FirmID]);

			return exportCommand;
		}

		public void ExportCommandCompleted()
		{
			// Once the table is empty, the next GetExportCommand finds no rows and returns
			// RunExport false.
			if (dataBase.HasDir(SyncConst.ExportCmd.TableName))
				dataBase.ClearDir(SyncConst.ExportCmd.TableName, true);
		}

		private void CreateDataPumpDirs()
		{
			// создать таблицу со всеми справоника, для которых установлена маска передачи
			// это нужно для того, чтобы через механизмы работы MPDbStreams отдать клиенту 
			// метаинформацию о справочниках и датах их обновления
			if (!dataBase.HasDir(SyncConst.DataPump.TableName))
				throw new PumpDirException(CultureStrings.DataPumpTableAbsent);

			// Reads the whole DataPump table and lets the mask parser keep only the dirs tied to
			// the mask.
			DataTable dtDataPump = dataBase.GetDir(SyncConst.DataPump.TableName);
			dataPumpDirs = maskParser.ParseDataPumpDirs(dtDataPump);
		}

		#endregion

		#region IMPDataBaseWriteStream Members

		public void BeginTransaction()
		{
			dataBase.BeginTransaction();
		}

		public void EndTransaction(bool commitTrans)
		{
			dataBase.EndTransaction(commitTrans);
		}

		public bool InTransaction()
		{
			return dataBase.InTransaction();
		}

		public void FinishWriting()
		{
			dirName = "";
			writeStream.FinishWriting();
		}

		public int WriteRecords(DataTable tableSource)
		{
			// Reshapes the source into the mask's write layout for the dir set by OpenWriteStream,
			// so OpenWriteStream must come first.
			DataTable tableForWrite = maskParser.ParseTableForWrite(tableSource, dirName);
			int recCount = writeStream.WriteRecords(tableForWrite);

			return recCount;
		}

		public int WriteRecords(DataTable tableSource, Hashtable fieldsToIgnore)
		{
			throw new NotImplementedException();
		}

		public int WriteRecords(DataTable tableSource, Hashtable fieldsToIgnore, bool proceedDelflag)
		{
			throw new NotImplementedException();
		}

		public void OpenWriteStream(DataTable tableSchema)
		{
			// Rebuilds the write table only when none is cached or the table name changes, so
			// repeated opens of one table reuse it.
			if (dirToWriteSchema == null || dirToWriteSchema.TableName != tableSchema.TableName)
				dirToWriteSchema = maskParser.CreateEmptyDirForWrite(tableSchema.TableName, tableSchema);

			writeStream.OpenWriteStream(dirToWriteSchema);
			dirName = tableSchema.TableName;
		}

		public bool IsWriteStreamOpened()
		{
			return writeStream.IsWriteStreamOpened();
		}

		#endregion

		#region IMPDataBaseReadStream Members

		public void FinishReading()
		{
			// Repeat calls do nothing. The inner stream is closed only if one exists, because the
			// in-memory cases open none.
			if (isReadOpen)
			{
				isReadOpen = false;
				dirName = "";

				if (readStream != null)
					readStream.FinishReading();
				readStream = null;
			}
		}

		public DataTable OpenReadStream(string dirName, string condWhere, string condOrder, string saleAreaID, bool markRecordsAsRead)
		{
			throw new NotImplementedException();
		}

		public DataTable OpenReadStream(PrepQuery prepQuery)
		{
			// QueryText carries a table name, not SQL. The SQL comes from the mask parser.
			string requestDirName = prepQuery.QueryText;
			DataTable dtRead = null;

			// осуществляется запрос необычной таблицы
			if (requestDirName == SyncConst.DataPumpDirs.TableName)
			{
				// запрос данных для создания таблицы DataPumpDirs
				CreateDataPumpDirs();
				dtRead = dataPumpDirs;
			}
			else
			{
				// маскированный запрос
				dtRead = maskParser.CreateEmptyDirForRead(requestDirName);
				if (!maskParser.IsContainFixedValues(requestDirName))
				{
					// The frontUpdateNumAsParameter setting defaults to 1, which means the update
					// number is passed as a query parameter.
					bool useUpdateNumParameter = FileSettings.GetInt(DBConst.frontUpdateNumAsParameter, 1) == 1;
					// The dir's code page is set before the read stream for its query is created.
					commandExecuter.SetQueryCodePage(maskParser.GetCodePage(requestDirName));
					readStream = commandExecuter.GetReadStream(maskParser.GetSQLForRead(prepQuery, useQueryTypeCast, useUpdateNumParameter));
				}
				else
				{
					// диалог с фронтом с параметром UPDATE_NUM
					updateNum = Convert.ToInt32(prepQuery.Parameters.GetValue(DBConst.UpdateNumKey));
				}
			}

			// The flag is set in all three cases. For that reason IsReadStreamOpened reports this
			// flag rather than the inner stream.
			isReadOpen = true;
			dirName = requestDirName;

			return dtRead;
		}

		public void OpenReadStream(PrepQuery prepQuery, DataTable schema)
		{
			throw new NotImplementedException();
		}

		public bool IsReadStreamOpened()
		{
			return isReadOpen;
		}

		public DataTable ReadRecords(int maxRecCount, out bool isEof)
		{
			if (!isReadOpen)
				throw new MPDbException(CultureStrings.ReadStreamNotOpen);

			DataTable dt;
			if (dirName==SyncConst.DataPumpDirs.TableName)
			{
				// In-memory results come back whole in one call with isEof true, whatever
				// maxRecCount is.
				isEof = true;
				dt = dataPumpDirs;
			}
			else if (maskParser.IsContainFixedValues(dirName))
			{
				isEof = true;
				dt = maskParser.GetFixedValues(dirName, updateNum);
			}
			else
				dt = maskParser.ParseTableForRead(readStream.ReadRecords(maxRecCount, out isEof), dirName);

			return dt;
		}

		#endregion

		private int ErrCommon { get {return LogEventCodes.ErrCommon(roleType);} }
		/// <summary>
		/// Role-specific event code that GetExportCommand uses when it logs invalid export data.
		/// </summary>
		private int WrnCommon { get {return LogEventCodes.WrnCommon(roleType);} }
		private int MsgCommon { get {return LogEventCodes.MsgCommon(roleType);} }
	}
}
