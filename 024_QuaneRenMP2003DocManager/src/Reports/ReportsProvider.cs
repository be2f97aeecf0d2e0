/*
 * Turns domain documents into ADO.NET DataTables and hands them to a FastReport report, either to
 * show a filled document for printing and preview or to open its template in the designer. Each
 * public Print method creates a header table and an items table, fills them from the document and
 * passes them, with a template path built from DefaultSettings.ReportsPath, a report name and the
 * .fr3 extension, to PrintDocument. Design methods follow the same path with empty tables.
 * InitDocReport turns each header column into a report variable and binds the items table to a
 * band, while composition cards use one flat table bound to two bands. All runs share one static
 * report and one static dataset, clearing them in finally blocks, so runs must not overlap.
 */
using System;
using System.Windows.Forms;
using System.Resources;
using System.Data;
using System.IO;

using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DocManager.Enviroment;
using QuaneRen.MP2003.Documents;
using QuaneRen.MP2003.Documents.Domain;

namespace QuaneRen.MP2003.DocManager.Reports
{
    /// <summary>
    /// Представляет класс, который управляет документами в системе FastReport.
    /// </summary>
    internal class ReportsProvider
    {
        #region Const

        /// <summary>
        /// Column name for the header field that carries the database connection string from
        /// GetConnectionString. InitDocReport turns it into a Document variable like every other
        /// header column, so a template can read the connection from its variables.
        /// </summary>
        private const string DataBaseConnectParam = "DataBaseConnect";
        /// <summary>
        /// Appended to each report name to form the template file name. The full path is plain
        /// concatenation of DefaultSettings.ReportsPath, the report name and this extension, with
        /// no separator added, so ReportsPath must already end with one. With a ReportsPath of
        /// Reports\ the invoice template resolves to Reports\Invoice.fr3.
        /// </summary>
        private const string REPORT_EXTENSION = ".fr3";
        /// <summary>
        /// Header column for the full name of the user who is logged in when the report runs, read
        /// from Program.UserSession.CurUser. The IdPerson column, by contrast, holds the document
        /// owner's full name, so the two can differ when one user prints another user's document.
        /// </summary>
        private const string FLD_CUR_USER_FULLNAME = "CUR_USER_FULLNAME";
        /// <summary>
        /// Header column for the display name of the parent document type, produced by
        /// DocumentHelper.GetDocName. Every fill method that has this column writes an empty string
        /// when the document has no parent, so in a filled header it is never left as DBNull.
        /// </summary>
        private const string FLD_PARENT_DOC_TYPE_NAME = "ParentDocTypeName";
        /// <summary>
        /// Header column used only by the two cash order headers: the total with VAT written out in
        /// words by a MoneyConverter built with DigitUa and the UAH currency description.
        /// </summary>
        private const string FLD_TOTAL_SUM_VAT_SPELLED = "TOTAL_SUM_VAT_SPELLED";

        /// <summary>
        /// Name of the band in the document templates that InitDocReport binds the items table to;
        /// every document template loaded through InitDocReport needs a band with exactly this name
        /// for the binding call to target.
        /// </summary>
        private const string DOC_ITEMS_MASTERDATA_NAME = "DocItemsMasterData";

        //InvoiceReport
        private const string INVOICE_REPORT_NAME = "Invoice";

        //DeliveryOrderReport
        private const string DELIVERYORDER_REPORT_NAME = "DeliveryOrder";

        //InventoryReport
        private const string INVENTORY_REPORT_NAME = "Inventory";

        //СollationStatementReport
        private const string СOLLATION_STATEMENT_REPORT_NAME = "InventoryRest";

        //DiscardingCertificateReport
        private const string DISCARDING_CERTIFICATE_REPORT_NAME = "DiscardingCertificate";

        //BillToPayReport
        private const string BILL_TO_PAY_REPORT_NAME = "BillToPay";

        //BillPaidReport
        private const string BILL_PAID_REPORT_NAME = "BillPaid";

        //ExpenditureReport
        private const string EXPENDITURE_REPORT_NAME = "Expenditure";

        //ExpenditureRefundReport
        private const string EXPENDITURE_REFUND_REPORT_NAME = "ExpenditureRefund";

        //TaxBillReport
        private const string TAX_BILL_REPORT_NAME = "TaxBill";

        //ComposCard
        private const string COMPOS_CARD_REPORT_NAME = "ComposCard";

        //ProductionCard
        private const string PRODUCTION_CARD_REPORT_NAME = "ProductionCard";

        //PriceTicket
        private const string PRICE_TICKET_REPORT_NAME = "PriceTicket";

        //BarcodeLabel
        private const string BARCODE_LABEL_REPORT_NAME = "BarcodeLabel";

        //Relocation
        private const string RELOCATION_REPORT_NAME = "Relocation";

        //CashInOrder
        private const string CASHIN_ORDER_REPORT_NAME = "CashInOrder";

        //CashOutOrder
        private const string CASHOUT_ORDER_REPORT_NAME = "CashOutOrder";

        //ComposCard
        private const string COMPOSCARD_MASTERDATA_NAME = "ComposCardMasterData";
        /// <summary>
        /// Band names in the composition card templates. InitComposCardReport binds the same flat
        /// card table to the group header band and to the master data band, so each row, one per
        /// ingredient, feeds both levels and the card fields repeated in every row serve the group
        /// header.
        /// </summary>
        private const string COMPOSCARD_GROUP_HEADER_NAME = "ComposCardGroupHeader";

        /// <summary>
        /// Column names the card table uses for the ingredient's article name and for the requested
        /// portion count, neither of which has a SyncConst name. FillComposCardTable writes the
        /// same portion count into every row it adds.
        /// </summary>
        private const string COMPOSCARD_INGR_NAME = "IngrName";
        private const string COMPOSCARD_PORTION_COUNT = "PortionCount";
        #endregion

        #region Public method
        /// <summary>
        /// Opens the invoice template in the designer with empty header and items tables, so the
        /// designer sees every header field as a variable and the item columns on the bound band.
        /// The header has no row here, so each variable's value is only a line break. The header
        /// layout matches PrintInvoice because both call CreateInvoiceHeaderTable.
        /// </summary>
        public static void DesignInvoice(Form parentForm)
        {
            System.Data.DataTable docHeader = CreateInvoiceHeaderTable();
            System.Data.DataTable docItems = CreateDocItemsTable();
            string fileName = DefaultSettings.ReportsPath + INVOICE_REPORT_NAME + REPORT_EXTENSION;
            DesignDocument(parentForm, docHeader, docItems, fileName);
        }

        /// <summary>
        /// Design flow for the price ticket template. Its header holds the invoice's company,
        /// warehouse and supplier columns plus the sales area column, but no supplier document,
        /// parent document or sum columns; the items layout is the shared one from
        /// CreateDocItemsTable.
        /// </summary>
        public static void DesignPriceTicket(Form parentForm)
        {
            System.Data.DataTable docHeader = CreatePriceTicketHeaderTable();
            System.Data.DataTable docItems = CreateDocItemsTable();
            string fileName = DefaultSettings.ReportsPath + PRICE_TICKET_REPORT_NAME + REPORT_EXTENSION;
            DesignDocument(parentForm, docHeader, docItems, fileName);
        }

        /// <summary>
        /// Design flow for the barcode label template. CreateBarcodeLabelHeaderTable produces the
        /// same columns in the same order as the price ticket header, so a field used in one of
        /// these templates also resolves in the other.
        /// </summary>
        public static void DesignBarcodeLabel(Form parentForm)
        {
            System.Data.DataTable docHeader = CreateBarcodeLabelHeaderTable();
            System.Data.DataTable docItems = CreateDocItemsTable();
            string fileName = DefaultSettings.ReportsPath + BARCODE_LABEL_REPORT_NAME + REPORT_EXTENSION;
            DesignDocument(parentForm, docHeader, docItems, fileName);
        }

        /// <summary>
        /// Design flow for the delivery order template, whose header adds a delivery date column
        /// and the two total sums to the company, warehouse and supplier blocks.
        /// </summary>
        public static void DesignDeliveryOrder(Form parentForm)
        {
            System.Data.DataTable docHeader = CreateDeliveryOrderHeaderTable();
            System.Data.DataTable docItems = CreateDocItemsTable();
            string fileName = DefaultSettings.ReportsPath + DELIVERYORDER_REPORT_NAME + REPORT_EXTENSION;
            DesignDocument(parentForm, docHeader, docItems, fileName);
        }

        /// <summary>
        /// Design flow for the inventory template; its header lists three commission member names
        /// and a chairman name in place of supplier data.
        /// </summary>
        public static void DesignInventory(Form parentForm)
        {
            System.Data.DataTable docHeader = CreateInventoryHeaderTable();
            System.Data.DataTable docItems = CreateDocItemsTable();
            string fileName = DefaultSettings.ReportsPath + INVENTORY_REPORT_NAME + REPORT_EXTENSION;
            DesignDocument(parentForm, docHeader, docItems, fileName);
        }

        /// <summary>
        /// Reuses the inventory header and the shared items layout but opens the InventoryRest
        /// template. When printing, the items instead come from FillСollationStatementItemsTable,
        /// which keeps only positions with a difference; the designer still sees the same empty
        /// columns as for the inventory.
        /// </summary>
        public static void DesignСollationStatement(Form parentForm)
        {
            System.Data.DataTable docHeader = CreateInventoryHeaderTable();
            System.Data.DataTable docItems = CreateDocItemsTable();
            string fileName = DefaultSettings.ReportsPath + СOLLATION_STATEMENT_REPORT_NAME + REPORT_EXTENSION;
            DesignDocument(parentForm, docHeader, docItems, fileName);
        }

        /// <summary>
        /// Design flow for the discarding certificate, whose header holds only the connection,
        /// number, date, company, warehouse, owner and current user fields.
        /// </summary>
        public static void DesignDiscardingCertificate(Form parentForm)
        {
            System.Data.DataTable docHeader = CreateDiscardingCertificateHeaderTable();
            System.Data.DataTable docItems = CreateDocItemsTable();
            string fileName = DefaultSettings.ReportsPath + DISCARDING_CERTIFICATE_REPORT_NAME + REPORT_EXTENSION;
            DesignDocument(parentForm, docHeader, docItems, fileName);
        }

        /// <summary>
        /// Design flow for the bill to pay template. It and DesignBillPaid share
        /// CreateBillHeaderTable and differ only in the template file they open.
        /// </summary>
        public static void DesignBillToPay(Form parentForm)
        {
            System.Data.DataTable docHeader = CreateBillHeaderTable();
            System.Data.DataTable docItems = CreateDocItemsTable();
            string fileName = DefaultSettings.ReportsPath + BILL_TO_PAY_REPORT_NAME + REPORT_EXTENSION;
            DesignDocument(parentForm, docHeader, docItems, fileName);
        }

        /// <summary>
        /// Opens the BillPaid template with the bill header schema. When a paid bill is printed,
        /// the expenditure number, date and parent type columns of this header hold empty strings,
        /// since FillBillHeaderTable fills them from a document only when it is a BillToPay.
        /// </summary>
        public static void DesignBillPaid(Form parentForm)
        {
            System.Data.DataTable docHeader = CreateBillHeaderTable();
            System.Data.DataTable docItems = CreateDocItemsTable();
            string fileName = DefaultSettings.ReportsPath + BILL_PAID_REPORT_NAME + REPORT_EXTENSION;
            DesignDocument(parentForm, docHeader, docItems, fileName);
        }

        /// <summary>
        /// Design flow for the expenditure template; its header has bill number and date columns
        /// for the parent bill plus the four sum columns with and without VAT.
        /// </summary>
        public static void DesignExpenditure(Form parentForm)
        {
            System.Data.DataTable docHeader = CreateExpenditureHeaderTable();
            System.Data.DataTable docItems = CreateDocItemsTable();
            string fileName = DefaultSettings.ReportsPath + EXPENDITURE_REPORT_NAME + REPORT_EXTENSION;
            DesignDocument(parentForm, docHeader, docItems, fileName);
        }

        /// <summary>
        /// Design flow for the expenditure refund template, whose header names the parent invoice
        /// where the expenditure header names a bill.
        /// </summary>
        public static void DesignExpenditureRefund(Form parentForm)
        {
            System.Data.DataTable docHeader = CreateExpenditureRefundHeaderTable();
            System.Data.DataTable docItems = CreateDocItemsTable();
            string fileName = DefaultSettings.ReportsPath + EXPENDITURE_REFUND_REPORT_NAME + REPORT_EXTENSION;
            DesignDocument(parentForm, docHeader, docItems, fileName);
        }

        /// <summary>
        /// Design flow for the relocation template; its header has source and target warehouse and
        /// user columns in place of the single warehouse and supplier blocks.
        /// </summary>
        public static void DesignRelocation(Form parentForm)
        {
            System.Data.DataTable docHeader = CreateRelocationHeaderTable();
            System.Data.DataTable docItems = CreateDocItemsTable();
            string fileName = DefaultSettings.ReportsPath + RELOCATION_REPORT_NAME + REPORT_EXTENSION;
            DesignDocument(parentForm, docHeader, docItems, fileName);
        }

        /// <summary>
        /// Design flow for the cash in order. The items table is still created because
        /// DesignDocument and InitDocReport always bind one; PrintCashInOrder never fills it. The
        /// header adds cash order, payment mode, tax group, parent document and spelled total
        /// columns.
        /// </summary>
        public static void DesignCashInOrder(Form parentForm)
        {
            System.Data.DataTable docHeader = CreateCashInOrderHeaderTable();
            System.Data.DataTable docItems = CreateDocItemsTable();
            string fileName = DefaultSettings.ReportsPath + CASHIN_ORDER_REPORT_NAME + REPORT_EXTENSION;
            DesignDocument(parentForm, docHeader, docItems, fileName);
        }

        /// <summary>
        /// Same flow as the cash in design, with the by-document column that only the cash out
        /// header has.
        /// </summary>
        public static void DesignCashOutOrder(Form parentForm)
        {
            System.Data.DataTable docHeader = CreateCashOutOrderHeaderTable();
            System.Data.DataTable docItems = CreateDocItemsTable();
            string fileName = DefaultSettings.ReportsPath + CASHOUT_ORDER_REPORT_NAME + REPORT_EXTENSION;
            DesignDocument(parentForm, docHeader, docItems, fileName);
        }

        /// <summary>
        /// Design flow for the tax bill, whose header is the widest: parent and parent payment
        /// documents, discount, refund package sum and payment account columns on top of the
        /// company, warehouse and supplier blocks.
        /// </summary>
        public static void DesignTaxBill(Form parentForm)
        {
            System.Data.DataTable docHeader = CreateTaxBillHeaderTable();
            System.Data.DataTable docItems = CreateDocItemsTable();
            string fileName = DefaultSettings.ReportsPath + TAX_BILL_REPORT_NAME + REPORT_EXTENSION;
            DesignDocument(parentForm, docHeader, docItems, fileName);
        }

        /// <summary>
        /// Opens the composition card template with an empty card table. The same schema serves
        /// both card templates, and only the file name separates this from DesignProdCard.
        /// </summary>
        public static void DesignComposCard(Form parentForm)
        {
            System.Data.DataTable cardTable = CreateComposCardTable();
            string fileName = DefaultSettings.ReportsPath + COMPOS_CARD_REPORT_NAME + REPORT_EXTENSION;
            DesignComposCard(parentForm, cardTable, fileName);
        }

        /// <summary>
        /// Opens the production card template with the composition card schema, matching
        /// PrintComposCard, which fills the same table for either print type.
        /// </summary>
        public static void DesignProdCard(Form parentForm)
        {
            System.Data.DataTable cardTable = CreateComposCardTable();
            string fileName = DefaultSettings.ReportsPath + PRODUCTION_CARD_REPORT_NAME + REPORT_EXTENSION;
            DesignComposCard(parentForm, cardTable, fileName);
        }

        /// <summary>
        /// Shows the invoice: create both tables, fill the single header row and the sorted item
        /// rows, then let PrintDocument load the template and show it. Each Fill call must be
        /// paired with the Create call that builds its columns, since assigning a DataRow value by
        /// a column name the table lacks throws an ArgumentException.
        /// </summary>
        public static void PrintInvoice(Form parentForm, Invoice document)
        {
            System.Data.DataTable docHeader = CreateInvoiceHeaderTable();
            System.Data.DataTable docItems = CreateDocItemsTable();

            FillInvoiceHeaderTable(docHeader, document);
            FillDocItemsTable(docItems, document);

            string fileName = DefaultSettings.ReportsPath + INVOICE_REPORT_NAME + REPORT_EXTENSION;
            PrintDocument(parentForm, docHeader, docItems, fileName);
        }

        /// <summary>
        /// Prints price tickets for an invoice's items, with a header that adds the document's
        /// sales area and the same alphabetically sorted item rows as the invoice.
        /// </summary>
        public static void PrintPriceTicket(Form parentForm, Invoice document)
        {
            System.Data.DataTable docHeader = CreatePriceTicketHeaderTable();
            System.Data.DataTable docItems = CreateDocItemsTable();

            FillPriceTicketHeaderTable(docHeader, document);
            FillDocItemsTable(docItems, document);

            string fileName = DefaultSettings.ReportsPath + PRICE_TICKET_REPORT_NAME + REPORT_EXTENSION;
            PrintDocument(parentForm, docHeader, docItems, fileName);
        }

        /// <summary>
        /// Prints barcode labels for an invoice. The header is filled by
        /// FillPriceTicketHeaderTable, which writes exactly the columns
        /// CreateBarcodeLabelHeaderTable creates, because the two header layouts are identical.
        /// </summary>
        public static void PrintBarcodeLabel(Form parentForm, Invoice document)
        {
            System.Data.DataTable docHeader = CreateBarcodeLabelHeaderTable();
            System.Data.DataTable docItems = CreateDocItemsTable();

            FillPriceTicketHeaderTable(docHeader, document);
            FillDocItemsTable(docItems, document);

            string fileName = DefaultSettings.ReportsPath + BARCODE_LABEL_REPORT_NAME + REPORT_EXTENSION;
            PrintDocument(parentForm, docHeader, docItems, fileName);
        }

        /// <summary>
        /// Prints the inventory document; the items table holds every position of the document,
        /// each with its counted and expected pack quantities, sorted by article name.
        /// </summary>
        public static void PrintInventory(Form parentForm, Inventory document)
        {
            System.Data.DataTable docHeader = CreateInventoryHeaderTable();
            System.Data.DataTable docItems = CreateDocItemsTable();

            FillInventoryHeaderTable(docHeader, document);
            FillDocItemsTable(docItems, document);

            string fileName = DefaultSettings.ReportsPath + INVENTORY_REPORT_NAME + REPORT_EXTENSION;
            PrintDocument(parentForm, docHeader, docItems, fileName);
        }

        /// <summary>
        /// Prints the collation statement for an inventory: the header is the inventory one, but
        /// items pass through FillСollationStatementItemsTable, so only positions whose
        /// PackDifference amount is not zero appear. An inventory without differences yields an
        /// empty items band.
        /// </summary>
        public static void PrintСollationStatement(Form parentForm, Inventory document)
        {
            System.Data.DataTable docHeader = CreateInventoryHeaderTable();
            System.Data.DataTable docItems = CreateDocItemsTable();

            FillInventoryHeaderTable(docHeader, document);
            FillСollationStatementItemsTable(docItems, document);

            string fileName = DefaultSettings.ReportsPath + СOLLATION_STATEMENT_REPORT_NAME + REPORT_EXTENSION;
            PrintDocument(parentForm, docHeader, docItems, fileName);
        }

        /// <summary>
        /// Prints a delivery order with its header, including the optional delivery date, and all
        /// its items sorted by article name.
        /// </summary>
        public static void PrintDeliveryOrder(Form parentForm, DeliveryOrder document)
        {
            System.Data.DataTable docHeader = CreateDeliveryOrderHeaderTable();
            System.Data.DataTable docItems = CreateDocItemsTable();

            FillDeliveryOrderHeaderTable(docHeader, document);
            FillDocItemsTable(docItems, document);

            string fileName = DefaultSettings.ReportsPath + DELIVERYORDER_REPORT_NAME + REPORT_EXTENSION;
            PrintDocument(parentForm, docHeader, docItems, fileName);
        }

        /// <summary>
        /// Prints a discarding certificate; the items table lists all document positions, while the
        /// header carries only company, warehouse and user data.
        /// </summary>
        public static void PrintDiscardingCertificate(Form parentForm, DiscardingCertificate document)
        {
            System.Data.DataTable docHeader = CreateDiscardingCertificateHeaderTable();
            System.Data.DataTable docItems = CreateDocItemsTable();

            FillDiscardingCertificateHeaderTable(docHeader, document);
            FillDocItemsTable(docItems, document);

            string fileName = DefaultSettings.ReportsPath + DISCARDING_CERTIFICATE_REPORT_NAME + REPORT_EXTENSION;
            PrintDocument(parentForm, docHeader, docItems, fileName);
        }

        /// <summary>
        /// Prints a bill to pay. FillBillHeaderTable accepts any Bill and recognises this subtype,
        /// so the expenditure number, date and type fields of the header are filled here.
        /// </summary>
        public static void PrintBillToPay(Form parentForm, BillToPay document)
        {
            System.Data.DataTable docHeader = CreateBillHeaderTable();
            System.Data.DataTable docItems = CreateDocItemsTable();

            FillBillHeaderTable(docHeader, document);
            FillDocItemsTable(docItems, document);

            string fileName = DefaultSettings.ReportsPath + BILL_TO_PAY_REPORT_NAME + REPORT_EXTENSION;
            PrintDocument(parentForm, docHeader, docItems, fileName);
        }

        /// <summary>
        /// Prints a paid bill through the same header fill as the bill to pay; since this document
        /// is not a BillToPay, the expenditure columns are written as empty strings.
        /// </summary>
        public static void PrintBillPaid(Form parentForm, BillPaid document)
        {
            System.Data.DataTable docHeader = CreateBillHeaderTable();
            System.Data.DataTable docItems = CreateDocItemsTable();

            FillBillHeaderTable(docHeader, document);
            FillDocItemsTable(docItems, document);

            string fileName = DefaultSettings.ReportsPath + BILL_PAID_REPORT_NAME + REPORT_EXTENSION;
            PrintDocument(parentForm, docHeader, docItems, fileName);
        }

        /// <summary>
        /// Prints an expenditure; the header names the parent bill when there is one and carries
        /// the sums with and without VAT.
        /// </summary>
        public static void PrintExpenditure(Form parentForm, Expenditure document)
        {
            System.Data.DataTable docHeader = CreateExpenditureHeaderTable();
            System.Data.DataTable docItems = CreateDocItemsTable();
            FillExpenditureHeaderTable(docHeader, document);
            FillDocItemsTable(docItems, document);

            string fileName = DefaultSettings.ReportsPath + EXPENDITURE_REPORT_NAME + REPORT_EXTENSION;
            PrintDocument(parentForm, docHeader, docItems, fileName);
        }

        /// <summary>
        /// Prints an expenditure refund; the header names the parent invoice when there is one.
        /// </summary>
        public static void PrintExpenditureRefund(Form parentForm, ExpenditureRefund document)
        {
            System.Data.DataTable docHeader = CreateExpenditureRefundHeaderTable();
            System.Data.DataTable docItems = CreateDocItemsTable();
            FillExpenditureRefundHeaderTable(docHeader, document);
            FillDocItemsTable(docItems, document);

            string fileName = DefaultSettings.ReportsPath + EXPENDITURE_REFUND_REPORT_NAME + REPORT_EXTENSION;
            PrintDocument(parentForm, docHeader, docItems, fileName);
        }

        /// <summary>
        /// Prints a relocation between two warehouses, with both warehouse names and both users in
        /// the header and all items sorted by article name.
        /// </summary>
        public static void PrintRelocation(Form parentForm, Relocation document)
        {
            System.Data.DataTable docHeader = CreateRelocationHeaderTable();
            System.Data.DataTable docItems = CreateDocItemsTable();

            FillRelocationHeaderTable(docHeader, document);
            FillDocItemsTable(docItems, document);

            string fileName = DefaultSettings.ReportsPath + RELOCATION_REPORT_NAME + REPORT_EXTENSION;
            PrintDocument(parentForm, docHeader, docItems, fileName);
        }

        /// <summary>
        /// Prints a cash in order. Only the header is filled; the items table stays empty but is
        /// still passed on, because InitDocReport always adds and binds an items table.
        /// </summary>
        public static void PrintCashInOrder(Form parentForm, CashInOrder document)
        {
            System.Data.DataTable docHeader = CreateCashInOrderHeaderTable();
            System.Data.DataTable docItems = CreateDocItemsTable();

            FillCashInOrderHeaderTable(docHeader, document);

            string fileName = DefaultSettings.ReportsPath + CASHIN_ORDER_REPORT_NAME + REPORT_EXTENSION;
            PrintDocument(parentForm, docHeader, docItems, fileName);
        }

        /// <summary>
        /// Prints a cash out order, filling only the header, as for the cash in order.
        /// </summary>
        public static void PrintCashOutOrder(Form parentForm, CashOutOrder document)
        {
            System.Data.DataTable docHeader = CreateCashOutOrderHeaderTable();
            System.Data.DataTable docItems = CreateDocItemsTable();

            FillCashOutOrderHeaderTable(docHeader, document);

            string fileName = DefaultSettings.ReportsPath + CASHOUT_ORDER_REPORT_NAME + REPORT_EXTENSION;
            PrintDocument(parentForm, docHeader, docItems, fileName);
        }

        /// <summary>
        /// Prints a tax bill with its full header and all its items sorted by article name.
        /// </summary>
        public static void PrintTaxBill(Form parentForm, TaxBill document)
        {
            System.Data.DataTable docHeader = CreateTaxBillHeaderTable();
            System.Data.DataTable docItems = CreateDocItemsTable();

            FillTaxBillHeaderTable(docHeader, document);
            FillDocItemsTable(docItems, document);

            string fileName = DefaultSettings.ReportsPath + TAX_BILL_REPORT_NAME + REPORT_EXTENSION;
            PrintDocument(parentForm, docHeader, docItems, fileName);
        }

        /// <summary>
        /// Prints a composition or production card for the given articles at one price level.
        /// Articles without a card are skipped; each remaining article adds one row per ingredient,
        /// all in one table. The print type only picks the template: ComposCard selects the
        /// composition card file, any other value the production card file.
        /// </summary>
        public static void PrintComposCard(Form parentForm, Art[] artList, PrcLevel prcLevel, 
            ComposCardPrintType printType, int portionCount)
        {
            // Checked before any table work, since FillComposCardTable reads pack prices at this
            // level and puts its ID into error messages.
            if (prcLevel == null)
            {
                throw new ArgumentNullException("prcLevel");
            }

            System.Data.DataTable cardTable = CreateComposCardTable();
            // Throws before anything is shown if portionCount is below 1, if an article with a
            // card has no default pack, or if the default pack has no price at this level.
            FillComposCardTable(cardTable, artList, prcLevel, portionCount);

            string fileName = "";
            // Any print type other than ComposCard falls through to the production card template;
            // both templates read the same table.
            if (printType == ComposCardPrintType.ComposCard)
            {
                fileName = DefaultSettings.ReportsPath + COMPOS_CARD_REPORT_NAME + REPORT_EXTENSION;
            }
            else
            {
                fileName = DefaultSettings.ReportsPath + PRODUCTION_CARD_REPORT_NAME + REPORT_EXTENSION;
            }
            // Calls the private overload with the filled table; its finally block clears the
            // shared report even when the template file is absent.
            PrintComposCard(parentForm,cardTable, fileName);
        }
        #endregion

        #region Creation/Filling Report table

        // create table for Invoice document
        private static System.Data.DataTable CreateInvoiceHeaderTable()
        {
            // Header table with one string column per report variable. Because every column is a
            // string, the fill methods convert numbers and dates to text first, and the order of
            // these Columns.Add calls is the order in which InitDocReport adds the variables. The
            // table holds at most one row.
            System.Data.DataTable docHeader = new System.Data.DataTable(SyncConst.LocalDocHeader.TableName);
            docHeader.Columns.Add(new System.Data.DataColumn(DataBaseConnectParam, typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(SyncConst.LocalDoc.DocNum, typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(SyncConst.LocalDoc.DocDate, typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyName.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyJuridicalAddress.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyCertificateNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyPhones.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyRegistryNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyTaxIdentNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.WarehouseName.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierName.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierSName.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierCertificateNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierJuridicalAddress.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierPhones.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierRegistryNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierTaxIdentNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierDocNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierDocDate.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SumTotal.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SumTotalVAT.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.IdPerson.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(FLD_CUR_USER_FULLNAME, typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.InvoiceNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.InvoiceDate.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(FLD_PARENT_DOC_TYPE_NAME, typeof(string)));
            return docHeader;
        }

        // create table for PriceTicket document
        private static System.Data.DataTable CreatePriceTicketHeaderTable()
        {
            // Same company, warehouse and supplier columns as the invoice header, plus the sales
            // area column from SyncConst.LocalDoc, with no sums or parent document fields.
            System.Data.DataTable docHeader = new System.Data.DataTable(SyncConst.LocalDocHeader.TableName);
            docHeader.Columns.Add(new System.Data.DataColumn(DataBaseConnectParam, typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(SyncConst.LocalDoc.DocNum, typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(SyncConst.LocalDoc.DocDate, typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(SyncConst.LocalDoc.SAreaID, typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyName.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyJuridicalAddress.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyCertificateNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyPhones.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyRegistryNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyTaxIdentNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.WarehouseName.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierName.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierSName.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierCertificateNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierJuridicalAddress.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierPhones.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierRegistryNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierTaxIdentNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.IdPerson.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(FLD_CUR_USER_FULLNAME, typeof(string)));
            return docHeader;
        }

        // create table for BarcodeLabel document
        private static System.Data.DataTable CreateBarcodeLabelHeaderTable()
        {
            // Column for column the same layout as the price ticket header, which lets
            // PrintBarcodeLabel fill it with FillPriceTicketHeaderTable.
            System.Data.DataTable docHeader = new System.Data.DataTable(SyncConst.LocalDocHeader.TableName);
            docHeader.Columns.Add(new System.Data.DataColumn(DataBaseConnectParam, typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(SyncConst.LocalDoc.DocNum, typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(SyncConst.LocalDoc.DocDate, typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(SyncConst.LocalDoc.SAreaID, typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyName.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyJuridicalAddress.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyCertificateNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyPhones.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyRegistryNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyTaxIdentNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.WarehouseName.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierName.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierSName.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierCertificateNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierJuridicalAddress.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierPhones.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierRegistryNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierTaxIdentNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.IdPerson.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(FLD_CUR_USER_FULLNAME, typeof(string)));
            return docHeader;
        }        

        // create table for DeliveryOrder document
        private static System.Data.DataTable CreateDeliveryOrderHeaderTable()
        {
            // Delivery order header: the invoice's company, warehouse and supplier blocks, a
            // delivery date in place of the supplier document fields, and the two totals.
            System.Data.DataTable docHeader = new System.Data.DataTable(SyncConst.LocalDocHeader.TableName);
            docHeader.Columns.Add(new System.Data.DataColumn(DataBaseConnectParam, typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(SyncConst.LocalDoc.DocNum, typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(SyncConst.LocalDoc.DocDate, typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyName.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyJuridicalAddress.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyCertificateNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyPhones.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyRegistryNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyTaxIdentNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.WarehouseName.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierName.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierSName.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierCertificateNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierJuridicalAddress.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierPhones.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierRegistryNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierTaxIdentNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.DeliveryDate.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SumTotal.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SumTotalVAT.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.IdPerson.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(FLD_CUR_USER_FULLNAME, typeof(string)));
            return docHeader;
        }

        // create table for Inventory document
        private static System.Data.DataTable CreateInventoryHeaderTable()
        {
            // Inventory header: company and warehouse blocks followed by the three member names
            // and the chairman name written by FillInventoryHeaderTable.
            System.Data.DataTable docHeader = new System.Data.DataTable(SyncConst.LocalDocHeader.TableName);
            docHeader.Columns.Add(new System.Data.DataColumn(DataBaseConnectParam, typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(SyncConst.LocalDoc.DocNum, typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(SyncConst.LocalDoc.DocDate, typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyName.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyJuridicalAddress.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyCertificateNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyPhones.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyRegistryNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyTaxIdentNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.WarehouseName.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.FirstMemberFullName.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SecondMemberFullName.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.ThirdMemberFullName.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.ChairmanFullName.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.IdPerson.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(FLD_CUR_USER_FULLNAME, typeof(string)));
            return docHeader;
        }

        // create table for DiscardingCertificate document
        private static System.Data.DataTable CreateDiscardingCertificateHeaderTable()
        {
            // Smallest document header: connection, number, date, company block, warehouse, owner
            // and current user.
            System.Data.DataTable docHeader = new System.Data.DataTable(SyncConst.LocalDocHeader.TableName);
            docHeader.Columns.Add(new System.Data.DataColumn(DataBaseConnectParam, typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(SyncConst.LocalDoc.DocNum, typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(SyncConst.LocalDoc.DocDate, typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyName.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyJuridicalAddress.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyCertificateNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyPhones.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyRegistryNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyTaxIdentNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.WarehouseName.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.IdPerson.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(FLD_CUR_USER_FULLNAME, typeof(string)));
            return docHeader;
        }

        // create table for Bill document
        private static System.Data.DataTable CreateBillHeaderTable()
        {
            // Bill header: supplier block, parent expenditure fields and four sums (without VAT,
            // VAT, total and total with VAT). FillBillHeaderTable fills the supplier columns from
            // the document's Company.
            System.Data.DataTable docHeader = new System.Data.DataTable(SyncConst.LocalDocHeader.TableName);
            docHeader.Columns.Add(new System.Data.DataColumn(DataBaseConnectParam, typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(SyncConst.LocalDoc.DocNum, typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(SyncConst.LocalDoc.DocDate, typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyName.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyJuridicalAddress.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyCertificateNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyPhones.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyRegistryNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyTaxIdentNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.WarehouseName.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierName.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierSName.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierCertificateNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierJuridicalAddress.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierPhones.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierRegistryNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierTaxIdentNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.ExpenditureNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.ExpenditureDate.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(FLD_PARENT_DOC_TYPE_NAME, typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SumTotalWOVAT.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SumVAT.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SumTotal.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SumTotalVAT.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.IdPerson.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(FLD_CUR_USER_FULLNAME, typeof(string)));
            return docHeader;
        }

        // create table for Expenditure document
        private static System.Data.DataTable CreateExpenditureHeaderTable()
        {
            // Expenditure header, shaped like the bill header but naming the parent bill by number
            // and date.
            System.Data.DataTable docHeader = new System.Data.DataTable(SyncConst.LocalDocHeader.TableName);
            docHeader.Columns.Add(new System.Data.DataColumn(DataBaseConnectParam, typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(SyncConst.LocalDoc.DocNum, typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(SyncConst.LocalDoc.DocDate, typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyName.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyJuridicalAddress.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyCertificateNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyPhones.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyRegistryNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyTaxIdentNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.WarehouseName.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierName.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierSName.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierCertificateNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierJuridicalAddress.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierPhones.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierRegistryNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierTaxIdentNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.BillNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.BillDate.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(FLD_PARENT_DOC_TYPE_NAME, typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SumTotalWOVAT.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SumVAT.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SumTotal.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SumTotalVAT.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.IdPerson.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(FLD_CUR_USER_FULLNAME, typeof(string)));
            return docHeader;
        }

        // create table for ExpenditureRefund document
        private static System.Data.DataTable CreateExpenditureRefundHeaderTable()
        {
            // Expenditure refund header, shaped like the bill header but naming the parent
            // invoice.
            System.Data.DataTable docHeader = new System.Data.DataTable(SyncConst.LocalDocHeader.TableName);
            docHeader.Columns.Add(new System.Data.DataColumn(DataBaseConnectParam, typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(SyncConst.LocalDoc.DocNum, typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(SyncConst.LocalDoc.DocDate, typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyName.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyJuridicalAddress.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyCertificateNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyPhones.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyRegistryNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyTaxIdentNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.WarehouseName.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierName.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierSName.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierCertificateNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierJuridicalAddress.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierPhones.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierRegistryNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierTaxIdentNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.InvoiceNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.InvoiceDate.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(FLD_PARENT_DOC_TYPE_NAME, typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SumTotalWOVAT.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SumVAT.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SumTotal.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SumTotalVAT.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.IdPerson.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(FLD_CUR_USER_FULLNAME, typeof(string)));
            return docHeader;
        }

        // create table for Relocation document
        private static System.Data.DataTable CreateRelocationHeaderTable()
        {
            // Relocation header: source and target warehouse names and users replace the warehouse
            // and supplier blocks.
            System.Data.DataTable docHeader = new System.Data.DataTable(SyncConst.LocalDocHeader.TableName);
            docHeader.Columns.Add(new System.Data.DataColumn(DataBaseConnectParam, typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(SyncConst.LocalDoc.DocNum, typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(SyncConst.LocalDoc.DocDate, typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyName.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyJuridicalAddress.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyCertificateNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyPhones.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyRegistryNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyTaxIdentNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.TargetWarehouseName.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SourceWarehouseName.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SourceUserName.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.TargetUserName.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.InvoiceNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.InvoiceDate.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(FLD_PARENT_DOC_TYPE_NAME, typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SumTotal.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SumTotalVAT.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.IdPerson.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(FLD_CUR_USER_FULLNAME, typeof(string)));
            return docHeader;
        }

        // create table for CashInOrder document
        private static System.Data.DataTable CreateCashInOrderHeaderTable()
        {
            // Cash in order header. It has no warehouse column; it adds cash order fields, payment
            // mode, tax group, the single total with VAT, its spelled form and the parent document
            // fields.
            System.Data.DataTable docHeader = new System.Data.DataTable(SyncConst.LocalDocHeader.TableName);
            docHeader.Columns.Add(new System.Data.DataColumn(DataBaseConnectParam, typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(SyncConst.LocalDoc.DocNum, typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(SyncConst.LocalDoc.DocDate, typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyName.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyJuridicalAddress.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyCertificateNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyPhones.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyRegistryNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyTaxIdentNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierName.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierSName.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierCertificateNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierJuridicalAddress.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierPhones.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierRegistryNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierTaxIdentNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CashOrderNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CashOrderLoroAccount.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CashOrderTransactionPerson.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CashOrderAttachment.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.PaymentModeType.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.TaxGrpName.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.TaxGrpRate.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SumTotalVAT.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.IdPerson.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(FLD_CUR_USER_FULLNAME, typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(FLD_TOTAL_SUM_VAT_SPELLED, typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.ParentDocNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.ParentDocDate.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(FLD_PARENT_DOC_TYPE_NAME, typeof(string)));
            return docHeader;
        }

        // create table for CashOutOrder document
        private static System.Data.DataTable CreateCashOutOrderHeaderTable()
        {
            // Cash out order header: the cash in layout plus the by-document column inserted
            // before the payment mode.
            System.Data.DataTable docHeader = new System.Data.DataTable(SyncConst.LocalDocHeader.TableName);
            docHeader.Columns.Add(new System.Data.DataColumn(DataBaseConnectParam, typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(SyncConst.LocalDoc.DocNum, typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(SyncConst.LocalDoc.DocDate, typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyName.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyJuridicalAddress.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyCertificateNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyPhones.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyRegistryNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyTaxIdentNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierName.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierSName.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierCertificateNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierJuridicalAddress.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierPhones.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierRegistryNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierTaxIdentNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CashOrderNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CashOrderLoroAccount.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CashOrderTransactionPerson.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CashOrderAttachment.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CashOrderByDocument.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.PaymentModeType.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.TaxGrpName.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.TaxGrpRate.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SumTotalVAT.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.IdPerson.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(FLD_CUR_USER_FULLNAME, typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(FLD_TOTAL_SUM_VAT_SPELLED, typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.ParentDocNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.ParentDocDate.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(FLD_PARENT_DOC_TYPE_NAME, typeof(string)));
            return docHeader;
        }

        // create table for TaxBill document
        private static System.Data.DataTable CreateTaxBillHeaderTable()
        {
            // Tax bill header. The supplier block has no short name column, and it adds discount,
            // refund package sum, parent payment document and payment account columns.
            System.Data.DataTable docHeader = new System.Data.DataTable(SyncConst.LocalDocHeader.TableName);
            docHeader.Columns.Add(new System.Data.DataColumn(DataBaseConnectParam, typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(SyncConst.LocalDoc.DocNum, typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(SyncConst.LocalDoc.DocDate, typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyName.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyJuridicalAddress.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyCertificateNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyPhones.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyRegistryNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.CompanyTaxIdentNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.WarehouseName.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierName.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierCertificateNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierJuridicalAddress.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierPhones.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierRegistryNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SupplierTaxIdentNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.ParentDocNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.ParentDocDate.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(FLD_PARENT_DOC_TYPE_NAME, typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SumTotalWOVAT.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SumVAT.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.DiscountSum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SumTotal.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.SumTotalVAT.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.RefundPackageSum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.ParentPaymentDocNum.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.ParentPaymentDocDate.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.PaymentAccount.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(DocumentHeaderKey.IdPerson.ToString(), typeof(string)));
            docHeader.Columns.Add(new System.Data.DataColumn(FLD_CUR_USER_FULLNAME, typeof(string)));
            return docHeader;
        }

        // create table for document items
        private static System.Data.DataTable CreateDocItemsTable()
        {
            // Shared items layout for every goods document. All sixteen columns are strings; the
            // table name SyncConst.LocalDocItems.TableName is what InitDocReport passes to
            // BindTableToBand, so the template's band binds to items under this name.
            System.Data.DataTable docItems = new System.Data.DataTable(SyncConst.LocalDocItems.TableName);
            docItems.Columns.Add(new System.Data.DataColumn(SyncConst.LocalDocItems.ArtName, typeof(string)));
            docItems.Columns.Add(new System.Data.DataColumn(SyncConst.LocalDocItems.ArtCode, typeof(string)));
            docItems.Columns.Add(new System.Data.DataColumn(SyncConst.LocalDocItems.ArtID, typeof(string)));
            docItems.Columns.Add(new System.Data.DataColumn(SyncConst.LocalDocItems.PackID, typeof(string)));
            docItems.Columns.Add(new System.Data.DataColumn(SyncConst.LocalDocItems.UnitID, typeof(string)));
            docItems.Columns.Add(new System.Data.DataColumn(SyncConst.LocalDocItems.PackName, typeof(string)));
            docItems.Columns.Add(new System.Data.DataColumn(SyncConst.LocalDocItems.UnitName, typeof(string)));
            docItems.Columns.Add(new System.Data.DataColumn(SyncConst.LocalDocItems.Quantity, typeof(string)));
            docItems.Columns.Add(new System.Data.DataColumn(SyncConst.LocalDocItems.RestQuantity, typeof(string)));
            docItems.Columns.Add(new System.Data.DataColumn(SyncConst.LocalDocItems.Price, typeof(string)));
            docItems.Columns.Add(new System.Data.DataColumn(SyncConst.LocalDocItems.PriceVAT, typeof(string)));
            docItems.Columns.Add(new System.Data.DataColumn(SyncConst.LocalDocItems.ItemSum, typeof(string)));
            docItems.Columns.Add(new System.Data.DataColumn(SyncConst.LocalDocItems.ItemSumVAT, typeof(string)));
            docItems.Columns.Add(new System.Data.DataColumn(SyncConst.LocalDocItems.DiscountSum, typeof(string)));
            docItems.Columns.Add(new System.Data.DataColumn(SyncConst.LocalDocItems.ItemSumTotal, typeof(string)));
            docItems.Columns.Add(new System.Data.DataColumn(SyncConst.LocalDocItems.ItemSumTotalVAT, typeof(string)));

            return docItems;
        }

        // fill document items table
        private static void FillDocItemsTable(System.Data.DataTable table, GoodDocument document)
        {
            // Clear empties any earlier rows, so a reused table never mixes positions of two
            // documents.
            table.Clear();
            // Each GoodItem becomes one row; numeric fields are turned into text with ToString, so
            // their format follows the current culture.
            foreach (GoodItem docItem in document.DocumentItems)
            {
                System.Data.DataRow newRow = table.NewRow();
                newRow[SyncConst.LocalDocItems.ArtName] = docItem.ArtName;
                newRow[SyncConst.LocalDocItems.ArtCode] = docItem.ArtCode;
                newRow[SyncConst.LocalDocItems.ArtID] = docItem.ArtID;
                newRow[SyncConst.LocalDocItems.PackID] = docItem.PackID;
                newRow[SyncConst.LocalDocItems.UnitID] = docItem.UnitID;
                newRow[SyncConst.LocalDocItems.PackName] = docItem.PackName;
                newRow[SyncConst.LocalDocItems.UnitName] = docItem.UnitName;
                // Quantity holds the pack quantity and RestQuantity the expected pack quantity,
                // both rendered as text.
                newRow[SyncConst.LocalDocItems.Quantity] = docItem.PackQuantity.ToString();
                newRow[SyncConst.LocalDocItems.RestQuantity] = docItem.PackExpectedQuantity.ToString();
                newRow[SyncConst.LocalDocItems.Price] = docItem.Price.ToString();
                newRow[SyncConst.LocalDocItems.PriceVAT] = docItem.PriceVAT.ToString();
                newRow[SyncConst.LocalDocItems.ItemSum] = docItem.Sum.ToString();
                newRow[SyncConst.LocalDocItems.ItemSumVAT] = docItem.SumVAT.ToString();
                newRow[SyncConst.LocalDocItems.DiscountSum] = docItem.Discount.ToString();
                newRow[SyncConst.LocalDocItems.ItemSumTotal] = docItem.SumTotal.ToString();
                newRow[SyncConst.LocalDocItems.ItemSumTotalVAT] = docItem.SumTotalVAT.ToString();

                // Tracks whether the row has found its place in the sorted rows; if not, it is
                // appended at the end.
                bool isInserted = false;

                // Insertion sort by article name: the new row goes before the first existing row
                // whose name compares greater. With rows Apple and Cherry, a new Banana is
                // inserted at index 1; n items cost up to n(n-1)/2 comparisons.
                for (int index = 0; index < table.Rows.Count; index++)
                {
                    // The comparison is case sensitive and culture aware. An equal name does not
                    // compare greater, so duplicates keep the order in which the document lists
                    // them.
                    if (String.Compare((string)table.Rows[index][SyncConst.LocalDocItems.ArtName], 
                        (string)newRow[SyncConst.LocalDocItems.ArtName], false) > 0)
                    {
                        table.Rows.InsertAt(newRow, index);
                        isInserted = true;
                        break;
                    }
                }
                // No existing row compares greater, either because the table is empty or because
                // the new name sorts last, so the row goes at the end.
                if (!isInserted)
                {
                    table.Rows.Add(newRow);
                }
            }
            // AcceptChanges marks all added rows as unchanged, so the table reaches the report in
            // a committed state.
            table.AcceptChanges();
        }

        // fill document items table
        private static void FillСollationStatementItemsTable(System.Data.DataTable table, GoodDocument document)
        {
            // Same flow as FillDocItemsTable, except that positions without a difference are
            // skipped and the ID columns are left unset.
            table.Clear();
            foreach (GoodItem docItem in document.DocumentItems)
            {

                //отчет формируем только по тем позиция, по которым выявленно расхождение

                Quantity diffQuantity;
                // PackDifference is read once per item, and only its Amount decides whether the
                // position is reported.
                diffQuantity = docItem.PackDifference;
                // An amount of exactly zero skips the item; any nonzero amount, positive or
                // negative, keeps it.
                if (diffQuantity.Amount == 0)
                {
                    //расхождения по данной позиции не выявлено - пропускаем позицию
                    continue;
                };
                // ArtID, PackID and UnitID are not assigned for these rows, so they stay DBNull in
                // the table handed to the report.
                System.Data.DataRow newRow = table.NewRow();
                newRow[SyncConst.LocalDocItems.ArtName] = docItem.ArtName;
                newRow[SyncConst.LocalDocItems.ArtCode] = docItem.ArtCode;
                newRow[SyncConst.LocalDocItems.PackName] = docItem.PackName;
                newRow[SyncConst.LocalDocItems.UnitName] = docItem.UnitName;
                newRow[SyncConst.LocalDocItems.Quantity] = docItem.PackQuantity.ToString();
                newRow[SyncConst.LocalDocItems.RestQuantity] = docItem.PackExpectedQuantity.ToString();
                newRow[SyncConst.LocalDocItems.Price] = docItem.Price.ToString();
                newRow[SyncConst.LocalDocItems.PriceVAT] = docItem.PriceVAT.ToString();
                newRow[SyncConst.LocalDocItems.ItemSum] = docItem.Sum.ToString();
                newRow[SyncConst.LocalDocItems.ItemSumVAT] = docItem.SumVAT.ToString();
                newRow[SyncConst.LocalDocItems.DiscountSum] = docItem.Discount.ToString();
                newRow[SyncConst.LocalDocItems.ItemSumTotal] = docItem.SumTotal.ToString();
                newRow[SyncConst.LocalDocItems.ItemSumTotalVAT] = docItem.SumTotalVAT.ToString();

                bool isInserted = false;

                // Same insertion sort by article name as in FillDocItemsTable, so the statement
                // lists differing positions alphabetically.
                for (int index = 0; index < table.Rows.Count; index++)
                {
                    if (String.Compare((string)table.Rows[index][SyncConst.LocalDocItems.ArtName], 
                        (string)newRow[SyncConst.LocalDocItems.ArtName], false) > 0)
                    {
                        table.Rows.InsertAt(newRow, index);
                        isInserted = true;
                        break;
                    }
                }
                if (!isInserted)
                {
                    table.Rows.Add(newRow);
                }
            }
            table.AcceptChanges();
        }

        private static System.Data.DataTable CreateComposCardTable()
        {
            // One flat table holds both card and ingredient data: each row carries the full card
            // fields, the article's price and tax rate, the portion count and one ingredient. ID,
            // price, rate, portion count, ingredient ID, the three weights and the purchase price
            // are typed int; the rest are strings.
            System.Data.DataTable cardTable = new System.Data.DataTable(SyncConst.ComposCard.TableName);
            cardTable.Columns.Add(new System.Data.DataColumn(SyncConst.ComposCard.ComposCardID, typeof(int)));
            cardTable.Columns.Add(new System.Data.DataColumn(SyncConst.ComposCard.Taste, typeof(string)));
            cardTable.Columns.Add(new System.Data.DataColumn(SyncConst.ComposCard.Appearence, typeof(string)));
            cardTable.Columns.Add(new System.Data.DataColumn(SyncConst.ComposCard.NormMB, typeof(string)));
            cardTable.Columns.Add(new System.Data.DataColumn(SyncConst.ComposCard.NormFX, typeof(string)));
            cardTable.Columns.Add(new System.Data.DataColumn(SyncConst.ComposCard.ComposCardNum, typeof(string)));
            cardTable.Columns.Add(new System.Data.DataColumn(SyncConst.ComposCard.CardComment, typeof(string)));
            cardTable.Columns.Add(new System.Data.DataColumn(SyncConst.ComposCard.Production, typeof(string)));
            cardTable.Columns.Add(new System.Data.DataColumn(SyncConst.ComposCard.Feature, typeof(string)));
            cardTable.Columns.Add(new System.Data.DataColumn(SyncConst.ComposCard.MenuWeight, typeof(string)));
            cardTable.Columns.Add(new System.Data.DataColumn(SyncConst.ComposCard.ComposCardDate, typeof(string)));
            cardTable.Columns.Add(new System.Data.DataColumn(SyncConst.PackPrc.PackPrice, typeof(int)));
            cardTable.Columns.Add(new System.Data.DataColumn(SyncConst.ART.ArtName, typeof(string)));
            cardTable.Columns.Add(new System.Data.DataColumn(SyncConst.TaxGrp.TaxGrpRate, typeof(int)));
            cardTable.Columns.Add(new System.Data.DataColumn(COMPOSCARD_PORTION_COUNT, typeof(int)));
            cardTable.Columns.Add(new System.Data.DataColumn(SyncConst.ComposIngr.ComposIngrID, typeof(int)));
            cardTable.Columns.Add(new System.Data.DataColumn(COMPOSCARD_INGR_NAME, typeof(string)));
            // The three weight columns are integers; FillComposCardTable multiplies each weight by
            // 100000 before storing it.
            cardTable.Columns.Add(new System.Data.DataColumn(SyncConst.ComposIngr.NetWeight, typeof(int)));
            cardTable.Columns.Add(new System.Data.DataColumn(SyncConst.ComposIngr.GrossWeight, typeof(int)));
            cardTable.Columns.Add(new System.Data.DataColumn(SyncConst.ComposIngr.Weight, typeof(int)));
            cardTable.Columns.Add(new System.Data.DataColumn(SyncConst.ComposIngr.PurchPrice, typeof(int)));
            cardTable.Columns.Add(new System.Data.DataColumn(SyncConst.Unit.UnitName, typeof(string)));

            return cardTable;
        }
        #endregion

        #region Filling Document header
        /// <summary>
        /// Writes the invoice's single header row. The supplier document date and the delivery
        /// order fields are optional and become empty strings when absent, so a filled header never
        /// leaves these variables as DBNull.
        /// </summary>
        private static void FillInvoiceHeaderTable(System.Data.DataTable table, Invoice document)
        {
            // The table holds one header row; Clear removes any earlier one so InitDocReport,
            // which reads only row 0, sees this document.
            table.Clear();
            System.Data.DataRow newRow = table.NewRow();

            // Each print fills the connection string afresh from the stored database settings.
            newRow[DataBaseConnectParam] = GetConnectionString();
            newRow[SyncConst.LocalDoc.DocNum] = document.DocNumber;
            // Dates go out as day.month.four-digit year text through the fixed dd.MM.yyyy pattern.
            newRow[SyncConst.LocalDoc.DocDate] = document.DocDate.ToString("dd.MM.yyyy");
            newRow[DocumentHeaderKey.CompanyName.ToString()] = document.Firm.FirmName;
            newRow[DocumentHeaderKey.CompanyJuridicalAddress.ToString()] = document.Firm.JuridicalAddress;
            newRow[DocumentHeaderKey.CompanyCertificateNum.ToString()] = document.Firm.CertificateNum;
            newRow[DocumentHeaderKey.CompanyPhones.ToString()] = document.Firm.Phones;
            newRow[DocumentHeaderKey.CompanyRegistryNum.ToString()] = document.Firm.RegistryNum;
            newRow[DocumentHeaderKey.CompanyTaxIdentNum.ToString()] = document.Firm.TaxIdentNum;
            newRow[DocumentHeaderKey.WarehouseName.ToString()] = document.Warehouse.WarehouseName;
            newRow[DocumentHeaderKey.SupplierName.ToString()] = document.Supplier.CompanyName;
            newRow[DocumentHeaderKey.SupplierSName.ToString()] = document.Supplier.CompanySName;
            newRow[DocumentHeaderKey.SupplierCertificateNum.ToString()] = document.Supplier.CertificateNum;
            newRow[DocumentHeaderKey.SupplierJuridicalAddress.ToString()] = document.Supplier.JuridicalAddress;
            newRow[DocumentHeaderKey.SupplierPhones.ToString()] = document.Supplier.Phones;
            newRow[DocumentHeaderKey.SupplierRegistryNum.ToString()] = document.Supplier.RegistryNum;
            newRow[DocumentHeaderKey.SupplierTaxIdentNum.ToString()] = document.Supplier.TaxIdentNum;
            newRow[DocumentHeaderKey.SupplierDocNum.ToString()] = document.SupplierDocNumber;
            // The supplier document date starts out empty and is replaced only when the document
            // has one, because a nullable null cannot be cast to DateTime.
            newRow[DocumentHeaderKey.SupplierDocDate.ToString()] = "";
            if (document.SupplierDocDate != null)
            {
                newRow[DocumentHeaderKey.SupplierDocDate.ToString()] = ((DateTime)document.SupplierDocDate).ToString("dd.MM.yyyy");
            }
            // Without a delivery order the three parent columns are empty strings; otherwise the
            // order's number, date and type name fill them.
            if (document.DeliveryOrder == null)
            {
                newRow[DocumentHeaderKey.InvoiceNum.ToString()] = "";
                newRow[DocumentHeaderKey.InvoiceDate.ToString()] = "";
                newRow[FLD_PARENT_DOC_TYPE_NAME] = "";
            }
            else
            {
                newRow[DocumentHeaderKey.InvoiceNum.ToString()] = document.DeliveryOrderNumber;
                newRow[DocumentHeaderKey.InvoiceDate.ToString()] = document.DeliveryOrder.DocDate;
                newRow[FLD_PARENT_DOC_TYPE_NAME] = DocumentHelper.GetDocName(document.DeliveryOrder.DocType);
            }
            newRow[DocumentHeaderKey.SumTotal.ToString()] = document.SumTotal.ToString();
            newRow[DocumentHeaderKey.SumTotalVAT.ToString()] = document.SumTotalVAT.ToString();
            // IdPerson holds the owner's full name, not an identifier; FLD_CUR_USER_FULLNAME below
            // holds the printing user.
            newRow[DocumentHeaderKey.IdPerson.ToString()] = document.OwnerUserFullName.ToString();
            // Read from the session at print time, so the value is whoever is logged in when the
            // report runs.
            newRow[FLD_CUR_USER_FULLNAME] = Program.UserSession.CurUser.FullName;
            table.Rows.Add(newRow);

            table.AcceptChanges();
        }

        /// <summary>
        /// Fills the price ticket header, also used for barcode labels: the invoice's number, date,
        /// sales area, company, warehouse and supplier data, with no sums or parent fields.
        /// </summary>
        private static void FillPriceTicketHeaderTable(System.Data.DataTable table, Invoice document)
        {
            table.Clear();
            System.Data.DataRow newRow = table.NewRow();

            newRow[DataBaseConnectParam] = GetConnectionString();
            newRow[SyncConst.LocalDoc.DocNum] = document.DocNumber;
            newRow[SyncConst.LocalDoc.DocDate] = document.DocDate.ToString("dd.MM.yyyy");
            // The sales area goes into the SAreaID column that only the price ticket and barcode
            // label headers have.
            newRow[SyncConst.LocalDoc.SAreaID] = document.SArea;
            newRow[DocumentHeaderKey.CompanyName.ToString()] = document.Firm.FirmName;
            newRow[DocumentHeaderKey.CompanyJuridicalAddress.ToString()] = document.Firm.JuridicalAddress;
            newRow[DocumentHeaderKey.CompanyCertificateNum.ToString()] = document.Firm.CertificateNum;
            newRow[DocumentHeaderKey.CompanyPhones.ToString()] = document.Firm.Phones;
            newRow[DocumentHeaderKey.CompanyRegistryNum.ToString()] = document.Firm.RegistryNum;
            newRow[DocumentHeaderKey.CompanyTaxIdentNum.ToString()] = document.Firm.TaxIdentNum;
            newRow[DocumentHeaderKey.WarehouseName.ToString()] = document.Warehouse.WarehouseName;
            newRow[DocumentHeaderKey.SupplierName.ToString()] = document.Supplier.CompanyName;
            newRow[DocumentHeaderKey.SupplierSName.ToString()] = document.Supplier.CompanySName;
            newRow[DocumentHeaderKey.SupplierCertificateNum.ToString()] = document.Supplier.CertificateNum;
            newRow[DocumentHeaderKey.SupplierJuridicalAddress.ToString()] = document.Supplier.JuridicalAddress;
            newRow[DocumentHeaderKey.SupplierPhones.ToString()] = document.Supplier.Phones;
            newRow[DocumentHeaderKey.SupplierRegistryNum.ToString()] = document.Supplier.RegistryNum;
            newRow[DocumentHeaderKey.SupplierTaxIdentNum.ToString()] = document.Supplier.TaxIdentNum;

            newRow[DocumentHeaderKey.IdPerson.ToString()] = document.OwnerUserFullName.ToString();

            newRow[FLD_CUR_USER_FULLNAME] = Program.UserSession.CurUser.FullName;
            table.Rows.Add(newRow);

            table.AcceptChanges();
        }

        /// <summary>
        /// Writes the same columns from the same document properties as FillPriceTicketHeaderTable.
        /// </summary>
        private static void FillBarcodeLabelHeaderTable(System.Data.DataTable table, Invoice document)
        {
            table.Clear();
            System.Data.DataRow newRow = table.NewRow();

            newRow[DataBaseConnectParam] = GetConnectionString();
            newRow[SyncConst.LocalDoc.DocNum] = document.DocNumber;
            newRow[SyncConst.LocalDoc.DocDate] = document.DocDate.ToString("dd.MM.yyyy");
            newRow[SyncConst.LocalDoc.SAreaID] = document.SArea;
            newRow[DocumentHeaderKey.CompanyName.ToString()] = document.Firm.FirmName;
            newRow[DocumentHeaderKey.CompanyJuridicalAddress.ToString()] = document.Firm.JuridicalAddress;
            newRow[DocumentHeaderKey.CompanyCertificateNum.ToString()] = document.Firm.CertificateNum;
            newRow[DocumentHeaderKey.CompanyPhones.ToString()] = document.Firm.Phones;
            newRow[DocumentHeaderKey.CompanyRegistryNum.ToString()] = document.Firm.RegistryNum;
            newRow[DocumentHeaderKey.CompanyTaxIdentNum.ToString()] = document.Firm.TaxIdentNum;
            newRow[DocumentHeaderKey.WarehouseName.ToString()] = document.Warehouse.WarehouseName;
            newRow[DocumentHeaderKey.SupplierName.ToString()] = document.Supplier.CompanyName;
            newRow[DocumentHeaderKey.SupplierSName.ToString()] = document.Supplier.CompanySName;
            newRow[DocumentHeaderKey.SupplierCertificateNum.ToString()] = document.Supplier.CertificateNum;
            newRow[DocumentHeaderKey.SupplierJuridicalAddress.ToString()] = document.Supplier.JuridicalAddress;
            newRow[DocumentHeaderKey.SupplierPhones.ToString()] = document.Supplier.Phones;
            newRow[DocumentHeaderKey.SupplierRegistryNum.ToString()] = document.Supplier.RegistryNum;
            newRow[DocumentHeaderKey.SupplierTaxIdentNum.ToString()] = document.Supplier.TaxIdentNum;

            newRow[DocumentHeaderKey.IdPerson.ToString()] = document.OwnerUserFullName.ToString();

            newRow[FLD_CUR_USER_FULLNAME] = Program.UserSession.CurUser.FullName;
            table.Rows.Add(newRow);

            table.AcceptChanges();
        }

        /// <summary>
        /// Fills the delivery order header; the delivery date is optional and becomes an empty
        /// string when unset.
        /// </summary>
        private static void FillDeliveryOrderHeaderTable(System.Data.DataTable table, DeliveryOrder document)
        {
            table.Clear();
            System.Data.DataRow newRow = table.NewRow();

            newRow[DataBaseConnectParam] = GetConnectionString();
            newRow[SyncConst.LocalDoc.DocNum] = document.DocNumber;
            newRow[SyncConst.LocalDoc.DocDate] = document.DocDate.ToString("dd.MM.yyyy");
            newRow[DocumentHeaderKey.CompanyName.ToString()] = document.Firm.FirmName;
            newRow[DocumentHeaderKey.CompanyJuridicalAddress.ToString()] = document.Firm.JuridicalAddress;
            newRow[DocumentHeaderKey.CompanyCertificateNum.ToString()] = document.Firm.CertificateNum;
            newRow[DocumentHeaderKey.CompanyPhones.ToString()] = document.Firm.Phones;
            newRow[DocumentHeaderKey.CompanyRegistryNum.ToString()] = document.Firm.RegistryNum;
            newRow[DocumentHeaderKey.CompanyTaxIdentNum.ToString()] = document.Firm.TaxIdentNum;
            newRow[DocumentHeaderKey.WarehouseName.ToString()] = document.Warehouse.WarehouseName;
            newRow[DocumentHeaderKey.SupplierName.ToString()] = document.Supplier.CompanyName;
            newRow[DocumentHeaderKey.SupplierSName.ToString()] = document.Supplier.CompanySName;
            newRow[DocumentHeaderKey.SupplierCertificateNum.ToString()] = document.Supplier.CertificateNum;
            newRow[DocumentHeaderKey.SupplierJuridicalAddress.ToString()] = document.Supplier.JuridicalAddress;
            newRow[DocumentHeaderKey.SupplierPhones.ToString()] = document.Supplier.Phones;
            newRow[DocumentHeaderKey.SupplierRegistryNum.ToString()] = document.Supplier.RegistryNum;
            newRow[DocumentHeaderKey.SupplierTaxIdentNum.ToString()] = document.Supplier.TaxIdentNum;
            // Defaults to an empty string, since a null nullable date cannot be cast to DateTime
            // for formatting.
            newRow[DocumentHeaderKey.DeliveryDate.ToString()] = "";
            if (document.DeliveryDate != null)
            {
                newRow[DocumentHeaderKey.DeliveryDate.ToString()] = ((DateTime)document.DeliveryDate).ToString("dd.MM.yyyy");
            }
            newRow[DocumentHeaderKey.SumTotal.ToString()] = document.SumTotal.ToString();
            newRow[DocumentHeaderKey.SumTotalVAT.ToString()] = document.SumTotalVAT.ToString();
            newRow[DocumentHeaderKey.IdPerson.ToString()] = document.OwnerUserFullName.ToString();
            newRow[FLD_CUR_USER_FULLNAME] = Program.UserSession.CurUser.FullName;
            table.Rows.Add(newRow);

            table.AcceptChanges();
        }

        /// <summary>
        /// Fills the inventory header with company, warehouse, the three commission members, the
        /// chairman and both user names.
        /// </summary>
        private static void FillInventoryHeaderTable(System.Data.DataTable table, Inventory document)
        {
            table.Clear();
            System.Data.DataRow newRow = table.NewRow();

            newRow[DataBaseConnectParam] = GetConnectionString();
            newRow[SyncConst.LocalDoc.DocNum] = document.DocNumber;
            newRow[SyncConst.LocalDoc.DocDate] = document.DocDate.ToString("dd.MM.yyyy");
            newRow[DocumentHeaderKey.CompanyName.ToString()] = document.Firm.FirmName;
            newRow[DocumentHeaderKey.CompanyJuridicalAddress.ToString()] = document.Firm.JuridicalAddress;
            newRow[DocumentHeaderKey.CompanyCertificateNum.ToString()] = document.Firm.CertificateNum;
            newRow[DocumentHeaderKey.CompanyPhones.ToString()] = document.Firm.Phones;
            newRow[DocumentHeaderKey.CompanyRegistryNum.ToString()] = document.Firm.RegistryNum;
            newRow[DocumentHeaderKey.CompanyTaxIdentNum.ToString()] = document.Firm.TaxIdentNum;
            newRow[DocumentHeaderKey.WarehouseName.ToString()] = document.Warehouse.WarehouseName;
            // The document properties spell Memeber while the header keys spell Member; each pair
            // maps one to one.
            newRow[DocumentHeaderKey.FirstMemberFullName.ToString()] = document.FirstMemeberFullName;
            newRow[DocumentHeaderKey.SecondMemberFullName.ToString()] = document.SecondMemeberFullName;
            newRow[DocumentHeaderKey.ThirdMemberFullName.ToString()] = document.ThirdMemeberFullName;
            newRow[DocumentHeaderKey.ChairmanFullName.ToString()] = document.ChairmanFullName;
            newRow[DocumentHeaderKey.IdPerson.ToString()] = document.OwnerUserFullName.ToString();
            newRow[FLD_CUR_USER_FULLNAME] = Program.UserSession.CurUser.FullName;
            table.Rows.Add(newRow);

            table.AcceptChanges();
        }

        /// <summary>
        /// Fills the discarding certificate header with only company, warehouse and user data.
        /// </summary>
        private static void FillDiscardingCertificateHeaderTable(System.Data.DataTable table, DiscardingCertificate document)
        {
            table.Clear();
            System.Data.DataRow newRow = table.NewRow();

            newRow[DataBaseConnectParam] = GetConnectionString();
            newRow[SyncConst.LocalDoc.DocNum] = document.DocNumber;
            newRow[SyncConst.LocalDoc.DocDate] = document.DocDate.ToString("dd.MM.yyyy");
            newRow[DocumentHeaderKey.CompanyName.ToString()] = document.Firm.FirmName;
            newRow[DocumentHeaderKey.CompanyJuridicalAddress.ToString()] = document.Firm.JuridicalAddress;
            newRow[DocumentHeaderKey.CompanyCertificateNum.ToString()] = document.Firm.CertificateNum;
            newRow[DocumentHeaderKey.CompanyPhones.ToString()] = document.Firm.Phones;
            newRow[DocumentHeaderKey.CompanyRegistryNum.ToString()] = document.Firm.RegistryNum;
            newRow[DocumentHeaderKey.CompanyTaxIdentNum.ToString()] = document.Firm.TaxIdentNum;
            newRow[DocumentHeaderKey.WarehouseName.ToString()] = document.Warehouse.WarehouseName;
            newRow[DocumentHeaderKey.IdPerson.ToString()] = document.OwnerUserFullName.ToString();
            newRow[FLD_CUR_USER_FULLNAME] = Program.UserSession.CurUser.FullName;
            table.Rows.Add(newRow);

            table.AcceptChanges();
        }

        /// <summary>
        /// Fills the header for any Bill, paid or to pay. The supplier columns come from the
        /// document's Company, and the expenditure columns are filled only for a BillToPay.
        /// </summary>
        private static void FillBillHeaderTable(System.Data.DataTable table, Bill document)
        {
            table.Clear();
            System.Data.DataRow newRow = table.NewRow();

            newRow[DataBaseConnectParam] = GetConnectionString();
            newRow[SyncConst.LocalDoc.DocNum] = document.DocNumber;
            newRow[SyncConst.LocalDoc.DocDate] = document.DocDate.ToString("dd.MM.yyyy");
            newRow[DocumentHeaderKey.CompanyName.ToString()] = document.Firm.FirmName;
            newRow[DocumentHeaderKey.CompanyJuridicalAddress.ToString()] = document.Firm.JuridicalAddress;
            newRow[DocumentHeaderKey.CompanyCertificateNum.ToString()] = document.Firm.CertificateNum;
            newRow[DocumentHeaderKey.CompanyPhones.ToString()] = document.Firm.Phones;
            newRow[DocumentHeaderKey.CompanyRegistryNum.ToString()] = document.Firm.RegistryNum;
            newRow[DocumentHeaderKey.CompanyTaxIdentNum.ToString()] = document.Firm.TaxIdentNum;
            newRow[DocumentHeaderKey.WarehouseName.ToString()] = document.Warehouse.WarehouseName;
            newRow[DocumentHeaderKey.SupplierName.ToString()] = document.Company.CompanyName;
            newRow[DocumentHeaderKey.SupplierSName.ToString()] = document.Company.CompanySName;
            newRow[DocumentHeaderKey.SupplierCertificateNum.ToString()] = document.Company.CertificateNum;
            newRow[DocumentHeaderKey.SupplierJuridicalAddress.ToString()] = document.Company.JuridicalAddress;
            newRow[DocumentHeaderKey.SupplierPhones.ToString()] = document.Company.Phones;
            newRow[DocumentHeaderKey.SupplierRegistryNum.ToString()] = document.Company.RegistryNum;
            newRow[DocumentHeaderKey.SupplierTaxIdentNum.ToString()] = document.Company.TaxIdentNum;

            // The as cast yields null for every Bill that is not a BillToPay, including BillPaid,
            // which then takes the empty branch.
            BillToPay billToPay = document as BillToPay;
            if (billToPay != null)
            {
                newRow[DocumentHeaderKey.ExpenditureNum.ToString()] = billToPay.ExpenditureNumber;
                // The expenditure number is always written for a bill to pay, but date and type
                // name need the loaded Expenditure object and are empty without it.
                if (billToPay.Expenditure == null)
                {
                    newRow[DocumentHeaderKey.ExpenditureDate.ToString()] = "";
                    newRow[FLD_PARENT_DOC_TYPE_NAME] = "";
                }
                else
                {
                    newRow[DocumentHeaderKey.ExpenditureDate.ToString()] = billToPay.Expenditure.DocDate.ToString("dd.MM.yyyy");
                    newRow[FLD_PARENT_DOC_TYPE_NAME] = DocumentHelper.GetDocName(billToPay.Expenditure.DocType);
                }
            }
            else
            {
                // Non BillToPay bills get empty strings for all three expenditure columns.
                newRow[DocumentHeaderKey.ExpenditureNum.ToString()] = "";
                newRow[DocumentHeaderKey.ExpenditureDate.ToString()] = "";
                newRow[FLD_PARENT_DOC_TYPE_NAME] = "";
            }
            // SumTotalWOVAT holds the document's Sum, so the header keys and document properties
            // are named differently for the same figure.
            newRow[DocumentHeaderKey.SumTotalWOVAT.ToString()] = document.Sum.ToString();
            newRow[DocumentHeaderKey.SumVAT.ToString()] = document.SumVAT.ToString();
            newRow[DocumentHeaderKey.SumTotal.ToString()] = document.SumTotal.ToString();
            newRow[DocumentHeaderKey.SumTotalVAT.ToString()] = document.SumTotalVAT.ToString();
            newRow[DocumentHeaderKey.IdPerson.ToString()] = document.OwnerUserFullName.ToString();
            newRow[FLD_CUR_USER_FULLNAME] = Program.UserSession.CurUser.FullName;
            table.Rows.Add(newRow);

            table.AcceptChanges();
        }

        /// <summary>
        /// Fills the expenditure header; the supplier columns come from Company and the parent
        /// columns from the optional Bill.
        /// </summary>
        private static void FillExpenditureHeaderTable(System.Data.DataTable table, Expenditure document)
        {
            table.Clear();
            System.Data.DataRow newRow = table.NewRow();

            newRow[DataBaseConnectParam] = GetConnectionString();
            newRow[SyncConst.LocalDoc.DocNum] = document.DocNumber;
            newRow[SyncConst.LocalDoc.DocDate] = document.DocDate.ToString("dd.MM.yyyy");
            newRow[DocumentHeaderKey.CompanyName.ToString()] = document.Firm.FirmName;
            newRow[DocumentHeaderKey.CompanyJuridicalAddress.ToString()] = document.Firm.JuridicalAddress;
            newRow[DocumentHeaderKey.CompanyCertificateNum.ToString()] = document.Firm.CertificateNum;
            newRow[DocumentHeaderKey.CompanyPhones.ToString()] = document.Firm.Phones;
            newRow[DocumentHeaderKey.CompanyRegistryNum.ToString()] = document.Firm.RegistryNum;
            newRow[DocumentHeaderKey.CompanyTaxIdentNum.ToString()] = document.Firm.TaxIdentNum;
            newRow[DocumentHeaderKey.WarehouseName.ToString()] = document.Warehouse.WarehouseName;
            newRow[DocumentHeaderKey.SupplierName.ToString()] = document.Company.CompanyName;
            newRow[DocumentHeaderKey.SupplierSName.ToString()] = document.Company.CompanySName;
            newRow[DocumentHeaderKey.SupplierCertificateNum.ToString()] = document.Company.CertificateNum;
            newRow[DocumentHeaderKey.SupplierJuridicalAddress.ToString()] = document.Company.JuridicalAddress;
            newRow[DocumentHeaderKey.SupplierPhones.ToString()] = document.Company.Phones;
            newRow[DocumentHeaderKey.SupplierRegistryNum.ToString()] = document.Company.RegistryNum;
            newRow[DocumentHeaderKey.SupplierTaxIdentNum.ToString()] = document.Company.TaxIdentNum;
            // Without a bill the three parent columns are empty; otherwise its number, date and
            // type name fill them.
            if (document.Bill == null)
            {
                newRow[DocumentHeaderKey.BillNum.ToString()] = "";
                newRow[DocumentHeaderKey.BillDate.ToString()] = "";
                newRow[FLD_PARENT_DOC_TYPE_NAME] = "";
            }
            else
            {
                newRow[DocumentHeaderKey.BillNum.ToString()] = document.BillNumber;
                newRow[DocumentHeaderKey.BillDate.ToString()] = document.Bill.DocDate;
                newRow[FLD_PARENT_DOC_TYPE_NAME] = DocumentHelper.GetDocName(document.Bill.DocType);
            }
            newRow[DocumentHeaderKey.SumTotalWOVAT.ToString()] = document.Sum.ToString();
            newRow[DocumentHeaderKey.SumVAT.ToString()] = document.SumVAT.ToString();
            newRow[DocumentHeaderKey.SumTotal.ToString()] = document.SumTotal.ToString();
            newRow[DocumentHeaderKey.SumTotalVAT.ToString()] = document.SumTotalVAT.ToString();
            newRow[DocumentHeaderKey.IdPerson.ToString()] = document.OwnerUserFullName.ToString();
            newRow[FLD_CUR_USER_FULLNAME] = Program.UserSession.CurUser.FullName;
            table.Rows.Add(newRow);

            table.AcceptChanges();
        }

        /// <summary>
        /// Fills the expenditure refund header; the supplier columns come from Company and the
        /// parent columns from the optional Invoice.
        /// </summary>
        private static void FillExpenditureRefundHeaderTable(System.Data.DataTable table, ExpenditureRefund document)
        {
            table.Clear();
            System.Data.DataRow newRow = table.NewRow();

            newRow[DataBaseConnectParam] = GetConnectionString();
            newRow[SyncConst.LocalDoc.DocNum] = document.DocNumber;
            newRow[SyncConst.LocalDoc.DocDate] = document.DocDate.ToString("dd.MM.yyyy");
            newRow[DocumentHeaderKey.CompanyName.ToString()] = document.Firm.FirmName;
            newRow[DocumentHeaderKey.CompanyJuridicalAddress.ToString()] = document.Firm.JuridicalAddress;
            newRow[DocumentHeaderKey.CompanyCertificateNum.ToString()] = document.Firm.CertificateNum;
            newRow[DocumentHeaderKey.CompanyPhones.ToString()] = document.Firm.Phones;
            newRow[DocumentHeaderKey.CompanyRegistryNum.ToString()] = document.Firm.RegistryNum;
            newRow[DocumentHeaderKey.CompanyTaxIdentNum.ToString()] = document.Firm.TaxIdentNum;
            newRow[DocumentHeaderKey.WarehouseName.ToString()] = document.Warehouse.WarehouseName;
            newRow[DocumentHeaderKey.SupplierName.ToString()] = document.Company.CompanyName;
            newRow[DocumentHeaderKey.SupplierSName.ToString()] = document.Company.CompanySName;
            newRow[DocumentHeaderKey.SupplierCertificateNum.ToString()] = document.Company.CertificateNum;
            newRow[DocumentHeaderKey.SupplierJuridicalAddress.ToString()] = document.Company.JuridicalAddress;
            newRow[DocumentHeaderKey.SupplierPhones.ToString()] = document.Company.Phones;
            newRow[DocumentHeaderKey.SupplierRegistryNum.ToString()] = document.Company.RegistryNum;
            newRow[DocumentHeaderKey.SupplierTaxIdentNum.ToString()] = document.Company.TaxIdentNum;
            // Without a parent invoice the three parent columns are empty strings.
            if (document.Invoice == null)
            {
                newRow[DocumentHeaderKey.InvoiceNum.ToString()] = "";
                newRow[DocumentHeaderKey.InvoiceDate.ToString()] = "";
                newRow[FLD_PARENT_DOC_TYPE_NAME] = "";
            }
            else
            {
                newRow[DocumentHeaderKey.InvoiceNum.ToString()] = document.InvoiceNumber;
                newRow[DocumentHeaderKey.InvoiceDate.ToString()] = document.Invoice.DocDate;
                newRow[FLD_PARENT_DOC_TYPE_NAME] = DocumentHelper.GetDocName(document.Invoice.DocType);
            }
            newRow[DocumentHeaderKey.SumTotalWOVAT.ToString()] = document.Sum.ToString();
            newRow[DocumentHeaderKey.SumVAT.ToString()] = document.SumVAT.ToString();
            newRow[DocumentHeaderKey.SumTotal.ToString()] = document.SumTotal.ToString();
            newRow[DocumentHeaderKey.SumTotalVAT.ToString()] = document.SumTotalVAT.ToString();
            newRow[DocumentHeaderKey.IdPerson.ToString()] = document.OwnerUserFullName.ToString();
            newRow[FLD_CUR_USER_FULLNAME] = Program.UserSession.CurUser.FullName;
            table.Rows.Add(newRow);

            table.AcceptChanges();
        }

        /// <summary>
        /// Fills the relocation header from its source and target warehouses and users; the parent
        /// columns come from the optional Invoice.
        /// </summary>
        private static void FillRelocationHeaderTable(System.Data.DataTable table, Relocation document)
        {
            table.Clear();
            System.Data.DataRow newRow = table.NewRow();

            newRow[DataBaseConnectParam] = GetConnectionString();
            newRow[SyncConst.LocalDoc.DocNum] = document.DocNumber;
            newRow[SyncConst.LocalDoc.DocDate] = document.DocDate.ToString("dd.MM.yyyy");
            newRow[DocumentHeaderKey.CompanyName.ToString()] = document.Firm.FirmName;
            newRow[DocumentHeaderKey.CompanyJuridicalAddress.ToString()] = document.Firm.JuridicalAddress;
            newRow[DocumentHeaderKey.CompanyCertificateNum.ToString()] = document.Firm.CertificateNum;
            newRow[DocumentHeaderKey.CompanyPhones.ToString()] = document.Firm.Phones;
            newRow[DocumentHeaderKey.CompanyRegistryNum.ToString()] = document.Firm.RegistryNum;
            newRow[DocumentHeaderKey.CompanyTaxIdentNum.ToString()] = document.Firm.TaxIdentNum;
            // Both warehouses are dereferenced without a null check, so a relocation must have
            // both set before printing.
            newRow[DocumentHeaderKey.SourceWarehouseName.ToString()] = document.SourceWarehouse.WarehouseName;
            newRow[DocumentHeaderKey.TargetWarehouseName.ToString()] = document.TargetWarehouse.WarehouseName;
            newRow[DocumentHeaderKey.SourceUserName.ToString()] = document.SourceUserFullName;
            newRow[DocumentHeaderKey.TargetUserName.ToString()] = document.TargetUserFullName;
            if (document.Invoice == null)
            {
                newRow[DocumentHeaderKey.InvoiceNum.ToString()] = "";
                newRow[DocumentHeaderKey.InvoiceDate.ToString()] = "";
                newRow[FLD_PARENT_DOC_TYPE_NAME] = "";
            }
            else
            {
                newRow[DocumentHeaderKey.InvoiceNum.ToString()] = document.InvoiceNumber;
                newRow[DocumentHeaderKey.InvoiceDate.ToString()] = document.Invoice.DocDate;
                newRow[FLD_PARENT_DOC_TYPE_NAME] = DocumentHelper.GetDocName(document.Invoice.DocType);
            }
            newRow[DocumentHeaderKey.SumTotal.ToString()] = document.SumTotal.ToString();
            newRow[DocumentHeaderKey.SumTotalVAT.ToString()] = document.SumTotalVAT.ToString();
            newRow[DocumentHeaderKey.IdPerson.ToString()] = document.OwnerUserFullName.ToString();
            newRow[FLD_CUR_USER_FULLNAME] = Program.UserSession.CurUser.FullName;
            table.Rows.Add(newRow);

            table.AcceptChanges();
        }

        /// <summary>
        /// Fills the cash in order header: cash order fields, payment mode, tax group, total with
        /// VAT, parent document and the total spelled in words.
        /// </summary>
        private static void FillCashInOrderHeaderTable(System.Data.DataTable table, CashInOrder document)
        {
            table.Clear();
            System.Data.DataRow newRow = table.NewRow();

            newRow[DataBaseConnectParam] = GetConnectionString();
            newRow[SyncConst.LocalDoc.DocNum] = document.DocNumber;
            newRow[SyncConst.LocalDoc.DocDate] = document.DocDate.ToString("dd.MM.yyyy");
            newRow[DocumentHeaderKey.CompanyName.ToString()] = document.Firm.FirmName;
            newRow[DocumentHeaderKey.CompanyJuridicalAddress.ToString()] = document.Firm.JuridicalAddress;
            newRow[DocumentHeaderKey.CompanyCertificateNum.ToString()] = document.Firm.CertificateNum;
            newRow[DocumentHeaderKey.CompanyPhones.ToString()] = document.Firm.Phones;
            newRow[DocumentHeaderKey.CompanyRegistryNum.ToString()] = document.Firm.RegistryNum;
            newRow[DocumentHeaderKey.CompanyTaxIdentNum.ToString()] = document.Firm.TaxIdentNum;
            newRow[DocumentHeaderKey.SupplierName.ToString()] = document.Company.CompanyName;
            newRow[DocumentHeaderKey.SupplierSName.ToString()] = document.Company.CompanySName;
            newRow[DocumentHeaderKey.SupplierCertificateNum.ToString()] = document.Company.CertificateNum;
            newRow[DocumentHeaderKey.SupplierJuridicalAddress.ToString()] = document.Company.JuridicalAddress;
            newRow[DocumentHeaderKey.SupplierPhones.ToString()] = document.Company.Phones;
            newRow[DocumentHeaderKey.SupplierRegistryNum.ToString()] = document.Company.RegistryNum;
            newRow[DocumentHeaderKey.SupplierTaxIdentNum.ToString()] = document.Company.TaxIdentNum;
            newRow[DocumentHeaderKey.CashOrderNum.ToString()] = document.CashOrderNum;
            newRow[DocumentHeaderKey.CashOrderLoroAccount.ToString()] = document.LoroAccount;
            newRow[DocumentHeaderKey.CashOrderTransactionPerson.ToString()] = document.TransactionPerson;
            newRow[DocumentHeaderKey.CashOrderAttachment.ToString()] = document.Attachment;
            // The payment mode enum is stored as its numeric value in text, so a template compares
            // against numbers, not names.
            newRow[DocumentHeaderKey.PaymentModeType.ToString()] = ((int)document.PaymentModeType).ToString();
            newRow[DocumentHeaderKey.TaxGrpName.ToString()] = document.TaxGrp.TaxGrpName;
            newRow[DocumentHeaderKey.TaxGrpRate.ToString()] = document.TaxGrp.TaxGrpRate.ToString();
            newRow[DocumentHeaderKey.SumTotalVAT.ToString()] = document.SumTotalVAT.ToString();
            newRow[DocumentHeaderKey.IdPerson.ToString()] = document.OwnerUserFullName.ToString();
            newRow[FLD_CUR_USER_FULLNAME] = Program.UserSession.CurUser.FullName;
            // Without a parent document the three parent columns are empty strings.
            if (document.ParentDocument == null)
            {
                newRow[DocumentHeaderKey.ParentDocNum.ToString()] = "";
                newRow[DocumentHeaderKey.ParentDocDate.ToString()] = "";
                newRow[FLD_PARENT_DOC_TYPE_NAME] = "";
            }
            else
            {
                newRow[DocumentHeaderKey.ParentDocNum.ToString()] = document.ParentDocNumber;
                newRow[DocumentHeaderKey.ParentDocDate.ToString()] = document.ParentDocument.DocDate;
                newRow[FLD_PARENT_DOC_TYPE_NAME] = DocumentHelper.GetDocName(document.ParentDocument.DocType);
            }
            // A new converter is built for each print and spells SumTotalVAT in words using
            // DigitUa and the UAH currency description.
            MoneyConverter moneyConverter = new MoneyConverter(new DigitUa());
            newRow[FLD_TOTAL_SUM_VAT_SPELLED] = moneyConverter.Spell(document.SumTotalVAT, CurrencyDescription.UAH);
            table.Rows.Add(newRow);

            table.AcceptChanges();
        }

        /// <summary>
        /// Fills the cash out order header exactly like the cash in one, adding the by-document
        /// column.
        /// </summary>
        private static void FillCashOutOrderHeaderTable(System.Data.DataTable table, CashOutOrder document)
        {
            table.Clear();
            System.Data.DataRow newRow = table.NewRow();

            newRow[DataBaseConnectParam] = GetConnectionString();
            newRow[SyncConst.LocalDoc.DocNum] = document.DocNumber;
            newRow[SyncConst.LocalDoc.DocDate] = document.DocDate.ToString("dd.MM.yyyy");
            newRow[DocumentHeaderKey.CompanyName.ToString()] = document.Firm.FirmName;
            newRow[DocumentHeaderKey.CompanyJuridicalAddress.ToString()] = document.Firm.JuridicalAddress;
            newRow[DocumentHeaderKey.CompanyCertificateNum.ToString()] = document.Firm.CertificateNum;
            newRow[DocumentHeaderKey.CompanyPhones.ToString()] = document.Firm.Phones;
            newRow[DocumentHeaderKey.CompanyRegistryNum.ToString()] = document.Firm.RegistryNum;
            newRow[DocumentHeaderKey.CompanyTaxIdentNum.ToString()] = document.Firm.TaxIdentNum;
            newRow[DocumentHeaderKey.SupplierName.ToString()] = document.Company.CompanyName;
            newRow[DocumentHeaderKey.SupplierSName.ToString()] = document.Company.CompanySName;
            newRow[DocumentHeaderKey.SupplierCertificateNum.ToString()] = document.Company.CertificateNum;
            newRow[DocumentHeaderKey.SupplierJuridicalAddress.ToString()] = document.Company.JuridicalAddress;
            newRow[DocumentHeaderKey.SupplierPhones.ToString()] = document.Company.Phones;
            newRow[DocumentHeaderKey.SupplierRegistryNum.ToString()] = document.Company.RegistryNum;
            newRow[DocumentHeaderKey.SupplierTaxIdentNum.ToString()] = document.Company.TaxIdentNum;
            newRow[DocumentHeaderKey.CashOrderNum.ToString()] = document.CashOrderNum;
            newRow[DocumentHeaderKey.CashOrderLoroAccount.ToString()] = document.LoroAccount;
            newRow[DocumentHeaderKey.CashOrderTransactionPerson.ToString()] = document.TransactionPerson;
            newRow[DocumentHeaderKey.CashOrderAttachment.ToString()] = document.Attachment;
            newRow[DocumentHeaderKey.PaymentModeType.ToString()] = ((int)document.PaymentModeType).ToString();
            // Only the cash out header has this column, so this assignment cannot be shared with
            // the cash in fill.
            newRow[DocumentHeaderKey.CashOrderByDocument.ToString()] = document.ByDocument;
            newRow[DocumentHeaderKey.TaxGrpName.ToString()] = document.TaxGrp.TaxGrpName;
            newRow[DocumentHeaderKey.TaxGrpRate.ToString()] = document.TaxGrp.TaxGrpRate.ToString();
            newRow[DocumentHeaderKey.SumTotalVAT.ToString()] = document.SumTotalVAT.ToString();
            newRow[DocumentHeaderKey.IdPerson.ToString()] = document.OwnerUserFullName.ToString();
            newRow[FLD_CUR_USER_FULLNAME] = Program.UserSession.CurUser.FullName;
            if (document.ParentDocument == null)
            {
                newRow[DocumentHeaderKey.ParentDocNum.ToString()] = "";
                newRow[DocumentHeaderKey.ParentDocDate.ToString()] = "";
                newRow[FLD_PARENT_DOC_TYPE_NAME] = "";
            }
            else
            {
                newRow[DocumentHeaderKey.ParentDocNum.ToString()] = document.ParentDocNumber;
                newRow[DocumentHeaderKey.ParentDocDate.ToString()] = document.ParentDocument.DocDate;
                newRow[FLD_PARENT_DOC_TYPE_NAME] = DocumentHelper.GetDocName(document.ParentDocument.DocType);
            }
            MoneyConverter moneyConverter = new MoneyConverter(new DigitUa());
            newRow[FLD_TOTAL_SUM_VAT_SPELLED] = moneyConverter.Spell(document.SumTotalVAT, CurrencyDescription.UAH);
            table.Rows.Add(newRow);

            table.AcceptChanges();
        }

        /// <summary>
        /// Fills the tax bill header. Supplier data comes from the tax bill's own Company
        /// properties rather than a company object, and the warehouse is the primary one.
        /// </summary>
        private static void FillTaxBillHeaderTable(System.Data.DataTable table, TaxBill document)
        {
            table.Clear();
            System.Data.DataRow newRow = table.NewRow();

            newRow[DataBaseConnectParam] = GetConnectionString();
            newRow[SyncConst.LocalDoc.DocNum] = document.DocNumber;
            newRow[SyncConst.LocalDoc.DocDate] = document.DocDate.ToString("dd.MM.yyyy");
            newRow[DocumentHeaderKey.CompanyName.ToString()] = document.Firm.FirmName;
            newRow[DocumentHeaderKey.CompanyJuridicalAddress.ToString()] = document.Firm.JuridicalAddress;
            newRow[DocumentHeaderKey.CompanyCertificateNum.ToString()] = document.Firm.CertificateNum;
            newRow[DocumentHeaderKey.CompanyPhones.ToString()] = document.Firm.Phones;
            newRow[DocumentHeaderKey.CompanyRegistryNum.ToString()] = document.Firm.RegistryNum;
            newRow[DocumentHeaderKey.CompanyTaxIdentNum.ToString()] = document.Firm.TaxIdentNum;
            // The tax bill names its warehouse PrimaryWarehouse; it still fills the common
            // WarehouseName column.
            newRow[DocumentHeaderKey.WarehouseName.ToString()] = document.PrimaryWarehouse.WarehouseName;
            // The tax bill header has no short supplier name column, so no short name is written.
            newRow[DocumentHeaderKey.SupplierName.ToString()] = document.CompanyName;
            newRow[DocumentHeaderKey.SupplierCertificateNum.ToString()] = document.CompanyCertificateNum;
            newRow[DocumentHeaderKey.SupplierJuridicalAddress.ToString()] = document.CompanyJuridicalAddress;
            newRow[DocumentHeaderKey.SupplierPhones.ToString()] = document.CompanyPhones;
            newRow[DocumentHeaderKey.SupplierRegistryNum.ToString()] = document.CompanyRegistryNum;
            newRow[DocumentHeaderKey.SupplierTaxIdentNum.ToString()] = document.CompanyTaxIdentNum;

            if (document.ParentDocument == null)
            {
                newRow[DocumentHeaderKey.ParentDocNum.ToString()] = "";
                newRow[DocumentHeaderKey.ParentDocDate.ToString()] = "";
                newRow[FLD_PARENT_DOC_TYPE_NAME] = "";
            }
            else
            {
                newRow[DocumentHeaderKey.ParentDocNum.ToString()] = document.ParentDocNumber;
                newRow[DocumentHeaderKey.ParentDocDate.ToString()] = document.ParentDocDate;
                newRow[FLD_PARENT_DOC_TYPE_NAME] = DocumentHelper.GetDocName(document.ParentDocument.DocType);
            }
            newRow[DocumentHeaderKey.SumTotalWOVAT.ToString()] = document.Sum.ToString();
            newRow[DocumentHeaderKey.SumVAT.ToString()] = document.SumVAT.ToString();
            newRow[DocumentHeaderKey.SumTotal.ToString()] = document.SumTotal.ToString();
            newRow[DocumentHeaderKey.SumTotalVAT.ToString()] = document.SumTotalVAT.ToString();
            newRow[DocumentHeaderKey.DiscountSum.ToString()] = document.DiscountSum.ToString();
            newRow[DocumentHeaderKey.RefundPackageSum.ToString()] = document.RefundPackageSum.ToString();
            newRow[DocumentHeaderKey.ParentPaymentDocNum.ToString()] = document.ParentPaymentDocNum;
            // The parent payment date is optional; when set, it is formatted like the other dates.
            if (document.ParentPaymentDocDate == null)
            {
                newRow[DocumentHeaderKey.ParentPaymentDocDate.ToString()] = "";
            }
            else
            {
                newRow[DocumentHeaderKey.ParentPaymentDocDate.ToString()] = document.ParentPaymentDocDate.Value.ToString("dd.MM.yyyy");
            }
            // The payment account type, like the payment mode in the cash orders, is stored as its
            // numeric enum value in text.
            newRow[DocumentHeaderKey.PaymentAccount.ToString()] = ((int)document.PaymentAccountType).ToString();
            newRow[DocumentHeaderKey.IdPerson.ToString()] = document.OwnerUserFullName.ToString();
            newRow[FLD_CUR_USER_FULLNAME] = Program.UserSession.CurUser.FullName;
            table.Rows.Add(newRow);

            table.AcceptChanges();
        }

        /// <summary>
        /// Builds one row per ingredient of every article that has a composition card. The card
        /// fields, the default pack's price at the given level, the tax rate and the portion count
        /// repeat in each row of that article. Articles without a card add no rows, so an array
        /// holding only such articles leaves the table empty.
        /// </summary>
        private static void FillComposCardTable(System.Data.DataTable table, Art[] artList,
            PrcLevel prcLevel, int portionCount)
        {
            // Zero or negative portion counts are rejected before the table is touched.
            if (portionCount < 1)
            {
                throw new ArgumentOutOfRangeException("portionCount must be more than 0");
            }
            // Clear removes earlier rows. If an exception follows, rows of articles handled before
            // it stay in the table, but the caller never reaches printing.
            table.Clear();
            foreach (Art art in artList)
            {
                if (art.ComposCard != null)
                {
                    // Packs are loaded for each article with a card; only the first pack flagged
                    // as default is used, and the loop stops there.
                    Pack[] packList = art.LoadPacks();
                    bool defaultPackExist = false;
                    Money? prcPrice = null;
                    foreach (Pack pack in packList)
                    {
                        if (pack.IsDefault)
                        {
                            // The default pack's price at the given level is copied into every row
                            // of this article; a missing price throws a DocumentException naming
                            // the article, pack and level.
                            prcPrice = pack.LoadPackPrice(prcLevel);
                            if (prcPrice == null)
                            {
                                throw new DocumentException(String.Format(CultureStrings.PackPriceNotFoundOnPrcLevel, art.ArtName, pack.PackName, prcLevel.PrcLevelID));
                            }
                            defaultPackExist = true;
                            break;
                        }
                    }
                    // An article whose packs include no default one also throws, so every article
                    // with a card needs both a default pack and a price at the level.
                    if (!defaultPackExist)
                    {
                        throw new DocumentException(String.Format(CultureStrings.DefaultPackNotFound, art.ArtName));
                    }
                    // Ingredients are loaded from the card; a card without ingredients adds no
                    // rows for its article.
                    ComposIngr[] composIngrList = art.ComposCard.LoadComposIngr();
                    foreach (ComposIngr composIngr in composIngrList)
                    {
                        System.Data.DataRow newRow = table.NewRow();
                        newRow[SyncConst.ComposCard.ComposCardID] = art.ComposCard.CardID;
                        newRow[SyncConst.ComposCard.Taste] = art.ComposCard.Taste;
                        newRow[SyncConst.ComposCard.Appearence] = art.ComposCard.Appearence;
                        newRow[SyncConst.ComposCard.NormMB] = art.ComposCard.NormMB;
                        newRow[SyncConst.ComposCard.NormFX] = art.ComposCard.NormFX;
                        newRow[SyncConst.ComposCard.ComposCardNum] = art.ComposCard.CardNum;
                        newRow[SyncConst.ComposCard.NormFX] = art.ComposCard.NormFX;
                        newRow[SyncConst.ComposCard.CardComment] = art.ComposCard.Comment;
                        newRow[SyncConst.ComposCard.Production] = art.ComposCard.Production;
                        newRow[SyncConst.ComposCard.Feature] = art.ComposCard.Feature;
                        newRow[SyncConst.ComposCard.MenuWeight] = art.ComposCard.MenuWeight;
                        newRow[SyncConst.ComposCard.ComposCardDate] = art.ComposCard.CardDate.ToString("dd.MM.yyyy");
                        // prcPrice has a value here, because a null price threw above and reaching
                        // this line requires the default pack loop to have set it.
                        newRow[SyncConst.PackPrc.PackPrice] = prcPrice.Value.Amount;
                        newRow[SyncConst.ART.ArtName] = art.ArtName;
                        newRow[SyncConst.TaxGrp.TaxGrpRate] = art.TaxGrp.TaxGrpRate.Amount;
                        // Every row gets the same portion count, so the template reads it from any
                        // row of the group.
                        newRow[COMPOSCARD_PORTION_COUNT] = portionCount;
                        newRow[SyncConst.ComposIngr.ComposCardID] = composIngr.CardID;
                        newRow[SyncConst.ComposIngr.ComposIngrID] = composIngr.IngrID;
                        newRow[COMPOSCARD_INGR_NAME] = composIngr.Art.ArtName;
                        // Weights are scaled by 100000 to fit the integer columns; a fractional
                        // net weight of 0.125 is stored as 12500, and a template has to divide by
                        // 100000 to show it.
                        newRow[SyncConst.ComposIngr.NetWeight] = composIngr.NetWeight * 100000;
                        newRow[SyncConst.ComposIngr.GrossWeight] = composIngr.GrossWeight * 100000;
                        newRow[SyncConst.ComposIngr.Weight] = composIngr.Weight * 100000;
                        newRow[SyncConst.ComposIngr.PurchPrice] = composIngr.PurchPrice.Amount;
                        newRow[SyncConst.Unit.UnitName] = composIngr.Unit.UnitName;
                        table.Rows.Add(newRow);
                    }
                }
            }
            table.AcceptChanges();
        }
        #endregion

        #region print design methods
        /// <summary>
        /// Окно печати/предпросмотра документа
        /// </summary>
        /// <param name="parentForm">Родительское окно формы</param>
        /// <param name="docHeader">Таблица заголовка документа</param>
        /// <param name="docItems">Таблица позиций документа</param>
        /// <param name="fileName">Путь к файлу шаблона отчета</param>
        private static void PrintDocument(Form parentForm, DataTable docHeader, DataTable docItems, string fileName)
        {
            // InitDocReport returns the same static instance, so this assignment leaves the field
            // unchanged. If the template file is absent, the exception passes through and the
            // finally block still clears the shared report.
            try
            {
                report = InitDocReport(parentForm, docHeader, docItems, fileName);
                report.ShowReport();
            }
            finally
            {
                // Clearing datasets and report after every run, successful or not, leaves the
                // shared instance empty for the next Print or Design call.
                report.ClearDatasets();
                report.ClearReport();
            }
        }
        /// <summary>
        /// Same set-up as PrintDocument, but opens the designer on the loaded template instead of
        /// showing the report.
        /// </summary>
        private static void DesignDocument(Form parentForm, DataTable docHeader, DataTable docItems, string fileName)
        {
            try
            {
                report = InitDocReport(parentForm, docHeader, docItems, fileName);
                report.DesignReport();
            }
            finally
            {
                report.ClearDatasets();
                report.ClearReport();
            }
        }

        /// <summary>
        /// Shows a composition or production card from the flat card table, clearing the shared
        /// report afterwards even on failure.
        /// </summary>
        private static void PrintComposCard(Form parentForm, DataTable cardTable, string fileName)
        {
            try
            {
                report = InitComposCardReport(parentForm, cardTable, fileName);
                report.ShowReport();
            }
            finally
            {
                report.ClearDatasets();
                report.ClearReport();
            }
        }

        /// <summary>
        /// Opens the card template in the designer with the card table bound, clearing the shared
        /// report when the designer returns or fails.
        /// </summary>
        private static void DesignComposCard(Form parentForm, DataTable cardTable, string fileName)
        {
            try
            {
                report = InitComposCardReport(parentForm, cardTable, fileName);
                report.DesignReport();
            }
            finally
            {
                report.ClearDatasets();
                report.ClearReport();
            }
        }
        #endregion

        #region init report methods

        /// <summary> Инициализация отчета </summary>
        /// <param name="parentForm">Объект представляет форму где активизирован объект компонента печати</param>
        /// <param name="docHeader">Таблица заголовка документа, передаваемая в переменные отчета</param>
        /// <param name="docItems">Таблица позиций документа, привязываемая к бэнду отчета</param>
        /// <param name="fileName">Путь к файлу шаблона отчета</param>
        private static FastReport.TfrxReportClass InitDocReport(Form parentForm, DataTable docHeader, DataTable docItems, string fileName)
        {
            // Checks the template first, so a missing file throws FileNotFoundException before the
            // shared report is touched.
            if (!File.Exists(fileName))
            {
                throw new FileNotFoundException(CultureStrings.ReportFileNotFound);
            }

            // Clears whatever an earlier run left loaded before reusing the static report object.
            report.ClearReport();
            // Hands the report component the parent form's window handle as a 32-bit integer;
            // reading Handle creates the window handle if the form lacks one.
            report.MainWindowHandle = parentForm.Handle.ToInt32();
            // The language resources are loaded before the template, on every run.
            report.Resources.LoadLanguageResourcesFromFile(DefaultSettings.FastReportLanguageFilename);
            report.LoadReportFromFile(fileName);

            // Only this run's items table is left in the shared dataset, so a table bound by an
            // earlier run does not linger.
            dataset.Tables.Clear();
            dataset.Tables.Add(docItems);
            dataset.BindToReport(report);
            // The items table is bound by its table name to the band named
            // DOC_ITEMS_MASTERDATA_NAME.
            dataset.BindTableToBand(docItems.TableName, report, DOC_ITEMS_MASTERDATA_NAME);

            // Header columns are not bound as a dataset; each becomes a report variable in the
            // Document category, in column order.
            foreach (System.Data.DataColumn column in docHeader.Columns)
            {
                // Deleting the name and then adding it means the variable ends up with this run's
                // value whether or not the loaded template already defined it.
                report.DeleteVariable(column.ColumnName);
                // With no header row, as in the Design methods, every variable is just a line
                // break.
                string parameter = Environment.NewLine;
                if (docHeader.Rows.Count > 0)
                {
                    // The cell value is concatenated with a line break; a DocNum of 15 becomes 15
                    // followed by a line break, and a DBNull cell, whose text is empty, becomes
                    // only the line break.
                    parameter = docHeader.Rows[0][column.ColumnName] + Environment.NewLine;
                }
                report.AddVariable("Document", column.ColumnName, parameter);
            }
            return report;
        }

        private static FastReport.TfrxReportClass InitComposCardReport(Form parentForm, DataTable cardTable, string fileName)
        {
            // Same set-up as InitDocReport, but with no header variables; everything the card
            // templates show comes from the bound card table.
            if (!File.Exists(fileName))
            {
                throw new FileNotFoundException(CultureStrings.ReportFileNotFound);
            }

            report.ClearReport();
            report.MainWindowHandle = parentForm.Handle.ToInt32();
            report.Resources.LoadLanguageResourcesFromFile(DefaultSettings.FastReportLanguageFilename);
            report.LoadReportFromFile(fileName);
            // Unlike InitDocReport, this also clears the report's datasets after loading the
            // template, before the card table is bound.
            report.ClearDatasets();

            dataset.Tables.Clear();
            dataset.Tables.Add(cardTable);
            dataset.BindToReport(report);
            // The one card table is bound twice, to the group header band and to the master data
            // band, so both read the same ingredient rows.
            dataset.BindTableToBand(cardTable.TableName, report, COMPOSCARD_GROUP_HEADER_NAME);
            dataset.BindTableToBand(cardTable.TableName, report, COMPOSCARD_MASTERDATA_NAME);

            return report;
        }

        /// <summary>
        /// Заполняет информацию для подключения к БД
        /// </summary>
        private static string GetConnectionString()
        {
            // Settings are loaded anew on each call, so the string follows the current database
            // settings.
            DBParam dbParam = DBSettings.GetUniqueInstance().LoadDBSettings();
            // Both SQL Server types share one OLE DB string: password, login, database name as
            // Initial Catalog and server location as Data Source.
            if (dbParam.DBType == DBType.MSSQL || dbParam.DBType == DBType.MSSQL2000)
            {
                string connect = "Provider=SQLOLEDB.1;Password={0};" +
                                    "Persist Security Info=True;" +
                                    "User ID={1};" +
                                    "Initial Catalog={2};" +
                                    "Data Source={3}";
                return String.Format(connect, dbParam.Password, dbParam.Login, dbParam.DBName, dbParam.ServerLocation);
            }
            else if (dbParam.DBType == DBType.ORACLE)
            {
                // For Oracle the database name fills Data Source and the server location is not
                // used.
                string connect = "Provider=OraOLEDB.Oracle.1;Password={0};" +
                                    "Persist Security Info=True;" +
                                    "User ID={1};" +
                                    "Data Source={2}";
                return String.Format(connect, dbParam.Password, dbParam.Login, dbParam.DBName);
            }
            else if (dbParam.DBType == DBType.PostgreSQL || dbParam.DBType == DBType.Firebird || dbParam.DBType == DBType.MySql)
            {
                // The other DBMS the connection form offers: their ADO.NET providers' strings (PostgreSQL's as the
                // report builder's DBConnection); the server location is host[:port].
                string[] location = dbParam.ServerLocation.Split(':');
                // ServerLocation is split on colons: dbhost:5433 gives host dbhost and the suffix
                // ;Port=5433, while a bare dbhost gives no port part. Only the first two parts are
                // read.
                string port = location.Length > 1 ? ";Port=" + location[1] : "";
                // The chained conditional picks the key names for each of the three types, and all
                // three take the same five arguments in the same order.
                string connect = dbParam.DBType == DBType.PostgreSQL ? "Host={0}{1};Username={2};Password={3};Database={4}"
                    : dbParam.DBType == DBType.Firebird ? "DataSource={0}{1};User={2};Password={3};Database={4}"
                    : "Server={0}{1};Uid={2};Pwd={3};Database={4}";
                return String.Format(connect, location[0], port, dbParam.Login, dbParam.Password, dbParam.DBName);
            }
            // Any other database type is logged as an error and yields an empty string, so the
            // header's connection variable holds only a line break.
            QuaneRen.Globals.Log.Write(String.Format(CultureStrings.UnknownReportDBType, dbParam.DBType), QuaneRen.Globals.Log.MessageType.Error, null);
            return "";
        }
        #endregion
        /// <summary>
        /// Объект отвечает за формирование отчетов
        /// </summary>
        private static FastReport.TfrxReportClass report = new FastReport.TfrxReportClass();
        /// <summary>
        /// Single dataset shared by all runs alongside the static report; InitDocReport and
        /// InitComposCardReport clear its tables and add the current one before binding.
        /// </summary>
        private static FrxDataSet dataset = new FrxDataSet();
    }
}
