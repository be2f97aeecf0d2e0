/*
 * Mirrors changes from the SArea, PrcLevel and SDept tables into the scale-side ScaleSArea and
 * ScaleSDept tables. It flags affected rows for reload and takes scales offline when a discount
 * they depend on gets delete flag 1. Parse opens one connection and one transaction, runs the
 * SArea pass and then the SDept pass, and commits only if both finish; any exception rolls
 * everything back and makes Parse return false. Each pass reads the stored update number for its
 * directories from ScaleDirs and fetches source rows with a higher version_num. It compares each
 * row against a snapshot of the scale table, then writes updates or inserts and records the
 * directories through DirsParser. All SQL is built once in CreateQueries into PrepQuery fields
 * that are reused, with their parameter values overwritten before each execution.
 */
namespace QuaneRen.MP2003.SyncService.ScalesSyncManager.Parser
{
    using System;
    using System.Data;

    using QuaneRen.Globals;
    using QuaneRen.MP2003.DataProviders;
    using QuaneRen.MP2003.Globals;
    using QuaneRen.MP2003.ScaleManager.Domain;
    using QuaneRen.MP2003.ScaleManager.Globals;

    using SyncConst = QuaneRen.MP2003.Globals.SyncConst;

    /// <summary>
    /// This parser is for PSDataPump fetches only
    /// </summary>
    internal class PumpPostParser : RoleInfo
    {
        /// <summary>
        /// Column aliases in the output of sareaChangesQuery: SAREA_DF carries the SArea row's
        /// delete flag and LEVEL_DF the joined PrcLevel row's. Both source columns share the
        /// DelFlagField name, so the aliases let ProcessSArea read both flags from one row.
        /// </summary>
        private static readonly string PRM_SAREA_DF = "SAREA_DF";
        private static readonly string PRM_LEVEL_DF = "LEVEL_DF";
        /// <summary>
        /// Parameter names for the two stored update numbers in sareaChangesQuery; they differ so
        /// one query can compare the SArea and PrcLevel version_num columns against separate
        /// thresholds.
        /// </summary>
        private static readonly string PRM_SAREA_UN = "SAREA_UN";
        private static readonly string PRM_LEVEL_UN = "LEVEL_UN";

        /// <summary>
        /// возвращает текущий номер обновления справочника
        /// </summary>
        private PrepQuery scaleDirsNumQuery;

        /// <summary>
        /// возвращает список изменений SAreas и PrcLevels
        /// </summary>
        private PrepQuery sareaChangesQuery;

        /// <summary>
        /// обновление подразделения
        /// </summary>
        private PrepQuery sareaUpdateQuery;

        /// <summary>
        /// отключение весов, поддерживающих скидки на "отделы" (подразделения размораживаются)
        /// </summary>
        private PrepQuery unmapScaleBySAreaQuery;

        /// <summary>
        /// отключение весов, поддерживающих скидки на "разделы" (подразделения размораживаются)
        /// </summary>
        private PrepQuery unmapScaleBySDeptQuery;

        /// <summary>
        /// перегоняем подразделения, размороженные по скидкам на "отделы"
        /// </summary>
        private PrepQuery reloadBySAreaIDQuery;

        /// <summary>
        /// перегоняем подразделения, размороженные по скидкам на "разделы"
        /// </summary>
        private PrepQuery reloadBySDeptIDQuery;

        /// <summary>
        /// обновление данных в таблице SDepts
        /// </summary>
        private PrepQuery scaleSDeptSetReloadPriceQuery;

        /// <summary>
        /// пометка подразделения как удаленного
        /// </summary>
        private PrepQuery scaleSDeptMarkDelQuery;

        /// <summary>
        /// добавление подразделения в ScaleSArea
        /// </summary>
        private PrepQuery scaleSAreaInsQuery;

        /// <summary>
        /// добавление отдела в ScaleSDept
        /// </summary>
        private PrepQuery scaleSDeptInsQuery;

        /// <summary>
        /// возвращает список измененных отделов
        /// </summary>
        private PrepQuery sdeptChangesQuery;

        /// <summary>
        /// обновление отдела
        /// </summary>
        private PrepQuery sdeptUpdateQuery;

        #region Constructors

        /// <summary>
        /// Registers as the PSDataPump role and builds every PrepQuery once, so all later Parse
        /// calls reuse the same query objects and only rebind their parameter values.
        /// </summary>
        public PumpPostParser()
            : base(RoleType.PSDataPump)
        {
            this.CreateQueries();
        }

        #endregion

        /// <summary>
        /// основная функция обработки - проверяет наличие изменений в иерарохии отделов и категорий,
        /// которые могут повлиять на умные скидки; проверяет наличие новых подразделений в справочнике
        /// PrcLevels; если обнаружены изменения, тут же вносит их в ScaleS* таблицы
        /// </summary>
        /// <param name="hasChanges">показывает, были ли внесены изменения в ScaleDepts или ScaleSAreas</param>
        /// <returns>признак успешности порведения процедуры - true - процедура прошла без ошибок</returns>
        public bool Parse(out bool hasChanges)
        {
            // The out parameter is set up front and turns true only after a pass reports that it
            // wrote rows.
            hasChanges = false;
            IMPDataBase mpDatabase = null;
            try
            {
                // A fresh mediator is created for each call; it is closed in finally whether the
                // passes succeed or throw.
                mpDatabase = new MPBaseMediator();
                mpDatabase.Open(null, false, false);

                // Both passes and the directory number updates run inside this one transaction, so
                // the scale tables and ScaleDirs either change together or not at all.
                mpDatabase.BeginTransaction();

                // СНАЧАЛА нужно обрабатывать таблицу подразделений, 
                // т.к. иначе добавленные отделы не попадут в список к отключению,
                // если надо будет отключить добавленный "отдел" по скидке
                if (this.ProcessSArea(mpDatabase))
                {
                    hasChanges = true;
                }

                // Runs even when the SArea pass found nothing, since each pass checks its own
                // directory number independently.
                if (this.ProcessSDept(mpDatabase))
                {
                    hasChanges = true;
                }

                // The commit happens only after both passes return without throwing.
                mpDatabase.EndTransaction(true);
                return true;
            }
            catch (Exception e)
            {
                // Reset to false because the rollback below discards whatever the passes reported
                // writing.
                hasChanges = false;
                // Logs the exception and stores it on the role through SetError before rolling
                // back.
                Log.Write(e, this.LogInfoError);
                this.SetError(e);

                // mpDatabase is still null if constructing the mediator threw; otherwise the
                // transaction is ended with false to discard the passes' writes.
                if (mpDatabase != null)
                {
                    mpDatabase.EndTransaction(false);
                }

                return false;
            }
            finally
            {
                if (mpDatabase != null)
                {
                    // Runs on both the commit path and the rollback path, including when Open
                    // itself threw.
                    mpDatabase.Close();
                }
            }
        }
  
        /// <summary>
        /// обработка таблицы SArea == Отделов (подразделений) == скидки на "отдел" (подразделение)
        /// </summary>
        /// <param name="mpDatabase">база данных</param>
        /// <returns>были ли внесены изменения по этой таблице</returns>
        private bool ProcessSArea(IMPDataBase mpDatabase)
        {
            // получение версии справочника Отделов
            int sAreaUpdateNum = this.GetScaleDirUpdatenum(mpDatabase, SyncConst.SArea.TableName);
            // Both numbers are needed because a changed price level must re-sync every SArea that
            // points at it, not only changed SArea rows. GetScaleDirUpdatenum throws when either
            // directory has no ScaleDirs row, which aborts Parse.
            int prcLevelUpdateNum = this.GetScaleDirUpdatenum(mpDatabase, SyncConst.PrcLevel.TableName);

            // Example: stored numbers 10 for SArea and 7 for PrcLevel return SArea rows with
            // version_num above 10, plus every SArea joined to a PrcLevel with version_num above
            // 7.
            this.sareaChangesQuery.Parameters.SetValue(PRM_SAREA_UN, sAreaUpdateNum);
            this.sareaChangesQuery.Parameters.SetValue(PRM_LEVEL_UN, prcLevelUpdateNum);

            // The inner join keeps only SArea rows whose PrcLevelID matches a PrcLevel row, so an
            // SArea that points at a missing level is not returned.
            DataTable sareaChanges = mpDatabase.GetDir(this.sareaChangesQuery, false);
            if (sareaChanges.Rows.Count == 0)
            {
                // Returning here also skips UpdateScaleDirs, so the stored numbers are left
                // untouched when nothing changed.
                return false;
            }

            // Snapshot of the scale-side table, taken once before the loop. Rows.Find needs the
            // table's primary key to be set, and the loop's own inserts and updates do not appear
            // in this snapshot.
            DataTable scaleSAreas = mpDatabase.GetDir(SyncConst.ScaleSArea.TableName);
            // The cast requires the mediator to also implement IMPDbCommandExecuter; otherwise an
            // InvalidCastException aborts the parse.
            IMPDbCommandExecuter cmdExecuter = (IMPDbCommandExecuter)mpDatabase;
            foreach (DataRow row in sareaChanges.Rows)
            {
                // Holds the value written to DelFlagField: 0 by default and 1 only when a source
                // flag equals exactly 1. Example: SAREA_DF 0 with LEVEL_DF 1 gives 1, while flags
                // of 0 and 2 leave it at 0.
                int isActive = 0;

                int sareaID = Convert.ToInt32(row[SyncConst.SArea.SAreaID]);
                int prcLevelID = Convert.ToInt32(row[SyncConst.SArea.PrcLevelID]);

                // Convert.ToInt32 throws on DBNull, so a null delete flag in either table aborts
                // and rolls back the whole run.
                int sareaDelFlag = Convert.ToInt32(row[PRM_SAREA_DF]);
                int prcDelFlag = Convert.ToInt32(row[PRM_LEVEL_DF]);
                
                // if smart saleDay or price deleted - set delFlag to 1
                if (sareaDelFlag == 1 || prcDelFlag == 1)
                {
                    isActive = 1;
                }

                // такая скидка уже есть в весах - update
                DataRow scaleSAreaRow = scaleSAreas.Rows.Find(sareaID);
                // For an existing row, the new flag and price level are compared with the stored
                // ones to decide which extra writes are needed before the row itself is
                // overwritten.
                if (scaleSAreaRow != null)
                {
                    // Both values are read before sareaUpdateQuery runs, because that query
                    // overwrites them.
                    int curIsActive = Convert.ToInt32(scaleSAreaRow[SyncConst.DelFlagField]);
                    int curPrcLevelID = Convert.ToInt32(scaleSAreaRow[SyncConst.ScaleSArea.PrcLevelID]);

                    // если изменилась активность скидки - нужно отключить все весы, 
                    // которые были подключены к данной скидки
                    if (curIsActive != isActive)
                    {
                        // Only a change to 1 unmaps scales; a change back to 0 just marks the
                        // departments for reload. Example: stored 0 and new 1 runs both queries,
                        // while stored 1 and new 0 runs only the reload.
                        if (isActive == 1)
                        {
                            // выключаем весы, привязанные к отделам, 
                            // которые относятся к этому отделу по скидке
                            this.unmapScaleBySAreaQuery.Parameters.SetValue(SyncConst.SDept.SAreaID, sareaID);
                            // The unmap query clears IsActive and SDeptID, sets ScaleStatus to
                            // ScaleOffline and records this error number and text. It does this on
                            // every scale whose SDeptID belongs to an SDept of this SArea, and its
                            // subselect reads the source SDept table, not ScaleSDept.
                            this.unmapScaleBySAreaQuery.Parameters.SetValue(SyncConst.Scale.ErrorNum, Scale.DefaultScaleErrorID);
                            this.unmapScaleBySAreaQuery.Parameters.SetValue(
                                SyncConst.Scale.ScaleError, CultureStrings.PostParserScaleError);
                            cmdExecuter.ExecuteNonQuery(this.unmapScaleBySAreaQuery);
                        }

                        // независимо от того, отключаем весы или нет, нужно перевести отделы в статус "перезагружать"
                        this.reloadBySAreaIDQuery.Parameters.SetValue(SyncConst.ScaleSDept.ReloadData, 2);
                        // Sets ReloadData to 2 on every ScaleSDept row with this SAreaID; rows
                        // inserted later by ProcessSDept in the same run are not affected.
                        this.reloadBySAreaIDQuery.Parameters.SetValue(SyncConst.ScaleSDept.SAreaID, sareaID);
                        cmdExecuter.ExecuteNonQuery(this.reloadBySAreaIDQuery);
                    }

                    // если изменился уровень цен, нельзя удаляться - нужно перегнать цены
                    if (curPrcLevelID != prcLevelID)
                    {
                        // Marks this SArea's ScaleSDept rows with the Common reload flag. The
                        // query only touches rows whose ReloadData is still OK, so a row already
                        // flagged with another value keeps it.
                        this.scaleSDeptSetReloadPriceQuery.Parameters.SetValue(SyncConst.ScaleSDept.SAreaID, sareaID);
                        cmdExecuter.ExecuteNonQuery(this.scaleSDeptSetReloadPriceQuery);
                    }

                    // всегда обновляем существующую строчку в таблице ScaleSArea
                    this.sareaUpdateQuery.Parameters.SetValue(SyncConst.DelFlagField, isActive);
                    this.sareaUpdateQuery.Parameters.SetValue(SyncConst.ScaleSArea.PrcLevelID, prcLevelID);
                    this.sareaUpdateQuery.Parameters.SetValue(SyncConst.ScaleSArea.SAreaID, sareaID);
                    // The name is read from the changes row by the ScaleSArea column name, so that
                    // name must match the SArea column the changes query selects.
                    this.sareaUpdateQuery.Parameters.SetValue(SyncConst.ScaleSArea.SAreaName, row[SyncConst.ScaleSArea.SAreaName]);
                    cmdExecuter.ExecuteNonQuery(this.sareaUpdateQuery);
                }
                else  // новая скидка - добавляем в таблицу ScaleSAreas
                {
                    // добавление отдела в таблицу весов (для оповещения весов об изменениях)
                    this.scaleSAreaInsQuery.Parameters.SetValue(SyncConst.ScaleSArea.SAreaID, sareaID);
                    this.scaleSAreaInsQuery.Parameters.SetValue(SyncConst.ScaleSArea.PrcLevelID, prcLevelID);
                    this.scaleSAreaInsQuery.Parameters.SetValue(SyncConst.DelFlagField, isActive);
                    this.scaleSAreaInsQuery.Parameters.SetValue(SyncConst.ScaleSArea.SAreaName, row[SyncConst.ScaleSArea.SAreaName]);
                    cmdExecuter.ExecuteNonQuery(this.scaleSAreaInsQuery);
                }
            }

            // обновляем версии справочников SArea и PrcLevels
            this.UpdateScaleDirs(mpDatabase, SyncConst.SArea.TableName);
            // Both directories are recorded even if only one of them changed, since the changes
            // query checked both numbers together.
            this.UpdateScaleDirs(mpDatabase, SyncConst.PrcLevel.TableName);

            // true means at least one row was inserted or updated in ScaleSArea.
            return true;
        }

        /// <summary>
        /// обработка таблицы SDept == Отделов == скидки на "раздел"
        /// </summary>
        /// <param name="mpDatabase">база данных</param>
        /// <returns>были ли внесены изменения по этой таблице</returns>
        private bool ProcessSDept(IMPDataBase mpDatabase)
        {
            // getting the version_num for reference SDepts
            int updateNum = this.GetScaleDirUpdatenum(mpDatabase, SyncConst.SDept.TableName);

            // Unlike the SArea pass, only SDept's own version_num is checked; the query returns
            // every column of each SDept row above the stored number.
            this.sdeptChangesQuery.Parameters.SetValue(SyncConst.UpdateNumField, updateNum);
            DataTable sdeptChanges = mpDatabase.GetDir(this.sdeptChangesQuery, false);
            if (sdeptChanges.Rows.Count == 0)
            {
                // An empty result also skips UpdateScaleDirs, leaving the SDept number unchanged.
                return false;
            }

            // Snapshot searched by SDeptID through Rows.Find, which needs the table's primary key;
            // the loop's own writes are not reflected in it.
            DataTable scaleSDepts = mpDatabase.GetDir(SyncConst.ScaleSDept.TableName);
            IMPDbCommandExecuter cmdExecuter = (IMPDbCommandExecuter)mpDatabase;
            foreach (DataRow row in sdeptChanges.Rows)
            {
                int sdeptID = Convert.ToInt32(row[SyncConst.SDept.SDeptID]);
                int sareaID = Convert.ToInt32(row[SyncConst.SDept.SAreaID]);
                // Taken straight from the source DelFlagField; unlike the SArea pass, no
                // price-level flag is folded in.
                int isActive = Convert.ToInt32(row[SyncConst.DelFlagField]);

                // такая скидка уже есть в весах - update
                DataRow scaleSDeptRow = scaleSDepts.Rows.Find(sdeptID);
                if (scaleSDeptRow != null)
                {
                    // Both values are read before sdeptUpdateQuery overwrites them.
                    int curIsActive = Convert.ToInt32(scaleSDeptRow[SyncConst.DelFlagField]);
                    int curSAreaID = Convert.ToInt32(scaleSDeptRow[SyncConst.ScaleSDept.SAreaID]);

                    // если изменился SAreaID (отдел) или статус активности - нужно перегнать
                    if (curSAreaID != sareaID || curIsActive != isActive)
                    {
                        // A move to another SArea, or a flag change in either direction, sets
                        // ReloadData to 2 for this SDept. Example: stored SAreaID 3, new SAreaID 5
                        // and equal flags still triggers the reload.
                        this.reloadBySDeptIDQuery.Parameters.SetValue(SyncConst.ScaleSDept.ReloadData, 2);
                        this.reloadBySDeptIDQuery.Parameters.SetValue(SyncConst.ScaleSDept.SDeptID, sdeptID);
                        cmdExecuter.ExecuteNonQuery(this.reloadBySDeptIDQuery);
                    }

                    // если скидка по отделу стала неактивной - нужно отключить некорректно 
                    // подключенные весы (у которых есть скидка на раздел, а они не должны были)
                    if (curIsActive != isActive && isActive == 1)
                    {
                        // Unmaps by SDeptID directly: every scale tied to this SDept gets IsActive
                        // 0, SDeptID NULL, the ScaleOffline status and the error fields. This
                        // writes the Scale table while the reload above writes ScaleSDept, so
                        // their order does not change the result.
                        this.unmapScaleBySDeptQuery.Parameters.SetValue(SyncConst.Scale.SDeptID, sdeptID);
                        this.unmapScaleBySDeptQuery.Parameters.SetValue(SyncConst.Scale.ErrorNum, Scale.DefaultScaleErrorID);
                        this.unmapScaleBySDeptQuery.Parameters.SetValue(
                            SyncConst.Scale.ScaleError, CultureStrings.PostParserScaleError);
                        cmdExecuter.ExecuteNonQuery(this.unmapScaleBySDeptQuery);
                    }

                    // всегда обновляем информацию в таблице ScaleSDepts
                    this.sdeptUpdateQuery.Parameters.SetValue(SyncConst.ScaleSDept.SDeptName, row[SyncConst.SDept.SDeptName]);
                    // The name comes from the source SDept column and is written to the ScaleSDept
                    // name column.
                    this.sdeptUpdateQuery.Parameters.SetValue(SyncConst.ScaleSDept.SAreaID, sareaID);
                    this.sdeptUpdateQuery.Parameters.SetValue(SyncConst.ScaleSDept.SDeptID, sdeptID);
                    this.sdeptUpdateQuery.Parameters.SetValue(SyncConst.DelFlagField, isActive);
                    cmdExecuter.ExecuteNonQuery(this.sdeptUpdateQuery);
                }
                else
                {
                    // добавление отдела в таблицу весов (для оповещения весов об изменениях)
                    this.scaleSDeptInsQuery.Parameters.SetValue(SyncConst.ScaleSDept.SDeptID, sdeptID);
                    this.scaleSDeptInsQuery.Parameters.SetValue(SyncConst.ScaleSDept.SAreaID, sareaID);
                    this.scaleSDeptInsQuery.Parameters.SetValue(SyncConst.ScaleSDept.SDeptName, row[SyncConst.SDept.SDeptName]);
                    this.scaleSDeptInsQuery.Parameters.SetValue(SyncConst.DelFlagField, isActive);
                    cmdExecuter.ExecuteNonQuery(this.scaleSDeptInsQuery);
                }
            }

            // обновляем версию справочника ScaleSDepts
            this.UpdateScaleDirs(mpDatabase, SyncConst.SDept.TableName);

            // true means ScaleSDept received at least one insert or update.
            return true;
        }

        /// <summary>
        /// Reads DirUpdateNum from ScaleDirs for the given directory through the shared
        /// scaleDirsNumQuery, whose DirName parameter is overwritten on each call. A missing row or
        /// NULL value throws MPDbException naming the directory, which Parse catches and turns into
        /// a rollback and a false result.
        /// </summary>
        private int GetScaleDirUpdatenum(IMPDataBase mpDatabase, string dirName)
        {
            this.scaleDirsNumQuery.Parameters.SetValue(SyncConst.ScaleDirs.DirName, dirName);
            IMPDbCommandExecuter cmdExecuter = (IMPDbCommandExecuter)mpDatabase;
            object updateNum = cmdExecuter.GetScalar(this.scaleDirsNumQuery);
            if (updateNum is DBNull || updateNum == null)
            {
                throw new MPDbException(string.Format(CultureStrings.DirVersionNotFound, dirName));
            }

            // Convert.ToInt32 accepts whichever numeric type the provider returns for the scalar.
            return Convert.ToInt32(updateNum);
        }

        /// <summary>
        /// Fetches a fresh query from DirsParser on each call instead of keeping one in a field. It
        /// binds the directory name and executes through the same mediator that holds Parse's open
        /// transaction.
        /// </summary>
        private void UpdateScaleDirs(IMPDataBase mpDatabase, string dirName)
        {
            PrepQuery updateDirsQuery = DirsParser.GetScaleDirsUpateQuery();
            updateDirsQuery.Parameters.SetValue(SyncConst.DataSyncDirs.DirName, dirName);
            IMPDbCommandExecuter cmdExecuter = (IMPDbCommandExecuter)mpDatabase;
            cmdExecuter.ExecuteNonQuery(updateDirsQuery);
        }

        /// <summary>
        /// Builds every PrepQuery by formatting SyncConst table and column names into the SQL text.
        /// Values reach the database only through parameters written as ParamsPref plus a name,
        /// while enum values are formatted in as integer literals. The third QueryParam argument is
        /// the same name that follows ParamsPref in the SQL and that the callers pass to SetValue.
        /// </summary>
        private void CreateQueries()
        {
            QueryParamCollection qParams = new QueryParamCollection();
            // The text takes the form select DirUpdateNum from ScaleDirs where DirName equals the
            // prefixed DirName parameter; reusing {2} makes the column and the parameter share one
            // name.
            string sql = string.Format(
                "select {0} from {1} where {2}={3}{2}",
                SyncConst.ScaleDirs.DirUpdateNum,
                SyncConst.ScaleDirs.TableName,
                SyncConst.ScaleDirs.DirName,
                QueryParam.ParamsPref);

            qParams.Add(
                new QueryParam(
                    SyncConst.ScaleDirs.TableName,
                    SyncConst.ScaleDirs.DirName,
                    SyncConst.ScaleDirs.DirName));

            this.scaleDirsNumQuery = new PrepQuery(sql, qParams);

            qParams = new QueryParamCollection();
            // Selects SAreaID, SAreaName and PrcLevelID plus both tables' delete flags under the
            // SAREA_DF and LEVEL_DF aliases, joining SArea to PrcLevel on PrcLevelID. The or means
            // a change in either table is enough to return the row.
            sql = string.Format(
                "select {1}.{3},{1}.{4},{1}.{5},{1}.{6} as {7}, {2}.{6} as {8} from {1},{2} " +
                "where {1}.{5}={2}.{9} and ({1}.{10}>{0}{11} or {2}.{10}>{0}{12})",
                QueryParam.ParamsPref, // 0
                SyncConst.SArea.TableName,
                SyncConst.PrcLevel.TableName,
                SyncConst.SArea.SAreaID,
                SyncConst.SArea.SAreaName,
                SyncConst.SArea.PrcLevelID,
                SyncConst.DelFlagField,
                PRM_SAREA_DF,
                PRM_LEVEL_DF, // 8
                SyncConst.PrcLevel.PrcLevelID,
                SyncConst.UpdateNumField, // "version_num"
                PRM_SAREA_UN,
                PRM_LEVEL_UN); // 12

            qParams.Add(
                new QueryParam(
                    SyncConst.SArea.TableName,
                    SyncConst.UpdateNumField,
                    PRM_SAREA_UN));

            qParams.Add(
                new QueryParam(
                    SyncConst.PrcLevel.TableName,
                    SyncConst.UpdateNumField,
                    PRM_LEVEL_UN));

            this.sareaChangesQuery = new PrepQuery(sql, qParams);

            qParams = new QueryParamCollection();
            // Takes scales offline in bulk: the subselect finds all SDept IDs for the given
            // SAreaID. Every Scale row pointing at one of them gets IsActive 0, the error number
            // and text, SDeptID NULL and the ScaleOffline status.
            sql = string.Format(
                "update {1} set {2}=0,{3}={0}{3},{4}={0}{4},{5}=NULL,{6}={7} where {5} in " +
                "(select {8} from {9} where {10}={0}{10})",
                QueryParam.ParamsPref, // 0
                SyncConst.Scale.TableName,  // 1
                SyncConst.Scale.IsActive,  // 2
                SyncConst.Scale.ErrorNum,
                SyncConst.Scale.ScaleError,
                SyncConst.Scale.SDeptID,
                SyncConst.Scale.ScaleStatus, // 6
                (int)ScaleState.ScaleOffline, // 7
                SyncConst.SDept.SDeptID, // 8
                SyncConst.SDept.TableName, // 9
                SyncConst.SDept.SAreaID); // 10

            qParams.Add(
                new QueryParam(
                    SyncConst.Scale.TableName,
                    SyncConst.Scale.ErrorNum,
                    SyncConst.Scale.ErrorNum));

            qParams.Add(
                new QueryParam(
                    SyncConst.Scale.TableName,
                    SyncConst.Scale.ScaleError,
                    SyncConst.Scale.ScaleError));

            // This SAreaID parameter belongs to the subselect on SDept, which is why this entry
            // names the SDept table.
            qParams.Add(
                new QueryParam(
                    SyncConst.SDept.TableName,
                    SyncConst.SDept.SAreaID,
                    SyncConst.SDept.SAreaID));

            this.unmapScaleBySAreaQuery = new PrepQuery(sql, qParams);

            qParams = new QueryParamCollection();
            // The same update as the SArea version, but filtered directly by Scale.SDeptID, so it
            // needs no subselect.
            sql = string.Format(
                "update {1} set {2}=0,{3}={0}{3},{4}={0}{4},{5}=NULL,{6}={7} where {5}={0}{5}",
                QueryParam.ParamsPref, // 0
                SyncConst.Scale.TableName,  // 1
                SyncConst.Scale.IsActive,  // 2
                SyncConst.Scale.ErrorNum,
                SyncConst.Scale.ScaleError,
                SyncConst.Scale.SDeptID,
                SyncConst.Scale.ScaleStatus,
                (int)ScaleState.ScaleOffline); // 7

            qParams.Add(
                new QueryParam(
                    SyncConst.Scale.TableName,
                    SyncConst.Scale.ErrorNum,
                    SyncConst.Scale.ErrorNum));

            qParams.Add(
                new QueryParam(
                    SyncConst.Scale.TableName,
                    SyncConst.Scale.ScaleError,
                    SyncConst.Scale.ScaleError));

            qParams.Add(
                new QueryParam(
                    SyncConst.Scale.TableName,
                    SyncConst.Scale.SDeptID,
                    SyncConst.Scale.SDeptID));

            this.unmapScaleBySDeptQuery = new PrepQuery(sql, qParams);

            qParams = new QueryParamCollection();
            // ReloadData is a parameter rather than a literal, so the caller chooses the value;
            // both callers pass 2.
            sql = string.Format(
                "update {1} set {2}={0}{2} where {3}={0}{3}",
                QueryParam.ParamsPref,
                SyncConst.ScaleSDept.TableName,
                SyncConst.ScaleSDept.ReloadData,
                SyncConst.ScaleSDept.SAreaID);

            qParams.Add(
                new QueryParam(
                    SyncConst.ScaleSDept.TableName,
                    SyncConst.ScaleSDept.ReloadData,
                    SyncConst.ScaleSDept.ReloadData));

            qParams.Add(
                new QueryParam(
                    SyncConst.ScaleSDept.TableName,
                    SyncConst.ScaleSDept.SAreaID,
                    SyncConst.ScaleSDept.SAreaID));

            this.reloadBySAreaIDQuery = new PrepQuery(sql, qParams);

            qParams = new QueryParamCollection();
            // The same statement as reloadBySAreaIDQuery, but keyed by SDeptID, so it touches a
            // single ScaleSDept row.
            sql = string.Format(
                "update {1} set {2}={0}{2} where {3}={0}{3}",
                QueryParam.ParamsPref,
                SyncConst.ScaleSDept.TableName,
                SyncConst.ScaleSDept.ReloadData,
                SyncConst.ScaleSDept.SDeptID);

            qParams.Add(
                new QueryParam(
                    SyncConst.ScaleSDept.TableName,
                    SyncConst.ScaleSDept.ReloadData,
                    SyncConst.ScaleSDept.ReloadData));

            qParams.Add(
                new QueryParam(
                    SyncConst.ScaleSDept.TableName,
                    SyncConst.ScaleSDept.SDeptID,
                    SyncConst.ScaleSDept.SDeptID));

            this.reloadBySDeptIDQuery = new PrepQuery(sql, qParams);

            qParams = new QueryParamCollection();
            // The extra ReloadData=OK condition limits the update to rows that are not already
            // flagged, so Common never replaces another pending flag.
            sql = string.Format(
                "update {1} set {2}={3} where {4}={0}{4} and {2}={5}",
                QueryParam.ParamsPref,
                SyncConst.ScaleSDept.TableName,
                SyncConst.ScaleSDept.ReloadData,
                (int)IsNeedToReloadFlags.Common,
                SyncConst.ScaleSDept.SAreaID,
                (int)IsNeedToReloadFlags.OK);

            qParams.Add(
                new QueryParam(
                    SyncConst.ScaleSDept.TableName,
                    SyncConst.ScaleSDept.SAreaID,
                    SyncConst.ScaleSDept.SAreaID));

            this.scaleSDeptSetReloadPriceQuery = new PrepQuery(sql, qParams);

            qParams = new QueryParamCollection();
            sql = string.Format(
                "update {1} set {2}={3},{4}=0,{5}={0}{5} where {6}={0}{6}",
                QueryParam.ParamsPref,
                SyncConst.ScaleSDept.TableName,
                SyncConst.ScaleSDept.ReloadData,
                (int)IsNeedToReloadFlags.DelFlagModified,
                SyncConst.ScaleSDept.UpdateSNum,
                SyncConst.DelFlagField,
                SyncConst.ScaleSDept.SDeptID);

            qParams.Add(
                new QueryParam(
                    SyncConst.ScaleSDept.TableName,
                    SyncConst.DelFlagField,
                    SyncConst.DelFlagField));

            qParams.Add(
                new QueryParam(
                    SyncConst.ScaleSDept.TableName,
                    SyncConst.ScaleSDept.SAreaID,
                    SyncConst.ScaleSDept.SAreaID));

            this.scaleSDeptMarkDelQuery = new PrepQuery(sql, qParams);

            qParams = new QueryParamCollection();
            // Inserts the four values ProcessSArea binds: SAreaID, PrcLevelID, SAreaName and the
            // delete flag.
            sql = string.Format(
                "insert into {1}({2},{3},{4},{5}) values({0}{2},{0}{3},{0}{4},{0}{5})",
                QueryParam.ParamsPref,
                SyncConst.ScaleSArea.TableName,
                SyncConst.ScaleSArea.SAreaID,
                SyncConst.ScaleSArea.PrcLevelID,
                SyncConst.ScaleSArea.SAreaName,
                SyncConst.DelFlagField);

            qParams.Add(
                new QueryParam(
                    SyncConst.ScaleSArea.TableName,
                    SyncConst.ScaleSArea.SAreaID,
                    SyncConst.ScaleSArea.SAreaID));

            qParams.Add(
                new QueryParam(
                    SyncConst.ScaleSArea.TableName,
                    SyncConst.ScaleSArea.PrcLevelID,
                    SyncConst.ScaleSArea.PrcLevelID));

            qParams.Add(
                new QueryParam(
                    SyncConst.ScaleSArea.TableName,
                    SyncConst.ScaleSArea.SAreaName,
                    SyncConst.ScaleSArea.SAreaName));

            qParams.Add(
                new QueryParam(
                    SyncConst.ScaleSArea.TableName,
                    SyncConst.DelFlagField,
                    SyncConst.DelFlagField));

            this.scaleSAreaInsQuery = new PrepQuery(sql, qParams);

            qParams = new QueryParamCollection();
            // select * returns every SDept column, but ProcessSDept reads only SDeptID, SAreaID,
            // the delete flag and SDeptName.
            sql = string.Format(
                "select * from {1} where {2}>{0}{2}",
                QueryParam.ParamsPref,
                SyncConst.SDept.TableName,
                SyncConst.UpdateNumField);

            qParams.Add(
                new QueryParam(
                    SyncConst.SDept.TableName,
                    SyncConst.UpdateNumField,
                    SyncConst.UpdateNumField));

            this.sdeptChangesQuery = new PrepQuery(sql, qParams);

            qParams = new QueryParamCollection();
            // The placeholders are out of numeric order. The columns SDeptID, SAreaID, SDeptName,
            // ArtForceNum, ReloadData, UpdateSNum, KeysSetType, UpdateKeys and DelFlag line up
            // with the values param, param, param, AfterLoadKeys, DelFlagModified, 0, OK, 0 and
            // param.
            sql = string.Format(
                "insert into {1}({2},{3},{4},{5},{6},{7},{11},{13},{8}) values({0}{2},{0}{3},{0}{4},{9},{10},0,{12},0,{0}{8})",
                QueryParam.ParamsPref,
                SyncConst.ScaleSDept.TableName,
                SyncConst.ScaleSDept.SDeptID,
                SyncConst.ScaleSDept.SAreaID,
                SyncConst.ScaleSDept.SDeptName,
                SyncConst.ScaleSDept.ArtForceNum,
                SyncConst.ScaleSDept.ReloadData,
                SyncConst.ScaleSDept.UpdateSNum,
                SyncConst.DelFlagField,
                (int)KeysLoadSource.AfterLoadKeys,
                (int)IsNeedToReloadFlags.DelFlagModified,
                SyncConst.ScaleSDept.KeysSetType,
                (int)IsNeedToReloadFlags.OK,
                SyncConst.ScaleSDept.UpdateKeys);

            qParams.Add(
                new QueryParam(
                    SyncConst.ScaleSDept.TableName,
                    SyncConst.ScaleSDept.SDeptID,
                    SyncConst.ScaleSDept.SDeptID));

            qParams.Add(
                new QueryParam(
                    SyncConst.ScaleSDept.TableName,
                    SyncConst.ScaleSDept.SAreaID,
                    SyncConst.ScaleSDept.SAreaID));

            qParams.Add(
                new QueryParam(
                    SyncConst.ScaleSDept.TableName,
                    SyncConst.ScaleSDept.SDeptName,
                    SyncConst.ScaleSDept.SDeptName));

            qParams.Add(
                new QueryParam(
                    SyncConst.ScaleSDept.TableName,
                    SyncConst.DelFlagField,
                    SyncConst.DelFlagField));

            this.scaleSDeptInsQuery = new PrepQuery(sql, qParams);
                            
            qParams = new QueryParamCollection();
            // Rewrites PrcLevelID, the delete flag and the name of the one ScaleSArea row matched
            // by SAreaID.
            sql = string.Format(
                "update {1} set {2}={0}{2},{3}={0}{3},{4}={0}{4} where {5}={0}{5}",
                QueryParam.ParamsPref,
                SyncConst.ScaleSArea.TableName,
                SyncConst.ScaleSArea.PrcLevelID,
                SyncConst.DelFlagField,
                SyncConst.ScaleSArea.SAreaName,
                SyncConst.ScaleSArea.SAreaID);

            qParams.Add(
                new QueryParam(
                    SyncConst.ScaleSArea.TableName,
                    SyncConst.ScaleSArea.SAreaID,
                    SyncConst.ScaleSArea.SAreaID));

            qParams.Add(
                new QueryParam(
                    SyncConst.ScaleSArea.TableName,
                    SyncConst.ScaleSArea.PrcLevelID,
                    SyncConst.ScaleSArea.PrcLevelID));

            qParams.Add(
                new QueryParam(
                    SyncConst.ScaleSArea.TableName,
                    SyncConst.ScaleSArea.SAreaName,
                    SyncConst.ScaleSArea.SAreaName));

            qParams.Add(
                new QueryParam(
                    SyncConst.ScaleSArea.TableName,
                    SyncConst.DelFlagField,
                    SyncConst.DelFlagField));

            this.sareaUpdateQuery = new PrepQuery(sql, qParams);
                            
            qParams = new QueryParamCollection();
            // Rewrites SAreaID, the name and the delete flag of the one ScaleSDept row matched by
            // SDeptID; ReloadData is left to the separate reload queries.
            sql = string.Format(
                "update {1} set {2}={0}{2},{3}={0}{3},{4}={0}{4} where {5}={0}{5}",
                QueryParam.ParamsPref,
                SyncConst.ScaleSDept.TableName,
                SyncConst.ScaleSDept.SAreaID,
                SyncConst.ScaleSDept.SDeptName,
                SyncConst.DelFlagField,
                SyncConst.ScaleSDept.SDeptID);

            qParams.Add(
                new QueryParam(
                    SyncConst.ScaleSDept.TableName,
                    SyncConst.ScaleSDept.SAreaID,
                    SyncConst.ScaleSDept.SAreaID));

            qParams.Add(
                new QueryParam(
                    SyncConst.ScaleSDept.TableName,
                    SyncConst.ScaleSDept.SDeptID,
                    SyncConst.ScaleSDept.SDeptID));

            qParams.Add(
                new QueryParam(
                    SyncConst.ScaleSDept.TableName,
                    SyncConst.ScaleSDept.SDeptName,
                    SyncConst.ScaleSDept.SDeptName));

            qParams.Add(
                new QueryParam(
                    SyncConst.ScaleSDept.TableName,
                    SyncConst.DelFlagField,
                    SyncConst.DelFlagField));

            this.sdeptUpdateQuery = new PrepQuery(sql, qParams);
        }
    }
}
