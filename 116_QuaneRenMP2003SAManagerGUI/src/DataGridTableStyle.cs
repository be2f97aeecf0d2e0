using System;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel;

namespace QuaneRen.MP2003.SAManager.GUI
{
    /// <summary>
    /// A table style whose grid lines default to black.
    /// </summary>
    public class DataGridTableStyle : System.Windows.Forms.DataGridTableStyle
    {
        public DataGridTableStyle()
        {
            this.GridLineColor = System.Drawing.Color.Black;
        }

        /// <summary>
        /// Mono's DataGrid starts editing the current cell (on Enter, a click, a key) whenever its list has rows or
        /// allows new ones; a read-only grid shows no new row, so over an empty list that allows new rows it edits a
        /// row that isn't there (GetCellBounds: IndexOutOfRange) and then commits it on Leave (NullReference). A
        /// read-only grid's list is told to allow no new rows, as the first commit does for its own read-only views
        /// (UpdateCashProfileForm's parameterDataView), so that it edits only rows that are there. A grid without a list
        /// (no article chosen for the packs' grid) ends on Leave the edit of a list it hasn't (NullReference; Windows does
        /// nothing then): it is lent an empty list for that Leave. Over a list that allows no new rows Mono's DataGrid moves
        /// to the first row added to an empty list before it builds that row (IndexOutOfRange, which the DataView swallows),
        /// so that the row never shows (a new article's first pack) and the grid, left "setting" its current cell, takes
        /// no later move: the grid is let go of that move and the list is refreshed once that row is there. Mono's
        /// DataGrid makes this style its current one while it binds a new list, before it builds that list's rows; told
        /// then, the list's reset moves the grid to a row it hasn't built (IndexOutOfRange) and the grid ignores every
        /// later move. So the list is told once the grid has bound it (DataSourceChanged).
        /// </summary>
        public override System.Windows.Forms.DataGrid DataGrid
        {
            get { return base.DataGrid; }
            set
            {
                if (base.DataGrid != null)
                {
                    base.DataGrid.DataSourceChanged -= new EventHandler(this.dataGrid_ListChanged);
                    base.DataGrid.BindingContextChanged -= new EventHandler(this.dataGrid_ListChanged);
                    base.DataGrid.ReadOnlyChanged -= new EventHandler(this.dataGrid_ListChanged);
                    base.DataGrid.Leave -= new EventHandler(this.dataGrid_Leave);
                    base.DataGrid.PreviewKeyDown -= new PreviewKeyDownEventHandler(this.dataGrid_PreviewKeyDown);
                }
                base.DataGrid = value;
                if (value != null)
                {
                    value.DataSourceChanged += new EventHandler(this.dataGrid_ListChanged);
                    value.BindingContextChanged += new EventHandler(this.dataGrid_ListChanged);
                    value.ReadOnlyChanged += new EventHandler(this.dataGrid_ListChanged);
                    value.Leave += new EventHandler(this.dataGrid_Leave);
                    value.PreviewKeyDown += new PreviewKeyDownEventHandler(this.dataGrid_PreviewKeyDown);
                    if (settingDataSourceField == null || !(bool)settingDataSourceField.GetValue(value))
                        this.dataGrid_ListChanged(value, EventArgs.Empty);
                }
            }
        }

        private static readonly System.Reflection.FieldInfo settingDataSourceField = typeof(System.Windows.Forms.DataGrid).GetField(
            "in_setdatasource", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);

        private static readonly System.Reflection.FieldInfo settingCurrentCellField = typeof(System.Windows.Forms.DataGrid).GetField(
            "setting_current_cell", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);

        private static readonly System.Reflection.FieldInfo listManagerField = typeof(System.Windows.Forms.DataGrid).GetField(
            "list_manager", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);

        /// <summary>Raised by the grid's OnLeave before it ends the edit of its list.</summary>
        private void dataGrid_Leave(object sender, EventArgs e)
        {
            System.Windows.Forms.DataGrid grid = (System.Windows.Forms.DataGrid)sender;
            if (listManagerField == null || grid.DataSource != null || listManagerField.GetValue(grid) != null || !grid.IsHandleCreated)
                return;
            object lent = new BindingContext()[new System.Collections.ArrayList()];
            listManagerField.SetValue(grid, lent);
            grid.BeginInvoke(new MethodInvoker(delegate
            {
                if (listManagerField.GetValue(grid) == lent)
                    listManagerField.SetValue(grid, null);
            }));
        }

        /// <summary>
        /// Mono's DataGrid moves its current cell on Tab and the arrow, page, Home and End keys; a grid without rows fails
        /// there (EnsureCellVisibility: IndexOutOfRange, which ends the program). A read-only grid without rows takes
        /// those keys as its own input, which it leaves alone, and Tab moves the focus on.
        /// </summary>
        private void dataGrid_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            System.Windows.Forms.DataGrid grid = (System.Windows.Forms.DataGrid)sender;
            if (!grid.ReadOnly || (grid.DataSource != null && grid.BindingContext != null &&
                grid.BindingContext[grid.DataSource, grid.DataMember].Count > 0))
                return;
            if (e.KeyCode == Keys.Tab && grid.FindForm() != null)
                grid.FindForm().SelectNextControl(grid, !e.Shift, true, true, true);
            e.IsInputKey = e.KeyCode == Keys.Tab || (e.KeyCode >= Keys.PageUp && e.KeyCode <= Keys.Down);
        }

        private void dataGrid_ListChanged(object sender, EventArgs e)
        {
            System.Windows.Forms.DataGrid grid = (System.Windows.Forms.DataGrid)sender;
            if (!grid.ReadOnly || grid.DataSource == null || grid.BindingContext == null)
            {
                this.WatchFirstRow(grid, null);
                return;
            }
            CurrencyManager manager = grid.BindingContext[grid.DataSource, grid.DataMember] as CurrencyManager;
            if (manager == null)
                return;
            if (manager.List is System.Data.DataView)
            {
                ((System.Data.DataView)manager.List).AllowNew = false;
                this.WatchFirstRow(grid, manager);
            }
            else if (manager.List is BindingSource)
                ((BindingSource)manager.List).AllowNew = false;
        }

        private System.Data.DataTable watchedTable;
        private System.Data.DataRowChangeEventHandler firstRowAdded;

        private void WatchFirstRow(System.Windows.Forms.DataGrid grid, CurrencyManager manager)
        {
            if (this.watchedTable != null)
                this.watchedTable.RowChanged -= this.firstRowAdded;
            this.watchedTable = manager == null ? null : ((System.Data.DataView)manager.List).Table;
            this.firstRowAdded = delegate(object sender, System.Data.DataRowChangeEventArgs e)
            {
                if (e.Action == System.Data.DataRowAction.Add && manager.Count == 1 && !grid.InvokeRequired)
                {
                    if (settingCurrentCellField != null)
                        settingCurrentCellField.SetValue(grid, false);
                    manager.Refresh();
                }
            };
            if (this.watchedTable != null)
                this.watchedTable.RowChanged += this.firstRowAdded;
        }

        /// <summary>
        /// Overridden only to attach the editor, so the designer offers the column types listed
        /// below.
        /// </summary>
        [Editor(typeof(DataGridColumnStylesCollectionEditor), typeof(UITypeEditor))]
        public override GridColumnStylesCollection GridColumnStyles {
            get {
                return base.GridColumnStyles;
            }
        }

        class DataGridColumnStylesCollectionEditor : CollectionEditor
        {
            public DataGridColumnStylesCollectionEditor(Type type) : base(type) { }
            protected override Type[] CreateNewItemTypes()
            {
                // These are the column types the designer can create. Any other type must be added
                // in code.
                return new Type[] { typeof(DataGridTextBoxColumn),
                                    typeof(DataGridBoolColumn),
                                    typeof(EnchancedColoredTextBoxColumn)};
            }
        }
    }
}
