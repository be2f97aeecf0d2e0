/*
 * Shows payment schemes in a read-only grid and opens the parameter dialog for one scheme. The
 * list set through PaymentSchemeObjects becomes the binding source's data. The grid follows the
 * binding source, and ChosenItem reads the binding source's current item, so the selection always
 * refers to the list set last. The setter and the dialog both go through DoOperationTheViewThread.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.Views;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.PaymentSchemeManagement.Views
{
    /// <summary>
    /// Grid view of payment schemes (name, items in charge-off order), after the account type view.
    /// </summary>
    public class PaymentSchemeView : ShowTemplateView, IPaymentSchemeView
    {
        private BindingSource paymentSchemeBindingSource;

        public PaymentSchemeView()
        {
            InitializeComponent();
        }

        #region IPaymentSchemeView members

        public List<PaymentScheme> PaymentSchemeObjects
        {
            set
            {
                // The new list replaces the data source as a whole; no rows from the previous list
                // remain.
                MethodInvoker setDataSource = () => { paymentSchemeBindingSource.DataSource = value; };
                DoOperationTheViewThread(setDataSource);
            }
        }

        public PaymentScheme ChosenItem
        {
            get
            {
                // Position is -1 when the bound list is empty, and null then tells the caller that
                // nothing is selected.
                if (paymentSchemeBindingSource.Position < 0)
                    return null;
                return (PaymentScheme)paymentSchemeBindingSource.Current;
            }
        }

        public bool ShowAddModifyPaymentSchemeParametersForm(PaymentScheme paymentScheme, List<Currency> currencies,
            List<AccountType> accountTypes, string captionText)
        {
            // The delegate writes result, so it stays false unless the delegate runs and the
            // dialog closes with OK.
            bool result = false;
            MethodInvoker show = () =>
                {
                    AddModifyPaymentSchemeParametersForm dialog = new AddModifyPaymentSchemeParametersForm(this, captionText, currencies, accountTypes);
                    result = dialog.AddModifyPaymentSchemeParameters(paymentScheme) == DialogResult.OK;
                };
            DoOperationTheViewThread(show);
            return result;
        }

        #endregion

        /// <summary>
        /// The data source starts as the PaymentScheme type, so the binding source knows the item
        /// shape before any list arrives. A DataGrid uses a table style only when the style's
        /// MappingName matches the list name the grid reports.
        /// </summary>
        private void InitializeComponent()
        {
            paymentSchemeBindingSource = new BindingSource();
            paymentSchemeBindingSource.DataSource = typeof(PaymentScheme);
            dgItems.DataSource = paymentSchemeBindingSource;
            DataGridTableStyle tableStyle = new DataGridTableStyle();
            tableStyle.DataGrid = dgItems;
            tableStyle.MappingName = "PaymentScheme";
            tableStyle.RowHeadersVisible = false;
            tableStyle.GridColumnStyles.Add(Column("Id", "Ид.", 75));
            tableStyle.GridColumnStyles.Add(Column("Name", "Наименование", 250));
            tableStyle.GridColumnStyles.Add(Column("ItemsDescription", "Порядок списания", 325));
            dgItems.TableStyles.Add(tableStyle);
            ClientSize = new System.Drawing.Size(695, 379);
            Name = "PaymentSchemeView";
            Text = "Схемы оплаты";
        }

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
