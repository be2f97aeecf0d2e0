/*
 * Builds the in-memory tables behind the column-width settings of the cash profile form, and
 * switches the settings grid between them. CreateColumnSizeList calls seventeen per-form builders
 * in a fixed order. Each builder takes an empty key/value/description table from
 * CreateColumnSizeTable, fills it through AddRowToColumnNameTable, and is paired with a localized
 * group name in a DictionaryEntry. When the user commits a choice in the column-size combo box,
 * the handler binds the chosen table to the grid, rebuilds the grid styles and picks a caption by
 * the selected index, so that index must match the table's position in the list.
 * CreateCashProfileKeyUIElements does similar binding for the key group combo box and grid.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlTypes;
using System.Data.SqlClient;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.Views;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls;
namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
    public partial class UpdateCashProfileForm : BaseView
    {
		#region Create KeyGroup Table
		/// <summary>
		/// Returns seventeen DictionaryEntry items, each with a localized group name as Key and a
		/// newly built DataTable as Value. The append order is a contract with
		/// columnSizeListComboBox_SelectionChangeCommitted: its switch maps index 0 to the receipt
		/// body group and index 16 to the restaurant receipt body group. Inserting, removing or
		/// reordering an entry here without changing the switch gives the selected table the wrong
		/// caption.
		/// </summary>
		ArrayList CreateColumnSizeList()
		{
			string keyGroup;
			DataTable KeyGroupTable;
			// The keyGroup and KeyGroupTable locals are reassigned for every group. This is
			// harmless because each DictionaryEntry has already stored its own string and table
			// references when it was added.
			ArrayList keyGroupList = new ArrayList();

			// The group name shown in the combo box comes from the resource manager, so its text
			// follows the UI culture. It is paired with the table built on the next line.
			keyGroup = UIResourceManager.GetString("KEYGROUP_RECEIPT_BODY_FORM");
			KeyGroupTable = CreateReceiptBodyFormColumnSizeTable();
			// Entry 0 of the list, matched by case 0 in the selection handler.
			keyGroupList.Add(new DictionaryEntry(keyGroup, KeyGroupTable));

			keyGroup = UIResourceManager.GetString("KEYGROUP_FIND_ARTICLE_FORM");
			KeyGroupTable = CreateFindArticleFormColumnSizeTable();
			keyGroupList.Add(new DictionaryEntry(keyGroup, KeyGroupTable));

			keyGroup = UIResourceManager.GetString("KEYGROUP_RECEIPT_ITEM_PACK_FORM");
			KeyGroupTable = CreateReceiptItemPackFormColumnSizeTable();
			keyGroupList.Add(new DictionaryEntry(keyGroup, KeyGroupTable));

			keyGroup = UIResourceManager.GetString("KEYGROUP_CANCEL_RECEIPT_ITEM_FORM");
			KeyGroupTable = CreateCancelReceiptItemFormColumnSizeTable();
			keyGroupList.Add(new DictionaryEntry(keyGroup, KeyGroupTable));

			keyGroup = UIResourceManager.GetString("KEYGROUP_NULABEL_BODY_FORM");
			KeyGroupTable = CreateNulabelBodyFormColumnSizeTable();
			keyGroupList.Add(new DictionaryEntry(keyGroup, KeyGroupTable));

			keyGroup = UIResourceManager.GetString("KEYGROUP_AVANS_ACCEPT_FORM");
			KeyGroupTable = CreateAvansAcceptFormColumnSizeTable();
			keyGroupList.Add(new DictionaryEntry(keyGroup, KeyGroupTable));

			keyGroup = UIResourceManager.GetString("KEYGROUP_AVANS_RECEIPT_BODY_FORM");
			KeyGroupTable = CreateAvansReceiptBodyFormColumnSizeTable();
			keyGroupList.Add(new DictionaryEntry(keyGroup, KeyGroupTable));

			keyGroup = UIResourceManager.GetString("KEYGROUP_CHOOSE_ARTICLE_FORM");
			KeyGroupTable = CreateChooseArticleFormColumnSizeTable();
			keyGroupList.Add(new DictionaryEntry(keyGroup, KeyGroupTable));

			keyGroup = UIResourceManager.GetString("KEYGROUP_CHOOSE_POSTPONED_RECEIPT_FORM");
			KeyGroupTable = CreateChoosePostponedReceiptFormColumnSizeTable();
			keyGroupList.Add(new DictionaryEntry(keyGroup, KeyGroupTable));

			keyGroup = UIResourceManager.GetString("KEYGROUP_CHOOSE_REFUND_FORM");
			KeyGroupTable = CreateChooseRefundFormColumnSizeTable();
			keyGroupList.Add(new DictionaryEntry(keyGroup, KeyGroupTable));

			keyGroup = UIResourceManager.GetString("KEYGROUP_PERFORMANCE_FORM");
			KeyGroupTable = CreatePerformanceFormColumnSizeTable();
			keyGroupList.Add(new DictionaryEntry(keyGroup, KeyGroupTable));

			keyGroup = UIResourceManager.GetString("KEYGROUP_REFUND_BODY_FORM");
			KeyGroupTable = CreateRefundBodyFormColumnSizeTable();
			keyGroupList.Add(new DictionaryEntry(keyGroup, KeyGroupTable));

			keyGroup = UIResourceManager.GetString("KEYGROUP_DEVIDE_ORDER_FORM");
			KeyGroupTable = CreateDevideOrderFormColumnSizeTable();
			keyGroupList.Add(new DictionaryEntry(keyGroup, KeyGroupTable));

			keyGroup = UIResourceManager.GetString("KEYGROUP_MY_ORDERS_FORM");
			KeyGroupTable = CreateMyOrdersFormColumnSizeTable();
			keyGroupList.Add(new DictionaryEntry(keyGroup, KeyGroupTable));

			keyGroup = UIResourceManager.GetString("KEYGROUP_ORDER_LIST_FORM");
			KeyGroupTable = CreateOrderListFormColumnSizeTable();
			keyGroupList.Add(new DictionaryEntry(keyGroup, KeyGroupTable));

			keyGroup = UIResourceManager.GetString("KEYGROUP_ORDERS_FORM");
			KeyGroupTable = CreateOrdersFormColumnSizeTable();
			keyGroupList.Add(new DictionaryEntry(keyGroup, KeyGroupTable));

			// Last entry, index 16, matched by case 16 in the selection handler.
			keyGroup = UIResourceManager.GetString("KEYGROUP_RESTAURANT_RECEIPT_BODY_FORM");
			KeyGroupTable = CreateRestaurantReceiptBodyFormColumnSizeTable();
			keyGroupList.Add(new DictionaryEntry(keyGroup, KeyGroupTable));
			
			return keyGroupList;
		}

		/// <summary>
		/// Restaurant receipt body group with two rows: key 1074 with width 70 and key 1075 with
		/// width 90.
		/// </summary>
		DataTable CreateRestaurantReceiptBodyFormColumnSizeTable()
		{
			int key;
			int value;
			string description;

			// Every builder starts from a new empty table, so a key only has to be unique within
			// its own group. The same key in another group's table cannot collide with it.
			DataTable KeyGroupTable = CreateColumnSizeTable();
	
			// Колонка 'СкидкаСумма' (1074).
			key = 1074;
			value = 70;
			description = UIResourceManager.GetString("DESC_RESTAURANT_RECEIPT_BODY_FORM_DISCOUNT_AMOUNT_COLUMN");
			// AddRowToColumnNameTable appends at once, so the table's row order is the order of
			// these calls, not the order of the keys.
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
			
			// Колонка 'НачислСумма' (1075).
			key = 1075;
			value = 90;
			description = UIResourceManager.GetString("DESC_RESTAURANT_RECEIPT_BODY_FORM_INCREMENT_AMOUNT_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);

			return KeyGroupTable;
		}

		/// <summary>
		/// Orders group with six rows, keys 1068 through 1073, appended in ascending key order.
		/// Widths run from 15 for key 1068 up to 90 for keys 1070 and 1073.
		/// </summary>
		DataTable CreateOrdersFormColumnSizeTable()
		{
			int key;
			int value;
			string description;

			DataTable KeyGroupTable = CreateColumnSizeTable();
	
			// Колонка 'Синхронизирован' (1068).
			key = 1068;
			// 15 is the smallest non-zero width assigned anywhere in this list of groups.
			value = 15;
			description = UIResourceManager.GetString("DESC_ORDERS_FORM_SYNCHRONIZED_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
	
			// Колонка 'Наименование' (1069).
			key = 1069;
			value = 70;
			description = UIResourceManager.GetString("DESC_ORDERS_FORM_ARTICLE_NAME_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
			
			// Колонка 'Отправитель' (1070).
			key = 1070;
			value = 90;
			description = UIResourceManager.GetString("DESC_ORDERS_FORM_SENDER_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
	
			// Колонка 'Код акции' (1071).
			key = 1071;
			value = 70;
			description = UIResourceManager.GetString("DESC_ORDERS_FORM_ACTION_CODE_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
	
			// Колонка 'Количество' (1072).
			key = 1072;
			value = 80;
			description = UIResourceManager.GetString("DESC_ORDERS_FORM_ARTICLE_QUANTITY_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
	
			// Колонка 'Время заказа' (1073).
			key = 1073;
			value = 90;
			description = UIResourceManager.GetString("DESC_ORDERS_FORM_ORDER_TIME_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
			
			return KeyGroupTable;
		}

		/// <summary>
		/// Order list group with five rows, keys 1063 through 1067 in ascending order. The order
		/// text row, key 1064, gets the widest value, 190.
		/// </summary>
		DataTable CreateOrderListFormColumnSizeTable()
		{
			int key;
			int value;
			string description;

			DataTable KeyGroupTable = CreateColumnSizeTable();
	
			// Колонка 'Заказчик' (1063).
			key = 1063;
			value = 75;
			description = UIResourceManager.GetString("DESC_ORDER_LIST_FORM_CLIENT_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
	
			// Колонка 'Текст заказа' (1064).
			key = 1064;
			// The key column is the only unique one, so the width 190 used here may also appear in
			// other rows, as it does in the my-orders group.
			value = 190;
			description = UIResourceManager.GetString("DESC_ORDER_LIST_FORM_ORDER_TEXT_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
			
			// Колонка 'Синхронизирован' (1065).
			key = 1065;
			value = 65;
			description = UIResourceManager.GetString("DESC_ORDER_LIST_FORM_SINCHRONIZED_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
	
			// Колонка 'Статус' (1066).
			key = 1066;
			value = 70;
			description = UIResourceManager.GetString("DESC_ORDER_LIST_FORM_STATUS_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
	
			// Колонка 'Время заказа' (1067).
			key = 1067;
			value = 110;
			description = UIResourceManager.GetString("DESC_ORDER_LIST_FORM_ORDER_TIME_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
			
			return KeyGroupTable;
		}

		/// <summary>
		/// My-orders group with four rows whose insertion order differs from key order. Because key
		/// 1060 is added last, the table holds 1059, 1061, 1062, 1060 in that sequence. The unique
		/// constraint only rejects duplicates and does not care about order.
		/// </summary>
		DataTable CreateMyOrdersFormColumnSizeTable()
		{
			int key;
			int value;
			string description;

			DataTable KeyGroupTable = CreateColumnSizeTable();

			// Колонка 'Получатель' (1059).
			key = 1059;
			value = 110;
			description = UIResourceManager.GetString("DESC_MY_ORDERS_FORM_RECEIVER_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
	
			// Колонка 'Текст заказа' (1061).
			key = 1061;
			value = 190;
			description = UIResourceManager.GetString("DESC_MY_ORDERS_FORM_ORDER_TEXT_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
	
			// Колонка 'Время заказа' (1062).
			key = 1062;
			value = 65;
			description = UIResourceManager.GetString("DESC_MY_ORDERS_FORM_ORDER_TIME_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
			
			// Колонка 'Статус' (1060).
			key = 1060;
			value = 70;
			description = UIResourceManager.GetString("DESC_MY_ORDERS_FORM_STATUS_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
			
			return KeyGroupTable;
		}

		/// <summary>
		/// Divide-order group with two rows: key 1057 with width 70 and key 1058 with width 90.
		/// </summary>
		DataTable CreateDevideOrderFormColumnSizeTable()
		{
			int key;
			int value;
			string description;

			DataTable KeyGroupTable = CreateColumnSizeTable();
	
			// Колонка 'Цена' (1057).
			key = 1057;
			value = 70;
			description = UIResourceManager.GetString("DESC_DEVIDE_ORDER_FORM_PRICE_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
	
			// Колонка 'Сумма' (1058).
			key = 1058;
			value = 90;
			description = UIResourceManager.GetString("DESC_DEVIDE_ORDER_FORM_AMOUNT_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);

			return KeyGroupTable;
		}

		/// <summary>
		/// Refund body group with nine rows. Key 1082 is appended first, so it heads the table
		/// although it is the largest key; keys 1049 through 1056 follow in ascending order.
		/// </summary>
		DataTable CreateRefundBodyFormColumnSizeTable()
		{
			int key;
			int value;
			string description;

			DataTable KeyGroupTable = CreateColumnSizeTable();
	
			// Колонка 'Признак возврата' (1082).
			key = 1082;
			value = 40;
			// This description is a literal string, not a resource lookup, so unlike the other
			// rows it does not change with the UI language.
			description = "Признак возврата";
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
	
			// Колонка 'Карта' (1049).
			key = 1049;
			value = 140;
			description = UIResourceManager.GetString("DESC_REFUND_BODY_FORM_CARD_NAME_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
	
			// Колонка 'Цена' (1050).
			key = 1050;
			value = 70;
			description = UIResourceManager.GetString("DESC_REFUND_BODY_FORM_PRICE_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
	
			// Колонка 'Сумма_Remind' (1051).
			key = 1051;
			value = 90;
			description = UIResourceManager.GetString("DESC_REFUND_BODY_FORM_AMOUNT_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
			
			// Колонка 'Скидка' (1052).
			key = 1052;
			value = 70;
			description = UIResourceManager.GetString("DESC_REFUND_BODY_FORM_DISCOUNT_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
	
			// Колонка 'Скидка сумма' (1053).
			key = 1053;
			value = 90;
			description = UIResourceManager.GetString("DESC_REFUND_BODY_FORM_DISCOUNT_AMOUNT_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
	
			// Колонка 'Начисл' (1054).
			key = 1054;
			value = 70;
			description = UIResourceManager.GetString("DESC_REFUND_BODY_FORM_INCREMENT_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
	
			// Колонка 'Начисл сумма' (1055).
			key = 1055;
			value = 80;
			description = UIResourceManager.GetString("DESC_REFUND_BODY_FORM_INCREMENT_AMOUNT_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
	
			// Колонка 'Сумма ВАТ' (1056).
			key = 1056;
			value = 90;
			description = UIResourceManager.GetString("DESC_REFUND_BODY_FORM_AMOUNT_VAT_ITEM_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
			
			return KeyGroupTable;
		}

		/// <summary>
		/// Receipt item pack group with two rows: key 1080 with width 0 first, then key 1048 with
		/// width 90.
		/// </summary>
		DataTable CreateReceiptItemPackFormColumnSizeTable()
		{
			int key;
			int value;
			string description;

			DataTable KeyGroupTable = CreateColumnSizeTable();
	
			// Колонка 'Признак маркировки' (1080).
			key = 1080; 
			// Zero meets the table's rules, because the value column only forbids null and does
			// not require distinct values.
			value = 0;
			description = UIResourceManager.GetString("DESC_RECEIPT_ITEM_PACK_FORM_SIGN_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
			
			// Колонка 'Сумма' (1048).
			key = 1048;
			value = 90;
			description = UIResourceManager.GetString("DESC_RECEIPT_ITEM_PACK_FORM_AMOUNT_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);

			return KeyGroupTable;
		}

		/// <summary>
		/// Performance group with four rows, keys 1044 through 1047, each with width 90. Repeated
		/// widths are accepted because the value column is not unique.
		/// </summary>
		DataTable CreatePerformanceFormColumnSizeTable()
		{
			int key;
			int value;
			string description;

			DataTable KeyGroupTable = CreateColumnSizeTable();
	
			key = 1044;
			value = 90;
			description = UIResourceManager.GetString("DESC_PERFORMANCE_FORM_END_DATE_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
	
			key = 1045;
			value = 90;
			description = UIResourceManager.GetString("DESC_PERFORMANCE_FORM_BEGIN_DATE_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
	
			key = 1046;
			value = 90;
			description = UIResourceManager.GetString("DESC_PERFORMANCE_FORM_BEGIN_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
			
			key = 1047;
			value = 90;
			description = UIResourceManager.GetString("DESC_PERFORMANCE_FORM_END_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
			
			return KeyGroupTable;
		}

		/// <summary>
		/// Nulabel body group with eight rows. Key 1083 comes first, followed by keys 1037 through
		/// 1043 in ascending order.
		/// </summary>
		DataTable CreateNulabelBodyFormColumnSizeTable()
		{
			int key;
			int value;
			string description;

			DataTable KeyGroupTable = CreateColumnSizeTable();
		
			// Колонка 'Признак маркировки' (1083).
			key = 1083;
			value = 40;
			// A literal description, like key 1082 in the refund body group, so it stays the same
			// whatever the UI language.
			description = "Признак маркировки";
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
	
			// Колонка 'Карта' (1037).
			key = 1037;
			value = 140;
			description = UIResourceManager.GetString("DESC_NULABEL_BODY_FORM_CARD_NAME_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
	
			// Колонка 'Цена' (1038).
			key = 1038;
			value = 70;
			description = UIResourceManager.GetString("DESC_NULABEL_BODY_FORM_PRICE_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
	
			// Колонка 'Сумма_Remind' (1039).
			key = 1039;
			value = 90;
			description = UIResourceManager.GetString("DESC_NULABEL_BODY_FORM_AMOUNT_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
			
			// Колонка 'Скидка' (1040).
			key = 1040;
			value = 70;
			description = UIResourceManager.GetString("DESC_NULABEL_BODY_FORM_DISCOUNT_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
	
			// Колонка 'Начисл' (1041).
			key = 1041;
			value = 70;
			description = UIResourceManager.GetString("DESC_NULABEL_BODY_FORM_INCREMENT_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
	
			// Колонка 'Начисл Сумма' (1042).
			key = 1042;
			value = 80;
			description = UIResourceManager.GetString("DESC_NULABEL_BODY_FORM_INCREMENT_AMOUNT_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
	
			// Колонка 'Сумма ВАТ' (1043).
			key = 1043;
			value = 90;
			description = UIResourceManager.GetString("DESC_NULABEL_BODY_FORM_AMOUNT_VAT_ITEM_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
			// The return follows the last append directly; the table is complete once all eight
			// rows have passed Rows.Add.
			return KeyGroupTable;
		}

		/// <summary>
		/// Choose-refund group with five rows, keys 1032 through 1036. Widths are 120, 75, 75, 100
		/// and 95, which add up to 465.
		/// </summary>
		DataTable CreateChooseRefundFormColumnSizeTable()
		{
			int key;
			int value;
			string description;

			DataTable KeyGroupTable = CreateColumnSizeTable();
	
			// Колонка '№ чека' (1032).
			key = 1032;
			value = 120;
			description = UIResourceManager.GetString("DESC_CHOOSE_REFUND_FORM_RECEIPT_NO_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
	
			// Колонка '№ кассы' (1033).
			key = 1033;
			value = 75;
			description = UIResourceManager.GetString("DESC_CHOOSE_REFUND_FORM_CASH_NO_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
	
			// Колонка 'Дата' (1034).
			key = 1034;
			value = 75;
			description = UIResourceManager.GetString("DESC_CHOOSE_REFUND_FORM_DATE_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
	
			// Колонка 'Себестоим.' (1035).
			key = 1035;
			value = 100;
			description = UIResourceManager.GetString("DESC_CHOOSE_REFUND_FORM_COST_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
	
			// Колонка 'Сумма' (1036).
			key = 1036;
			value = 95;
			description = UIResourceManager.GetString("DESC_CHOOSE_REFUND_FORM_AMOUNT_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);

			return KeyGroupTable;
		}

		/// <summary>
		/// Choose-postponed-receipt group with two rows: key 1030 with width 170 and key 1031 with
		/// width 70.
		/// </summary>
		DataTable CreateChoosePostponedReceiptFormColumnSizeTable()
		{
			int key;
			int value;
			string description;

			DataTable KeyGroupTable = CreateColumnSizeTable();

			// Колонка 'Время' (1030).
			key = 1030;
			value = 170;
			description = UIResourceManager.GetString("DESC_CHOOSE_POSTPONED_RECEIPT_FORM_TIME_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
	
			// Колонка 'Сумма' (1031).
			key = 1031;
			value = 70;
			description = UIResourceManager.GetString("DESC_CHOOSE_POSTPONED_RECEIPT_FORM_AMOUNT_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
	
			return KeyGroupTable;
		}

		/// <summary>
		/// Choose-article group with three rows. Key 1079, with width 0, is inserted between keys
		/// 1028 and 1029, both of which get width 200. The resulting row order is 1028, 1079, 1029.
		/// </summary>
		DataTable CreateChooseArticleFormColumnSizeTable()
		{
			int key;
			int value;
			string description;

			DataTable KeyGroupTable = CreateColumnSizeTable();
	
			// Колонка 'Имя артикула' (1028).
			key = 1028;
			value = 200;
			description = UIResourceManager.GetString("DESC_CHOOSE_ARTICLE_FORM_ARTICLE_NAME_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
	
			// Колонка 'Штриход' (1079).
			key = 1079;
			value = 0;
			description = UIResourceManager.GetString("DESC_CHOOSE_ARTICLE_FORM_BARCODE_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
	
			// Колонка 'Цена по умолч' (1029).
			key = 1029;
			value = 200;
			description = UIResourceManager.GetString("DESC_CHOOSE_ARTICLE_FORM_DEFAULT_PRICE_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);

			return KeyGroupTable;
		}

		/// <summary>
		/// Avans receipt body group with eight rows, keys 1019 through 1026, appended in ascending
		/// key order.
		/// </summary>
		DataTable CreateAvansReceiptBodyFormColumnSizeTable()
		{
			int key;
			int value;
			string description;

			DataTable KeyGroupTable = CreateColumnSizeTable();
	
			// Колонка 'Артикул' (1019).
			key = 1019;
			value = 140;
			description = UIResourceManager.GetString("DESC_AVANS_RECEIPT_BODY_FORM_ARTICLE_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
	
			// Колонка 'Цена' (1020).
			key = 1020;
			value = 70;
			description = UIResourceManager.GetString("DESC_AVANS_RECEIPT_BODY_FORM_PRICE_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
	
			// Колонка 'Сумма' (1021).
			key = 1021;
			value = 90;
			description = UIResourceManager.GetString("DESC_AVANS_RECEIPT_BODY_FORM_AMOUNT_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
			
			// Колонка 'Скидка' (1022).
			key = 1022;
			value = 70;
			description = UIResourceManager.GetString("DESC_AVANS_RECEIPT_BODY_FORM_DISCOUNT_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
			
			// Колонка 'Скидка Сумма' (1023).
			key = 1023;
			value = 90;
			description = UIResourceManager.GetString("DESC_AVANS_RECEIPT_BODY_FORM_DISCOUNT_AMOUNT_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
			
			// Колонка 'Начисл' (1024).
			key = 1024;
			value = 70;
			description = UIResourceManager.GetString("DESC_AVANS_RECEIPT_BODY_FORM_INCREMENT_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
			
			// Колонка 'Начисл Сумма' (1025).
			key = 1025;
			value = 80;
			description = UIResourceManager.GetString("DESC_AVANS_RECEIPT_BODY_FORM_INCREMENT_AMOUNT_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
			
			// Колонка 'Сумма ВАТ' (1026).
			key = 1026;
			value = 90;
			description = UIResourceManager.GetString("DESC_AVANS_RECEIPT_BODY_FORM_AMOUNT_VAT_ITEM_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);	

			return KeyGroupTable;
		}

		/// <summary>
		/// Avans accept group with three rows: keys 1016, 1017 and 1018 with widths 90, 70 and 70.
		/// </summary>
		DataTable CreateAvansAcceptFormColumnSizeTable()
		{
			int key;
			int value;
			string description;

			DataTable KeyGroupTable = CreateColumnSizeTable();
	
			// Колонка 'Дата' (1016).
			key = 1016;
			value = 90;
			description = UIResourceManager.GetString("DESC_AVANS_ACCEPT_FORM_DATE_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
	
			// Колонка 'Артикул' (1017).
			key = 1017;
			value = 70;
			description = UIResourceManager.GetString("DESC_AVANS_ACCEPT_FORM_ARTICLE_NAME_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
	
			// Колонка 'Сумма' (1018).
			key = 1018;
			value = 70;
			description = UIResourceManager.GetString("DESC_AVANS_ACCEPT_FORM_AMOUNT_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);

			return KeyGroupTable;
		}

		/// <summary>
		/// Receipt body group with nine rows, in the order 1081, 1000, 1001, 1076, then 1002
		/// through 1006. Keys 1081 and 1076 sit out of key order, and key 1076 gets width 0.
		/// </summary>
		DataTable CreateReceiptBodyFormColumnSizeTable()
		{
			int key;
			int value;
			string description;

			DataTable KeyGroupTable = CreateColumnSizeTable();
			
			// Колонка 'Признак маркировки' (1081).
			key = 1081; 
			value = 40;
			// A literal description, as for keys 1082 and 1083 in the other body groups.
			description = "Признак маркировки";
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
			
			// Колонка 'Артикул' (1000).
			key = 1000;
			value = 140;
			description = UIResourceManager.GetString("DESC_RECEIPT_BODY_FORM_ARTICLE_NAME_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);

			// Колонка 'Количество' (1001).
			key = 1001;
			// 78 is a width used by no other row in these groups; any Int32 is accepted, since the
			// value column only forbids null.
			value = 78;
			description = UIResourceManager.GetString("DESC_RECEIPT_BODY_FORM_QUANTITY_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);

			// Колонка 'Остаток' (1076).
			key = 1076;
			value = 0;
			description = UIResourceManager.GetString("DESC_RECEIPT_BODY_FORM_REMAINDER_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
		
			// Колонка 'Цена' (1002).
			key = 1002;
			value = 90;
			description = UIResourceManager.GetString("DESC_RECEIPT_BODY_FORM_PRICE_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
			
			// Колонка 'Сумма' (1003).
			key = 1003;
			value = 70;
			description = UIResourceManager.GetString("DESC_RECEIPT_BODY_FORM_AMOUNT_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
			
			// Колонка 'Скидка %' (1004).
			key = 1004;
			value = 70;
			description = UIResourceManager.GetString("DESC_RECEIPT_BODY_FORM_DISCOUNT_INTEREST_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
			
			// Колонка 'Скидка Сумма' (1005).
			key = 1005;
			value = 80;
			description = UIResourceManager.GetString("DESC_RECEIPT_BODY_FORM_DISCOUNT_AMOUNT_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
	
			// Колонка 'Начисл %' (1006).
			key = 1006;
			value = 90;
			description = UIResourceManager.GetString("DESC_RECEIPT_BODY_FORM_INCREMENT_INTEREST_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
	
			return KeyGroupTable;
		}

		/// <summary>
		/// Cancel-receipt-item group with seven rows, in the order 1007, 1008, 1078 (width 0), then
		/// 1009 through 1012.
		/// </summary>
		DataTable CreateCancelReceiptItemFormColumnSizeTable()
		{
			int key;
			int value;
			string description;

			DataTable KeyGroupTable = CreateColumnSizeTable();
	
			// Колонка 'Артикул' (1007).
			key = 1007;
			value = 140;
			description = UIResourceManager.GetString("DESC_CANCEL_RECEIPT_ITEM_FORM_ARTICLE_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
	
			// Колонка 'Количество' (1008).
			key = 1008;
			value = 70;
			description = UIResourceManager.GetString("DESC_CANCEL_RECEIPT_ITEM_FORM_QUANTITY_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);

			// Колонка 'Остаток' (1078).
			key = 1078;
			value = 0;
			description = UIResourceManager.GetString("DESC_CANCEL_RECEIPT_ITEM_FORM_REMAINDER_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
			
			// Колонка 'Цена' (1009).
			key = 1009;
			value = 90;
			description = UIResourceManager.GetString("DESC_CANCEL_RECEIPT_ITEM_FORM_PRICE_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
			
			// Колонка 'Сумма' (1010).
			key = 1010;
			value = 70;
			description = UIResourceManager.GetString("DESC_CANCEL_RECEIPT_ITEM_FORM_AMOUNT_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
			
			// Колонка 'Начисл %' (1011).
			key = 1011;
			value = 70;
			description = UIResourceManager.GetString("DESC_CANCEL_RECEIPT_ITEM_FORM_INCREMENT_INTEREST_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
			
			// Колонка 'Начисл Сумма' (1012).
			key = 1012;
			value = 90;
			description = UIResourceManager.GetString("DESC_CANCEL_RECEIPT_ITEM_FORM_INCREMENT_AMOUNT_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
	
			return KeyGroupTable;
		}
		
		/// <summary>
		/// Find-article group with four rows, in the order 1013, 1014, 1077 (width 0), 1015.
		/// </summary>
		DataTable CreateFindArticleFormColumnSizeTable()
		{
			int key;
			int value;
			string description;

			DataTable KeyGroupTable = CreateColumnSizeTable();
	
			// Колонка 'Код' (1013).
			key = 1013;
			value = 70;
			description = UIResourceManager.GetString("DESC_FIND_ARTICLE_FORM_CODE_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
			
			// Колонка 'Наименование' (1014).
			key = 1014;
			value = 120;
			description = UIResourceManager.GetString("DESC_FIND_ARTICLE_FORM_ARTICLE_NAME_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);
			
			// Колонка 'Штрихкод' (1077).
			key = 1077;
			value = 0;
			description = UIResourceManager.GetString("DESC_FIND_ARTICLE_FORM_CODE_STR_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);

			// Колонка 'Цена по умол.' (1015).
			key = 1015;
			value = 90;
			description = UIResourceManager.GetString("DESC_FIND_ARTICLE_FORM_DEFAULT_PRICE_COLUMN");
			AddRowToColumnNameTable(KeyGroupTable, key, value, description);

			return KeyGroupTable;
		}

		/// <summary>
		/// Builds the empty schema shared by every group table: a unique, non-null Int32 key
		/// column, a non-null Int32 value column whose values may repeat, and a non-null String
		/// description column. The column names come from the form's keyColumnName, valueColumnName
		/// and descriptionColumnName fields, which AddRowToColumnNameTable also uses to address
		/// cells. Both methods must therefore read the same fields.
		/// </summary>
		DataTable CreateColumnSizeTable()
		{
			// Every group table gets this same name, so the tables are told apart only by their
			// position in the list and the DictionaryEntry key.
			DataTable KeyGroupTable = new DataTable(cashPvgNumericalParametersTableName);

			// Создаем колонку "Ключ" для таблицы KeyGroupTable.
			DataColumn KeyColumn = new DataColumn();
			KeyColumn.ReadOnly = false;
			KeyColumn.ColumnName = keyColumnName;
			// Type.GetType("System.Int32") resolves to the int type, so each key passed in is
			// stored as a 32-bit integer.
			KeyColumn.DataType = Type.GetType("System.Int32");
			// Unique = true makes the DataTable add a unique constraint on this column. A second
			// row with an existing key therefore fails in Rows.Add, which is why each builder must
			// use distinct keys within its group.
			KeyColumn.Unique = true;
			KeyColumn.AllowDBNull = false;

			KeyGroupTable.Columns.Add(KeyColumn);

			// Создаем колонку "Значение" для таблицы KeyGroupTable.
			DataColumn ValueColumn = new DataColumn();
			ValueColumn.ReadOnly = false;
			ValueColumn.ColumnName = valueColumnName;
			ValueColumn.DataType = Type.GetType("System.Int32");
			ValueColumn.Unique = false;
			// With AllowDBNull false, a row whose width was never set is rejected when it is added
			// to the table.
			ValueColumn.AllowDBNull = false;
			KeyGroupTable.Columns.Add(ValueColumn);

			// Создаем колонку "Описание" для таблицы KeyGroupTable.
			DataColumn DescriptionColumn = new DataColumn();
			DescriptionColumn.ReadOnly = false;
			DescriptionColumn.ColumnName = descriptionColumnName;
			DescriptionColumn.DataType = Type.GetType("System.String");
			DescriptionColumn.Unique = false;
			// A null description is likewise rejected, so each builder must supply text for every
			// row.
			DescriptionColumn.AllowDBNull = false;
			KeyGroupTable.Columns.Add(DescriptionColumn);
			
			return KeyGroupTable;
		}

		/// <summary>
		/// Creates a row from the table's schema, fills all three columns by name, and appends it.
		/// Constraint checks run at Rows.Add, so a duplicate key or a null value fails there and
		/// the rows added earlier stay in the table.
		/// </summary>
		void AddRowToColumnNameTable(DataTable keyGroupTable, int _key, int _value, string _description)
		{
			// NewRow only produces a detached row with the table's columns. It becomes part of the
			// table only when Rows.Add is called below.
			DataRow NewRow = keyGroupTable.NewRow();
			NewRow[keyColumnName] = _key;
			NewRow[valueColumnName] = _value;
			NewRow[descriptionColumnName] = _description;
			keyGroupTable.Rows.Add(NewRow);
		}
		#endregion
		/// <summary>
		/// WinForms raises SelectionChangeCommitted for changes the user commits, not for
		/// SelectedIndex changes made in code. Setting the index from code therefore does not
		/// refresh the grid or the caption.
		/// </summary>
		private void columnSizeListComboBox_SelectionChangeCommitted(object sender, System.EventArgs e)
		{
			// The cast requires this handler to be attached only to a FixedSingleComboBox; any
			// other sender throws InvalidCastException.
			FixedSingleComboBox ColumnSizeListComboBox = (FixedSingleComboBox)sender;
			// An index of -1 means no item is selected, and in that case the grid and the caption
			// label keep their current content.
			if( ColumnSizeListComboBox.SelectedIndex != -1)
			{
				// SelectedValue is expected to be the Value half of a DictionaryEntry from
				// CreateColumnSizeList, as happens when ValueMember is "Value" in the way it is
				// set for the key group combo box below.
				DataTable KeyGroupTable = (DataTable)(ColumnSizeListComboBox.SelectedValue);
				// The grid is bound to the table object held in the list, not to a copy, so edits
				// made in the grid change that entry's table.
				columnSizeDataGrid.DataSource = KeyGroupTable;
				// Styles are rebuilt after every rebind, and only once the new table is the grid's
				// data source.
				InitColumnSizeDataGridStyles();
				// The caption is chosen by position, not by table. For example, index 4 is the
				// fifth entry appended in CreateColumnSizeList, the nulabel body table, and case 4
				// fills the caption with the DESC_NULABEL_BODY_FORM_COLUMNS text. An index above
				// 16 matches no case and leaves the previous caption in place.
				switch(ColumnSizeListComboBox.SelectedIndex)
				{
					// COLUMN_SIZE_DESCRIPTION_LABEL_TEXT acts as a composite format string, and
					// String.Format inserts the group-specific description into it as argument 0.
					case 0: {columnSizeDescriptionLabel.Text = 
								String.Format(UIResourceManager.GetString("COLUMN_SIZE_DESCRIPTION_LABEL_TEXT"), 
								UIResourceManager.GetString("DESC_RECEIPT_BODY_FORM_COLUMNS"));
							break;
							}
					case 1: {columnSizeDescriptionLabel.Text = 
								String.Format(UIResourceManager.GetString("COLUMN_SIZE_DESCRIPTION_LABEL_TEXT"), 
								UIResourceManager.GetString("DESC_FIND_ARTICLE_FORM_COLUMNS"));
							break;
							}
					case 2: {columnSizeDescriptionLabel.Text = 
								String.Format(UIResourceManager.GetString("COLUMN_SIZE_DESCRIPTION_LABEL_TEXT"), 
								UIResourceManager.GetString("DESC_RECEIPT_ITEM_PACK_FORM_COLUMNS"));
							break;
							}
					case 3: {columnSizeDescriptionLabel.Text = 
								String.Format(UIResourceManager.GetString("COLUMN_SIZE_DESCRIPTION_LABEL_TEXT"), 
								UIResourceManager.GetString("DESC_CANCEL_RECEIPT_ITEM_FORM_COLUMNS"));
							break;
							}
					case 4: {columnSizeDescriptionLabel.Text = 
								String.Format(UIResourceManager.GetString("COLUMN_SIZE_DESCRIPTION_LABEL_TEXT"), 
								UIResourceManager.GetString("DESC_NULABEL_BODY_FORM_COLUMNS"));
							break;
							}
					case 5: {columnSizeDescriptionLabel.Text = 
								String.Format(UIResourceManager.GetString("COLUMN_SIZE_DESCRIPTION_LABEL_TEXT"),
								UIResourceManager.GetString("DESC_AVANS_ACCEPT_FORM_COLUMNS"));
							break;
							}
					case 6: {columnSizeDescriptionLabel.Text = 
								String.Format(UIResourceManager.GetString("COLUMN_SIZE_DESCRIPTION_LABEL_TEXT"),
								UIResourceManager.GetString("DESC_AVANS_RECEIPT_BODY_FORM_COLUMNS"));
							break;
							}
					case 7: {columnSizeDescriptionLabel.Text = 
								String.Format(UIResourceManager.GetString("COLUMN_SIZE_DESCRIPTION_LABEL_TEXT"),
								UIResourceManager.GetString("DESC_CHOOSE_ARTICLE_FORM_COLUMNS"));
							break;
							}
					case 8: {columnSizeDescriptionLabel.Text = 
								String.Format(UIResourceManager.GetString("COLUMN_SIZE_DESCRIPTION_LABEL_TEXT"),
								UIResourceManager.GetString("DESC_CHOOSE_POSTPONED_RECEIPT_FORM_COLUMNS"));
							break;
							}
					case 9: {columnSizeDescriptionLabel.Text = 
								String.Format(UIResourceManager.GetString("COLUMN_SIZE_DESCRIPTION_LABEL_TEXT"),
								UIResourceManager.GetString("DESC_CHOOSE_REFUND_FORM_COLUMNS"));
							break;
							}
					case 10: {columnSizeDescriptionLabel.Text = 
								 String.Format(UIResourceManager.GetString("COLUMN_SIZE_DESCRIPTION_LABEL_TEXT"),
								 UIResourceManager.GetString("DESC_PERFORMANCE_FORM_COLUMNS"));
							break;
							}
					case 11: {columnSizeDescriptionLabel.Text = 
								 String.Format(UIResourceManager.GetString("COLUMN_SIZE_DESCRIPTION_LABEL_TEXT"),
								 UIResourceManager.GetString("DESC_REFUND_BODY_FORM_COLUMNS"));
							break;
							}
					case 12: {columnSizeDescriptionLabel.Text = 
								 String.Format(UIResourceManager.GetString("COLUMN_SIZE_DESCRIPTION_LABEL_TEXT"),
								 UIResourceManager.GetString("DESC_DEVIDE_ORDER_FORM_COLUMNS"));
							break;
							}
					case 13: {columnSizeDescriptionLabel.Text = 
								 String.Format(UIResourceManager.GetString("COLUMN_SIZE_DESCRIPTION_LABEL_TEXT"),
								 UIResourceManager.GetString("DESC_MY_ORDERS_FORM_COLUMNS"));
							break;
							}
					case 14: {columnSizeDescriptionLabel.Text = 
								 String.Format(UIResourceManager.GetString("COLUMN_SIZE_DESCRIPTION_LABEL_TEXT"),
								 UIResourceManager.GetString("DESC_ORDER_LIST_FORM_COLUMNS"));
							break;
							}
					case 15: {columnSizeDescriptionLabel.Text = 
								 String.Format(UIResourceManager.GetString("COLUMN_SIZE_DESCRIPTION_LABEL_TEXT"),
								 UIResourceManager.GetString("DESC_ORDERS_FORM_COLUMNS"));
							break;
							}
					// This last case pairs with the restaurant receipt body entry, the seventeenth
					// and final item of CreateColumnSizeList.
					case 16: {columnSizeDescriptionLabel.Text = 
								 String.Format(UIResourceManager.GetString("COLUMN_SIZE_DESCRIPTION_LABEL_TEXT"), 
								 UIResourceManager.GetString("DESC_RESTAURANT_RECEIPT_BODY_FORM_COLUMNS"));
							break;
							}
				}
			}
		}

		/// <summary>
		/// Binds the key group combo box to the list from CreateKeyGroupList and shows the first
		/// group's table in keysGroupDataGrid. It then passes that table's currency manager to
		/// InitKeyGroupInfoElements.
		/// </summary>
		void CreateCashProfileKeyUIElements()
		{
			// Создаем список групп клавиш:
			ArrayList keyGroupList = CreateKeyGroupList(); 
			// ValueMember and DisplayMember are set before DataSource. When the binding happens,
			// the combo box therefore already shows each DictionaryEntry's Key and returns its
			// Value as the selected value.
			keyGroupListComboBox.ValueMember = "Value";
			keyGroupListComboBox.DisplayMember = "Key";
			keyGroupListComboBox.DataSource = keyGroupList;

			// Инициализиеруем грид выбранной группы клавиш:
			DataTable keyGroup = (DataTable)((DictionaryEntry)keyGroupList[0]).Value;
			// The grid starts on entry 0, so CreateKeyGroupList must return at least one entry
			// whose Value is a DataTable. Indexing an empty ArrayList with [0] throws
			// ArgumentOutOfRangeException.
			keysGroupDataGrid.DataSource = keyGroup;
			// Styles are built after binding, in the same bind-then-style order used by the
			// column-size handler.
			InitKeysGroupDataGridStyles();

			// Инициализируем элементы отображающие информацию о выбранной группе клавиш.
			InitKeyGroupInfoElements(GetCurrencyManager(keyGroup));
		}
	}
}
