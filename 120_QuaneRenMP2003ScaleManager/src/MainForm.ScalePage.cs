/*
 * Drives the scale page, the tray behaviour and the log tabs of the main form. The tree
 * ctlSDeptList holds three fixed root nodes (scales with errors, disabled scales, all scales),
 * followed by sales-area roots with sales-department children rebuilt from
 * mpSettings.SuppScaleSDept. Selecting a node sets a filter on scaleListBiSource, which is bound
 * to the tblScales table loaded by LoadScalesList. Creating, editing and deleting a scale goes
 * through ScalesForm and the Scale domain class, then reloads the list, reselects the row and
 * recolours the tree; all three are refused while syncManager.IsRunning. Status events from sync
 * and pump are handed to a delegate's BeginInvoke and then marshalled onto the UI thread with
 * Invoke, while GetSyncParam and GetPumpParam pack settings into Hashtables keyed by DBConst
 * names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.SyncService;
using QuaneRen.MP2003.SyncService.ScalesSyncManager;
using QuaneRen.MP2003.ScaleManager.Domain;
using QuaneRen.Globals.Forms;
using QuaneRen.Devices;

namespace QuaneRen.MP2003.ScaleManager
{
    public partial class MainForm : Form
    {
        #region event handlers

        /// <summary>
        /// Any tab change reloads the logs, whichever tab became selected; the finally block
        /// restores the default cursor even if RefreshLog throws.
        /// </summary>
        private void tabControlMain_SelectedIndexChanged(object sender, EventArgs e)
        {
            TabControl ctl = sender as TabControl;
            if (ctl == null) return;
        
            try
            {
                Cursor.Current = Cursors.WaitCursor;
               
                RefreshLog();
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        #region log tab

        /// <summary>
        /// Each log grid re-lays out only its own columns when its control is resized.
        /// </summary>
        private void ctlSyncLog_Resize(object sender, EventArgs e)
        {
            LogSyncGridResize();
        }

        private void ctlPumpLog_Resize(object sender, EventArgs e)
        {
            LogPumpGridResize();
        }


        private void ctlScaleMgrLog_Resize(object sender, EventArgs e)
        {
            LogScaleMgrGridResize();
        }

        /// <summary>
        /// All three log "update" buttons call the same RefreshLog, so pressing any one of them
        /// refreshes every log.
        /// </summary>
        private void btnUpdateLogScaleMgr_Click(object sender, EventArgs e)
        {
            RefreshLog();
        }

        private void btnUpdateLogPump_Click(object sender, EventArgs e)
        {
            RefreshLog();
        }

        private void btnUpdateLogScaleSync_Click(object sender, EventArgs e)
        {
            RefreshLog();
        }
        #endregion

        /// <summary>
        /// The event is not handled on the raising thread: the delegate's BeginInvoke runs
        /// OnAsyncInfoChanged on a thread-pool thread, so the raiser returns without waiting for
        /// the UI.
        /// </summary>
        private void OnInfoChanged(object sender, InfoEventArgs args)
        {
            AsyncInfoMessage msg = new AsyncInfoMessage(OnAsyncInfoChanged);
            msg.BeginInvoke(args, null, null);
        }

        /// <summary>
        /// This runs off the UI thread, so the labels are set through Invoke, which blocks until
        /// the UI thread has run ShowSyncStatus or ShowDataPumpStatus; roles other than these two
        /// are ignored.
        /// </summary>
        private void OnAsyncInfoChanged(InfoEventArgs args)
        {
            if (args.Role == RoleType.ScaleSyncManager)
            {
                InfoMessage msg = new InfoMessage(ShowSyncStatus);
                Invoke(msg, new object[] { args.Info });
            }
            if (args.Role == RoleType.PumpManager)
            {
                InfoMessage msg = new InfoMessage(ShowDataPumpStatus);
                Invoke(msg, new object[] { args.Info });
            }
        }

        /// <summary>
        /// Only a successful ExportSalesArea action switches the stored sync start type to Auto; a
        /// failure to save is logged, not shown, so the sync action itself is unaffected.
        /// </summary>
        private void OnSyncAction(object sender, SyncActionEventArgs args)
        {
            if (args.ActionType == SyncActionType.ExportSalesArea && args.IsSuccessful)
            {
                try
                {
                    mpSettings.SaveSyncStartType(SyncStartType.Auto);
                }
                catch (Exception e)
                {
                    QuaneRen.Globals.Log.Write(e, MPLogInfoHolder.GetLogInfo(LogEventCodes.ScaleManager.General));
                }
            }
        }

        private void ShowSyncStatus(string msg)
        {
            ctlSyncInfo.Text = CultureStrings.ScaleInfoCaption + msg;
        }

        private void ShowDataPumpStatus(string msg)
        {
            ctlPumpInfo.Text = CultureStrings.PumpInfoCaption + msg;
        }

        /// <summary>
        /// Returns null when sync is disabled, so callers must read null as "sync off";
        /// ScaleSyncManual is true only when ScaleSendType is Manual.
        /// </summary>
        private Hashtable GetSyncParam()
        {
            if (!mpSettings.UseSync) return null;

            Hashtable param = new Hashtable();

            param[DBConst.SalesArea] = mpSettings.SalesArea;
            param[DBConst.ScaleSyncManual] = (mpSettings.ScaleSendType == ScaleSendType.Manual);
            param[DBConst.ScaleHaltReloadCycles] = mpSettings.ScaleHaltReloadCycles;
            param[DBConst.CollectScalesStat] = mpSettings.CollectScalesStat;

            return param;
        }

        /// <summary>
        /// Returns null when the pump is disabled.
        /// </summary>
        private Hashtable GetPumpParam()
        {
            if (!mpSettings.UsePump) return null;

            Hashtable param = new Hashtable();
            // The fresh Hashtable is discarded at once, so every key below is written into
            // whatever table PumpDBParam returns, alongside the entries it already holds.
            param = mpSettings.PumpDBParam;
            param[DBConst.MaskFileName] = mpSettings.PumpMask;
            param[DBConst.PumpUpdateType] = mpSettings.PumpDirUpdateType;
            param[DBConst.PumpPingTime] = mpSettings.PumpPingTime;
            param[DBConst.PacketSize] = mpSettings.PumpPacketSize;
            param[DBConst.PumpErrorTime] = mpSettings.PumpErrorBlockingTime;
            param[DBConst.PumpExportType] = mpSettings.PumpDataExportType;
            param[DBConst.PumpChannelType] = mpSettings.PumpChannelType;
            param[DBConst.SystemName] = mpSettings.LocalSystemName;
            

            param[DBConst.PumpReplyTimeout] = mpSettings.PumpReplyTimeout;
            param[DBConst.PumpServerLocation] = mpSettings.PumpDSLocation;
            param[DBConst.SalesArea] = mpSettings.SalesArea;
            param[DBConst.PumpNumReconnect] = mpSettings.PumpNumReconnect;
            param[DBConst.PumpPacketsInterval] = mpSettings.PumpPacketsInterval;
            param[DBConst.PumpDirMaxPackets] = mpSettings.PumpDirMaxPackets;
            // This flag and the ones below are fixed values here and do not come from the
            // settings.
            param[DBConst.PumpSendOnlySales] = false;

            param[DBConst.RoleType] = RoleType.PumpManager; //основной источник типа системы
            param[DBConst.SystemType] = MPSettings.LocalSystemType; //локальный код системы для предыдущих версий
            param[DBConst.PumpCycleSrvDisconnect] = false;
            param[DBConst.PumpIsScheduled] = false;
            param[DBConst.UseSAreaMgr] = false;
            param[DBConst.PumpLicConnections] = GetLicConnections();
            param[DBConst.UseLoyaltyIntegration] = false;

            return param;
        }

        /// <summary>
        /// Builds a single entry under key 2 holding the configured scale count; GetPumpParam
        /// passes it as PumpLicConnections.
        /// </summary>
        private Dictionary<int, int> GetLicConnections()
        { 
            Dictionary<int, int> connNetAccessTypesDict = new Dictionary<int, int>();
            connNetAccessTypesDict[2] = mpSettings.ScalesCount;

            return connNetAccessTypesDict;
        }
              

        /// <summary>
        /// Loops until a valid license provider exists for the scale manager's SystemID or the user
        /// declines. Each pass builds new license objects, so a license just installed through
        /// LicManagerExForm is read again on the next pass. On decline licNumScales is 0 and the
        /// result is false. On success it is license parameter 1 converted to int, and
        /// Convert.ToInt32 throws if that value is not numeric.
        /// </summary>
        private bool CheckLicense(out int licNumScales)
        {
            
            while (true)
            {
                QuaneRen.Globals.License.MPLicenseEx lic = new QuaneRen.Globals.License.MPLicenseEx();
                QuaneRen.MP2003.Globals.License.ScaleManagerLicProvider provider = new QuaneRen.MP2003.Globals.License.ScaleManagerLicProvider();
                if (lic.GetValidLicProviders(provider.SystemID).Length == 0)
                {
                    if (MPMessage.YesNoQuestion(CultureStrings.LicInstallQuestion) == DialogResult.Yes)
                    {
                        QuaneRen.Globals.Forms.LicManagerExForm licForm = new QuaneRen.Globals.Forms.LicManagerExForm();
                        licForm.Execute();
                        continue;
                    }
                    else
                    {
                        licNumScales = 0;
                        return false;
                    }
                }
                
                licNumScales = Convert.ToInt32(lic.ParamValue(provider.SystemID, 1));
                
                return true;
            }

        }


        

        /// <summary>
        /// Minimizing hides the form, leaving only the tray icon; any other window state makes the
        /// form visible again and returns it to the taskbar.
        /// </summary>
        private void MainForm_Move(object sender, EventArgs e)
        {
            if (WindowState == FormWindowState.Minimized)
            {
                //hide the app if it is minimized
                Visible = false;
                UpdateInfoWindowsState();
            }
            else
            {
                Visible = true;
                ShowInTaskbar = true;
            }
        }

        private void notifyIconMain_DoubleClick(object sender, EventArgs e)
        {
            OnRestoreForm();
        }

        private void trayMenuMaximize_Click(object sender, System.EventArgs e)
        {
            OnRestoreForm();
        }

        /// <summary>
        /// wasVisible must be captured before Visible is set to true, otherwise the lock check
        /// below would always see a visible form. Restoring from the hidden (tray) state after
        /// logon calls OnLock.
        /// </summary>
        private void OnRestoreForm()
        {
            bool wasVisible = Visible;

            //show the app and maximize it
            Visible = true;
            WindowState = FormWindowState.Maximized;
            Activate();

            //if app was minimized - lock it
            if (logonProceeded && !wasVisible)
            {
                OnLock();
            }

            UpdateInfoWindowsState();
        }


        #endregion

        #region scale page

        private void btnScalesNew_Click(object sender, EventArgs e)
        {
            OnNewScales();
        }

        private void btnScalesEdit_Click(object sender, EventArgs e)
        {
            OnEditScales();
        }

        private void btnScalesDel_Click(object sender, EventArgs e)
        {
            OnDeleteScales();
        }

        #region SDept list

        /// <summary>
        /// A root node's Tag is the area ID itself, and a department node takes its area from its
        /// parent's Tag. The special roots therefore yield their sentinel IDs (ZerroSAreaID,
        /// ErrorScalesSAreaID, DisabledScalesSAreaID). Tags are stored as strings and converted on
        /// every read.
        /// </summary>
        private int SelectedSAreaID
        {
            get
            {
                TreeNode node = this.ctlSDeptList.SelectedNode;
                if (node == null) return DomainHelper.UndefinedID;

                if (node.Level == 0) return Convert.ToInt32(node.Tag);
                return Convert.ToInt32(node.Parent.Tag);
            }
        }

        /// <summary>
        /// Only child nodes carry a department ID; no selection or a root selection yields
        /// UndefinedID.
        /// </summary>
        private int SelectedSDeptID
        {
            get
            {
                TreeNode node = this.ctlSDeptList.SelectedNode;
                if (node == null || node.Level == 0) return DomainHelper.UndefinedID;

                return Convert.ToInt32(node.Tag);
            }
        }

        private int SelectedScaleID
        {
            get
            {
                // Current is null when the filtered list is empty, which yields UndefinedID
                // instead of a cast of a missing row.
                DataRowView currentRow = (DataRowView)scaleListBiSource.Current;
                if (currentRow == null) return DomainHelper.UndefinedID;
                return Convert.ToInt32(currentRow[SyncConst.Scale.ScaleID]);
            }
        }

        /// <summary>
        /// This check and the two below identify the fixed roots by comparing their Tag with the
        /// sentinel area IDs.
        /// </summary>
        private bool AllSAreasNode(TreeNode node)
        {
            if (Convert.ToInt32(node.Tag) == ZerroSAreaID)
                return true;
            return false;
        }

        private bool BadScalesNode(TreeNode node)
        {
            if (Convert.ToInt32(node.Tag) == ErrorScalesSAreaID)
                return true;
            return false;
        }

        private bool DisabledScalesNode(TreeNode node)
        {
            if (Convert.ToInt32(node.Tag) == DisabledScalesSAreaID)
                return true;
            return false;
        }

        /// <summary>
        /// Searches only root nodes, so a department ID passed here would only match an area whose
        /// ID happens to be equal.
        /// </summary>
        private TreeNode GetSAreaNode(int sareaID)
        {
            foreach (TreeNode node in ctlSDeptList.Nodes)
            {
                if (sareaID == Convert.ToInt32(node.Tag))
                    return node;
            }

            return null;
        }

        /// <summary>
        /// Skips the three fixed roots, which never hold department children, and returns the first
        /// department whose Tag matches.
        /// </summary>
        private TreeNode GetSDeptNode(int sdeptID)
        {
            foreach (TreeNode sareaNode in ctlSDeptList.Nodes)
            {
                if (AllSAreasNode(sareaNode)|| BadScalesNode(sareaNode) || DisabledScalesNode(sareaNode))
                    continue;
                foreach (TreeNode sdeptNode in sareaNode.Nodes)
                    if (sdeptID == Convert.ToInt32(sdeptNode.Tag))
                        return sdeptNode;
            }

            return null;
        }

        /// <summary>
        /// Sorted insertion compares texts case-sensitively with the current culture and skips the
        /// positions named by the three special-node index constants. For example, with area nodes
        /// "B" and "D" present, adding "C" passes "B", stops at "D" and is inserted at D's index,
        /// giving B, C, D; a name sorting after all of them is appended.
        /// </summary>
        private void AddSAreaNode(TreeNode sareaNode, bool sort)
        {
            if (!sort)
            {
                ctlSDeptList.Nodes.Add(sareaNode);
                return;
            }

            for (int i = 0; i < ctlSDeptList.Nodes.Count; i++)
            {
                if (i == AllScalesNodeIndex
                    || i == ErrorScalesNodeIndex 
                    || i == DisablesScalesNodeIndex ) continue ;
                
                TreeNode node = ctlSDeptList.Nodes[i];
                if (string.Compare(node.Text, sareaNode.Text, false) > 0)
                {
                    ctlSDeptList.Nodes.Insert(i, sareaNode);
                    return;
                }
            }

            ctlSDeptList.Nodes.Add(sareaNode);
        }

        /// <summary>
        /// Same sorted insertion as AddSAreaNode, but among the department children of one area;
        /// there are no special positions to skip.
        /// </summary>
        private void AddSDeptNode(TreeNode parentNode, TreeNode childNode, bool sort)
        {
            if (!sort || parentNode.Nodes.Count == 0)
            {
                parentNode.Nodes.Add(childNode);
                return;
            }

            for (int i = 0; i < parentNode.Nodes.Count; i++)
            {
                TreeNode node = parentNode.Nodes[i];
                if (string.Compare(node.Text, childNode.Text, false) > 0)
                {
                    parentNode.Nodes.Insert(i, childNode);
                    return;
                }
            }

            parentNode.Nodes.Add(childNode);
        }

        /// <summary>
        /// Works in three phases: it creates the fixed roots when the tree is empty, removes nodes
        /// whose IDs are gone from SuppScaleSDept, then adds departments from the table that are
        /// not yet in the tree.
        /// </summary>
        private void FillSDeptList()
        {
            
            // The fixed roots are created only once, in the order errors, disabled, all, with
            // images 0, 1 and 2; later calls keep them.
            if (ctlSDeptList.Nodes.Count == 0)
            {
                TreeNode nodeErrorScales = new TreeNode(CultureStrings.ScalesWithErrorNodeName);
                nodeErrorScales.Tag = ErrorScalesSAreaID.ToString();
                nodeErrorScales.ImageIndex = 0;
                nodeErrorScales.SelectedImageIndex = nodeErrorScales.ImageIndex;
                ctlSDeptList.Nodes.Add(nodeErrorScales);

                TreeNode nodeDisableScales = new TreeNode(CultureStrings.DisableScalesNodeName);
                nodeDisableScales.Tag = DisabledScalesSAreaID.ToString();
                nodeDisableScales.ImageIndex = 1;
                nodeDisableScales.SelectedImageIndex = nodeDisableScales.ImageIndex;
                ctlSDeptList.Nodes.Add(nodeDisableScales);

                TreeNode nodeAllScales = new TreeNode(CultureStrings.AllScalesNodeName);
                nodeAllScales.Tag = ZerroSAreaID.ToString();
                nodeAllScales.ImageIndex = 2;
                nodeAllScales.SelectedImageIndex = nodeAllScales.ImageIndex;
                ctlSDeptList.Nodes.Add(nodeAllScales);
            }

            DataTable tblSDepts = mpSettings.SuppScaleSDept;

            // Stale nodes are collected first and removed after the loops, because removing nodes
            // from a collection while foreach enumerates it would break the enumeration.
            ArrayList delSAreaNodes = new ArrayList();
            ArrayList delSDeptNodes = new ArrayList();

            //Удялаем из списка SDept точки-подразделения, которых нет в базе
            foreach (TreeNode sareaNode in ctlSDeptList.Nodes)
            {
                if (AllSAreasNode(sareaNode) || BadScalesNode(sareaNode) || DisabledScalesNode(sareaNode))
                    continue;

                int sareaID = Convert.ToInt32(sareaNode.Tag);
                string filter = String.Format("{0}={1}", SyncConst.ScaleSArea.SAreaID, sareaID);
                // The area filter is an equality expression over the area ID column; no matching
                // row means the whole area node goes.
                DataRow[] dbRows = tblSDepts.Select(filter);
                
                if (dbRows.Length == 0)
                {
                    delSAreaNodes.Add(sareaNode);
                    continue;
                }

                foreach (TreeNode sdeptNode in sareaNode.Nodes)
                {
                    int sdeptID = Convert.ToInt32(sdeptNode.Tag);

                    filter = String.Format("{0}={1}", SyncConst.ScaleSDept.SDeptID, sdeptID);
                    dbRows = tblSDepts.Select(filter);

                    if (dbRows.Length == 0)
                    {
                        delSDeptNodes.Add(sdeptNode);
                        break;
                    }
                }
            }

            //Удаляем SDept
            foreach (TreeNode node in delSAreaNodes)
                ctlSDeptList.Nodes.Remove(node);

            // Each stale department node collected above is passed to Remove on every root's child
            // collection.
            for (int i = 0; i < ctlSDeptList.Nodes.Count; i++)
            {
                foreach (TreeNode node in delSDeptNodes)
                    ctlSDeptList.Nodes[i].Nodes.Remove(node);
            }

            
            //Добавляем SDepts из базы
            foreach (DataRow dbRow in tblSDepts.Rows)
            {
                int sareaID = Convert.ToInt32(dbRow[SyncConst.ScaleSArea.SAreaID]);
                int sdeptID = Convert.ToInt32(dbRow[SyncConst.ScaleSDept.SDeptID]);

                if (GetSDeptNode(sdeptID) != null)
                    continue;

                string sdeptName = Convert.ToString(dbRow[SyncConst.ScaleSDept.SDeptName]);
                string sareaName = Convert.ToString(dbRow[SyncConst.ScaleSArea.SAreaName]);

                TreeNode sareaNode = GetSAreaNode(sareaID);
                if (sareaNode == null)
                {
                    sareaNode = new TreeNode(sareaName);
                    sareaNode.Tag = sareaID.ToString();
                    sareaNode.ImageIndex = 3;
                    sareaNode.SelectedImageIndex = sareaNode.ImageIndex;

                    AddSAreaNode(sareaNode, true);
                }

                TreeNode sdeptNode = new TreeNode(sdeptName);
                sdeptNode.Tag = sdeptID.ToString();
                sdeptNode.ImageIndex = 4;
                sdeptNode.SelectedImageIndex = sdeptNode.ImageIndex;
                sdeptNode.NodeFont = new Font(ctlSDeptList.Font, FontStyle.Regular);

                AddSDeptNode(sareaNode, sdeptNode, true);
            }
            
            // Only when nothing is selected yet does the first root become selected, which fires
            // AfterSelect and so applies a filter.
            if (ctlSDeptList.Nodes.Count > 0 && this.ctlSDeptList.SelectedNode == null)
                ctlSDeptList.SelectedNode = ctlSDeptList.Nodes[0];

            ctlSDeptList.ExpandAll();
        }

        #endregion

        #region Scales

        /// <summary>
        /// Replaces tblScales with a fresh load and rebinds the grid through scaleListBiSource, so
        /// any row objects held from the previous table no longer belong to the bound data.
        /// </summary>
        private void LoadScalesList()
        {
            tblScales = mpSettings.LoadScales();
            
            scaleListBiSource.DataSource = this.tblScales;
            this.ctlScalesList.DataSource = scaleListBiSource;
        }

        private void ctlScalesList_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Header rows have a negative index and get no formatting.
            if (e.RowIndex < 0) return;

            DataRowView row = scaleListBiSource[e.RowIndex] as DataRowView;

            //расцветка
            int errNum = Convert.ToInt32(row[SyncConst.Scale.ErrorNum]);
            bool isActive = Convert.ToBoolean(row[SyncConst.Scale.IsActive]);

            // Error colour wins over warning because it is assigned last. For example, an inactive
            // scale with ErrorNum 3 gets ColorError, and an active scale with ErrorNum 0 stays
            // white.
            Color color = Color.White;
            if (!isActive) color = ColorWarning;
            if (errNum != 0) color = ColorError;
            e.CellStyle.BackColor = color;

            //Преобразования:
            //код->текст, 

            //номер порта+тип
            if (string.Compare(ctlScalesList.Columns[e.ColumnIndex].DataPropertyName, SyncConst.Scale.PortNumber, true) == 0)
            {
                // The port type is parsed case-insensitively from its text column; Enum.Parse
                // throws on text that names no PortType member. COM port 3 shows as "COM3", TCP
                // with address A and port 4001 as "TCP A:4001", and any other type shows blank.
                PortType portType = (PortType)Enum.Parse(typeof(PortType), Convert.ToString(row[SyncConst.Scale.PortType]), true);
                int portNumber = Convert.ToInt32(row[SyncConst.Scale.PortNumber]);
                string address = Convert.ToString(row[SyncConst.Scale.PortAddress]);
                e.Value = "";

                if (portType == PortType.COM)
                {
                    e.Value = portType.ToString() + portNumber.ToString();
                }
                
                if (portType == PortType.TCP)
                {
                    e.Value = string.Format("{0} {1}:{2}",
                                          portType.ToString(),
                                          address,
                                          portNumber.ToString()
                                         );
                }
                
            }

            // The boolean IsActive column is shown as localized active or inactive text.
            if (string.Compare(ctlScalesList.Columns[e.ColumnIndex].DataPropertyName, SyncConst.Scale.IsActive, true) == 0)
            {
                if (isActive)
                    e.Value = CultureStrings.ScalesActiveInfo;
                else
                    e.Value = CultureStrings.ScalesNotActiveInfo;
            }


           
            //последняя синхронизация
            if (string.Compare(ctlScalesList.Columns[e.ColumnIndex].DataPropertyName, SyncConst.Scale.LastSyncTime, true) == 0)
            {
                // Last sync time is stored as a log-format string. DBNull, blank text, or text
                // that LogToDate turns into DateTime(0) all show empty; anything else shows as
                // dd.MM.yyyy HH:mm:ss. The early returns are safe only because this is the last
                // block.
                object val = row[SyncConst.Scale.LastSyncTime];
                if (val is DBNull)
                {
                    e.Value = "";
                    return;
                }

                string log = Convert.ToString(val).Trim();
                if (log.Length == 0)
                {
                    e.Value = "";
                    return;
                }

                DateTime dt = QuaneRen.Globals.DateTimeHelper.LogToDate(log);
                if (dt == new DateTime(0))
                {
                    e.Value = "";
                    return;
                }

                e.Value = dt.ToString("dd.MM.yyyy HH:mm:ss");
            }
             
            

        }

        #endregion

        #endregion

        #region methods

        /// <summary>
        /// The filter is chosen by the selected node, in this order: "all" clears it; "errors"
        /// shows rows with a null SDeptID or ErrorNum &gt; 0; "disabled" shows IsActive = 0; an
        /// area root filters by SAreaID; a department filters by SDeptID. The finally block
        /// refreshes buttons, error display and context menu even if setting the filter throws.
        /// </summary>
        private void UpdateSelectedSDept()
        {
            try
            {
                int sareaID = SelectedSAreaID;
                int sdeptID = SelectedSDeptID;

                if (sareaID == ZerroSAreaID)
                {
                    scaleListBiSource.Filter = "";
                }
                else
                    if (sareaID == ErrorScalesSAreaID)
                    {
                        scaleListBiSource.Filter = string.Format("{0}=null or {1}>0", SyncConst.Scale.SDeptID, SyncConst.Scale.ErrorNum);
                    }
                    else
                        if (sareaID == DisabledScalesSAreaID)
                        {
                            scaleListBiSource.Filter = string.Format("{0}=0", SyncConst.Scale.IsActive);
                        }
                        else
                            if (sareaID != DomainHelper.UndefinedID && sdeptID == DomainHelper.UndefinedID)
                            {
                                scaleListBiSource.Filter = String.Format("{0}={1}", SyncConst.ScaleSDept.SAreaID, sareaID);
                            }
                            else
                                if (sdeptID != DomainHelper.UndefinedID)
                                {
                                    scaleListBiSource.Filter = String.Format("{0}={1}", SyncConst.ScaleSDept.SDeptID, sdeptID);
                                }
                                else
                                    scaleListBiSource.Filter = "";
            }
            finally
            {
                UpdateScaleControls();
                UpdateScaleError();
                UpdateContextMenu();
            }
        }

        /// <summary>
        /// New, edit and delete are blocked while sync runs, while viewing data only needs a
        /// selected scale. The menu items copy the button states, so they must be assigned after
        /// the buttons.
        /// </summary>
        private void UpdateScaleControls()
        {
            int scaleID = SelectedScaleID;

            bool canEdit = (scaleID != DomainHelper.UndefinedID);

            this.btnScalesNew.Enabled = !syncManager.IsRunning;

            this.btnScalesEdit.Enabled = !syncManager.IsRunning && canEdit;
            this.btnScalesDel.Enabled = !syncManager.IsRunning && canEdit;
            this.btnScalesViewData.Enabled = canEdit;

            this.menuItemScalesNew.Enabled = btnScalesNew.Enabled;
            this.menuItemScalesEdit.Enabled = btnScalesEdit.Enabled;
            this.menuItemScalesDel.Enabled = btnScalesDel.Enabled;
            this.menuItemScalesViewData.Enabled = btnScalesViewData.Enabled;


            /*Синхронизация*/
            if (syncManager.IsRunning && scaleListBiSource.Position >= 0 && mpSettings.UseSync)
            {
                // The sync buttons are live only while sync runs, a row is current and sync is
                // enabled. Manual sync also needs an active scale not already syncing and a
                // prepared manager; clearing an error needs an active scale and a prepared
                // manager.
                DataRowView currentRow = scaleListBiSource.Current as DataRowView;
                int localScaleID = Convert.ToInt32(currentRow[SyncConst.Scale.ScaleID]);
                bool isActive = Convert.ToBoolean(currentRow[SyncConst.Scale.IsActive]);

                //Кнопка ручной синхронизации

                btnScaleSync.Enabled = isActive
                    && !syncManager.IsScaleRunning(localScaleID)
                    && syncManager.IsScaleSyncManagerPrepared;

                //Кнопка сброса ошибки синхронизации
                btnScaleSyncClear.Enabled = isActive
                    && syncManager.IsScaleSyncManagerPrepared;

                this.menuItemScalesSync.Enabled = btnScaleSync.Enabled;
                this.menuItemScalesSyncClear.Enabled = btnScaleSyncClear.Enabled;
                }
            else
            {
                btnScaleSyncClear.Enabled = false;
                btnScaleSync.Enabled = false;

                menuItemScalesSync.Enabled = false;
                menuItemScalesSyncClear.Enabled = false;
            }

            
        }

        private void ctlSDeptList_AfterSelect(object sender, TreeViewEventArgs e)
        {
            UpdateSelectedSDept();
        }

        /// <summary>
        /// The dialog is pre-filled with the selected area and department, and a null result means
        /// the user cancelled. After saving, the list is reloaded so the new row exists before
        /// SelectScales looks for it.
        /// </summary>
        private void OnNewScales()
        {
            if (syncManager.IsRunning) return;

            try
            {
                ScalesForm form = new ScalesForm();
                Scale newScale = form.CreateScales(mpSettings, SelectedSAreaID, SelectedSDeptID);
                if (newScale == null) return;

                newScale.Save();

                LoadScalesList();
                SelectScales(newScale.ScaleID, false);
                
                UpdateSDeptColor();
            }
            catch (Exception e)
            {
                QuaneRen.Globals.Log.Write(e, MPLogInfoHolder.GetLogInfo(LogEventCodes.ScaleManager.General));
                MPMessage.ShowErrorEx(CultureStrings.ScalesCreatingErr, e);
            }
        }

        /// <summary>
        /// Editing is refused without a selected scale. The saved scale is then reselected in the
        /// reloaded list so the grid keeps pointing at it.
        /// </summary>
        private void OnEditScales()
        {
            if (syncManager.IsRunning) return;

            if (SelectedScaleID == DomainHelper.UndefinedID)
            {
                MPMessage.ShowInfo(CultureStrings.ScalesNotSelected);
                return;
            }


            try
            {
                ScalesForm form = new ScalesForm();
                Scale newScale = form.EditScales(mpSettings, SelectedScaleID);
                if (newScale == null) return;

                newScale.Save();

                LoadScalesList();
                SelectScales(newScale.ScaleID, false);

                UpdateSDeptColor();
            }
            catch (Exception e)
            {
                QuaneRen.Globals.Log.Write(e, MPLogInfoHolder.GetLogInfo(LogEventCodes.ScaleManager.General));
                MPMessage.ShowErrorEx(CultureStrings.ScalesEditingErr, e);
            }
        }

        private void OnDeleteScales()
        {
            if (syncManager.IsRunning) return;

            try
            {
                int scaleID = SelectedScaleID;

                if (scaleID == DomainHelper.UndefinedID)
                {
                    MPMessage.ShowWarning(CultureStrings.ScalesNotSelected);
                    return;
                }

                // The scale is loaded only to put its name in the confirmation text, before
                // anything is deleted.
                Scale scale = new Scale(mpSettings.DBAccessor, scaleID);
                
                string confirmDel = string.Format(CultureStrings.ConfirmScaleDel, scale.ScaleName);
                if (MPMessage.YesNoWarning(confirmDel) != DialogResult.Yes) return;

                Domain.Scale.Delete(mpSettings.DBAccessor, scaleID);
                LoadScalesList();
                // UpdateSelectedSDept reapplies the filter and refreshes the buttons, since the
                // deleted row was the current one.
                UpdateSelectedSDept();
                UpdateSDeptColor();
            }
            catch (Exception e)
            {
                QuaneRen.Globals.Log.Write(e, MPLogInfoHolder.GetLogInfo(LogEventCodes.ScaleManager.General));
                MPMessage.ShowErrorEx(CultureStrings.ScalesDeletingErr, e);
            }
        }

        /// <summary>
        /// Loads the scale to find its department node and gives up if that department is not in
        /// the tree.
        /// </summary>
        private void SelectScales(int scaleID, bool forceSelect)
        {
            if (scaleID == DomainHelper.UndefinedID) return;

            Scale scale = new Scale(mpSettings.DBAccessor, scaleID);

            TreeNode sdeptNode = GetSDeptNode(scale.SDeptID);
            if (sdeptNode == null) return;

            int sdeptID = SelectedSDeptID;
            int sareaID = SelectedSAreaID;
            // Tree selection is forced whenever the selected root is anything but "all" and
            // differs from the scale's area, which includes the error and disabled roots. For
            // example, viewing area 5 while the scale is in area 7 selects its department node and
            // applies that filter.
            if (sareaID != ZerroSAreaID && sareaID != scale.SAreaID)
                forceSelect = true;

            if (forceSelect)
            {
                ctlSDeptList.SelectedNode = sdeptNode;
                UpdateSelectedSDept();
            }

            // Linear search over the filtered view; if the scale is filtered out, Position stays
            // where it was.
            for (int i = 0; i < scaleListBiSource.Count; i++)
            {
                DataRowView viewRow = scaleListBiSource[i] as DataRowView;
                if (scaleID == Convert.ToInt32(viewRow[SyncConst.Scale.ScaleID]))
                {
                    scaleListBiSource.Position = i;
                    break;
                }
            }

            UpdateScaleControls();
            UpdateScaleError();
        }

        #endregion

        /// <summary>
        /// Each log grid updates its selected-message display whenever its current cell changes.
        /// </summary>
        private void ctlScaleMgrLog_CurrentCellChanged(object sender, EventArgs e)
        {
            UpdateScaleMgrLogSelectedMessage();
        }

        private void ctlPumpLog_CurrentCellChanged(object sender, EventArgs e)
        {
            UpdatePumpLogSelectedMessage();
        }

        private void ctlSyncLog_CurrentCellChanged(object sender, EventArgs e)
        {
            UpdateSyncLogSelectedMessage();
        }

     }
}
