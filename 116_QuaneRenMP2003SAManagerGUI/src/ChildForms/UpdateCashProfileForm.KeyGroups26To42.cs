/*
 * Builds the default hotkey tables for the cash desk profile editor, one DataTable per group of
 * related cash desk functions, from receipt handling and printing through data service navigation,
 * grouping views and the discount form. Every method follows the same sequence: it fills four
 * locals with a FastKeys function, a WinForms Keys binding and a caption and description fetched
 * from UIResourceManager by numeric id, then creates an empty table with CreateKeyGroupTable and
 * appends one row per function with AddRowToKeyGroupTable. Each method then subscribes the form's
 * single cm_CurrentChanged handler to the CurrencyManager of its own table and returns the table.
 * Nothing is shared between the methods except that handler, so tables can be built in any order,
 * but within a method the table must exist before rows are added and the subscription comes last.
 * Several Ctrl bindings are written as OR-ed Keys flags whose key-code part sums to an arrow key.
 */
using System;
using System.Data;
using System.Text;
using System.Windows.Forms;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.Views;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
    public partial class UpdateCashProfileForm : BaseView
    {
        /// <summary>
        /// Builds the default receipt hotkeys: present as sale (1), present as sale return (2),
        /// hold (4) and unhold (5).
        /// </summary>
        private DataTable CreateTwentySixthKeyGroupTable()
        {
            // The first row's values are set before the table exists; every later row reuses these
            // four locals, so each block must assign all four before its AddRowToKeyGroupTable
            // call or it inherits the previous row's caption or description.
            FastKeys fastKey = FastKeys.SetReceiptPresentAsSale;
            // Keys.D1 is the digit 1 on the main keyboard row, a different code from Keys.NumPad1,
            // so the numeric keypad does not match this binding.
            Keys key = Keys.D1;
            // Strings come in consecutive id pairs, caption first and description at the next id,
            // a pattern every row in this file keeps; changing one id without its partner
            // mismatches the two texts.
            string caption = UIResourceManager.GetString(0xC51);
            string description = UIResourceManager.GetString(0xC52);

            //--

            DataTable dt = CreateKeyGroupTable();

            // Rows are appended in call order, so this order is the order the functions appear in
            // the grid.
            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.SetReceiptPresentAsSaleReturn;
            // The digits climb with the rows here: 1, then 2, then 4 and 5 below.
            key = Keys.D2;
            caption = UIResourceManager.GetString(0xC53);
            // The description id is always the caption id plus one in these blocks, as 0xC53 and
            // 0xC54 show.
            description = UIResourceManager.GetString(0xC54);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.HoldReceipt;
            // D3 is left out of this group; the twenty-eighth table binds D3 to BreakReceipt
            // instead.
            key = Keys.D4;
            caption = UIResourceManager.GetString(0xC55);
            description = UIResourceManager.GetString(0xC56);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.UnHoldReceipt;
            // UnHoldReceipt sits on the digit right after HoldReceipt, so hold and unhold are
            // neighbouring keys.
            key = Keys.D5;
            caption = UIResourceManager.GetString(0xC57);
            description = UIResourceManager.GetString(0xC58);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);



            // Attached only after every row is in place, so the handler is wired to the finished
            // table; each table gets its own subscription.
            CurrencyManager cm = GetCurrencyManager(dt);
            cm.CurrentChanged += new EventHandler(cm_CurrentChanged);

            // The caller receives a table that is already filled and has its handler wired.
            return dt;
        }

        /// <summary>
        /// Builds the default print hotkeys: fiscal (1), duplicate (2) and non-fiscal (4).
        /// </summary>
        private DataTable CreateTwentySeventhKeyGroupTable()
        {
            // The print group starts its own id run at 0xC59, directly after the receipt group's
            // last id 0xC58.
            FastKeys fastKey = FastKeys.FiscalPrint;
            // D1 and D2 also appear in the receipt table above; each method fills its own
            // DataTable, so the same digit can be listed under different groups.
            Keys key = Keys.D1;
            string caption = UIResourceManager.GetString(0xC59);
            string description = UIResourceManager.GetString(0xC5A);

            //--

            DataTable dt = CreateKeyGroupTable();

            // This table is created only after the first row's values are ready, so the add call
            // must follow CreateKeyGroupTable or dt would not yet exist.
            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.DuplicatePrint;
            // DuplicatePrint takes D2, matching the position of the second row in the receipt
            // table.
            key = Keys.D2;
            caption = UIResourceManager.GetString(0xC5B);
            description = UIResourceManager.GetString(0xC5C);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.NonFiscalPrint;
            // As in the receipt table, D3 is skipped and the third row jumps to D4.
            key = Keys.D4;
            caption = UIResourceManager.GetString(0xC5D);
            description = UIResourceManager.GetString(0xC5E);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);



            // Each method obtains the CurrencyManager for its own dt, so the one cm_CurrentChanged
            // handler receives CurrentChanged events from every table built in this file; the
            // sender argument is the manager that raised the event.
            CurrencyManager cm = GetCurrencyManager(dt);
            cm.CurrentChanged += new EventHandler(cm_CurrentChanged);

            // The table is returned to the caller and is not kept in a field by this method.
            return dt;
        }


        /// <summary>
        /// Builds the receipt break and end-of-sale hotkeys, with Escape ending the sale.
        /// </summary>
        private DataTable CreateTwentyEighthKeyGroupTable()
        {
            // D3 is the digit missing from the receipt and print tables above, and here it breaks
            // the receipt.
            FastKeys fastKey = FastKeys.BreakReceipt;
            Keys key = Keys.D3;
            string caption = UIResourceManager.GetString(0xC5F);
            string description = UIResourceManager.GetString(0xC60);

            //--

            DataTable dt = CreateKeyGroupTable();

            // This table has only two rows, so its first add is followed by a single further
            // block.
            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.EndSale;
            // Escape ends the sale in this table; many of the tables below also use Escape, each
            // for its own reset or escape function.
            key = Keys.Escape;
            caption = UIResourceManager.GetString(0xC61);
            description = UIResourceManager.GetString(0xC62);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            // Subscribed after both rows are in, in the same place as in the larger tables.
            CurrencyManager cm = GetCurrencyManager(dt);
            cm.CurrentChanged += new EventHandler(cm_CurrentChanged);

            return dt;
        }

        /// <summary>
        /// Builds the hotkeys for the data service connection: F5 to connect, Up and Down to move,
        /// Enter to toggle the selection and Escape to reset it.
        /// </summary>
        private DataTable CreateTwentyNinthKeyGroupTable()
        {
            // The ids jump here from the 0xC range to 0xD0D, and the data service groups that
            // follow keep climbing from there.
            FastKeys fastKey = FastKeys.DataServiceConnect;
            // F5 starts the connection; the remaining rows of this group use arrows, Enter and
            // Escape.
            Keys key = Keys.F5;
            string caption = UIResourceManager.GetString(0xD0D);
            string description = UIResourceManager.GetString(0xD0E);

            //--

            DataTable dt = CreateKeyGroupTable();

            // The connect row is appended first, so it heads this group in the grid.
            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.DataServiceGoBack;
            // GoBack is paired with Up and GoForward with Down.
            key = Keys.Up;
            caption = UIResourceManager.GetString(0xD0F);
            description = UIResourceManager.GetString(0xD10);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.DataServiceGoForward;
            // Down moves forward, the counterpart of Up in the row above.
            key = Keys.Down;
            caption = UIResourceManager.GetString(0xD11);
            description = UIResourceManager.GetString(0xD12);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.DataServiceToggleSelection;
            // Enter toggles the selection in this group rather than confirming it.
            key = Keys.Enter;
            caption = UIResourceManager.GetString(0xD13);
            description = UIResourceManager.GetString(0xD14);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.DataServiceResetSelection;
            // Escape resets the selection here, one of several Escape rows in these tables.
            key = Keys.Escape;
            caption = UIResourceManager.GetString(0xD15);
            description = UIResourceManager.GetString(0xD16);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            // Subscribed once the five rows are present.
            CurrencyManager cm = GetCurrencyManager(dt);
            cm.CurrentChanged += new EventHandler(cm_CurrentChanged);

            return dt;
        }

        /// <summary>
        /// Builds the product selection hotkeys for the data service: Enter resets, Escape leaves,
        /// and Up and Down move.
        /// </summary>
        private DataTable CreateThirtiethKeyGroupTable()
        {
            // In this group Enter resets the product selection, unlike the toggle it performs in
            // the table above.
            FastKeys fastKey = FastKeys.DataServiceProductSelectionReset;
            Keys key = Keys.Enter;
            string caption = UIResourceManager.GetString(0xD17);
            string description = UIResourceManager.GetString(0xD18);

            //--

            DataTable dt = CreateKeyGroupTable();

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.DataServiceProductSelectionEscape;
            // Escape has its own escape function here, separate from the reset on Enter.
            key = Keys.Escape;
            caption = UIResourceManager.GetString(0xD19);
            description = UIResourceManager.GetString(0xD1A);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.DataServiceProductSelectionDown;
            // Down is added before Up in this table, the reverse of the previous group's order, so
            // the grid lists them that way.
            key = Keys.Down;
            caption = UIResourceManager.GetString(0xD1B);
            description = UIResourceManager.GetString(0xD1C);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.DataServiceProductSelectionUp;
            // Up is the last of the four rows, completing the vertical pair.
            key = Keys.Up;
            caption = UIResourceManager.GetString(0xD1D);
            description = UIResourceManager.GetString(0xD1E);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);



            // Subscribed after the four product selection rows.
            CurrencyManager cm = GetCurrencyManager(dt);
            cm.CurrentChanged += new EventHandler(cm_CurrentChanged);

            return dt;
        }

        /// <summary>
        /// Builds the section selection hotkeys: Up and Down move, Enter confirms and Escape
        /// resets.
        /// </summary>
        private DataTable CreateThirtyFirstKeyGroupTable()
        {
            // This group starts with Up and then Down, so the movement rows head the grid.
            FastKeys fastKey = FastKeys.DataServiceSectionSelectionUp;
            Keys key = Keys.Up;
            string caption = UIResourceManager.GetString(0xD1F);
            string description = UIResourceManager.GetString(0xD20);

            //--

            DataTable dt = CreateKeyGroupTable();

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.DataServiceSectionSelectionDown;
            // Down follows Up, and the confirm and reset rows come after both.
            key = Keys.Down;
            caption = UIResourceManager.GetString(0xD21);
            description = UIResourceManager.GetString(0xD22);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.DataServiceSectionSelectionConfirm;
            // Enter confirms the section selection; in the product selection group above it resets
            // instead.
            key = Keys.Enter;
            caption = UIResourceManager.GetString(0xD23);
            description = UIResourceManager.GetString(0xD24);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.DataServiceSectionSelectionReset;
            // Escape resets the section selection.
            key = Keys.Escape;
            caption = UIResourceManager.GetString(0xD25);
            description = UIResourceManager.GetString(0xD26);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);


            // Subscribed after the four section rows.
            CurrencyManager cm = GetCurrencyManager(dt);
            cm.CurrentChanged += new EventHandler(cm_CurrentChanged);

            return dt;
        }


        /// <summary>
        /// Builds the group selection hotkeys: Up and Down step between groups, then Enter and
        /// Escape.
        /// </summary>
        private DataTable CreateThirtySecondKeyGroupTable()
        {
            // The ids skip from 0xD26 to 0xD2B between this group and the last; only the ids
            // written here are used.
            FastKeys fastKey = FastKeys.DataServicePreviousGroupClick;
            // Previous group goes on Up and next group on Down, the same direction as previous and
            // next product in the thirty-fifth table.
            Keys key = Keys.Up;
            string caption = UIResourceManager.GetString(0xD2B);
            string description = UIResourceManager.GetString(0xD2C);

            //--

            DataTable dt = CreateKeyGroupTable();

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.DataServiceNextGroupClick;
            // Down moves to the next group.
            key = Keys.Down;
            caption = UIResourceManager.GetString(0xD2D);
            description = UIResourceManager.GetString(0xD2E);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.DataServiceGroupSelectionEscape;
            // Enter is paired here with the function named GroupSelectionEscape, and Escape with
            // the reset below.
            key = Keys.Enter;
            caption = UIResourceManager.GetString(0xD2F);
            description = UIResourceManager.GetString(0xD30);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.DataServiceGroupSelectionReset;
            // Escape carries the reset function in this group, while Enter carries the escape
            // function above.
            key = Keys.Escape;
            caption = UIResourceManager.GetString(0xD31);
            description = UIResourceManager.GetString(0xD32);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            // Subscribed after the four group selection rows.
            CurrencyManager cm = GetCurrencyManager(dt);
            cm.CurrentChanged += new EventHandler(cm_CurrentChanged);

            return dt;
        }


        /// <summary>
        /// Builds the connect-selection hotkeys: Enter, Escape, and Right and Left to move
        /// sideways.
        /// </summary>
        private DataTable CreateThirtyThirdKeyGroupTable()
        {
            // Enter resets the connect selection, as it does for the product selection group.
            FastKeys fastKey = FastKeys.DataServiceConnectSelectionReset;
            Keys key = Keys.Enter;
            string caption = UIResourceManager.GetString(0xD37);
            string description = UIResourceManager.GetString(0xD38);

            //--

            DataTable dt = CreateKeyGroupTable();

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.DataServiceConnectSelectionEscape;
            // Escape leaves the connect selection.
            key = Keys.Escape;
            caption = UIResourceManager.GetString(0xD39);
            description = UIResourceManager.GetString(0xD3A);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.DataServiceConnectSelectionRight;
            // This group moves sideways with Right, and Left follows as the last row.
            key = Keys.Right;
            caption = UIResourceManager.GetString(0xD3B);
            description = UIResourceManager.GetString(0xD3C);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.DataServiceConnectSelectionLeft;
            // Left is the counterpart of Right above.
            key = Keys.Left;
            caption = UIResourceManager.GetString(0xD3D);
            description = UIResourceManager.GetString(0xD3E);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);



            // Subscribed after the four connect selection rows.
            CurrencyManager cm = GetCurrencyManager(dt);
            cm.CurrentChanged += new EventHandler(cm_CurrentChanged);

            return dt;
        }


        /// <summary>
        /// Builds the selection field hotkeys: Escape toggles the sign, and Down and Up decrease
        /// and increase the value.
        /// </summary>
        private DataTable CreateThirtyFourthKeyGroupTable()
        {
            // Escape toggles the sign here, unlike the Escape rows in the tables above, which end,
            // leave or reset something.
            FastKeys fastKey = FastKeys.DataServiceSelectionFieldToggleSign;
            Keys key = Keys.Escape;
            string caption = UIResourceManager.GetString(0xD41);
            string description = UIResourceManager.GetString(0xD42);

            //--

            DataTable dt = CreateKeyGroupTable();

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.DataServiceSelectionFieldDecrease;
            // Down decreases the field value and Up increases it below.
            key = Keys.Down;
            caption = UIResourceManager.GetString(0xD43);
            description = UIResourceManager.GetString(0xD44);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.DataServiceSelectionFieldIncrease;
            // Up is the last row, increasing the value.
            key = Keys.Up;
            caption = UIResourceManager.GetString(0xD45);
            description = UIResourceManager.GetString(0xD46);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);



            // Subscribed after the three selection field rows.
            CurrencyManager cm = GetCurrencyManager(dt);
            cm.CurrentChanged += new EventHandler(cm_CurrentChanged);

            return dt;
        }

        /// <summary>
        /// Builds the selected product hotkeys: Left deletes, and Up and Down move between
        /// products.
        /// </summary>
        private DataTable CreateThirtyFifthKeyGroupTable()
        {
            // The ids jump to 0xEA9 from this group on.
            FastKeys fastKey = FastKeys.DataServiceDeleteSelectedProduct;
            // Left deletes the selected product, so a horizontal arrow carries a destructive
            // function in this group.
            Keys key = Keys.Left;
            string caption = UIResourceManager.GetString(0xEA9);
            string description = UIResourceManager.GetString(0xEAA);

            //--

            DataTable dt = CreateKeyGroupTable();

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.DataServiceGoToPreviousProduct;
            // Up goes to the previous product and Down to the next, the same direction as the
            // group selection table.
            key = Keys.Up;
            caption = UIResourceManager.GetString(0xEAB);
            description = UIResourceManager.GetString(0xEAC);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.DataServiceGoToNextProduct;
            key = Keys.Down;
            caption = UIResourceManager.GetString(0xEAD);
            description = UIResourceManager.GetString(0xEAE);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            // Subscribed after the three selected-product rows.
            CurrencyManager cm = GetCurrencyManager(dt);
            cm.CurrentChanged += new EventHandler(cm_CurrentChanged);

            return dt;
        }

        /// <summary>
        /// Builds the reset and view hotkeys for product, specification, print data and aggregated
        /// selections, all on Escape or function keys.
        /// </summary>
        private DataTable CreateThirtySixthKeyGroupTable()
        {
            FastKeys fastKey = FastKeys.DataServiceResetProductSelection;
            // Escape resets the product selection, while the other resets in this group use
            // function keys.
            Keys key = Keys.Escape;
            string caption = UIResourceManager.GetString(0xEB1);
            string description = UIResourceManager.GetString(0xEB2);

            //--

            DataTable dt = CreateKeyGroupTable();

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.DataServiceResetSpecificationSelection;
            // The function keys here are not in numeric order: the rows run F7, F6, F8 and then
            // F5.
            key = Keys.F7;
            caption = UIResourceManager.GetString(0xEB3);
            description = UIResourceManager.GetString(0xEB4);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.DataServiceResetPrintDataSelection;
            key = Keys.F6;
            // The print data reset takes its strings from 0xF07 and 0xF08, outside the run of ids
            // used by the rows around it.
            caption = UIResourceManager.GetString(0xF07);
            description = UIResourceManager.GetString(0xF08);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.DataServiceResetAgregatedSelection;
            // F8 here resets the aggregated selection; the next table binds F8 to a different
            // function in its own group.
            key = Keys.F8;
            caption = UIResourceManager.GetString(0xF86);
            description = UIResourceManager.GetString(0xF87);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.DataServiceViewSpecificationForm;
            // F5 opens the specification view; F5 is also the connect key in the twenty-ninth
            // table, each in its own group.
            key = Keys.F5;
            caption = UIResourceManager.GetString(0xF88);
            description = UIResourceManager.GetString(0xF89);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            // Subscribed after the five reset and view rows.
            CurrencyManager cm = GetCurrencyManager(dt);
            cm.CurrentChanged += new EventHandler(cm_CurrentChanged);

            return dt;
        }

        /// <summary>
        /// Builds the hotkeys that cycle through grouping, aggregation and view modes; several use
        /// Ctrl combinations written as raw flag sums.
        /// </summary>
        private DataTable CreateThirtySeventhKeyGroupTable()
        {
            FastKeys fastKey = FastKeys.CircleAgregation;
            // RButton (2) | MButton (4) | Space (32) add up to 38, the value of Keys.Up, so this
            // binding is Ctrl+Up written as separate flags.
            Keys key = Keys.RButton | Keys.MButton | Keys.Space | Keys.Control;
            // Keys.Control is 0x20000, above the key-code bits, so this row's value is 0x20000 +
            // 0x26 = 0x20026; Keys.KeyCode and Keys.Modifiers split it back into Up and Control.
            string caption = UIResourceManager.GetString(0xEB5);
            string description = UIResourceManager.GetString(0xEB6);

            //--

            DataTable dt = CreateKeyGroupTable();

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.CircleGroupingMethod;
            // Back (8) | Space (32) add up to 40, the value of Keys.Down, so this binding is
            // Ctrl+Down.
            key = Keys.Back | Keys.Space | Keys.Control;
            // Down is 40, so the stored value is 0x20000 + 0x28 = 0x20028.
            caption = UIResourceManager.GetString(0xEB7);
            description = UIResourceManager.GetString(0xEB8);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.CircleAllFields;
            // F8 cycles all fields here; the table above binds F8 to the aggregated reset.
            key = Keys.F8;
            caption = UIResourceManager.GetString(0xEBF);
            description = UIResourceManager.GetString(0xEC0);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.CirclePrintData;
            // Ctrl+R, a letter key combined with the Control modifier flag.
            key = Keys.R | Keys.Control;
            // Keys.R is 82, or 0x52, so Ctrl+R is stored as 0x20052.
            caption = UIResourceManager.GetString(0xEB9);
            description = UIResourceManager.GetString(0xEBA);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.CircleSpecification;
            // Ctrl+P, a letter key combined with the Control modifier flag.
            key = Keys.P | Keys.Control;
            // Keys.P is 80, so Ctrl+P is stored as 0x20050.
            caption = UIResourceManager.GetString(0xEBB);
            description = UIResourceManager.GetString(0xEBC);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.CircleAgregatedData;
            // F10 cycles the aggregated data; F10 also appears in the fortieth table, bound to
            // manual discount entry.
            key = Keys.F10;
            caption = UIResourceManager.GetString(0xEBD);
            description = UIResourceManager.GetString(0xEBE);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.ViewSpecification;
            // The three view rows use plain function keys, F9, F4 and F3, with no modifier.
            key = Keys.F9;
            caption = UIResourceManager.GetString(0xEE1);
            description = UIResourceManager.GetString(0xEE2);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.ViewPrintData;
            key = Keys.F4;
            caption = UIResourceManager.GetString(0xF8A);
            description = UIResourceManager.GetString(0xF8B);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.ViewAgregatedData;
            // F3 is the last row, so the view rows end the grid for this group.
            key = Keys.F3;
            caption = UIResourceManager.GetString(0xF8C);
            description = UIResourceManager.GetString(0xF8D);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);


            // Subscribed after all nine rows of this group.
            CurrencyManager cm = GetCurrencyManager(dt);
            cm.CurrentChanged += new EventHandler(cm_CurrentChanged);

            return dt;
        }

        /// <summary>
        /// Builds the grouping view hotkeys: Enter shows, Escape resets, and Down and Up move.
        /// </summary>
        private DataTable CreateThirtyEighthKeyGroupTable()
        {
            // Enter shows the grouping, Escape resets it, and the arrows follow.
            FastKeys fastKey = FastKeys.DataServiceGroupingShow;
            Keys key = Keys.Enter;
            string caption = UIResourceManager.GetString(0xEC3);
            string description = UIResourceManager.GetString(0xEC4);

            //--

            DataTable dt = CreateKeyGroupTable();

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.DataServiceGroupingReset;
            key = Keys.Escape;
            caption = UIResourceManager.GetString(0xEC5);
            description = UIResourceManager.GetString(0xEC6);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.DataServiceGroupingDown;
            // Down is listed before Up, in the same order as the product selection group.
            key = Keys.Down;
            caption = UIResourceManager.GetString(0xEC7);
            description = UIResourceManager.GetString(0xEC8);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.DataServiceGroupingUp;
            key = Keys.Up;
            caption = UIResourceManager.GetString(0xEC9);
            description = UIResourceManager.GetString(0xECA);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);


            // Subscribed after the four grouping rows.
            CurrencyManager cm = GetCurrencyManager(dt);
            cm.CurrentChanged += new EventHandler(cm_CurrentChanged);

            return dt;
        }

        /// <summary>
        /// Builds the largest table, covering grouping mode navigation, recall, nomenclature
        /// download, tags, KTS data, discount cards, manual discount and management duty.
        /// </summary>
        private DataTable CreateFortiethKeyGroupTable()
        {
            // Fourteen rows follow, the most of any table in this file.
            FastKeys fastKey = FastKeys.GroupingModeEscape;
            Keys key = Keys.Escape;
            string caption = UIResourceManager.GetString(0xED9);
            string description = UIResourceManager.GetString(0xEDA);

            //--

            DataTable dt = CreateKeyGroupTable();

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.GroupingModeNext;
            // Right goes to the next grouping mode and Left back to the previous one.
            key = Keys.Right;
            caption = UIResourceManager.GetString(0xEDB);
            description = UIResourceManager.GetString(0xEDC);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.GroupingModeBack;
            key = Keys.Left;
            caption = UIResourceManager.GetString(0xEDD);
            description = UIResourceManager.GetString(0xEDE);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.SystemRecall;
            // The recall and download rows use function keys F2 upward.
            key = Keys.F2;
            caption = UIResourceManager.GetString(0xEDF);
            description = UIResourceManager.GetString(0xEE0);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.DataServiceProductRecall;
            // F3 recalls a product in this group.
            key = Keys.F3;
            caption = UIResourceManager.GetString(0xEE3);
            description = UIResourceManager.GetString(0xEE4);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.DataServiceDownloadNomenclature;
            // F4 is added here first; the tags row below repeats it.
            key = Keys.F4;
            caption = UIResourceManager.GetString(0xEE5);
            description = UIResourceManager.GetString(0xEE6);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.TagsListen;
            // F4 is also bound to DataServiceDownloadNomenclature in this same table, so both rows
            // carry the same key.
            key = Keys.F4;
            caption = UIResourceManager.GetString(0xEE7);
            description = UIResourceManager.GetString(0xEE8);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.TakeTagsAssignmentAutomatically;
            // F5 takes the tag assignment automatically.
            key = Keys.F5;
            caption = UIResourceManager.GetString(0xEE9);
            description = UIResourceManager.GetString(0xEEA);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.LoadKTSData;
            // F6 loads KTS data; the next row uses F6 as well.
            key = Keys.F6;
            caption = UIResourceManager.GetString(0xEEB);
            description = UIResourceManager.GetString(0xEEC);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.UnloadKTSData;
            // F6 is also bound to LoadKTSData in this same table, so both rows carry the same key.
            key = Keys.F6;
            caption = UIResourceManager.GetString(0xF21);
            description = UIResourceManager.GetString(0xF22);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.LoadDiscountCards;
            // A bare letter key with no modifier.
            key = Keys.Q;
            caption = UIResourceManager.GetString(0xEED);
            description = UIResourceManager.GetString(0xEEE);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.UnloadDiscountCards;
            // Keys.Q and Keys.W are virtual key codes, so the physical key that sends them depends
            // on the active keyboard layout.
            key = Keys.W;
            caption = UIResourceManager.GetString(0xEEF);
            description = UIResourceManager.GetString(0xEF0);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.ManualDiscountEntry;
            key = Keys.F10;
            // F10 opens manual discount entry in this table; the same key is used in other tables,
            // where it is scoped to that table's group.
            caption = UIResourceManager.GetString(0xEF1);
            description = UIResourceManager.GetString(0xEF2);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.ActivateDiscountFiscartion;
            // F7 activates the discount row that follows the manual entry row.
            key = Keys.F7;
            caption = UIResourceManager.GetString(0xEF3);
            description = UIResourceManager.GetString(0xEF4);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.PerformManagmentDuty;
            // F8 is the final row, so management duty is the last entry in this group's grid.
            key = Keys.F8;
            caption = UIResourceManager.GetString(0xEF5);
            description = UIResourceManager.GetString(0xEF6);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);


            // Subscribed after all fourteen rows.
            CurrencyManager cm = GetCurrencyManager(dt);
            cm.CurrentChanged += new EventHandler(cm_CurrentChanged);

            return dt;
        }

        /// <summary>
        /// Builds the discount form hotkeys: accept, cancel, load and unload, moving between group
        /// boxes, and the fixed percentage rows bound to arrows and their Ctrl variants.
        /// </summary>
        private DataTable CreateFortyFirstKeyGroupTable()
        {
            // Enter accepts and Escape cancels the discount form.
            FastKeys fastKey = FastKeys.DiscountFormAccept;
            Keys key = Keys.Enter;
            string caption = UIResourceManager.GetString(0xEF7);
            string description = UIResourceManager.GetString(0xEF8);

            //--

            DataTable dt = CreateKeyGroupTable();

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.DiscountFormCancel;
            key = Keys.Escape;
            caption = UIResourceManager.GetString(0xEF9);
            description = UIResourceManager.GetString(0xEFA);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.DiscountFormLoadData;
            // F6 loads and F7 unloads the form's data, the same pair of function keys the fortieth
            // table uses for loading and unloading KTS data.
            key = Keys.F6;
            caption = UIResourceManager.GetString(0xEFB);
            description = UIResourceManager.GetString(0xEFC);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.DiscountFormUnloadData;
            key = Keys.F7;
            caption = UIResourceManager.GetString(0xEFD);
            description = UIResourceManager.GetString(0xEFE);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.DiscountFormGroupBoxNext;
            // Right moves to the next group box; the Ctrl+Right row below does the same under the
            // second function name.
            key = Keys.Right;
            caption = UIResourceManager.GetString(0xEFF);
            description = UIResourceManager.GetString(0xF00);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.DiscountFormGroupBoxNext2;
            // LButton (1) | RButton (2) | MButton (4) | Space (32) add up to 39, the value of
            // Keys.Right, so this binding is Ctrl+Right, the Ctrl variant of the plain Right row
            // above.
            key = Keys.LButton | Keys.RButton | Keys.MButton | Keys.Space | Keys.Control;
            caption = UIResourceManager.GetString(0xF01);
            description = UIResourceManager.GetString(0xF02);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.DiscountFormGroupBoxBack;
            // Left moves back one group box.
            key = Keys.Left;
            caption = UIResourceManager.GetString(0xF03);
            description = UIResourceManager.GetString(0xF04);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.DiscountFormGroupBoxBack2;
            // LButton (1) | MButton (4) | Space (32) add up to 37, the value of Keys.Left, so this
            // binding is Ctrl+Left, the Ctrl variant of the plain Left row above.
            key = Keys.LButton | Keys.MButton | Keys.Space | Keys.Control;
            caption = UIResourceManager.GetString(0xF05);
            description = UIResourceManager.GetString(0xF06);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.DiscountFormNDOnePercent;
            // The fixed percentage rows use Down, Up, Ctrl+Down and Ctrl+Up, so the four
            // percentages sit on the four vertical arrow bindings.
            key = Keys.Down;
            caption = UIResourceManager.GetString(0xF15);
            description = UIResourceManager.GetString(0xF16);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.DiscountFormNDFivePercent;
            // Up holds the five percent row, after Down for one percent.
            key = Keys.Up;
            caption = UIResourceManager.GetString(0xF17);
            description = UIResourceManager.GetString(0xF18);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.DiscountFormNDTenPercent;
            // Same bits as Ctrl+Down (8 + 32 = 40 plus Control), giving the 10% row a Ctrl+Down
            // binding next to the plain Down and Up rows.
            key = Keys.Back | Keys.Space | Keys.Control;
            // Stored value is 0x20000 + 0x28 = 0x20028, the same value as the grouping method row
            // in the thirty-seventh table.
            caption = UIResourceManager.GetString(0xF19);
            description = UIResourceManager.GetString(0xF1A);

            //--

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            //--

            fastKey = FastKeys.DiscountFormNDFifteenPercent;
            // Same bits as Ctrl+Up (2 + 4 + 32 = 38 plus Control); any change here must keep the
            // flags summing to a real key code or the row shows a combination nobody can press.
            key = Keys.RButton | Keys.MButton | Keys.Space | Keys.Control;
            // Stored value is 0x20026, matching the aggregation row in the thirty-seventh table.
            caption = UIResourceManager.GetString(0xF1B);
            description = UIResourceManager.GetString(0xF1C);

            // This last row is added with no separator lines around it, but the call is the same
            // as the others.
            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            // Subscribed after all twelve discount form rows.
            CurrencyManager cm = GetCurrencyManager(dt);
            cm.CurrentChanged += new EventHandler(cm_CurrentChanged);

            return dt;
        }

        /// <summary>
        /// Builds a single-row table holding only the accept key of the custom data form; it still
        /// gets its own CurrentChanged handler like the larger tables.
        /// </summary>
        private DataTable CreateFortySecondKeyGroupTable()
        {
            // Only one row is built, so no later block reuses these locals.
            FastKeys fastKey = FastKeys.CustomDataFormAccept;
            Keys key = Keys.Enter;
            string caption = UIResourceManager.GetString(0xF0B);
            string description = UIResourceManager.GetString(0xF0C);

            // Created after the row values, in the same order as the multi-row tables.
            DataTable dt = CreateKeyGroupTable();

            AddRowToKeyGroupTable(dt, fastKey, key, caption, description);

            // Even this single-row table is wired to cm_CurrentChanged, so every table in this
            // file reports its CurrentChanged events to the same handler.
            CurrencyManager cm = GetCurrencyManager(dt);
            cm.CurrentChanged += new EventHandler(cm_CurrentChanged);



            // Returned filled and wired like every other table in this file.
            return dt;
        }
    }
}
