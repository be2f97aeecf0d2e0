/*
 * Copies goods from the source database into the target's scale tables in three steps:
 * PrepareScaleArt writes one SCALEART row per goods code, PrepareScaleArtEx(true) marks department
 * rows of removed goods and of deleted departments as deleted, and PrepareScaleArtEx(false)
 * numbers and prices each department's goods into SCALEARTEX. Every change to a department row
 * either marks the matching SCALEARTMAP rows dirty or inserts them for each scale of the
 * department. The constructor builds the prepared queries once, and every method shares them,
 * setting their parameters before each run. If the target already has a transaction open, the work
 * joins it; otherwise each method opens its own, commits it, and on any error rolls it back and
 * rethrows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.ScaleManager.Globals;

namespace QuaneRen.MP2003.SyncService.ScalesSyncManager.Parser
{
    /// <summary>
    /// Goods of the supported departments into the scale tables: ART with its default pack into
    /// SCALEART, ARTSDEPT with the pack's price for the department's price level into SCALEARTEX
    /// (one number per department), and a SCALEARTMAP row per scale of the department, dirty while
    /// the scale has not taken it. Same steps as TareParser.
    /// </summary>
    internal class ArtParser : DirsParser
    {
        /// <summary>
        /// Built once by CreateQueries and reused by every call. Parameter values stay set between
        /// runs, so each caller sets all the parameters a query needs right before executing it.
        /// </summary>
        private PrepQuery artFindNewQuery;
        private PrepQuery scaleArtFindByCodeQuery;
        private PrepQuery scaleArtInsQuery;
        private PrepQuery scaleArtUpdateQuery;
        private PrepQuery scaleArtExMarkDelByCodeQuery;
        private PrepQuery scaleArtMapMarkDirtyQuery;
        private PrepQuery artSDeptFindDeletedQuery;
        private PrepQuery scaleArtExMarkDelQuery;
        private PrepQuery scaleArtExMarkDelBySDeptQuery;
        private PrepQuery scaleArtMapMarkDepDirtyQuery;
        private PrepQuery scaleArtMapMarkSDeptDirtyQuery;
        private PrepQuery scaleArtExFindQuery;
        private PrepQuery scaleArtExInsQuery;
        private PrepQuery scaleArtExUpdateQuery;
        private PrepQuery scaleArtMapInsQuery;

        /// <summary>
        /// CreateQueries runs here, so every prepared query exists before any Prepare or Map method
        /// can use it.
        /// </summary>
        public ArtParser(string suppSArea)
            : base(suppSArea)
        {
            CreateQueries();
        }

        public override bool HasNewData()
        {
            // The same four source tables that UpdateScaleDirs records: goods, goods-to-department
            // links, packs and pack prices.
            return HasNewData(SyncConst.ART.TableName) || HasNewData(SyncConst.ArtSDept.TableName)
                || HasNewData(SyncConst.Pack.TableName) || HasNewData(SyncConst.PackPrc.TableName);
        }

        public override void ClearSDeptForReload()
        {
            ClearSDeptForReload(SyncConst.ScaleArtEx.TableName, SyncConst.ScaleArtMap.TableName);
        }

        public override void UnMapScales()
        {
            UnMapScales(SyncConst.ScaleArtMap.TableName);
        }

        /// <summary>
        /// A dirty mapping for each goods row of the department on each new scale (status 3) of it.
        /// </summary>
        public override void MapNewScales()
        {
            // Placeholders 0–10 fill in table and column names, plus the integer value of
            // ScaleStatus.NewScale. The query has no parameters, so an empty QueryParamCollection
            // is passed. Example: a new scale of department 5, while SCALEARTEX holds codes 100
            // and 200 for department 5, gains the rows (100, scale, 1) and (200, scale, 1). Scales
            // without a department are excluded by the not-null test.
            string SQL = String.Format("insert into {0}({3},{4},{5}) select {2}.{6},{1}.{4},1 as {5} from {1},{2} " +
                "where {1}.{7}={2}.{8} and {1}.{9}={10} and {1}.{7} is not null",
                SyncConst.ScaleArtMap.TableName, SyncConst.Scale.TableName, SyncConst.ScaleArtEx.TableName,
                SyncConst.ScaleArtMap.ArtCode, SyncConst.ScaleArtMap.ScaleID, SyncConst.ScaleArtMap.Dirty,
                SyncConst.ScaleArtEx.ArtCode, SyncConst.Scale.SDeptID, SyncConst.ScaleArtEx.SDeptID,
                SyncConst.Scale.ScaleStatus, (int)ScaleStatus.NewScale);
            IMPDbCommandExecuter command = mpDatabaseTo;
            command.ExecuteNonQuery(new PrepQuery(SQL, new QueryParamCollection()));
        }

        public override void UpdateScaleDirs()
        {
            // Covers the same four tables that HasNewData checks.
            UpdateScaleDirs(SyncConst.ART.TableName);
            UpdateScaleDirs(SyncConst.ArtSDept.TableName);
            UpdateScaleDirs(SyncConst.Pack.TableName);
            UpdateScaleDirs(SyncConst.PackPrc.TableName);
        }

        /// <summary>
        /// Goods changed since the last pass (the goods row or its default pack) into SCALEART.
        /// </summary>
        public void PrepareScaleArt()
        {
            // Runs only if the goods or pack tables changed. Link and price changes are handled by
            // PrepareScaleArtEx.
            if (!HasNewData(SyncConst.ART.TableName) && !HasNewData(SyncConst.Pack.TableName))
                return;

            SendInfoChanged(CultureStrings.ArtParseStarted);

            // The update numbers come from the base class. Only rows whose own number is greater
            // are read, and a goods row also qualifies when only its default pack changed.
            artFindNewQuery.Parameters.SetValue(SyncConst.UpdateNumField, GetDirUpdatenum(SyncConst.ART.TableName));
            artFindNewQuery.Parameters.SetValue("PACKUPDATENUM", GetDirUpdatenum(SyncConst.Pack.TableName));

            IMPDataBaseReadStream fromDBStream = mpDatabaseFrom;
            IMPDbCommandExecuter toDBCommand = mpDatabaseTo;
            // True only while this method owns a transaction it opened. A transaction opened by
            // the caller is never committed or rolled back here.
            bool inTransaction = false;
            try
            {
                int totalRecordCount = 0;
                bool finished = false;

                // Rows are read in packets of packetSize until the stream reports it is finished.
                // Each packet gets its own transaction, so rows already committed stay written if
                // a later packet fails.
                fromDBStream.OpenReadStream(artFindNewQuery);
                while (!finished)
                {
                    DataTable records = fromDBStream.ReadRecords(packetSize, out finished);
                    if (!mpDatabaseTo.InTransaction())
                    {
                        mpDatabaseTo.BeginTransaction();
                        inTransaction = true;
                    }

                    foreach (DataRow row in records.Rows)
                    {
                        CheckAborted();
                        CheckBreaked();

                        // The goods columns come from ART, while the pack columns may be DBNull
                        // when the goods has no default pack, because the pack is joined with a
                        // left join.
                        object artCode = row[SyncConst.ART.ArtCode];
                        // goods without a code can't go to a scale
                        if (artCode is DBNull)
                            continue;

                        scaleArtFindByCodeQuery.Parameters.SetValue(SyncConst.ScaleArt.ArtCode, artCode);
                        // The existing row is read before the write, so recs still holds the old
                        // delete flag that the checks below compare against.
                        DataTable recs = mpDatabaseTo.GetDir(scaleArtFindByCodeQuery, false);
                        // Found by code: a code not yet in SCALEART is inserted, otherwise every
                        // other column, including the delete flag, is overwritten.
                        PrepQuery query = recs.Rows.Count == 0 ? scaleArtInsQuery : scaleArtUpdateQuery;
                        query.Parameters.SetValue(SyncConst.ScaleArt.ArtCode, artCode);
                        query.Parameters.SetValue(SyncConst.ScaleArt.ArtID, row[SyncConst.ART.ArtID]);
                        query.Parameters.SetValue(SyncConst.ScaleArt.ArtName, row[SyncConst.ART.ArtName]);
                        query.Parameters.SetValue(SyncConst.ScaleArt.ArtSName, row[SyncConst.ART.ArtSName]);
                        query.Parameters.SetValue(SyncConst.ScaleArt.PackDType, row[SyncConst.Pack.PackDType]);
                        query.Parameters.SetValue(SyncConst.ScaleArt.PackShelfLife, row[SyncConst.Pack.PackShelfLife]);
                        query.Parameters.SetValue(SyncConst.ScaleArt.PropertyGrpID, row[SyncConst.Pack.PropertyGrpID]);
                        query.Parameters.SetValue(SyncConst.ScaleArt.TareID, row[SyncConst.Pack.TareID]);
                        query.Parameters.SetValue(SyncConst.DelFlagField, row[SyncConst.DelFlagField]);
                        toDBCommand.ExecuteNonQuery(query);

                        if (recs.Rows.Count == 0)
                            continue;

                        // The flag read here is ART's own delete flag, selected by
                        // artFindNewQuery.
                        int currentDelFlag = Convert.ToInt32(row[SyncConst.DelFlagField]);
                        int prevDelFlag = Convert.ToInt32(recs.Rows[0][SyncConst.DelFlagField]);
                        // Goods newly deleted leave every department; the scales drop them.
                        if ((currentDelFlag == 1) && (prevDelFlag == 0))
                        {
                            scaleArtExMarkDelByCodeQuery.Parameters.SetValue(SyncConst.ScaleArtEx.ArtCode, artCode);
                            toDBCommand.ExecuteNonQuery(scaleArtExMarkDelByCodeQuery);
                        }
                        // Goods still live (name, pack changed) or newly deleted: every scale takes them again.
                        // Goods coming back are numbered again by the department pass.
                        if (prevDelFlag == 0)
                        {
                            scaleArtMapMarkDirtyQuery.Parameters.SetValue(SyncConst.ScaleArtMap.ArtCode, artCode);
                            toDBCommand.ExecuteNonQuery(scaleArtMapMarkDirtyQuery);
                        }
                    }
                    // Commits only a transaction this method opened, then clears the flag so the
                    // next packet starts its own.
                    if (inTransaction)
                        mpDatabaseTo.EndTransaction(true);
                    inTransaction = false;
                    // Counts every row read, including those skipped for a missing code, so a
                    // packet holding only code-less rows still sets the has-data status.
                    totalRecordCount += records.Rows.Count;
                    SendInfoChanged(CultureStrings.ArtParseProgress);
                }
                fromDBStream.FinishReading();
                if (totalRecordCount > 0)
                    SetHasDataStatus();
            }
            catch (Exception)
            {
                // Closes the read stream before the rollback, so an error leaves neither the
                // stream nor this method's transaction open.
                fromDBStream.FinishReading();
                if (inTransaction)
                    mpDatabaseTo.EndTransaction(false);
                throw;
            }
            finally
            {
                // Runs on success and on failure, clearing the progress text.
                SendInfoChanged("");
            }
        }

        /// <summary>
        /// deleteOnly: goods taken out of departments and departments whose delete flag changed
        /// lose their numbers (before the generators are read again); otherwise the goods of the
        /// departments are numbered and priced: whole departments for a reload or a price change,
        /// the changed rows for the others.
        /// </summary>
        public void PrepareScaleArtEx(bool deleteOnly)
        {
            if (deleteOnly)
            {
                // The deletions run as their own call, apart from the numbering below.
                PrepareScaleArtExDeleted();
                return;
            }
            // Runs in this order: reload and price departments are read in full, while nulling and
            // unchanged departments read only rows changed since the last pass.
            PrepareScaleArtEx(GetModifyDeps(ReloadType.Reload), true);
            PrepareScaleArtEx(GetModifyDeps(ReloadType.Price), true);
            PrepareScaleArtEx(GetModifyDeps(ReloadType.Nulling), false);
            PrepareScaleArtEx(GetModifyDeps(ReloadType.None), false);
        }

        private void PrepareScaleArtExDeleted()
        {
            IMPDbCommandExecuter toDBCommand = mpDatabaseTo;
            bool inTransaction = false;
            try
            {
                SendInfoChanged(CultureStrings.ArtExDelParseProgress);
                // Both steps below share one transaction, so deleted departments and removed goods
                // are committed or rolled back together.
                if (!mpDatabaseTo.InTransaction())
                {
                    mpDatabaseTo.BeginTransaction();
                    inTransaction = true;
                }

                // departments deleted (their delete flag changed): all their goods go
                foreach (ScaleSDept sdept in GetModifyDeps(ReloadType.Nulling).Values)
                {
                    // Nulling departments whose delete flag is not set are left to the numbering
                    // pass.
                    if (!sdept.delflag)
                        continue;
                    // Every goods row of the department is marked deleted, and every mapping on
                    // the department's scales turns dirty, whatever its goods code.
                    scaleArtExMarkDelBySDeptQuery.Parameters.SetValue(SyncConst.ScaleArtEx.SDeptID, sdept.sdeptID);
                    toDBCommand.ExecuteNonQuery(scaleArtExMarkDelBySDeptQuery);
                    scaleArtMapMarkSDeptDirtyQuery.Parameters.SetValue(SyncConst.Scale.SDeptID, sdept.sdeptID);
                    toDBCommand.ExecuteNonQuery(scaleArtMapMarkSDeptDirtyQuery);
                }

                // Skipped when no goods-to-department links changed. Links are the only source the
                // second step reads.
                if (HasNewData(SyncConst.ArtSDept.TableName))
                {
                    artSDeptFindDeletedQuery.Parameters.SetValue(SyncConst.UpdateNumField, GetDirUpdatenum(SyncConst.ArtSDept.TableName));
                    // The whole result is loaded at once, not streamed in packets, which differs
                    // from PrepareScaleArt.
                    DataTable records = mpDatabaseFrom.GetDir(artSDeptFindDeletedQuery, false);
                    foreach (DataRow row in records.Rows)
                    {
                        CheckAborted();
                        CheckBreaked();
                        // Each result row pairs a goods code with one department. Only that
                        // department's SCALEARTEX row is marked deleted, and only mappings on that
                        // department's scales turn dirty.
                        scaleArtExMarkDelQuery.Parameters.SetValue(SyncConst.ScaleArtEx.ArtCode, row[SyncConst.ART.ArtCode]);
                        scaleArtExMarkDelQuery.Parameters.SetValue(SyncConst.ScaleArtEx.SDeptID, row[SyncConst.ArtSDept.SDeptID]);
                        toDBCommand.ExecuteNonQuery(scaleArtExMarkDelQuery);
                        scaleArtMapMarkDepDirtyQuery.Parameters.SetValue(SyncConst.ScaleArtMap.ArtCode, row[SyncConst.ART.ArtCode]);
                        scaleArtMapMarkDepDirtyQuery.Parameters.SetValue(SyncConst.Scale.SDeptID, row[SyncConst.ArtSDept.SDeptID]);
                        toDBCommand.ExecuteNonQuery(scaleArtMapMarkDepDirtyQuery);
                    }
                }
                // Commits only when this method opened the transaction. The finally block then
                // clears the progress text.
                if (inTransaction)
                    mpDatabaseTo.EndTransaction(true);
            }
            catch (Exception)
            {
                if (inTransaction)
                    mpDatabaseTo.EndTransaction(false);
                throw;
            }
            finally
            {
                SendInfoChanged("");
            }
        }

        private void PrepareScaleArtEx(SortedDictionary<int, ScaleSDept> sdeptList, bool wholeSDept)
        {
            // An empty department list does nothing and leaves the has-data status untouched.
            if (sdeptList.Count == 0)
                return;
            // Changed-row passes also stop early when none of the four source tables has new data,
            // whereas whole-department passes always run.
            if (!wholeSDept && !HasNewData())
                return;

            IMPDbCommandExecuter toDBCommand = mpDatabaseTo;
            foreach (ScaleSDept sdept in sdeptList.Values)
            {
                // Departments flagged deleted were already emptied by PrepareScaleArtExDeleted and
                // are not numbered again.
                if (sdept.delflag)
                    continue;
                SendInfoChanged(String.Format(CultureStrings.ArtExParseProgress, sdept.sdeptName));

                // Update number 0 takes every live row of the department.
                PrepQuery query = GetArtSDeptQuery(sdept.sdeptID, GetPrcLevelID(sdept.sAreaID));
                // With wholeSDept false, a row qualifies when any one of the link, goods, pack or
                // price rows passed its table's last update number.
                query.Parameters.SetValue(SyncConst.UpdateNumField, wholeSDept ? 0 : GetDirUpdatenum(SyncConst.ArtSDept.TableName));
                query.Parameters.SetValue("ARTUPDATENUM", wholeSDept ? 0 : GetDirUpdatenum(SyncConst.ART.TableName));
                query.Parameters.SetValue("PACKUPDATENUM", wholeSDept ? 0 : GetDirUpdatenum(SyncConst.Pack.TableName));
                query.Parameters.SetValue("PRCUPDATENUM", wholeSDept ? 0 : GetDirUpdatenum(SyncConst.PackPrc.TableName));
                // The source rows are read before any transaction is opened on the target.
                DataTable records = mpDatabaseFrom.GetDir(query, false);
                // A department with nothing to write opens no transaction.
                if (records.Rows.Count == 0)
                    continue;

                bool inTransaction = false;
                try
                {
                    // Each department gets its own transaction, so departments finished before a
                    // failure stay committed.
                    if (!mpDatabaseTo.InTransaction())
                    {
                        mpDatabaseTo.BeginTransaction();
                        inTransaction = true;
                    }
                    SendInfoChanged(String.Format(CultureStrings.ArtNumParseProgress, sdept.sdeptName));
                    foreach (DataRow row in records.Rows)
                    {
                        CheckAborted();
                        CheckBreaked();
                        // Each row is looked up and written on its own. A failure partway rolls
                        // back the whole department only when this method opened the transaction.
                        SetArtEx(sdept, row, toDBCommand);
                    }
                    if (inTransaction)
                        mpDatabaseTo.EndTransaction(true);
                }
                catch (Exception)
                {
                    if (inTransaction)
                        mpDatabaseTo.EndTransaction(false);
                    throw;
                }
            }
            // Reached whenever the list held a department, even if every department was deleted or
            // returned no rows.
            SetHasDataStatus();
            SendInfoChanged("");
        }

        /// <summary>
        /// One goods row of a department: a new one is numbered and mapped to the department's
        /// scales, a deleted one comes back with its old number, a live one whose price or shelf
        /// life changed is sent again.
        /// </summary>
        private void SetArtEx(ScaleSDept sdept, DataRow row, IMPDbCommandExecuter toDBCommand)
        {
            // The price is DBNull when the department's area has no price level or the default
            // pack has no price for it, because of the left joins in GetArtSDeptQuery.
            object artCode = row[SyncConst.ART.ArtCode];
            object price = row[SyncConst.PackPrc.PackPrice];
            object shelfLife = row[SyncConst.Pack.PackShelfLife];

            scaleArtExFindQuery.Parameters.SetValue(SyncConst.ScaleArtEx.ArtCode, artCode);
            scaleArtExFindQuery.Parameters.SetValue(SyncConst.ScaleArtEx.SDeptID, sdept.sdeptID);
            DataTable recs = mpDatabaseTo.GetDir(scaleArtExFindQuery, false);
            // A first appearance of the code in this department gets a fresh number and one dirty
            // mapping per scale of the department. A department with no scales gets none.
            if (recs.Rows.Count == 0)
            {
                scaleArtExInsQuery.Parameters.SetValue(SyncConst.ScaleArtEx.ArtCode, artCode);
                scaleArtExInsQuery.Parameters.SetValue(SyncConst.ScaleArtEx.SDeptID, sdept.sdeptID);
                // Passing -1 asks GetArtNum for a new number instead of keeping an old one.
                scaleArtExInsQuery.Parameters.SetValue(SyncConst.ScaleArtEx.ArtNum, GetArtNum(sdept, artCode, -1));
                scaleArtExInsQuery.Parameters.SetValue(SyncConst.ScaleArtEx.PackPrice, price);
                scaleArtExInsQuery.Parameters.SetValue(SyncConst.ScaleArtEx.PackShelfLife, shelfLife);
                toDBCommand.ExecuteNonQuery(scaleArtExInsQuery);

                scaleArtMapInsQuery.Parameters.SetValue(SyncConst.ScaleArtMap.ArtCode, artCode);
                scaleArtMapInsQuery.Parameters.SetValue(SyncConst.Scale.SDeptID, sdept.sdeptID);
                toDBCommand.ExecuteNonQuery(scaleArtMapInsQuery);
                return;
            }

            DataRow rec = recs.Rows[0];
            // Any non-zero delete flag counts as deleted.
            bool deleted = Convert.ToInt32(rec[SyncConst.DelFlagField]) != 0;
            // Equals compares the boxed values, so two DBNull values count as equal, while a
            // stored and a read value of different numeric types count as changed. Example: a live
            // row with price 10 that is read again at 10 with unchanged shelf life is skipped,
            // while a price of 12 falls through.
            if (!deleted && Equals(rec[SyncConst.ScaleArtEx.PackPrice], price)
                && Equals(rec[SyncConst.ScaleArtEx.PackShelfLife], shelfLife))
                return;

            // A live row keeps its number as it is, while a deleted row's number goes through
            // GetArtNum with the old value.
            int artNum = Convert.ToInt32(rec[SyncConst.ScaleArtEx.ArtNum]);
            if (deleted)
                artNum = GetArtNum(sdept, artCode, artNum);
            scaleArtExUpdateQuery.Parameters.SetValue(SyncConst.ScaleArtEx.ArtCode, artCode);
            scaleArtExUpdateQuery.Parameters.SetValue(SyncConst.ScaleArtEx.SDeptID, sdept.sdeptID);
            scaleArtExUpdateQuery.Parameters.SetValue(SyncConst.ScaleArtEx.ArtNum, artNum);
            scaleArtExUpdateQuery.Parameters.SetValue(SyncConst.ScaleArtEx.PackPrice, price);
            scaleArtExUpdateQuery.Parameters.SetValue(SyncConst.ScaleArtEx.PackShelfLife, shelfLife);
            // Besides the number, price and shelf life, the update sets the delete flag to 0, so a
            // deleted row comes back here.
            toDBCommand.ExecuteNonQuery(scaleArtExUpdateQuery);

            // the scales of the department that have the row take it again, the others get it
            scaleArtMapMarkDepDirtyQuery.Parameters.SetValue(SyncConst.ScaleArtMap.ArtCode, artCode);
            scaleArtMapMarkDepDirtyQuery.Parameters.SetValue(SyncConst.Scale.SDeptID, sdept.sdeptID);
            // The return value of ExecuteNonQuery is taken as the number of rows changed. When the
            // code has no mappings on the department's scales, for example after they were
            // removed, one dirty row per scale is inserted instead.
            if (toDBCommand.ExecuteNonQuery(scaleArtMapMarkDepDirtyQuery) == 0)
            {
                scaleArtMapInsQuery.Parameters.SetValue(SyncConst.ScaleArtMap.ArtCode, artCode);
                scaleArtMapInsQuery.Parameters.SetValue(SyncConst.Scale.SDeptID, sdept.sdeptID);
                toDBCommand.ExecuteNonQuery(scaleArtMapInsQuery);
            }
        }

        /// <summary>
        /// The goods number on the scale: the goods code, or for departments numbered by the scale
        /// manager the next number of the department's generator (a deleted row keeps its own).
        /// </summary>
        private int GetArtNum(ScaleSDept sdept, object artCode, int oldNum)
        {
            // In every numbering mode except ArtAndETxt, the goods code itself is the number, so
            // the code must convert to an int.
            if (sdept.artForceNum != ForceNum.ArtAndETxt)
                return Convert.ToInt32(artCode);
            // Each department has its own generator, so two departments can hand out the same
            // number for different goods.
            Generator artGenerator = GenCollection.Get(Generator.DirType.dirArt, sdept.sdeptID);
            if (oldNum < 0)
                return artGenerator.GetNextNum(mpDatabaseTo);
            // The old number is passed to DeleteNumFromList before it is returned, so a revived
            // row keeps the number it had.
            artGenerator.DeleteNumFromList(oldNum);
            return oldNum;
        }

        private object GetPrcLevelID(int sareaID)
        {
            // The area id is formatted straight into the SQL text as a number, not passed as a
            // parameter.
            string SQL = String.Format("select {0} from {1} where {2}={3}", SyncConst.SArea.PrcLevelID,
                SyncConst.SArea.TableName, SyncConst.SArea.SAreaID, sareaID);
            object prcLevelID = ((IMPDbCommandExecuter)mpDatabaseFrom).GetScalar(SQL);
            // With no price level found, DBNull is bound. An equality test against null never
            // matches in SQL, so the price columns come back null.
            return prcLevelID == null ? DBNull.Value : prcLevelID;
        }

        /// <summary>
        /// Live goods of one department with their default pack and its price for the price level,
        /// changed since the given update numbers.
        /// </summary>
        private static PrepQuery GetArtSDeptQuery(int sdeptID, object prcLevelID)
        {
            QueryParamCollection queryParams = new QueryParamCollection();
            // ART and ArtSDept must both be live with a non-null code. The pack join takes only
            // the default pack, and the price join takes only that pack's price for the given
            // level. Because the update-number tests are joined by or, a null pack or price column
            // does not exclude a row whose link or goods changed.
            string SQL = String.Format(
                "select {1}.{3}, {1}.{4}, {2}.{5}, {6}.{7} from {8} " +
                "inner join {1} on {1}.{9}={8}.{10} " +
                "left join {2} on {2}.{11}={1}.{9} and {2}.{12}=1 " +
                "left join {6} on {6}.{13}={2}.{14} and {6}.{15}={0}{15} " +
                "where {8}.{16}={17} and {8}.{18}=0 and {1}.{18}=0 and {1}.{3} is not null and " +
                "({8}.{19}>{0}{19} or {1}.{19}>{0}ARTUPDATENUM or {2}.{19}>{0}PACKUPDATENUM or {6}.{19}>{0}PRCUPDATENUM)",
                QueryParam.ParamsPref, SyncConst.ART.TableName, SyncConst.Pack.TableName,
                SyncConst.ART.ArtCode, SyncConst.ART.ArtID, SyncConst.Pack.PackShelfLife,
                SyncConst.PackPrc.TableName, SyncConst.PackPrc.PackPrice, SyncConst.ArtSDept.TableName,
                SyncConst.ART.ArtID, SyncConst.ArtSDept.ArtID, SyncConst.Pack.ArtID, SyncConst.Pack.IsDefault,
                SyncConst.PackPrc.PackID, SyncConst.Pack.PackID, SyncConst.PackPrc.PrcLevelID,
                SyncConst.ArtSDept.SDeptID, sdeptID, SyncConst.DelFlagField, SyncConst.UpdateNumField);
            // The price level is fixed when the query is built, and the query is rebuilt for every
            // department in each pass.
            queryParams.Add(new QueryParam(SyncConst.PackPrc.TableName, SyncConst.PackPrc.PrcLevelID, SyncConst.PackPrc.PrcLevelID, prcLevelID));
            // The link table's update number uses the plain UpdateNumField name, while the other
            // three get their own parameter names because all four columns share that name.
            queryParams.Add(new QueryParam(SyncConst.ArtSDept.TableName, SyncConst.UpdateNumField, SyncConst.UpdateNumField));
            queryParams.Add(new QueryParam(SyncConst.ART.TableName, SyncConst.UpdateNumField, "ARTUPDATENUM"));
            queryParams.Add(new QueryParam(SyncConst.Pack.TableName, SyncConst.UpdateNumField, "PACKUPDATENUM"));
            queryParams.Add(new QueryParam(SyncConst.PackPrc.TableName, SyncConst.UpdateNumField, "PRCUPDATENUM"));
            return new PrepQuery(SQL, queryParams);
        }

        private void CreateQueries()
        {
            QueryParamCollection queryParams;
            string SQL;

            queryParams = new QueryParamCollection();
            // ART is left-joined to its default pack only, so each goods row appears at most once
            // when there is at most one default pack, and still appears with null pack columns
            // when it has none.
            SQL = String.Format(
                "select {1}.{3}, {1}.{4}, {1}.{5}, {1}.{6}, {1}.{7}, {2}.{8}, {2}.{9}, {2}.{10}, {2}.{11} " +
                "from {1} left join {2} on {2}.{12}={1}.{4} and {2}.{13}=1 " +
                "where {1}.{14}>{0}{14} or {2}.{14}>{0}PACKUPDATENUM",
                QueryParam.ParamsPref, SyncConst.ART.TableName, SyncConst.Pack.TableName,
                SyncConst.ART.ArtCode, SyncConst.ART.ArtID, SyncConst.ART.ArtName, SyncConst.ART.ArtSName,
                SyncConst.DelFlagField, SyncConst.Pack.PackDType, SyncConst.Pack.PackShelfLife,
                SyncConst.Pack.PropertyGrpID, SyncConst.Pack.TareID, SyncConst.Pack.ArtID, SyncConst.Pack.IsDefault,
                SyncConst.UpdateNumField);
            // The ART update number is bound under UpdateNumField and the pack one under
            // PACKUPDATENUM, matching the names PrepareScaleArt sets.
            queryParams.Add(new QueryParam(SyncConst.ART.TableName, SyncConst.UpdateNumField, SyncConst.UpdateNumField));
            queryParams.Add(new QueryParam(SyncConst.Pack.TableName, SyncConst.UpdateNumField, "PACKUPDATENUM"));
            artFindNewQuery = new PrepQuery(SQL, queryParams);

            queryParams = new QueryParamCollection();
            SQL = String.Format("select * from {0} where {1}={2}{1}", SyncConst.ScaleArt.TableName,
                SyncConst.ScaleArt.ArtCode, QueryParam.ParamsPref);
            queryParams.Add(new QueryParam(SyncConst.ScaleArt.TableName, SyncConst.ScaleArt.ArtCode, SyncConst.ScaleArt.ArtCode));
            scaleArtFindByCodeQuery = new PrepQuery(SQL, queryParams);

            // The goods code comes first, so GetUpdateQuery with keyCount 1 uses it as the key,
            // and the other eight fields, including the delete flag, are overwritten.
            string[] artFields = new string[] { SyncConst.ScaleArt.ArtCode, SyncConst.ScaleArt.ArtID, SyncConst.ScaleArt.ArtName,
                SyncConst.ScaleArt.ArtSName, SyncConst.ScaleArt.PackDType, SyncConst.ScaleArt.PackShelfLife,
                SyncConst.ScaleArt.PropertyGrpID, SyncConst.ScaleArt.TareID, SyncConst.DelFlagField };
            scaleArtInsQuery = GetInsertQuery(SyncConst.ScaleArt.TableName, artFields);
            scaleArtUpdateQuery = GetUpdateQuery(SyncConst.ScaleArt.TableName, artFields, 1);

            queryParams = new QueryParamCollection();
            // Marks the code's rows deleted in every department at once. It is used when goods
            // become deleted in ART.
            SQL = String.Format("update {0} set {1}=1 where {2}={3}{2}", SyncConst.ScaleArtEx.TableName,
                SyncConst.DelFlagField, SyncConst.ScaleArtEx.ArtCode, QueryParam.ParamsPref);
            queryParams.Add(new QueryParam(SyncConst.ScaleArtEx.TableName, SyncConst.ScaleArtEx.ArtCode, SyncConst.ScaleArtEx.ArtCode));
            scaleArtExMarkDelByCodeQuery = new PrepQuery(SQL, queryParams);

            queryParams = new QueryParamCollection();
            // Marks the code dirty on every scale that has it, across all departments.
            SQL = String.Format("update {0} set {1}=1 where {2}={3}{2}", SyncConst.ScaleArtMap.TableName,
                SyncConst.ScaleArtMap.Dirty, SyncConst.ScaleArtMap.ArtCode, QueryParam.ParamsPref);
            queryParams.Add(new QueryParam(SyncConst.ScaleArtMap.TableName, SyncConst.ScaleArtMap.ArtCode, SyncConst.ScaleArtMap.ArtCode));
            scaleArtMapMarkDirtyQuery = new PrepQuery(SQL, queryParams);

            queryParams = new QueryParamCollection();
            // goods taken out of a department, or deleted, since the last pass
            SQL = String.Format("select {1}.{3}, {2}.{4} from {2} inner join {1} on {1}.{5}={2}.{6} " +
                "where {2}.{7}>{0}{7} and ({2}.{8}=1 or {1}.{8}=1)",
                QueryParam.ParamsPref, SyncConst.ART.TableName, SyncConst.ArtSDept.TableName,
                SyncConst.ART.ArtCode, SyncConst.ArtSDept.SDeptID, SyncConst.ART.ArtID, SyncConst.ArtSDept.ArtID,
                SyncConst.UpdateNumField, SyncConst.DelFlagField);
            queryParams.Add(new QueryParam(SyncConst.ArtSDept.TableName, SyncConst.UpdateNumField, SyncConst.UpdateNumField));
            artSDeptFindDeletedQuery = new PrepQuery(SQL, queryParams);

            queryParams = new QueryParamCollection();
            // Marks deleted only the row of one code in one department.
            SQL = String.Format("update {0} set {1}=1 where {2}={3}{2} and {4}={3}{4}", SyncConst.ScaleArtEx.TableName,
                SyncConst.DelFlagField, SyncConst.ScaleArtEx.ArtCode, QueryParam.ParamsPref, SyncConst.ScaleArtEx.SDeptID);
            queryParams.Add(new QueryParam(SyncConst.ScaleArtEx.TableName, SyncConst.ScaleArtEx.ArtCode, SyncConst.ScaleArtEx.ArtCode));
            queryParams.Add(new QueryParam(SyncConst.ScaleArtEx.TableName, SyncConst.ScaleArtEx.SDeptID, SyncConst.ScaleArtEx.SDeptID));
            scaleArtExMarkDelQuery = new PrepQuery(SQL, queryParams);

            queryParams = new QueryParamCollection();
            // Marks deleted every goods row of one department. It is used for deleted departments.
            SQL = String.Format("update {0} set {1}=1 where {2}={3}{2}", SyncConst.ScaleArtEx.TableName,
                SyncConst.DelFlagField, SyncConst.ScaleArtEx.SDeptID, QueryParam.ParamsPref);
            queryParams.Add(new QueryParam(SyncConst.ScaleArtEx.TableName, SyncConst.ScaleArtEx.SDeptID, SyncConst.ScaleArtEx.SDeptID));
            scaleArtExMarkDelBySDeptQuery = new PrepQuery(SQL, queryParams);

            queryParams = new QueryParamCollection();
            // Limits the dirty marking to the code's mappings on scales of one department.
            // SetArtEx reads its row count to decide whether to insert mappings.
            SQL = String.Format("update {0} set {1}=1 where {2}={3}{2} and {4} in (select {5} from {6} where {7}={3}{7})",
                SyncConst.ScaleArtMap.TableName, SyncConst.ScaleArtMap.Dirty, SyncConst.ScaleArtMap.ArtCode, QueryParam.ParamsPref,
                SyncConst.ScaleArtMap.ScaleID, SyncConst.Scale.ScaleID, SyncConst.Scale.TableName, SyncConst.Scale.SDeptID);
            queryParams.Add(new QueryParam(SyncConst.ScaleArtMap.TableName, SyncConst.ScaleArtMap.ArtCode, SyncConst.ScaleArtMap.ArtCode));
            queryParams.Add(new QueryParam(SyncConst.Scale.TableName, SyncConst.Scale.SDeptID, SyncConst.Scale.SDeptID));
            scaleArtMapMarkDepDirtyQuery = new PrepQuery(SQL, queryParams);

            queryParams = new QueryParamCollection();
            // Marks dirty every mapping on the department's scales, whatever the goods code.
            SQL = String.Format("update {0} set {1}=1 where {2} in (select {3} from {4} where {5}={6}{5})",
                SyncConst.ScaleArtMap.TableName, SyncConst.ScaleArtMap.Dirty, SyncConst.ScaleArtMap.ScaleID,
                SyncConst.Scale.ScaleID, SyncConst.Scale.TableName, SyncConst.Scale.SDeptID, QueryParam.ParamsPref);
            queryParams.Add(new QueryParam(SyncConst.Scale.TableName, SyncConst.Scale.SDeptID, SyncConst.Scale.SDeptID));
            scaleArtMapMarkSDeptDirtyQuery = new PrepQuery(SQL, queryParams);

            queryParams = new QueryParamCollection();
            // Looks up by the pair of code and department, which SetArtEx treats as at most one
            // row by reading only the first.
            SQL = String.Format("select * from {0} where {1}={2}{1} and {3}={2}{3}", SyncConst.ScaleArtEx.TableName,
                SyncConst.ScaleArtEx.ArtCode, QueryParam.ParamsPref, SyncConst.ScaleArtEx.SDeptID);
            queryParams.Add(new QueryParam(SyncConst.ScaleArtEx.TableName, SyncConst.ScaleArtEx.ArtCode, SyncConst.ScaleArtEx.ArtCode));
            queryParams.Add(new QueryParam(SyncConst.ScaleArtEx.TableName, SyncConst.ScaleArtEx.SDeptID, SyncConst.ScaleArtEx.SDeptID));
            scaleArtExFindQuery = new PrepQuery(SQL, queryParams);

            string[] exFields = new string[] { SyncConst.ScaleArtEx.ArtCode, SyncConst.ScaleArtEx.SDeptID, SyncConst.ScaleArtEx.ArtNum,
                SyncConst.ScaleArtEx.PackPrice, SyncConst.ScaleArtEx.PackShelfLife };
            scaleArtExInsQuery = GetInsertQuery(SyncConst.ScaleArtEx.TableName, exFields);
            // the update also revives a deleted row
            queryParams = new QueryParamCollection();
            // The update is written by hand rather than with GetUpdateQuery because it needs two
            // key fields and a constant delete flag of 0.
            SQL = String.Format("update {0} set {1}={2}{1},{3}={2}{3},{4}={2}{4},{5}=0 where {6}={2}{6} and {7}={2}{7}",
                SyncConst.ScaleArtEx.TableName, SyncConst.ScaleArtEx.ArtNum, QueryParam.ParamsPref, SyncConst.ScaleArtEx.PackPrice,
                SyncConst.ScaleArtEx.PackShelfLife, SyncConst.DelFlagField, SyncConst.ScaleArtEx.ArtCode, SyncConst.ScaleArtEx.SDeptID);
            // A parameter is added for each of the five fields, including the code and department
            // that appear only in the where clause.
            foreach (string field in exFields)
                queryParams.Add(new QueryParam(SyncConst.ScaleArtEx.TableName, field, field));
            scaleArtExUpdateQuery = new PrepQuery(SQL, queryParams);

            queryParams = new QueryParamCollection();
            // The code is cast in the select list: a parameter there has no column to take its type from.
            SQL = String.Format("insert into {0}({1},{2},{3}) select cast({4}{1} as integer) as {1},{5},1 as {3} from {6} where {7}={4}{7}",
                SyncConst.ScaleArtMap.TableName, SyncConst.ScaleArtMap.ArtCode, SyncConst.ScaleArtMap.ScaleID, SyncConst.ScaleArtMap.Dirty,
                QueryParam.ParamsPref, SyncConst.Scale.ScaleID, SyncConst.Scale.TableName, SyncConst.Scale.SDeptID);
            queryParams.Add(new QueryParam(SyncConst.ScaleArtMap.TableName, SyncConst.ScaleArtMap.ArtCode, SyncConst.ScaleArtMap.ArtCode));
            queryParams.Add(new QueryParam(SyncConst.Scale.TableName, SyncConst.Scale.SDeptID, SyncConst.Scale.SDeptID));
            scaleArtMapInsQuery = new PrepQuery(SQL, queryParams);
        }

        /// <summary>
        /// Example: table T with fields A and B gives "insert into T(A,B)
        /// values(&lt;prefix&gt;A,&lt;prefix&gt;B)", with one parameter per field named after the
        /// field.
        /// </summary>
        private static PrepQuery GetInsertQuery(string tableName, string[] fields)
        {
            QueryParamCollection queryParams = new QueryParamCollection();
            string names = "";
            string values = "";
            foreach (string field in fields)
            {
                names += (names.Length > 0 ? "," : "") + field;
                values += (values.Length > 0 ? "," : "") + QueryParam.ParamsPref + field;
                queryParams.Add(new QueryParam(tableName, field, field));
            }
            return new PrepQuery(String.Format("insert into {0}({1}) values({2})", tableName, names, values), queryParams);
        }

        /// <summary>
        /// The first keyCount fields are the key.
        /// </summary>
        private static PrepQuery GetUpdateQuery(string tableName, string[] fields, int keyCount)
        {
            QueryParamCollection queryParams = new QueryParamCollection();
            string sets = "";
            string where = "";
            for (int i = 0; i < fields.Length; i++)
            {
                string term = fields[i] + "=" + QueryParam.ParamsPref + fields[i];
                if (i < keyCount)
                    where += (where.Length > 0 ? " and " : "") + term;
                else
                    sets += (sets.Length > 0 ? "," : "") + term;
                // Each field gets a parameter under its own name, key or not, so callers set every
                // field before running the query.
                queryParams.Add(new QueryParam(tableName, fields[i], fields[i]));
            }
            return new PrepQuery(String.Format("update {0} set {1} where {2}", tableName, sets, where), queryParams);
        }
    }
}
