/*
 * Edits a mask dataset that MaskParser opens and saves, on three tabs built on the same
 * MaskDataset. The first tab lists front directories with Sales = 0 and their fields, the second
 * lists back directories with Sales = 1 and their fields, and the third lists back directories by
 * the Sales filter chosen in backFilter. Every binding source is re-pointed at the parser's
 * dataset each time a mask is opened. Directory and field changes go through the parser or edit
 * dialogs, and the grids are then refreshed through RefreshMaskData. ApplyChange runs before every
 * save, check or unsaved-changes prompt, so grid edits reach the dataset before HasChanges or the
 * parser reads it.
 */
namespace QuaneRen.MP2003.Mask
{
    using System;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;

    using QuaneRen.Globals;
    using QuaneRen.Globals.DataGridStyles;

    public partial class MainForm : Form
    {
        /// <summary>
        /// False until the first OpenMask(string) succeeds; OpenMask() asks about unsaved changes
        /// only once a mask is open.
        /// </summary>
        private bool maskIsOpen;
        /// <summary>
        /// Holds the loaded dataset; its Mask replaces the mask field on every open, and its name
        /// tables feed the code page list and the field type columns.
        /// </summary>
        MaskParser maskParser = new MaskParser();
        /// <summary>
        /// One check window is created for the form's whole life; CheckMask brings it forward if it
        /// is shown, otherwise runs it again.
        /// </summary>
        CheckForm checkForm = new CheckForm();

        /// <summary>
        /// Builds the controls and column styles, and shows the splash. Opening the mask waits for
        /// Load; if Init throws AppExitException the form closes, and the splash is closed in every
        /// case.
        /// </summary>
        public MainForm()
        {
            InitializeComponent();

            Globals.Forms.SplashForm splash = new QuaneRen.MP2003.Globals.Forms.SplashForm();
            splash.Execute(CultureStrings.MaskEditorName);
            splash.StatusText = CultureStrings.LoadMask;

            if (!FileSettings.IsSettingsExist())
            {
                // With no settings file yet, the last mask defaults to DefaultMask.msk beside the
                // executable, so Init has a path to try before it asks the user.
                FileSettings.SetParameter("LastMask", AppDomain.CurrentDomain.BaseDirectory + "DefaultMask.msk");
            }
            // The column styles must exist before any mask is bound, because ResizeGrid and the
            // colour handlers read them.
            InitGrid();
            // Mono's DataGrid takes a current row only once its window exists: the mask is opened on Load.
            Load += delegate { try { Init(); } catch (AppExitException) { Close(); } finally { splash.Close(); } };
        }

        /// <summary>
        /// Replaces the designer's column styles with coded ones for all six table styles. Each
        /// field style puts Description first, so ResizeGrid stretches Description to the free
        /// width; in the directory grids the stretched column is the single name column.
        /// </summary>
        private void InitGrid()
        {
            backArticleStyle.GridColumnStyles.Clear();
            var dir = new ColoredTextBoxColumn();
            dir.HeaderText = CultureStrings.Dir;
            dir.MappingName = "BackDirName";
            dir.ShowSelect = true;
            backArticleStyle.GridColumnStyles.AddRange(new DataGridColumnStyle[] { dir });

            frontArticleStyle.GridColumnStyles.Clear();
            dir = new ColoredTextBoxColumn();
            dir.HeaderText = CultureStrings.Dir;
            dir.MappingName = "FrontDirName";
            dir.ShowSelect = true;
            frontArticleStyle.GridColumnStyles.AddRange(new DataGridColumnStyle[] { dir });

            backFieldsStyle.GridColumnStyles.Clear();
            var fieldName = new ColoredTextBoxColumn();
            fieldName.HeaderText = CultureStrings.FieldName;
            fieldName.MappingName = "FieldName";
            fieldName.ShowSelect = true;
            fieldName.Width = 110;
            var description = new ColoredTextBoxColumn();
            description.HeaderText = CultureStrings.Description;
            description.MappingName = "Description";
            description.NullText = "";
            description.ShowSelect = true;
            // Shows FieldType through the parser's list of type names rather than as the stored
            // value.
            var fieldType = new NameViewColumn(maskParser.FieldTypeNames);
            fieldType.HeaderText = CultureStrings.FieldType;
            fieldType.MappingName = "FieldType";
            fieldType.ShowSelect = true;
            backFieldsStyle.GridColumnStyles.AddRange(new DataGridColumnStyle[] { description, fieldName, fieldType });

            frontArticleFieldStyle.GridColumnStyles.Clear();
            fieldName = new ColoredTextBoxColumn();
            fieldName.HeaderText = CultureStrings.FieldName;
            fieldName.MappingName = "FieldName";
            fieldName.ShowSelect = true;
            fieldName.Width = 110;
            // Every column of the front-field grid asks OnNeedBackroundForArticleField for its
            // cell brush, so a whole row is coloured, not one cell.
            fieldName.NeedBackground += OnNeedBackroundForArticleField;
            description = new ColoredTextBoxColumn();
            description.HeaderText = CultureStrings.Description;
            description.MappingName = "Description";
            description.NullText = "";
            description.ShowSelect = true;
            description.NeedBackground += OnNeedBackroundForArticleField;
            fieldType = new NameViewColumn(maskParser.FieldTypeNames);
            fieldType.HeaderText = CultureStrings.FieldType;
            fieldType.MappingName = "FieldType";
            fieldType.ShowSelect = true;
            fieldType.NeedBackground += OnNeedBackroundForArticleField;
            var defaultValue = new ColoredTextBoxColumn();
            defaultValue.HeaderText = CultureStrings.Default;
            defaultValue.MappingName = "Default";
            // Default shows its own null text for DBNull, unlike the Description columns, which
            // show nothing.
            defaultValue.NullText = "Пусто";
            defaultValue.ShowSelect = true;
            defaultValue.NeedBackground += OnNeedBackroundForArticleField;
            // Shows the linked field's FieldName through the BackFieldsFrontFields relation
            // instead of the raw id in FrontFieldId.
            var backFieldId = new RelationViewColumn("BackFieldsFrontFields", "FieldName");
            backFieldId.HeaderText = CultureStrings.FrontFieldId;
            backFieldId.MappingName = "FrontFieldId";
            backFieldId.ShowSelect = true;
            backFieldId.Width = 150;
            backFieldId.NeedBackground += OnNeedBackroundForArticleField;
            frontArticleFieldStyle.GridColumnStyles.AddRange(
                new DataGridColumnStyle[] { description, fieldName, fieldType, defaultValue, backFieldId });

            backSalesStyle.GridColumnStyles.Clear();
            dir = new ColoredTextBoxColumn();
            dir.HeaderText = CultureStrings.Dir;
            dir.MappingName = "BackDirName";
            dir.ShowSelect = true;
            backSalesStyle.GridColumnStyles.AddRange(new DataGridColumnStyle[] { dir });

            backSalesFieldsStyle.GridColumnStyles.Clear();
            fieldName = new ColoredTextBoxColumn();
            fieldName.HeaderText = CultureStrings.FieldName;
            fieldName.MappingName = "FieldName";
            fieldName.ShowSelect = true;
            fieldName.Width = 110;
            fieldName.NeedBackground += OnNeedBackroundForSalesFields;
            description = new ColoredTextBoxColumn();
            description.HeaderText = CultureStrings.Description;
            description.MappingName = "Description";
            description.NullText = "";
            description.ShowSelect = true;
            description.NeedBackground += OnNeedBackroundForSalesFields;
            fieldType = new NameViewColumn(maskParser.FieldTypeNames);
            fieldType.HeaderText = CultureStrings.FieldType;
            fieldType.MappingName = "FieldType";
            fieldType.ShowSelect = true;
            fieldType.NeedBackground += OnNeedBackroundForSalesFields;
            defaultValue = new ColoredTextBoxColumn();
            defaultValue.HeaderText = CultureStrings.Default;
            defaultValue.MappingName = "Default";
            defaultValue.NullText = "Пусто";
            defaultValue.ShowSelect = true;
            defaultValue.NeedBackground += OnNeedBackroundForSalesFields;
            // Mirror of the front-field grid. It follows the FrontFieldsBackFields relation from
            // BackFieldId, and its colour comes from the sales handler.
            backFieldId = new RelationViewColumn("FrontFieldsBackFields", "FieldName");
            backFieldId.HeaderText = CultureStrings.MarketDir;
            backFieldId.MappingName = "BackFieldId";
            backFieldId.ShowSelect = true;
            backFieldId.Width = 150;
            backFieldId.NeedBackground += OnNeedBackroundForSalesFields;
            backSalesFieldsStyle.GridColumnStyles.AddRange(
                new DataGridColumnStyle[] { description, fieldName, fieldType, defaultValue, backFieldId });
        }

        /// <summary>
        /// Called once from Load. It fills the code page list, then opens the mask named on the
        /// command line, else the last mask in the settings, else one chosen in a dialog. The back
        /// directory filter is set last.
        /// </summary>
        private void Init()
        {
            Text = Globals.AppInfo.CaptionTrademark + "  " + CultureStrings.MaskEditorName;

            // The code page combo is bound here, not in the designer, because its list comes from
            // the parser.
            codePage.DataSource = maskParser.CodePageNames;
            codePage.DisplayMember = "DisplayMember";
            codePage.ValueMember = "ValueMember";

            // Finds where the first argument starts in the raw command line. For "C:\a.exe"
            // C:\m.msk, args[0] is C:\a.exe (8 chars), plus 1 for the space and 2 for the quotes
            // gives 11, and Substring(11) is C:\m.msk. The raw line is used so an unquoted path
            // with spaces stays whole.
            int startPos = Environment.GetCommandLineArgs()[0].Length;
            if (Environment.GetCommandLineArgs().Length > 1)
            {
                startPos += 1;
            }
            if (Environment.CommandLine[0] == '"')
            {
                startPos += 2;
            }
            // With no argument and an unquoted executable, startPos equals the line's length, so
            // fileName is empty and File.Exists fails; the settings are tried next.
            string fileName = Environment.CommandLine.Substring(startPos, Environment.CommandLine.Length - startPos);
            // A quoted argument such as "C:\my m.msk" loses its first and last characters. Strings
            // of two characters or fewer are left as they are.
            if ((fileName.Length > 2) && fileName[0] == '"')
            {
                fileName = fileName.Substring(1, fileName.Length - 2);
            }

            if (System.IO.File.Exists(fileName))
            {
                OpenMask(fileName);
            }
            else
            {
                // Const.MaskFileName is used only when the settings hold no LastMask.
                string mask = FileSettings.GetString(
                    "LastMask", 
                    Const.MaskFileName);

                if (System.IO.File.Exists(mask))
                {
                    OpenMask(mask);
                }
                else
                {
                    MessageBox.Show(CultureStrings.MaskFileNotFound, CultureStrings.ErrorCaption,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    if (openFileDialog.ShowDialog() != DialogResult.OK)
                    {
                        // Refusing the dialog ends start-up; the Load handler catches this and
                        // closes the form.
                        throw new AppExitException();
                    }
                    OpenMask(openFileDialog.FileName);
                }
            }

            ResizeAllGrid();
            // The index is set only now. The SetFilter inside OpenMask ran with index -1 and left
            // the back directory filter unset, so this call applies Sales = 0.
            backFilter.SelectedIndex = 0;
            SetFilter();
        }

        /// <summary>
        /// Fits the first column of each of the six grids to its current width.
        /// </summary>
        private void ResizeAllGrid()
        {
            ResizeGrid(frontArticleGrid);
            ResizeGrid(backDirsGrid);
            ResizeGrid(backFieldsGrid);
            ResizeGrid(frontArticleFieldsGrid);
            ResizeGrid(backSalesGrid);
            ResizeGrid(backSalesFieldsGrid);
        }

        /// <summary>
        /// Widens or narrows the first column so the columns fill the grid, leaving room for a
        /// visible vertical scrollbar and 4 pixels of border. For a 400 px grid with columns 150,
        /// 110 and 100 and a 17 px scrollbar, the result is 150 + 400 - 360 - 17 - 4 = 169. A
        /// result of zero or less leaves the column as it is. The grid must have at least one table
        /// style with one column.
        /// </summary>
        private void ResizeGrid(DataGrid grid)
        {
            int vScrollBarWidth = 0;
            foreach(Control item in grid.Controls)
            {
                VScrollBar vSB = item as VScrollBar;
                if (vSB != null)
                {
                    // A hidden scrollbar ends the search with a width of 0, so no room is kept for
                    // it.
                    if (!vSB.Visible)
                    {
                        break;
                    }
                    vScrollBarWidth = vSB.Width;
                    break;
                }
            }
            int sumWidthColumn = 0;
            foreach (System.Windows.Forms.DataGridColumnStyle item in
                grid.TableStyles[0].GridColumnStyles)
            {
                sumWidthColumn += item.Width;
            }
            int columnWidth = grid.TableStyles[0].GridColumnStyles[0].Width + 
                grid.Width - sumWidthColumn - vScrollBarWidth - 4;
            if (columnWidth > 0)
            {
                grid.TableStyles[0].GridColumnStyles[0].Width = columnWidth;
            }
        }

        /// <summary>
        /// Loads the file through the parser and swaps the new dataset into every binding source.
        /// It hooks row events on the new tables, syncs the fixed-state controls, records the path
        /// as the last mask and refreshes the grids.
        /// </summary>
        private void OpenMask(string fileName)
        {
            maskParser.Open(fileName);
            mask = maskParser.Mask;
            // Mono's related binding sources ask their parent for its current row while the
            // parent changes lists; they are let go and bound again around the change.
            DataGrid[] grids = { frontArticleGrid, frontArticleFieldsGrid, backSalesGrid, backSalesFieldsGrid, backDirsGrid, backFieldsGrid };
            // Each grid is detached and its binding source kept at the same index in gridSources;
            // the loop after the rebinding restores them in that pairing.
            object[] gridSources = Array.ConvertAll(grids, delegate(DataGrid grid) { object source = grid.DataSource; grid.DataSource = null; return source; });
            // The three child sources are detached before their parents change dataset, and
            // re-attached with DataMember only after every parent points at the new mask.
            frontDirsFrontFieldsBindingSource.DataSource = null;
            backSalesDirsBackFieldsBindingSource.DataSource = null;
            backDirsBackFieldsBindingSource.DataSource = null;
            articleDirsBindingSource.DataSource = mask;
            recivDataBackBindingSource.DataSource = mask;
            backDirsBindingSource.DataSource = mask;
            backSalesDirsBindingSource.DataSource = mask;
            backFields.DataSource = mask;
            frontFields.DataSource = mask;
            sendDataFrontBindingSource.DataSource = mask;
            frontDirsFrontFieldsBindingSource.DataSource = articleDirsBindingSource;
            frontDirsFrontFieldsBindingSource.DataMember = "FrontDirsFrontFields";
            backSalesDirsBackFieldsBindingSource.DataSource = backSalesDirsBindingSource;
            backSalesDirsBackFieldsBindingSource.DataMember = "BackDirsBackFields";
            backDirsBackFieldsBindingSource.DataSource = backDirsBindingSource;
            backDirsBackFieldsBindingSource.DataMember = "BackDirsBackFields";
            for (int i = 0; i < grids.Length; i++) grids[i].DataSource = gridSources[i];
            // Mono's DataGrid moves to the first row added to an empty list before it has built that row (IndexOutOfRange,
            // which the DataView swallows): the row isn't drawn and the grid's current row no longer moves. A grid over an
            // empty list is let go while a row is added; its list is refreshed (a related list follows its parent's first
            // row only then) and bound again after it.
            foreach (DataTable table in new DataTable[] { mask.FrontDirs, mask.FrontFields, mask.BackDirs, mask.BackFields })
            {
                // Before a row is added to any of the four tables, each attached grid whose list
                // is still empty is detached. A grid over a list that already has rows stays
                // attached.
                table.RowChanging += delegate(object sender, DataRowChangeEventArgs e)
                {
                    for (int i = 0; e.Action == DataRowAction.Add && i < grids.Length; i++)
                    {
                        if (grids[i].DataSource != null && ((BindingSource)gridSources[i]).Count == 0)
                            grids[i].DataSource = null;
                    }
                };
                // After any row change, each grid that is detached is refreshed and attached
                // again, so the new row appears and the grid is current on it. Grids that stay
                // attached are skipped.
                table.RowChanged += delegate(object sender, DataRowChangeEventArgs e)
                {
                    for (int i = 0; i < grids.Length; i++)
                    {
                        if (grids[i].DataSource != null)
                            continue;
                        ((BindingSource)gridSources[i]).CurrencyManager.Refresh();
                        grids[i].DataSource = gridSources[i];
                    }
                };
            }

            // Mirrors isFixed_CheckedChanged for the first current front directory, since binding
            // may not raise CheckedChanged after the swap.
            SetFixedButton.Enabled = isFixed.Checked;
            backDirForFront.Enabled = !isFixed.Checked;
            maskPathStatusLabel.Text = fileName;

            maskIsOpen = true;
            // The path is stored even when it came from the command line, so the next start with
            // no argument opens this mask.
            FileSettings.SetParameter("LastMask", fileName, false, "");
            RefreshMaskData();
        }

        /// <summary>
        /// Opens a mask chosen by the user. If changes are pending, Yes saves first, No discards
        /// them, and Cancel stops before the file dialog. A cancelled file dialog leaves the
        /// current mask open.
        /// </summary>
        private void OpenMask()
        {
            if (maskIsOpen)
            {
                ApplyChange();
                if (mask.HasChanges())
                {
                    DialogResult result = MessageBox.Show(CultureStrings.SaveQuest, CultureStrings.SaveCaption,
                        MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
                    if (result == DialogResult.Yes)
                    {
                        SaveMask();
                    }

                    if (result == DialogResult.Cancel)
                    {
                        return;
                    }
                }
            }

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                OpenMask(openFileDialog.FileName);
            }
        }

        /// <summary>
        /// Pending grid edits are committed first, so the parser saves the values shown.
        /// </summary>
        private void SaveMask()
        {
            ApplyChange();
            maskParser.Save();
        }

        /// <summary>
        /// The parser is called only when the dialog returns OK; otherwise only the edits are
        /// committed.
        /// </summary>
        private void SavAsMask()
        {
            ApplyChange();
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                maskParser.Save(saveFileDialog.FileName);
            }
        }

        /// <summary>
        /// Called after every change made through a dialog or the parser and on every tab switch.
        /// It re-applies the back directory filter, fits the columns and forces a redraw.
        /// </summary>
        private void RefreshMaskData()
        {
            SetFilter();
            ResizeAllGrid();
            // Mono's DataGrid doesn't draw again a row that a dialog changed after adding it (a second new field): the
            // grids are drawn again.
            foreach (DataGrid grid in new DataGrid[] { frontArticleGrid, frontArticleFieldsGrid, backSalesGrid, backSalesFieldsGrid, backDirsGrid, backFieldsGrid })
                grid.Invalidate();
        }

        /// <summary>
        /// Filters the third tab's directory list by backFilter: index 0 gives Sales = 0, index 1
        /// gives Sales = 1, and no selection (-1) keeps whatever filter is already set. It reads
        /// the grid's source, so the grid must be attached when this runs.
        /// </summary>
        private void SetFilter()
        {
            BindingSource bsBackDirs = (BindingSource)backDirsGrid.DataSource;
            if (backFilter.SelectedIndex == 0)
            {
                bsBackDirs.Filter = "Sales = 0";
            }
            else
            {
                if (backFilter.SelectedIndex == 1)
                {
                    bsBackDirs.Filter = "Sales = 1";
                }
            }
        }

        /// <summary>
        /// Commits the directory grids before the dataset is read. Each grid ends the edit in its
        /// first column and is then set to its own current row. The guards skip grids without a
        /// window yet or with an empty list. The field grids are read-only and change only through
        /// dialogs, so they are left out.
        /// </summary>
        private void ApplyChange()
        {
            frontArticleGrid.EndEdit(frontArticleGrid.TableStyles[0].GridColumnStyles[0], frontArticleGrid.CurrentRowIndex, false);
            if (frontArticleGrid.IsHandleCreated && articleDirsBindingSource.Count > 0) frontArticleGrid.CurrentRowIndex = frontArticleGrid.CurrentRowIndex;

            backSalesGrid.EndEdit(backSalesGrid.TableStyles[0].GridColumnStyles[0], backSalesGrid.CurrentRowIndex, false);
            if (backSalesGrid.IsHandleCreated && backSalesDirsBindingSource.Count > 0) backSalesGrid.CurrentRowIndex = backSalesGrid.CurrentRowIndex;

            // The read-only list of back directories has no edit to end: Mono's grid, empty before a directory was
            // added, keeps row 0 current and its edit flag on, and ending an edit there reads a row it hasn't laid out.
            if (!backDirsGrid.ReadOnly && backDirsGrid.CurrentRowIndex < backDirsBindingSource.Count) backDirsGrid.EndEdit(backDirsGrid.TableStyles[0].GridColumnStyles[0], backDirsGrid.CurrentRowIndex, false);
            if (backDirsGrid.IsHandleCreated && backDirsBindingSource.Count > 0) backDirsGrid.CurrentRowIndex = backDirsGrid.CurrentRowIndex;
        }

        /// <summary>
        /// Edits are committed before the check so it sees the values shown.
        /// </summary>
        private void CheckMask()
        {
            ApplyChange();
            if (checkForm.Visible)
            {
                checkForm.Activate();
            }
            else
            {
                checkForm.Execute(maskParser);
            }
        }

        /// <summary>
        /// Edits the fixed values of the current front directory. The parser supplies a table,
        /// FixedValuesForm edits it, and the returned table is written back under the same
        /// directory name. With no current row nothing happens.
        /// </summary>
        private void SetFixedValues()
        {
            BindingSource bsFrontDirs = (BindingSource)frontArticleGrid.DataSource;

            if (bsFrontDirs.Position == -1)
            {
                return;
            }

            MaskDataset.FrontDirsRow dirsRow = 
                (MaskDataset.FrontDirsRow)((DataRowView)bsFrontDirs.Current).Row;
            string frontDirName = dirsRow.FrontDirName;
            DataTable dataTable = maskParser.GetFixedValues(frontDirName, 0);
            FixedValuesForm fixedValues = new FixedValuesForm();
            dataTable = fixedValues.Execute(dataTable);
            maskParser.SetFixedValues(frontDirName, dataTable);
        }

        /// <summary>
        /// Merges the mask read from the update script into the open mask and shows the parser's
        /// report lines. A missing source mask gives an error box. Any exception is logged and
        /// shown, and the grids are not refreshed here.
        /// </summary>
        private void UpdateMask()
        {
            try
            {
                DBManager.Updater.ScriptFile script =
                    new QuaneRen.MP2003.DBManager.Updater.ScriptFile(Globals.DBConst.UpdateScriptFileName, true);
                MaskDataset updateMask = script.GetMask();
                // The script is closed once its mask has been read and before the merge.
                script.Close();
                if (updateMask == null)
                {
                    MessageBox.Show(CultureStrings.NoSourceMask, CultureStrings.ErrorCaption,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                string[] report = MaskParser.UpdateMask(updateMask, maskParser.Mask);

                ReportForm reportForm = new ReportForm();
                reportForm.Execute(report);
                reportForm.Close();
            }
            catch (Exception e)
            {
                Log.Write(e, this);
                MessageBox.Show(e.Message, CultureStrings.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Asks for a new back directory. The dialog's Sales choice starts from the third tab's
        /// filter, and an empty name adds nothing. A ConstraintException from the parser is
        /// reported as a directory that already exists.
        /// </summary>
        private void AddBackDir()
        {
            try
            {
                AddBackDir addBackDir = new AddBackDir();
                bool sales;
                string newBackDirName = addBackDir.Execute("", out sales, backFilter.SelectedIndex == 1);
                addBackDir.Close();
                if (newBackDirName != "")
                {
                    maskParser.AddBackDir(newBackDirName, sales);
                    RefreshMaskData();
                }
            }
            catch (ConstraintException)
            {
                MessageBox.Show(CultureStrings.BackDirAlreadyExist, CultureStrings.ErrorCaption,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Deletes the current back directory of the third tab by name after a Yes/No confirmation.
        /// With no current row nothing happens.
        /// </summary>
        private void DeleteBackDir()
        {
            BindingSource bsBackDirs = (BindingSource)backDirsGrid.DataSource;

            if (bsBackDirs.Position == -1)
            {
                return;
            }

            if (MessageBox.Show(CultureStrings.DeleteDir, CultureStrings.DeleteCaption,
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
            {
                return;
            }

            string backDirName = ((MaskDataset.BackDirsRow)((DataRowView)bsBackDirs.Current).Row).BackDirName;
            maskParser.DeleteBackDir(backDirName);
            RefreshMaskData();
        }

        /// <summary>
        /// Renames the current back directory and sets its Sales flag from the same dialog. A
        /// rename to a name already in use raises ConstraintException, which is reported as a
        /// duplicate.
        /// </summary>
        private void EditBackDir()
        {
            try
            {
                BindingSource bsBackDir = (BindingSource)backDirsGrid.DataSource;

                if (bsBackDir.Position == -1)
                {
                    return;
                }

                MaskDataset.BackDirsRow backDirsRow = (MaskDataset.BackDirsRow)((DataRowView)bsBackDir.Current).Row;
                AddBackDir addBackDir = new AddBackDir();
                bool sales;
                string newBackDirName = addBackDir.Execute(backDirsRow.BackDirName, out sales, backDirsRow.Sales);
                addBackDir.Close();
                if (newBackDirName != "")
                {
                    if (backDirsRow.BackDirName != newBackDirName)
                    {
                        // The child field rows are collected while the relation still matches them
                        // by the old name; each is then given the new name so the fields stay with
                        // the directory.
                        MaskDataset.BackFieldsRow[] backFieldsRows = backDirsRow.GetBackFieldsRows();
                        backDirsRow.BackDirName = newBackDirName;
                        foreach (MaskDataset.BackFieldsRow item in backFieldsRows)
                        {
                            item.BackDirName = newBackDirName;
                        }
                    }
                    // Sales is written even when the name is unchanged, so a flag-only edit still
                    // applies.
                    backDirsRow.Sales = sales;
                    RefreshMaskData();
                }
            }
            catch (ConstraintException)
            {
                MessageBox.Show(CultureStrings.BackDirAlreadyExist, CultureStrings.ErrorCaption,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Creates a field row through the parser for the current back directory and opens it in
        /// the field editor; then the grids are refreshed. With no current directory nothing
        /// happens.
        /// </summary>
        private void AddBackField()
        {
            BindingSource bsBackDir = (BindingSource)backDirsGrid.DataSource;

            if (bsBackDir.Position == -1)
            {
                return;
            }

            MaskDataset.BackDirsRow backDirsRow = (MaskDataset.BackDirsRow)((DataRowView)bsBackDir.Current).Row;
            EditFieldForm editField = new EditFieldForm();
            editField.Execute(maskParser, maskParser.NewBackField(backDirsRow.BackDirName));
            editField.Close();
            RefreshMaskData();
        }

        private void DeleteBackField()
        {
            BindingSource bsBackField = (BindingSource)backFieldsGrid.DataSource;

            if (bsBackField.Position == -1)
            {
                return;
            }

            if (MessageBox.Show(CultureStrings.DeleteField, CultureStrings.DeleteCaption,
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
            {
                return;
            }

            // The field is deleted by its BackFieldId, not by its position in the filtered view.
            int backFieldId = ((MaskDataset.BackFieldsRow)((DataRowView)bsBackField.Current).Row).BackFieldId;
            maskParser.DeleteBackField(backFieldId);
            RefreshMaskData();
        }

        private void EditBackField()
        {
            BindingSource bsBackField = (BindingSource)backFieldsGrid.DataSource;

            if (bsBackField.Position == -1)
            {
                return;
            }

            MaskDataset.BackFieldsRow backFieldsRow = (MaskDataset.BackFieldsRow)((DataRowView)bsBackField.Current).Row;
            EditFieldForm editField = new EditFieldForm();
            editField.Execute(maskParser, backFieldsRow);
            editField.Close();
            RefreshMaskData();
        }

        /// <summary>
        /// Opens the link editor for the current front field. backFields is narrowed to the fields
        /// of the back directory linked to the field's front directory and sorted by name. If no
        /// back directory is linked, the filter 1&lt;&gt;1 matches no rows, so nothing can be
        /// picked.
        /// </summary>
        private void EditArticleFrontField()
        {
            BindingSource bsFrontField = (BindingSource)frontArticleFieldsGrid.DataSource;

            if (bsFrontField.Position == -1)
            {
                return;
            }

            MaskDataset.FrontFieldsRow frontFieldsRow = (MaskDataset.FrontFieldsRow)((DataRowView)bsFrontField.Current).Row;
            if (frontFieldsRow.FrontDirsRow.IsBackDirNameNull())
            {
                backFields.Filter = "1<>1";
            }
            else
            {
                // Single quotes are doubled for the filter syntax: a name O'Neil becomes the
                // filter BackDirName = 'O''Neil'.
                backFields.Filter = string.Format("BackDirName = '{0}'", frontFieldsRow.FrontDirsRow.BackDirName.Replace("'", "''"));
            }
            backFields.Sort = "FieldName";

            SynchroArticleFields synchroFields = new SynchroArticleFields();

            synchroFields.Execute(bsFrontField, backFields, maskParser);
            synchroFields.Close();

        }

        /// <summary>
        /// Mirror of EditArticleFrontField for the sales tab: frontFields is narrowed to the front
        /// directory linked to the current back field's directory.
        /// </summary>
        private void EditSalesBackField()
        {
            BindingSource bsBackField = (BindingSource)backSalesFieldsGrid.DataSource;

            if (bsBackField.Position == -1)
            {
                return;
            }

            MaskDataset.BackFieldsRow backFieldsRow = (MaskDataset.BackFieldsRow)((DataRowView)bsBackField.Current).Row;
            if (backFieldsRow.BackDirsRow.IsFrontDirNameNull())
            {
                frontFields.Filter = "1<>1";
            }
            else
            {
                frontFields.Filter = string.Format("FrontDirName = '{0}'", backFieldsRow.BackDirsRow.FrontDirName.Replace("'", "''"));
            }
            frontFields.Sort = "FieldName";

            SynchroSaleFields synchroFields = new SynchroSaleFields();

            synchroFields.Execute(bsBackField, frontFields, maskParser);
            synchroFields.Close();
        }

        /// <summary>
        /// Colours rows of the front-field grid yellow when the field has no back field and is not
        /// set to use its default. Rows of a fixed directory are never coloured. For example,
        /// UseDefault true or a set BackFieldId gives no colour, while UseDefault false with no
        /// BackFieldId gives yellow.
        /// </summary>
        private void OnNeedBackroundForArticleField(object sender, ColoredTextBoxColumn.NeedBackgroundEventArgs e)
        {
            BindingSource bsFrontField = (BindingSource)frontArticleFieldsGrid.DataSource;

            if (bsFrontField.Position == -1)
            {
                return;
            }

            // RowNum indexes the binding source's filtered and sorted view, the same order the
            // grid draws.
            DataView dataView = (DataView)bsFrontField.List;
            MaskDataset.FrontFieldsRow frontFieldsRow = (MaskDataset.FrontFieldsRow)dataView[e.RowNum].Row;

            // A null Fixed counts as not fixed.
            if (!frontFieldsRow.FrontDirsRow.IsFixedNull() && frontFieldsRow.FrontDirsRow.Fixed)
            {
                return;
            }

            if (frontFieldsRow.IsUseDefaultNull() && frontFieldsRow.IsBackFieldIdNull())
            {
                e.Brush = new SolidBrush(Color.Yellow);
            }

            // A null UseDefault counts as false, so this test also covers every row caught by the
            // one before it.
            if (frontFieldsRow.IsUseDefaultNull() || !frontFieldsRow.UseDefault)
            {
                if (frontFieldsRow.IsBackFieldIdNull())
                {
                    e.Brush = new SolidBrush(Color.Yellow);
                }
            }
        }

        /// <summary>
        /// Same yellow rule for the sales field grid, with FrontFieldId in place of BackFieldId and
        /// no fixed-directory exception.
        /// </summary>
        private void OnNeedBackroundForSalesFields(object sender, ColoredTextBoxColumn.NeedBackgroundEventArgs e)
        {
            BindingSource bsBackField = (BindingSource)backSalesFieldsGrid.DataSource;

            if (bsBackField.Position == -1)
            {
                return;
            }

            DataView dataView = (DataView)bsBackField.List;
            MaskDataset.BackFieldsRow backFieldsRow = (MaskDataset.BackFieldsRow)dataView[e.RowNum].Row;

            if (backFieldsRow.IsUseDefaultNull() && backFieldsRow.IsFrontFieldIdNull())
            {
                e.Brush = new SolidBrush(Color.Yellow);
            }

            if (backFieldsRow.IsUseDefaultNull() || !backFieldsRow.UseDefault)
            {
                if (backFieldsRow.IsFrontFieldIdNull())
                {
                    e.Brush = new SolidBrush(Color.Yellow);
                }
            }
        }

        /// <summary>
        /// A fixed front directory takes its values from the fixed-values editor: the button is
        /// enabled and the back directory choice is disabled, and clearing the box reverses both.
        /// </summary>
        private void isFixed_CheckedChanged(object sender, EventArgs e)
        {
            SetFixedButton.Enabled = isFixed.Checked;
            backDirForFront.Enabled = !isFixed.Checked;
        }

        /// <summary>
        /// The click pushes the new Fixed value into the row, and the redraw lets the colour
        /// handler see it, since fixed directories lose their yellow rows.
        /// </summary>
        private void isFixed_Click(object sender, EventArgs e)
        {
            ApplyChange();
            frontArticleFieldsGrid.Refresh();
        }

        /// <summary>
        /// Shared Resize handler of all six grids; each fits its own first column.
        /// </summary>
        private void frontArticleGrid_Resize(object sender, EventArgs e)
        {
            if (sender is DataGrid)
            {
                ResizeGrid((DataGrid)sender);
            }
        }

        /// <summary>
        /// Grids are fitted again whenever the form is activated, since their widths may have
        /// changed while the form was inactive.
        /// </summary>
        private void MainForm_Activated(object sender, EventArgs e)
        {
            ResizeAllGrid();
        }

        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenMask();
        }

        /// <summary>
        /// Links the current front directory to the back directory chosen in the combo, through the
        /// parser rather than through the binding.
        /// </summary>
        private void backDirForFront_SelectionChangeCommitted(object sender, EventArgs e)
        {
            BindingSource bsFrontDirs = (BindingSource)frontArticleGrid.DataSource;

            if (bsFrontDirs.Position == -1)
            {
                return;
            }

            MaskDataset.FrontDirsRow dirsRow =
                (MaskDataset.FrontDirsRow)((DataRowView)bsFrontDirs.Current).Row;

            maskParser.SetFrontSourceDir(dirsRow.FrontDirName, (string)backDirForFront.SelectedValue);
        }

        /// <summary>
        /// Mirror for the sales tab: links the current back directory to the chosen front
        /// directory.
        /// </summary>
        private void frontDirForBack_SelectionChangeCommitted(object sender, EventArgs e)
        {
            BindingSource bsBackDirs = (BindingSource)backSalesGrid.DataSource;

            if (bsBackDirs.Position == -1)
            {
                return;
            }

            MaskDataset.BackDirsRow dirsRow =
                (MaskDataset.BackDirsRow)((DataRowView)bsBackDirs.Current).Row;

            maskParser.SetBackSourceDir(dirsRow.BackDirName, (string)frontDirForBack.SelectedValue);
        }

        private void backFilter_SelectionChangeCommitted(object sender, EventArgs e)
        {
            SetFilter();
        }

        /// <summary>
        /// Shared MouseDown handler: any click on a row, the right button included, makes that row
        /// current, so double-click, keys and context menu items act on it. A click off the rows,
        /// where HitTest gives -1, changes nothing.
        /// </summary>
        private void frontArticleGrid_MouseDown(object sender, MouseEventArgs e)
        {
            if (sender is DataGrid)
            {
                int row = ((DataGrid)sender).HitTest(e.X, e.Y).Row;

                if (row != -1)
                {
                    ((DataGrid)sender).CurrentRowIndex = row;
                }
            }
        }

        /// <summary>
        /// A double-click on the form itself also edits the current back directory of the third
        /// tab.
        /// </summary>
        private void MainForm_DoubleClick(object sender, EventArgs e)
        {
            EditBackDir();
        }

        /// <summary>
        /// Insert adds, Delete removes and Enter edits a back directory. Only the exact key counts,
        /// so a key with a modifier is ignored.
        /// </summary>
        private void backDirsGrid_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Insert)
            {
                AddBackDir();
            }

            if (e.KeyData == Keys.Delete)
            {
                DeleteBackDir();
            }

            if (e.KeyData == Keys.Enter)
            {
                EditBackDir();
            }
        }

        /// <summary>
        /// Bound to the directory context menu item that adds a back directory.
        /// </summary>
        private void editToolStripMenuItem3_Click(object sender, EventArgs e)
        {
            AddBackDir();
        }

        private void ToolStripMenuItem22_Click(object sender, EventArgs e)
        {
            EditBackDir();
        }

        private void ToolStripMenuItem11_Click(object sender, EventArgs e)
        {
            DeleteBackDir();
        }

        private void backDirsGrid_DoubleClick(object sender, EventArgs e)
        {
            EditBackDir();
        }

        private void backFieldsGrid_DoubleClick(object sender, EventArgs e)
        {
            EditBackField();
        }

        /// <summary>
        /// Insert adds, Delete removes and Enter edits a field of the current back directory.
        /// </summary>
        private void backFieldsGrid_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Insert)
            {
                AddBackField();
            }

            if (e.KeyData == Keys.Delete)
            {
                DeleteBackField();
            }

            if (e.KeyData == Keys.Enter)
            {
                EditBackField();
            }
        }

        private void ToolStripMenuItem31_Click(object sender, EventArgs e)
        {
            EditBackField();
        }

        private void ToolStripMenuItem32_Click(object sender, EventArgs e)
        {
            AddBackField();
        }

        private void ToolStripMenuItem33_Click(object sender, EventArgs e)
        {
            DeleteBackField();
        }

        private void editToolStripMenuItem_Click(object sender, EventArgs e)
        {
            EditSalesBackField();
        }

        private void backSalesFieldsGrid_DoubleClick(object sender, EventArgs e)
        {
            EditSalesBackField();
        }

        /// <summary>
        /// The sales field grid only edits links; it has no add or delete keys.
        /// </summary>
        private void backSalesFieldsGrid_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Enter)
            {
                EditSalesBackField();
            }
        }

        private void frontArticleFieldsGrid_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Enter)
            {
                EditArticleFrontField();
            }
        }

        private void frontArticleFieldsGrid_DoubleClick(object sender, EventArgs e)
        {
            EditArticleFrontField();
        }

        private void editToolStripMenuItem2_Click(object sender, EventArgs e)
        {
            EditArticleFrontField();
        }

        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveMask();
        }

        private void saveAsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SavAsMask();
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Same save prompt as OpenMask(): Yes saves and closes, No closes without saving, and
        /// Cancel keeps the form open.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            ApplyChange();
            if (mask.HasChanges())
            {
                DialogResult result = MessageBox.Show(CultureStrings.SaveQuest, CultureStrings.SaveCaption,
                    MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
                if (result == DialogResult.Yes)
                {
                    SaveMask();
                }

                if (result == DialogResult.Cancel)
                {
                    e.Cancel = true;
                }
            }
        }

        private void toolStripButton3_Click(object sender, EventArgs e)
        {
            CheckMask();
        }

        private void checkMaskToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CheckMask();
        }

        private void SetFixedButton_Click(object sender, EventArgs e)
        {
            SetFixedValues();
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Globals.Forms.AboutForm aboutForm = new QuaneRen.MP2003.Globals.Forms.AboutForm();
            aboutForm.Execute(CultureStrings.MaskEditorName);
            aboutForm.Close();
        }

        /// <summary>
        /// Each tab switch re-applies the filter and refits the grids of the tab now shown.
        /// </summary>
        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshMaskData();
        }

        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            OpenMask();
        }

        private void toolStripButton2_Click(object sender, EventArgs e)
        {
            SaveMask();
        }

        /// <summary>
        /// Menu entry for merging the mask from the update script into the open mask.
        /// </summary>
        private void UpdateMaskToolStripMenuItem_Click(object sender, EventArgs e)
        {
            UpdateMask();
        }

    }
}
