using System.Windows.Forms;

namespace QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls
{
    /// <summary>
    /// Таблица только для просмотра и выбора строк: без добавления и правки строк в самой таблице.
    /// </summary>
    public class EnhancedDataGridView : DataGridView
    {
        public EnhancedDataGridView()
        {
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            ReadOnly = true;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            RowHeadersVisible = false;
        }

        /// <summary>Выбрана хотя бы одна строка.</summary>
        public bool AreThereSelectedRows
        {
            get { return SelectedRows.Count > 0; }
        }
    }
}
