/*
 * Sorts the List<T> behind a BindingSource in place when a grid column header is clicked, using a
 * caller-supplied comparison that takes the column index. The column and direction are kept
 * between calls, so Sort can reapply them after the data is reloaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace QuaneRen.MP2003.CommonUnits.UserInterface
{
    /// <summary>
    /// Сравнение двух строк списка по колонке с индексом columnIndex.
    /// </summary>
    public delegate int GridComparison<T>(T x, T y, int columnIndex);

    /// <summary>
    /// Сортирует список источника данных таблицы по щелчку на заголовке колонки: повторный
    /// щелчок на той же колонке меняет направление.
    /// </summary>
    public class GridViewSorter<T>
    {
        private DataGridView grid;
        private GridComparison<T> comparison;
        private BindingSource source;
        private int sortedColumn = -1;
        private bool ascending = true;

        public GridViewSorter(DataGridView grid, GridComparison<T> comparison, BindingSource source)
        {
            if (grid == null)
                throw new ArgumentNullException("grid");
            if (comparison == null)
                throw new ArgumentNullException("comparison");
            if (source == null)
                throw new ArgumentNullException("source");
            this.grid = grid;
            this.comparison = comparison;
            this.source = source;
            foreach (DataGridViewColumn column in grid.Columns)
                column.SortMode = DataGridViewColumnSortMode.Programmatic;
            grid.ColumnHeaderMouseClick += new DataGridViewCellMouseEventHandler(grid_ColumnHeaderMouseClick);
        }

        private void grid_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Clicking column 2 twice sorts ascending and then descending; clicking column 3 after
            // that starts ascending again.
            ascending = e.ColumnIndex == sortedColumn ? !ascending : true;
            sortedColumn = e.ColumnIndex;
            Sort();
        }

        /// <summary>
        /// Сортирует список заново по выбранной колонке (например, после загрузки).
        /// </summary>
        public void Sort()
        {
            List<T> list = source.DataSource as List<T>;
            // Nothing is sorted until a header has been clicked, or when the data source is not a
            // List<T>.
            if (list == null || sortedColumn < 0)
                return;
            int column = sortedColumn;
            bool up = ascending;
            // The column and direction are copied into locals that the delegate captures, and
            // descending order comes from negating the comparison's result.
            list.Sort(delegate(T x, T y)
            {
                int result = comparison(x, y, column);
                return up ? result : -result;
            });
            // Sorting in place raises no list-change events, so the grid is told to reread its
            // rows.
            source.ResetBindings(false);
            foreach (DataGridViewColumn gridColumn in grid.Columns)
                gridColumn.HeaderCell.SortGlyphDirection = SortOrder.None;
            grid.Columns[column].HeaderCell.SortGlyphDirection = up ? SortOrder.Ascending : SortOrder.Descending;
        }
    }
}
