/*
 * Fills the cash-profile editing form's controls from four loaded sources: the profile record,
 * text parameters (sPvg), binary parameters (BPvg) and integer flags (Pvg). Each ProcessEnding
 * method turns its source's rows into a key-to-value table. It then copies values into text boxes,
 * tree check states, grid cells, control tags and images, and uses a default where a key is
 * absent. The sPvg and Pvg methods walk listOfVideoSurveillanceSystems and
 * listOfGroupsOfCashParameters, so those trees and the grids held in their node tags must be built
 * before these methods run. The BPvg path also sets the shared cashCalculatorData field and the
 * TemplateData stored in the template panels' tags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Data;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.SAManager.Domain;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.Views;
using QuaneRen.Globals.PrintService.Templates;
using QuaneRen.Globals.PrintService;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
	public partial class UpdateCashProfileForm : BaseView
    {
        /// <summary>
        /// Builds a header-less, single-selection grid that the user cannot grow, shrink or resize
        /// by rows. Because the selection colours are copied from the normal colours, a selected
        /// row looks exactly like an unselected one. EditOnEnter starts editing as soon as a cell
        /// gets focus, so a single click is enough to change a value.
        /// </summary>
        private DataGridView CreateVidSurSysParametersDataGridView()
        {
            DataGridView dataGridView = new DataGridView();
            dataGridView.Dock = DockStyle.Fill;
            dataGridView.AllowUserToAddRows = false;
            dataGridView.AllowUserToDeleteRows = false;
            dataGridView.AllowUserToResizeRows = false;
            dataGridView.ColumnHeadersVisible = false;
            dataGridView.MultiSelect = false;
            dataGridView.RowHeadersVisible = false;
            dataGridView.SelectionMode = DataGridViewSelectionMode.RowHeaderSelect;
            dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            // Reading BackColor and ForeColor from the same DefaultCellStyle hides the selection
            // highlight. Both colours are read before anything changes them.
            dataGridView.DefaultCellStyle.SelectionBackColor = dataGridView.DefaultCellStyle.BackColor;
            dataGridView.DefaultCellStyle.SelectionForeColor = dataGridView.DefaultCellStyle.ForeColor;
            dataGridView.GridColor = Color.Black;
            dataGridView.EditMode = DataGridViewEditMode.EditOnEnter;
            dataGridView.ShowCellErrors = true;
            return dataGridView;
        }
        /// <summary>
        /// The fill methods below read node Tags back and cast them to a fixed type for each tree.
        /// The tag passed here must therefore match what the reader of that tree expects, or the
        /// cast fails later.
        /// </summary>
        private TreeNode CreateTreeNode(object tag, string text)
        {
            TreeNode treeNode = new TreeNode();
            treeNode.Tag = tag;
            treeNode.Text = text;
            return treeNode;
        }
        private TreeView CreateTreeView(DockStyle dock, bool showLines, bool showPlusMinus, bool showCheckBoxes, bool hideSelection)
        {
            TreeView treeView = new TreeView();
            treeView.Dock = dock;
            treeView.ShowLines = showLines;
            treeView.ShowPlusMinus = showPlusMinus;
            treeView.CheckBoxes = showCheckBoxes;
            treeView.HideSelection = hideSelection;
            return treeView;
        }
        /// <summary>
        /// DataSource is stored as given. ProcessEndingUpdatingCashProfilePvgSource casts a
        /// DataGrid's DataSource to DataTable, so grids placed in listOfGroupsOfCashParameters tags
        /// need a DataTable source.
        /// </summary>
        private DataGrid CreateDataGrid(object source)
        {
            DataGrid dataGrid = new DataGrid();
            dataGrid.DataSource = source;
            dataGrid.Dock = DockStyle.Fill;
            dataGrid.AllowNavigation = false;
            dataGrid.AllowSorting = false;
            dataGrid.CaptionVisible = false;
            dataGrid.ColumnHeadersVisible = false;
            dataGrid.ParentRowsVisible = false;
            return dataGrid;
        }
        #region End Updating Cash Profile
        /// <summary>
        /// Copies the name only when the domain reports the record as found. Otherwise the text box
        /// keeps whatever it already showed.
        /// </summary>
        private void ProcessEndingUpdatingCashProfileSource()
        {
            CashProfileInfo source = showCashProfileDomain.Source;
            if (source.RecordWasFound)
            {
                cashProfileNameTextBox.Text = source.CashProfileName;
            }
        }
        /// <summary>
        /// Builds a Hashtable from the rows and then sets every text-parameter control from it.
        /// Lookups use boxed int keys, so a row matches only when its key column holds Int32
        /// values, because a boxed long never equals a boxed int.
        /// </summary>
        private void ProcessEndingUpdatingCashProfileSPvgSource()
        {
            DataTable source = showCashProfileSPvgDomain.Source;
            Hashtable sPvgHashtable = new Hashtable();
            foreach (DataRow row in source.Rows)
            {
                object key = row[showCashProfileSPvgDomain.CashProfileSPvgKeyColumnName];
                object value = null;
                // A database NULL becomes "" so that the (string) casts below succeed. As a
                // result, a key stored with NULL shows as empty text rather than falling back to
                // the default for that field.
                if (row.IsNull(showCashProfileSPvgDomain.CashProfileSPvgValueColumnName))
                {
                    value = "";
                }
                else
                {
                    value = row[showCashProfileSPvgDomain.CashProfileSPvgValueColumnName];
                }
                // Hashtable.Add throws ArgumentException on a repeated key, so the source may hold
                // at most one row per parameter key.
                sPvgHashtable.Add(key, value);
            }
            // With no rows at all, every control keeps its current content. The defaults written
            // below, such as the remote-admin address and port, apply only when at least one
            // parameter exists.
            if (sPvgHashtable.Count == 0)
                return;

            // Each line follows the same rule: a present key gives the stored text (possibly ""),
            // and an absent key gives the literal after the colon.
            receiptHeaderTextBox.Text = sPvgHashtable.Contains((int)CashSPvg.ReceiptHeader) ? (string)sPvgHashtable[(int)CashSPvg.ReceiptHeader] : "";
            receiptFooterTextBox.Text = sPvgHashtable.Contains((int)CashSPvg.ReceiptFooter) ? (string)sPvgHashtable[(int)CashSPvg.ReceiptFooter] : "";
            adminPasswordTextBox.Text = sPvgHashtable.Contains((int)CashSPvg.AdminPassword) ? (string)sPvgHashtable[(int)CashSPvg.AdminPassword] : "";
            barCodePrefixTextBox.Text = sPvgHashtable.Contains((int)CashSPvg.CashCodePrefix) ? (string)sPvgHashtable[(int)CashSPvg.CashCodePrefix] : "";
            discountNameTextBox.Text = sPvgHashtable.Contains((int)CashSPvg.DiscountName) ? (string)sPvgHashtable[(int)CashSPvg.DiscountName] : "";
            appServerPathTextBox.Text = sPvgHashtable.Contains((int)CashSPvg.ApplicationServerPath) ? (string)sPvgHashtable[(int)CashSPvg.ApplicationServerPath] : "";
            pCServerPathTextBox.Text = sPvgHashtable.Contains((int)CashSPvg.PromoCalcServicePath) ? (string)sPvgHashtable[(int)CashSPvg.PromoCalcServicePath] : "";
            
            tbRemoteAdminServicePath.Text = sPvgHashtable.Contains((int)CashSPvg.RemoteAdminServicePath)    ? (string)sPvgHashtable[(int)CashSPvg.RemoteAdminServicePath] : "127.0.0.1:8001";
            tbRemoteAdminServiceLocalPort.Text = sPvgHashtable.Contains((int)CashSPvg.RemoteAdminLocalPort) ? (string)sPvgHashtable[(int)CashSPvg.RemoteAdminLocalPort] : "8002";

            onlineCuponServerPathTextBox.Text = sPvgHashtable.Contains((int)CashSPvg.OnlineCupons) ? (string)sPvgHashtable[(int)CashSPvg.OnlineCupons] : "";
            mediaPathTextBox.Text = sPvgHashtable.Contains((int)CashSPvg.MediaPath) ? (string)sPvgHashtable[(int)CashSPvg.MediaPath] : "";
            mainMediaPathTextBox.Text = sPvgHashtable.Contains((int)CashSPvg.MainMediaPath) ? (string)sPvgHashtable[(int)CashSPvg.MainMediaPath] : "";
            
            ixterenServicePathTextBox.Text = sPvgHashtable.Contains((int)CashSPvg.IxterenServicePath) ? (string)sPvgHashtable[(int)CashSPvg.IxterenServicePath] : "";
            ixterenApiKeyTextBox.Text = sPvgHashtable.Contains((int)CashSPvg.IxterenApiKey) ? (string)sPvgHashtable[(int)CashSPvg.IxterenApiKey] : "";
            // A missing key yields String.Empty, TryParse fails, and the interval becomes 60. For
            // example, "30" gives 30, while "", "abc" or a stored NULL give 60. Setting
            // NumericUpDown.Value throws ArgumentOutOfRangeException when the number lies outside
            // the control's Minimum to Maximum range.
            var syncIntervalStr = sPvgHashtable.Contains((int)CashSPvg.IxterenSyncInterval) ? (string)sPvgHashtable[(int)CashSPvg.IxterenSyncInterval] : String.Empty;
            var syncInterval = 0;
            var result = Int32.TryParse(syncIntervalStr, out syncInterval);
            ixterenSyncIntervalNumUpDown.Value = (result) ? syncInterval : 60;

            extReceiptSystemIdTextBox.Text = sPvgHashtable.Contains((int)CashSPvg.ExtReceiptSystemId) ? (string)sPvgHashtable[(int)CashSPvg.ExtReceiptSystemId] : "";
            extReceiptSystemUrlTextBox.Text = sPvgHashtable.Contains((int)CashSPvg.ExtReceiptSystemUrl) ? (string)sPvgHashtable[(int)CashSPvg.ExtReceiptSystemUrl] : "";
            discountMaskTextBox.Text = sPvgHashtable.Contains((int)CashSPvg.DiscountMask) ? (string)sPvgHashtable[(int)CashSPvg.DiscountMask] : "";
            childDiscountNameTextBox.Text = sPvgHashtable.Contains((int)CashSPvg.ChildDiscountName) ? (string)sPvgHashtable[(int)CashSPvg.ChildDiscountName] : "";
            discountMaskPrefixCountTextBox.Text = sPvgHashtable.Contains((int)CashSPvg.DiscountMaskPrefixCount) ? (string)sPvgHashtable[(int)CashSPvg.DiscountMaskPrefixCount] : "";
            onlineCuponMaskTextBox.Text = sPvgHashtable.Contains((int)CashSPvg.OnlineCuponMask) ? (string)sPvgHashtable[(int)CashSPvg.OnlineCuponMask] : "";
            invitationStringTextBox.Text = sPvgHashtable.Contains((int)CashSPvg.InvitationString) ? (string)sPvgHashtable[(int)CashSPvg.InvitationString] : "";
            tbSPvgBonusPaymentSum.Text = sPvgHashtable.Contains((int)CashSPvg.BonusPaymentSum) ? (string)sPvgHashtable[(int)CashSPvg.BonusPaymentSum] : "";
            tbSPvgClientBonuses.Text = sPvgHashtable.Contains((int)CashSPvg.ClientBonuses) ? (string)sPvgHashtable[(int)CashSPvg.ClientBonuses] : "";
            tbSPvgBonuses.Text = sPvgHashtable.Contains((int)CashSPvg.Bonuses) ? (string)sPvgHashtable[(int)CashSPvg.Bonuses] : "";
            tbSPvgReceiptFirstHeader.Text = sPvgHashtable.Contains((int)CashSPvg.ReceiptFirstHeader) ? (string)sPvgHashtable[(int)CashSPvg.ReceiptFirstHeader] : "";
            tbSPvgReceiptEndFooter.Text = sPvgHashtable.Contains((int)CashSPvg.ReceiptEndFooter) ? (string)sPvgHashtable[(int)CashSPvg.ReceiptEndFooter] : "";
            tbSPvgReceiptNumberForNoFiscalReceipt.Text = sPvgHashtable.Contains((int)CashSPvg.ReceiptNumberForNoFiscalReceipt) ? (string)sPvgHashtable[(int)CashSPvg.ReceiptNumberForNoFiscalReceipt] : "";
            tbSPvgReceiptNumberForNoFiscalRefundReceipt.Text = sPvgHashtable.Contains((int)CashSPvg.ReceiptNumberForNoFiscalRefundReceipt) ? (string)sPvgHashtable[(int)CashSPvg.ReceiptNumberForNoFiscalRefundReceipt] : "";

            // Unlike the text boxes, payment names are overwritten only when the stored name is
            // present and non-empty. Otherwise each payment control keeps its existing
            // PaymentName.
            if (sPvgHashtable.Contains((int)CashSPvg.CashPaymentName) && !string.IsNullOrEmpty((string)sPvgHashtable[(int)CashSPvg.CashPaymentName]))
                ctrlCash.PaymentName = (string)sPvgHashtable[(int)CashSPvg.CashPaymentName];
            if (sPvgHashtable.Contains((int)CashSPvg.CardPaymentName) && !string.IsNullOrEmpty((string)sPvgHashtable[(int)CashSPvg.CardPaymentName]))
                ctrlCard.PaymentName = (string)sPvgHashtable[(int)CashSPvg.CardPaymentName];
            if (sPvgHashtable.Contains((int)CashSPvg.CashlessPaymentName) && !string.IsNullOrEmpty((string)sPvgHashtable[(int)CashSPvg.CashlessPaymentName]))
                ctrlBonus.PaymentName = (string)sPvgHashtable[(int)CashSPvg.CashlessPaymentName];
            if (sPvgHashtable.Contains((int)CashSPvg.NoFiscalPaymentName) && !string.IsNullOrEmpty((string)sPvgHashtable[(int)CashSPvg.NoFiscalPaymentName]))
                ctrlNoFiscal.PaymentName = (string)sPvgHashtable[(int)CashSPvg.NoFiscalPaymentName];
            if (sPvgHashtable.Contains((int)CashSPvg.CreditPaymentName) && !string.IsNullOrEmpty((string)sPvgHashtable[(int)CashSPvg.CreditPaymentName]))
                ctrlCredit.PaymentName = (string)sPvgHashtable[(int)CashSPvg.CreditPaymentName];
            if (sPvgHashtable.Contains((int)CashSPvg.ProcessingPaymentName) && !string.IsNullOrEmpty((string)sPvgHashtable[(int)CashSPvg.ProcessingPaymentName]))
                ctrlProcessing.PaymentName = (string)sPvgHashtable[(int)CashSPvg.ProcessingPaymentName];
            if (sPvgHashtable.Contains((int)CashSPvg.Ext1PaymentName) && !string.IsNullOrEmpty((string)sPvgHashtable[(int)CashSPvg.Ext1PaymentName]))
                ctrlExt1.PaymentName = (string)sPvgHashtable[(int)CashSPvg.Ext1PaymentName];
            if (sPvgHashtable.Contains((int)CashSPvg.Ext2PaymentName) && !string.IsNullOrEmpty((string)sPvgHashtable[(int)CashSPvg.Ext2PaymentName]))
                ctrlExt2.PaymentName = (string)sPvgHashtable[(int)CashSPvg.Ext2PaymentName];
            if (sPvgHashtable.Contains((int)CashSPvg.Ext3PaymentName) && !string.IsNullOrEmpty((string)sPvgHashtable[(int)CashSPvg.Ext3PaymentName]))
                ctrlExt3.PaymentName = (string)sPvgHashtable[(int)CashSPvg.Ext3PaymentName];

            // These three captions fall back to fixed Russian texts only when the key is absent. A
            // stored empty value stays empty.
            tbSPvgItemDiscount.Text = sPvgHashtable.Contains((int)CashSPvg.ItemDiscount) ? (string)sPvgHashtable[(int)CashSPvg.ItemDiscount] : "Итого со скидкой";
            tbSPvgReceiptSumNotDiscount.Text = sPvgHashtable.Contains((int)CashSPvg.ReceiptSumNotDiscount) ? (string)sPvgHashtable[(int)CashSPvg.ReceiptSumNotDiscount] : "Итого без скидки";
            tbSPvgSumItemDiscount.Text = sPvgHashtable.Contains((int)CashSPvg.SumItemDiscount) ? (string)sPvgHashtable[(int)CashSPvg.SumItemDiscount] : "Сумма поз. скидки";

            // The five barcode patterns are read separately, and each missing one counts as empty.
            string bY5Max3Regex = sPvgHashtable.Contains((int)CashSPvg.BY5WeighedMax3BarCodeRegex)
                ? (string)sPvgHashtable[(int)CashSPvg.BY5WeighedMax3BarCodeRegex]
                : string.Empty;
            string bY5Min3Regex = sPvgHashtable.Contains((int)CashSPvg.BY5WeighedMin3BarCodeRegex)
                ? (string)sPvgHashtable[(int)CashSPvg.BY5WeighedMin3BarCodeRegex]
                : string.Empty;
            string bY8Max3Regex = sPvgHashtable.Contains((int)CashSPvg.BY8WeighedMax3BarCodeRegex)
                ? (string)sPvgHashtable[(int)CashSPvg.BY8WeighedMax3BarCodeRegex]
                : string.Empty;
            string bY8Min3Regex = sPvgHashtable.Contains((int)CashSPvg.BY8WeighedMin3BarCodeRegex)
                ? (string)sPvgHashtable[(int)CashSPvg.BY8WeighedMin3BarCodeRegex]
                : string.Empty;
            string eanRegex = sPvgHashtable.Contains((int)CashSPvg.EanBarCodeRegex)
                ? (string)sPvgHashtable[(int)CashSPvg.EanBarCodeRegex]
                : string.Empty;
            // The parts are joined in a fixed order: BY5 max, BY5 min, BY8 max, BY8 min, EAN. For
            // example, if only the EAN pattern "X" is stored, the result is "X".
            string weighedWithoutCheckDigitRegex = bY5Max3Regex + bY5Min3Regex + bY8Max3Regex + bY8Min3Regex + eanRegex;

            // Trim means a combination that is empty or only whitespace counts as unset, and
            // tbRegexSi then gets the built-in pattern. Any non-blank combination is shown
            // untrimmed.
            tbRegexSi.Text = !string.IsNullOrEmpty(weighedWithoutCheckDigitRegex.Trim())
                ? weighedWithoutCheckDigitRegex
                : "^01(?<gtin>\\d{14})21(\\S{6,20})\\x1d((93(\\S{4}))|(91(\\S{4})\\x1d92(\\S{44,88})))(\\x1d3103(\\d{6})){0,1}$";

            // Unlike tbRegexSi, this field keeps a stored empty value. The built-in pattern is
            // used only when the key is absent.
            tbRegexUkz.Text = sPvgHashtable.Contains((int)CashSPvg.CigaretteBarCodeRegex)
                ? (string)sPvgHashtable[(int)CashSPvg.CigaretteBarCodeRegex]
                : "^01(\\d{14})21(\\S{12})$";

            // Both rate fields show empty text when their keys are missing, so no rate is invented
            // here.
            tbRatePer10.Text = sPvgHashtable.Contains((int)CashSPvg.IlnuminateMonitorRatePer10Procent) ? (string)sPvgHashtable[(int)CashSPvg.IlnuminateMonitorRatePer10Procent] : string.Empty;
            tbRatePer100.Text = sPvgHashtable.Contains((int)CashSPvg.IlnuminateMonitorRatePer100Procent) ? (string)sPvgHashtable[(int)CashSPvg.IlnuminateMonitorRatePer100Procent] : string.Empty;

            // Of the A1 fields, tbA1Url and the two message boxes get built-in texts when their
            // keys are absent. Login, password and tbA1LicenceUrl stay empty.
            tbA1Url.Text = sPvgHashtable.Contains((int)CashSPvg.A1Url) ? (string)sPvgHashtable[(int)CashSPvg.A1Url] : "https://label.a1.by/api";
            tbA1Login.Text = sPvgHashtable.Contains((int)CashSPvg.A1Login) ? (string)sPvgHashtable[(int)CashSPvg.A1Login] : "";
            tbA1Password.Text = sPvgHashtable.Contains((int)CashSPvg.A1Password) ? (string)sPvgHashtable[(int)CashSPvg.A1Password] : "";
            tbA1MessageExpDate.Text = sPvgHashtable.Contains((int)CashSPvg.A1MessageExpDate) ? (string)sPvgHashtable[(int)CashSPvg.A1MessageExpDate] : "Продажа товара заблокирована. Истек срок годности!";
            tbA1MessageConnection.Text = sPvgHashtable.Contains((int)CashSPvg.A1MessageConnection) ? (string)sPvgHashtable[(int)CashSPvg.A1MessageConnection] : "Связь недоступна, проверьте срок годности товара!";

            tbA1LicenceUrl.Text = sPvgHashtable.Contains((int)CashSPvg.A1LicenceUrl) ? (string)sPvgHashtable[(int)CashSPvg.A1LicenceUrl] : "";

            // Walks every video-surveillance node. Each node's Tag must be a
            // VideoSurveillanceSystemsListItemTag and each row's Tag a boxed int parameter key, or
            // the casts throw InvalidCastException.
            var iterator = listOfVideoSurveillanceSystems.Nodes.GetEnumerator();
            while (iterator.MoveNext())
            {
                var videoSurveillanceSystemsListItemTag = (UpdateCashProfileForm.VideoSurveillanceSystemsListItemTag)((TreeNode)iterator.Current).Tag;
                foreach (DataGridViewRow dataGridViewRow in (IEnumerable)videoSurveillanceSystemsListItemTag.DataGridView.Rows)
                {
                    int num = (int)dataGridViewRow.Tag;
                    // Boxing num as object matches the boxed int keys built above. Rows whose key
                    // has no stored value keep the cell content they already had.
                    if (sPvgHashtable.Contains((object)num))
                    {
                        // Only text and combo-box cells in the propertyValueColumnName column are
                        // filled. A cell of any other type is left untouched even when a value
                        // exists.
                        DataGridViewCell cell = dataGridViewRow.Cells[propertyValueColumnName];
                        if (cell is DataGridViewTextBoxCell)
                        {
                            string str = (string)sPvgHashtable[(object)num];
                            cell.Value = (object)str;
                        }
                        if (cell is DataGridViewComboBoxCell)
                        {
                            string str = (string)sPvgHashtable[(object)num];
                            cell.Value = (object)str;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Builds a typed dictionary of binary parameters and passes it to the image, calculator
        /// and template initialisers. Unboxing the key as CashBPvg requires the column to hold the
        /// enum's underlying integer type exactly.
        /// </summary>
        private void ProcessEndingUpdatingCashProfileBPvgSource()
        {
            DataTable source = showCashProfileBPvgDomain.Source;
            Dictionary<CashBPvg, byte[]> bpvgDictionary = new Dictionary<CashBPvg, byte[]>();
            foreach (DataRow row in source.Rows)
            {
                CashBPvg key = (CashBPvg)row[showCashProfileBPvgDomain.CashProfileBPvgKeyColumnName];
                byte[] value = null;
                // A NULL column is stored as a null entry, so ContainsKey can be true while the
                // value is null. That is why every consumer below checks for null as well as
                // presence.
                if (row.IsNull(showCashProfileBPvgDomain.CashProfileBPvgValueColumnName))
                {
                    value = null;
                }
                else
                {
                    value = (byte[])row[showCashProfileBPvgDomain.CashProfileBPvgValueColumnName];
                }
                // Dictionary.Add throws ArgumentException on a duplicate key, so each CashBPvg may
                // appear at most once in the source.
                bpvgDictionary.Add(key, value);
            }
            // There is no empty-source early return here. With no rows, the calculator is reset to
            // defaults and every template checkbox is cleared, while the images and masks keep
            // their current content.
            InitCalcSettings(bpvgDictionary);
            InitImages(bpvgDictionary);
            InitTemplates(bpvgDictionary);

            // The mask bytes are decoded as UTF-16 little-endian via Encoding.Unicode. An absent
            // or NULL entry leaves the text box unchanged.
            var data18 = bpvgDictionary.ContainsKey(CashBPvg.AdditionalPrintMask) ? bpvgDictionary[CashBPvg.AdditionalPrintMask] : null;
            if (data18 != null)
                tbBPvgAdditionalPrintInfoMask.Text = Encoding.Unicode.GetString(data18);

            var data20 = bpvgDictionary.ContainsKey(CashBPvg.RestBonusPaymentForm) ? bpvgDictionary[CashBPvg.RestBonusPaymentForm] : null;
            if (data20 != null)
                tbRestBonusPaymentFormMask.Text = Encoding.Unicode.GetString(data20);
        }
        /// <summary>
        /// Each image is loaded only when its key is present, non-null and non-empty. Otherwise the
        /// target control keeps its current image. Each MemoryStream stays open because
        /// Image.FromStream needs its stream for the life of the image.
        /// </summary>
        private void InitImages(Dictionary<CashBPvg, byte[]> bPvgHashtable)
        {
            if (bPvgHashtable.ContainsKey(CashBPvg.CashDeskImageLogo0) && bPvgHashtable[CashBPvg.CashDeskImageLogo0] != null && bPvgHashtable[CashBPvg.CashDeskImageLogo0].Length > 0)
            {
                MemoryStream memoryStream = new MemoryStream(bPvgHashtable[CashBPvg.CashDeskImageLogo0]);
                pbLogo.Image = Image.FromStream(memoryStream);
            }
            if (bPvgHashtable.ContainsKey(CashBPvg.AditionalMonitorLogo) && bPvgHashtable[CashBPvg.AditionalMonitorLogo] != null && bPvgHashtable[CashBPvg.AditionalMonitorLogo].Length > 0)
            {
                MemoryStream memoryStream = new MemoryStream(bPvgHashtable[CashBPvg.AditionalMonitorLogo]);
                pbAdditionalMonitorLogo.Image = Image.FromStream(memoryStream);
            }
            if (bPvgHashtable.ContainsKey(CashBPvg.AditionalMonitorMedia) && bPvgHashtable[CashBPvg.AditionalMonitorMedia] != null && bPvgHashtable[CashBPvg.AditionalMonitorMedia].Length > 0)
            {
                MemoryStream memoryStream = new MemoryStream(bPvgHashtable[CashBPvg.AditionalMonitorMedia]);
                pbAdditionalMonitorMedia.Image = Image.FromStream(memoryStream);
            }
            // The logo indices map to controls as follows: 1 cash, 2 card, 3 bonus, 4 credit, 5
            // no-fiscal, 6 processing, and 7 to 9 for Ext1 to Ext3. Keep this pairing when adding
            // payment kinds.
            if (bPvgHashtable.ContainsKey(CashBPvg.CashDeskImageLogo1) && bPvgHashtable[CashBPvg.CashDeskImageLogo1] != null && bPvgHashtable[CashBPvg.CashDeskImageLogo1].Length > 0)
            {
                MemoryStream memoryStream = new MemoryStream(bPvgHashtable[CashBPvg.CashDeskImageLogo1]);
                ctrlCash.Image = Image.FromStream(memoryStream);
            }
            if (bPvgHashtable.ContainsKey(CashBPvg.CashDeskImageLogo2) && bPvgHashtable[CashBPvg.CashDeskImageLogo2] != null && bPvgHashtable[CashBPvg.CashDeskImageLogo2].Length > 0)
            {
                MemoryStream memoryStream = new MemoryStream(bPvgHashtable[CashBPvg.CashDeskImageLogo2]);
                ctrlCard.Image = Image.FromStream(memoryStream);
            }
            if (bPvgHashtable.ContainsKey(CashBPvg.CashDeskImageLogo3) && bPvgHashtable[CashBPvg.CashDeskImageLogo3] != null && bPvgHashtable[CashBPvg.CashDeskImageLogo3].Length > 0)
            {
                MemoryStream memoryStream = new MemoryStream(bPvgHashtable[CashBPvg.CashDeskImageLogo3]);
                ctrlBonus.Image = Image.FromStream(memoryStream);
            }
            if (bPvgHashtable.ContainsKey(CashBPvg.CashDeskImageLogo4) && bPvgHashtable[CashBPvg.CashDeskImageLogo4] != null && bPvgHashtable[CashBPvg.CashDeskImageLogo4].Length > 0)
            {
                MemoryStream memoryStream = new MemoryStream(bPvgHashtable[CashBPvg.CashDeskImageLogo4]);
                ctrlCredit.Image = Image.FromStream(memoryStream);
            }
            if (bPvgHashtable.ContainsKey(CashBPvg.CashDeskImageLogo5) && bPvgHashtable[CashBPvg.CashDeskImageLogo5] != null && bPvgHashtable[CashBPvg.CashDeskImageLogo5].Length > 0)
            {
                MemoryStream memoryStream = new MemoryStream(bPvgHashtable[CashBPvg.CashDeskImageLogo5]);
                ctrlNoFiscal.Image = Image.FromStream(memoryStream);
            }
            if (bPvgHashtable.ContainsKey(CashBPvg.CashDeskImageLogo6) && bPvgHashtable[CashBPvg.CashDeskImageLogo6] != null && bPvgHashtable[CashBPvg.CashDeskImageLogo6].Length > 0)
            {
                MemoryStream memoryStream = new MemoryStream(bPvgHashtable[CashBPvg.CashDeskImageLogo6]);
                ctrlProcessing.Image = Image.FromStream(memoryStream);
            }
            if (bPvgHashtable.ContainsKey(CashBPvg.CashDeskImageLogo7) && bPvgHashtable[CashBPvg.CashDeskImageLogo7] != null && bPvgHashtable[CashBPvg.CashDeskImageLogo7].Length > 0)
            {
                MemoryStream memoryStream = new MemoryStream(bPvgHashtable[CashBPvg.CashDeskImageLogo7]);
                ctrlExt1.Image = Image.FromStream(memoryStream);
            }
            if (bPvgHashtable.ContainsKey(CashBPvg.CashDeskImageLogo8) && bPvgHashtable[CashBPvg.CashDeskImageLogo8] != null && bPvgHashtable[CashBPvg.CashDeskImageLogo8].Length > 0)
            {
                MemoryStream memoryStream = new MemoryStream(bPvgHashtable[CashBPvg.CashDeskImageLogo8]);
                ctrlExt2.Image = Image.FromStream(memoryStream);
            }
            if (bPvgHashtable.ContainsKey(CashBPvg.CashDeskImageLogo9) && bPvgHashtable[CashBPvg.CashDeskImageLogo9] != null && bPvgHashtable[CashBPvg.CashDeskImageLogo9].Length > 0)
            {
                MemoryStream memoryStream = new MemoryStream(bPvgHashtable[CashBPvg.CashDeskImageLogo9]);
                ctrlExt3.Image = Image.FromStream(memoryStream);
            }
            // The discount configuration bytes are kept raw in the button's Tag without being
            // parsed. With no stored configuration, the Tag keeps whatever it held before.
            if (bPvgHashtable.ContainsKey(CashBPvg.DiscountConfig) && bPvgHashtable[CashBPvg.DiscountConfig] != null && bPvgHashtable[CashBPvg.DiscountConfig].Length > 0)
                btnConfigDiscount.Tag = bPvgHashtable[CashBPvg.DiscountConfig];
            // Called with a null EventArgs on every load, so the button state is refreshed from
            // its Tag whether or not a configuration was found.
            BtnConfigDiscount_IsCheked(btnConfigDiscount, null);
        }
        /// <summary>
        /// Sets the shared cashCalculatorData field either from the stored serialized bytes or,
        /// when the entry is absent or NULL, from a fresh object filled by SetDefault.
        /// </summary>
        private void InitCalcSettings(Dictionary<CashBPvg, byte[]> bPvgHashtable)
        {
            if (bPvgHashtable.ContainsKey(CashBPvg.CalcSettings) && bPvgHashtable[CashBPvg.CalcSettings] != null)
            {
                MemoryStream serializationStream = new MemoryStream(bPvgHashtable[CashBPvg.CalcSettings]);
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                // The binder restricts what Deserialize may create. A stream naming any other type
                // makes Deserialize throw SerializationException instead of loading.
                binaryFormatter.Binder = new CalculatorDataBinder();
                cashCalculatorData = (CashCalculatorData)binaryFormatter.Deserialize(serializationStream);
            }
            else
            {
                cashCalculatorData = new CashCalculatorData();
                cashCalculatorData.SetDefault();
            }
            // Both binding sources point at the same instance, so edits made through either one
            // change the single cashCalculatorData object.
            bnsCalcBond.DataSource = cashCalculatorData;
            bnsCalcCoin.DataSource = cashCalculatorData;
        }
        /// <summary>
        /// Admits only what SaveCalculatorSetting writes: CashCalculatorData and its lists of denominations.
        /// </summary>
        private sealed class CalculatorDataBinder : System.Runtime.Serialization.SerializationBinder
        {
            /// <summary>
            /// Joins the names into an assembly-qualified name. Type.GetType with throwOnError
            /// false returns null for a name it cannot resolve, and null fails both comparisons, so
            /// unresolved names end in the same exception as disallowed ones.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type == typeof(CashCalculatorData) || type == typeof(List<decimal>))
                    return type;
                throw new System.Runtime.Serialization.SerializationException("Type is not allowed: " + typeName);
            }
        }
        /// <summary>
        /// Sets up six template panels from the dictionary. Template is reset to null before each
        /// lookup, so an absent key gives null rather than the previous template's bytes.
        /// </summary>
        private void InitTemplates(Dictionary<CashBPvg, byte[]> bPvgHashtable)
        {
            byte[] template = null;
            if (bPvgHashtable.ContainsKey(CashBPvg.OrderTemplateXML))
            {
                template = bPvgHashtable[CashBPvg.OrderTemplateXML];
            }
            InitTemplate(templateOrderCheckBox, templateOrderPanel, template, CashBPvg.OrderTemplateXML, TemplateType.Commerce);
            template = null;
            if (bPvgHashtable.ContainsKey(CashBPvg.OnlinePrintFormTemplateXML))
            {
                template = bPvgHashtable[CashBPvg.OnlinePrintFormTemplateXML];
            }
            InitTemplate(templateOnlinePrintCheckBox, templateOnlinePrintPanel, template, CashBPvg.OnlinePrintFormTemplateXML, TemplateType.Commerce);
            template = null;
            if (bPvgHashtable.ContainsKey(CashBPvg.TicketTemplateXML))
            {
                template = bPvgHashtable[CashBPvg.TicketTemplateXML];
            }
            InitTemplate(templateTicketCheckBox, templateTicketPanel, template, CashBPvg.TicketTemplateXML, TemplateType.PostPay);
            template = null;
            if (bPvgHashtable.ContainsKey(CashBPvg.WarrantyTemplate))
            {
                template = bPvgHashtable[CashBPvg.WarrantyTemplate];
            }
            // The warranty and advance panels get a data set holding a Clone of the relevant
            // table. DataTable.Clone copies the schema but no rows, so the template has column
            // definitions to bind to without sample data.
            FrxDataSet frxDataSet = new FrxDataSet();
            frxDataSet.Tables.Add(new CashDeskFastReportDataSet().WarrantyData.Clone());
            InitTemplate(templateWarrantyCheckBox, templateWarrantyPanel, template, frxDataSet, CashBPvg.WarrantyTemplate);
            template = null;
            if (bPvgHashtable.ContainsKey(CashBPvg.AvansFastReportTemplate))
            {
                template = bPvgHashtable[CashBPvg.AvansFastReportTemplate];
            }
            FrxDataSet frxDataSet1 = new FrxDataSet();
            frxDataSet1.Tables.Add(new CashDeskFastReportDataSet().AvansData.Clone());
            InitTemplate(templateAvansOutCheckBox, templateAvansOutPanel, template, frxDataSet1, CashBPvg.AvansFastReportTemplate);
            template = null;
            if (bPvgHashtable.ContainsKey(CashBPvg.TerminalPostEndPrintTemplate))
            {
                template = bPvgHashtable[CashBPvg.TerminalPostEndPrintTemplate];
            }
            InitTemplate(templatePostEndCheckBox, templatePostEndPanel, template, CashBPvg.TerminalPostEndPrintTemplate, TemplateType.Commerce);
        }
        /// <summary>
        /// The checkbox and the panel's Enabled state both follow whether template bytes exist. The
        /// Tag is always replaced with a new TemplateData, so every panel carries its key and
        /// template kind even when it has no template.
        /// </summary>
        private void InitTemplate(CheckBox checkBox, Panel panel, byte[] template, CashBPvg key, TemplateType templateType)
        {
            checkBox.Checked = (template != null);
            panel.Enabled = (template != null);
            panel.Tag = new TemplateData(template, key, templateType);
        }
        private void InitTemplate(CheckBox checkBox, Panel panel, byte[] template, FrxDataSet frxDataSet, CashBPvg key)
        {
            checkBox.Checked = (template != null);
            panel.Enabled = (template != null);
            panel.Tag = new TemplateData(template, frxDataSet, key);
        }

        /// <summary>
        /// Builds an int-to-int table from the flag rows and applies it to the check trees, value
        /// grids, video-surveillance nodes and the four further sections. Both casts unbox to int,
        /// so a NULL or non-Int32 column throws InvalidCastException.
        /// </summary>
        private void ProcessEndingUpdatingCashProfilePvgSource()
        {
            Hashtable pvgHashtable = new Hashtable();
            foreach (DataRow row in showCashProfilePvgDomain.Source.Rows)
            {
                int key = (int)row[showCashProfilePvgDomain.CashProfilePvgKeyColumnName];
                int value = (int)row[showCashProfilePvgDomain.CashProfilePvgValueColumnName];
                pvgHashtable.Add(key, value);
            }
            // With no rows, every tree, grid and the four Init sections below keep their current
            // state, because the method returns before any of them run.
            if (pvgHashtable.Count == 0)
                return;
            // A group node's Tag is a TreeView of check items or a DataGrid of values. The checks
            // use exact GetType equality, so a subclass of either type, or any other tag, is
            // skipped.
            foreach (TreeNode node in listOfGroupsOfCashParameters.Nodes)
            {
                object tag = node.Tag;
                if (tag != null)
                {
                    if (tag.GetType() == typeof(TreeView))
                    {
                        TreeView treeView = (TreeView)tag;
                        foreach (TreeNode childNode in treeView.Nodes)
                        {
                            // Each child Tag must be a CashParameter. A child is checked only when
                            // its stored value equals CashPvg.Yes, and any other stored value or a
                            // missing key clears it.
                            CashParameter cashParameter = (CashParameter)childNode.Tag;
                            bool isChecked = false;
                            if (pvgHashtable.ContainsKey((int)cashParameter.ParameterKey))
                                isChecked = (((int)pvgHashtable[(int)cashParameter.ParameterKey]) == (int)CashPvg.Yes);
                            else
                                isChecked = false;
                            childNode.Checked = isChecked;
                        }
                        continue;
                    }
                    if (tag.GetType() == typeof(DataGrid))
                    {
                        DataGrid dataGrid = (DataGrid)tag;
                        DataTable dataSource = (DataTable)dataGrid.DataSource;
                        // Grid rows are updated only for keys present in the table. Rows whose key
                        // is missing keep the value already in valueColumnName.
                        foreach (DataRow row in dataSource.Rows)
                        {
                            int key = (int)row[keyColumnName];
                            if (pvgHashtable.ContainsKey(key))
                            {
                                int value = (int)pvgHashtable[key];
                                row[valueColumnName] = value;
                            }
                        }
                    }
                }
            }
            // Every video-surveillance node gets its check state from the flag named by its tag's
            // CashPvg, following the same Yes-only rule as the parameter trees.
            foreach (TreeNode node in listOfVideoSurveillanceSystems.Nodes)
            {
                VideoSurveillanceSystemsListItemTag itemTag = (VideoSurveillanceSystemsListItemTag)node.Tag;
                bool isChecked = false;
                int key = (int)itemTag.CashPvg;
                if (pvgHashtable.ContainsKey(key))
                    isChecked = (((int)pvgHashtable[key]) == (int)CashPvg.Yes);
                else
                    isChecked = false;
                node.Checked = isChecked;
            }

            // The remaining sections read the same flag table in their own helpers, after the
            // trees and grids above have been set.
            InitARMLoyaltyParameters(pvgHashtable);
            InitPaymentParameters(pvgHashtable);
            InitColumnSizeParameters(pvgHashtable);
            InitA1Parameters(pvgHashtable);
        }
        #endregion
	}

}
