/*
 * Drives the main window's scale tree, scale grid, sync commands and the scheduled cleaning of old
 * records. Department and area colours come from row counts in tblScales, and the grid's column
 * layout is read from and written back to mpSettings. Single-scale, department and area syncs all
 * end in one Hashtable keyed by SyncCommands.SyncScale, holding ScaleSyncCmdItem entries and
 * posted as cmdScaleSyncMgr; the "clear" variants confirm first and set clearBefore. A background
 * observer thread checks the schedule every two seconds and runs ClearOldRecords on the UI thread
 * through Invoke; baseCleaner is the lock shared by the observer, the cleaning routine and
 * StopBaseCleaner. Database change events are also marshalled to the UI thread, where they reload
 * the tree and list, restore the selection and refresh colours, error text and menus.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.Data.SqlClient;

using QuaneRen.Globals.Forms;
using QuaneRen.MP2003.Mask;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.SyncService.ScalesSyncManager;
using CST = QuaneRen.MP2003.Globals.SyncConst;
using QuaneRen.MP2003.ScaleManager.Domain;
using QuaneRen.MP2003.ScaleManager.Globals;
using QuaneRen.MP2003.DBManager.Cleaner.Forms;

namespace QuaneRen.MP2003.ScaleManager
{
    public partial class MainForm : System.Windows.Forms.Form
    {	
		/// <summary>
		/// Colours every regular department node and its children, then the three special nodes, by
		/// counting matching rows of tblScales with DataTable.Compute. A nonzero ErrorNum gives the
		/// error colour, an inactive row with no error gives the warning colour, and anything else
		/// is OK.
		/// </summary>
		private void UpdateSDeptColor()
        {
            // Aggregate passed to every Compute call below; with a filter it counts the matching
            // rows, and when no row matches the count is 0.
            string filterExpr = string.Format("Count({0})", CST.Scale.ScaleID);
            string exprTemplate = "";
            int res = 0;
            // Set when any child of any regular department has error rows; at the end it forces
            // the All and Error nodes to the error colour.
            bool hasBadScales = false;
            foreach (TreeNode sdeptNode in this.ctlSDeptList.Nodes)
            {
                // The All, Error and Disabled nodes are skipped here because their colours are
                // derived from whole-table counts further down.
                if (!this.AllSAreasNode(sdeptNode) &&
                    !this.BadScalesNode(sdeptNode) &&
                    !this.DisabledScalesNode(sdeptNode))
                {
                    //Проверяем коды SDeptID если хоть один ошибочный, то весь SArea (все пилы) в красный
                    //если пустой SDeptID - то пила красная
                    Color areaColor = Color.White;
                    // Error outranks warning: the department turns red if any child is red, and
                    // warning only if no child is red and at least one is a warning.
                    bool hasErrorCodes = false;
                    bool hasBad = false;
                    foreach (TreeNode scaleNode in sdeptNode.Nodes)
                    {
                        // The child's Tag is read as an SDeptID and formatted straight into the
                        // filter, so Tag 15 gives "<SDeptID>=15 and <ErrorNum><>0" with the column
                        // names from CST.Scale.
                        int sdeptID = Convert.ToInt32(scaleNode.Tag);
                        exprTemplate = string.Format("{0}={1} and {2}<>0",
                            CST.Scale.SDeptID, sdeptID,
                            CST.Scale.ErrorNum);
                        // Any row with a nonzero error number for this SDeptID makes the child
                        // red, and the inactive check below is then skipped.
                        res = Convert.ToInt32(this.tblScales.Compute(filterExpr, exprTemplate));
                        if (res > 0)
                        {
                            scaleNode.ForeColor = TreeColorError;
                            hasErrorCodes = true;
                            hasBadScales = true;
                        }
                        else //no error codes
                        {
                            // Reached only when there are no error rows: it counts inactive rows
                            // (IsActive=0) for the same SDeptID, and any such row gives the
                            // warning colour.
                            exprTemplate = string.Format("{0}={1} and {2}=0",
                                CST.Scale.SDeptID, sdeptID, CST.Scale.IsActive);

                            res = Convert.ToInt32(this.tblScales.Compute(filterExpr, exprTemplate));
                            if (res > 0)
                            {
                                scaleNode.ForeColor = TreeColorWarning;
                                hasBad = true;
                            }
                            else
                                scaleNode.ForeColor = TreeColorOK;
                        }
                    }
                    if (hasErrorCodes)
                        sdeptNode.ForeColor = TreeColorError;
                    else
                        if (hasBad)
                            sdeptNode.ForeColor = TreeColorWarning;
                        else
                            sdeptNode.ForeColor = TreeColorOK;
                }
            }
            // Whole-table flags for the special nodes: an inactive row with an error sets both
            // flags, while inactive rows without errors set only hasWarn.
            bool hasError = false;
            bool hasWarn = false;
            //учитываем пустой SDeptID и 0-ВЕСЫ в выделенном(красном) цвете (Ошибка)
            exprTemplate = string.Format("{0}=0 and {1}<>0",
                CST.Scale.IsActive, CST.Scale.ErrorNum);
            res = Convert.ToInt32(this.tblScales.Compute(filterExpr, exprTemplate));
            if (res > 0)
            {
                hasWarn = true;
                hasError = true;
            }
            else
            {
                exprTemplate = string.Format("{0}=0 and {1}=0",
                    CST.Scale.IsActive, CST.Scale.ErrorNum);
                res = Convert.ToInt32(this.tblScales.Compute(filterExpr, exprTemplate));
                if (res > 0)
                    hasWarn = true;
            }
            // Reset all three special nodes to OK first, because the branches below only ever
            // raise a colour and never lower it.
            this.ctlSDeptList.Nodes[AllScalesNodeIndex].ForeColor = TreeColorOK;
            this.ctlSDeptList.Nodes[ErrorScalesNodeIndex].ForeColor = TreeColorOK;
            this.ctlSDeptList.Nodes[DisablesScalesNodeIndex].ForeColor = TreeColorOK;

            // Worked case: inactive rows, none of them with errors, and no red department make
            // Disabled and All warning while Error stays OK. If an inactive row has an error,
            // Disabled turns red and the block below makes All and Error red too.
            if (hasWarn && !hasError)
            {
                this.ctlSDeptList.Nodes[DisablesScalesNodeIndex].ForeColor = TreeColorWarning;
                this.ctlSDeptList.Nodes[AllScalesNodeIndex].ForeColor = TreeColorWarning;
            }
            else
                if (hasError)
                    this.ctlSDeptList.Nodes[DisablesScalesNodeIndex].ForeColor = TreeColorError;

            // A red department or an inactive row with an error paints All and Error red,
            // overriding any warning already set on All.
            if (hasBadScales || hasError)
            {
                this.ctlSDeptList.Nodes[AllScalesNodeIndex].ForeColor = TreeColorError;
                this.ctlSDeptList.Nodes[ErrorScalesNodeIndex].ForeColor = TreeColorError;
            }
        }

        /// <summary>
        /// Applies the saved column layout in array order, so position i in the saved array becomes
        /// display index i. At the first saved name that the grid lacks, it logs, shows an error
        /// and returns; columns already handled keep their new settings and the rest stay as they
        /// were.
        /// </summary>
        private void UpdateScaleColumns()
        {
            MPSettings.ColumnInfo[] columnInfo = this.mpSettings.ScaleColumnInfo;
            for (int i = 0; i < columnInfo.Length; i++)
            {
                DataGridViewColumn col = this.ctlScalesList.Columns[columnInfo[i].Name];
                if(col == null)
                {
                    string msg = string.Format(CultureStrings.ColumnNotFound, columnInfo[i].Name);
                    MPException ex = new MPException(msg);
                    QuaneRen.Globals.Log.Write(ex, MPLogInfoHolder.GetLogInfo(LogEventCodes.ScaleManager.Error));
                    QuaneRen.Globals.Forms.MPMessage.ShowError(msg);

                    return;
                }
                col.Visible = columnInfo[i].Visible;
                col.Width = columnInfo[i].Width;
                // The grid raises ColumnWidthChanged and ColumnDisplayIndexChanged when these
                // values change, so any handler attached to them, such as the save handlers below,
                // runs during this loop.
                col.DisplayIndex = i;
            }
        }
        
        /// <summary>
        /// Every width change saves the whole layout, not only the resized column.
        /// </summary>
        private void ctlScalesList_ColumnWidthChanged(object sender, System.Windows.Forms.DataGridViewColumnEventArgs e)
        {
            this.SaveScaleGridLayout();
        }

        /// <summary>
        /// Builds the array indexed by DisplayIndex so that the saved order is the visual order
        /// that UpdateScaleColumns reapplies. For example, a column at Columns[3] that is shown
        /// first is stored in slot 0.
        /// </summary>
        private void SaveScaleGridLayout()
        {
            MPSettings.ColumnInfo[] columnInfo = new MPSettings.ColumnInfo[ctlScalesList.Columns.Count];
            for (int i = 0; i< this.ctlScalesList.Columns.Count; i++)
            {
                DataGridViewColumn col = this.ctlScalesList.Columns[i];
                // A grid's DisplayIndex values are distinct and run from 0 to Count-1, so each
                // slot is filled exactly once.
                columnInfo[col.DisplayIndex] = new MPSettings.ColumnInfo(col.Name, col.Visible, col.Width);
            }
            this.mpSettings.SaveScaleGridLayout(columnInfo);
        }

        private void ctlScalesList_ColumnDisplayIndexChanged(object sender, DataGridViewColumnEventArgs e)
        {
            this.SaveScaleGridLayout();
        }

        /// <summary>
        /// Changes from the column dialog reach the grid and the settings only when it closes with
        /// OK; any other result leaves the grid untouched.
        /// </summary>
        private void OnScaleGridParam()
        {
            ScaleColumnsForm dlg = new ScaleColumnsForm();
            if (dlg.Execute(this.ctlScalesList.Columns) != DialogResult.OK)
                return;
            dlg.UpdateColumns(this.ctlScalesList.Columns);
            this.SaveScaleGridLayout();
        }

        /// <summary>
        /// Editing by double-click is allowed only while the sync manager is stopped and a scale is
        /// selected.
        /// </summary>
        private void ctlScalesList_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (this.syncManager.IsRunning)
                return;
            if (this.SelectedScaleID == DomainHelper.UndefinedID)
                return;
            this.OnEditScales();
        }

        /// <summary>
        /// Clears the error box and then shows the ScaleError text of the current row. A Position
        /// below 0 means the binding source has no current row, and a DBNull value also leaves the
        /// box empty.
        /// </summary>
        private void UpdateScaleError()
        {
            this.ctlScaleError.Text = "";
            if (this.scaleListBiSource.Position < 0)
                return;
            DataRowView curDataRow = (DataRowView)this.scaleListBiSource.Current;
            if (curDataRow[CST.Scale.ScaleError] is System.DBNull)
                this.ctlScaleError.Text = "";
            else
                this.ctlScaleError.Text = Convert.ToString(curDataRow[CST.Scale.ScaleError]);
        }

        /// <summary>
        /// Unlike editing, a single-scale sync is posted only while the sync manager is running. It
        /// reads ScaleID from the current row and posts a one-item command with clearBefore false;
        /// any failure is logged and shown to the user.
        /// </summary>
        private void OnScalesSync()
        {
            if(!this.syncManager.IsRunning)
            {
                return;
            }
            if (this.scaleListBiSource.Position < 0)
                return;
            try 
            {
                DataRowView curDataRow = (DataRowView)this.scaleListBiSource.Current;
                int scaleID = Convert.ToInt32(curDataRow[CST.Scale.ScaleID]);
                this.SendScaleSyncCmd(scaleID, false);
            }
            catch (Exception ex)
            {
                QuaneRen.Globals.Log.Write(ex, MPLogInfoHolder.GetLogInfo(LogEventCodes.ScaleManager.Error));
                QuaneRen.Globals.Forms.MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);
            }
        }

        private void btnScaleSync_Click(object sender, System.EventArgs e)
        {
            this.OnScalesSync();
        }

        /// <summary>
        /// Same as OnScalesSync, but it first asks for confirmation with a warning and posts
        /// clearBefore true; any answer other than Yes sends nothing.
        /// </summary>
        private void OnScalesSyncClear()
        {
            if(!this.syncManager.IsRunning)
            {
                return;
            }
            if (this.scaleListBiSource.Position < 0)
                return;
            DialogResult dres = QuaneRen.Globals.Forms.MPMessage.YesNoWarning(CultureStrings.ScaleClearAsk);
            if (dres != DialogResult.Yes)
                return;
            try 
            {
                DataRowView curDataRow = (DataRowView)this.scaleListBiSource.Current;
                int scaleID = Convert.ToInt32(curDataRow[CST.Scale.ScaleID]);
                this.SendScaleSyncCmd(scaleID, true);
            }
            catch (Exception ex)
            {
                QuaneRen.Globals.Log.Write(ex, MPLogInfoHolder.GetLogInfo(LogEventCodes.ScaleManager.Error));
                QuaneRen.Globals.Forms.MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);
            }
        }

        private void btnScaleSyncClear_Click(object sender, System.EventArgs e)
        {
            this.OnScalesSyncClear();
        }

        /// <summary>
        /// Wraps the single ID in a one-element array so the command has the same shape as the
        /// batches built by SendScalesSyncCmd.
        /// </summary>
        private void SendScaleSyncCmd(int scaleID, bool clearBefore)
        {
            ScaleSyncCmdItem[] scaleIDs = new ScaleSyncCmdItem[1]
                {new ScaleSyncCmdItem(scaleID, clearBefore)};
            Hashtable parameters = new Hashtable();
            parameters[QuaneRen.MP2003.Globals.SyncCommands.SyncScale] = scaleIDs;
            this.syncManager.PostCommand(
                SyncManager.SyncCommandType.cmdScaleSyncMgr, 
                parameters);
        }

        /// <summary>
        /// Builds one item per row in row order, all sharing the same clearBefore flag, and posts
        /// them as one command; an empty table posts nothing. For example, rows with ScaleIDs 4, 7
        /// and 9 and clearBefore true give items (4,true), (7,true) and (9,true).
        /// </summary>
        private void SendScalesSyncCmd(System.Data.DataTable dirScales, bool clearBefore)
        {
            if (dirScales.Rows.Count == 0)
            {
                return;
            }
            
            ScaleSyncCmdItem[] scaleIDs 
                = new ScaleSyncCmdItem[dirScales.Rows.Count];
            for(int i=0; i<dirScales.Rows.Count; i++)
            {
                scaleIDs[i] = new ScaleSyncCmdItem(
                    Convert.ToInt32(dirScales.Rows[i][CST.Scale.ScaleID]),
                    clearBefore);
            }
            Hashtable parameters = new Hashtable();
            parameters[QuaneRen.MP2003.Globals.SyncCommands.SyncScale] = scaleIDs;
            this.syncManager.PostCommand(
                SyncManager.SyncCommandType.cmdScaleSyncMgr, 
                parameters);
        }

        /// <summary>
        /// This handler and the ones after it only forward to the matching On... method or the
        /// service start and stop methods.
        /// </summary>
        private void menuItemScalesNew_Click(object sender, System.EventArgs e)
        {
            this.OnNewScales();
        }

        private void btnStart_Click(object sender, System.EventArgs e)
        {
            this.StartService();
        }

        private void btnStop_Click(object sender, System.EventArgs e)
        {
            this.StopService();
        }

        private void btnSettings_Click(object sender, System.EventArgs e)
        {
            this.OnSettings();
        }

        private void btnNewLog_Click(object sender, System.EventArgs e)
        {
            this.OnNewLog();
        }

        private void menuItemScalesEdit_Click(object sender, System.EventArgs e)
        {
            this.OnEditScales();
        }

        private void menuItemScalesDel_Click(object sender, System.EventArgs e)
        {
            this.OnDeleteScales();
        }

        private void menuItemScalesSync_Click(object sender, System.EventArgs e)
        {
            this.OnScalesSync();
        }

        private void menuItemScalesSyncClear_Click(object sender, System.EventArgs e)
        {
            this.OnScalesSyncClear();
        }
        #region Context menu support
        /// <summary>
        /// A right-click moves the tree selection to the clicked node, so the Selected...
        /// properties read by the context menu and its actions refer to that node and not to the
        /// one selected before.
        /// </summary>
        private void ctlSDeptList_NodeMouseClick(object sender, System.Windows.Forms.TreeNodeMouseClickEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                this.ctlSDeptList.SelectedNode = e.Node;
            }
        }

        /// <summary>
        /// Picks one of three strips for the tree: the short strip for the special areas, the area
        /// strip when no department is selected, and the department strip otherwise. New-scale and
        /// reload items are enabled only while sync is stopped; sync items are enabled only while
        /// it runs and the target has at least one active scale.
        /// </summary>
        private void UpdateContextMenu()
        {
            this.ctlSDeptList.ContextMenuStrip = null;

            int sareaID = this.SelectedSAreaID;
            int sdeptID = this.SelectedSDeptID;
            int scaleID = this.SelectedScaleID;

            // Both reload items are set on every call, whichever strip ends up attached.
            sdeptMenuItemSDeptReloadData.Enabled = !this.syncManager.IsRunning;
            sareaMenuItemSAreaReloadData.Enabled = !this.syncManager.IsRunning;

            // The Error, Disabled and ZerroSAreaID pseudo-areas get the short strip, which offers
            // only creating new scales.
            if( sareaID == ErrorScalesSAreaID ||
                sareaID == DisabledScalesSAreaID ||
                sareaID == ZerroSAreaID)
            {

                sareaShortMenuItemNewScales.Enabled = !this.syncManager.IsRunning;
                this.ctlSDeptList.ContextMenuStrip = sareaMenuStripShort;
            }
            else
            {
                if (sdeptID == DomainHelper.UndefinedID)
                {
                    this.sareaMenuItemNewScales.Enabled = !this.syncManager.IsRunning;
                    // Enabling the area sync item queries the active scales of the area each time
                    // the menu is updated, and the "clear" item simply mirrors it.
                    this.sareaMenuItemAreaSyncScales.Enabled = this.syncManager.IsRunning &&
                        this.mpSettings.GetSAreaActiveScales(sareaID).Rows.Count > 0;
                    this.sareaMenuItemAreaSyncScalesClear.Enabled = this.sareaMenuItemAreaSyncScales.Enabled;
                    this.ctlSDeptList.ContextMenuStrip = sareaMenuStrip;
                }
                else
                {
                    this.sdeptMenuItemNewScales.Enabled = !this.syncManager.IsRunning;
                    this.sdeptMenuItemDeptSync.Enabled = this.syncManager.IsRunning &&
                        this.mpSettings.GetSDeptActiveScales(sdeptID).Rows.Count > 0;
                    this.sdeptMenuItemDeptSyncClear.Enabled = this.sdeptMenuItemDeptSync.Enabled;

                    // The department strip also offers syncing the whole parent area, enabled by
                    // the area's own active-scale count.
                    this.sdeptMenuItemSAreaSync.Enabled = this.syncManager.IsRunning && 
                        this.mpSettings.GetSAreaActiveScales(sareaID).Rows.Count > 0;
                    this.sdeptMenuItemSAreaSyncClear.Enabled = this.sdeptMenuItemSAreaSync.Enabled;

                    this.ctlSDeptList.ContextMenuStrip = sdeptMenuStrip;
                }
            }
        }

        private void sareaShortMenuItemNewScales_Click(object sender, System.EventArgs e)
        {
            this.OnNewScales();
        }

        private void sareaMenuItemNewScales_Click(object sender, System.EventArgs e)
        {
            this.OnNewScales();
        }

        private void sareaMenuItemAreaSyncScales_Click(object sender, System.EventArgs e)
        {
            this.OnSAreaSync();
        }

        private void sareaMenuItemAreaSyncScalesClear_Click(object sender, System.EventArgs e)
        {
            this.OnSAreaSyncClear();
        }

        private void sdeptMenuItemNewScales_Click(object sender, System.EventArgs e)
        {
            this.OnNewScales();
        }

        private void sdeptMenuItemDeptSync_Click(object sender, System.EventArgs e)
        {
            this.OnSDeptSync();
        }

        private void sdeptMenuItemDeptSyncClear_Click(object sender, System.EventArgs e)
        {
            this.OnSDeptSyncClear();
        }

        private void sdeptMenuItemSAreaSync_Click(object sender, System.EventArgs e)
        {
            this.OnSAreaSync();
        }

        private void sdeptMenuItemSAreaSyncClear_Click(object sender, System.EventArgs e)
        {
            this.OnSAreaSyncClear();
        }
        /// <summary>
        /// Runs only while the sync manager is running and only for a regular area, not one of the
        /// three pseudo-areas. It posts a non-clearing batch of the area's active scales.
        /// MPDbException leads to a silent reconnect with no message, and any other exception is
        /// logged and shown.
        /// </summary>
        private void OnSAreaSync()
        {
            if (!this.syncManager.IsRunning)
            {
                return;
            }
            int sareaID = this.SelectedSAreaID;
            if (sareaID == ErrorScalesSAreaID ||
                    sareaID == DisabledScalesSAreaID 
                    || sareaID == ZerroSAreaID)
                return;
            try 
            {
                //Синхронизируем данные только для активных весоизмерителей
                System.Data.DataTable dirScales = this.mpSettings.GetSAreaActiveScales(sareaID);
                if (dirScales.Rows.Count == 0)
                    return;
                this.SendScalesSyncCmd(dirScales, false);
            }
            catch (MPDbException)
            {
                this.SilentReconnectToLocalDB();
            }
            catch (Exception ex)
            {
                QuaneRen.Globals.Log.Write(ex, MPLogInfoHolder.GetLogInfo(LogEventCodes.ScaleManager.Error));
                QuaneRen.Globals.Forms.MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);
            }
        }

        /// <summary>
        /// Same path as OnSAreaSync with clearBefore true; the emptiness check comes before the
        /// prompt, so no question is asked when there is nothing to sync.
        /// </summary>
        private void OnSAreaSyncClear()
        {
            if (!this.syncManager.IsRunning)
            {
                return;
            }
            int sareaID = this.SelectedSAreaID;
            if (sareaID == ErrorScalesSAreaID ||
                sareaID == DisabledScalesSAreaID 
                || sareaID == ZerroSAreaID)
                return;
            try 
            {
                //Синхронизируем данные только для активных весоизмерителей
                System.Data.DataTable dirScales = this.mpSettings.GetSAreaActiveScales(sareaID);
                if (dirScales.Rows.Count == 0)
                    return;
                DialogResult dres = QuaneRen.Globals.Forms.MPMessage.YesNoWarning(CultureStrings.SAreaClearAsk);
                if (dres != DialogResult.Yes)
                    return;
                this.SendScalesSyncCmd(dirScales, true);
            }
            catch (MPDbException)
            {
                this.SilentReconnectToLocalDB();
            }
            catch (Exception ex)
            {
                QuaneRen.Globals.Log.Write(ex, MPLogInfoHolder.GetLogInfo(LogEventCodes.ScaleManager.Error));
                QuaneRen.Globals.Forms.MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);
            }
        }

        /// <summary>
        /// Department counterpart of OnSAreaSync; UndefinedID means no department node is selected,
        /// and then nothing is posted.
        /// </summary>
        private void OnSDeptSync()
        {
            if (!this.syncManager.IsRunning)
            {
                return;
            }
            int sdeptID = this.SelectedSDeptID;
            if (sdeptID == DomainHelper.UndefinedID)
                return;
            try 
            {
                //Синхронизируем данные только для активных весоизмерителей
                System.Data.DataTable dirScales = this.mpSettings.GetSDeptActiveScales(sdeptID);
                if (dirScales.Rows.Count == 0)
                    return;
                this.SendScalesSyncCmd(dirScales, false);
            }
            catch (MPDbException)
            {
                this.SilentReconnectToLocalDB();
            }
            catch (Exception ex)
            {
                QuaneRen.Globals.Log.Write(ex, MPLogInfoHolder.GetLogInfo(LogEventCodes.ScaleManager.Error));
                QuaneRen.Globals.Forms.MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);
            }
        }

        /// <summary>
        /// Department counterpart of OnSAreaSyncClear: no prompt for an empty department, and only
        /// a Yes answer posts the clearing batch.
        /// </summary>
        private void OnSDeptSyncClear()
        {
            if (!this.syncManager.IsRunning)
            {
                return;
            }
            int sdeptID = this.SelectedSDeptID;
            if (sdeptID == DomainHelper.UndefinedID)
                return;
            try 
            {
                //Синхронизируем данные только для активных весоизмерителей
                System.Data.DataTable dirScales = this.mpSettings.GetSDeptActiveScales(sdeptID);
                if (dirScales.Rows.Count == 0)
                    return;
                DialogResult dres = QuaneRen.Globals.Forms.MPMessage.YesNoWarning(CultureStrings.SDeptClearAsk);
                if (dres != DialogResult.Yes)
                    return;

                this.SendScalesSyncCmd(dirScales, true);
            }
            catch (MPDbException)
            {
                this.SilentReconnectToLocalDB();
            }
            catch (Exception ex)
            {
                QuaneRen.Globals.Log.Write(ex, MPLogInfoHolder.GetLogInfo(LogEventCodes.ScaleManager.Error));
                QuaneRen.Globals.Forms.MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);
            }
        }
        #endregion Context menu support
        #region Old records support
        /// <summary>
        /// A manual run passes false, so scales are never rewritten, whereas the scheduled run
        /// passes the RewriteScales setting.
        /// </summary>
        private void menuItemClearOldRec_Click(object sender, System.EventArgs e)
        {
            DialogResult dres  = QuaneRen.Globals.Forms.MPMessage.YesNoQuestion(CultureStrings.ClearRecordsConfirm);
            if(dres != DialogResult.Yes)
                return;
            this.ClearOldRecords(false);
        }
        /// <summary>
        /// Следит за расписанием очистки старых записей
        /// </summary>
        private void CleanerObserver()
        {
            //Пересчитать следующее время операции при запуске сервиса
            this.RecalculateNextCleaningTime();
            // Loops until isCleanerTerminated is set by StopBaseCleaner; the flag is tested at the
            // top of each pass, so every continue below returns to that test.
            while(true)
            {	
                try
                {
                    if(this.isCleanerTerminated)
                    {
                        break;
                    }

                    Thread.Sleep(2000);
                    // Skips the pass while a cleaning is in progress; the same lock guards the
                    // start in ClearOldRecords and the abort in StopBaseCleaner.
                    lock(this.baseCleaner)
                    {
                        if(this.baseCleaner.IsRunning)
                        {
                            continue;
                        }
                    }
                    //--Timeout cleaning check
                    if(!this.syncManager.IsRunning)
                    {
                        // Scheduled cleaning happens only while the service runs, and
                        // nextCleaningTime is not recalculated while the service is stopped.
                        continue;
                    }
                    DateTime curTime = DateTime.Now;
                    // Not due yet, so check again after the next sleep.
                    if(this.nextCleaningTime > curTime)
                        continue;
                    TimeSpan span = curTime - this.nextCleaningTime;
					// Ten-minute window: with a due time of 02:00, a check at 02:03 (span 3)
					// cleans, while a check at 02:15 after a restart (span 15) only schedules the
					// next time. The time is recalculated first in both branches so that the same
					// due time cannot fire again.
					if(span.TotalMinutes >= 0 && span.TotalMinutes < 10)
                    {
                        this.RecalculateNextCleaningTime();
                        
                    		StartCleaningMessage msg = 
                    		    new StartCleaningMessage(this.ClearOldRecords);
                    		// ClearOldRecords changes form state, so it runs on the UI thread, and
                    		// Invoke blocks this thread until it returns; its argument is the
                    		// RewriteScales setting.
                    		this.Invoke(msg, new object[]{this.mpSettings.RewriteScales});
                    }
                    else
                    {
                        this.RecalculateNextCleaningTime();
                    }
                }
                catch(ThreadAbortException )
                {
                    //Ignoring expection because we have to this for stop
                }
                catch(Exception ex)
                {
                    // Any other error is logged and sent to the notify service, and the loop keeps
                    // running.
                    QuaneRen.Globals.Log.Write(ex, MPLogInfoHolder.GetLogInfo(LogEventCodes.ScaleManager.Error));
                    QuaneRen.Globals.NotifyService.AddMessage(ex);
                }
            }//--while(true)
        }

        /// <summary>
        /// Считает новое время для операции
        /// </summary>
        private void RecalculateNextCleaningTime()
        {
            // Called only from the observer thread in this file; the value is always computed from
            // the ArcScheduleParam settings.
            this.nextCleaningTime = 
                SchedulerCalculator.CalculateNextArcSession(
                    this.mpSettings.ArcScheduleParam
                    );
        } 

        /// <summary>
        /// Удаляет старые записи из БД
        /// </summary>
        private void ClearOldRecords(bool rewriteAllScales)
        {
            // A separate accessor is created for the cleaner and closed in the finally block on
            // every exit, including the early return when a cleaning is already running.
            IMPDataBase cleanerAccesor = 
                new MPBaseMediator();
            try 
            {
                bool hasErrors = false;
                bool isRun = false;
		        //If we find directories for force delete, we have to store them in array list
                ArrayList forceDelDirs = new ArrayList();
                try
                {
                    // If building the forced-delete list fails, the error is logged and notified
                    // and the cleaning goes on with an empty list.
                    forceDelDirs = this.ForceDelDirs;
                }
                catch(Exception ex)
                {
                    QuaneRen.Globals.Log.Write(ex, MPLogInfoHolder.GetLogInfo(LogEventCodes.ScaleManager.Error));
                    QuaneRen.Globals.NotifyService.AddMessage(ex);
                }
                // The check and the start happen under one lock, so the observer and a manual
                // request cannot start two cleanings.
                lock(this.baseCleaner)
                {
                    if(this.baseCleaner.IsRunning)
                    {//Если уже запущен, то уходим
                        return;
                    }
                    // Remembers whether the service was running so that it can be restarted only
                    // in that case at the end.
                    isRun = this.syncManager.IsRunning;
                    if (isRun)
                    {
                        QuaneRen.Globals.Log.Write(
                            CultureStrings.StopForOldRecCleaning,
                            QuaneRen.Globals.Log.MessageType.INFORM,
                            MPLogInfoHolder.GetLogInfo(LogEventCodes.ScaleManager.Info));
                        this.StopService();//Временно переводим в состояние остановки
                    }
                    // The form stays disabled during the cleaning, and the finally block enables
                    // it again.
                    this.Enabled = false;
                    cleanerAccesor.Open(null);
                    // The same LogPeriod value is passed for both period parameters; IsRunning
                    // right after Execute tells whether the cleaner is still working and must be
                    // waited on.
                    this.baseCleaner.Execute(this.mpSettings.LogPeriod, this.mpSettings.LogPeriod, cleanerAccesor, forceDelDirs);
                    hasErrors = this.baseCleaner.IsRunning;
                }
                this.UpdateInfoWindowsState();
                // Polls every 200 ms under the lock and pumps messages with DoEvents, so the form
                // keeps repainting while this loop runs on the UI thread.
                while(hasErrors)
                {
                    Application.DoEvents();
                    lock(this.baseCleaner)
                    {
                        hasErrors = this.baseCleaner.IsRunning;
                    }
                    Thread.Sleep(200);
                }
                // The last cleaning time is saved only when the cleaner reports no error, under a
                // lock on the settings object.
                lock(this.mpSettings)
                {
                    if (this.baseCleaner.HadError == false)
                    {
                        this.mpSettings.ArcOperLastTime = DateTime.Now;
                        this.mpSettings.SaveSettings();
                    }
                }
                // Must come before StartService, because RewriteAllScales returns at once while
                // the service is running.
                if(rewriteAllScales)
                    this.RewriteAllScales();
                if (isRun)
                    this.StartService();
            }
            catch (Exception ex)
            {
                QuaneRen.Globals.Log.Write(ex, MPLogInfoHolder.GetLogInfo(LogEventCodes.ScaleManager.Error));
                QuaneRen.Globals.NotifyService.AddMessage(ex);
            }
            finally
            {
                this.Enabled = true;
                cleanerAccesor.Close();
            }
        }
        /// <summary>
        /// Rewrites all scales
        /// </summary>
        private void RewriteAllScales()
        {
            // Marks every scale not in ScaleSyncDir status as ClearForced, saves each one and logs
            // one info line per scale; it does nothing while the sync manager runs.
            if (this.syncManager.IsRunning) 
                return;

            Scale[] scales = Domain.Scale.LoadAll(this.mpSettings.DBAccessor);
            foreach(Scale scl in scales)
            {
                if (scl.ScaleStatus != ScaleStatus.ScaleSyncDir)
                {
                    scl.ScaleStatus = ScaleStatus.ClearForced;
                    scl.Save();
                    String infoMessage = String.Format(CultureStrings.ScaleSetClearStatus, scl.ScaleName);
                    QuaneRen.Globals.Log.Write(infoMessage, QuaneRen.Globals.Log.MessageType.INFORM,
                        MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.Info));
                }
            }
        }

        /// <summary>
        /// Returns an empty list unless ClearIgnoredDirs and UsePump are set, the pump source is
        /// not RTSync and the mask is not blank; in that case it returns the ignored sales
        /// directories parsed from the mask.
        /// </summary>
        private System.Collections.ArrayList ForceDelDirs
        {
            get
            {
                //Если запрещено игнорирование директорий - выходим
                if(!this.mpSettings.ClearIgnoredDirs)
                {
                    return new System.Collections.ArrayList();
                }
                if(!this.mpSettings.UsePump)//Если не используем ленту(импорт) выходим
                {
                    return new System.Collections.ArrayList();
                }
                if(this.mpSettings.PumpSourceType == DBType.RTSync) //Такая лента вообще некаким образом не работает
                {
                    return new System.Collections.ArrayList();
                }
                if(this.mpSettings.PumpMask.Trim().Length == 0)
                {
                    return new System.Collections.ArrayList();
                }
                MaskParser parser = new MaskParser();
                parser.Open(this.mpSettings.PumpMask);
                return parser.IgnoredSalesDirs;
            }
        }
        #endregion Old records support
        #region CleanerThread
        /// <summary>
        /// Starts the thread that watches the cleaning schedule
        /// </summary>
        private void StartBaseCleaner()
        {
            try
            {
                // A second observer thread is not started while the previous one is alive; only a
                // warning is logged.
                if(baseCleanerThread != null && baseCleanerThread.IsAlive)
                {
                    QuaneRen.Globals.Log.Write(CultureStrings.CleaningIsRunning, 
                        QuaneRen.Globals.Log.MessageType.WARNING, 
                        MPLogInfoHolder.GetLogInfo(LogEventCodes.ScaleManager.Error));
                    return;
                }
                this.baseCleanerThread = new Thread(new ThreadStart(this.CleanerObserver));
                // A background thread does not keep the process alive when the form closes.
                this.baseCleanerThread.IsBackground = true;
                this.baseCleanerThread.Start();
            }
            catch(Exception ex)
            {
                QuaneRen.Globals.Log.Write(ex, MPLogInfoHolder.GetLogInfo(LogEventCodes.ScaleManager.Error));
                QuaneRen.Globals.NotifyService.AddMessage(ex);
            }
        }
        /// <summary>
        /// Stops the thread that watches the cleaning schedule
        /// </summary>
        private void StopBaseCleaner()
        {
            try
            {
                // With no cleaner object there is nothing to stop. Otherwise it aborts a running
                // cleaning under the shared lock and then raises the stop flag for the observer.
                if(this.baseCleaner == null)
                    return;
                lock(this.baseCleaner)
                {
                    if(this.baseCleaner.IsRunning)
                    {
                        this.baseCleaner.Abort();
                    }
                }
                this.isCleanerTerminated = true;
                // Join with a timeout plus DoEvents keeps the UI thread pumping messages, which an
                // observer blocked in Invoke needs in order to finish and exit.
                while(this.baseCleanerThread.IsAlive)
                {
                    Application.DoEvents();
                    this.baseCleanerThread.Join(100);
                }
            }
            catch(Exception ex)
            {
                QuaneRen.Globals.Log.Write(ex, MPLogInfoHolder.GetLogInfo(LogEventCodes.ScaleManager.Error));
            }
            finally
            {
                // Always resets the flag and drops the thread reference, so StartBaseCleaner can
                // create a fresh observer later.
                this.isCleanerTerminated = false;
                this.baseCleanerThread = null;
            }
        }
        #endregion CleanerThread
        private void menuItemSettings_Click(object sender, System.EventArgs e)
        {
            this.OnSettings();
        }
        #region DB events
        /// <summary>
        /// The change event may arrive off the UI thread, so the refresh is marshalled with Invoke;
        /// failures are only logged, with no dialog.
        /// </summary>
        private void OnSDeptHasChanges(object sender, System.EventArgs e)
        {
            try
            {
                SDeptUpdateMessage msg = 
                    new SDeptUpdateMessage(this.OnSDeptUpdateMessage);
                this.Invoke(msg);
            }
            catch(Exception ex)
            {
                QuaneRen.Globals.Log.Write(ex, MPLogInfoHolder.GetLogInfo(LogEventCodes.ScaleManager.Error));
            }
        }
        /// <summary>
        /// Remembers the selected scale, reloads the tree and list, and reselects it only after the
        /// reload; colours, error text and menus come last because they read the reloaded data and
        /// the restored selection.
        /// </summary>
        private void OnSDeptUpdateMessage()
        {
            int selectedScaleID = this.SelectedScaleID;
            this.FillSDeptList();
            this.LoadScalesList();
//--must be after loading list
            this.SelectScales(selectedScaleID, false);
            this.UpdateSDeptColor();
            this.UpdateScaleError();
            this.UpdateContextMenu();
        }
        #endregion DB events
        #region Info Messages
        private void MainForm_Load(object sender, System.EventArgs e)
        {
            this.StartNotifyObserver();
        }

        private void logInfoMenuItemClearMsg_Click(object sender, System.EventArgs e)
        {
            this.ClearLastLogMessage();
        }

        private void logInfoMenuItemCopyMsg_Click(object sender, System.EventArgs e)
        {
			// Passing true to SetDataObject keeps the copied message on the clipboard after the
			// application exits.
			System.Windows.Forms.Clipboard.SetDataObject(
                QuaneRen.Globals.NotifyService.LastMessage, true);
        }
        #endregion Info Messages
        
        #region Commands
        private void sdeptMenuItemSDeptReloadData_Click(object sender, EventArgs e)
        {
            this.OnSDeptReload();
        }

        /// <summary>
        /// Reload is allowed only while sync is stopped and only for a regular area; the checks are
        /// repeated here rather than relying on the menu's Enabled state, and a Yes answer is
        /// required.
        /// </summary>
        private void sareaMenuItemSAreaReloadData_Click(object sender, EventArgs e)
        {
            try 
            {
                if (!this.syncManager.IsRunning)
                {
                    int sareaID = this.SelectedSAreaID;
                    if(sareaID == ErrorScalesSAreaID || 
                        sareaID == DisabledScalesSAreaID 
                        || sareaID == ZerroSAreaID)
                        return;
                    DialogResult dres = QuaneRen.Globals.Forms.MPMessage.YesNoWarning(CultureStrings.SAreaReloadConfirm);
                    if (dres != DialogResult.Yes)
                        return;
                    this.mpSettings.ReloadSArea(sareaID);
                }
            }
            catch (Exception ex)
            {
                QuaneRen.Globals.Log.Write(ex, MPLogInfoHolder.GetLogInfo(LogEventCodes.ScaleManager.Error));
                QuaneRen.Globals.Forms.MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);
            }
        }

        /// <summary>
        /// Department counterpart of the area reload: sync must be stopped, a department must be
        /// selected and the user must confirm.
        /// </summary>
        private void OnSDeptReload()
        {
            try 
            {
                if (!this.syncManager.IsRunning)
                {
                    int sdeptID = this.SelectedSDeptID;
                    if (sdeptID == DomainHelper.UndefinedID)
                        return;
                    DialogResult dres = QuaneRen.Globals.Forms.MPMessage.YesNoWarning(CultureStrings.SDeptReloadConfirm);
                    if (dres != DialogResult.Yes)
                        return;
                    this.mpSettings.ReloadSDept(sdeptID);
                }
            }
            catch (Exception ex)
            {
                QuaneRen.Globals.Log.Write(ex, MPLogInfoHolder.GetLogInfo(LogEventCodes.ScaleManager.Error));
                QuaneRen.Globals.Forms.MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);
            }
        }
        #endregion

        private void ctlScalesList_RowEnter(object sender, DataGridViewCellEventArgs e)
        {
            // The binding source is moved to the entered row first, because UpdateScaleError reads
            // scaleListBiSource.Current.
            this.scaleListBiSource.Position = e.RowIndex;
            this.UpdateScaleError();
            this.UpdateScaleControls();
        }

        private void btnAbout_Click(object sender, System.EventArgs e)
        {
            this.OnAbout();
        }

        /// <summary>
        /// About activity dialog
        /// </summary>
        private void OnAbout()
        {
            // Any error while showing the About dialog is shown to the user and not logged.
            try
            {
                QuaneRen.MP2003.Globals.Forms.AboutForm about = new QuaneRen.MP2003.Globals.Forms.AboutForm();
                about.Execute(AppInfo.GetAppName(MPSettings.LocalSystemType));
            }
            catch(Exception ex)
            {
                QuaneRen.Globals.Forms.MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);
            }
        }
        /// <summary>
        /// Toolbar counterpart of menuItemClearOldRec_Click: the same question, then a cleaning
        /// without rewriting scales.
        /// </summary>
        private void btnClearOldRec_Click(object sender, System.EventArgs e)
        {
            DialogResult dres  = QuaneRen.Globals.Forms.MPMessage.YesNoQuestion(CultureStrings.ClearRecordsConfirm);
            if(dres != DialogResult.Yes)
                return;
            this.ClearOldRecords(false);        
        }
    }//--class
}//--namespace
