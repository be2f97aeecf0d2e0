/*
 * Moves a cash profile's settings between the loaded domain data and the controls of the profile
 * editing form, and writes them back to storage. On load, _LoadData either reserves a new profile
 * id (Add) or loads the profile record and its parameter tables (Modify). The Init and
 * ProcessEnding methods then copy values from hashtables or domain Source tables into controls,
 * and into DataTables held as the values of combo box items. On save, _SaveData runs a fixed
 * sequence: logging profile first, so its id exists for the cash profile record, then keys,
 * colors, integer, string and binary parameters, then mainDomain.Save. Helpers also load and save
 * print templates as files and let the user pick an article in a modal search form.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using SAMDomain = QuaneRen.MP2003.SAManager.Domain;
using FastReport;
using QuaneRen.Globals;
using QuaneRen.MP2003.SAManager.Domain;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.Views;
using QuaneRen.Globals.PrintService;
using QuaneRen.Globals.PrintService.Templates;
using QuaneRen.Globals.PrintService.Templates.Cheque;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
    public partial class UpdateCashProfileForm : BaseView
    {
        #region Синхронизация интерфейса с данными

        /// <summary>
        /// Copies payment flags and sort keys from a hashtable keyed by the integer value of
        /// CashPvg into the payment controls. Each value is unboxed as int, so entries must be
        /// stored as boxed ints. A flag becomes true only when the stored value is exactly 1; 0, 2
        /// or -1 all give false. A key that is absent leaves that flag as it was.
        /// </summary>
        private void InitPaymentParameters(Hashtable cashParametersHashtable)
        {
            #region Видимость

            // Each of the three extended payment controls carries its own bank-terminal,
            // non-fiscal and bonus flags, read from a separate key per control.
            if (cashParametersHashtable.Contains((int)CashPvg.VisibleExtPayment1))
            {
                ctrlExt1.IsBankTerminal =
                    ((int)cashParametersHashtable[(int)CashPvg.VisibleExtPayment1]) == 1;
            }
            
            if (cashParametersHashtable.Contains((int)CashPvg.VisibleCheckPayment))
            {
                ctrlExt1.IsNoFiscal =
                    ((int)cashParametersHashtable[(int)CashPvg.VisibleCheckPayment]) == 1;
            }

            if (cashParametersHashtable.Contains((int)CashPvg.VisibleBonusPayment))
            {
                ctrlExt1.IsBonus =
                    ((int)cashParametersHashtable[(int)CashPvg.VisibleBonusPayment]) == 1;
            }

            if (cashParametersHashtable.Contains((int)CashPvg.VisibleExtPayment2))
            {
                ctrlExt2.IsBankTerminal =
                    ((int)cashParametersHashtable[(int)CashPvg.VisibleExtPayment2]) == 1;
            }

            if (cashParametersHashtable.Contains((int)CashPvg.VisibleCheckPayment2))
            {
                ctrlExt2.IsNoFiscal =
                    ((int)cashParametersHashtable[(int)CashPvg.VisibleCheckPayment2]) == 1;
            }

            if (cashParametersHashtable.Contains((int)CashPvg.VisibleBonusPayment2))
            {
                ctrlExt2.IsBonus =
                    ((int)cashParametersHashtable[(int)CashPvg.VisibleBonusPayment2]) == 1;
            }

            if (cashParametersHashtable.Contains((int)CashPvg.VisibleExtPayment3))
            {
                ctrlExt3.IsBankTerminal =
                    ((int)cashParametersHashtable[(int)CashPvg.VisibleExtPayment3]) == 1;
            }

            if (cashParametersHashtable.Contains((int)CashPvg.VisibleCheckPayment3))
            {
                ctrlExt3.IsNoFiscal =
                    ((int)cashParametersHashtable[(int)CashPvg.VisibleCheckPayment3]) == 1;
            }

            if (cashParametersHashtable.Contains((int)CashPvg.VisibleBonusPayment3))
            {
                ctrlExt3.IsBonus =
                    ((int)cashParametersHashtable[(int)CashPvg.VisibleBonusPayment3]) == 1;
            }

            // The additional-payment flags are read for the three extended controls and also for
            // the credit and card controls.
            if (cashParametersHashtable.Contains((int)CashPvg.VisibleExtPaymentAddtinal3))
            {
                ctrlExt3.IsAdditionalPyment =
                    ((int)cashParametersHashtable[(int)CashPvg.VisibleExtPaymentAddtinal3]) == 1;
            }

            if (cashParametersHashtable.Contains((int)CashPvg.VisibleExtPaymentAddtinal2))
            {
                ctrlExt2.IsAdditionalPyment =
                    ((int)cashParametersHashtable[(int)CashPvg.VisibleExtPaymentAddtinal2]) == 1;
            }

            if (cashParametersHashtable.Contains((int)CashPvg.VisibleExtPaymentAddtinal1))
            {
                ctrlExt1.IsAdditionalPyment =
                    ((int)cashParametersHashtable[(int)CashPvg.VisibleExtPaymentAddtinal1]) == 1;
            }

            if (cashParametersHashtable.Contains((int)CashPvg.VisibleCreditPaymentAddtinal1))
            {
                ctrlCredit.IsAdditionalPyment =
                    ((int)cashParametersHashtable[(int)CashPvg.VisibleCreditPaymentAddtinal1]) == 1;
            }

            if (cashParametersHashtable.Contains((int)CashPvg.VisibleCardPaymentAddtinal1))
            {
                ctrlCard.IsAdditionalPyment =
                    ((int)cashParametersHashtable[(int)CashPvg.VisibleCardPaymentAddtinal1]) == 1;
            }

            #endregion

            #region Использование

            // Turns each payment method on or off. Each key maps to exactly one control, and a
            // missing key keeps the control's current setting.
            if (cashParametersHashtable.Contains((int)CashPvg.UsePaymentExt1))
            {
                ctrlExt1.UsePayment =
                    ((int)cashParametersHashtable[(int)CashPvg.UsePaymentExt1]) == 1;
            }

            if (cashParametersHashtable.Contains((int)CashPvg.UsePaymentExt2))
            {
                ctrlExt2.UsePayment =
                    ((int)cashParametersHashtable[(int)CashPvg.UsePaymentExt2]) == 1;
            }

            if (cashParametersHashtable.Contains((int)CashPvg.UsePaymentExt3))
            {
                ctrlExt3.UsePayment =
                    ((int)cashParametersHashtable[(int)CashPvg.UsePaymentExt3]) == 1;
            }

            if (cashParametersHashtable.Contains((int)CashPvg.UsePaymentCard))
            {
                ctrlCard.UsePayment =
                    ((int)cashParametersHashtable[(int)CashPvg.UsePaymentCard]) == 1;
            }

            if (cashParametersHashtable.Contains((int)CashPvg.UsePaymentCash))
            {
                ctrlCash.UsePayment =
                    ((int)cashParametersHashtable[(int)CashPvg.UsePaymentCash]) == 1;
            }

            if (cashParametersHashtable.Contains((int)CashPvg.UsePaymentBonus))
            {
                ctrlBonus.UsePayment =
                    ((int)cashParametersHashtable[(int)CashPvg.UsePaymentBonus]) == 1;
            }

            if (cashParametersHashtable.Contains((int)CashPvg.UsePaymentCredit))
            {
                ctrlCredit.UsePayment =
                    ((int)cashParametersHashtable[(int)CashPvg.UsePaymentCredit]) == 1;
            }

            if (cashParametersHashtable.Contains((int)CashPvg.UsePaymentProcessingCard))
            {
                ctrlProcessing.UsePayment =
                    ((int)cashParametersHashtable[(int)CashPvg.UsePaymentProcessingCard]) == 1;
            }

            if (cashParametersHashtable.Contains((int)CashPvg.UsePaymentCheck))
            {
                ctrlNoFiscal.UsePayment =
                    ((int)cashParametersHashtable[(int)CashPvg.UsePaymentCheck]) == 1;
            }

            #endregion 

            #region SortKey

            // Sort keys behave differently from the flags: a missing or negative value resets
            // SortKey to null rather than leaving it unchanged. For example, 3 gives SortKey 3,
            // while -1 or no entry gives null. The same rule repeats for every payment control
            // below.
            if (cashParametersHashtable.Contains((int)CashPvg.CashSortKey) &&
                (int)cashParametersHashtable[(int)CashPvg.CashSortKey] >= 0)
            {
                ctrlCash.SortKey = (int)cashParametersHashtable[(int)CashPvg.CashSortKey];
            }
            else
            {
                ctrlCash.SortKey = null;
            }

            if (cashParametersHashtable.Contains((int)CashPvg.CardSortKey) &&
                (int)cashParametersHashtable[(int)CashPvg.CardSortKey] >= 0)
            {
                ctrlCard.SortKey = (int)cashParametersHashtable[(int)CashPvg.CardSortKey];
            }
            else
            {
                ctrlCard.SortKey = null;
            }

            if (cashParametersHashtable.Contains((int)CashPvg.BonusSortKey) &&
               (int)cashParametersHashtable[(int)CashPvg.BonusSortKey] >= 0)
            {
                ctrlBonus.SortKey = (int)cashParametersHashtable[(int)CashPvg.BonusSortKey];
            }
            else
            {
                ctrlBonus.SortKey = null;
            }

            if (cashParametersHashtable.Contains((int)CashPvg.CreditSortKey) &&
               (int)cashParametersHashtable[(int)CashPvg.CreditSortKey] >= 0)
            {
                ctrlCredit.SortKey = (int)cashParametersHashtable[(int)CashPvg.CreditSortKey];
            }
            else
            {
                ctrlCredit.SortKey = null;
            }

            if (cashParametersHashtable.Contains((int)CashPvg.ProcessingSortKey) &&
               (int)cashParametersHashtable[(int)CashPvg.ProcessingSortKey] >= 0)
            {
                ctrlProcessing.SortKey = (int)cashParametersHashtable[(int)CashPvg.ProcessingSortKey];
            }
            else
            {
                ctrlProcessing.SortKey = null;
            }

            if (cashParametersHashtable.Contains((int)CashPvg.NoFiscalSortKey) &&
               (int)cashParametersHashtable[(int)CashPvg.NoFiscalSortKey] >= 0)
            {
                ctrlNoFiscal.SortKey = (int)cashParametersHashtable[(int)CashPvg.NoFiscalSortKey];
            }
            else
            {
                ctrlNoFiscal.SortKey = null;
            }

            if (cashParametersHashtable.Contains((int)CashPvg.Ext1SortKey) &&
               (int)cashParametersHashtable[(int)CashPvg.Ext1SortKey] >= 0)
            {
                ctrlExt1.SortKey = (int)cashParametersHashtable[(int)CashPvg.Ext1SortKey];
            }
            else
            {
                ctrlExt1.SortKey = null;
            }

            if (cashParametersHashtable.Contains((int)CashPvg.Ext2SortKey) &&
               (int)cashParametersHashtable[(int)CashPvg.Ext2SortKey] >= 0)
            {
                ctrlExt2.SortKey = (int)cashParametersHashtable[(int)CashPvg.Ext2SortKey];
            }
            else
            {
                ctrlExt2.SortKey = null;
            }

            if (cashParametersHashtable.Contains((int)CashPvg.Ext3SortKey) &&
               (int)cashParametersHashtable[(int)CashPvg.Ext3SortKey] >= 0)
            {
                ctrlExt3.SortKey = (int)cashParametersHashtable[(int)CashPvg.Ext3SortKey];
            }
            else
            {
                ctrlExt3.SortKey = null;
            }

            #endregion
        }

        /// <summary>
        /// Writes stored column widths into the editable tables behind the column-size combo box.
        /// Only rows whose key is found in the hashtable are overwritten; the other rows keep
        /// whatever values they had.
        /// </summary>
        private void InitColumnSizeParameters(Hashtable cashParametersHashtable)
        {
            //свойства 'labelsColumnSizeSource', 'buttonsColumnSizeSource', 
            //'checkBoxsColumnSizeSource' и 'simplePaymentMethodColumnSizeSource'
            //предсавляют собой коллекции данных: значений ширин различных колонок
            foreach (DictionaryEntry item in columnSizeListComboBox.Items)
            {
                // Each combo item is a DictionaryEntry whose Value holds the DataTable for one
                // group of columns.
                DataTable columnSizeSource = (DataTable)item.Value;
                foreach (DataRow row in columnSizeSource.Rows)
                {
                    // The key column is unboxed as int to match the integer keys of the hashtable;
                    // a row that stores another type here throws.
                    int key = (int)row[keyColumnName];
                    if (cashParametersHashtable.Contains(key))
                    {
                        row[valueColumnName] = cashParametersHashtable[key];
                    }
                }
            }
        }

        /// <summary>
        /// Fills the loyalty and account settings. Account types and payment schemes are turned
        /// into combo items by the pvg domain. Article ids are resolved to ArticleInformation
        /// objects. Plain integers are shown as text. Each setting is touched only when its key is
        /// present.
        /// </summary>
        private void InitARMLoyaltyParameters(Hashtable cashParametersHashtable)
        {
            if (cashParametersHashtable.Contains((int)CashPvg.MainAccountType))
            {
                cbMainAccount.SelectedItem =
                    showCashProfilePvgDomain.GetAccountType(
                    (int)cashParametersHashtable[(int)CashPvg.MainAccountType]);
            }

            if (cashParametersHashtable.Contains((int)CashPvg.BonusAccountType))
            {
                cbBonusAccount.SelectedItem =
                    showCashProfilePvgDomain.GetAccountType(
                    (int)cashParametersHashtable[(int)CashPvg.BonusAccountType]);
            }

            if (cashParametersHashtable.Contains((int)CashPvg.PawningAccountType))
            {
                cbPawningAccount.SelectedItem =
                    showCashProfilePvgDomain.GetAccountType(
                    (int)cashParametersHashtable[(int)CashPvg.PawningAccountType]);
            }

            // The article lookup result is dereferenced for its Name, so the domain must return an
            // object for any id stored under this key.
            if (cashParametersHashtable.Contains((int)CashPvg.ArtIdForNotFoundArt))
            {
                ArticleInformation articleInformation =
                    showCashProfilePvgDomain.GetArticleInformation(
                    (int)cashParametersHashtable[(int)CashPvg.ArtIdForNotFoundArt]);
                
                // The full ArticleInformation is kept in Tag, while the text box shows only the
                // name.
                tbNotFoundArt.Tag = articleInformation;
                tbNotFoundArt.Text = articleInformation.Name;
            }

            if (cashParametersHashtable.Contains((int)CashPvg.ArtIdForPawningArt))
            {
                ArticleInformation articleInformation =
                    showCashProfilePvgDomain.GetArticleInformation(
                            (int)cashParametersHashtable[(int)CashPvg.ArtIdForPawningArt]);
                
                tbPawningArt.Tag = articleInformation;
                tbPawningArt.Text = articleInformation.Name;
            }

            if (cashParametersHashtable.Contains((int)CashPvg.ArtIdForChargeAccountArt))
            {
                ArticleInformation articleInformation =
                    showCashProfilePvgDomain.GetArticleInformation(
                        (int)cashParametersHashtable[(int)CashPvg.ArtIdForChargeAccountArt]);
                
                tbChargeAccountArt.Tag = articleInformation;
                tbChargeAccountArt.Text = articleInformation.Name;
            }

            // Integer settings are shown with the parameterless ToString, so they are formatted
            // with the current culture.
            if (cashParametersHashtable.Contains((int)CashPvg.ExtGroupForSales))
            {
                tbExtGrpForSales.Text =
                    ((int)cashParametersHashtable[(int)CashPvg.ExtGroupForSales]).ToString();
            }

            if (cashParametersHashtable.Contains((int)CashPvg.PaymentSchemeForSales))
            {
                cbPaymentSchemeForSales.SelectedItem =
                    this.showCashProfilePvgDomain.GetPaymentScheme(
                        (int)cashParametersHashtable[(int)CashPvg.PaymentSchemeForSales]);
            }

            if (cashParametersHashtable.Contains((int)CashPvg.InvoicePeriodForGlobalAccounts))
            {
                tbInvoicePeriodForGlobalAccounts.Text =
                    ((int)cashParametersHashtable[(int)CashPvg.InvoicePeriodForGlobalAccounts]).ToString();
            }

            if (cashParametersHashtable.Contains((int)CashPvg.LiveTimeLocalAccount))
            {
                tbLiveTimeLocalAccount.Text =
                    ((int)cashParametersHashtable[(int)CashPvg.LiveTimeLocalAccount]).ToString();
            }
        }

        /// <summary>
        /// Unlike the other Init methods, this one assigns every control even when the key is
        /// missing: checkboxes default to unchecked and the interval defaults to 60.
        /// </summary>
        private void InitA1Parameters(Hashtable cashParametersHashtable)
        {
            #region получение значений из произвольной коллекции

            cbA1IsEnable.Checked =
                (cashParametersHashtable.Contains((int)CashPvg.IsValidateAnyPayWithA1)) ?
                (int)cashParametersHashtable[(int)CashPvg.IsValidateAnyPayWithA1] == 1 : false;

            cbA1IsCheckConnect.Checked =
                (cashParametersHashtable.Contains((int)CashPvg.IsCheckA1ConnectThread)) ?
                (int)cashParametersHashtable[(int)CashPvg.IsCheckA1ConnectThread] == 1 : false;

            // The default is applied before formatting: a missing key shows "60", and a stored 120
            // shows "120", both in the current culture.
            tbA1IntervalCheckConnect.Text =
                ((cashParametersHashtable.Contains((int)CashPvg.A1ConnectIntervalThread)) ?
                (int)cashParametersHashtable[(int)CashPvg.A1ConnectIntervalThread] :
                    60).ToString(CultureInfo.CurrentCulture);

            cbA1IsViewConnectMessage.Checked =
                (cashParametersHashtable.Contains((int)CashPvg.IsViewA1CheckConnectMessages)) ?
                (int)cashParametersHashtable[(int)CashPvg.IsViewA1CheckConnectMessages] == 1 : false;

            cbA1IsViewConnectMessageOneItem.Checked =
                (cashParametersHashtable.Contains((int)CashPvg.IsViewA1CheckConnectMessageOneItem)) ?
                (int)cashParametersHashtable[(int)CashPvg.IsViewA1CheckConnectMessageOneItem] == 1 : false;

            cbA1IsCancelForConnection.Checked =
                (cashParametersHashtable.Contains((int)CashPvg.IsCancelPaymentWhenNoConnectWithA1)) ?
                (int)cashParametersHashtable[(int)CashPvg.IsCancelPaymentWhenNoConnectWithA1] == 1 : false;

            cbA1IsSaveResponsMessage.Checked =
                (cashParametersHashtable.Contains((int)CashPvg.IsSaveResponsMessages)) ?
                (int)cashParametersHashtable[(int)CashPvg.IsSaveResponsMessages] == 1 : false;

            #endregion
        }

        /// <summary>
        /// Заполняет компоненты на форме.
        /// </summary>
        private void ProcessEndingUpdatingCashProfileColorSource()
        {
            Hashtable parameters = new Hashtable();
            // The try/finally makes sure the first tree node is reselected even when the method
            // returns early because no colors were stored.
            try
            {
                #region Получение данных из источника

                // Hashtable.Add throws ArgumentException if two rows carry the same key, so the
                // source must hold at most one row per color key.
                foreach (DataRow row in showCashProfileColorDomain.Source.Rows)
                {
                    object key = row[showCashProfileColorDomain.CashProfileColorKeyColumnName];
                    object value = row[showCashProfileColorDomain.CashProfileColorValueColumnName];
                    parameters.Add(key, value);
                }

                #endregion

                // With no stored colors, the elements keep their current colors; only the node
                // reselection in finally still happens.
                if (parameters.Count == 0)
                {
                    return;
                }

                // Each tree node's Tag holds an ElementsColor that names its back and fore color
                // keys; the loop writes the resolved colors into that object.
                foreach (TreeNode item in this.listOfColorElements.Nodes)
                {
                    #region Обновление состояния на вкладке

                    ElementsColor currentEvent = ((ElementsColor)item.Tag);

                    #region Задний фон элемента

                    Color color;
                    // Lookups use an int key, so they match only when the rows store their keys as
                    // boxed ints; a boxed long or enum would not be equal and would fall back to
                    // the default.
                    if (parameters.Contains((int)currentEvent.BackColorKey))
                    {
                        int backColor = (int)parameters[(int)currentEvent.BackColorKey];
                        // The stored int is treated as a packed 32-bit ARGB value, so alpha
                        // travels with the color.
                        color = Color.FromArgb(backColor);
                    }
                    else
                    {
                        // Keys with no stored value get the color GetDefaultColor returns for that
                        // key, so every element ends up with a definite color.
                        color = GetDefaultColor(currentEvent.BackColorKey);
                    }
                    currentEvent.BackColor = color;

                    #endregion

                    #region Цвет текста на элементе

                    if (parameters.Contains((int)currentEvent.ForeColorKey))
                    {
                        int foreColor = (int)parameters[(int)currentEvent.ForeColorKey];
                        color = Color.FromArgb(foreColor);
                    }
                    else
                    {
                        color = GetDefaultColor(currentEvent.ForeColorKey);
                    }
                    currentEvent.ForeColor = color;

                    #endregion

                    #endregion              
                }
            }
            finally
            {
                //Вызывая это свойство, мы устанавливаем главный узел древа элементов
                //и таким образом вызываем обновление состояния панели на вкладке.
                this.listOfColorElements.SelectedNode =
                    this.listOfColorElements.Nodes[0];
            }
        }

        /// <summary>
        /// Заполняет компоненты на форме.
        /// </summary>
        private void ProcessEndingUpdatingCashProfileKeySource()
        {
            // Builds a FastKeys-to-Keys map from the stored key rows, then pushes it into every
            // phase table behind keyGroupListComboBox. Duplicate keys in the source make
            // Hashtable.Add throw. An empty source returns with the tables unchanged.
            Hashtable parameters = new Hashtable();

            #region Получение данных из источника

            foreach (DataRow row in showCashProfileKeyDomain.Source.Rows)
            {
                FastKeys key = (FastKeys)row[showCashProfileKeyDomain.CashProfileKeyKeyColumnName];
                Keys value = (Keys)row[showCashProfileKeyDomain.CashProfileKeyValueColumnName];
                parameters.Add(key, value);
            }

            #endregion

            if (parameters.Count == 0)
            {
                return;
            }

            //свойство 'keyGroupSource' представляет собой коллекцию данных:
            //фазовых клавишь
            foreach (DictionaryEntry item0 in this.keyGroupListComboBox.Items)
            {
                DataTable keyGroupSource = (DataTable)item0.Value;
                foreach (DataRow row in keyGroupSource.Rows)
                {
                    #region Обновление состояния в каждой фазе

                    // Both the map and the row keys are boxed FastKeys values, so the Contains
                    // check compares like with like; rows whose key was never stored keep their
                    // current binding.
                    FastKeys key = (FastKeys)row[keyGroupKeyColumnName];
                    if (parameters.Contains(key))
                    {
                        row[keyGroupValueColumnName] = parameters[key];
                    }

                    #endregion
                }
            }
        }

        /// <summary>
        /// Binds the logging event list unconditionally, then selects the radio button that matches
        /// the stored profile type, but only when a profile record was found.
        /// </summary>
        private void ProcessEndingUpdatingSysLogProfileSource()
        {
            SysLogProfileInfo info = showSysLogProfileDomain.Source;
            this.bnsSysLogEvents.DataSource = info.SysLogEvents;
            if (info.RecordWasFound)
            {
                switch (info.SysLogProfileType)
                {
                    case SysLogProfileType.Everything:
                        rbLogEverything.Checked = true;
                        break;
                    case SysLogProfileType.Nothing:
                        rbLogNothing.Checked = true;
                        break;
                    case SysLogProfileType.Something:
                        rbLogSomething.Checked = true;
                        break;
                    // Any type other than the three known ones raises SaManagerException with a
                    // localized message rather than leaving no radio button selected.
                    default:
                        string str = UIResourceManager.GetString("SASomethingGoesWrong");
                        throw new SaManagerException(str);                        
                }
            }
        }

        #endregion

        #region Информация для сохранения в таблицы БД

        /// <summary>
        /// Returns true when the parameter is present and holds any nonzero int. For example, 1 or
        /// 2 gives true, while 0 or a missing key gives false. This is looser than the Init
        /// methods, which require exactly 1.
        /// </summary>
        private bool GetPvg(Hashtable cashParameters, CashPvg pvg)
        {
            if (cashParameters.Contains((int)pvg) &&
                (int)cashParameters[(int)pvg] != 0)
            {
                return true;
            }
            return false;
        }

        #endregion

        #region IArtSearchingController


        /// <summary>
        /// Opens the article search form as a modal dialog over this form and returns the chosen
        /// article's information. It returns null when the dialog is cancelled or when no article
        /// is selected, which the search form reports as -1.
        /// </summary>
        private ArticleInformation GetArticleInformation()
        {

            DomainsManager domainsManager = DomainsManager.GetInstance();
            IArtSearchingFormDomain domain = domainsManager.HallFormDomain.IUpdateHallFormDomain.IUpdatePlaceFormDomain.IArtSearchingDomain;
            ArtSearchingForm form = new ArtSearchingForm(domain);
            form.ShowInTaskbar = false;
            // With CloseAfterSelect set, choosing an article closes the dialog. LookForDeleted
            // false keeps deleted articles out of the results.
            form.CloseAfterSelect = true;
            form.Owner = this;
            form.LookForDeleted = false;
            // Sizes the dialog to the client width minus 10 and anchors it to the bottom of the
            // client area with a 5-pixel inset. For example, an 800x600 client area and a
            // 200-pixel-high dialog give width 790 and client point (5, 395), which is converted
            // to screen coordinates.
            Rectangle myRectangle = this.ClientRectangle;
            form.Size = new Size(myRectangle.Width - 10, form.Height);
            form.Location = this.PointToScreen(new Point(myRectangle.X + 5,
                myRectangle.Y - 5 + (myRectangle.Height - form.Height)));
            if (form.ShowDialog() == DialogResult.OK)
            {
                int artId = form.GetCurrentArtId();
                if (artId != -1)
                {
                    return showCashProfilePvgDomain.GetArticleInformation(artId);
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }

        #endregion

        #region Сохранение и загрузка данных
        /// <summary>
        /// The invoker only wraps _LoadData, which catches every exception itself, so no exception
        /// reaches the caller of LoadData.
        /// </summary>
        private void LoadData()
        {
            // Runs the load on the calling thread, so this method returns only after the load
            // has finished.
            MethodInvoker invoker = _LoadData;
            invoker();
        }

        /// <summary>
        /// Runs on the calling thread. Only Modify reads the stored profile; Add just reserves a new
        /// profile id. Any failure is shown and logged, and the form stays open with whatever state
        /// it had.
        /// </summary>
        private void _LoadData()
        {
            try
            {
                switch (userAction)
                {
                    // A new profile only needs an id and the logging event list from the domain's
                    // current source; no stored parameters are read.
                    case UserActionType.Add:
                        currentCashProfileId = cashProfileDomain.IAddDomain.GetNewCashProfileId();
                        this.bnsSysLogEvents.DataSource = showSysLogProfileDomain.Source.SysLogEvents;
                        break;

                    case UserActionType.Modify:
                        // All six loads use the same profile id and fill the domains' data sets,
                        // which the ProcessEnding and Init methods later read from.
                        showCashProfileDomain.LoadRecordIntoDataSet(currentCashProfileId);
                        showCashProfileSPvgDomain.LoadDataIntoDataSet(currentCashProfileId);
                        showCashProfileBPvgDomain.LoadDataIntoDataSet(currentCashProfileId);
                        showCashProfilePvgDomain.LoadDataIntoDataSet(currentCashProfileId);
                        showCashProfileColorDomain.LoadDataIntoDataSet(currentCashProfileId);
                        showCashProfileKeyDomain.LoadDataIntoDataSet(currentCashProfileId);
                        // The logging profile id is stored on the cash profile record, so it can
                        // be read only after LoadRecordIntoDataSet; when the record holds null, no
                        // logging profile is loaded.
                        CashProfileInfo cashProfileInfo = showCashProfileDomain.Source;
                        if (!cashProfileInfo.IsSysLogProfileIdNull)
                        {
                            showSysLogProfileDomain.LoadDataIntoDataSet(cashProfileInfo.SysLogProfileId);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                SAMessage.ShowAndLogApplicationError(this, ex);
            }
        }

        private void SaveData()
        {
            // Saving runs on the calling thread and returns when it ends. The dialog result is
            // set only from inside _SaveData, and only after every step has succeeded.
            MethodInvoker invoker = _SaveData;
            invoker();
        }

        private void _SaveData()
        {
            try
            {
                // The splash is hidden on every path: the catch blocks hide it before showing a
                // message, and finally hides it again.
                splash.Show();
                // The trimmed name is used both for the cash profile record and, for new logging
                // profiles, as the base of their name.
                string cashProfileName = GetCashProfileName().Trim();

                //Сохранинение профиля журналирования.
                int sysLogProfileId;
                // The logging profile is saved first because SaveCashProfile needs the id it
                // produces.
                SaveSysLogProfile(cashProfileName, out sysLogProfileId);

                //Сохранинение информации о кассовом профиле.
                SaveCashProfile(currentCashProfileId, sysLogProfileId, cashProfileName);

                //Сохранинение фазовых клавишь.
                SaveCashProfileKeys();

                //Сохранинение фоновых цветов.
                SaveCashProfileColors();

                //шаблоны и другая информация содержится в этой таблице.
                SaveCashProfilePvgs();

                SaveCashProfileSpvgs();

                SaveCashProfileBpvgs();

                // mainDomain.Save is reached only if every update call above returned without
                // throwing.
                this.mainDomain.Save();

                // If any step throws, this line is skipped, the dialog result stays unset, and the
                // form stays open with the user's edits.
                SetFormOkDialogResult();
            }
            catch (ServerPolicyException ex)
            {
                // ServerPolicyException must be caught before Exception, since C# rejects a more
                // specific catch placed after a general one. Policy failures are reported as
                // warnings rather than application errors.
                splash.Hide();
                SAMessage.ShowAndLogServerPolicyWarning(this, ex);
            }
            catch (Exception ex)
            {
                splash.Hide();
                SAMessage.ShowAndLogApplicationError(this, ex);
            }
            finally
            {
                splash.Hide();
            }
        }

        /// <summary>
        /// загружает шаблон из файла.
        /// </summary>
        /// <param name="data">данные для добавления</param>
        private void LoadTemplateFromFile(TemplateData data)
        {
            // Picks a template file and loads it into the TemplateData in place. Base templates
            // use .tml files read through a stream; every other type is a FastReport .fr3 report
            // loaded by file name. Errors are logged and shown, and the template may be left
            // partly loaded.
            OpenFileDialog dialog = new OpenFileDialog();
            if (data.Type == TemplateType.Base)
            {
                dialog.Filter = @"Шаблоны(*.tml)|*.tml";
            }
            else
            {
                dialog.Filter = @"Отчет FastReport(*.fr3)|*.fr3";
            }
            dialog.FilterIndex = 1;
            // Only the open dialog starts in the print template folder; RestoreDirectory puts the
            // process's current directory back after the dialog closes.
            dialog.InitialDirectory = Consts.PrintTemplatePath;
            dialog.RestoreDirectory = true;
            // анализ выбора пользователя
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                FileStream stream = null;
                try
                {
                    if (data.Type == TemplateType.Base)
                    {
                        // Only the Base branch opens a stream, so stream stays null for FastReport
                        // files and the finally block skips Close.
                        stream = File.Open(dialog.FileName, FileMode.Open);
                        ChequeBodyTemplate bodyTemplate = data.Template;
                        ((BaseBodyTemplate)bodyTemplate).LoadState(stream);
                        // The modified template is assigned back through the property after
                        // loading.
                        data.Template = bodyTemplate;
                    }
                    else
                    {
                        // The FastReport object loads the file itself, so the report object in
                        // data is reused and assigned back.
                        TfrxReport report = data.FastReport;
                        ((IfrxReport)report).LoadReportFromFile(dialog.FileName);
                        data.FastReport = report;
                    }                    
                }
                catch (Exception e)
                {
                    // Failures are logged with this form as context and shown in a message box
                    // instead of being rethrown, so the caller gets no signal of failure.
                    Log.Write(e, this);
                    MessageBox.Show(e.Message, "", 
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                finally
                {
                    if (stream != null)
                    {
                        stream.Close();
                    }
                }
            }
        }

        /// <summary>
        /// сохраняет шаблон в файл.
        /// </summary>
        /// <param name="data">данные о шаблоне для сохранения</param>
        private void SaveTemplateToFile(TemplateData data)
        {
            // Mirrors LoadTemplateFromFile for saving: the same filter per type, but no initial
            // directory is set.
            SaveFileDialog dialog = new SaveFileDialog();
            if (data.Type == TemplateType.Base)
            {
                dialog.Filter = @"Шаблоны(*.tml)|*.tml";
            }
            else
            {
                dialog.Filter = @"Отчет FastReport(*.fr3)|*.fr3";
            }
            dialog.FilterIndex = 1;
            dialog.RestoreDirectory = true;
            // анализ выботра пользователя
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                FileStream stream = null;
                try
                {
                    // открытие потока
                    if (data.Type == TemplateType.Base)
                    {
                        // FileMode.Create truncates an existing file, so an overwrite confirmed in
                        // the dialog replaces the whole previous template.
                        stream = File.Open(dialog.FileName, FileMode.Create);
                        ((BaseBodyTemplate)data.Template).SaveState(stream);
                    }
                    else
                    {
                        ((IfrxReport)data.FastReport).SaveReportToFile(dialog.FileName);
                    }
                   
                }
                catch (Exception e)
                {
                    // протоколирование обнаруженных ошибок
                    Log.Write(e, this);
                    MessageBox.Show(e.Message, "",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                finally
                {
                    // Closing in finally releases the file even when SaveState throws partway
                    // through.
                    if (stream != null)
                    {
                        // закрытие потока
                        stream.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Writes the cash profile record with the given id, name and logging profile id. It adds
        /// or modifies depending on userAction; any other action value writes nothing.
        /// </summary>
        private void SaveCashProfile(int cashProfileId, int sysLogProfileId, string cashProfileName)
        {
            CashProfileInfo cashProfileInfo = new CashProfileInfo();
            cashProfileInfo.CashProfileId = cashProfileId;
            cashProfileInfo.CashProfileName = cashProfileName;
            cashProfileInfo.SysLogProfileId = sysLogProfileId;
            switch (userAction)
            {
                case UserActionType.Add:
                    IUpdateCashProfileFormAddCashProfileDomain domain = cashProfileDomain.IAddDomain;
                    //Этот метод выполняться в последнюю очередь
                    //чтобы ID профиля журналирования к этому времени
                    //уже были сохранены.
                    cashProfileInfo.SysLogProfileId = sysLogProfileId;
                    domain.Add(cashProfileInfo);
                    break;
                // Modify rewrites the record with the edited name and the logging profile id
                // produced by SaveSysLogProfile.
                case UserActionType.Modify:
                    IUpdateCashProfileFormModifyCashProfileDomain domain0 = cashProfileDomain.IModifyDomain;
                    domain0.Modify(cashProfileInfo);
                    break;
            }
        }

        /// <summary>
        /// Creates or updates the logging profile that belongs to this cash profile and reports its
        /// id through sysLogProfileId. The id stays -1 when userAction is neither Add nor Modify.
        /// </summary>
        private void SaveSysLogProfile(string cashProfileName, out int sysLogProfileId)
        {
            sysLogProfileId = -1;

            SysLogProfileType logProfileType = GetSysLogProfileType();
            List<SysLogEventInfo> logEvents = GetSysLogProfileEvents();
            switch (userAction)
            {
                case UserActionType.Add:
                    #region Новый профиль

                    // The new id comes from the domain's GetLatesttSysLogProfileId, and the name
                    // is derived from the profile name. For example, "Bar" gives
                    // "Bar_SysLogProfile".
                    sysLogProfileId = sysLogProfileDomain.GetLatesttSysLogProfileId();
                    SysLogProfileInfo sysLogProfileInfo0 = new SysLogProfileInfo();
                    sysLogProfileInfo0.SysLogEvents = logEvents;
                    sysLogProfileInfo0.SysLogProfileId = sysLogProfileId;
                    sysLogProfileInfo0.SysLogProfileName = cashProfileName + @"_SysLogProfile";
                    sysLogProfileInfo0.SysLogProfileType = logProfileType;
                    IUpdateCashProfileFormAddSysLogProfileDomain domain0 = sysLogProfileDomain.IAddDomain;
                    domain0.Add(sysLogProfileInfo0);

                    #endregion
                    break;
                case UserActionType.Modify:
                    #region Изменение

                    SysLogProfileInfo sysLogProfileInfo1 = new SysLogProfileInfo();
                    sysLogProfileInfo1.SysLogEvents = logEvents;
                    sysLogProfileInfo1.SysLogProfileType = logProfileType;
                    // The check uses the record loaded in _LoadData: a stored profile without a
                    // logging profile gets a new one, just as in Add.
                    if (showCashProfileDomain.Source.IsSysLogProfileIdNull)
                    {
                        #region Если раньше профиля жарналирования не было, то новый профиль нужно добавить

                        sysLogProfileId = sysLogProfileDomain.GetLatesttSysLogProfileId();
                        sysLogProfileInfo1.SysLogProfileId = sysLogProfileId;
                        sysLogProfileInfo1.SysLogProfileName = cashProfileName + @"_SysLogProfile";
                        IUpdateCashProfileFormAddSysLogProfileDomain domain1 = sysLogProfileDomain.IAddDomain;
                        domain1.Add(sysLogProfileInfo1);                        

                        #endregion
                    }
                    else
                    {
                        #region Изменение уже существующего профиля журналирования
                        
                        // An existing logging profile keeps its stored id and is renamed to the
                        // cash profile name as it was loaded, not the edited name.
                        sysLogProfileId = showCashProfileDomain.Source.SysLogProfileId;
                        sysLogProfileInfo1.SysLogProfileId = sysLogProfileId;
                        sysLogProfileInfo1.SysLogProfileName = showCashProfileDomain.Source.CashProfileName;
                        IUpdateCashProfileFormModifySysLogProfileDomain domain2 =
                        sysLogProfileDomain.IModifyDomain;
                        domain2.Modify(sysLogProfileInfo1);

                        #endregion
                    }
                    #endregion
                    break;
            }
        }

        /// <summary>
        /// Writes each phase key binding with one Update call per hashtable entry. Hashtable
        /// enumeration order is unspecified, so the order of updates is arbitrary. Values must
        /// unbox as int.
        /// </summary>
        private void SaveCashProfileKeys()
        {
            Hashtable cashKeysHashtable = GetGetCashProfileKeys();
            IUpdateCashProfileFormUpdateCashProfileKeyDomain domain =
                cashProfileKeyDomain.IUpdateDomain;
            IDictionaryEnumerator enumerator = cashKeysHashtable.GetEnumerator();
            while (enumerator.MoveNext())
            {
                domain.Update(currentCashProfileId,
                    (FastKeys)enumerator.Key,
                    (int)enumerator.Value);
            }
        }

        /// <summary>
        /// Writes each color with one Update call per entry, keyed by UserColors; the values must
        /// be boxed Color structs.
        /// </summary>
        private void SaveCashProfileColors()
        {
            Hashtable cashColorHashtable = GetCashColors();
            IUpdateCashProfileFormUpdateCashProfileColorDomain domain = cashProfileColorDomain.IUpdateDomain;
            IDictionaryEnumerator enumerator = cashColorHashtable.GetEnumerator();
            while (enumerator.MoveNext())
            {
                domain.Update(currentCashProfileId, (UserColors)enumerator.Key, (Color)enumerator.Value);
            }
        }

        /// <summary>
        /// Writes the integer parameters collected by GetCashParameters, then every row of every
        /// column-size table. A column-size key that is also in the hashtable is updated twice, and
        /// the row value, written last, wins.
        /// </summary>
        private void SaveCashProfilePvgs()
        {
            Hashtable cashParametersHashtable = GetCashParameters();
            IUpdateCashProfileFormUpdateCashProfilePvgDomain domain =
                this.cashProfilePvgDomain.IUpdateDomain;
            IDictionaryEnumerator enumerator = cashParametersHashtable.GetEnumerator();
            while (enumerator.MoveNext())
            {
                domain.Update(currentCashProfileId, (CashPvg)enumerator.Key, (int)enumerator.Value);
            }

            //свойства 'labelsColumnSizeSource', 'buttonsColumnSizeSource', 
            //'checkBoxsColumnSizeSource' и 'simplePaymentMethodColumnSizeSource'
            //предсавляют собой коллекции данных: значений ширин различных колонок
            foreach (DictionaryEntry item in this.columnSizeListComboBox.Items)
            {
                DataTable columnSizeSource = (DataTable)item.Value;
                foreach (DataRow row in columnSizeSource.Rows)
                {
                    // The key column holds ints, which are unboxed straight into CashPvg; the
                    // value column must hold a boxed int.
                    CashPvg key = (CashPvg)row[keyColumnName];
                    int value = (int)row[valueColumnName];
                    domain.Update(currentCashProfileId, key, value);
                }
            }
        }

        /// <summary>
        /// Writes the string-valued profile properties, one Update per entry, in hashtable order.
        /// </summary>
        private void SaveCashProfileSpvgs()
        {
            Hashtable cashPropertiesHashtable = GetCashProfileProperties();
            IUpdateCashProfileFormUpdateCashProfileSPvgDomain domain =
                this.cashProfileSPvgDomain.IUpdateDomain;
            IDictionaryEnumerator enumerator = cashPropertiesHashtable.GetEnumerator();
            while (enumerator.MoveNext())
            {
                domain.Update(currentCashProfileId, (CashSPvg)enumerator.Key, (string)enumerator.Value);
            }
        }

        /// <summary>
        /// Saves the binary parameters. It saves six template checkbox and panel pairs, then the
        /// calculator and image settings, then two text masks.
        /// </summary>
        private void SaveCashProfileBpvgs()
        {
            SaveTemplate(this.templateOrderCheckBox, this.templateOrderPanel);
            SaveTemplate(this.templateOnlinePrintCheckBox, this.templateOnlinePrintPanel);
            SaveTemplate(this.templateTicketCheckBox, this.templateTicketPanel);
            SaveTemplate(this.templateWarrantyCheckBox, this.templateWarrantyPanel);
            SaveTemplate(this.templateAvansOutCheckBox, this.templateAvansOutPanel);
            SaveTemplate(this.templatePostEndCheckBox, this.templatePostEndPanel);
            this.SaveCalculatorSetting();
            this.SaveImageSettings();
            IUpdateCashProfileFormUpdateCashProfileBPvgDomain domain = cashProfileBPvgDomain.IUpdateDomain;
            // Masks are stored as UTF-16 little-endian bytes, or null when the box is empty. For
            // example, "AB" becomes the four bytes 41 00 42 00.
            domain.Update(currentCashProfileId, CashBPvg.OrderAlgorithmParameters,
                string.IsNullOrEmpty(this.tbBPvgAdditionalPrintInfoMask.Text) ? null :
                Encoding.Unicode.GetBytes(this.tbBPvgAdditionalPrintInfoMask.Text));
            domain.Update(currentCashProfileId, CashBPvg.RestBonusPaymentFormMask,
                string.IsNullOrEmpty(this.tbRestBonusPaymentFormMask.Text) ? null :
                Encoding.Unicode.GetBytes(this.tbRestBonusPaymentFormMask.Text));
        }

        #endregion
    }
}
