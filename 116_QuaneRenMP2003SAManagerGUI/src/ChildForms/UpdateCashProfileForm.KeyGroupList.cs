/*
 * Builds the keyboard-shortcut reference used by the cash profile update form: each group of
 * function keys becomes a DataTable of rows, and the groups are gathered under their headings.
 * CreateKeyGroupList calls one factory per group in a fixed sequence and pairs each returned table
 * with a heading string, which it mostly fetches from UIResourceManager by a FastKeys resource
 * name. Each factory in this file follows one pattern: take an empty table from
 * CreateKeyGroupTable, append one row per shortcut through AddRowToKeyGroupTable, then attach
 * cm_CurrentChanged to the CurrencyManager that GetCurrencyManager returns for that table. Because
 * every one of these tables reports to that same form handler, a change of current row in any of
 * these groups reaches it.
 */
using System;
using System.Data;
using System.Collections;
using System.Windows.Forms;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.Views;
namespace QuaneRen.MP2003.SAManager.GUI.ChildForms {
	public partial class UpdateCashProfileForm : BaseView	{

		#region Методы создания таблиц функциональных клавиш
		/// <summary>
		/// Динамически создает набор Key-групп для формы изменения профиля наличных
		/// </summary>
		/// <returns>Массив пар ключ-значение, где ключ- заголовок группы с функциональными клавишами, а значение
		/// DataTable, содержащая перечень и описание всех функциональных клавиш группы</returns>
		private ArrayList CreateKeyGroupList()
		{
			// strKey and dataTable are scratch variables reassigned for every group.
			// DictionaryEntry is a struct, so each Add stores the heading and table reference held
			// at that moment, and later reassignments leave earlier entries unchanged.
			string strKey;
			DataTable dataTable;
			// The list holds DictionaryEntry values whose Key is the group heading string and
			// whose Value is that group's DataTable. ArrayList is untyped, so readers must cast
			// both back. Entries keep the order of the Add calls below, so moving a block moves
			// that group in the list.
			ArrayList ar = new ArrayList();

			// Each block takes the same three steps: resolve the heading through the resource
			// manager, build the table, then add the pair. The heading comes from the group's own
			// FastKeys resource entry while the rows come from a separate factory, so the two are
			// kept in step only by being written side by side here.
			strKey = UIResourceManager.GetString(FastKeys.UpdateCashPageGroup.ResourceName);
			dataTable = Create44KeyGroupTable();
			ar.Add(new DictionaryEntry(strKey, dataTable));

			strKey = UIResourceManager.GetString(FastKeys.UpdateCashFirstKeyGroup.ResourceName);
			dataTable = CreateFirstKeyGroupTable();
			ar.Add(new DictionaryEntry(strKey, dataTable));

			strKey = UIResourceManager.GetString(FastKeys.UpdateCashSecondKeyGroup.ResourceName);
			dataTable = CreateSecondKeyGroupTable();
			ar.Add(new DictionaryEntry(strKey, dataTable));

			strKey = UIResourceManager.GetString(FastKeys.UpdateCashThirdKeyGroup.ResourceName);
			dataTable = CreateThirdKeyGroupTable();
			ar.Add(new DictionaryEntry(strKey, dataTable));

			strKey = UIResourceManager.GetString(FastKeys.UpdateCashFourthKeyGroup.ResourceName);
			dataTable = CreateFourthKeyGroupTable();
			ar.Add(new DictionaryEntry(strKey, dataTable));

			strKey = UIResourceManager.GetString(FastKeys.UpdateCashFifthKeyGroup.ResourceName);
			dataTable = CreateFifthKeyGroupTable();
			ar.Add(new DictionaryEntry(strKey, dataTable));

			strKey = UIResourceManager.GetString(FastKeys.UpdateCashSeventhKeyGroup.ResourceName);
			dataTable = CreateSeventhKeyGroupTable();
			ar.Add(new DictionaryEntry(strKey, dataTable));

			// Unlike the other groups, this heading is an inline Russian literal rather than a
			// resource lookup. It therefore stays the same whatever culture UIResourceManager
			// resolves the other headings in. It pairs with CreateSeventh1KeyGroupTable, whose row
			// texts are literals as well.
			strKey = "Форма выдачи наличных покупателю";
			dataTable = CreateSeventh1KeyGroupTable();
			ar.Add(new DictionaryEntry(strKey, dataTable));


			// This block's factory is Create51KeyGroupTable, paired with the give-receipt heading.
			// Its position in the list is set by where the block sits, between the cash-issue
			// group and the eighth group, not by the number in the factory name.
			strKey = UIResourceManager.GetString(FastKeys.UpdateCashGiveReceiptKeyGroup.ResourceName);
			dataTable = Create51KeyGroupTable();
			ar.Add(new DictionaryEntry(strKey, dataTable));

			strKey = UIResourceManager.GetString(FastKeys.UpdateCashEighthKeyGroup.ResourceName);
			dataTable = CreateEighthKeyGroupTable();
			ar.Add(new DictionaryEntry(strKey, dataTable));

			strKey = UIResourceManager.GetString(FastKeys.UpdateCashNinthKeyGroup.ResourceName);
			dataTable = CreateNinthKeyGroupTable();
			ar.Add(new DictionaryEntry(strKey, dataTable));

			strKey = UIResourceManager.GetString(FastKeys.UpdateCashTenthKeyGroup.ResourceName);
			dataTable = CreateTenthKeyGroupTable();
			ar.Add(new DictionaryEntry(strKey, dataTable));

			strKey = UIResourceManager.GetString(FastKeys.UpdateCashEleventhKeyGroup.ResourceName);
			dataTable = CreateEleventhKeyGroupTable();
			ar.Add(new DictionaryEntry(strKey, dataTable));

			strKey = UIResourceManager.GetString(FastKeys.UpdateCashTwelfthKeyGroup.ResourceName);
			dataTable = CreateTwelfthKeyGroupTable();
			ar.Add(new DictionaryEntry(strKey, dataTable));

			strKey = UIResourceManager.GetString(FastKeys.UpdateCashThirteenthKeyGroup.ResourceName);
			dataTable = CreateThirteenthKeyGroupTable();
			ar.Add(new DictionaryEntry(strKey, dataTable));

			strKey = UIResourceManager.GetString(FastKeys.UpdateCashFifteenthKeyGroup.ResourceName);
			dataTable = CreateFifteenthKeyGroupTable();
			ar.Add(new DictionaryEntry(strKey, dataTable));

			strKey = UIResourceManager.GetString(FastKeys.UpdateCashSixteenthKeyGroup.ResourceName);
			dataTable = CreateSixteenthKeyGroupTable();
			ar.Add(new DictionaryEntry(strKey, dataTable));

			strKey = UIResourceManager.GetString(FastKeys.UpdateCashSeventeenthKeyGroup.ResourceName);
			dataTable = CreateSeventeenthKeyGroupTable();
			ar.Add(new DictionaryEntry(strKey, dataTable));

			strKey = UIResourceManager.GetString(FastKeys.UpdateCashNineteenthKeyGroup.ResourceName);
			dataTable = CreateNineteenthKeyGroupTable();
			ar.Add(new DictionaryEntry(strKey, dataTable));

			strKey = UIResourceManager.GetString(FastKeys.UpdateCashTwentiethKeyGroup.ResourceName);
			dataTable = CreateTwentiethKeyGroupTable();
			ar.Add(new DictionaryEntry(strKey, dataTable));

			strKey = UIResourceManager.GetString(FastKeys.UpdateCashTwentyFirstKeyGroup.ResourceName);
			dataTable = CreateTwentyFirstKeyGroupTable();
			ar.Add(new DictionaryEntry(strKey, dataTable));

			strKey = UIResourceManager.GetString(FastKeys.UpdateCashTwentySecondKeyGroup.ResourceName);
			dataTable = CreateTwentySecondKeyGroupTable();
			ar.Add(new DictionaryEntry(strKey, dataTable));

			strKey = UIResourceManager.GetString(FastKeys.UpdateCashTwentyThirdKeyGroup.ResourceName);
			dataTable = CreateTwentyThirdKeyGroupTable();
			ar.Add(new DictionaryEntry(strKey, dataTable));

			strKey = UIResourceManager.GetString(FastKeys.UpdateCashTwentyFourthKeyGroup.ResourceName);
			dataTable = CreateTwentyFourthKeyGroupTable();
			ar.Add(new DictionaryEntry(strKey, dataTable));

			strKey = UIResourceManager.GetString(FastKeys.UpdateCashTwentySixthKeyGroup.ResourceName);
			dataTable = CreateTwentySixthKeyGroupTable();
			ar.Add(new DictionaryEntry(strKey, dataTable));

			strKey = UIResourceManager.GetString(FastKeys.UpdateCashTwentySeventhKeyGroup.ResourceName);
			dataTable = CreateTwentySeventhKeyGroupTable();
			ar.Add(new DictionaryEntry(strKey, dataTable));
			
			strKey = UIResourceManager.GetString(FastKeys.UpdateCashTwentyEighthKeyGroup.ResourceName);
			dataTable = CreateTwentyEighthKeyGroupTable();
			ar.Add(new DictionaryEntry(strKey, dataTable));


			strKey = UIResourceManager.GetString(FastKeys.UpdateCashTwentyNinthKeyGroup.ResourceName);
			dataTable = CreateTwentyNinthKeyGroupTable();
			ar.Add(new DictionaryEntry(strKey, dataTable));
			
			strKey = UIResourceManager.GetString(FastKeys.UpdateCashThirtiethKeyGroup.ResourceName);
			dataTable = CreateThirtiethKeyGroupTable();
			ar.Add(new DictionaryEntry(strKey, dataTable));

			strKey = UIResourceManager.GetString(FastKeys.UpdateCashThirtyFirstKeyGroup.ResourceName);
			dataTable = CreateThirtyFirstKeyGroupTable();
			ar.Add(new DictionaryEntry(strKey, dataTable));
			
			strKey = UIResourceManager.GetString(FastKeys.UpdateCashThirtySecondKeyGroup.ResourceName);
			dataTable = CreateThirtySecondKeyGroupTable();
			ar.Add(new DictionaryEntry(strKey, dataTable));
			
			strKey = UIResourceManager.GetString(FastKeys.UpdateCashThirtyThirdKeyGroup.ResourceName);
			dataTable = CreateThirtyThirdKeyGroupTable();
			ar.Add(new DictionaryEntry(strKey, dataTable));
			
			strKey = UIResourceManager.GetString(FastKeys.UpdateCashThirtyFourthKeyGroup.ResourceName);
			dataTable = CreateThirtyFourthKeyGroupTable();
			ar.Add(new DictionaryEntry(strKey, dataTable));
			
			
			strKey = UIResourceManager.GetString(FastKeys.UpdateCashThirtyFifthKeyGroup.ResourceName);
			dataTable = CreateThirtyFifthKeyGroupTable();
			ar.Add(new DictionaryEntry(strKey, dataTable));
			
			strKey = UIResourceManager.GetString(FastKeys.UpdateCashThirtySixthKeyGroup.ResourceName);
			dataTable = CreateThirtySixthKeyGroupTable();
			ar.Add(new DictionaryEntry(strKey, dataTable));
			
			strKey = UIResourceManager.GetString(FastKeys.UpdateCashThirtySeventhKeyGroup.ResourceName);
			dataTable = CreateThirtySeventhKeyGroupTable();
			ar.Add(new DictionaryEntry(strKey, dataTable));
			
			strKey = UIResourceManager.GetString(FastKeys.UpdateCashThirtyEighthKeyGroup.ResourceName);
			dataTable = CreateThirtyEighthKeyGroupTable();
			ar.Add(new DictionaryEntry(strKey, dataTable));

			strKey = UIResourceManager.GetString(FastKeys.UpdateCashFortiethKeyGroup.ResourceName);
			dataTable = CreateFortiethKeyGroupTable();
			ar.Add(new DictionaryEntry(strKey, dataTable));
			
			
			strKey = UIResourceManager.GetString(FastKeys.UpdateCashFortyFirstKeyGroup.ResourceName);
			dataTable = CreateFortyFirstKeyGroupTable();
			ar.Add(new DictionaryEntry(strKey, dataTable));
			
			strKey = UIResourceManager.GetString(FastKeys.UpdateCashFortySecondKeyGroup.ResourceName);
			dataTable = CreateFortySecondKeyGroupTable();
			ar.Add(new DictionaryEntry(strKey, dataTable));
			
			strKey = UIResourceManager.GetString(FastKeys.UpdateCashFortyThirdKeyGroup.ResourceName);
			dataTable = CreateFortyThirdKeyGroupTable();
			ar.Add(new DictionaryEntry(strKey, dataTable));

			
			strKey = UIResourceManager.GetString(FastKeys.UpdateCashForInternetOrderPageGroup.ResourceName);
			dataTable = Create45KeyGroupTable();
			ar.Add(new DictionaryEntry(strKey, dataTable));


			strKey = UIResourceManager.GetString(FastKeys.UpdateCashForReclamationPageGroup.ResourceName);
			dataTable = Create46KeyGroupTable();
			ar.Add(new DictionaryEntry(strKey, dataTable));


			strKey = UIResourceManager.GetString(FastKeys.UpdateCashForBestpriceKeyGroup.ResourceName);
			dataTable = Create47KeyGroupTable();
			ar.Add(new DictionaryEntry(strKey, dataTable));



			// These two branch reservation headings, and the reservation order heading after them,
			// use FastKeys members without the UpdateCash prefix. They are still resolved the same
			// way and placed in the same list.
			strKey = UIResourceManager.GetString(FastKeys.BranchReservationSaleKeyGroup.ResourceName);
			dataTable = Create48KeyGroupTable();
			ar.Add(new DictionaryEntry(strKey, dataTable));


			strKey = UIResourceManager.GetString(FastKeys.BranchReservationSalePaymentByOppositeKeyGroup.ResourceName);
			dataTable = Create49KeyGroupTable();
			ar.Add(new DictionaryEntry(strKey, dataTable));

			// Create52KeyGroupTable is added before Create50KeyGroupTable. As elsewhere, list
			// order follows the order of these blocks, not the numbers in the factory names.
			strKey = UIResourceManager.GetString(FastKeys.ReservationOrderSaleKeyGroup.ResourceName);
			dataTable = Create52KeyGroupTable();
			ar.Add(new DictionaryEntry(strKey, dataTable));

			strKey = UIResourceManager.GetString(FastKeys.UpdateCashSelectClinetForReturn.ResourceName);
			dataTable = Create50KeyGroupTable();
			ar.Add(new DictionaryEntry(strKey, dataTable));


			strKey = UIResourceManager.GetString(FastKeys.UpdateCashSelectPromoCodePageKeyGroup.ResourceName);
			dataTable = Create53KeyGroupTable();
			ar.Add(new DictionaryEntry(strKey, dataTable));


			strKey = UIResourceManager.GetString(FastKeys.UpdateCashSelectPromoCodeInfoPageKeyGroup.ResourceName);
			dataTable = Create54KeyGroupTable();
			ar.Add(new DictionaryEntry(strKey, dataTable));


			strKey = UIResourceManager.GetString(FastKeys.UpdateCashForPrintTTDDocuments.ResourceName);
			dataTable = Create55KeyGroupTable();
			ar.Add(new DictionaryEntry(strKey, dataTable));


			strKey = UIResourceManager.GetString(FastKeys.UpdateCashForSelectionGoodsWithTTDDocuments.ResourceName);
			dataTable = Create56KeyGroupTable();
			ar.Add(new DictionaryEntry(strKey, dataTable));

			// A new list is built on every call. Each factory in this file also creates a new
			// table and subscribes cm_CurrentChanged again, so repeated calls produce fresh tables
			// each with its own subscription rather than reusing earlier ones.
			return ar;

		}

		/// <summary>
		/// Builds the table for the first goods group: opening the sale form, stepping between
		/// goods, and opening the goods catalog for a query. Rows appear in the order they are
		/// added, which is why SelectPreviousGood on D3 comes before SelectNextGood on D2 rather
		/// than the rows being sorted by key.
		/// </summary>
		private DataTable CreateFirstKeyGroupTable()
		{
			// key is the FastKeys action stored in the row, and k is the WinForms key bound to it.
			// The two strings are the short and long texts. All four are overwritten for each row
			// before being passed to AddRowToKeyGroupTable.
			FastKeys key;
			Keys k;
			string description, longDescription;

			// CreateKeyGroupTable supplies the table that AddRowToKeyGroupTable then fills. Every
			// factory here starts from this same method, so all group tables come from one
			// constructor method.
			DataTable dt = CreateKeyGroupTable();

			key = FastKeys.OpenSaleForm;
			// Keys.D1 is the top-row digit 1 key. The numeric keypad 1 is a different value,
			// Keys.NumPad1, and is not bound here.
			k = Keys.D1;
			// Each row reads two resource entries, keyed by the ResourceName of companion FastKeys
			// members whose names end in Description and LongDescription, rather than by the
			// action member itself.
			description =  UIResourceManager.GetString(FastKeys.OpenSaleFormDescription.ResourceName);
			longDescription = UIResourceManager.GetString(FastKeys.OpenSaleFormLongDescription.ResourceName);
			// Each call appends one row. The table is passed in explicitly, so this one helper
			// serves every group factory.
			AddRowToKeyGroupTable(dt, key, k, description, longDescription);

			key = FastKeys.SelectPreviousGood;
			k = Keys.D3;
			description =  UIResourceManager.GetString(FastKeys.SelectPreviousGoodDescription.ResourceName);
			longDescription = UIResourceManager.GetString(FastKeys.SelectPreviousGoodLongDescription.ResourceName);
			AddRowToKeyGroupTable(dt, key, k, description, longDescription);
			
			key = FastKeys.SelectNextGood;
			k = Keys.D2;
			description =  UIResourceManager.GetString(FastKeys.SelectNextGoodDescription.ResourceName);
			longDescription = UIResourceManager.GetString(FastKeys.SelectNextGoodLongDescription.ResourceName);
			AddRowToKeyGroupTable(dt, key, k, description, longDescription);
			
			key = FastKeys.OpenGoodsCatalogForQuery;
			// Here Keys.Left opens the catalog. The fifth and tenth groups bind the same key to
			// closing a dialog, and the two bindings coexist because each group has its own table.
			k = Keys.Left;
			description =  UIResourceManager.GetString(FastKeys.OpenGoodsCatalogForQueryDescription.ResourceName);
			longDescription = UIResourceManager.GetString(FastKeys.OpenGoodsCatalogForQueryLongDescription.ResourceName);
			AddRowToKeyGroupTable(dt, key, k, description, longDescription);

			// The handler is attached only after all rows are added, so the inserts above cannot
			// reach cm_CurrentChanged through this subscription. Moving these two lines above the
			// inserts could change that.
			CurrencyManager cm = GetCurrencyManager(dt);
			cm.CurrentChanged += new EventHandler(cm_CurrentChanged);

			return dt;

		}

		/// <summary>
		/// Two-row group for a selected queried good: Escape removes it and Return confirms it.
		/// Later groups bind Escape and Return to other actions, and this is allowed because each
		/// group is a separate table.
		/// </summary>
		private DataTable CreateSecondKeyGroupTable()
		{
			FastKeys key;
			Keys k;
			string description, longDescription;

			DataTable dt = CreateKeyGroupTable();

			key = FastKeys.DeleteSelectedQueryGood;
			k = Keys.Escape;
			description = UIResourceManager.GetString(FastKeys.DeleteSelectedQueryGoodDescription.ResourceName);
			longDescription = UIResourceManager.GetString(FastKeys.DeleteSelectedQueryGoodLongDescription.ResourceName);
			AddRowToKeyGroupTable(dt, key, k, description, longDescription);
			
			key = FastKeys.SetSelectedQueryGood;
			// In WinForms, Keys.Return and Keys.Enter are the same enumeration value, so this row
			// covers the Enter key.
			k = Keys.Return;
			description =  UIResourceManager.GetString(FastKeys.SetSelectedQueryGoodDescription.ResourceName);
			longDescription = UIResourceManager.GetString(FastKeys.SetSelectedQueryGoodLongDescription.ResourceName);
			AddRowToKeyGroupTable(dt, key, k, description, longDescription);
			
			// This is the same handler hookup as in the first group. Each factory repeats it so
			// that row selection in its own table also reaches cm_CurrentChanged.
			CurrencyManager cm = GetCurrencyManager(dt);
			cm.CurrentChanged += new EventHandler(cm_CurrentChanged);

			return dt;
		}

		/// <summary>
		/// Sales-list navigation: Up and Down step through the list, Return picks the current sale
		/// and Escape closes the query. The eleventh group repeats this four-key layout for another
		/// list.
		/// </summary>
		private DataTable CreateThirdKeyGroupTable()
		{
			FastKeys key;
			Keys k;
			string description, longDescription;

			DataTable dt = CreateKeyGroupTable();

			key = FastKeys.SelectPreviousSale;
			k = Keys.Up;
			description = UIResourceManager.GetString(FastKeys.SelectPreviousSaleDescription.ResourceName);
			longDescription = UIResourceManager.GetString(FastKeys.SelectPreviousSaleLongDescription.ResourceName);
			AddRowToKeyGroupTable(dt, key, k, description, longDescription);
			
			key = FastKeys.SelectNextSale;
			k = Keys.Down;
			description = UIResourceManager.GetString(FastKeys.SelectNextSaleDescription.ResourceName);
			longDescription = UIResourceManager.GetString(FastKeys.SelectNextSaleLongDescription.ResourceName);
			AddRowToKeyGroupTable(dt, key, k, description, longDescription);
			
			key = FastKeys.SetSelectedSale;
			k = Keys.Return;
			description = UIResourceManager.GetString(FastKeys.SetSelectedSaleDescription.ResourceName);
			longDescription = UIResourceManager.GetString(FastKeys.SetSelectedSaleLongDescription.ResourceName);
			AddRowToKeyGroupTable(dt, key, k, description, longDescription);
			
			key = FastKeys.CloseSaleQuery;
			k = Keys.Escape;
			description = UIResourceManager.GetString(FastKeys.CloseSaleQueryDescription.ResourceName);
			longDescription = UIResourceManager.GetString(FastKeys.CloseSaleQueryLongDescription.ResourceName);
			AddRowToKeyGroupTable(dt, key, k, description, longDescription);

			CurrencyManager cm = GetCurrencyManager(dt);
			cm.CurrentChanged += new EventHandler(cm_CurrentChanged);

			return dt;

		}

		/// <summary>
		/// The largest group in this file, with eight rows. Arrow keys move through query results
		/// in all four directions and Escape closes them. F12, F6 and F9 open detail, price-list
		/// and query forms from the same screen.
		/// </summary>
		private DataTable CreateFourthKeyGroupTable()
		{
			FastKeys key;
			Keys k;
			string description, longDescription;

			DataTable dt = CreateKeyGroupTable();

			key = FastKeys.SelectPreviousQueryResult;
			k = Keys.Up;
			description = UIResourceManager.GetString(FastKeys.SelectPreviousQueryResultDescription.ResourceName);
			longDescription = UIResourceManager.GetString(FastKeys.SelectPreviousQueryResultLongDescription.ResourceName);
			AddRowToKeyGroupTable(dt, key, k, description, longDescription);

			key = FastKeys.SelectNextQueryResult;
			k = Keys.Down;
			description = UIResourceManager.GetString(FastKeys.SelectNextQueryResultDescription.ResourceName);
			longDescription = UIResourceManager.GetString(FastKeys.SelectNextQueryResultLongDescription.ResourceName);
			AddRowToKeyGroupTable(dt, key, k, description, longDescription);

			key = FastKeys.LeftQueryResult;
			k = Keys.Left;
			description = UIResourceManager.GetString(FastKeys.LeftQueryResultDescription.ResourceName);
			longDescription = UIResourceManager.GetString(FastKeys.LeftQueryResultLongDescription.ResourceName);
			AddRowToKeyGroupTable(dt, key, k, description, longDescription);

			key = FastKeys.RightQueryResult;
			k = Keys.Right;
			description = UIResourceManager.GetString(FastKeys.RightQueryResultDescription.ResourceName);
			longDescription = UIResourceManager.GetString(FastKeys.RightQueryResultLongDescription.ResourceName);
			AddRowToKeyGroupTable(dt, key, k, description, longDescription);

			key = FastKeys.CloseQueryResult;
			k = Keys.Escape;
			description = UIResourceManager.GetString(FastKeys.CloseQueryResultDescription.ResourceName);
			longDescription = UIResourceManager.GetString(FastKeys.CloseQueryResultLongDescription.ResourceName);
			AddRowToKeyGroupTable(dt, key, k, description, longDescription);

			// In this table, function keys sit beside arrow keys. The uniqueness of keys within a
			// group rests on the values written here, and in this table each of the eight keys Up,
			// Down, Left, Right, Escape, F12, F6 and F9 appears exactly once.
			key = FastKeys.UpdateCashPageSAQueryDetails;
			k = Keys.F12;
			description =  UIResourceManager.GetString(FastKeys.UpdateCashPageSAQueryDetailsDescription.ResourceName);
			longDescription = UIResourceManager.GetString(FastKeys.UpdateCashPageSAQueryDetailsLongDescription.ResourceName);
			AddRowToKeyGroupTable(dt, key, k, description, longDescription);

			key = FastKeys.OpenPriceListQueryForm;
			k = Keys.F6;
			description = UIResourceManager.GetString(FastKeys.OpenPriceListQueryFormDescription.ResourceName);
			longDescription = UIResourceManager.GetString(FastKeys.OpenPriceListQueryFormLongDescription.ResourceName);
			AddRowToKeyGroupTable(dt, key, k, description, longDescription);

			key = FastKeys.OpenCarchsysaleFEPqueryForm;
			k = Keys.F9;
			description = UIResourceManager.GetString(FastKeys.OpenCarchsysaleFEPqueryFormDescription.ResourceName);
			longDescription = UIResourceManager.GetString(FastKeys.OpenCarchsysaleFEPqueryFormLongDescription.ResourceName);
			AddRowToKeyGroupTable(dt, key, k, description, longDescription);
			
			CurrencyManager cm = GetCurrencyManager(dt);
			cm.CurrentChanged += new EventHandler(cm_CurrentChanged);

			return dt;

		}

		/// <summary>
		/// Discount card group: digits 1 to 4 open forms for particular card kinds, 5 opens the
		/// general card selection, and Left closes that selection form.
		/// </summary>
		private DataTable CreateFifthKeyGroupTable()
		{
			FastKeys key;
			Keys k;
			string description, longDescription;

			DataTable dt = CreateKeyGroupTable();

			key = FastKeys.OpenCCNardDiscountForm;
			k = Keys.D1;
			description = UIResourceManager.GetString(FastKeys.OpenCCNardDiscountFormDescription.ResourceName);
			longDescription = UIResourceManager.GetString(FastKeys.OpenCCNardDiscountFormLongDescription.ResourceName);
			AddRowToKeyGroupTable(dt, key, k, description, longDescription);
			
			key = FastKeys.OpenCCNewYearDiscountForm;
			k = Keys.D2;
			description = UIResourceManager.GetString(FastKeys.OpenCCNewYearDiscountFormDescription.ResourceName);
			longDescription = UIResourceManager.GetString(FastKeys.OpenCCNewYearDiscountFormLongDescription.ResourceName);
			AddRowToKeyGroupTable(dt, key, k, description, longDescription);
			
			key = FastKeys.OpenCCSilverDiscountForm;
			k = Keys.D3;
			description = UIResourceManager.GetString(FastKeys.OpenCCSilverDiscountFormDescription.ResourceName);
			longDescription = UIResourceManager.GetString(FastKeys.OpenCCSilverDiscountFormLongDescription.ResourceName);
			AddRowToKeyGroupTable(dt, key, k, description, longDescription);
			
			key = FastKeys.OpenCCGoldDiscountForm;
			k = Keys.D4;
			description = UIResourceManager.GetString(FastKeys.OpenCCGoldDiscountFormDescription.ResourceName);
			longDescription = UIResourceManager.GetString(FastKeys.OpenCCGoldDiscountFormLongDescription.ResourceName);
			AddRowToKeyGroupTable(dt, key, k, description, longDescription);
			
			key = FastKeys.OpenSelectDiscountCardForm;
			k = Keys.D5;
			description = UIResourceManager.GetString(FastKeys.OpenSelectDiscountCardFormDescription.ResourceName);
			longDescription = UIResourceManager.GetString(FastKeys.OpenSelectDiscountCardFormLongDescription.ResourceName);
			AddRowToKeyGroupTable(dt, key, k, description, longDescription);

			key = FastKeys.CloseSelectDiscountCardForm;
			k = Keys.Left;
			description = UIResourceManager.GetString(FastKeys.CloseSelectDiscountCardFormDescription.ResourceName);
			longDescription = UIResourceManager.GetString(FastKeys.CloseSelectDiscountCardFormLongDescription.ResourceName);
			AddRowToKeyGroupTable(dt, key, k, description, longDescription);

			CurrencyManager cm = GetCurrencyManager(dt);
			cm.CurrentChanged += new EventHandler(cm_CurrentChanged);

			return dt;

		}

		/// <summary>
		/// Cash-clearing group with five rows: Up and Down choose a receipt, OemMinus starts
		/// clearing, Escape closes the form, and Oemplus confirms. The confirmation row is added
		/// last, so it is the fifth row.
		/// </summary>
		private DataTable CreateSeventhKeyGroupTable()
		{
			FastKeys key;
			Keys k;
			string description, longDescription;

			DataTable dt = CreateKeyGroupTable();

			key = FastKeys.SelectPreviousReceiptForClearCash;
			k = Keys.Up;
			description = UIResourceManager.GetString(FastKeys.SelectPreviousReceiptForClearCashDescription.ResourceName);
			longDescription = UIResourceManager.GetString(FastKeys.SelectPreviousReceiptForClearCashLongDescription.ResourceName);
			AddRowToKeyGroupTable(dt, key, k, description, longDescription);
			
			key = FastKeys.SelectNextReceiptForClearCash;
			k = Keys.Down;
			description = UIResourceManager.GetString(FastKeys.SelectNextReceiptForClearCashDescription.ResourceName);
			longDescription = UIResourceManager.GetString(FastKeys.SelectNextReceiptForClearCashLongDescription.ResourceName);
			AddRowToKeyGroupTable(dt, key, k, description, longDescription);
			
			key = FastKeys.ClearCash;
			// OemMinus and Oemplus are the minus and plus/equals keys on the main keyboard. They
			// are distinct from Keys.Subtract and Keys.Add on the numeric keypad.
			k = Keys.OemMinus;
			description = UIResourceManager.GetString(FastKeys.ClearCashDescription.ResourceName);
			longDescription = UIResourceManager.GetString(FastKeys.ClearCashLongDescription.ResourceName);
			AddRowToKeyGroupTable(dt, key, k, description, longDescription);
			
			key = FastKeys.CloseClearCashForm;
			k = Keys.Escape;
			description = UIResourceManager.GetString(FastKeys.CloseClearCashFormDescription.ResourceName);
			longDescription = UIResourceManager.GetString(FastKeys.CloseClearCashFormLongDescription.ResourceName);
			AddRowToKeyGroupTable(dt, key, k, description, longDescription);
			
			key = FastKeys.ConfirmationClearCash;
			k = Keys.Oemplus;
			description = UIResourceManager.GetString(FastKeys.ConfirmationClearCashDescription.ResourceName);
			longDescription = UIResourceManager.GetString(FastKeys.ConfirmationClearCashLongDescription.ResourceName);
			AddRowToKeyGroupTable(dt, key, k, description, longDescription);

			CurrencyManager cm = GetCurrencyManager(dt);
			cm.CurrentChanged += new EventHandler(cm_CurrentChanged);

			return dt;

		}



		/// <summary>
		/// Cash-issue group that mirrors the seventh group with the same Up, Down, OemMinus and
		/// Escape bindings. It has no confirmation row, and its texts are written inline rather
		/// than read from resources.
		/// </summary>
		private DataTable CreateSeventh1KeyGroupTable()
		{
			FastKeys key;
			Keys k;
			string description, longDescription;

			DataTable dt = CreateKeyGroupTable();

			key = FastKeys.SelectPreviousReceiptForGiveCash;
			k = Keys.Up;
			description = "Предыдущее основание выдачи наличных";
			// The long description is assigned explicitly on every row of this group.
			// AddRowToKeyGroupTable therefore always receives a non-null string here, even though
			// no resource is read.
			longDescription = "";
			AddRowToKeyGroupTable(dt, key, k, description, longDescription);
			
			key = FastKeys.SelectNextReceiptForGiveCash;
			k = Keys.Down;
			description = "Следующее основание выдачи наличных";
			longDescription = "";
			AddRowToKeyGroupTable(dt, key, k, description, longDescription);
			
			key = FastKeys.GiveCash;
			k = Keys.OemMinus;
			description = "Выдать наличные";
			longDescription = "";
			AddRowToKeyGroupTable(dt, key, k, description, longDescription);
			
			key = FastKeys.CloseGiveCashForm;
			k = Keys.Escape;
			description = "Отмена";
			longDescription = "";
			AddRowToKeyGroupTable(dt, key, k, description, longDescription);

			CurrencyManager cm = GetCurrencyManager(dt);
			cm.CurrentChanged += new EventHandler(cm_CurrentChanged);

			return dt;

		}


		/// <summary>
		/// Button-list navigation: Down and Up move between buttons, Return presses the selected
		/// one and Escape closes the category list form. Down is added before Up, the reverse of
		/// the other navigation groups, so its row comes first.
		/// </summary>
		private DataTable CreateEighthKeyGroupTable()
		{
			FastKeys key;
			Keys k;
			string description, longDescription;

			DataTable dt = CreateKeyGroupTable();

			key = FastKeys.SelectNextButton;
			k = Keys.Down;
			description = UIResourceManager.GetString(FastKeys.SelectNextButtonDescription.ResourceName);
			longDescription = UIResourceManager.GetString(FastKeys.SelectNextButtonLongDescription.ResourceName);
			AddRowToKeyGroupTable(dt, key, k, description, longDescription);

			key = FastKeys.SelectPreviousButton;
			k = Keys.Up;
			description = UIResourceManager.GetString(FastKeys.SelectPreviousButtonDescription.ResourceName);
			longDescription = UIResourceManager.GetString(FastKeys.SelectPreviousButtonLongDescription.ResourceName);
			AddRowToKeyGroupTable(dt, key, k, description, longDescription);

			key = FastKeys.PressButton;
			k = Keys.Return;
			description = UIResourceManager.GetString(FastKeys.PressButtonDescription.ResourceName);
			longDescription = UIResourceManager.GetString(FastKeys.PressButtonLongDescription.ResourceName);
			AddRowToKeyGroupTable(dt, key, k, description, longDescription);

			key = FastKeys.CloseCategoryListForm;
			k = Keys.Escape;
			description = UIResourceManager.GetString(FastKeys.CloseCategoryListFormDescription.ResourceName);
			longDescription = UIResourceManager.GetString(FastKeys.CloseCategoryListFormLongDescription.ResourceName);
			AddRowToKeyGroupTable(dt, key, k, description, longDescription);

			CurrencyManager cm = GetCurrencyManager(dt);
			cm.CurrentChanged += new EventHandler(cm_CurrentChanged);

			return dt;

		}

		/// <summary>
		/// Bill and cash-input group bound to digits 1 to 5 plus Escape. UpdateCashReceiveCash on
		/// D1 is added last, so it becomes the sixth row although its key is the lowest digit. Rows
		/// follow insertion order, not key order.
		/// </summary>
		private DataTable CreateNinthKeyGroupTable()
		{
			FastKeys key;
			Keys k;
			string description, longDescription;

			DataTable dt = CreateKeyGroupTable();

			key = FastKeys.CreateBill;
			k = Keys.D2;
			description = UIResourceManager.GetString(FastKeys.CreateBillDescription.ResourceName);
			longDescription = UIResourceManager.GetString(FastKeys.CreateBillLongDescription.ResourceName);
			AddRowToKeyGroupTable(dt, key, k, description, longDescription);
			
			key = FastKeys.PrintClosedBill;
			k = Keys.D3;
			description = UIResourceManager.GetString(FastKeys.PrintClosedBillDescription.ResourceName);
			longDescription = UIResourceManager.GetString(FastKeys.PrintClosedBillLongDescription.ResourceName);
			AddRowToKeyGroupTable(dt, key, k, description, longDescription);
			
			key = FastKeys.PrintInternalBill;
			k = Keys.D4;
			description = UIResourceManager.GetString(FastKeys.PrintInternalBillDescription.ResourceName);
			longDescription = UIResourceManager.GetString(FastKeys.PrintInternalBillLongDescription.ResourceName);
			AddRowToKeyGroupTable(dt, key, k, description, longDescription);
			
			key = FastKeys.UpdateCashInputCashFromWindow;
			k = Keys.D5;
			description = UIResourceManager.GetString(FastKeys.UpdateCashInputCashFromWindowDescription.ResourceName);
			longDescription = UIResourceManager.GetString(FastKeys.UpdateCashInputCashFromWindowLongDescription.ResourceName);
			AddRowToKeyGroupTable(dt, key, k, description, longDescription);
			
			key = FastKeys.CloseCashInputWindow;
			k = Keys.Escape;
			description = UIResourceManager.GetString(FastKeys.CloseCashInputWindowDescription.ResourceName);
			longDescription = UIResourceManager.GetString(FastKeys.CloseCashInputWindowLongDescription.ResourceName);
			AddRowToKeyGroupTable(dt, key, k, description, longDescription);
			
			key = FastKeys.UpdateCashReceiveCash;
			k = Keys.D1;
			description =  UIResourceManager.GetString(FastKeys.UpdateCashReceiveCashDescription.ResourceName);
			longDescription = UIResourceManager.GetString(FastKeys.UpdateCashReceiveCashLongDescription.ResourceName);
			AddRowToKeyGroupTable(dt, key, k, description, longDescription);

			CurrencyManager cm = GetCurrencyManager(dt);
			cm.CurrentChanged += new EventHandler(cm_CurrentChanged);

			return dt;

		}

		/// <summary>
		/// Reports and services group on digits 1 to 5. Left closes the drop-cash sub-dialog, the
		/// same closing key used by the discount card group.
		/// </summary>
		private DataTable CreateTenthKeyGroupTable()
		{
			FastKeys key;
			Keys k;
			string description, longDescription;

			DataTable dt = CreateKeyGroupTable();

			key = FastKeys.OpenConsultantRep;
			k = Keys.D1;
			description = UIResourceManager.GetString(FastKeys.OpenConsultantRepDescription.ResourceName);
			longDescription = UIResourceManager.GetString(FastKeys.OpenConsultantRepLongDescription.ResourceName);
			AddRowToKeyGroupTable(dt, key, k, description, longDescription);
			
			key = FastKeys.OpenGuaranteeRepair;
			k = Keys.D2;
			description =  UIResourceManager.GetString(FastKeys.OpenGuaranteeRepairDescription.ResourceName);
			longDescription = UIResourceManager.GetString(FastKeys.OpenGuaranteeRepairLongDescription.ResourceName);
			AddRowToKeyGroupTable(dt, key, k, description, longDescription);
			
			key = FastKeys.OpenSACashReport;
			k = Keys.D3;
			description = UIResourceManager.GetString(FastKeys.OpenSACashReportDescription.ResourceName);
			longDescription = UIResourceManager.GetString(FastKeys.OpenSACashReportLongDescription.ResourceName);
			AddRowToKeyGroupTable(dt, key, k, description, longDescription);
			
			key = FastKeys.OpenSelectCreditCardForm;
			k = Keys.D4;
			description = UIResourceManager.GetString(FastKeys.OpenSelectCreditCardFormDescription.ResourceName);
			longDescription = UIResourceManager.GetString(FastKeys.OpenSelectCreditCardFormLongDescription.ResourceName);
			AddRowToKeyGroupTable(dt, key, k, description, longDescription);
			
			key = FastKeys.OpenKonturSPRSaleReport;
			k = Keys.D5;
			description =  UIResourceManager.GetString(FastKeys.OpenKonturSPRSaleReportDescription.ResourceName);
			longDescription = UIResourceManager.GetString(FastKeys.OpenKonturSPRSaleReportLongDescription.ResourceName);
			AddRowToKeyGroupTable(dt, key, k, description, longDescription);
			
			key = FastKeys.CloseDropCashSubDialog;
			k = Keys.Left;
			description =  UIResourceManager.GetString(FastKeys.CloseDropCashSubDialogDescription.ResourceName);
			longDescription = UIResourceManager.GetString(FastKeys.CloseDropCashSubDialogLongDescription.ResourceName);
			AddRowToKeyGroupTable(dt, key, k, description, longDescription);

			CurrencyManager cm = GetCurrencyManager(dt);
			cm.CurrentChanged += new EventHandler(cm_CurrentChanged);

			return dt;

		}

		/// <summary>
		/// Uses the same four-key list layout as the third group (Up, Down, Return, Escape) for
		/// another list, identified by the Lefter members.
		/// </summary>
		private DataTable CreateEleventhKeyGroupTable()
		{
			FastKeys key;
			Keys k;
			string description, longDescription;

			DataTable dt = CreateKeyGroupTable();

			key = FastKeys.SelectPreviousLefter;
			k = Keys.Up;
			description = UIResourceManager.GetString(FastKeys.SelectPreviousLefterDescription.ResourceName);
			longDescription = UIResourceManager.GetString(FastKeys.SelectPreviousLefterLongDescription.ResourceName);
			AddRowToKeyGroupTable(dt, key, k, description, longDescription);
			
			key = FastKeys.SelectNextLefter;
			k = Keys.Down;
			description = UIResourceManager.GetString(FastKeys.SelectNextLefterDescription.ResourceName);
			longDescription = UIResourceManager.GetString(FastKeys.SelectNextLefterLongDescription.ResourceName);
			AddRowToKeyGroupTable(dt, key, k, description, longDescription);
			
			key = FastKeys.SetSelectedLefter;
			k = Keys.Return;
			description = UIResourceManager.GetString(FastKeys.SetSelectedLefterDescription.ResourceName);
			longDescription = UIResourceManager.GetString(FastKeys.SetSelectedLefterLongDescription.ResourceName);
			AddRowToKeyGroupTable(dt, key, k, description, longDescription);
			
			key = FastKeys.CloseLefter;
			k = Keys.Escape;
			description = UIResourceManager.GetString(FastKeys.CloseLefterDescription.ResourceName);
			longDescription = UIResourceManager.GetString(FastKeys.CloseLefterLongDescription.ResourceName);
			AddRowToKeyGroupTable(dt, key, k, description, longDescription);

			CurrencyManager cm = GetCurrencyManager(dt);
			cm.CurrentChanged += new EventHandler(cm_CurrentChanged);

			return dt;

		}

		/// <summary>
		/// Document-query group: Return sets the selected document and Escape removes it. The left
		/// and right document-query actions are bound to Down and Up respectively. The binding
		/// comes only from the k assignment, so rebinding an action means changing that value, not
		/// the FastKeys member.
		/// </summary>
		private DataTable CreateTwelfthKeyGroupTable()
		{
			FastKeys key;
			Keys k;
			string description, longDescription;

			DataTable dt = CreateKeyGroupTable();

			key = FastKeys.SetSelectedQueryDocument;
			k = Keys.Return;
			description =  UIResourceManager.GetString(FastKeys.SetSelectedQueryDocumentDescription.ResourceName);
			longDescription = UIResourceManager.GetString(FastKeys.SetSelectedQueryDocumentLongDescription.ResourceName);
			AddRowToKeyGroupTable(dt, key, k, description, longDescription);
			
			key = FastKeys.DeleterSelectedQueryDocument;
			k = Keys.Escape;
			description = UIResourceManager.GetString(FastKeys.DeleterSelectedQueryDocumentDescription.ResourceName);
			longDescription = UIResourceManager.GetString(FastKeys.DeleterSelectedQueryDocumentLongDescription.ResourceName);
			AddRowToKeyGroupTable(dt, key, k, description, longDescription);
			
			key = FastKeys.SelectLeftDocumentQuery;
			k = Keys.Down;
			description =  UIResourceManager.GetString(FastKeys.SelectLeftDocumentQueryDescription.ResourceName);
			longDescription = UIResourceManager.GetString(FastKeys.SelectLeftDocumentQueryLongDescription.ResourceName);
			AddRowToKeyGroupTable(dt, key, k, description, longDescription);
			
			key = FastKeys.SelectRightDocumentQuery;
			k = Keys.Up;
			description = UIResourceManager.GetString(FastKeys.SelectRightDocumentQueryDescription.ResourceName);
			longDescription = UIResourceManager.GetString(FastKeys.SelectRightDocumentQueryLongDescription.ResourceName);
			AddRowToKeyGroupTable(dt, key, k, description, longDescription);

			// This is the last factory in the file. As in the others, the table is returned only
			// after the handler is attached, so the caller receives a table already wired to
			// cm_CurrentChanged.
			CurrencyManager cm = GetCurrencyManager(dt);
			cm.CurrentChanged += new EventHandler(cm_CurrentChanged);

			return dt;

		}
		#endregion

		

	}
}
