/*
 * Builds the controls of the cash profile editor: a tree of switchable cash parameters, a grid of
 * numeric cash parameters, a tree of display color pairs, a column size grid and a table of
 * default colors. Each builder fills its control from a fixed list written out in order. The
 * numeric grid gets its rows from an integer key/value/description DataTable. Both grids rely on
 * the table name in cashPvgNumericalParametersTableName and on the shared key, value and
 * description column name fields, because their table styles only attach when those names match.
 * Both grids then switch off row insertion through the form's BindingContext, which needs their
 * DataSource assigned first.
 */
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.Views;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.SAManager.Domain;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using System;
using System.Collections;
using System.Windows.Forms;
using System.Data;
using System.Drawing;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
	/// <summary>
	/// Summary description for UpdateCashProfileForm.
	/// </summary>
	public partial class UpdateCashProfileForm : BaseView
	{
        #region Profile Creation
        /// <summary>
        /// Returns a new tree with one node per CashParameter, sixteen in all, in the order written
        /// here, which is also the order on screen. The resource numbers are not ascending: 3449
        /// follows 3473, and 3475 comes last. To move a parameter in the list, move its whole
        /// block. Sorting by number does not set the order.
        /// </summary>
        private TreeView CreateLoyaltySystemCashParametersTreeView()
        {
            // This is the same helper the color tree uses below, but here the fourth flag is true
            // where the color tree passes false.
            var result = CreateTreeView(DockStyle.Fill, false, false, true, false);
            string caption;
            string longDescription;
            // The three locals are reassigned in every block, and each block builds a new
            // CashParameter, so no two nodes share a parameter object.
            CashParameter parameter;

            //printed on margin line
            caption = UIResourceManager.GetString(3469);
            longDescription = UIResourceManager.GetString(3470);
            parameter = new CashParameter(CashPvg.PV_PRINT_MARGIN_LINE, caption, longDescription);
            // The node carries the parameter object itself, and its text is read back from
            // parameter.ShortDescription rather than taken from caption.
            result.Nodes.Add(CreateTreeNode(parameter, parameter.ShortDescription));

            //ignore margin line errors
            caption = UIResourceManager.GetString(3471);
            longDescription = UIResourceManager.GetString(3472);
            parameter = new CashParameter(CashPvg.PV_IGNORE_MARGIN_LINE_ERRORS, caption, longDescription);
            result.Nodes.Add(CreateTreeNode(parameter, parameter.ShortDescription));

            //safe print could interrupt fiscal receipt printing
            caption = UIResourceManager.GetString(3473);
            longDescription = UIResourceManager.GetString(3474);
            parameter = new CashParameter(CashPvg.SAFE_PRINT_MODE, caption, longDescription);
            result.Nodes.Add(CreateTreeNode(parameter, parameter.ShortDescription));

            //ignore user pvg
            caption = UIResourceManager.GetString(3449);
            longDescription = UIResourceManager.GetString(3450);
            parameter = new CashParameter(CashPvg.PV_IGNORE_USER_PROFILE, caption, longDescription);
            result.Nodes.Add(CreateTreeNode(parameter, parameter.ShortDescription));

            //cash profile changes available
            caption = UIResourceManager.GetString(3477);
            longDescription = UIResourceManager.GetString(3478);
            parameter = new CashParameter(CashPvg.CASHIER_CH_CASH_POINT_NAME, caption, longDescription);
            result.Nodes.Add(CreateTreeNode(parameter, parameter.ShortDescription));

            //select zone without any questions
            caption = UIResourceManager.GetString(3451);
            longDescription = UIResourceManager.GetString(3452);
            parameter = new CashParameter(CashPvg.CASHIER_AUTO_ZONE, caption, longDescription);
            result.Nodes.Add(CreateTreeNode(parameter, parameter.ShortDescription));

            //offline work available
            caption = UIResourceManager.GetString(3479);
            longDescription = UIResourceManager.GetString(3480);
            parameter = new CashParameter(CashPvg.CASHIER_OFFLINE_AVAILABLE, caption, longDescription);
            result.Nodes.Add(CreateTreeNode(parameter, parameter.ShortDescription));

            //try fing global alias
            caption = UIResourceManager.GetString(3453);
            longDescription = UIResourceManager.GetString(3454);
            parameter = new CashParameter(CashPvg.CASHIER_FIND_ALIAS_IN_ALLBASE, caption, longDescription);
            result.Nodes.Add(CreateTreeNode(parameter, parameter.ShortDescription));

            //show documnet from another cash point names
            caption = UIResourceManager.GetString(3481);
            longDescription = UIResourceManager.GetString(3482);
            parameter = new CashParameter(CashPvg.CASHIER_SHOW_DOCUMET_CASH_POINTS, caption, longDescription);
            result.Nodes.Add(CreateTreeNode(parameter, parameter.ShortDescription));

            //show all selling points
            caption = UIResourceManager.GetString(3455);
            longDescription = UIResourceManager.GetString(3456);
            parameter = new CashParameter(CashPvg.CASHIER_SHOW_ALL_POINTS, caption, longDescription);
            result.Nodes.Add(CreateTreeNode(parameter, parameter.ShortDescription));

            //calculate remanent zone
            caption = UIResourceManager.GetString(3457);
            longDescription = UIResourceManager.GetString(3458);
            parameter = new CashParameter(CashPvg.CASHIER_CALC_REMANENT, caption, longDescription);
            result.Nodes.Add(CreateTreeNode(parameter, parameter.ShortDescription));

            //calculate remanent device
            caption = UIResourceManager.GetString(3459);
            longDescription = UIResourceManager.GetString(3460);
            parameter = new CashParameter(CashPvg.CASHIER_CALC_REMANENT_FOR_DD, caption, longDescription);
            result.Nodes.Add(CreateTreeNode(parameter, parameter.ShortDescription));

            //force payment scheme for moving
            caption = UIResourceManager.GetString(3461);
            longDescription = UIResourceManager.GetString(3462);
            parameter = new CashParameter(CashPvg.FORCE_PAYMENTSCHEME, caption, longDescription);
            result.Nodes.Add(CreateTreeNode(parameter, parameter.ShortDescription));

            //show amount by select tooltip
            caption = UIResourceManager.GetString(3463);
            longDescription = UIResourceManager.GetString(3464);
            parameter = new CashParameter(CashPvg.PV_SHOW_AMOUNTS_BY_TOOLTIP, caption, longDescription);
            result.Nodes.Add(CreateTreeNode(parameter, parameter.ShortDescription));

            //use two level discount scheme
            caption = UIResourceManager.GetString(3465);
            longDescription = UIResourceManager.GetString(3466);
            parameter = new CashParameter(CashPvg.PV_USE_TWO_LEVEL_DISCOUNT_SCHEME, caption, longDescription);
            result.Nodes.Add(CreateTreeNode(parameter, parameter.ShortDescription));

            //cash loyalty card correction
            caption = UIResourceManager.GetString(3475);
            longDescription = UIResourceManager.GetString(3476);
            parameter = new CashParameter(CashPvg.CASHIER_ENABLE_ADD_BONUSES, caption, longDescription);
            result.Nodes.Add(CreateTreeNode(parameter, parameter.ShortDescription));

            return result;
        }

        /// <summary>
        /// This builds no tree. It fetches account types and payment schemes once from
        /// showCashProfilePvgDomain and assigns them as data sources, so that field must already be
        /// set when this runs.
        /// </summary>
        private void CreateLoyaltySystemOtherCashParametersTreeView()
        {
            AccountType[] accountingData = this.showCashProfilePvgDomain.GetAccountTypes();
            PaymentScheme[] paymentSchemes = this.showCashProfilePvgDomain.GetPaymentSchemes();

            // The one account type array is reused for the main, bonus and pawning sources, so all
            // three lists offer the same entries in the same order.
            this.bnsMainAccount.DataSource = accountingData;
			this.bnsBonusAccount.DataSource = accountingData;
			this.bnsPawningAccount.DataSource = accountingData;

			// Payment schemes feed a single source, the one for sales.
			this.bnsPaymentSchemeForSales.DataSource = paymentSchemes;
		}

        /// <summary>
        /// Method creates Data Grid for view of other cash parameters  
        /// </summary>
        /// <returns>Init Data Grid for view of other cash parameters</returns>
        private DataGrid CreateOtherCashParametersDataGrid()

        {    
             
            // Builds a three-column table, then adds one row per numeric parameter in the order
            // written. The grid has sorting off, so that is also the display order. The number in
            // each call is the row's starting value. A CashPvg key listed twice would make
            // Rows.Add throw, because the key column is unique.
            DataTable numericalParametersTable = CreateTableOfCashPvgNumericalParameters();

            //CASHIER_DECIMAL_QUANTITY
			 string caption = UIResourceManager.GetString(3067);
            // The third argument is an int placed straight into the value column. For example,
            // CASHIER_DECIMAL_QUANTITY starts at 1 and CASHIER_DEVICE_TIMEOUT at 2.
            AddRowToTableOfCashPvgNumericalParameters(numericalParametersTable, 
                                                      CashPvg.CASHIER_DECIMAL_QUANTITY, 
                                                      1, 
                                                      caption);

            //CASHIER_DECIMAL_COST;
			caption = UIResourceManager.GetString(3069);
            AddRowToTableOfCashPvgNumericalParameters(numericalParametersTable,
                                                      CashPvg.CASHIER_DECIMAL_COST,
                                                      1,
                                                      caption);

            //CASHIER_DECIMAL_WEIGHT;
			caption = UIResourceManager.GetString(3071);
            AddRowToTableOfCashPvgNumericalParameters(numericalParametersTable,
                                                      CashPvg.CASHIER_DECIMAL_WEIGHT,
                                                      1,
                                                      caption);
            //CASHIER_DEVICE_TIMEOUT;
			caption = UIResourceManager.GetString(3073);
            AddRowToTableOfCashPvgNumericalParameters(numericalParametersTable,
                                                       CashPvg.CASHIER_DEVICE_TIMEOUT,
                                                       2,
                                                       caption);

            //PV_CASHIER_REFRESH_COMPONENTSMINUTE;
			caption = UIResourceManager.GetString(3099);
            AddRowToTableOfCashPvgNumericalParameters(numericalParametersTable,
                                                       CashPvg.PV_CASHIER_REFRESH_COMPONENTSMINUTE,
                                                       0,
                                                       caption);

            //PV_WRITE_PLU_ID_WITH_DADADATA;
			caption = UIResourceManager.GetString(3413);
            AddRowToTableOfCashPvgNumericalParameters(numericalParametersTable,
                                                       CashPvg.PV_WRITE_PLU_ID_WITH_DADADATA,
                                                       15,
                                                       caption);
            //CONST_CHECK_NUMBER_LENGTH;
			caption = UIResourceManager.GetString(3075);
            AddRowToTableOfCashPvgNumericalParameters(numericalParametersTable,
                                                       CashPvg.CONST_CHECK_NUMBER_LENGTH,
                                                       0,
                                                       caption);
           
            //PV_WAIT_CARD_REP_TIME;
			caption = UIResourceManager.GetString(3702);
            AddRowToTableOfCashPvgNumericalParameters(numericalParametersTable,
                                                      CashPvg.PV_WAIT_CARD_REP_TIME,                      
                                                      1,
                                                       caption);

            //PVJC_LOGIN_TIMEOUT;
			caption = UIResourceManager.GetString(3747);
            AddRowToTableOfCashPvgNumericalParameters(numericalParametersTable,
                                                     CashPvg.PVJC_LOGIN_TIMEOUT,
                                                     64,
                                                     caption);

            //PV_TERMINAL_EVENT_TIMER;
			caption = UIResourceManager.GetString(3749);
            AddRowToTableOfCashPvgNumericalParameters(numericalParametersTable,
                                                      CashPvg.PV_TERMINAL_EVENT_TIMER,
                                                      20,
                                                      caption);

            //PV_PROGRESS_CARD_UPDATE_CHECK_TIME;
			caption = UIResourceManager.GetString(3789);
            AddRowToTableOfCashPvgNumericalParameters(numericalParametersTable,
                                                      CashPvg.PV_PROGRESS_CARD_UPDATE_CHECK_TIME,                      
                                                      4,
                                                      caption);

            //PV_PROGRESS_CARD_EXPIDATION_CHECK_TIME;
			caption = UIResourceManager.GetString(3795);
			AddRowToTableOfCashPvgNumericalParameters(numericalParametersTable,
                                                       CashPvg.PV_PROGRESS_CARD_EXPIDATION_CHECK_TIME,
                                                       5,
                                                       caption);
          
            //PV_RETAIL_DRIVE_FREE_SPACE;
			caption = UIResourceManager.GetString(3905);
			AddRowToTableOfCashPvgNumericalParameters(numericalParametersTable,
                                                      CashPvg.PV_RETAIL_DRIVE_FREE_SPACE,                      
                                                      30,
                                                      caption);

            //PV_ATTACHS_FOLDER_FREE_SPACE;
			caption = UIResourceManager.GetString(3906);
			AddRowToTableOfCashPvgNumericalParameters(numericalParametersTable,
                                                     CashPvg.PV_ATTACHS_FOLDER_FREE_SPACE,                      
                                                     30,
                                                     caption);
           
            //PV_TEMP_RDATA_FOLDER_FREE_SPACE;
			caption = UIResourceManager.GetString(3907);
            AddRowToTableOfCashPvgNumericalParameters(numericalParametersTable,
                                                      CashPvg.PV_TEMP_RDATA_FOLDER_FREE_SPACE,                      
                                                      30,
                                                      caption);

            //PV_TEMP_BACKUP_FREE_SPACE_KEY;
			caption = UIResourceManager.GetString(3908);
            AddRowToTableOfCashPvgNumericalParameters(numericalParametersTable,
                                                      CashPvg.PV_TEMP_BACKUP_FREE_SPACE_KEY,                      
                                                      30,
                                                      caption);
           
            //PV_CASH_POINT_NAME;
			caption = UIResourceManager.GetString(3927);
			// A value of -1 is stored like any other int: the value column is a plain Int32 with
			// no range check, so negative starting values pass through unchanged.
			AddRowToTableOfCashPvgNumericalParameters(numericalParametersTable,
                                                     CashPvg.PV_CASH_POINT_NAME,                      
													 -1,
                                                     caption);

            //TERMINAL_NAME;
			caption = UIResourceManager.GetString(3928);
			AddRowToTableOfCashPvgNumericalParameters(numericalParametersTable,
                                                      CashPvg.TERMINAL_NAME,                      
                                                      -1,
                                                      caption);

            //PV_DATA_TRANSFER_BATCH_COUNT;
			caption = UIResourceManager.GetString(3947);
			AddRowToTableOfCashPvgNumericalParameters(numericalParametersTable,
                                                       CashPvg.PV_DATA_TRANSFER_BATCH_COUNT,
                                                       0,
                                                       caption);


            //PV_DATA_TRANSFER_DATE_PERIOD
			caption = UIResourceManager.GetString(3962);
			AddRowToTableOfCashPvgNumericalParameters(numericalParametersTable,
                                                       CashPvg.PV_DATA_TRANSFER_DATE_PERIOD,
                                                       0,
                                                       caption);


            //PV_MINIMUM_FREE_DATA_SPACE;
			caption = UIResourceManager.GetString(3988);
            AddRowToTableOfCashPvgNumericalParameters(numericalParametersTable,
                                                      CashPvg.PV_MINIMUM_FREE_DATA_SPACE,                      
                                                      2,
                                                      caption);

            //PV_DATA_TRANSFER_CYCLIC_COUNT
			caption = UIResourceManager.GetString(3989);
            AddRowToTableOfCashPvgNumericalParameters(numericalParametersTable, 
                                                      CashPvg.PV_DATA_TRANSFER_CYCLIC_COUNT,                      
                                                      0,
                                                      caption);
                        
            //PV_PF_REP_DATE_LIMIT
			caption = UIResourceManager.GetString(3994);
			AddRowToTableOfCashPvgNumericalParameters(numericalParametersTable,
                                                       CashPvg.PV_PF_REP_DATE_LIMIT,
                                                       4,
                                                       caption);

			// This row and the ones after it take captions from higher resource numbers, but the
			// lookup and the row building work the same as above.
			caption = UIResourceManager.GetString (20007);
			AddRowToTableOfCashPvgNumericalParameters(numericalParametersTable, 
													  CashPvg.PV_PF_PAYES_FROM, 
													  -1, 
													  caption);

            //PV_USE_OFFLINE_PROCESSING
			caption = UIResourceManager.GetString (20050);
			AddRowToTableOfCashPvgNumericalParameters(numericalParametersTable, 
													  CashPvg.PV_USE_OFFLINE_PROCESSING, -1, 
													  caption);


            //PV_PF_REP_GEN_LIMIT
			caption = UIResourceManager.GetString (20092);
			AddRowToTableOfCashPvgNumericalParameters(numericalParametersTable, 
													  CashPvg.PV_PF_REP_GEN_LIMIT, 
													  96, 
													  caption);

            //PV_BYTE_COUNT_FOR_MINI_CHECKING
			caption = UIResourceManager.GetString (20099);
			AddRowToTableOfCashPvgNumericalParameters(numericalParametersTable,
													 CashPvg.PV_BYTE_COUNT_FOR_MINI_CHECKING,
													 7,
													   caption);

			caption = UIResourceManager.GetString (20241);
			AddRowToTableOfCashPvgNumericalParameters(numericalParametersTable, 
													  CashPvg.PV_SAVE_LOCKED_SALDO, 
													  0, 
													  caption);

			caption = UIResourceManager.GetString (20263);
			AddRowToTableOfCashPvgNumericalParameters (numericalParametersTable, 
													  CashPvg.PV_MESSAGE_EXCHANGE_INTERVAL, 
													  40, 
													  caption);

			caption = UIResourceManager.GetString (20264);
			AddRowToTableOfCashPvgNumericalParameters (numericalParametersTable, 
													   CashPvg.PV_MESSAGE_ASKING_LIMIT, 
													   10, 
													   caption);

			caption = UIResourceManager.GetString (20265);
			AddRowToTableOfCashPvgNumericalParameters (numericalParametersTable, 
													   CashPvg.PV_LONG_IN_K0_LIMIT, 
													   100, 
													   caption);

			caption = UIResourceManager.GetString (20266);
			AddRowToTableOfCashPvgNumericalParameters (numericalParametersTable, 
													   CashPvg.PV_LONG_IN_K1_LIMIT, 
													   150, 
													   caption);

			caption = UIResourceManager.GetString (20267);
			AddRowToTableOfCashPvgNumericalParameters (numericalParametersTable, 
													   CashPvg.PV_LONG_IN_K2_LIMIT, 
													   150, 
													   caption);

			caption = UIResourceManager.GetString (20270);
			AddRowToTableOfCashPvgNumericalParameters (numericalParametersTable, 
													   CashPvg.PV_CANCELLING_REQUEST_CODE, 
													   4, 
													   caption);

			// From this row on, captions are fixed Russian literals rather than UIResourceManager
			// lookups, so these five rows and the four button panel rows below show the same text
			// whatever the resource language.
			caption = "Альтернативная группа товаров для SCO";
			AddRowToTableOfCashPvgNumericalParameters (numericalParametersTable,
													   CashPvg.PV_ALT_SCO_GROUP,
													   -1,
													   caption);

			caption = "Разделитель товаров в групповом QR коде";
			AddRowToTableOfCashPvgNumericalParameters ( numericalParametersTable,
														CashPvg.PV_QRCODE_GROUPING_DELIMITER,
														 0,
														 caption);

			caption = "Время отображения QR ссылки чека продажи на доп. мониторе, сек.";
			AddRowToTableOfCashPvgNumericalParameters ( numericalParametersTable,
														CashPvg.PV_QRCODE_GROUPING_INTERVAL_SCO,
														5,
														caption);

			caption = "Альтернативная группа пакетов для SCO";
			AddRowToTableOfCashPvgNumericalParameters ( numericalParametersTable,
														CashPvg.PV_ALT_SCO_PACK_GROUP,
														0,
														caption);

			caption = "Ширина кнопки в пикселях для панели экранных клавиш";
			// The four PFO_ rows are added last and so appear at the bottom, starting at 150, 50,
			// 12 and 11.
			AddRowToTableOfCashPvgNumericalParameters(numericalParametersTable,
														CashPvg.PFO_CASH_BUTTONPANEL_BUTTON_WIDTH,
														150,
														caption);

			caption = "Высота кнопки в пикселях для панели экранных клавиш";
			AddRowToTableOfCashPvgNumericalParameters(numericalParametersTable,
														CashPvg.PFO_CASH_BUTTONPANEL_BUTTON_HEIGHT,
														50,
														caption);

			caption = "Размер шрифта для группы на экранных клавишах";
			AddRowToTableOfCashPvgNumericalParameters(numericalParametersTable,
														CashPvg.PFO_CASH_BUTTONPANEL_GROUP_FONTSIZE,
														12,
														caption);

			caption = "Размер шрифта для товара на экранных клавишах";
			AddRowToTableOfCashPvgNumericalParameters(numericalParametersTable,
														CashPvg.PFO_CASH_BUTTONPANEL_ITEM_FONTSIZE,
														11,
														caption);

			// The grid is set up as a bare two-column list. Navigation, sorting, the caption bar,
			// column headers, parent rows and row headers are all switched off.
			DataGrid result = new DataGrid();
            result.DataSource = numericalParametersTable;
			result.Dock = DockStyle.Fill;
            result.AllowNavigation = false;
            result.AllowSorting = false;
            result.CaptionVisible = false;
            result.ColumnHeadersVisible = false;
            result.ParentRowsVisible = false;
            result.RowHeadersVisible = false;

			// Only the description column of this style is read-only, despite the variable's name;
			// the value column added below stays editable.
			DataGridTableStyle parameterReadOnlyTableStyle = new DataGridTableStyle();
			
			SaManagerColoredTextBoxColumn dataGridDescriptionColumn = new SaManagerColoredTextBoxColumn();
			// MappingName must equal the DataColumn name, so this column style binds to the
			// description column made by CreateTableOfCashPvgNumericalParameters.
			dataGridDescriptionColumn.MappingName = this.descriptionColumnName;
			// Widths are in pixels: 418 for the description plus 50 for the value, 468 in total.
			dataGridDescriptionColumn.Width = 418;
            dataGridDescriptionColumn.ShowSelect = false;
			dataGridDescriptionColumn.ReadOnly = true;

			parameterReadOnlyTableStyle.GridColumnStyles.Add(dataGridDescriptionColumn);
						
			// The key column gets no column style. Once a table style with explicit column styles
			// is in use, the DataGrid shows only the listed columns, so the key stays hidden while
			// remaining in each row.
			System.Windows.Forms.DataGridTextBoxColumn dataGridValueColumn = new System.Windows.Forms.DataGridTextBoxColumn();
			dataGridValueColumn.MappingName = this.valueColumnName;
			dataGridValueColumn.Width = 50;
			dataGridValueColumn.ReadOnly = false;

			parameterReadOnlyTableStyle.GridColumnStyles.Add(dataGridValueColumn);

			// The style applies only when MappingName equals the bound table's TableName. If it
			// doesn't, the grid falls back to its default layout and shows all three columns,
			// including the key.
			parameterReadOnlyTableStyle.MappingName = numericalParametersTable.TableName;
			parameterReadOnlyTableStyle.GridLineColor = Color.Black;
			parameterReadOnlyTableStyle.AllowSorting = true;
			parameterReadOnlyTableStyle.RowHeadersVisible = false;

			// Clearing first leaves exactly one style. Adding a second style with the same
			// MappingName would make the collection throw an ArgumentException.
			result.TableStyles.Clear();
			result.TableStyles.Add(parameterReadOnlyTableStyle);
			
			// The lookup goes through the form's BindingContext. The new grid has not been placed
			// yet, and once it joins the form it inherits that context, so both reach the same
			// CurrencyManager. For a DataTable source, the manager's List is the table's
			// DefaultView.
			CurrencyManager dataGridCurrencyManager = (CurrencyManager)BindingContext[result.DataSource];
			DataView parameterDataView = (DataView)dataGridCurrencyManager.List;
			// With AllowNew false on that view, the grid shows no blank new row at the bottom, so
			// the user can only edit values of the listed parameters. Any other binding to the
			// same default view is affected too.
			parameterDataView.AllowNew = false;

			return result;
        }

		/// <summary>
		/// Method creates empty DataTable for cash profile pvg parameters
		/// </summary>
		/// <returns>Empty DataTable</returns>
		private DataTable CreateTableOfCashPvgNumericalParameters()
		{
            // None of the three columns allows null. Key and value are Int32 and the description
            // is a String. The table takes its name from cashPvgNumericalParametersTableName,
            // which both table styles in this file map to.
            DataTable table = new DataTable(this.cashPvgNumericalParametersTableName);

            DataColumn columnKeys = new DataColumn();
            columnKeys.ReadOnly = false;
            columnKeys.ColumnName = keyColumnName;
            // Type.GetType("System.Int32") yields the same type as typeof(int).
            columnKeys.DataType = System.Type.GetType("System.Int32");
            // With a unique key, a second row for the same CashPvg makes Rows.Add throw a
            // ConstraintException, so each parameter may appear only once.
            columnKeys.Unique = true;
            columnKeys.AllowDBNull = false;  
            table.Columns.Add(columnKeys);

            DataColumn columnValues = new DataColumn();
            columnValues.ReadOnly = false;
            columnValues.ColumnName = valueColumnName;
            columnValues.DataType = System.Type.GetType("System.Int32");
            columnValues.Unique = false;
            // Because the value and description columns also reject nulls, a row must have all
            // three fields set before it is added, as AddRowToTableOfCashPvgNumericalParameters
            // does.
            columnValues.AllowDBNull = false;  
            table.Columns.Add(columnValues);

            DataColumn columnDescriptions = new DataColumn();
            columnDescriptions.ReadOnly = false;
            columnDescriptions.ColumnName = descriptionColumnName;
            columnDescriptions.DataType = System.Type.GetType("System.String");
            columnDescriptions.Unique = false;
            columnDescriptions.AllowDBNull = false;  
            table.Columns.Add(columnDescriptions);
            
			// The table is returned empty with only its schema, and the caller fills it row by
			// row.
			return table;
		}

		/// <summary>
		/// Method add row to table of cash profile pvg parameters
		/// </summary>
		/// <param name="numericalParametersTable">Data table of cash profile pvg parameters</param>
		/// <param name="_key">Key (id) of cash profile pvg parameter</param>
		/// <param name="_value">Value of cash profile pvg parameter</param>
		private void AddRowToTableOfCashPvgNumericalParameters(DataTable numericalParametersTable, 
															   CashPvg _key, int _value,
															   string _description)
		{
			// NewRow gives a detached row with this table's schema. Uniqueness and null checks run
			// only at Rows.Add, so a bad row fails there and not while its fields are being set.
			DataRow newRow = numericalParametersTable.NewRow();
			// The CashPvg value lands in an Int32 column and is stored as its numeric value, so
			// reading the key back yields an int rather than the enum.
			newRow[keyColumnName] = _key;
            newRow[valueColumnName] = _value;
			newRow[descriptionColumnName] = _description;
			// Rows are appended, so the grid shows them in call order.
			numericalParametersTable.Rows.Add(newRow);
		}

		private void CreateCashProfileColorUIElements()
		{
			// The tree is kept in the listOfColorElements field so the AfterSelect handler can
			// reach it. The handler is wired once, when the tree is created, and then fires for
			// any node selected later.
			this.listOfColorElements = CreateTreeView(DockStyle.Fill, false, false, false, false);
			this.listOfColorElements.AfterSelect += new TreeViewEventHandler(listOfColorElements_AfterSelect);

			// These locals are reassigned in every block, and each block makes a new
			// ElementsColor, so every node owns its own pair.
			ElementsColor elementsColor;
			Color backColor, textColor;
			string caption;

			// Each node holds a background color, a text color and the two UserColors keys they
			// were taken from. Starting colors come from GetDefaultColor for the same keys, and
			// the caption is the only displayed text.
			caption = UIResourceManager.GetString(3107);
			backColor = GetDefaultColor(UserColors.BACKGROUND_COLOR);
			textColor = GetDefaultColor(UserColors.TEXT_COLOR);
			// Constructor order is background color, text color, then the background key and the
			// text key, in the same order.
			elementsColor = new ElementsColor (backColor, textColor, UserColors.BACKGROUND_COLOR, UserColors.TEXT_COLOR);
			this.listOfColorElements.Nodes.Add(CreateTreeNode( elementsColor, caption));

			caption = UIResourceManager.GetString(3108);
			backColor = GetDefaultColor (UserColors.HEADER_BACKGROUND_COLOR);
			textColor = GetDefaultColor (UserColors.HEADER_TEXT_COLOR);
			elementsColor = new ElementsColor (backColor, textColor, UserColors.HEADER_BACKGROUND_COLOR, UserColors.HEADER_TEXT_COLOR);
			this.listOfColorElements.Nodes.Add(CreateTreeNode( elementsColor, caption));

			caption = UIResourceManager.GetString(3109);
			backColor = GetDefaultColor (UserColors.DATEGROUP_BACKGROUND_COLOR);
			textColor = GetDefaultColor (UserColors.DATEGROUP_TEXT_COLOR);
			elementsColor = new ElementsColor (backColor, textColor, UserColors.DATEGROUP_BACKGROUND_COLOR, UserColors.DATEGROUP_TEXT_COLOR);
			this.listOfColorElements.Nodes.Add(CreateTreeNode( elementsColor, caption));

			caption = UIResourceManager.GetString(3110);
			backColor = GetDefaultColor (UserColors.SELLING_BACKGROUND_COLOR);
			textColor = GetDefaultColor (UserColors.SELLING_TEXT_COLOR);
			elementsColor = new ElementsColor (backColor, textColor, UserColors.SELLING_BACKGROUND_COLOR, UserColors.SELLING_TEXT_COLOR);
			this.listOfColorElements.Nodes.Add(CreateTreeNode( elementsColor, caption));

			caption = UIResourceManager.GetString(3111);
			backColor = GetDefaultColor (UserColors.CURSOR_COLOR);
			textColor = GetDefaultColor (UserColors.CURSOR_TEXT_COLOR);
			elementsColor = new ElementsColor( backColor, textColor, UserColors.CURSOR_COLOR, UserColors.CURSOR_TEXT_COLOR);
			this.listOfColorElements.Nodes.Add(CreateTreeNode( elementsColor, caption));

			caption = UIResourceManager.GetString(3112);
			backColor = GetDefaultColor (UserColors.NEW_TRANSACTION_BACKGROUND_COLOR);
			textColor = GetDefaultColor (UserColors.NEW_TRANSACTION_TEXT_COLOR);
			elementsColor = new ElementsColor (backColor, textColor, UserColors.NEW_TRANSACTION_BACKGROUND_COLOR, UserColors.NEW_TRANSACTION_TEXT_COLOR);
			this.listOfColorElements.Nodes.Add(CreateTreeNode( elementsColor, caption));

			// This node sits between the new transaction and payment entries even though its
			// resource number 3496 is out of sequence. Insertion order alone sets where it
			// appears.
			caption = UIResourceManager.GetString(3496);
			backColor = GetDefaultColor (UserColors.REFUSE_BACKGROUND_COLOR);
			textColor = GetDefaultColor (UserColors.REFUSE_TEXT_COLOR);
			elementsColor = new ElementsColor (backColor, textColor, UserColors.REFUSE_BACKGROUND_COLOR, UserColors.REFUSE_TEXT_COLOR);
			this.listOfColorElements.Nodes.Add (CreateTreeNode (elementsColor, caption));

			caption = UIResourceManager.GetString(3113);
			backColor = GetDefaultColor (UserColors.PAY_BACKGROUND_COLOR);
			textColor = GetDefaultColor (UserColors.PAY_TEXT_COLOR);
			elementsColor = new ElementsColor (backColor, textColor, UserColors.PAY_BACKGROUND_COLOR, UserColors.PAY_TEXT_COLOR);
			this.listOfColorElements.Nodes.Add(CreateTreeNode( elementsColor, caption));

			caption = UIResourceManager.GetString(3114);
			backColor = GetDefaultColor (UserColors.CANCELLATION_BACKGROUND_COLOR);
			textColor = GetDefaultColor (UserColors.CANCELLATION_TEXT_COLOR);
			elementsColor = new ElementsColor (backColor, textColor, UserColors.CANCELLATION_BACKGROUND_COLOR, UserColors.CANCELLATION_TEXT_COLOR);
			this.listOfColorElements.Nodes.Add(CreateTreeNode( elementsColor, caption));

			caption = UIResourceManager.GetString(3409);
			backColor = GetDefaultColor (UserColors.FU_BACKGROUND_COLOR);
			textColor = GetDefaultColor (UserColors.FU_TEXT_COLOR);
			elementsColor = new ElementsColor (backColor, textColor, UserColors.FU_BACKGROUND_COLOR, UserColors.FU_TEXT_COLOR);
			this.listOfColorElements.Nodes.Add(CreateTreeNode( elementsColor, caption));

			// For this entry and the next three, the background key is passed in both color
			// lookups and both key slots, so text and background start out equal. The default list
			// below has only a background entry for these four keys.
			caption = UIResourceManager.GetString(3410);
			backColor = GetDefaultColor (UserColors.COMMA_REFRESH_BACKGROUND_COLOR);
			textColor = GetDefaultColor (UserColors.COMMA_REFRESH_BACKGROUND_COLOR);
			elementsColor = new ElementsColor (backColor, textColor, UserColors.COMMA_REFRESH_BACKGROUND_COLOR, UserColors.COMMA_REFRESH_BACKGROUND_COLOR);
			this.listOfColorElements.Nodes.Add(CreateTreeNode( elementsColor, caption));

			caption = UIResourceManager.GetString(3411);
			backColor = GetDefaultColor (UserColors.RECIPIENT_BACKGROUND_COLOR);
			textColor = GetDefaultColor (UserColors.RECIPIENT_BACKGROUND_COLOR);
			elementsColor = new ElementsColor (backColor, textColor, UserColors.RECIPIENT_BACKGROUND_COLOR, UserColors.RECIPIENT_BACKGROUND_COLOR);
			this.listOfColorElements.Nodes.Add(CreateTreeNode( elementsColor, caption));

			caption = UIResourceManager.GetString(3412);
			backColor = GetDefaultColor (UserColors.SENDER_BACKGROUND_COLOR);
			textColor = GetDefaultColor (UserColors.SENDER_BACKGROUND_COLOR);
			elementsColor = new ElementsColor (backColor, textColor, UserColors.SENDER_BACKGROUND_COLOR, UserColors.SENDER_BACKGROUND_COLOR);
			this.listOfColorElements.Nodes.Add(CreateTreeNode( elementsColor, caption));

			caption = UIResourceManager.GetString(3485);
			backColor = GetDefaultColor (UserColors.TO_CASHIER_BACKGROUND_COLOR);
			textColor = GetDefaultColor (UserColors.TO_CASHIER_BACKGROUND_COLOR);
			elementsColor = new ElementsColor (backColor, textColor, UserColors.TO_CASHIER_BACKGROUND_COLOR, UserColors.TO_CASHIER_BACKGROUND_COLOR);
			this.listOfColorElements.Nodes.Add(CreateTreeNode( elementsColor, caption));

            // The tree becomes visible only once it is added to the holder panel, and it fills it
            // because of DockStyle.Fill.
            this.holderOfListOfColorEmentsPanel.Controls.Add(this.listOfColorElements);
		}

		/// <summary>
		/// Returns a new table of 24 default colors keyed by boxed UserColors values. Lookups must
		/// use a UserColors value, because in a Hashtable a plain int with the same number is a
		/// different key.
		/// </summary>
		private Hashtable CreateDefaultColorsList()
		{
			// Hashtable.Add throws an ArgumentException on a repeated key, so each UserColors
			// value may appear only once in this list.
			Hashtable result = new Hashtable();

			// FromArgb with three arguments makes an opaque color. For example, (208, 208, 201) is
			// red 208, green 208, blue 201 with alpha 255, and the same triple is used for
			// BACKGROUND, FU_BACKGROUND and COMMA_REFRESH background.
			result.Add(UserColors.BACKGROUND_COLOR, Color.FromArgb(208, 208, 201));
			result.Add(UserColors.TEXT_COLOR, Color.Black);
			result.Add(UserColors.HEADER_BACKGROUND_COLOR, Color.FromArgb(80, 80, 80));
			result.Add(UserColors.HEADER_TEXT_COLOR, Color.White);
            result.Add(UserColors.DATEGROUP_BACKGROUND_COLOR, Color.FromArgb(224, 224, 224));
            result.Add(UserColors.DATEGROUP_TEXT_COLOR, Color.Black);
            result.Add(UserColors.REFUSE_BACKGROUND_COLOR, Color.FromArgb(224, 224, 224));
            result.Add(UserColors.REFUSE_TEXT_COLOR, Color.Black);
            
			result.Add(UserColors.SELLING_BACKGROUND_COLOR, Color.White);
			result.Add(UserColors.SELLING_TEXT_COLOR, Color.Black);
			result.Add(UserColors.CURSOR_COLOR, Color.Yellow);
			result.Add(UserColors.CURSOR_TEXT_COLOR, Color.Black);
            result.Add(UserColors.NEW_TRANSACTION_BACKGROUND_COLOR, Color.FromArgb(255, 175, 175));
            result.Add(UserColors.NEW_TRANSACTION_TEXT_COLOR, Color.Black);
            result.Add(UserColors.PAY_BACKGROUND_COLOR, Color.SkyBlue);
            result.Add(UserColors.PAY_TEXT_COLOR, Color.Black);
            result.Add(UserColors.CANCELLATION_BACKGROUND_COLOR, Color.WhiteSmoke);
            result.Add(UserColors.CANCELLATION_TEXT_COLOR, Color.Green);
            result.Add(UserColors.FU_BACKGROUND_COLOR, Color.FromArgb(208, 208, 201));
            result.Add(UserColors.FU_TEXT_COLOR, Color.Black);
            // The last four keys have background entries only, with no matching text keys here.
            result.Add(UserColors.COMMA_REFRESH_BACKGROUND_COLOR, Color.FromArgb(208, 208, 201));
            result.Add(UserColors.RECIPIENT_BACKGROUND_COLOR, Color.Red);
			result.Add(UserColors.SENDER_BACKGROUND_COLOR, Color.LimeGreen);
			result.Add(UserColors.TO_CASHIER_BACKGROUND_COLOR, Color.LimeGreen);
 		    
			return result;
		}

		/// <summary>
		/// Fills the column size combo from CreateColumnSizeList and shows the first entry's table
		/// in the grid. The list must be non-empty and its first item a DictionaryEntry whose Value
		/// is a DataTable, or the index or one of the casts throws.
		/// </summary>
		private void CreateCashProfileColumnSizeUIElements ()
		{
			ArrayList columnSizeList = CreateColumnSizeList();
			// Key and Value are the DictionaryEntry properties, so the combo displays each entry's
			// key and yields its DataTable as the selected value.
			this.columnSizeListComboBox.ValueMember = "Value";
			this.columnSizeListComboBox.DisplayMember = "Key";
			this.columnSizeListComboBox.DataSource = columnSizeList;
			DataTable dataTable = (DataTable) ((DictionaryEntry) columnSizeList[0]).Value;
			// The DataSource must be set before InitColumnSizeDataGridStyles runs, because that
			// method looks up a CurrencyManager for it, and BindingContext throws
			// ArgumentNullException for a null source.
			this.columnSizeDataGrid.DataSource =  dataTable;
			this.InitColumnSizeDataGridStyles ();
			// Resource 20185 is used as a format string, and resource 20186 fills its first
			// placeholder.
			this.columnSizeDescriptionLabel.Text = string.Format (UIResourceManager.GetString(20185), UIResourceManager.GetString(20186));
		}

		/// <summary>
		/// Gives the column size grid the same two-column layout as the numeric parameter grid,
		/// with a 550-pixel read-only description and a 100-pixel editable value, and blocks new
		/// rows.
		/// </summary>
		private void InitColumnSizeDataGridStyles ()
		{
			DataGridTableStyle dataGridTableStyle = new DataGridTableStyle ();
		
			SaManagerColoredTextBoxColumn dataGridDescriptionColumn = new SaManagerColoredTextBoxColumn();
			dataGridDescriptionColumn.MappingName = this.descriptionColumnName;
			dataGridDescriptionColumn.Width = 550;
			dataGridDescriptionColumn.ShowSelect = false;
			dataGridDescriptionColumn.ReadOnly = true;

			// Only the description and value columns get styles, so any other column of the bound
			// table, such as a key, stays hidden while this style applies.
			dataGridTableStyle.GridColumnStyles.Add (dataGridDescriptionColumn);
					
			DataGridTextBoxColumn dataGridValueColumn = new DataGridTextBoxColumn ();
			dataGridValueColumn.MappingName = this.valueColumnName;
			dataGridValueColumn.Width = 100;
			dataGridValueColumn.ReadOnly = false;

			dataGridTableStyle.GridColumnStyles.Add (dataGridValueColumn);

			// The style maps to cashPvgNumericalParametersTableName rather than to the bound
			// table's own name, so it takes effect only for tables created under that name. Any
			// other table is shown in the default layout.
			dataGridTableStyle.MappingName = this.cashPvgNumericalParametersTableName;
			dataGridTableStyle.GridLineColor = Color.Black;
			dataGridTableStyle.AllowSorting = true;
			dataGridTableStyle.RowHeadersVisible = false;

			// Clearing first keeps a single style, because a second style with the same
			// MappingName would make the collection throw.
			columnSizeDataGrid.TableStyles.Clear();
			columnSizeDataGrid.TableStyles.Add (dataGridTableStyle);
		
			// The lookup goes through the form's BindingContext, as in
			// CreateOtherCashParametersDataGrid. Only the view of the table bound at this moment
			// gets AllowNew false, and a table bound later keeps its own default view setting.
			CurrencyManager dataGridCurrencyManager = (CurrencyManager) BindingContext[columnSizeDataGrid.DataSource];
			DataView parameterDataView = (DataView)dataGridCurrencyManager.List;
			parameterDataView.AllowNew = false;
		}
        
		#endregion Profile Creation

		#region GUI event handlers
		#endregion GUI event handlers		

	}
}
