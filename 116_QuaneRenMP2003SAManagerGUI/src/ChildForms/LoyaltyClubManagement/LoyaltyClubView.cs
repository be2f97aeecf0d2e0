/*
 * Shows loyalty clubs in the template's read-only DataGrid through a BindingSource and implements
 * ILoyaltyClubView for the presenter. Setting the list and showing the edit dialog both run their
 * work through DoOperationTheViewThread. ChosenItem reads the BindingSource position directly.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.Views;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.LoyaltyClubManagement
{
    /// <summary>
    /// Grid view of loyalty clubs (name, currency, accumulation and bonus account types), after the
    /// account type view.
    /// </summary>
    public class LoyaltyClubView : ShowTemplateView, ILoyaltyClubView
    {
        private BindingSource loyaltyClubBindingSource;

        public LoyaltyClubView()
        {
            InitializeComponent();
        }

        #region ILoyaltyClubView members

        public List<LoyaltyClub> LoyaltyClubObjects
        {
            set
            {
                // The BindingSource is rebound to the new list as a whole; nothing is merged into
                // the old one.
                MethodInvoker setDataSource = () => { loyaltyClubBindingSource.DataSource = value; };
                DoOperationTheViewThread(setDataSource);
            }
        }

        public LoyaltyClub ChosenItem
        {
            get
            {
                // Position is -1 when the list is empty, so no selection gives null instead of a
                // cast of a missing item.
                if (loyaltyClubBindingSource.Position < 0)
                    return null;
                return (LoyaltyClub)loyaltyClubBindingSource.Current;
            }
        }

        public bool ShowAddModifyLoyaltyClubParametersForm(LoyaltyClub loyaltyClub, List<Currency> currencies,
            List<AccountType> accountTypes, string captionText)
        {
            // result is set only inside the delegate, so the returned value reflects the dialog
            // only if DoOperationTheViewThread has run it before returning; otherwise it stays
            // false.
            bool result = false;
            MethodInvoker show = () =>
                {
                    // The view is passed as owner, and the dialog writes its values straight into
                    // the given club.
                    AddModifyLoyaltyClubParametersForm dialog = new AddModifyLoyaltyClubParametersForm(this, captionText, currencies, accountTypes);
                    result = dialog.AddModifyLoyaltyClubParameters(loyaltyClub) == DialogResult.OK;
                };
            DoOperationTheViewThread(show);
            return result;
        }

        #endregion

        /// <summary>
        /// Each column's mapping name must match a LoyaltyClub property, or that column shows
        /// nothing.
        /// </summary>
        private void InitializeComponent()
        {
            loyaltyClubBindingSource = new BindingSource();
            loyaltyClubBindingSource.DataSource = typeof(LoyaltyClub);
            dgItems.DataSource = loyaltyClubBindingSource;
            DataGridTableStyle tableStyle = new DataGridTableStyle();
            tableStyle.DataGrid = dgItems;
            tableStyle.MappingName = "LoyaltyClub";
            tableStyle.RowHeadersVisible = false;
            tableStyle.GridColumnStyles.Add(Column("Id", "Ид.", 60));
            tableStyle.GridColumnStyles.Add(Column("Name", "Наименование", 200));
            tableStyle.GridColumnStyles.Add(Column("CurrencyName", "Валюта", 100));
            tableStyle.GridColumnStyles.Add(Column("AccumAccountTypeName", "Счёт накопления", 140));
            tableStyle.GridColumnStyles.Add(Column("BonusAccountTypeName", "Бонусный счёт", 140));
            dgItems.TableStyles.Add(tableStyle);
            ClientSize = new System.Drawing.Size(695, 379);
            Name = "LoyaltyClubView";
            Text = "Клубы лояльности";
        }

        /// <summary>
        /// Every column is read-only with ShowSelect on; only the mapping, header and width vary.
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
