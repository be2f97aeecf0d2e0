/*
 * Shows sale offers in a read-only three-column grid and opens the discount editor for one offer.
 * The list set through SaleOfferObjects becomes the binding source's data. The grid follows the
 * binding source, and ChosenItem reads its current item. The setter and the dialog both go through
 * DoOperationTheViewThread.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.ChildForms.DiscountEditor;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.Views;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.SaleOfferManagement
{
    /// <summary>
    /// Grid view of sale offers (name, days, time), after the bonus view; the discount editor edits
    /// an offer.
    /// </summary>
    public class SaleOfferView : ShowTemplateView, ISaleOfferView
    {
        private BindingSource saleOfferBindingSource;

        public SaleOfferView()
        {
            InitializeComponent();
        }

        #region ISaleOfferView members

        public List<SaleOffer> SaleOfferObjects
        {
            set
            {
                MethodInvoker setDataSource = () => { saleOfferBindingSource.DataSource = value; };
                DoOperationTheViewThread(setDataSource);
            }
        }

        public SaleOffer ChosenItem
        {
            get
            {
                // Position is -1 for an empty list, which is reported as no selection.
                if (saleOfferBindingSource.Position < 0)
                    return null;
                return (SaleOffer)saleOfferBindingSource.Current;
            }
        }

        public bool ShowAddModifySaleOfferParametersForm(SaleOffer saleOffer, string captionText)
        {
            bool result = false;
            // result stays false unless the delegate runs and the discount dialog closes with OK.
            MethodInvoker show = () =>
                {
                    var wnd = new AddModifyDiscount(this, captionText, false);
                    var presenter = new AddModifyDiscountPresenter(wnd);
                    result = wnd.AddModifyDiscountParameters(saleOffer) == DialogResult.OK;
                };
            DoOperationTheViewThread(show);
            return result;
        }

        #endregion

        /// <summary>
        /// Starting with the SaleOffer type lets the columns be set up before any list arrives. The
        /// day and time columns read the DateString and TimeString properties.
        /// </summary>
        private void InitializeComponent()
        {
            saleOfferBindingSource = new BindingSource();
            saleOfferBindingSource.DataSource = typeof(SaleOffer);
            dgItems.DataSource = saleOfferBindingSource;
            DataGridTableStyle tableStyle = new DataGridTableStyle();
            tableStyle.DataGrid = dgItems;
            tableStyle.MappingName = "SaleOffer";
            tableStyle.RowHeadersVisible = false;
            tableStyle.GridColumnStyles.Add(Column("Name", "Наименование", 275));
            tableStyle.GridColumnStyles.Add(Column("DateString", "Дни действия", 200));
            tableStyle.GridColumnStyles.Add(Column("TimeString", "Время действия", 175));
            dgItems.TableStyles.Add(tableStyle);
            ClientSize = new System.Drawing.Size(695, 379);
            Name = "SaleOfferView";
            Text = "Скидки продаж";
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
