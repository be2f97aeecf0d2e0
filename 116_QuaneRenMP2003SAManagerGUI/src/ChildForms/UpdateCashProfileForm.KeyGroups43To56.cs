/*
 * Builds the data behind the hotkey editor and the video surveillance settings page of
 * UpdateCashProfileForm. Each Create…KeyGroupTable method gets an empty four-column table from
 * CreateKeyGroupTable. It adds one row per FastKeys action through AddRowToKeyGroupTable, giving
 * each row a default Keys value and localized short and long descriptions. It then subscribes
 * cm_CurrentChanged on the table's CurrencyManager and returns the table.
 * InitKeysGroupDataGridStyles gives keysGroupDataGrid one table style keyed to the shared table
 * name, and InitKeyGroupInfoElements copies the current row into the key-combination box and
 * description label. The video section builds three parameter grids with default values, ties each
 * to a CashPvg flag in a tree node tag, and selects the first node after the tree's handlers are
 * attached.
 */
namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
    using System;
    using System.Text;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;
    using QuaneRen.MP2003.Globals.CashDesk;
    using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.Views;
    using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality;
    
    public partial class UpdateCashProfileForm : BaseView
    {
        #region Specific HotkeyGroup filling routines

        /// <summary>
        /// Fills the group for moving through a menu list: four rows, stored in insertion order as
        /// Up (38), Down (40), Return (13) and Escape (27) in the value column.
        /// </summary>
        private DataTable CreateFortyThirdKeyGroupTable()
        {
            // A fresh table is built on every call, so each group owns its rows and calling the
            // method twice yields two independent tables.
            DataTable keyGroupTable = CreateKeyGroupTable();

            // The same four locals are reused for every row, so each block must set all four
            // before calling AddRowToKeyGroupTable; a skipped assignment would carry the previous
            // row's text or key into the next row.
            FastKeys _key = FastKeys.MainMenuListUp;
            Keys _value = Keys.Up;
            string shortDescription = UIResourceManager.GetString("MainMenuListItemUpShortDescription");
            string longDescription = UIResourceManager.GetString("MainMenuListItemUpLongDescription");
            
            // The key column is unique, so each FastKeys value may appear at most once in a group;
            // adding it again would make Rows.Add throw a ConstraintException.
            AddRowToKeyGroupTable(keyGroupTable, _key, _value, shortDescription, longDescription);
            
            _key = FastKeys.MainMenuListDown;
            _value = Keys.Down;
            shortDescription = UIResourceManager.GetString("MainMenuListItemDownShortDescription");
            longDescription = UIResourceManager.GetString("MainMenuListItemDownLongDescription");
            AddRowToKeyGroupTable(keyGroupTable, _key, _value, shortDescription, longDescription);

            _key = FastKeys.MainMenuListEnterItem;
            _value = Keys.Return;
            shortDescription = UIResourceManager.GetString("MainMenuListItemSelectionShortDescription");
            longDescription = UIResourceManager.GetString("MainMenuListItemSelectionLongDescription");
            AddRowToKeyGroupTable(keyGroupTable, _key, _value, shortDescription, longDescription);
            
            _key = FastKeys.MainMenuListExitFromListWindow;
            _value = Keys.Escape;
            shortDescription = UIResourceManager.GetString("MainMenuListItemExitShortDescription");
            longDescription = UIResourceManager.GetString("MainMenuListItemExitLongDescription");
            AddRowToKeyGroupTable(keyGroupTable, _key, _value, shortDescription, longDescription);
            
            // Subscribing before the table is returned means that every later change of the
            // current row in this table's CurrencyManager raises cm_CurrentChanged.
            CurrencyManager cm = GetCurrencyManager(keyGroupTable);
            cm.CurrentChanged += new EventHandler(cm_CurrentChanged);
            
            return keyGroupTable;
        }
        
        /// <summary>
        /// Fills a three-row group for a bill search list, in which two different actions share the
        /// same default key.
        /// </summary>
        private DataTable Create44KeyGroupTable()
        {
            DataTable keyGroupTable = CreateKeyGroupTable();

            FastKeys _key = FastKeys.SelectAndApplySearchedBillToReceipt;
            Keys _value = Keys.Return;
            string shortDescription = UIResourceManager.GetString("SelectAndApplySearchedBillToReceiptShortDescription");
            string longDescription = UIResourceManager.GetString("SelectAndApplySearchedBillToReceiptLongDescription");
            
            AddRowToKeyGroupTable(keyGroupTable, _key, _value, shortDescription, longDescription);
            
            _key = FastKeys.SearchedBillInBillList;
            // Keys.Return is used here a second time; this is accepted because only the key column
            // is unique, and the two rows stay distinct through their FastKeys values.
            _value = Keys.Return;
            shortDescription = UIResourceManager.GetString("DisplayInfoAboutSearchedBillShortDescription");
            longDescription = UIResourceManager.GetString("DisplayInfoAboutSearchedBillLongDescription");
            AddRowToKeyGroupTable(keyGroupTable, _key, _value, shortDescription, longDescription);

            _key = FastKeys.SearchWithoutApplyingToReceipt;
            _value = Keys.Escape;
            shortDescription = UIResourceManager.GetString("SearchWithoutApplyingToReceiptShortDescription");
            longDescription = UIResourceManager.GetString("SearchWithoutApplyingToReceiptLongDescription");
            AddRowToKeyGroupTable(keyGroupTable, _key, _value, shortDescription, longDescription);
            
            // Same hookup as the other groups: the handler is attached to the CurrencyManager for
            // this particular table, not to a shared one.
            CurrencyManager cm = GetCurrencyManager(keyGroupTable);
            cm.CurrentChanged += new EventHandler(cm_CurrentChanged);
            
            return keyGroupTable;
        }       
        
        /// <summary>
        /// Fills a four-row group for a service selection list, in the order Return, Escape, Down,
        /// Up; the grid shows the rows in this order unless the user sorts.
        /// </summary>
        private DataTable Create45KeyGroupTable()
        {
            DataTable keyGroupTable = CreateKeyGroupTable();

            FastKeys _key = FastKeys.SelectFocusedServiceForBill;
            Keys _value = Keys.Return;
            string shortDescription = UIResourceManager.GetString("SelectFocusedServiceForBillShortDescription");
            string longDescription = UIResourceManager.GetString("SelectFocusedServiceForBillLongDescription");
            
            AddRowToKeyGroupTable(keyGroupTable, _key, _value, shortDescription, longDescription);

            // Escape (27) is the default key for leaving the list window in this group.
            _key = FastKeys.ExitFromSelectedServiceForBillListWindow;
            _value = Keys.Escape;
            shortDescription = UIResourceManager.GetString("ExitFromSelectedServiceForBillListWindowShortDescription");
            longDescription = UIResourceManager.GetString("ExitFromSelectedServiceForBillListWindowLongDescription");
            AddRowToKeyGroupTable(keyGroupTable, _key, _value, shortDescription, longDescription);
            
            _key = FastKeys.SelectServiceForBillDownFocus;
            _value = Keys.Down;
            shortDescription = UIResourceManager.GetString("SelectServiceForBillDownFocusShortDescription");
            longDescription = UIResourceManager.GetString("SelectServiceForBillDownFocusLongDescription");
            AddRowToKeyGroupTable(keyGroupTable, _key, _value, shortDescription, longDescription);
            
            _key = FastKeys.SelectServiceForBillUpFocus;
            _value = Keys.Up;
            shortDescription = UIResourceManager.GetString("SelectServiceForBillUpFocusShortDescription");
            longDescription = UIResourceManager.GetString("SelectServiceForBillUpFocusLongDescription");
            AddRowToKeyGroupTable(keyGroupTable, _key, _value, shortDescription, longDescription);
            
            CurrencyManager cm = GetCurrencyManager(keyGroupTable);
            cm.CurrentChanged += new EventHandler(cm_CurrentChanged);
            
            return keyGroupTable;
        }  
        
        /// <summary>
        /// Fills a four-row group whose defaults include a letter key: Keys.P, stored as 80, next
        /// to Return, Down and Up.
        /// </summary>
        private DataTable Create46KeyGroupTable()
        {
            DataTable keyGroupTable = CreateKeyGroupTable();

            FastKeys _key = FastKeys.SwitchVideoSurveillanceSystem;
            Keys _value = Keys.Return;
            string shortDescription = UIResourceManager.GetString("SwitchVideoSurveillanceSystemShortDescription");
            string longDescription = UIResourceManager.GetString("SwitchVideoSurveillanceSystemLongDescription");
            
            AddRowToKeyGroupTable(keyGroupTable, _key, _value, shortDescription, longDescription);

            _key = FastKeys.PauseVideoTranslation;
            // A letter key is stored like the arrow keys, as its Keys integer value, so the value
            // column stays a plain Int32 in every group.
            _value = Keys.P;
            shortDescription = UIResourceManager.GetString("PauseVideoTranslationShortDescription");
            longDescription = UIResourceManager.GetString("PauseVideoTranslationLongDescription");
            AddRowToKeyGroupTable(keyGroupTable, _key, _value, shortDescription, longDescription);
            
            _key = FastKeys.IncrementVideoSurveillanceSystemSpeedDown;
            _value = Keys.Down;
            shortDescription = UIResourceManager.GetString("IncrementVideoSurveillanceSystemSpeedDownShortDescription");
            longDescription = UIResourceManager.GetString("IncrementVideoSurveillanceSystemSpeedDownLongDescription");
            AddRowToKeyGroupTable(keyGroupTable, _key, _value, shortDescription, longDescription);
            
            _key = FastKeys.IncrementVideoSurveillanceSystemSpeedUp;
            _value = Keys.Up;
            shortDescription = UIResourceManager.GetString("IncrementVideoSurveillanceSystemSpeedUpShortDescription");
            longDescription = UIResourceManager.GetString("IncrementVideoSurveillanceSystemSpeedUpLongDescription");
            AddRowToKeyGroupTable(keyGroupTable, _key, _value, shortDescription, longDescription);
            
            CurrencyManager cm = GetCurrencyManager(keyGroupTable);
            cm.CurrentChanged += new EventHandler(cm_CurrentChanged);
            
            return keyGroupTable;
        }  

        /// <summary>
        /// Fills a four-row group with Return, Escape, Down and Up defaults; the Down and Up rows
        /// are separate FastKeys actions, so they can be changed independently.
        /// </summary>
        private DataTable Create50KeyGroupTable()
        {
            DataTable keyGroupTable = CreateKeyGroupTable();

            FastKeys _key = FastKeys.SwitchToReturnMode;
            Keys _value = Keys.Return;
            string shortDescription = UIResourceManager.GetString("SwitchToReturnModeShortDescription");
            string longDescription = UIResourceManager.GetString("SwitchToReturnModeLongDescription");
            
            AddRowToKeyGroupTable(keyGroupTable, _key, _value, shortDescription, longDescription);

            _key = FastKeys.ExitFromInputQuantityReturnToCashDeskForm;
            _value = Keys.Escape;
            shortDescription = UIResourceManager.GetString("ExitFromInputQuantityReturnToCashDeskFormShortDescription");
            longDescription = UIResourceManager.GetString("ExitFromInputQuantityReturnToCashDeskFormLongDescription");
            AddRowToKeyGroupTable(keyGroupTable, _key, _value, shortDescription, longDescription);
            
            _key = FastKeys.ResetBillStatusDown;
            _value = Keys.Down;
            shortDescription = UIResourceManager.GetString("ResetBillStatusDownShortDescription");
            longDescription = UIResourceManager.GetString("ResetBillStatusDownLongDescription");
            AddRowToKeyGroupTable(keyGroupTable, _key, _value, shortDescription, longDescription);
            
            _key = FastKeys.ResetBillStatusUp;
            _value = Keys.Up;
            shortDescription = UIResourceManager.GetString("ResetBillStatusUpShortDescription");
            longDescription = UIResourceManager.GetString("ResetBillStatusUpLongDescription");
            AddRowToKeyGroupTable(keyGroupTable, _key, _value, shortDescription, longDescription);
            
            CurrencyManager cm = GetCurrencyManager(keyGroupTable);
            cm.CurrentChanged += new EventHandler(cm_CurrentChanged);
            
            return keyGroupTable;
        }  
        
        /// <summary>
        /// Fills a four-row group for a ware discount input, again using Return (13), Escape (27),
        /// Down (40) and Up (38) as defaults.
        /// </summary>
        private DataTable Create53KeyGroupTable()
        {
            DataTable keyGroupTable = CreateKeyGroupTable();

            FastKeys _key = FastKeys.DecreaseWareDiscount;
            Keys _value = Keys.Return;
            string shortDescription = UIResourceManager.GetString("DecreaseWareDiscountShortDescription");
            string longDescription = UIResourceManager.GetString("DecreaseWareDiscountLongDescription");
            
            AddRowToKeyGroupTable(keyGroupTable, _key, _value, shortDescription, longDescription);

            _key = FastKeys.ExitFromInputWareDiscountRecordVolume;
            _value = Keys.Escape;
            shortDescription = UIResourceManager.GetString("ExitFromInputWareDiscountRecordVolumeShortDescription");
            longDescription = UIResourceManager.GetString("ExitFromInputWareDiscountRecordVolumeLongDescription");
            AddRowToKeyGroupTable(keyGroupTable, _key, _value, shortDescription, longDescription);
            
            _key = FastKeys.IncreaseWareDiscountDown;
            _value = Keys.Down;
            shortDescription = UIResourceManager.GetString("IncreaseWareDiscountDownShortDescription");
            longDescription = UIResourceManager.GetString("IncreaseWareDiscountDownLongDescription");
            AddRowToKeyGroupTable(keyGroupTable, _key, _value, shortDescription, longDescription);
            
            _key = FastKeys.IncreaseWareDiscountUp;
            _value = Keys.Up;
            shortDescription = UIResourceManager.GetString("IncreaseWareDiscountUpShortDescription");
            longDescription = UIResourceManager.GetString("IncreaseWareDiscountUpLongDescription");
            AddRowToKeyGroupTable(keyGroupTable, _key, _value, shortDescription, longDescription);
            
            CurrencyManager cm = GetCurrencyManager(keyGroupTable);
            cm.CurrentChanged += new EventHandler(cm_CurrentChanged);
            
            return keyGroupTable;
        }   
        
        /// <summary>
        /// Fills the largest group, with six rows; besides Return, Escape, Down and Up it uses
        /// Right (39) and Left (37), which appear in no other group here.
        /// </summary>
        private DataTable Create54KeyGroupTable()
        {
            DataTable keyGroupTable = CreateKeyGroupTable();

            FastKeys _key = FastKeys.InputMultiplierSet;
            Keys _value = Keys.Return;
            string shortDescription = UIResourceManager.GetString("InputMultiplierSetShortDescription");
            string longDescription = UIResourceManager.GetString("InputMultiplierSetLongDescription");
            
            AddRowToKeyGroupTable(keyGroupTable, _key, _value, shortDescription, longDescription);

            _key = FastKeys.InputQuantityWareForMultiplierSet;
            _value = Keys.Escape;
            shortDescription = UIResourceManager.GetString("InputQuantityWareForMultiplierSetShortDescription");
            longDescription = UIResourceManager.GetString("InputQuantityWareForMultiplierSetLongDescription");
            AddRowToKeyGroupTable(keyGroupTable, _key, _value, shortDescription, longDescription);
            
            _key = FastKeys.MultiplierFractionalLengthDecrease;
            _value = Keys.Down;
            shortDescription = UIResourceManager.GetString("MultiplierFractionalLengthDecreaseShortDescription");
            longDescription = UIResourceManager.GetString("MultiplierFractionalLengthDecreaseLongDescription");
            AddRowToKeyGroupTable(keyGroupTable, _key, _value, shortDescription, longDescription);
            
            _key = FastKeys.MultiplierFractionalLengthIncrease;
            _value = Keys.Up;
            shortDescription = UIResourceManager.GetString("MultiplierFractionalLengthIncreaseShortDescription");
            longDescription = UIResourceManager.GetString("MultiplierFractionalLengthIncreaseLongDescription");
            AddRowToKeyGroupTable(keyGroupTable, _key, _value, shortDescription, longDescription);
            
            _key = FastKeys.MultiplierSymbolWareByWare;
            // Right and Left are stored as 39 and 37, the Keys values for the arrow keys.
            _value = Keys.Right;
            shortDescription = UIResourceManager.GetString("MultiplierSymbolWareByWareShortDescription");
            longDescription = UIResourceManager.GetString("MultiplierSymbolWareByWareLongDescription");
            AddRowToKeyGroupTable(keyGroupTable, _key, _value, shortDescription, longDescription);
            
            _key = FastKeys.MultiplierSymbolBill;
            _value = Keys.Left;
            shortDescription = UIResourceManager.GetString("MultiplierSymbolBillShortDescription");
            longDescription = UIResourceManager.GetString("MultiplierSymbolBillLongDescription");
            AddRowToKeyGroupTable(keyGroupTable, _key, _value, shortDescription, longDescription);
            
            // The subscription is made before the return so that a caller receiving the table
            // already has current-row changes routed to cm_CurrentChanged.
            CurrencyManager cm = GetCurrencyManager(keyGroupTable);
            cm.CurrentChanged += new EventHandler(cm_CurrentChanged);
            return keyGroupTable;
        }
        /// <summary>
        /// Fills a four-row group for an extended command input list, with the same Return, Escape,
        /// Down, Up pattern as the other list groups.
        /// </summary>
        private DataTable Create47KeyGroupTable()
        {
            DataTable keyGroupTable = CreateKeyGroupTable();

            FastKeys _key = FastKeys.ExtendedOfflineCheckCommandConfirm;
            Keys _value = Keys.Return;
            string shortDescription = UIResourceManager.GetString("ExtendedOfflineCheckCommandConfirmShortDescription");
            string longDescription = UIResourceManager.GetString("ExtendedOfflineCheckCommandConfirmLongDescription");
            
            AddRowToKeyGroupTable(keyGroupTable, _key, _value, shortDescription, longDescription);

            _key = FastKeys.ExitFromInputExtendedOfflineCheckCommand;
            _value = Keys.Escape;
            shortDescription = UIResourceManager.GetString("ExitFromInputExtendedOfflineCheckCommandShortDescription");
            longDescription = UIResourceManager.GetString("ExitFromInputExtendedOfflineCheckCommandLongDescription");
            AddRowToKeyGroupTable(keyGroupTable, _key, _value, shortDescription, longDescription);
            
            _key = FastKeys.ExtendedOfflineCheckCommandListDown;
            _value = Keys.Down;
            shortDescription = UIResourceManager.GetString("ExtendedOfflineCheckCommandListDownShortDescription");
            longDescription = UIResourceManager.GetString("ExtendedOfflineCheckCommandListDownLongDescription");
            AddRowToKeyGroupTable(keyGroupTable, _key, _value, shortDescription, longDescription);
            
            _key = FastKeys.ExtendedOfflineCheckCommandListUp;
            _value = Keys.Up;
            shortDescription = UIResourceManager.GetString("ExtendedOfflineCheckCommandListUpShortDescription");
            longDescription = UIResourceManager.GetString("ExtendedOfflineCheckCommandListUpLongDescription");
            AddRowToKeyGroupTable(keyGroupTable, _key, _value, shortDescription, longDescription);
            
            CurrencyManager cm = GetCurrencyManager(keyGroupTable);
            cm.CurrentChanged += new EventHandler(cm_CurrentChanged);
            
            return keyGroupTable;
        }  
        
        /// <summary>
        /// Fills a five-row group for the sale discount; here Up goes to the decrease action and
        /// Down to the increase action.
        /// </summary>
        private DataTable Create51KeyGroupTable()
        {
            DataTable keyGroupTable = CreateKeyGroupTable();

            FastKeys _key = FastKeys.DecreaseSaleDiscount;
            Keys _value = Keys.Up;
            string shortDescription = UIResourceManager.GetString("DecreaseSaleDiscountShortDescription");
            string longDescription = UIResourceManager.GetString("DecreaseSaleDiscountLongDescription");
            AddRowToKeyGroupTable(keyGroupTable, _key, _value, shortDescription, longDescription);
            
            _key = FastKeys.IncreaseSaleDiscount;
            _value = Keys.Down;
            shortDescription = UIResourceManager.GetString("IncreaseSaleDiscountShortDescription");
            longDescription = UIResourceManager.GetString("IncreaseSaleDiscountLongDescription");
            AddRowToKeyGroupTable(keyGroupTable, _key, _value, shortDescription, longDescription);

            _key = FastKeys.InputSaleDiscountRatePercentDecrease;
            // OemMinus (189) and Oemplus (187) are the minus and plus keys on the main keyboard,
            // not the numeric keypad keys Keys.Subtract and Keys.Add.
            _value = Keys.OemMinus;
            shortDescription = UIResourceManager.GetString("InputSaleDiscountRatePercentDecreaseShortDescription");
            longDescription = UIResourceManager.GetString("InputSaleDiscountRatePercentDecreaseLongDescription");
            AddRowToKeyGroupTable(keyGroupTable, _key, _value, shortDescription, longDescription);
            
            // Escape sits between the two percent rows, so in the unsorted grid the rows appear as
            // Up, Down, minus, Escape, plus.
            _key = FastKeys.ExitFromInputSaleDiscountRatePercentSetForm;
            _value = Keys.Escape;
            shortDescription = UIResourceManager.GetString("ExitFromInputSaleDiscountRatePercentSetFormShortDescription");
            longDescription = UIResourceManager.GetString("ExitFromInputSaleDiscountRatePercentSetFormLongDescription");
            AddRowToKeyGroupTable(keyGroupTable, _key, _value, shortDescription, longDescription);

            _key = FastKeys.InputSaleDiscountRatePercentIncrease;
            _value = Keys.Oemplus;
            shortDescription = UIResourceManager.GetString("InputSaleDiscountRatePercentIncreaseShortDescription");
            longDescription = UIResourceManager.GetString("InputSaleDiscountRatePercentIncreaseLongDescription");
            AddRowToKeyGroupTable(keyGroupTable, _key, _value, shortDescription, longDescription);
            
            CurrencyManager cm = GetCurrencyManager(keyGroupTable);
            cm.CurrentChanged += new EventHandler(cm_CurrentChanged);
            return keyGroupTable;
        }
        /// <summary>
        /// Fills a four-row group for setting a percent value: Up for increase, Down for decrease,
        /// Return to set it and Escape to leave.
        /// </summary>
        private DataTable Create52KeyGroupTable()
        {
            DataTable keyGroupTable = CreateKeyGroupTable();

            FastKeys _key = FastKeys.IncreaseSaleDiscountRatePercentValue;
            Keys _value = Keys.Up;
            string shortDescription = UIResourceManager.GetString("IncreaseSaleDiscountRatePercentValueShortDescription");
            string longDescription = UIResourceManager.GetString("IncreaseSaleDiscountRatePercentValueLongDescription");
            
            AddRowToKeyGroupTable(keyGroupTable, _key, _value, shortDescription, longDescription);

            _key = FastKeys.DecreaseSaleDiscountRatePercentValue;
            _value = Keys.Down;
            shortDescription = UIResourceManager.GetString("DecreaseSaleDiscountRatePercentValueShortDescription");
            longDescription = UIResourceManager.GetString("DecreaseSaleDiscountRatePercentValueLongDescription");
            AddRowToKeyGroupTable(keyGroupTable, _key, _value, shortDescription, longDescription);
            
            _key = FastKeys.SetSaleDiscountRatePercentValue;
            _value = Keys.Return;
            shortDescription = UIResourceManager.GetString("SetSaleDiscountRatePercentValueShortDescription");
            longDescription = UIResourceManager.GetString("SetSaleDiscountRatePercentValueLongDescription");
            AddRowToKeyGroupTable(keyGroupTable, _key, _value, shortDescription, longDescription);

            _key = FastKeys.ExitFromSetSaleDiscountRatePercentValueForm;
            _value = Keys.Escape;
            shortDescription = UIResourceManager.GetString("ExitFromSetSaleDiscountRatePercentValueFormShortDescription");
            longDescription = UIResourceManager.GetString("ExitFromSetSaleDiscountRatePercentValueFormLongDescription");
            AddRowToKeyGroupTable(keyGroupTable, _key, _value, shortDescription, longDescription);
            
            CurrencyManager cm = GetCurrencyManager(keyGroupTable);
            cm.CurrentChanged += new EventHandler(cm_CurrentChanged);
            return keyGroupTable;
        }
        /// <summary>
        /// Fills a four-row group for a search list over groups: Up, Down, Return to select and
        /// Escape to leave.
        /// </summary>
        private DataTable Create55KeyGroupTable()
        {
            DataTable keyGroupTable = CreateKeyGroupTable();

            FastKeys _key = FastKeys.SearchGroupsItemsUp;
            Keys _value = Keys.Up;
            string shortDescription = UIResourceManager.GetString("SearchGroupsItemsUpShortDescription");
            string longDescription = UIResourceManager.GetString("SearchGroupsItemsUpLongDescription");
            
            AddRowToKeyGroupTable(keyGroupTable, _key, _value, shortDescription, longDescription);

            _key = FastKeys.SearchGroupsItemsDown;
            _value = Keys.Down;
            shortDescription = UIResourceManager.GetString("SearchGroupsItemsDownShortDescription");
            longDescription = UIResourceManager.GetString("SearchGroupsItemsDownLongDescription");
            AddRowToKeyGroupTable(keyGroupTable, _key, _value, shortDescription, longDescription);
            
            _key = FastKeys.SelectSearchGroupsItem;
            _value = Keys.Return;
            shortDescription = UIResourceManager.GetString("SelectSearchGroupsItemShortDescription");
            longDescription = UIResourceManager.GetString("SelectSearchGroupsItemLongDescription");
            AddRowToKeyGroupTable(keyGroupTable, _key, _value, shortDescription, longDescription);

            _key = FastKeys.ExitFromSearchGroupsItems;
            _value = Keys.Escape;
            shortDescription = UIResourceManager.GetString("ExitFromSearchGroupsItemsShortDescription");
            longDescription = UIResourceManager.GetString("ExitFromSearchGroupsItemsLongDescription");
            AddRowToKeyGroupTable(keyGroupTable, _key, _value, shortDescription, longDescription);
            
            CurrencyManager cm = GetCurrencyManager(keyGroupTable);
            cm.CurrentChanged += new EventHandler(cm_CurrentChanged);
            return keyGroupTable;
        }
        /// <summary>
        /// Fills a group with a single row, so its CurrencyManager has exactly one position and
        /// that row is always the current one.
        /// </summary>
        private DataTable Create56KeyGroupTable()
        {
            DataTable keyGroupTable = CreateKeyGroupTable();

            FastKeys _key = FastKeys.SelectAndApplyWareSearched;
            Keys _value = Keys.Return;
            string shortDescription = UIResourceManager.GetString("SelectAndApplyWareSearchedShortDescription");
            string longDescription = UIResourceManager.GetString("SelectAndApplyWareSearchedLongDescription");
            
            AddRowToKeyGroupTable(keyGroupTable, _key, _value, shortDescription, longDescription);

            CurrencyManager cm = GetCurrencyManager(keyGroupTable);
            cm.CurrentChanged += new EventHandler(cm_CurrentChanged);
            return keyGroupTable;
        }
        
        #endregion

        /// <summary>
        /// Every group table is built here with the same name, keyGroupTableName; that shared name
        /// is what lets the single style from InitKeysGroupDataGridStyles apply to whichever group
        /// table the grid shows.
        /// </summary>
        private DataTable CreateKeyGroupTable()
        {
            DataTable keyGroupTable = new DataTable(keyGroupTableName);

            // Create Key column
            DataColumn keyColumn = new DataColumn();
            keyColumn.ReadOnly = false;
            keyColumn.ColumnName = keyGroupKeyColumnName;
            // Type.GetType("System.Int32") resolves to the int type, so both FastKeys and Keys
            // values are stored as their integer values rather than as enum objects.
            keyColumn.DataType = System.Type.GetType("System.Int32");
            // Unique adds a constraint to the table, so one group can never hold two rows for the
            // same FastKeys action.
            keyColumn.Unique = true;
            // AllowDBNull false on all four columns means a row must carry a key, a value and both
            // descriptions before Rows.Add accepts it.
            keyColumn.AllowDBNull = false;
            keyGroupTable.Columns.Add(keyColumn);
           
            // Create Value column
            DataColumn valueColumn = new DataColumn();
            valueColumn.ReadOnly = false;
            valueColumn.ColumnName = keyGroupValueColumnName;
            valueColumn.DataType = System.Type.GetType("System.Int32");
            // The value is not unique because different actions in one group may default to the
            // same key, as group 44 does with Return.
            valueColumn.Unique = false;
            valueColumn.AllowDBNull = false;
            keyGroupTable.Columns.Add(valueColumn);

            // Create ShortDescription column
            DataColumn shortDescriptionColumn = new DataColumn();
            shortDescriptionColumn.ReadOnly = false;
            shortDescriptionColumn.ColumnName = keyGroupShortDescriptionColumnName;
            // Both description columns are strings; the short one is shown in the grid, and the
            // long one only in the label filled by InitKeyGroupInfoElements.
            shortDescriptionColumn.DataType = System.Type.GetType("System.String");
            shortDescriptionColumn.Unique = false;
            shortDescriptionColumn.AllowDBNull = false;
            keyGroupTable.Columns.Add(shortDescriptionColumn);
            
            // Create LongDescription column
            DataColumn longDescriptionColumn = new DataColumn();
            longDescriptionColumn.ReadOnly = false;
            longDescriptionColumn.ColumnName = keyGroupLongDescriptionColumnName;
            longDescriptionColumn.DataType = System.Type.GetType("System.String");
            longDescriptionColumn.Unique = false;
            longDescriptionColumn.AllowDBNull = false;
            keyGroupTable.Columns.Add(longDescriptionColumn);

            return keyGroupTable;
        }

        /// <summary>
        /// Creates a row with the table's schema, fills all four columns and attaches the row. The
        /// enums must be cast to int to match the Int32 columns; constraints are checked when the
        /// row is added, not while it is filled.
        /// </summary>
        private void AddRowToKeyGroupTable(DataTable keyGroupTable, FastKeys _key, Keys _value, string shortDescription,
                                           string longDescription)
        {
            DataRow keyGroupRow = keyGroupTable.NewRow();
            // For example, FastKeys values are stored as their integer value and Keys.Escape is
            // stored as 27; InitKeyGroupInfoElements casts the value back to Keys.
            keyGroupRow[keyGroupKeyColumnName] = (int)_key;
            keyGroupRow[keyGroupValueColumnName] = (int)_value;
            keyGroupRow[keyGroupShortDescriptionColumnName] = shortDescription;
            keyGroupRow[keyGroupLongDescriptionColumnName] = longDescription;
            // If the unique or non-null constraint fails, Rows.Add throws and the detached row is
            // not added, so the table keeps its earlier rows unchanged.
            keyGroupTable.Rows.Add(keyGroupRow);
        }

        // Initialize KeysGroup DataGrid control styles
        private void InitKeysGroupDataGridStyles()
        {
            // Create and initialize DataTableStyle object
            DataGridTableStyle keysGroupTableStyle = new GUI.DataGridTableStyle();

            // Create and initialize ShortDescription Column style
            SaManagerColoredTextBoxColumn shortDescriptionColumnStyle = new SaManagerColoredTextBoxColumn();
            // The column style is matched to the short description column by name, so
            // keyGroupShortDescriptionColumnName must stay identical to the name used in
            // CreateKeyGroupTable.
            shortDescriptionColumnStyle.MappingName = keyGroupShortDescriptionColumnName;
            // The widths are in pixels; this column takes 450 and the key column 140.
            shortDescriptionColumnStyle.Width = 450;
            shortDescriptionColumnStyle.ReadOnly = true;
            shortDescriptionColumnStyle.ShowSelect = true;

            // Only two column styles are added, so the grid shows just the description and the
            // key. The FastKeys key column and the long description stay hidden and reach the user
            // through InitKeyGroupInfoElements instead.
            keysGroupTableStyle.GridColumnStyles.Add(shortDescriptionColumnStyle);

            // Create and initialize Value Column style
            SaManagerColoredTextBoxColumn valueColumnStyle = new SaManagerColoredTextBoxColumn();
            valueColumnStyle.MappingName = valueColumnName;
            valueColumnStyle.Width = 140;
            valueColumnStyle.ReadOnly = true;
            valueColumnStyle.ShowSelect = true;
            // The column raises GetValue to valueColumn_GetValue, which takes part in what this
            // column displays.
            valueColumnStyle.GetValue += new GetValueEventHandler(valueColumn_GetValue);

            keysGroupTableStyle.GridColumnStyles.Add(valueColumnStyle);


            // Add the created TableStyle to its DataGrid control
            keysGroupTableStyle.MappingName = keyGroupTableName; // Binding DataTable with current DataTableStyle
            keysGroupTableStyle.GridLineColor = Color.Black;
            keysGroupTableStyle.AllowSorting = true;
            // The grid is read-only; key changes are made through keyCombinationTextBox and not by
            // editing cells.
            keysGroupTableStyle.ReadOnly = true;
            keysGroupTableStyle.RowHeadersVisible = false;

            // DataGrid rejects a second table style with the same MappingName by throwing, so the
            // existing styles are cleared first and the method can run more than once.
            keysGroupDataGrid.TableStyles.Clear();
            keysGroupDataGrid.TableStyles.Add(keysGroupTableStyle);
        }

        
        /// <summary>
        /// Copies the key and long description of the CurrencyManager's current row into the editor
        /// controls; this is where the hidden long description column becomes visible.
        /// </summary>
        private void InitKeyGroupInfoElements(CurrencyManager cm)
        {
            // For a bound DataTable, cm.Current is a DataRowView. On an empty table Current
            // throws, because there is no valid position; every group table built here has at
            // least one row.
            DataRow currentKeyGroupRow = ((DataRowView) cm.Current).Row;
            // The stored boxed int can be unboxed straight to Keys because Keys is based on int; a
            // stored 38, for example, comes back as Keys.Up.
            Keys _value = (Keys) currentKeyGroupRow[keyGroupValueColumnName];
            string longDescription = (string) currentKeyGroupRow[keyGroupLongDescriptionColumnName];

            keyCombinationTextBox.KeyCombination = _value;
            keysLongDescriptionLabel.Text = longDescription;
        }

// -- BEGIN VIDEO SURVEILLANCE SYSTEMS SECTION --

        private void CreateVideoSurveillanceSystemsUIElements()
        {
            // The three parameter grids are built first because the tree node tags below must
            // refer to them.
            DataGridView prismaParamsDataGridView = CreateAndPopulatePrismaParamsDataGridView();
            DataGridView g2ParamsDataGridView = CreateAndPopulateG2ParamsDataGridView();
            DataGridView posIntellectParamsDataGridView = CreateAndPopulatePosIntellectParamsDataGridView();
            
            // All three grids are children of the same captions panel; the tag on each tree node
            // records which grid belongs to which system.
            pnlVideoSurveillanceSystemsCaptions.Controls.Add(prismaParamsDataGridView);
            pnlVideoSurveillanceSystemsCaptions.Controls.Add(g2ParamsDataGridView);
            pnlVideoSurveillanceSystemsCaptions.Controls.Add(posIntellectParamsDataGridView);

            // Each tag pairs a CashPvg flag with its parameter grid, so a tree node carries both
            // the setting it turns on and the grid holding its parameters.
            VideoSurveillanceSystemsListItemTag prismaListItemTag = new VideoSurveillanceSystemsListItemTag(CashPvg.UsePVG_Prisma, prismaParamsDataGridView);
            VideoSurveillanceSystemsListItemTag g2ListItemTag = new VideoSurveillanceSystemsListItemTag(CashPvg.UsePVG_G2, g2ParamsDataGridView);
            VideoSurveillanceSystemsListItemTag posIntellectListItemTag = new VideoSurveillanceSystemsListItemTag(CashPvg.UsePVG_POSIntellect, posIntellectParamsDataGridView);
            
            // The resulting tree fills its panel through DockStyle.Fill.
            listOfVideoSurveillanceSystems = CreateTreeView(DockStyle.Fill,false,false,true,false);
            // Nodes are added in a fixed order: index 0 is the first system, which is the one
            // selected at the end.
            listOfVideoSurveillanceSystems.Nodes.Add(CreateTreeNode(prismaListItemTag,UIResourceManager.GetString("VideoSurveillanceSystem_Prisma")));
            listOfVideoSurveillanceSystems.Nodes.Add(CreateTreeNode(g2ListItemTag,UIResourceManager.GetString("VideoSurveillanceSystem_G2")));
            listOfVideoSurveillanceSystems.Nodes.Add(CreateTreeNode(posIntellectListItemTag,UIResourceManager.GetString("VideoSurveillanceSystem_POSIntellect")));
            
            // Both handlers are attached before any node is selected, so the selection made at the
            // end of this method reaches listOfVideoSurveillanceSystemsTreeView_AfterSelect.
            listOfVideoSurveillanceSystems.AfterSelect += new TreeViewEventHandler(listOfVideoSurveillanceSystemsTreeView_AfterSelect);
            listOfVideoSurveillanceSystems.AfterCheck += new TreeViewEventHandler(listOfVideoSurveillanceSystems_AfterCheck);
            
            pnlVideoSurveillanceSystems.Controls.Add(listOfVideoSurveillanceSystems);

            // The first node is selected last, after the tree is in its panel and the handlers are
            // hooked; Nodes[0] always exists because three nodes were added above.
            listOfVideoSurveillanceSystems.SelectedNode = listOfVideoSurveillanceSystems.Nodes[0];
        }
        
        /// <summary>
        /// Builds a two-row parameter grid: host name and port, each with a localized caption and a
        /// default text value.
        /// </summary>
        private DataGridView CreateAndPopulatePrismaParamsDataGridView()
        {
            DataGridView videoSurveillanceSystemsDataGridView = CreateVidSurSysParametersDataGridView();

            // The columns are added with empty header text. They must exist before the rows,
            // because each row below supplies exactly one cell per column, in column order.
            videoSurveillanceSystemsDataGridView.Columns.Add(propertyDescriptionColumnName, String.Empty);
            videoSurveillanceSystemsDataGridView.Columns.Add(propertyValueColumnName, String.Empty);
            // Only the caption column is read-only; the value column stays editable so the user
            // can change the defaults.
            videoSurveillanceSystemsDataGridView.Columns[propertyDescriptionColumnName].ReadOnly = true;

            // The row Tag holds the CashSPvg setting that the row's value belongs to, so the row
            // can be matched to its setting without relying on its position.
            DataGridViewRow prismaServerHostNameRow = new DataGridViewRow ();
            prismaServerHostNameRow.Tag = CashSPvg.PrismaServerHostName;
            // The row height is fixed at 17 pixels, matching the other parameter rows.
            prismaServerHostNameRow.Height = 17;

            DataGridViewTextBoxCell prismaHostNameCaptionCell = new DataGridViewTextBoxCell ();
            prismaHostNameCaptionCell.Value = UIResourceManager.GetString("VideoSurveillanceSystem_PrismaServerHostName");
            prismaServerHostNameRow.Cells.Add(prismaHostNameCaptionCell);
             
            DataGridViewTextBoxCell prismaHostNameValueCell = new DataGridViewTextBoxCell ();
            // Defaults are stored as strings in text cells, so the port is text here, not a
            // number.
            prismaHostNameValueCell.Value = "127.0.0.1";
            prismaServerHostNameRow.Cells.Add(prismaHostNameValueCell);

            // The caption cell was added before the value cell, which puts them under the
            // description and value columns in that order.
            videoSurveillanceSystemsDataGridView.Rows.Add(prismaServerHostNameRow);



            DataGridViewRow prismaServerPortRow = new DataGridViewRow ();
            prismaServerPortRow.Tag = CashSPvg.PrismaServerPort;
            prismaServerPortRow.Height = 17;

            DataGridViewTextBoxCell prismaPortCaptionCell = new DataGridViewTextBoxCell ();
            prismaPortCaptionCell.Value = UIResourceManager.GetString("VideoSurveillanceSystem_PrismaServerPort");
            prismaServerPortRow.Cells.Add(prismaPortCaptionCell);
             
            DataGridViewTextBoxCell prismaPortValueCell = new DataGridViewTextBoxCell ();
            prismaPortValueCell.Value = "21845";
            prismaServerPortRow.Cells.Add(prismaPortValueCell);

            videoSurveillanceSystemsDataGridView.Rows.Add(prismaServerPortRow);
             

            return videoSurveillanceSystemsDataGridView;
        }

        /// <summary>
        /// Builds a three-row parameter grid: protocol version, host name and port. The version
        /// uses a combo box cell and the others use text cells.
        /// </summary>
        private DataGridView CreateAndPopulateG2ParamsDataGridView()
        {
            DataGridView videoSurveillanceSystemsDataGridView = CreateVidSurSysParametersDataGridView();

            videoSurveillanceSystemsDataGridView.Columns.Add(propertyDescriptionColumnName, String.Empty);
            videoSurveillanceSystemsDataGridView.Columns.Add(propertyValueColumnName, String.Empty);
            videoSurveillanceSystemsDataGridView.Columns[propertyDescriptionColumnName].ReadOnly = true;

            DataGridViewRow G2ProtocolVersionRow = new DataGridViewRow ();
            G2ProtocolVersionRow.Tag = CashSPvg.G2_ProtocolVersion;
            G2ProtocolVersionRow.Height = 17;

            DataGridViewTextBoxCell G2ProtocolVersionCaptionCell = new DataGridViewTextBoxCell ();
            G2ProtocolVersionCaptionCell.Value = UIResourceManager.GetString("VideoSurveillanceSystem_G2ProtocolVersion");
            G2ProtocolVersionRow.Cells.Add(G2ProtocolVersionCaptionCell);

            // A combo box cell limits the protocol version to the listed items.
            DataGridViewComboBoxCell G2ProtocolVersionValueCell = new DataGridViewComboBoxCell();
            G2ProtocolVersionValueCell.Items.Add("1.31");
            G2ProtocolVersionValueCell.Items.Add("2.10");
            // The default must be one of the combo cell's Items, otherwise the DataGridView
            // reports a DataError when it shows the cell; "1.31" is the first item added.
            G2ProtocolVersionValueCell.Value = "1.31";
            G2ProtocolVersionRow.Cells.Add(G2ProtocolVersionValueCell);

            videoSurveillanceSystemsDataGridView.Rows.Add(G2ProtocolVersionRow);


            DataGridViewRow G2ServerHostNameRow = new DataGridViewRow ();
            // Each row gets its own CashSPvg tag, so the three rows map to three distinct
            // settings.
            G2ServerHostNameRow.Tag = CashSPvg.G2_ServerHostName;
            G2ServerHostNameRow.Height = 17;

            DataGridViewTextBoxCell G2HostNameCaptionCell = new DataGridViewTextBoxCell ();
            G2HostNameCaptionCell.Value = UIResourceManager.GetString("VideoSurveillanceSystem_G2ServerHostName");
            G2ServerHostNameRow.Cells.Add(G2HostNameCaptionCell);
             
            DataGridViewTextBoxCell G2HostNameValueCell = new DataGridViewTextBoxCell ();
            G2HostNameValueCell.Value = "127.0.0.1";
            G2ServerHostNameRow.Cells.Add(G2HostNameValueCell);

            videoSurveillanceSystemsDataGridView.Rows.Add(G2ServerHostNameRow);



            DataGridViewRow G2ServerPortRow = new DataGridViewRow ();
            G2ServerPortRow.Tag = CashSPvg.G2_ServerPort;
            G2ServerPortRow.Height = 17;

            DataGridViewTextBoxCell G2PortCaptionCell = new DataGridViewTextBoxCell ();
            G2PortCaptionCell.Value = UIResourceManager.GetString("VideoSurveillanceSystem_G2ServerPort");
            G2ServerPortRow.Cells.Add(G2PortCaptionCell);
             
            DataGridViewTextBoxCell G2PortValueCell = new DataGridViewTextBoxCell ();
            // The port default is a string, like the host name default above it.
            G2PortValueCell.Value = "12345";
            G2ServerPortRow.Cells.Add(G2PortValueCell);

            videoSurveillanceSystemsDataGridView.Rows.Add(G2ServerPortRow);
             

            
            return videoSurveillanceSystemsDataGridView;
        }

        /// <summary>
        /// Builds a two-row parameter grid with the same host name and port layout as the first
        /// system's grid, under different CashSPvg tags and captions.
        /// </summary>
        private DataGridView CreateAndPopulatePosIntellectParamsDataGridView()
        {
            DataGridView videoSurveillanceSystemsDataGridView = CreateVidSurSysParametersDataGridView();

            videoSurveillanceSystemsDataGridView.Columns.Add(propertyDescriptionColumnName, String.Empty);
            videoSurveillanceSystemsDataGridView.Columns.Add(propertyValueColumnName, String.Empty);
            videoSurveillanceSystemsDataGridView.Columns[propertyDescriptionColumnName].ReadOnly = true;

            DataGridViewRow posIntServerHostNameRow = new DataGridViewRow ();
            // The tag ties this row to its own CashSPvg setting, separate from the first system's
            // host name setting.
            posIntServerHostNameRow.Tag = CashSPvg.POSIntServerHostName;
            posIntServerHostNameRow.Height = 17;

            DataGridViewTextBoxCell posIntServerHostNameCaptionCell = new DataGridViewTextBoxCell ();
            posIntServerHostNameCaptionCell.Value = UIResourceManager.GetString("VideoSurveillanceSystem_PosIntellectServerHostName");
            posIntServerHostNameRow.Cells.Add(posIntServerHostNameCaptionCell);
             
            DataGridViewTextBoxCell posIntHostNameValueCell = new DataGridViewTextBoxCell ();
            posIntHostNameValueCell.Value = "127.0.0.1";
            posIntServerHostNameRow.Cells.Add(posIntHostNameValueCell);

            videoSurveillanceSystemsDataGridView.Rows.Add(posIntServerHostNameRow);



            DataGridViewRow posIntServerPortRow = new DataGridViewRow ();
            posIntServerPortRow.Tag = CashSPvg.POSIntServerPort;
            posIntServerPortRow.Height = 17;

            DataGridViewTextBoxCell posIntPortCaptionCell = new DataGridViewTextBoxCell ();
            posIntPortCaptionCell.Value = UIResourceManager.GetString("VideoSurveillanceSystem_PosIntellectServerPort");
            posIntServerPortRow.Cells.Add(posIntPortCaptionCell);
             
            DataGridViewTextBoxCell posIntPortValueCell = new DataGridViewTextBoxCell ();
            // Each system's port row holds its own default string, and the user can edit it in the
            // value column.
            posIntPortValueCell.Value = "21846";
            posIntServerPortRow.Cells.Add(posIntPortValueCell);

            videoSurveillanceSystemsDataGridView.Rows.Add(posIntServerPortRow);
             

            return videoSurveillanceSystemsDataGridView;
        }
        
// -- END VIDEO SURVEILLANCE SYSTEMS SECTION --
    }
}
