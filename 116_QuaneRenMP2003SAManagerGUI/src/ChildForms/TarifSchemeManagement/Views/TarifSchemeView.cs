/*
 * Shows tariff schemes in a read-only DataGrid bound through a BindingSource and opens the scheme
 * dialog for the presenter. The list setter and the dialog call are both wrapped in delegates
 * passed to DoOperationTheViewThread, rather than touching the controls directly.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.Views;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.TarifSchemeManagement.Views
{
    /// <summary>
    /// Grid view of tariff schemes (name, period, days), after the account type view.
    /// </summary>
    public class TarifSchemeView : ShowTemplateView, ITarifSchemeView
    {
        private BindingSource tarifSchemeBindingSource;

        public TarifSchemeView()
        {
            InitializeComponent();
        }

        #region ITarifSchemeView members

        public List<TarifScheme> TarifSchemeObjects
        {
            set
            {
                MethodInvoker setDataSource = () => { tarifSchemeBindingSource.DataSource = value; };
                DoOperationTheViewThread(setDataSource);
            }
        }

        public TarifScheme ChosenItem
        {
            get
            {
                // A position below zero means there is no current row, for example in an empty
                // list, and yields null. Every presenter action that uses the chosen row checks
                // for this.
                if (tarifSchemeBindingSource.Position < 0)
                    return null;
                return (TarifScheme)tarifSchemeBindingSource.Current;
            }
        }

        public bool ShowAddModifyTarifSchemeParametersForm(TarifScheme tarifScheme, List<TarifTime> tarifTimes,
            Predicate<TarifScheme> isNameUnique, string captionText)
        {
            // Set inside the delegate: it stays false when the dialog is cancelled and is returned
            // after DoOperationTheViewThread returns.
            bool result = false;
            MethodInvoker show = () =>
                {
                    AddModifyTarifSchemeParametersForm dialog = new AddModifyTarifSchemeParametersForm(this, captionText, tarifTimes, isNameUnique);
                    result = dialog.AddModifyTarifSchemeParameters(tarifScheme) == DialogResult.OK;
                };
            DoOperationTheViewThread(show);
            return result;
        }

        #endregion

        /// <summary>
        /// Binding the source to the TarifScheme type first gives the grid an empty typed list
        /// before any data is set. Every column is read-only, and DaysDescription is only
        /// displayed.
        /// </summary>
        private void InitializeComponent()
        {
            tarifSchemeBindingSource = new BindingSource();
            tarifSchemeBindingSource.DataSource = typeof(TarifScheme);
            dgItems.DataSource = tarifSchemeBindingSource;
            DataGridTableStyle tableStyle = new DataGridTableStyle();
            tableStyle.DataGrid = dgItems;
            tableStyle.MappingName = "TarifScheme";
            tableStyle.RowHeadersVisible = false;
            tableStyle.GridColumnStyles.Add(Column("Id", "Ид.", 75));
            tableStyle.GridColumnStyles.Add(Column("Name", "Наименование", 275));
            tableStyle.GridColumnStyles.Add(Column("Period", "Период, мин", 100));
            tableStyle.GridColumnStyles.Add(Column("DaysDescription", "Дни", 200));
            dgItems.TableStyles.Add(tableStyle);
            ClientSize = new System.Drawing.Size(695, 379);
            Name = "TarifSchemeView";
            Text = "Тарифные схемы";
        }

        /// <summary>
        /// Builds a read-only column with the given mapping name, header and width.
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
