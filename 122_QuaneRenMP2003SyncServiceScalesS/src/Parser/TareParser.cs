/*
 * Copies tare records from the source database into the scale-side tables, then gives each tare a
 * per-department number and maps it onto that department's scales. PrepareScaleTare reads changed
 * tares in packets and inserts or updates the scale-side tare row, marking tare and article
 * mappings dirty when an existing tare stays alive or is newly deleted. PrepareScaleTareEx runs
 * for three sets of departments in turn; for each alive tare used by an alive article it creates
 * or revives the department's tare-ex row and its scale map rows. MarkObsolete flags tare-ex and
 * map rows whose tare is no longer used. Every method works through prepared queries built once in
 * the constructor, whose parameter values are overwritten before each execution.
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
  /// Tare-specific parser; the shared database handles, packet size, abort checks and status
  /// reporting all come from the base class.
  /// </summary>
  internal class TareParser : DirsParser
  {
    /// <summary>
    /// Prepared queries are built once by CreateQueries and reused for every row, so their
    /// parameter values persist between calls and must be set before each execution.
    /// </summary>
    private PrepQuery tareFindNewQuery;
    private PrepQuery scaleTareFindByIDQuery;
    private PrepQuery scaleTareInsQuery;
    private PrepQuery scaleTareExMarkDelQuery;
    private PrepQuery scaleTareMapMarkDirtyQuery;
    private PrepQuery scaleTareUpdateQuery;
    /// <summary>
    /// Reads only the IDs of non-deleted tares, unlike tareFindNewQuery, which reads all columns of
    /// changed tares whatever their delete flag.
    /// </summary>
    private PrepQuery tareFindNewAliveQuery;
    private PrepQuery scaleArtMapMarkDirtyQuery;
    private PrepQuery scaleTareMapObsoleteQuery;
    private PrepQuery scaleTareExObsoleteQuery;
    private PrepQuery scaleTareExFindQuery;
    private PrepQuery scaleTareExInsQuery;
    private PrepQuery scaleTareExUpdateQuery;
    private PrepQuery scaleTareMapInsByIDQuery;
    private PrepQuery scaleTareMapRestoreQuery;
    /// <summary>
    /// Marks article map rows dirty only for scales in one department, whereas
    /// scaleArtMapMarkDirtyQuery covers every scale.
    /// </summary>
    private PrepQuery scaleArtMapMarkDepDirtyQuery;

    public TareParser(string suppSArea)
      : base(suppSArea)
    {
      // Queries must exist before any public method runs, since none of them builds its own except
      // MapNewScales and the per-call article query in PrepareScaleTareEx.
      CreateQueries();
    }

    public void PrepareScaleTare()
    {
      // Returns without touching either database or sending status text when the tare table
      // reports nothing new.
      if (!HasNewDataForScaleTare())
        return;

      SendInfoChanged(CultureStrings.TareParseStarted);

      // Only source rows whose update number is above this stored value are read, so each run
      // handles just the tares changed since the last stored number.
      int updatenum = GetDirUpdatenum(SyncConst.Tare.TableName);

      IMPDataBaseReadStream fromDBStream = mpDatabaseFrom;
      IMPDbCommandExecuter toDBCommand = mpDatabaseTo;
      // Records whether this method began the transaction; if the caller already holds one, the
      // method never ends it and leaves that to the caller.
      bool inTransaction = false;

      tareFindNewQuery.Parameters.SetValue(SyncConst.UpdateNumField, updatenum);
      try
      {
        int totalRecordCount = 0;
        bool finished = false;

        fromDBStream.OpenReadStream(tareFindNewQuery);
        while (!finished)
        {
          // Reads at most packetSize rows; finished becomes true with the last packet, so an empty
          // final packet still passes once through the loop body.
          DataTable records = fromDBStream.ReadRecords(packetSize, out finished);
          // The check runs for every packet, so once the previous packet's transaction has been
          // ended here a new one can be begun for the next packet.
          if (!mpDatabaseTo.InTransaction())
          {
            mpDatabaseTo.BeginTransaction();
            inTransaction = true;
          }

          foreach (DataRow row in records.Rows)
          {
            // Checked per row so that an abort or break request stops the work within the current
            // packet and surfaces as an exception handled below.
            CheckAborted();
            CheckBreaked();

            scaleTareFindByIDQuery.Parameters.SetValue(SyncConst.ScaleTare.TareID, row[SyncConst.Tare.TareID]);
            DataTable recs = mpDatabaseTo.GetDir(scaleTareFindByIDQuery, false);
            // An unknown tare ID is inserted with its delete flag copied as-is, so a tare that
            // arrives already deleted is stored deleted and nothing is marked dirty for it.
            if (recs.Rows.Count == 0)
            {
              scaleTareInsQuery.Parameters.SetValue(SyncConst.ScaleTare.TareID, row[SyncConst.Tare.TareID]);
              scaleTareInsQuery.Parameters.SetValue(SyncConst.ScaleTare.TareName, row[SyncConst.Tare.TareName]);
              scaleTareInsQuery.Parameters.SetValue(SyncConst.ScaleTare.TareWeight, row[SyncConst.Tare.TareWeight]);
              scaleTareInsQuery.Parameters.SetValue(SyncConst.DelFlagField, row[SyncConst.DelFlagField]);
              toDBCommand.ExecuteNonQuery(scaleTareInsQuery);
            }
            else
            {
              // The new flag comes from the source row and the previous flag from the scale-side
              // row, compared before the update overwrites it.
              int currentDelFlag = Convert.ToInt32(row[SyncConst.DelFlagField]);
              int prevDelFlag = Convert.ToInt32(recs.Rows[0][SyncConst.DelFlagField]);
              scaleTareUpdateQuery.Parameters.SetValue(SyncConst.ScaleTare.TareID, row[SyncConst.Tare.TareID]);
              scaleTareUpdateQuery.Parameters.SetValue(SyncConst.ScaleTare.TareName, row[SyncConst.Tare.TareName]);
              scaleTareUpdateQuery.Parameters.SetValue(SyncConst.ScaleTare.TareWeight, row[SyncConst.Tare.TareWeight]);
              scaleTareUpdateQuery.Parameters.SetValue(SyncConst.DelFlagField, row[SyncConst.DelFlagField]);
              // The update always runs, so name, weight and flag changes are stored for every
              // combination of flags; only the dirty marking below depends on the flags.
              toDBCommand.ExecuteNonQuery(scaleTareUpdateQuery);

              // Tare stays alive, for example flags 0 then 0: every map row for the tare and every
              // map row of a live article using it is marked dirty so scales reload the changed
              // name or weight.
              if ((currentDelFlag == 0) && (prevDelFlag == 0))
              {
                scaleTareMapMarkDirtyQuery.Parameters.SetValue(SyncConst.ScaleTareMap.TareID, row[SyncConst.Tare.TareID]);
                toDBCommand.ExecuteNonQuery(scaleTareMapMarkDirtyQuery);
                scaleArtMapMarkDirtyQuery.Parameters.SetValue(SyncConst.ScaleArt.TareID, row[SyncConst.Tare.TareID]);
                toDBCommand.ExecuteNonQuery(scaleArtMapMarkDirtyQuery);
              }
              // Tare newly deleted, flags 0 then 1: all department tare-ex rows for it are flagged
              // deleted before the maps are marked dirty. A revived tare (1 then 0) or one still
              // deleted (1 then 1) only gets the update here; revival is handled by
              // PrepareScaleTareEx.
              if ((currentDelFlag == 1) && (prevDelFlag == 0))
              {
                scaleTareExMarkDelQuery.Parameters.SetValue(SyncConst.ScaleTareEx.TareID, row[SyncConst.Tare.TareID]);
                toDBCommand.ExecuteNonQuery(scaleTareExMarkDelQuery);
                scaleTareMapMarkDirtyQuery.Parameters.SetValue(SyncConst.ScaleTareMap.TareID, row[SyncConst.Tare.TareID]);
                toDBCommand.ExecuteNonQuery(scaleTareMapMarkDirtyQuery);
                scaleArtMapMarkDirtyQuery.Parameters.SetValue(SyncConst.ScaleArt.TareID, row[SyncConst.Tare.TareID]);
                toDBCommand.ExecuteNonQuery(scaleArtMapMarkDirtyQuery);
              }
            }
          }
          // Ends the packet's transaction with true when this method began it, so each packet is
          // ended on its own rather than once for the whole read.
          if (inTransaction)
            mpDatabaseTo.EndTransaction(true);
          // Counts source rows read, not rows written, so the progress figure grows by the packet
          // size even when rows only get updated.
          totalRecordCount += records.Rows.Count;
          SendInfoChanged(String.Format(CultureStrings.TareParseProgress, totalRecordCount));
        }
        fromDBStream.FinishReading();
        // The has-data status is raised only if at least one changed tare was read.
        if (totalRecordCount > 0)
          SetHasDataStatus();
      }
      catch (Exception)
      {
        // The read stream is closed and the current packet's transaction ended with false before
        // the exception is rethrown; packets already ended with true are not revisited.
        fromDBStream.FinishReading();
        if (inTransaction)
          mpDatabaseTo.EndTransaction(false);
        throw;
      }
      finally
      {
        // Clears the status text on success and failure alike.
        SendInfoChanged("");
      }
    }

    /// <summary>
    /// Runs three passes in a fixed order: departments reloaded for deletion, then those reloaded
    /// for modification, then ordinary departments; the last pass alone depends on new tare data.
    /// </summary>
    public void PrepareScaleTareEx()
    {
      PrepareScaleTareEx(GetModifyDeps(ReloadType.rtDepsDelete), ReloadType.rtDepsDelete);
      PrepareScaleTareEx(GetModifyDeps(ReloadType.rtDepsModify), ReloadType.rtDepsModify);
      PrepareScaleTareEx(GetModifyDeps(ReloadType.rtNone), ReloadType.rtNone);
    }

    public void MarkObsolete()
    {
      IMPDbCommandExecuter toDBCommand = mpDatabaseTo;
      bool inTransaction = false;
      try
      {
        SendInfoChanged(CultureStrings.TareObsoleteParseProgress);

        // The department list comes from a query defined in the base class; each department
        // returned gets both obsolete updates below.
        DataTable records = mpDatabaseTo.GetDir(scaleSDeptSuppForObsoleteQuery, false);
        if (!mpDatabaseTo.InTransaction())
        {
          mpDatabaseTo.BeginTransaction();
          inTransaction = true;
        }
        foreach (DataRow row in records.Rows)
        {
          // The map update runs before the tare-ex update because it skips tares whose tare-ex row
          // is already deleted; reversing the order would leave newly deleted tares' map rows
          // unmarked.
          scaleTareMapObsoleteQuery.Parameters.SetValue(SyncConst.Scale.SDeptID, row[SyncConst.ScaleSDept.SDeptID]);
          toDBCommand.ExecuteNonQuery(scaleTareMapObsoleteQuery);
          scaleTareExObsoleteQuery.Parameters.SetValue(SyncConst.ScaleTareEx.SDeptID, row[SyncConst.ScaleTareEx.SDeptID]);
          toDBCommand.ExecuteNonQuery(scaleTareExObsoleteQuery);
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
      finally
      {
        SendInfoChanged("");
      }
    }

    public override void ClearSDeptForReload()
    {
      ClearSDeptForReload(SyncConst.ScaleTareEx.TableName, SyncConst.ScaleTareMap.TableName);
    }

    public override void UnMapScales()
    {
      UnMapScales(SyncConst.ScaleTareMap.TableName);
    }

    public override void MapNewScales()
    {
      // The collection stays empty because the SQL has no parameters; the status value 3 is
      // written into the text.
      QueryParamCollection queryParams = new QueryParamCollection();
      // Adds one dirty map row for each pair of scale and tare-ex row in the same department, for
      // scales with status 3 and a non-null department; the delete flag of the tare-ex row is not
      // filtered.
      string SQL = String.Format(@"insert into {0}({3},{4},{5}) select {3},{4},1 as {5} from {1},{2} where {1}.{6}={2}.{7} and {8}={9} and {1}.{6} is not null",
        SyncConst.ScaleTareMap.TableName, SyncConst.Scale.TableName, SyncConst.ScaleTareEx.TableName, SyncConst.ScaleTareMap.TareID,
        SyncConst.ScaleTareMap.ScaleID, SyncConst.ScaleTareMap.Dirty, SyncConst.Scale.SDeptID, SyncConst.ScaleTareEx.SDeptID, SyncConst.Scale.ScaleStatus, 3);
      PrepQuery insertQuery = new PrepQuery(SQL, queryParams);
      IMPDbCommandExecuter command = mpDatabaseTo;
      command.ExecuteNonQuery(insertQuery);
    }


    public override void UpdateScaleDirs()
    {
      // Delegates to the base class, keyed by the source tare table name.
      UpdateScaleDirs(SyncConst.Tare.TableName);
    }

    /// <summary>
    /// Finds the number and delete flag of the tare-ex row for one tare and department; at most one
    /// row is expected, as only the first is read.
    /// </summary>
    public static PrepQuery GetTareExFindQuery()
    {
      QueryParamCollection queryParams = new QueryParamCollection();
      string SQL = String.Format(@"select {0},{1} from {2} where {3}={4}{3} and {5}={4}{5}",
        SyncConst.ScaleTareEx.TareNum, SyncConst.DelFlagField, SyncConst.ScaleTareEx.TableName, SyncConst.ScaleTareEx.TareID,
        QueryParam.ParamsPref, SyncConst.ScaleTareEx.SDeptID);
      queryParams.Add(new QueryParam(SyncConst.ScaleTareEx.TableName, SyncConst.ScaleTareEx.TareID, SyncConst.ScaleTareEx.TareID));
      queryParams.Add(new QueryParam(SyncConst.ScaleTareEx.TableName, SyncConst.ScaleTareEx.SDeptID, SyncConst.ScaleTareEx.SDeptID));
      return new PrepQuery(SQL, queryParams);
    }

    public static PrepQuery GetTareExUpdateQuery()
    {
      QueryParamCollection queryParams = new QueryParamCollection();
      // Writes the number and always sets the delete flag to 0, so this update also revives a
      // deleted tare-ex row.
      string SQL = String.Format(@"update {0} set {1}={2}{1},{3}=0 where {4}={2}{4} and {5}={2}{5}",
        SyncConst.ScaleTareEx.TableName, SyncConst.ScaleTareEx.TareNum, QueryParam.ParamsPref, SyncConst.DelFlagField, SyncConst.ScaleTareEx.TareID,
        SyncConst.ScaleTareEx.SDeptID);
      queryParams.Add(new QueryParam(SyncConst.ScaleTareEx.TableName, SyncConst.ScaleTareEx.TareID, SyncConst.ScaleTareEx.TareID));
      queryParams.Add(new QueryParam(SyncConst.ScaleTareEx.TableName, SyncConst.ScaleTareEx.SDeptID, SyncConst.ScaleTareEx.SDeptID));
      queryParams.Add(new QueryParam(SyncConst.ScaleTareEx.TableName, SyncConst.ScaleTareEx.TareNum, SyncConst.ScaleTareEx.TareNum));
      return new PrepQuery(SQL, queryParams);
    }

    public static PrepQuery GetTareExInsQuery()
    {
      QueryParamCollection queryParams = new QueryParamCollection();
      // Inserts a single tare-ex row with the ID, department, number and delete flag bound as
      // parameters.
      string SQL = String.Format(@"insert into {0}({1},{2},{3},{4}) values({5}{1},{5}{2},{5}{3},{5}{4})",
        SyncConst.ScaleTareEx.TableName, SyncConst.ScaleTareEx.TareID, SyncConst.ScaleTareEx.SDeptID, SyncConst.ScaleTareEx.TareNum, SyncConst.DelFlagField,
        QueryParam.ParamsPref);
      queryParams.Add(new QueryParam(SyncConst.ScaleTareEx.TableName, SyncConst.ScaleTareEx.TareID, SyncConst.ScaleTareEx.TareID));
      queryParams.Add(new QueryParam(SyncConst.ScaleTareEx.TableName, SyncConst.ScaleTareEx.SDeptID, SyncConst.ScaleTareEx.SDeptID));
      queryParams.Add(new QueryParam(SyncConst.ScaleTareEx.TableName, SyncConst.ScaleTareEx.TareNum, SyncConst.ScaleTareEx.TareNum));
      queryParams.Add(new QueryParam(SyncConst.ScaleTareEx.TableName, SyncConst.DelFlagField, SyncConst.DelFlagField));
      return new PrepQuery(SQL, queryParams);
    }

    public static PrepQuery GetTareMapInsQuery()
    {
      QueryParamCollection queryParams = new QueryParamCollection();
      // The tare ID is a parameter placed in the select list, cast to integer so the inserted
      // column gets a typed value; one dirty map row is added per scale in the department.
      string SQL = String.Format(@"insert into {0}({1},{2},{3}) select cast({4}{1} as integer) as {1},{2},1 as {3} from {5} where {6}={4}{6}",
        SyncConst.ScaleTareMap.TableName, SyncConst.ScaleTareMap.TareID, SyncConst.ScaleTareMap.ScaleID, SyncConst.ScaleTareMap.Dirty,
        QueryParam.ParamsPref, SyncConst.Scale.TableName, SyncConst.Scale.SDeptID);
      queryParams.Add(new QueryParam(SyncConst.ScaleTareMap.TableName, SyncConst.ScaleTareMap.TareID, SyncConst.ScaleTareMap.TareID));
      queryParams.Add(new QueryParam(SyncConst.Scale.TableName, SyncConst.Scale.SDeptID, SyncConst.Scale.SDeptID));
      return new PrepQuery(SQL, queryParams);
    }

    public static PrepQuery GetTareMapRestoreQuery()
    {
      QueryParamCollection queryParams = new QueryParamCollection();
      // Marks existing map rows for one tare dirty, limited to scales in the given department.
      string SQL = String.Format(@"update {0} set {1}=1 where {2}={3}{2} and {4} in (select {5} from {6} where {7}={3}{7})",
        SyncConst.ScaleTareMap.TableName, SyncConst.ScaleTareMap.Dirty, SyncConst.ScaleTareMap.TareID, QueryParam.ParamsPref,
        SyncConst.ScaleTareMap.ScaleID, SyncConst.Scale.ScaleID, SyncConst.Scale.TableName, SyncConst.Scale.SDeptID);
      queryParams.Add(new QueryParam(SyncConst.ScaleTareMap.TableName, SyncConst.ScaleTareMap.TareID, SyncConst.ScaleTareMap.TareID));
      queryParams.Add(new QueryParam(SyncConst.Scale.TableName, SyncConst.Scale.SDeptID, SyncConst.Scale.SDeptID));
      return new PrepQuery(SQL, queryParams);
    }

    public static PrepQuery GetArtMapMarkDepDirtyQuery()
    {
      QueryParamCollection queryParams = new QueryParamCollection();
      // Marks dirty the map rows of every article using the tare on scales in one department;
      // unlike scaleArtMapMarkDirtyQuery it does not filter articles by delete flag.
      string SQL = String.Format(@"update {0} set {1}=1 where {2} in (select {3} from {4} where {5}={6}{5}) " + 
        @"and {7} in (select {8} from {9} where {10}={6}{10})",
        SyncConst.ScaleArtMap.TableName, SyncConst.ScaleArtMap.Dirty, SyncConst.ScaleArtMap.ArtCode, SyncConst.ScaleArt.ArtCode,
        SyncConst.ScaleArt.TableName, SyncConst.ScaleArt.TareID, QueryParam.ParamsPref, SyncConst.ScaleArtMap.ScaleID,
        SyncConst.Scale.ScaleID, SyncConst.Scale.TableName, SyncConst.Scale.SDeptID);
      queryParams.Add(new QueryParam(SyncConst.ScaleArt.TableName, SyncConst.ScaleArt.TareID, SyncConst.ScaleArt.TareID));
      queryParams.Add(new QueryParam(SyncConst.Scale.TableName, SyncConst.Scale.SDeptID, SyncConst.Scale.SDeptID));
      return new PrepQuery(SQL, queryParams);
    }

    public override bool HasNewData()
    {
      // Uses the same tare-table check as HasNewDataForScaleTare.
      if (HasNewData(SyncConst.Tare.TableName))
        return true;
      return false;
    }

    private void PrepareScaleTareEx(SortedDictionary<int, ScaleSDept> sdeptList, ReloadType reloadType)
    {
      // An empty department list makes the pass a no-op, which also keeps the IN list below from
      // being empty.
      if (sdeptList.Count == 0)
        return;

      // Reload passes run even without new tare data, since their departments need all tares
      // rebuilt.
      if ((reloadType == ReloadType.rtNone) && !HasNewDataForScaleTareEx())
        return;

      SendInfoChanged(CultureStrings.TareExParseStarted);

      // For reload passes the threshold stays 0, so every non-deleted tare with an update number
      // above 0 is processed instead of only recent changes.
      int updatenum = 0;
      if (reloadType == ReloadType.rtNone)
        updatenum = GetDirUpdatenum(SyncConst.Tare.TableName);

      // The department IDs are written into the SQL text rather than bound, so this query is
      // rebuilt on every call instead of in CreateQueries.
      String sdepts = SDeptToString(sdeptList);

      bool inTransaction = false;

      IMPDataBaseReadStream fromDBStream = mpDatabaseFrom;
      IMPDbCommandExecuter toDBCommand = mpDatabaseTo;
      tareFindNewAliveQuery.Parameters.SetValue(SyncConst.UpdateNumField, updatenum);

      // Returns the distinct departments, among those listed, that have a non-deleted article-ex
      // row whose article uses the given tare; departments where no live article uses the tare get
      // no tare-ex row.
      string findArtSql = String.Format(@"select distinct {0} from {1} left join {2} on {1}.{3}={2}.{4} " + 
        @"where {5}={6}{5} and {1}.{7}=0 and {0} in ({8})", SyncConst.ScaleArtEx.SDeptID, SyncConst.ScaleArtEx.TableName,
        SyncConst.ScaleArt.TableName, SyncConst.ScaleArtEx.ArtCode, SyncConst.ScaleArt.ArtCode, SyncConst.ScaleArt.TareID,
        QueryParam.ParamsPref, SyncConst.DelFlagField, sdepts);
      QueryParamCollection findQueryParams = new QueryParamCollection();
      findQueryParams.Add(new QueryParam(SyncConst.ScaleArt.TableName, SyncConst.ScaleArt.TareID, SyncConst.ScaleArt.TareID));
      PrepQuery findArtQuery = new PrepQuery(findArtSql, findQueryParams);

      try
      {
        int totalRecordCount = 0;
        bool finished = false;

        fromDBStream.OpenReadStream(tareFindNewAliveQuery);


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

            // Converted to int so the same value can be bound to the find, insert, map and dirty
            // queries below.
            int tare_id = Convert.ToInt32(row[SyncConst.Tare.TareID]);

            findArtQuery.Parameters.SetValue(SyncConst.ScaleArt.TareID, tare_id);
            DataTable recs = mpDatabaseTo.GetDir(findArtQuery, false);

            // The tare ID is set once per tare because it is the same for every department found;
            // only the department changes inside the loop.
            scaleTareExFindQuery.Parameters.SetValue(SyncConst.ScaleTareEx.TareID, tare_id);
            foreach (DataRow rec in recs.Rows)
            {
              int tare_num = -1;

              int sdept_id = Convert.ToInt32(rec[SyncConst.ScaleTareEx.SDeptID]);
              // Each department has its own tare number generator, so the same tare can get
              // different numbers in different departments.
              Generator tareGenerator = GenCollection.Get(Generator.DirType.dirTare, sdept_id);

              scaleTareExFindQuery.Parameters.SetValue(SyncConst.ScaleTareEx.SDeptID, sdept_id);
              DataTable recs2 = mpDatabaseTo.GetDir(scaleTareExFindQuery, false);
              // No tare-ex row yet: a fresh number is drawn, the row is inserted alive, every
              // scale of the department gets a dirty map row, and the department's article map
              // rows for this tare are marked dirty.
              if (recs2.Rows.Count == 0)
              {
                tare_num = tareGenerator.GetNextNum(mpDatabaseTo);
                scaleTareExInsQuery.Parameters.SetValue(SyncConst.ScaleTareEx.TareID, tare_id);
                scaleTareExInsQuery.Parameters.SetValue(SyncConst.ScaleTareEx.SDeptID, sdept_id);
                scaleTareExInsQuery.Parameters.SetValue(SyncConst.ScaleTareEx.TareNum, tare_num);
                scaleTareExInsQuery.Parameters.SetValue(SyncConst.DelFlagField, 0);
                toDBCommand.ExecuteNonQuery(scaleTareExInsQuery);

                scaleTareMapInsByIDQuery.Parameters.SetValue(SyncConst.Scale.SDeptID, sdept_id);
                scaleTareMapInsByIDQuery.Parameters.SetValue(SyncConst.ScaleTareMap.TareID, tare_id);
                toDBCommand.ExecuteNonQuery(scaleTareMapInsByIDQuery);

                scaleArtMapMarkDepDirtyQuery.Parameters.SetValue(SyncConst.Scale.SDeptID, sdept_id);
                scaleArtMapMarkDepDirtyQuery.Parameters.SetValue(SyncConst.ScaleTareMap.TareID, tare_id);
                toDBCommand.ExecuteNonQuery(scaleArtMapMarkDepDirtyQuery);
              }
              else
              {
                // An existing alive row (flag 0) needs nothing, since its number and map rows
                // already exist.
                int delFlag = Convert.ToInt32(recs2.Rows[0][SyncConst.DelFlagField]);
                if (delFlag != 0)
                {
                  int tareNum = Convert.ToInt32(recs2.Rows[0][SyncConst.ScaleTareEx.TareNum]);
                  // A deleted row keeps its old number when it is 0 or more, and that number is
                  // removed from the generator's list so it is not given out again; a negative
                  // number gets a fresh one. For example a deleted row holding 12 is revived as
                  // 12, while one holding -1 takes the generator's next number.
                  if (tareNum < 0)
                    tare_num = tareGenerator.GetNextNum(mpDatabaseTo);
                  else
                  {
                    tare_num = tareNum;
                    tareGenerator.DeleteNumFromList(tareNum);
                  }
                  scaleTareExUpdateQuery.Parameters.SetValue(SyncConst.ScaleTareEx.TareNum, tare_num);
                  scaleTareExUpdateQuery.Parameters.SetValue(SyncConst.ScaleTareEx.TareID, tare_id);
                  scaleTareExUpdateQuery.Parameters.SetValue(SyncConst.ScaleTareEx.SDeptID, sdept_id);
                  toDBCommand.ExecuteNonQuery(scaleTareExUpdateQuery);

                  // Revival marks existing map rows dirty rather than inserting new ones, because
                  // the earlier delete left the department's map rows in place.
                  scaleTareMapRestoreQuery.Parameters.SetValue(SyncConst.ScaleTareMap.TareID, tare_id);
                  scaleTareMapRestoreQuery.Parameters.SetValue(SyncConst.Scale.SDeptID, sdept_id);
                  toDBCommand.ExecuteNonQuery(scaleTareMapRestoreQuery);

                  scaleArtMapMarkDepDirtyQuery.Parameters.SetValue(SyncConst.Scale.SDeptID, sdept_id);
                  scaleArtMapMarkDepDirtyQuery.Parameters.SetValue(SyncConst.ScaleTareMap.TareID, tare_id);
                  toDBCommand.ExecuteNonQuery(scaleArtMapMarkDepDirtyQuery);
                }
              }
            }
          }
          // Same per-packet transaction handling as in PrepareScaleTare.
          if (inTransaction)
            mpDatabaseTo.EndTransaction(true);
          // The progress count is of tares read, not of departments or rows written.
          totalRecordCount += records.Rows.Count;
          SendInfoChanged(String.Format(CultureStrings.TareExParseProgress, totalRecordCount));
        }
        fromDBStream.FinishReading();
        if (totalRecordCount > 0)
          SetHasDataStatus();
      }
      catch (Exception)
      {
        fromDBStream.FinishReading();
        if (inTransaction)
          mpDatabaseTo.EndTransaction(false);
        throw;
      }
      finally
      {
        SendInfoChanged("");
      }
    }

    /// <summary>
    /// Both checks look at the source tare table, so PrepareScaleTare and the ordinary pass of
    /// PrepareScaleTareEx react to the same changes.
    /// </summary>
    private bool HasNewDataForScaleTare()
    {
      if (HasNewData(SyncConst.Tare.TableName))
        return true;
      return false;
    }

    private bool HasNewDataForScaleTareEx()
    {
      if (HasNewData(SyncConst.Tare.TableName))
        return true;
      return false;
    }

    private void CreateQueries()
    {
      QueryParamCollection queryParams = null;
      string SQL = "";

      scaleTareExFindQuery = GetTareExFindQuery();
      scaleTareExInsQuery = GetTareExInsQuery();
      scaleTareMapInsByIDQuery = GetTareMapInsQuery();
      scaleTareMapRestoreQuery = GetTareMapRestoreQuery();
      scaleTareExUpdateQuery = GetTareExUpdateQuery();
      scaleArtMapMarkDepDirtyQuery = GetArtMapMarkDepDirtyQuery();

      queryParams = new QueryParamCollection();
      // Reads every column of tares changed after the given update number, including deleted ones,
      // so PrepareScaleTare can copy flags both ways.
      SQL = String.Format(@"select * from {0} where {1}>{2}{1}", SyncConst.Tare.TableName, 
        SyncConst.UpdateNumField,  QueryParam.ParamsPref);
      queryParams.Add(new QueryParam(SyncConst.Tare.TableName, SyncConst.UpdateNumField, SyncConst.UpdateNumField));
      tareFindNewQuery = new PrepQuery(SQL, queryParams);

      queryParams = new QueryParamCollection();
      SQL = String.Format(@"select * from {0} where {1}={2}{1}", SyncConst.ScaleTare.TableName,
        SyncConst.ScaleTare.TareID, QueryParam.ParamsPref);
      queryParams.Add(new QueryParam(SyncConst.ScaleTare.TableName, SyncConst.ScaleTare.TareID, SyncConst.ScaleTare.TareID));
      scaleTareFindByIDQuery = new PrepQuery(SQL, queryParams);

      queryParams = new QueryParamCollection();
      SQL = String.Format(@"insert into {0}({1},{2},{3},{4}) values({5}{1},{5}{2},{5}{3},{5}{4})",
        SyncConst.ScaleTare.TableName, SyncConst.ScaleTare.TareID,
        SyncConst.ScaleTare.TareName, SyncConst.ScaleTare.TareWeight, SyncConst.DelFlagField, QueryParam.ParamsPref);
      queryParams.Add(new QueryParam(SyncConst.ScaleTare.TableName, SyncConst.ScaleTare.TareID, SyncConst.ScaleTare.TareID));
      queryParams.Add(new QueryParam(SyncConst.ScaleTare.TableName, SyncConst.ScaleTare.TareName, SyncConst.ScaleTare.TareName));
      queryParams.Add(new QueryParam(SyncConst.ScaleTare.TableName, SyncConst.ScaleTare.TareWeight, SyncConst.ScaleTare.TareWeight));
      queryParams.Add(new QueryParam(SyncConst.ScaleTare.TableName, SyncConst.DelFlagField, SyncConst.DelFlagField));
      scaleTareInsQuery = new PrepQuery(SQL, queryParams);

      queryParams = new QueryParamCollection();
      // Flags all department tare-ex rows of one tare as deleted at once, whatever the department.
      SQL = String.Format(@"update {0} set {1}=1 where {2}={3}{2}",
        SyncConst.ScaleTareEx.TableName, SyncConst.DelFlagField, SyncConst.ScaleTareEx.TareID,
        QueryParam.ParamsPref);
      queryParams.Add(new QueryParam(SyncConst.ScaleTareEx.TableName, SyncConst.ScaleTareEx.TareID, SyncConst.ScaleTareEx.TareID));
      scaleTareExMarkDelQuery = new PrepQuery(SQL, queryParams);

      queryParams = new QueryParamCollection();
      // Marks dirty every map row of one tare on all scales.
      SQL = String.Format(@"update {0} set {1}=1 where {2}={3}{2}",
        SyncConst.ScaleTareMap.TableName, SyncConst.ScaleTareMap.Dirty, SyncConst.ScaleTareMap.TareID,
        QueryParam.ParamsPref);
      queryParams.Add(new QueryParam(SyncConst.ScaleTareMap.TableName, SyncConst.ScaleTareMap.TareID, SyncConst.ScaleTareMap.TareID));
      scaleTareMapMarkDirtyQuery = new PrepQuery(SQL, queryParams);

      queryParams = new QueryParamCollection();
      // Overwrites name, weight and delete flag of the scale-side tare row with the source values.
      SQL = String.Format(@"update {0} set {1}={2}{1},{3}={2}{3},{4}={2}{4} where {5}={2}{5}",
        SyncConst.ScaleTare.TableName, SyncConst.ScaleTare.TareName, QueryParam.ParamsPref, 
        SyncConst.ScaleTare.TareWeight, SyncConst.DelFlagField, SyncConst.ScaleTare.TareID);
      queryParams.Add(new QueryParam(SyncConst.ScaleTare.TableName, SyncConst.ScaleTare.TareID, SyncConst.ScaleTare.TareID));
      queryParams.Add(new QueryParam(SyncConst.ScaleTare.TableName, SyncConst.ScaleTare.TareName, SyncConst.ScaleTare.TareName));
      queryParams.Add(new QueryParam(SyncConst.ScaleTare.TableName, SyncConst.ScaleTare.TareWeight, SyncConst.ScaleTare.TareWeight));
      queryParams.Add(new QueryParam(SyncConst.ScaleTare.TableName, SyncConst.DelFlagField, SyncConst.DelFlagField));
      scaleTareUpdateQuery = new PrepQuery(SQL, queryParams);

      queryParams = new QueryParamCollection();
      SQL = String.Format(@"select {2} from {1} where {3}>{0}{3} and {4}=0",
        QueryParam.ParamsPref, SyncConst.Tare.TableName, SyncConst.Tare.TareID, SyncConst.UpdateNumField, SyncConst.DelFlagField);
      queryParams.Add(new QueryParam(SyncConst.Tare.TableName, SyncConst.UpdateNumField, SyncConst.UpdateNumField));
      tareFindNewAliveQuery = new PrepQuery(SQL, queryParams);

      queryParams = new QueryParamCollection();
      // Marks dirty the map rows of every non-deleted article that uses the tare, on every scale.
      SQL = String.Format(@"update {0} set {1}=1 where {2} in (select {3} from {4} where {5}={6}{5} and {7}=0)",
        SyncConst.ScaleArtMap.TableName, SyncConst.ScaleArtMap.Dirty, SyncConst.ScaleArtMap.ArtCode,
        SyncConst.ScaleArt.ArtCode, SyncConst.ScaleArt.TableName, SyncConst.ScaleArt.TareID, 
        QueryParam.ParamsPref, SyncConst.DelFlagField);
      queryParams.Add(new QueryParam(SyncConst.ScaleArt.TableName, SyncConst.ScaleArt.TareID, SyncConst.ScaleArt.TareID));
      scaleArtMapMarkDirtyQuery = new PrepQuery(SQL, queryParams);

      queryParams = new QueryParamCollection();
      // For one department, marks dirty the map rows of its scales whose tare is neither used by a
      // non-deleted article-ex row of that department nor already deleted in the department's
      // tare-ex table. The one department parameter is reused in all three subqueries.
      SQL = String.Format(
        @"update {0} set {1}=1 where {2} in (select {3} from {4} where {5}={6}{5}) " +
        @"and {7} not in (select distinct {8}.{9} from {10} left join {8} on {10}.{11}={8}.{12} " +
        @"where {10}.{13}={6}{5} and {10}.{14}=0 and {8}.{9} is not null) " +
        @"and {7} not in (select {15} from {16} where {17}={6}{5} and {14}=1)",
        SyncConst.ScaleTareMap.TableName, SyncConst.ScaleTareMap.Dirty, SyncConst.ScaleTareMap.ScaleID, 
        SyncConst.Scale.ScaleID, SyncConst.Scale.TableName, SyncConst.Scale.SDeptID, 
        QueryParam.ParamsPref, SyncConst.ScaleTareMap.TareID, SyncConst.ScaleArt.TableName, SyncConst.ScaleArt.TareID, 
        SyncConst.ScaleArtEx.TableName, SyncConst.ScaleArtEx.ArtCode, SyncConst.ScaleArt.ArtCode, 
        SyncConst.ScaleArtEx.SDeptID, SyncConst.DelFlagField, SyncConst.ScaleTareEx.TareID, SyncConst.ScaleTareEx.TableName, SyncConst.ScaleTareEx.SDeptID);
      queryParams.Add(new QueryParam(SyncConst.Scale.TableName, SyncConst.Scale.SDeptID, SyncConst.Scale.SDeptID));
      scaleTareMapObsoleteQuery = new PrepQuery(SQL, queryParams);

      queryParams = new QueryParamCollection();
      // Flags as deleted the department's tare-ex rows whose tare is not used by any non-deleted
      // article-ex row of that department; the join is filtered by a non-null tare so articles
      // without a tare do not affect the list.
      SQL = String.Format(
        @"update {0} set {1}=1 where {3}={2}{3} and {4} not in (select distinct {6}.{7} " +
        @"from {5} left join {6} on {5}.{8}={6}.{9} " +
        @"where {5}.{3}={2}{3} and {5}.{1}=0 and {6}.{7} is not null)", 
        SyncConst.ScaleTareEx.TableName, SyncConst.DelFlagField, QueryParam.ParamsPref, 
        SyncConst.ScaleTareEx.SDeptID, SyncConst.ScaleTareEx.TareID, SyncConst.ScaleArtEx.TableName,
        SyncConst.ScaleArt.TableName, SyncConst.ScaleArt.TareID, SyncConst.ScaleArtEx.ArtCode,
        SyncConst.ScaleArt.ArtCode);
      queryParams.Add(new QueryParam(SyncConst.ScaleTareEx.TableName, SyncConst.ScaleTareEx.SDeptID, SyncConst.ScaleTareEx.SDeptID));
      scaleTareExObsoleteQuery = new PrepQuery(SQL, queryParams);
    }
  }
}
