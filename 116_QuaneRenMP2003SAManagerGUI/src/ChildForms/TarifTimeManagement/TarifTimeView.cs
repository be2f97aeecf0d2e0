/*
 * Shows tariff times in a read-only DataGrid bound through a BindingSource and opens the tariff
 * time dialog for the presenter. The list setter and the dialog call are both run as delegates
 * through DoOperationTheViewThread.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.Views;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.TarifTimeManagement
{
    /// <summary>
    /// Grid view of tariff times (name, begin, end), after the account type view.
    /// </summary>
    public class TarifTimeView : ShowTemplateView, ITarifTimeView
    {
        private BindingSource tarifTimeBindingSource;

        public TarifTimeView()
        {
            InitializeComponent();
        }

        #region ITarifTimeView members

        public List<TarifTime> TarifTimeObjects
        {
            set
            {
                MethodInvoker setDataSource = () => { tarifTimeBindingSource.DataSource = value; };
                DoOperationTheViewThread(setDataSource);
            }
        }

        public TarifTime ChosenItem
        {
            get
            {
                // No current row, for example in an empty list, gives null.
                if (tarifTimeBindingSource.Position < 0)
                    return null;
                return (TarifTime)tarifTimeBindingSource.Current;
            }
        }

        public bool ShowAddModifyTarifTimeParametersForm(TarifTime tarifTime, string captionText)
        {
            // Set inside the delegate: it stays false on cancel and is returned once
            // DoOperationTheViewThread returns.
            bool result = false;
            MethodInvoker show = () =>
                {
                    AddModifyTarifTimeParametersForm dialog = new AddModifyTarifTimeParametersForm(this, captionText);
                    result = dialog.AddModifyTarifTimeParameters(tarifTime) == DialogResult.OK;
                };
            DoOperationTheViewThread(show);
            return result;
        }

        #endregion

        /// <summary>
        /// The source is bound to the TarifTime type first, giving an empty typed list before data
        /// arrives. Begin and End show the HH:mm text the dialog stores.
        /// </summary>
        private void InitializeComponent()
        {
            tarifTimeBindingSource = new BindingSource();
            tarifTimeBindingSource.DataSource = typeof(TarifTime);
            dgItems.DataSource = tarifTimeBindingSource;
            DataGridTableStyle tableStyle = new DataGridTableStyle();
            tableStyle.DataGrid = dgItems;
            tableStyle.MappingName = "TarifTime";
            tableStyle.RowHeadersVisible = false;
            tableStyle.GridColumnStyles.Add(Column("Id", "Ид.", 75));
            tableStyle.GridColumnStyles.Add(Column("Name", "Наименование", 275));
            tableStyle.GridColumnStyles.Add(Column("Begin", "Начало", 100));
            tableStyle.GridColumnStyles.Add(Column("End", "Окончание", 200));
            dgItems.TableStyles.Add(tableStyle);
            ClientSize = new System.Drawing.Size(695, 379);
            Name = "TarifTimeView";
            Text = "Тарифное время";
        }

        /// <summary>
        /// Builds a read-only column with the given mapping name, header and width, with the same
        /// settings as in the tariff scheme view.
        /// </summary>
        private static EnchancedColoredTextBoxColumn Column(string mappingName, string headerText, int width)
        {
            EnchancedColoredTextBoxColumn column = new EnchancedColoredTextBoxColumn();
            column.MappingName = mappingName;
            column.HeaderText = headerText;
            column.ReadOnly = true;
            column.ShowSelect = true;
            column.Width = width;
            return column;
        }
    }
}
