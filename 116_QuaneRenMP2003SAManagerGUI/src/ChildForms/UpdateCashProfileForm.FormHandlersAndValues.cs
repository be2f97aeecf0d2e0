/*
 * Collects what the user has entered on the cash profile editing form and turns it into hashtables
 * and lists for saving, and handles the form's load, close, OK and back-colour button. Loading
 * hands off to LoadData, OK runs VerificationValuesOfUIElements and then SaveData, and closing
 * detaches every event handler before clearing mainDomain. Each collector except the
 * profile-properties one comes as a pair: a wrapper that checks InvokeRequired and marshals onto
 * the control-owning thread, and an underscored worker that reads the controls. The workers cast
 * objects kept in node, row, item and control Tag properties, so those must hold the expected
 * types. All tables are filled with Hashtable.Add, so any repeated key throws ArgumentException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.SAManager.Domain;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality;
using System.Linq;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.Views;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
    public partial class UpdateCashProfileForm :
        BaseView
    {
        #region Event handlers

        private void UpdateCashProfileForm_Load(object sender, EventArgs e)
        {
            // Loading is passed on whole to LoadData, so nothing on the form is filled until the
            // Load event fires.
            LoadData();
        }

        /// <summary>
        /// Detaches every handler this form attached to the domain objects, the tree views and its
        /// own authentication event. Each line removes only the exact delegate pair attached
        /// earlier; a subscription left in place keeps the domain object holding a reference to
        /// this form and can run a handler after the form has gone.
        /// </summary>
        private void UpdateCashProfileForm_Closing(object sender, CancelEventArgs e)
        {
            mainDomain.NeedToUpdateDBOperationInformation -=
                mainDomain_NeedToUpdateDBOperationInformation;

            cashProfileDomain.SourceUpdatingWasFinished -=
                cashProfileDomain_SourceUpdatingWasFinished;
            cashProfileDomain.NeedToUpdateDBOperationInformation -=
                cashProfileDomain_NeedToUpdateDBOperationInformation;

            cashProfileSPvgDomain.SourceUpdatingWasFinished -=
                cashProfileSPvgDomain_SourceUpdatingWasFinished;
            cashProfileSPvgDomain.NeedToUpdateDBOperationInformation -=
                cashProfileSPvgDomain_NeedToUpdateDBOperationInformation;

            cashProfileBPvgDomain.SourceUpdatingWasFinished -=
                cashProfileBPvgDomain_SourceUpdatingWasFinished;
            cashProfileBPvgDomain.NeedToUpdateDBOperationInformation -=
                cashProfileBPvgDomain_NeedToUpdateDBOperationInformation;

            cashProfilePvgDomain.SourceUpdatingWasFinished -=
                cashProfilePvgDomain_SourceUpdatingWasFinished;
            cashProfilePvgDomain.NeedToUpdateDBOperationInformation -=
                cashProfilePvgDomain_NeedToUpdateDBOperationInformation;

            cashProfileColorDomain.SourceUpdatingWasFinished -=
                cashProfileColorDomain_SourceUpdatingWasFinished;
            cashProfileColorDomain.NeedToUpdateDBOperationInformation -=
                cashProfileColorDomain_NeedToUpdateDBOperationInformation;

            cashProfileKeyDomain.SourceUpdatingWasFinished -=
                cashProfileKeyDomain_SourceUpdatingWasFinished;
            cashProfileKeyDomain.NeedToUpdateDBOperationInformation -=
                cashProfileKeyDomain_NeedToUpdateDBOperationInformation;

            sysLogProfileDomain.SourceUpdatingWasFinished -=
                sysLogProfileDomain_SourceUpdatingWasFinished;
            sysLogProfileDomain.NeedToUpdateDBOperationInformation -=
                sysLogProfileDomain_NeedToUpdateDBOperationInformation;

            listOfGroupsOfCashParameters.AfterSelect -=
                listOfGroupsOfCashParameters_AfterSelect;
            listOfColorElements.AfterSelect -=
                listOfColorElements_AfterSelect;

            listOfVideoSurveillanceSystems.AfterSelect -=
              listOfVideoSurveillanceSystemsTreeView_AfterSelect;

            listOfVideoSurveillanceSystems.AfterCheck -=
              listOfVideoSurveillanceSystems_AfterCheck;

            AutificationSubsystemMessageReceived -= UpdateCashProfileForm_AutificationSubsystemMessageReceived;

            // mainDomain is cleared only after all of its subscribers on this form have been
            // removed.
            mainDomain.Clear();
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // Saving is gated by validation: if any control value fails
            // VerificationValuesOfUIElements, the handler returns and nothing is written.
            if (!VerificationValuesOfUIElements())
                return;

            SaveData();
        }

        private void chooseBackColorButton_Click(object sender, EventArgs e)
        {
            // Seeding the dialog with the panel's current colour makes it open on the colour
            // already in use rather than on its default.
            colorDialog.Color = backColorPanel.BackColor;

            if (colorDialog.ShowDialog() == DialogResult.OK)
            {
                Color currentColor = colorDialog.Color;

                // The new colour goes three places: the preview panel, the example label and the
                // ElementsColor object on the selected node. Only that object is read later by
                // _GetCashColors.
                backColorPanel.BackColor = currentColor;               
                exampleLabel.BackColor = currentColor;

                // Needs a node selected in listOfColorElements whose Tag is an ElementsColor; with
                // no selection SelectedNode is null and the cast line throws.
                ElementsColor elementsColor =
                    (ElementsColor)listOfColorElements.SelectedNode.Tag;

                elementsColor.BackColor = currentColor;
            }
        }

        #endregion  // Event handlers

        #region Utils methods

        /// <summary>
        /// Builds the string-valued profile settings, keyed by CashSPvg members, from text boxes,
        /// payment controls and the grids of checked video surveillance systems. Most values are
        /// trimmed on both ends. Because Hashtable.Add throws on a repeated key, every CashSPvg key
        /// and every grid row key must be distinct.
        /// </summary>
        private Hashtable _GetCashProfileProperties()
        {
            Hashtable properties = new Hashtable();

            properties.Add(
                CashSPvg.ReceiptHeader,
                receiptHeaderTextBox.Text.Trim());
            properties.Add(
                CashSPvg.ReceiptFooter,
                receiptFooterTextBox.Text.Trim());
            properties.Add(
                CashSPvg.AdminPassword,
                adminPasswordTextBox.Text.Trim());

            properties.Add(
                CashSPvg.BarCodePrefix,
                barCodePrefixTextBox.Text.Trim());
            properties.Add(
                CashSPvg.DiscountName,
                discountNameTextBox.Text.Trim());
            properties.Add(
                CashSPvg.AppServerPath,
                appServerPathTextBox.Text.Trim());

            //remote manager
            properties.Add(
               CashSPvg.RemoteAdminServicePath,
               tbRemoteAdminServicePath.Text.Trim());
            properties.Add(
                CashSPvg.RemoteAdminServiceLocalPort,
                tbRemoteAdminServiceLocalPort.Text.Trim());
            //remote manager
            properties.Add(
                CashSPvg.PCServerPath,
                pCServerPathTextBox.Text.Trim());
            properties.Add(
                CashSPvg.OnlineCuponServerPath,
                onlineCuponServerPathTextBox.Text.Trim());
            properties.Add(
                CashSPvg.MediaPath,
                mediaPathTextBox.Text.Trim());
            properties.Add(
                CashSPvg.MainMediaPath,
                mainMediaPathTextBox.Text.Trim());

            //ixteren service
            properties.Add(
                CashSPvg.IxterenServiceURL,
                ixterenServicePathTextBox.Text.Trim());
            properties.Add(
                CashSPvg.IxterenApiKey,
                ixterenApiKeyTextBox.Text.Trim());
            // The numeric box's Value is a decimal, so ToString gives its invariant-free text
            // form, e.g. 15 becomes "15".
            properties.Add(
                CashSPvg.IxterenSyncInterval,
                ixterenSyncIntervalNumUpDown.Value.ToString());

            //external receipt system
            properties.Add(
                CashSPvg.ExternalReceiptSystemId,
                extReceiptSystemIdTextBox.Text.Trim());
            properties.Add(
                CashSPvg.ExternalReceiptSystemUrl,
                extReceiptSystemUrlTextBox.Text.Trim());

            properties.Add(
                CashSPvg.DiscountMask,
                discountMaskTextBox.Text.Trim());
            properties.Add(
                CashSPvg.ChildDiscountName,
                childDiscountNameTextBox.Text.Trim());
            properties.Add(CashSPvg.OnlineCuponMask,
                onlineCuponMaskTextBox.Text.Trim());
            properties.Add(
                CashSPvg.InvitationString,
                invitationStringTextBox.Text.Trim());
            properties.Add(
               CashSPvg.DiscountMaskPrefixCount,
               discountMaskPrefixCountTextBox.Text.Trim());
            properties.Add(
                CashSPvg.BonusPaymentSum,
                tbSPvgBonusPaymentSum.Text.Trim());
            properties.Add(
                 CashSPvg.ClientBonuses,
                 tbSPvgClientBonuses.Text.Trim());
            properties.Add(
                 CashSPvg.Bonuses,
                 tbSPvgBonuses.Text.Trim());
            properties.Add(
                  CashSPvg.ReceiptFirstHeader,
                  tbSPvgReceiptFirstHeader.Text.Trim());
            properties.Add(
                  CashSPvg.ReceiptEndFooter,
                  tbSPvgReceiptEndFooter.Text.Trim());
            properties.Add(
                   CashSPvg.ReceiptNumberForNoFiscalReceipt,
                   tbSPvgReceiptNumberForNoFiscalReceipt.Text.Trim());
            properties.Add(
                   CashSPvg.ReceiptNumberForNoFiscalRefundReceipt,
                   tbSPvgReceiptNumberForNoFiscalRefundReceipt.Text.Trim());
            //include ctrl name
            properties.Add(
                   CashSPvg.NewCash,
                   ctrlCash.PaymentName);
            properties.Add(
                      CashSPvg.NewCard,
                      ctrlCard.PaymentName);
            properties.Add(
                     CashSPvg.NewBonus,
                     ctrlBonus.PaymentName);
            properties.Add(
                     CashSPvg.NewCredit,
                     ctrlCredit.PaymentName);
            properties.Add(
                     CashSPvg.NewNoFiscal,
                     ctrlNoFiscal.PaymentName);
            properties.Add(
                     CashSPvg.NewProcessing,
                     ctrlProcessing.PaymentName);
            properties.Add(
                    CashSPvg.NewExt1,
                    ctrlExt1.PaymentName);
            properties.Add(
                     CashSPvg.NewExt2,
                     ctrlExt2.PaymentName);
            properties.Add(
                    CashSPvg.NewExt3,
                    ctrlExt3.PaymentName);

            // These three use TrimEnd, so leading spaces typed by the user are kept while trailing
            // ones are removed.
            properties.Add(
               CashSPvg.ItemDiscount,
               tbSPvgItemDiscount.Text.TrimEnd());
            properties.Add(
                    CashSPvg.ReceiptSumNotDiscount,
                    tbSPvgReceiptSumNotDiscount.Text.TrimEnd());
            properties.Add(
                   CashSPvg.SumItemDiscount,
                   tbSPvgSumItemDiscount.Text.TrimEnd());


            // The RegexSi text is split into five consecutive slices of at most 100 characters
            // each. For 250 characters: res gets 0-99, si2 gets 100-199, si3 gets 200-249, and si4
            // and si5 stay empty. At most 500 characters are kept; for 520 characters si5 gets
            // 400-499 and the last 20 are dropped.
            string tbSi = tbRegexSi.Text.Trim();

            var res = tbSi.Length > 100 ? tbSi.Substring(0, 100) : tbSi;
            string si2 = String.Empty;
            string si3 = String.Empty;
            string si4 = String.Empty;
            string si5 = String.Empty;
            // Each nested level first cuts off the 100 characters already taken and then takes the
            // next 100 or fewer. A deeper level is entered only while more than 100 characters
            // remain.
            if (tbSi.Length > 100)
            {
                tbSi = tbSi.Substring(100);
                si2 = tbSi.Length > 100 ? tbSi.Substring(0, 100) : tbSi;
                if (tbSi.Length > 100)
                {
                    tbSi = tbSi.Substring(100);
                    si3 = tbSi.Length > 100 ? tbSi.Substring(0, 100) : tbSi;

                    if (tbSi.Length > 100)
                    {
                        tbSi = tbSi.Substring(100);
                        si4 = tbSi.Length > 100 ? tbSi.Substring(0, 100) : tbSi;

                        if (tbSi.Length > 100)
                        {
                            tbSi = tbSi.Substring(100);
                            si5 = tbSi.Length > 100 ? tbSi.Substring(0, 100) : tbSi;
                        }
                    }
                }
            }


            // All five slice keys are always added, with empty strings for unused slices, so a
            // shorter pattern overwrites any longer one saved earlier.
            properties.Add(CashSPvg.RegexSi, res);
            properties.Add(CashSPvg.RegexSi2, si2);
            properties.Add(CashSPvg.RegexSi3, si3);
            properties.Add(CashSPvg.RegexSi4, si4);
            properties.Add(CashSPvg.RegexSi5, si5);
            properties.Add(CashSPvg.RegexUKZ, tbRegexUkz.Text.Trim());

            properties.Add(CashSPvg.RatePer10, tbRatePer10.Text.Trim());
            properties.Add(CashSPvg.RatePer100, tbRatePer100.Text.Trim());



            properties.Add(CashSPvg.A1Url, tbA1Url.Text.Trim());
            properties.Add(CashSPvg.A1MessageExpDate, tbA1MessageExpDate.Text.Trim());
            properties.Add(CashSPvg.A1MessageConnection, tbA1MessageConnection.Text.Trim());
            properties.Add(CashSPvg.A1LicenceUrl, tbA1LicenceUrl.Text.Trim());


            properties.Add(CashSPvg.A1Login, tbA1Login.Text.Trim());
            properties.Add(CashSPvg.A1Password, tbA1Password.Text.Trim());

            // Only checked systems contribute settings. Each checked node's Tag carries the
            // DataGridView holding that system's property rows.
            foreach (TreeNode node in listOfVideoSurveillanceSystems.Nodes)
            {
                if (node.Checked)
                {
                    VideoSurveillanceSystemsListItemTag listItemTag = (VideoSurveillanceSystemsListItemTag)node.Tag;
                    DataGridView dataGridView = listItemTag.DataGridView;

                    foreach (DataGridViewRow row in dataGridView.Rows)
                    {
                        // Each row's Tag must be a boxed int; it becomes the property key, so it
                        // must not clash with any CashSPvg key added above.
                        int key = (int)row.Tag;
                        DataGridViewCell cell = row.Cells[propertyValueColumnName];

                        // Text cells and combo cells are read the same way, and cells of any other
                        // type are skipped. The cell's Value must be a string or null, because any
                        // other type fails the cast.
                        if (cell is DataGridViewTextBoxCell)
                        {
                            string value = (string)cell.Value;
                            properties.Add(key, value);
                        }

                        if (cell is DataGridViewComboBoxCell)
                        {                            
                            string value = (string)cell.Value;
                            properties.Add(key, value);
                        }
                    }
                }
            }

            return properties;
        }

        /// <summary>
        /// Wrapper around _GetCashParameters. When called from a thread other than the one that
        /// created the form, Invoke runs the worker on the UI thread and blocks until it returns,
        /// because the worker reads controls.
        /// </summary>
        private Hashtable GetCashParameters()
        {
            if (InvokeRequired)
            {
                HashtableDelegate method = _GetCashParameters;
                return (Hashtable)Invoke(method);
            }

            return _GetCashParameters();
        }

        /// <summary>
        /// Builds the integer-valued cash parameters: checkbox trees and grids from each parameter
        /// group, one on/off flag per video surveillance system, then the loyalty, payment and A1
        /// sections. Everything shares one Hashtable, so a key produced by two sources throws on
        /// the second Add.
        /// </summary>
        private Hashtable _GetCashParameters()
        {
            Hashtable parameters = new Hashtable();
            int key;
            int val;

            foreach (TreeNode groupNode in listOfGroupsOfCashParameters.Nodes)
            {
                object control = groupNode.Tag;

                // The exact-type check only matches a plain TreeView or DataGrid; a subclass or
                // any other Tag type is silently skipped. A group node whose Tag is null throws
                // here.
                if (control.GetType() == typeof(TreeView))
                {
                    TreeView treeView = (TreeView)control;

                    foreach (TreeNode node in treeView.Nodes)
                    {
                        // A checkbox node becomes ParameterKey mapped to 1 if checked and 0 if
                        // not.
                        CashParameter parameter = (CashParameter)node.Tag;
                        key = (int)parameter.ParameterKey;
                        val = (node.Checked) ? 1 : 0;

                        parameters.Add(key, val);
                    }

                    continue;
                }
                else if (control.GetType() == typeof(DataGrid))
                {
                    DataGrid dataGrid = (DataGrid)control;
                    // The DataGrid must be bound straight to a DataTable whose key and value
                    // columns hold ints; for example a row (12, 3) adds 12 -> 3.
                    DataTable dataTable = (DataTable)dataGrid.DataSource;

                    foreach (DataRow dataRow in dataTable.Rows)
                    {
                        key = (int)dataRow[keyColumnName];
                        val = (int)dataRow[valueColumnName];

                        parameters.Add(key, val);
                    }
                }
            }

            // Unlike _GetCashProfileProperties, every system node is written here, checked or not.
            // A checked node gives its CashPvg key the value 1 and an unchecked one gives 0.
            foreach (TreeNode node in listOfVideoSurveillanceSystems.Nodes)
            {
                VideoSurveillanceSystemsListItemTag parameter = (VideoSurveillanceSystemsListItemTag)node.Tag;
                key = (int)parameter.CashPvg;
                val = (node.Checked) ? 1 : 0;

                parameters.Add(key, val);
            }

            #region Loyalty ARM

            GetCashParametersLoyaltyARM(parameters);

            #endregion // Loyalty ARM

            GetPaymentParameters(parameters);
            GetA1Parameters(parameters);            

            return parameters;
        }

        /// <summary>
        /// Adds the loyalty account, article, group, payment scheme and time settings to the shared
        /// table. Each key is added only when its control holds a usable value, so an empty
        /// selection leaves that key out instead of writing a default.
        /// </summary>
        private void GetCashParametersLoyaltyARM(
            Hashtable cashParametersHashtable)
        {
            // Основной счет:
            if (bnsMainAccount.Position != -1 &&
                bnsMainAccount.Current is AccountType)
            {
                // Position -1 means the binding source has no current item; the type test also
                // guards against a placeholder object of another type.
                AccountType accountType =
                    (AccountType)bnsMainAccount.Current;

                cashParametersHashtable.Add(
                    117,
                    accountType.Id);
            }

            // Бонусный счет:
            if (bnsBonusAccount.Position != -1 &&
                bnsBonusAccount.Current is AccountType)
            {
                AccountType accountType =
                    (AccountType)bnsBonusAccount.Current;

                cashParametersHashtable.Add(
                    118,
                    accountType.Id);
            }

            // Пени:
            if (bnsPawningAccount.Position != -1 &&
                bnsPawningAccount.Current is AccountType)
            {
                AccountType accountType =
                    (AccountType)bnsPawningAccount.Current;

                cashParametersHashtable.Add(
                    119,
                    accountType.Id);
            }

            // Номенклатура для не найденного кода ШК: 
            if (tbNotFoundArt.Tag is ArticleInformation)
            {
                // The chosen article is kept in the text box's Tag, not its text, so only a Tag
                // holding an ArticleInformation adds key 131.
                ArticleInformation modelArticle =
                    (ArticleInformation)tbNotFoundArt.Tag;

                cashParametersHashtable.Add(
                    131,
                    modelArticle.ArtId);
            }

            // Номенклатура для пени:
            if (tbPawningArt.Tag is ArticleInformation)
            {
                ArticleInformation modelArticle =
                    (ArticleInformation)tbPawningArt.Tag;

                cashParametersHashtable.Add(
                    132,
                    modelArticle.ArtId);
            }

            // Номенклатура для зачисления на главный счет:
            if (tbChargeAccountArt.Tag is ArticleInformation)
            {
                ArticleInformation modelArticle =
                    (ArticleInformation)tbChargeAccountArt.Tag;

                cashParametersHashtable.Add(
                    133,
                    modelArticle.ArtId);
            }

            // Внешняя группа для продаж:
            int extGrp;

            // TryParse leaves the key out for empty or non-numeric text; for example "12a" adds
            // nothing, while "12" adds 134 -> 12.
            if (int.TryParse(tbExtGrpForSales.Text, out extGrp))
            {
                cashParametersHashtable.Add(
                    134,
                    extGrp);
            }

            // Платежная схема для продаж:
            if (bnsPaymentSchemeForSales.Position != -1 &&
                bnsPaymentSchemeForSales.Current is PaymentScheme)
            {
                PaymentScheme paymentScheme =
                    (PaymentScheme)bnsPaymentSchemeForSales.Current;

                cashParametersHashtable.Add(
                    135,
                    paymentScheme.Id);
            }

            // Интервал выставления глобальных счетов:
            int interval;

            // Same rule as above: only text that parses as an int is stored, here under key 146.
            if (int.TryParse(tbInvoicePeriodForGlobalAccounts.Text, out interval))
            {
                cashParametersHashtable.Add(
                    146,
                    interval);
            }

            // Время жизни получения скидки из локального счета:
            int liveTime;

            // As with key 146, unparsable text omits key 147 rather than storing zero.
            if (int.TryParse(tbLiveTimeLocalAccount.Text, out liveTime))
            {
                cashParametersHashtable.Add(
                    147,
                    liveTime);
            }
        }

        /// <summary>
        /// Writes the A1 checkbox flags as 1 or 0. Most keys are always written; the interval key
        /// is written only in one combined state.
        /// </summary>
        private void GetA1Parameters(
          Hashtable cashParametersHashtable)
        {

            //1084 - не использовать оборудование
            cashParametersHashtable.Add(1084, cbA1IsEnable.Checked ? 1 : 0);

            //1085 - проверка состояния соединения
            cashParametersHashtable.Add(1085, cbA1IsCheckConnect.Checked ? 1 : 0);

            //1086 - интервал проверки состояния соединения
            if (cbA1IsCheckConnect.Checked && cbA1IsEnable.Checked)
                cashParametersHashtable.Add(1086, int.Parse(tbA1IntervalCheckConnect.Text.Trim()));

            //1087 - выводить сообщения на кассе при разрыве связи
            cashParametersHashtable.Add(1087, cbA1IsViewConnectMessage.Checked ? 1 : 0);

            //1088 - количество сообщений выводимых на кассе при разрыве связи
            cashParametersHashtable.Add(1088, cbA1IsViewConnectMessageOneItem.Checked ? 1 : 0);

            //1089 - прерывать продажу при разрыве связи
            cashParametersHashtable.Add(1089, cbA1IsCancelForConnection.Checked ? 1 : 0);

            //1090 - сохранить ответное сообщение, при обращении из-за разрыва связи
            cashParametersHashtable.Add(1090, cbA1IsSaveResponsMessage.Checked ? 1 : 0);

        }

        /// <summary>
        /// Writes each payment control's settings under fixed integer keys. Flags become 1 or 0 and
        /// a missing sort key becomes -1. Only some controls have each flag: for example only the
        /// three external payment controls give a bank-terminal key.
        /// </summary>
        private void GetPaymentParameters(
            Hashtable cashParametersHashtable)
        {
            cashParametersHashtable.Add(204, ctrlExt1.IsBankTerminal ? 1 : 0);
            cashParametersHashtable.Add(198, ctrlExt1.IsNoFiscal ? 1 : 0);
            cashParametersHashtable.Add(201, ctrlExt1.IsBonus ? 1 : 0);

            cashParametersHashtable.Add(205, ctrlExt2.IsBankTerminal ? 1 : 0);
            cashParametersHashtable.Add(199, ctrlExt2.IsNoFiscal ? 1 : 0);
            cashParametersHashtable.Add(202, ctrlExt2.IsBonus ? 1 : 0);

            cashParametersHashtable.Add(206, ctrlExt3.IsBankTerminal ? 1 : 0);
            cashParametersHashtable.Add(200, ctrlExt3.IsNoFiscal ? 1 : 0);
            cashParametersHashtable.Add(203, ctrlExt3.IsBonus ? 1 : 0);

            cashParametersHashtable.Add(256, ctrlExt3.IsAdditionalPyment ? 1 : 0);
            cashParametersHashtable.Add(255, ctrlExt2.IsAdditionalPyment ? 1 : 0);
            cashParametersHashtable.Add(254, ctrlExt1.IsAdditionalPyment ? 1 : 0);
            cashParametersHashtable.Add(253, ctrlCredit.IsAdditionalPyment ? 1 : 0);
            cashParametersHashtable.Add(252, ctrlCard.IsAdditionalPyment ? 1 : 0);

            cashParametersHashtable.Add(207, ctrlExt1.UsePayment ? 1 : 0);
            cashParametersHashtable.Add(208, ctrlExt2.UsePayment ? 1 : 0);
            cashParametersHashtable.Add(209, ctrlExt3.UsePayment ? 1 : 0);

            cashParametersHashtable.Add(4, ctrlCard.UsePayment ? 1 : 0);
            cashParametersHashtable.Add(5, ctrlCash.UsePayment ? 1 : 0);
            cashParametersHashtable.Add(6, ctrlBonus.UsePayment ? 1 : 0);
            cashParametersHashtable.Add(49, ctrlCredit.UsePayment ? 1 : 0);
            cashParametersHashtable.Add(122, ctrlProcessing.UsePayment ? 1 : 0);
            cashParametersHashtable.Add(53, ctrlNoFiscal.UsePayment ? 1 : 0);


            // A SortKey with no value is stored as -1. For example, if ctrlCash.SortKey is null
            // then 1093 -> -1, and if it is 2 then 1093 -> 2.
            cashParametersHashtable.Add(1093, ctrlCash.SortKey.HasValue ? ctrlCash.SortKey.Value : -1);
            cashParametersHashtable.Add(1094, ctrlCard.SortKey.HasValue ? ctrlCard.SortKey.Value : -1);
            cashParametersHashtable.Add(1099, ctrlExt1.SortKey.HasValue ? ctrlExt1.SortKey.Value : -1);
            cashParametersHashtable.Add(1100, ctrlExt2.SortKey.HasValue ? ctrlExt2.SortKey.Value : -1);
            cashParametersHashtable.Add(1101, ctrlExt3.SortKey.HasValue ? ctrlExt3.SortKey.Value : -1);
            cashParametersHashtable.Add(1097, ctrlBonus.SortKey.HasValue ? ctrlBonus.SortKey.Value : -1);
            cashParametersHashtable.Add(1096, ctrlCredit.SortKey.HasValue ? ctrlCredit.SortKey.Value : -1);
            cashParametersHashtable.Add(1095, ctrlProcessing.SortKey.HasValue ? ctrlProcessing.SortKey.Value : -1);
            cashParametersHashtable.Add(1098, ctrlNoFiscal.SortKey.HasValue ? ctrlNoFiscal.SortKey.Value : -1);

        }


        /// <summary>
        /// Wrapper around _GetCashColors that marshals to the UI thread through Invoke when needed,
        /// like the other wrappers here.
        /// </summary>
        private Hashtable GetCashColors()
        {
            if (InvokeRequired)
            {
                HashtableDelegate method = _GetCashColors;
                return (Hashtable)Invoke(method);
            }

            return _GetCashColors();
        }

        /// <summary>
        /// Gathers back and fore colours from the ElementsColor objects on the colour tree nodes,
        /// including edits made by chooseBackColorButton_Click. Back colour keys go in with Add and
        /// so must be unique. A fore colour key already present is skipped, so the first node using
        /// a shared key sets its value.
        /// </summary>
        private Hashtable _GetCashColors()
        {
            Hashtable colors = new Hashtable();
            object key = null;
            object val = null;

            foreach (TreeNode materialGroupListItem in
                listOfColorElements.Nodes)
            {
                ElementsColor elementsColor =
                    (ElementsColor)materialGroupListItem.Tag;

                key = elementsColor.BackColorKey;
                val = elementsColor.BackColor;

                colors.Add(key, val);

                key = elementsColor.ForeColorKey;
                val = elementsColor.ForeColor;

                // Example: if nodes A and B share a ForeColorKey, A's ForeColor is stored and B's
                // is ignored. A back colour key equal to an earlier fore key would still throw on
                // Add.
                if (!colors.ContainsKey(key))
                {
                    colors.Add(key, val);
                }
            }

            return colors;
        }

        /// <summary>
        /// Wrapper around _GetGetCashProfileKeys that marshals to the UI thread through Invoke when
        /// called off it.
        /// </summary>
        private Hashtable GetGetCashProfileKeys()
        {
            if (InvokeRequired)
            {
                HashtableDelegate method = _GetGetCashProfileKeys;
                return (Hashtable)Invoke(method);
            }

            return _GetGetCashProfileKeys();
        }

        /// <summary>
        /// Each item in keyGroupListComboBox must be a DictionaryEntry whose Value is a DataTable
        /// of fast-key rows. All groups are merged into one FastKeys to Keys table, so the same
        /// FastKeys in two groups throws on Add.
        /// </summary>
        private Hashtable _GetGetCashProfileKeys()
        {
            Hashtable keys = new Hashtable();

            foreach (DictionaryEntry dictionaryEntry in
                keyGroupListComboBox.Items)
            {
                DataTable keyTable = (DataTable)dictionaryEntry.Value;

                foreach (DataRow row in
                    keyTable.Rows)
                {
                    FastKeys key = (FastKeys)row[keyGroupKeyColumnName];
                    Keys val = (Keys)row[keyGroupValueColumnName];

                    keys.Add(key, val);
                }
            }

            return keys;
        }


        /// <summary>
        /// Wrapper around _GetSysLogProfileType. It casts the Invoke result back to the enum, so a
        /// thrown exception surfaces to the caller.
        /// </summary>
        private SysLogProfileType GetSysLogProfileType()
        {
            if (InvokeRequired)
            {
                SysLogProfileTypeDelegate method = _GetSysLogProfileType;
                return (SysLogProfileType)Invoke(method);
            }

            return _GetSysLogProfileType();
        }

        /// <summary>
        /// The radio buttons are tested in a fixed order and the first checked one wins. If none is
        /// checked, a SaManagerException is thrown carrying the resource string with id 3714.
        /// </summary>
        private SysLogProfileType _GetSysLogProfileType()
        {
            if (rbLogEverything.Checked)
                return SysLogProfileType.LogEverything;

            if (rbLogNothing.Checked)
                return SysLogProfileType.LogNothing;

            if (rbLogSomething.Checked)
                return SysLogProfileType.LogSomething;

            string message = UIResourceManager.GetString(3714);

            throw new SaManagerException(message);
        }


        /// <summary>
        /// Wrapper around _GetSysLogProfileEvents that marshals to the UI thread through Invoke
        /// when needed.
        /// </summary>
        private List<SysLogEventInfo> GetSysLogProfileEvents()
        {
            if (InvokeRequired)
            {
                SysLogProfileEventsDelegate method =
                    _GetSysLogProfileEvents;

                return (List<SysLogEventInfo>)Invoke(method);
            }

            return _GetSysLogProfileEvents();
        }

        private List<SysLogEventInfo> _GetSysLogProfileEvents()
        {
            // The cast returns the binding source's own list object, not a copy, so changes made
            // by the caller also appear in bnsSysLogEvents. A DataSource of any other type throws
            // InvalidCastException.
            return (List<SysLogEventInfo>)
                bnsSysLogEvents.DataSource;
        }

        /// <summary>
        /// Looks up a colour code in defaultColors first. Only a code missing there falls back to
        /// the fixed groups below.
        /// </summary>
        private Color GetDefaultColor(UserColors userColor)
        {
            if (defaultColors.Contains((int)userColor))
                return (Color)defaultColors[(int)userColor];

            // Example: code 22 missing from defaultColors gives SystemColors.Control and 23 gives
            // SystemColors.ControlText. Codes outside both lists, such as 16, give Color.Empty.
            switch ((int)userColor)
            {
                // background colours
                case 0:
                case 2:
                case 4:
                case 6:
                case 8:
                case 10:
                case 12:
                case 14:
                case 22:
                    return SystemColors.Control;

                // text colours
                case 1:
                case 3:
                case 5:
                case 7:
                case 9:
                case 11:
                case 13:
                case 15:
                case 23:
                    return SystemColors.ControlText;

                default:
                    return Color.Empty;
            }
        }

        /// <summary>
        /// BindingContext returns one manager per data source, so every control bound to the same
        /// DataTable through this form shares its position. A list source such as a DataTable
        /// yields a CurrencyManager, which makes the cast hold.
        /// </summary>
        private CurrencyManager GetCurrencyManager(DataTable dt)
        {
            return (CurrencyManager)BindingContext[dt];
        }

        #endregion  // Utils methods
    }
}
