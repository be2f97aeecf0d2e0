/*
 * Builds one DataTable per key group. Each row of a group pairs a cash-desk FastKeys function with
 * the keyboard shortcut bound to it and two display texts. Every builder follows the same path:
 * CreateKeyGroupTable supplies the table, and AddRowToKeyGroupTable appends one row per FastKeys
 * value in the order the calls are written. The texts come from the form's UIResourceManager by
 * resource name. A shortcut is either a bare key code or a key code OR'ed with Keys.Control or
 * Keys.Alt. After the rows are added, each table's CurrencyManager, obtained through
 * GetCurrencyManager, is wired to the shared cm_CurrentChanged handler, so position changes in any
 * group reach one method of the form.
 */
namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
	using System;
	using System.Windows.Forms;
	using System.Data;

	using QuaneRen.MP2003.Globals;
	using QuaneRen.MP2003.Globals.CashDesk;
	using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.Views;

	public partial class UpdateCashProfileForm : BaseView
	{
		#region Создание таблиц для секций для функциональных клавиш


		/// <summary>
		/// Builds the group for hold, recall, entry complete, entry cancel and drawer opening. The
		/// four locals are declared once and overwritten before each AddRowToKeyGroupTable call.
		/// Every block assigns all four, and a new block that skipped one would repeat the previous
		/// row's value without any error. Rows land in the order of the calls, so Hold is the first
		/// row and OpenDrawer the last.
		/// </summary>
		private DataTable CreateThirteenthKeyGroupTable()
		{
			// The table comes from CreateKeyGroupTable. This method only appends rows and hooks
			// the currency manager; it leaves the shape of the table to that helper.
			DataTable table = CreateKeyGroupTable();

			// Keys.Up is the bare arrow code 38 with no modifier bits set, so the stored shortcut
			// is the plain Up arrow.
			FastKeys fastKeys = FastKeys.fkHold;
			Keys shortcut = Keys.Up;
			// The visible key text is looked up by resource name rather than derived from the Keys
			// value. The text and the stored code are therefore kept separately, and changing one
			// does not change the other.
			string keyDescription = this.UIResourceManager.GetString("HoldUp");
			// Function descriptions use resource names formed from "FastKeyFunctionDescription_"
			// plus the FastKeys member name. These are string literals, so renaming an enum member
			// does not rename the resource; both have to be kept in step by hand.
			string keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkHold");
			// Arguments are passed by position in the order FastKeys, Keys, key text, function
			// text. Swapping the two string locals would still compile and would swap the texts
			// shown for the row.
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkRecall;
			shortcut = Keys.Down;
			keyDescription = this.UIResourceManager.GetString("RecallDown");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkRecall");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkEntryComplete;
			// Keys.Enter and Keys.Return are the same value (13) in System.Windows.Forms, so this
			// row and the groups that write Keys.Return store an identical key code.
			shortcut = Keys.Enter;
			keyDescription = this.UIResourceManager.GetString("Enter");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkEntryComplete");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkEntryCancel;
			shortcut = Keys.Escape;
			keyDescription = this.UIResourceManager.GetString("Esc");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkEntryCancel");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkOpenDrawer;
			shortcut = Keys.F3;
			keyDescription = this.UIResourceManager.GetString("F3");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkOpenDrawer");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			// The currency manager is fetched only after all rows are added. The
			// AddRowToKeyGroupTable calls above therefore cannot reach cm_CurrentChanged through
			// this subscription; the handler hears only later position changes.
			CurrencyManager cm = GetCurrencyManager(table);
			// Every group builder in this file attaches the same cm_CurrentChanged method, so one
			// handler receives position changes from every group table.
			cm.CurrentChanged += new EventHandler(cm_CurrentChanged);

			// The returned table holds five rows, Hold through OpenDrawer, with the handler
			// already attached.
			return table;
		}

		/// <summary>
		/// The largest group in this file has nineteen rows that mix bare keys, Ctrl combinations
		/// and Alt combinations. No two rows here share a Keys value; for example, F11 and Ctrl+F11
		/// differ only by the Control bit.
		/// </summary>
		private DataTable CreateFifteenthKeyGroupTable()
		{
			DataTable table = CreateKeyGroupTable();

			// F11 here is the bare code 122. The Ctrl+F11 row further down stores 122 | 0x20000 =
			// 131194, so the two are separate shortcuts.
			FastKeys fastKeys = FastKeys.fkSpecChequeMode;
			Keys shortcut = Keys.F11;
			string keyDescription = this.UIResourceManager.GetString("F11");
			string keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkSpecChequeMode");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkOperationModesMenu;
			shortcut = Keys.F1;
			keyDescription = this.UIResourceManager.GetString("F1");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkOperationModesMenu");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkHelpShortcuts;
			// D1 through D5 in this group are the top-row digit codes 49 to 53, not the NumPad
			// codes that start at 97.
			shortcut = Keys.D1;
			keyDescription = this.UIResourceManager.GetString("CtrlD1");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkHelpShortcuts");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkClearScr;
			shortcut = Keys.Right;
			keyDescription = this.UIResourceManager.GetString("Right");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkClearScr");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkReturn;
			// Escape (27) here serves fkReturn, while the thirteenth group binds Escape to entry
			// cancel. Both bindings coexist because they sit in different tables.
			shortcut = Keys.Escape;
			keyDescription = this.UIResourceManager.GetString("Esc");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkReturn");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkSpecModes;
			shortcut = Keys.F12;
			keyDescription = this.UIResourceManager.GetString("F12");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkSpecModes");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkClientCardInfo;
			shortcut = Keys.D3;
			keyDescription = this.UIResourceManager.GetString("CtrlD3");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkClientCardInfo");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkPrices;
			shortcut = Keys.D2;
			keyDescription = this.UIResourceManager.GetString("CtrlD2");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkPrices");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkStatusDisplay;
			shortcut = Keys.D5;
			keyDescription = this.UIResourceManager.GetString("CtrlD5");
			keyFunctionDescription =
				this.UIResourceManager.GetString("CtrlD5");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkMainModeChange;
			// Keys is a flags enumeration. Control is 0x20000 and F1 is 0x70, so the OR gives
			// 0x20070 (131184). Masking with Keys.KeyCode recovers F1, and masking with
			// Keys.Modifiers recovers Control.
			shortcut = Keys.F1 | Keys.Control;
			keyDescription = this.UIResourceManager.GetString("CtrlF1");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkMainModeChange");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkSpecModesChange;
			shortcut = Keys.F2 | Keys.Control;
			keyDescription = this.UIResourceManager.GetString("CtrlF2");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkSpecModesChange");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkStayAtLastCheque;
			// Ctrl+F10 works the same way: 121 | 0x20000 = 131193.
			shortcut = Keys.F10 | Keys.Control;
			keyDescription = this.UIResourceManager.GetString("CtrlF10");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkStayAtLastCheque");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkCurRecordRemove;
			shortcut = Keys.F11 | Keys.Control;
			keyDescription = this.UIResourceManager.GetString("CtrlF11");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkCurRecordRemove");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkDictionaryParamsShortcuts;
			shortcut = Keys.D4;
			keyDescription = this.UIResourceManager.GetString("CtrlD4");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkDictionaryParamsShortcuts");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkPurchaseInfo;
			// Alt is 0x40000, so Alt+F11 is 0x4007A (262266). That value is distinct from both the
			// bare F11 row and the Ctrl+F11 row.
			shortcut = Keys.F11 | Keys.Alt;
			keyDescription = this.UIResourceManager.GetString("AltF11");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkPurchaseInfo");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkChangeJobMode;
			shortcut = Keys.F2 | Keys.Alt;
			keyDescription = this.UIResourceManager.GetString("AltF2");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkChangeJobMode");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkSpecKeyboard;
			// Ctrl+F7 is 118 | 0x20000 = 131190.
			shortcut = Keys.F7 | Keys.Control;
			keyDescription = this.UIResourceManager.GetString("CtrlF7");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkSpecKeyboard");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkColumnConfig;
			// Alt+F8 is 0x40077 (262263). The modifier bit alone separates a Ctrl combination from
			// an Alt combination of the same key.
			shortcut = Keys.F8 | Keys.Alt;
			keyDescription = this.UIResourceManager.GetString("AltF8");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkColumnConfig");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkCashOut;
			shortcut = Keys.F12 | Keys.Alt;
			keyDescription = "Выдача наличных";
			keyFunctionDescription = "Выдать наличные покупателю";
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			CurrencyManager cm = GetCurrencyManager(table);
			cm.CurrentChanged += new EventHandler(cm_CurrentChanged);

			// The returned table holds nineteen rows in the order written above.
			return table;
		}

		/// <summary>
		/// The sixteenth group covers scrolling, dependencies, selecting and leaving sub-items,
		/// plus three letter-key rows, for eight rows in all.
		/// </summary>
		private DataTable CreateSixteenthKeyGroupTable()
		{
			DataTable table = CreateKeyGroupTable();

			FastKeys fastKeys = FastKeys.fkSubItemsScrollDown;
			Keys shortcut = Keys.Down;
			string keyDescription = this.UIResourceManager.GetString("Down");
			string keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkSubItemsScrollDown");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkSubItemsScrollUp;
			shortcut = Keys.Up;
			keyDescription = this.UIResourceManager.GetString("Up");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkSubItemsScrollUp");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkSubItemDependencies;
			shortcut = Keys.F3;
			keyDescription = this.UIResourceManager.GetString("F3");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkSubItemDependencies");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkSubItemsExit;
			shortcut = Keys.Escape;
			keyDescription = this.UIResourceManager.GetString("Esc");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkSubItemsExit");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkSubItemSelect;
			// Keys.Return is 13, the same code the thirteenth group writes as Keys.Enter.
			shortcut = Keys.Return;
			keyDescription = this.UIResourceManager.GetString("Enter");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkSubItemSelect");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkCtrlI;
			// Keys.I (73), Keys.W (87) and Keys.P (80) in this group are stored as plain letter
			// codes without modifier bits.
			shortcut = Keys.I;
			keyDescription = this.UIResourceManager.GetString("CtrlI");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkCtrlI");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkCtrlW;
			shortcut = Keys.W;
			keyDescription = this.UIResourceManager.GetString("CtrlW");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkCtrlW");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkPrepareChequeforLettterEInvoice;
			shortcut = Keys.P;
			keyDescription = this.UIResourceManager.GetString("CtrlP");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkPrepareChequeforLettterEInvoice");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			CurrencyManager cm = GetCurrencyManager(table);
			cm.CurrentChanged += new EventHandler(cm_CurrentChanged);

			// The returned table holds eight rows, ending with the P row.
			return table;
		}

		/// <summary>
		/// The seventeenth group holds two rows: the top-row digit 1 (49) and the Left arrow (37).
		/// </summary>
		private DataTable CreateSeventeenthKeyGroupTable()
		{
			DataTable table = CreateKeyGroupTable();

			FastKeys fastKeys = FastKeys.fkSubItemNetworkMan;
			Keys shortcut = Keys.D1;
			string keyDescription = this.UIResourceManager.GetString("D1");
			string keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkSubItemNetworkMan");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkCustomerAccountsDialog;
			shortcut = Keys.Left;
			keyDescription = this.UIResourceManager.GetString("Left");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkCustomerAccountsDialog");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			CurrencyManager cm = GetCurrencyManager(table);
			cm.CurrentChanged += new EventHandler(cm_CurrentChanged);

			// The returned table holds those two rows.
			return table;
		}

		/// <summary>
		/// The nineteenth group has eighteen rows. They cover editing the current record's
		/// elements, quantity, rate, void, cancel, price views, paging and position moves, and the
		/// scan input field.
		/// </summary>
		private DataTable CreateNineteenthKeyGroupTable()
		{
			DataTable table = CreateKeyGroupTable();

			// Right (39) and Left (37) here reset and delete elements, while Down (40) and Up (38)
			// decrement and increment them.
			FastKeys fastKeys = FastKeys.fkCurRecordElemReset;
			Keys shortcut = Keys.Right;
			string keyDescription = this.UIResourceManager.GetString("Right");
			string keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkCurRecordElemReset");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkCurRecordElemDelete;
			shortcut = Keys.Left;
			keyDescription = this.UIResourceManager.GetString("Left");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkCurRecordElemDelete");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkCurRecordElemDecrement;
			shortcut = Keys.Down;
			keyDescription = this.UIResourceManager.GetString("Down");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkCurRecordElemDecrement");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkCurRecordElemIncrement;
			shortcut = Keys.Up;
			keyDescription = this.UIResourceManager.GetString("Up");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkCurRecordElemIncrement");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkQuantity;
			shortcut = Keys.F7;
			keyDescription = this.UIResourceManager.GetString("F7");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkQuantity");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkCurRecordElemAdd;
			// Keys.Oemplus is 187 (0xBB) and Keys.OemMinus is 189 (0xBD). The twenty-second group
			// reuses these two codes for its parameter value rows.
			shortcut = Keys.Oemplus;
			keyDescription = this.UIResourceManager.GetString("KeypadPlus");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkCurRecordElemAdd");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkCurRecordElemSubtract;
			shortcut = Keys.OemMinus;
			keyDescription = this.UIResourceManager.GetString("KeypadMinus");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkCurRecordElemSubtract");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkRateEdit;
			shortcut = Keys.F6;
			keyDescription = this.UIResourceManager.GetString("F6");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkRateEdit");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkVoid;
			shortcut = Keys.F9;
			keyDescription = this.UIResourceManager.GetString("F9");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkVoid");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkCancel;
			shortcut = Keys.Escape;
			keyDescription = this.UIResourceManager.GetString("Esc");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkCancel");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkPriceView;
			shortcut = Keys.F4;
			keyDescription = this.UIResourceManager.GetString("F4");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkPriceView");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkPriceViewRemainder;
			// F4 (115) and Ctrl+F4 (115 | 0x20000 = 131187) coexist in this table because the
			// Control bit makes them different values.
			shortcut = Keys.F4 | Keys.Control;
			keyDescription = this.UIResourceManager.GetString("CtrlF4");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkPriceViewRemainder");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkPrevPage;
			// Keys.Next is the same value as Keys.PageDown (34), and Keys.Prior is the same as
			// Keys.PageUp (33), matching the PgDn and PgUp description resources.
			shortcut = Keys.Next;
			keyDescription = this.UIResourceManager.GetString("PgDn");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkPrevPage");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkNextPage;
			shortcut = Keys.Prior;
			keyDescription = this.UIResourceManager.GetString("PgUp");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkNextPage");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkPrevCurrentPosition;
			shortcut = Keys.End;
			keyDescription = this.UIResourceManager.GetString("End");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkPrevCurrentPosition");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkNextCurrentPosition;
			shortcut = Keys.F8;
			keyDescription = this.UIResourceManager.GetString("F8");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkNextCurrentPosition");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkFirstCurrentPosition;
			shortcut = Keys.Home;
			keyDescription = this.UIResourceManager.GetString("Home");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkFirstCurrentPosition");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkScanInputField;
			// Insert is 45, Home is 36 and End is 35; all three are bare codes.
			shortcut = Keys.Insert;
			keyDescription = this.UIResourceManager.GetString("Insert");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkScanInputField");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			CurrencyManager cm = GetCurrencyManager(table);
			cm.CurrentChanged += new EventHandler(cm_CurrentChanged);

			// The returned table holds eighteen rows, ending with the scan input field.
			return table;
		}

		/// <summary>
		/// The twentieth group has four rows: stepping through dictionary parameters with the Down
		/// and Up arrows, opening them with F3 and leaving with Escape.
		/// </summary>
		private DataTable CreateTwentiethKeyGroupTable()
		{
			DataTable table = CreateKeyGroupTable();

			FastKeys fastKeys = FastKeys.fkDictionaryParamsPrevElement;
			Keys shortcut = Keys.Down;
			string keyDescription = this.UIResourceManager.GetString("Down");
			string keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkDictionaryParamsPrevElement");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkDictionaryParamsNextElement;
			shortcut = Keys.Up;
			keyDescription = this.UIResourceManager.GetString("Up");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkDictionaryParamsNextElement");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkDictionaryParamsOpen;
			shortcut = Keys.F3;
			keyDescription = this.UIResourceManager.GetString("F3");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkDictionaryParamsOpen");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkDictionaryParamsExit;
			shortcut = Keys.Escape;
			keyDescription = this.UIResourceManager.GetString("Esc");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkDictionaryParamsExit");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			CurrencyManager cm = GetCurrencyManager(table);
			cm.CurrentChanged += new EventHandler(cm_CurrentChanged);

			return table;
		}

		/// <summary>
		/// The twenty-first group has three rows on F3, F4 and F5 (codes 114, 115 and 116) for
		/// closing, reloading and creating dictionary parameters.
		/// </summary>
		private DataTable CreateTwentyFirstKeyGroupTable()
		{
			DataTable table = CreateKeyGroupTable();

			// F3 also appears in the twentieth group, bound to opening parameters. Here it is
			// bound to closing them, and the two rows live in different tables.
			FastKeys fastKeys = FastKeys.fkDictionaryParamsClose;
			Keys shortcut = Keys.F3;
			string keyDescription = this.UIResourceManager.GetString("F3");
			string keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkDictionaryParamsClose");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkDictionaryParamsReload;
			shortcut = Keys.F4;
			keyDescription = this.UIResourceManager.GetString("F4");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkDictionaryParamsReload");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkDictionaryParamsCreate;
			shortcut = Keys.F5;
			keyDescription = this.UIResourceManager.GetString("F5");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkDictionaryParamsCreate");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			CurrencyManager cm = GetCurrencyManager(table);
			cm.CurrentChanged += new EventHandler(cm_CurrentChanged);

			return table;
		}

		/// <summary>
		/// The twenty-second group has nine rows for the parameter editor and the email buffer.
		/// Down and Up appear once each here, even though other groups also bind them, because each
		/// builder fills its own table.
		/// </summary>
		private DataTable CreateTwentySecondKeyGroupTable()
		{
			DataTable table = CreateKeyGroupTable();

			FastKeys fastKeys = FastKeys.fkParamEditorEnter;
			// Return (13) and Escape (27) are the first two rows, for entering and leaving the
			// editor.
			Keys shortcut = Keys.Return;
			string keyDescription = this.UIResourceManager.GetString("Enter");
			string keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkParamEditorEnter");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkParamEditorExit;
			shortcut = Keys.Escape;
			keyDescription = this.UIResourceManager.GetString("Esc");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkParamEditorExit");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkParamValueDecrement;
			shortcut = Keys.OemMinus;
			keyDescription = this.UIResourceManager.GetString("KeypadMinus");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkParamValueDecrement");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkParamValueIncrement;
			shortcut = Keys.Oemplus;
			keyDescription = this.UIResourceManager.GetString("KeypadPlus");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkParamValueIncrement");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkParamValueSelect;
			// Keys.Space is 32 and Keys.Back is 8; both are bare codes.
			shortcut = Keys.Space;
			keyDescription = this.UIResourceManager.GetString("Space");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkParamValueSelect");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkBufferEmailKeyBack;
			shortcut = Keys.Back;
			keyDescription = this.UIResourceManager.GetString("Backspace");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkBufferEmailKeyBack");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkBufferEmailSelect;
			// F4 (115) appears once in this table, for the email buffer select row.
			shortcut = Keys.F4;
			keyDescription = this.UIResourceManager.GetString("F4");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkBufferEmailSelect");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkParamValuesListNext;
			// Down and Up are added after the editing rows, so they are the last two rows of the
			// table.
			shortcut = Keys.Down;
			keyDescription = this.UIResourceManager.GetString("Down");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkParamValuesListNext");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkParamValuesListPrev;
			shortcut = Keys.Up;
			keyDescription = this.UIResourceManager.GetString("Up");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkParamValuesListPrev");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			CurrencyManager cm = GetCurrencyManager(table);
			cm.CurrentChanged += new EventHandler(cm_CurrentChanged);

			return table;
		}

		/// <summary>
		/// Group 48 has two rows on Return (13) and Escape (27), with texts from the CtrlEnter and
		/// CtrlEsc resources and their function descriptions.
		/// </summary>
		private DataTable Create48KeyGroupTable()
		{
			DataTable table = CreateKeyGroupTable();

			FastKeys fastKeys = FastKeys.fkCtrlEnter;
			Keys shortcut = Keys.Return;
			string keyDescription = this.UIResourceManager.GetString("CtrlEnter");
			string keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkCtrlEnter");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkCtrlEsc;
			shortcut = Keys.Escape;
			keyDescription = this.UIResourceManager.GetString("CtrlEsc");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkCtrlEsc");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			CurrencyManager cm = GetCurrencyManager(table);
			cm.CurrentChanged += new EventHandler(cm_CurrentChanged);

			return table;
		}

		/// <summary>
		/// Group 49 has three rows for the dictionary editor: search, exit and reload.
		/// </summary>
		private DataTable Create49KeyGroupTable()
		{
			DataTable table = CreateKeyGroupTable();

			FastKeys fastKeys = FastKeys.fkDictionaryEditorSearch;
			// Return, Escape and F3 are the bare codes 13, 27 and 114.
			Keys shortcut = Keys.Return;
			string keyDescription = this.UIResourceManager.GetString("Enter");
			string keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkDictionaryEditorSearch");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkDictionaryEditorExit;
			shortcut = Keys.Escape;
			keyDescription = this.UIResourceManager.GetString("Esc");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkDictionaryEditorExit");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkDictionaryEditorReload;
			shortcut = Keys.F3;
			keyDescription = this.UIResourceManager.GetString("F3");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkDictionaryEditorReload");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			CurrencyManager cm = GetCurrencyManager(table);
			cm.CurrentChanged += new EventHandler(cm_CurrentChanged);

			return table;
		}

		/// <summary>
		/// The twenty-third group has four rows for menu navigation on Up (38), Down (40), Return
		/// (13) and Escape (27).
		/// </summary>
		private DataTable CreateTwentyThirdKeyGroupTable()
		{
			DataTable table = CreateKeyGroupTable();

			FastKeys fastKeys = FastKeys.fkMenuScrollUp;
			Keys shortcut = Keys.Up;
			string keyDescription = this.UIResourceManager.GetString("Up");
			string keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkMenuScrollUp");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkMenuScrollDown;
			shortcut = Keys.Down;
			keyDescription = this.UIResourceManager.GetString("Down");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkMenuScrollDown");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkMenuEnter;
			shortcut = Keys.Return;
			keyDescription = this.UIResourceManager.GetString("Enter");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkMenuEnter");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkMenuExit;
			shortcut = Keys.Escape;
			keyDescription = this.UIResourceManager.GetString("Esc");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkMenuExit");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			CurrencyManager cm = GetCurrencyManager(table);
			cm.CurrentChanged += new EventHandler(cm_CurrentChanged);

			return table;
		}

		/// <summary>
		/// The twenty-fourth group has eight rows. The top-row digits 1 through 7 (codes 49 to 55)
		/// cover the scale, calculator and scanner-output rows, and Left (37) covers leaving the
		/// scale menu.
		/// </summary>
		private DataTable CreateTwentyFourthKeyGroupTable()
		{
			DataTable table = CreateKeyGroupTable();

			FastKeys fastKeys = FastKeys.fkScale1;
			Keys shortcut = Keys.D1;
			string keyDescription = this.UIResourceManager.GetString("D1");
			string keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkScale1");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkScale3;
			shortcut = Keys.D2;
			keyDescription = this.UIResourceManager.GetString("D2");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkScale3");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkScale2;
			shortcut = Keys.D3;
			keyDescription = this.UIResourceManager.GetString("D3");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkScale2");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkScale4;
			shortcut = Keys.D4;
			keyDescription = this.UIResourceManager.GetString("D4");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkScale4");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkCalculator;
			shortcut = Keys.D5;
			keyDescription = this.UIResourceManager.GetString("D5");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkCalculator");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkScanerOutputOff;
			shortcut = Keys.D6;
			keyDescription = this.UIResourceManager.GetString("D6");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkScanerOutputOff");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkScanerOutputOn;
			shortcut = Keys.D7;
			keyDescription = this.UIResourceManager.GetString("D7");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkScanerOutputOn");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			fastKeys = FastKeys.fkScaleMenuExit;
			// Left is 37, the only arrow key in this group.
			shortcut = Keys.Left;
			keyDescription = this.UIResourceManager.GetString("Left");
			keyFunctionDescription =
				this.UIResourceManager.GetString("FastKeyFunctionDescription_fkMenuExit");
			this.AddRowToKeyGroupTable(table, fastKeys, shortcut, 
				keyDescription, keyFunctionDescription);

			// As in the other builders, the handler is attached after the last row, so the eight
			// additions above do not raise cm_CurrentChanged through this subscription.
			CurrencyManager cm = GetCurrencyManager(table);
			cm.CurrentChanged += new EventHandler(cm_CurrentChanged);

			return table;
		}
		#endregion
	}
}
