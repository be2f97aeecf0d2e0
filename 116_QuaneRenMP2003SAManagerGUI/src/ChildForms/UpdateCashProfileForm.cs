/*
 * Builds the cash-profile parameter pages of the form: a navigation tree of parameter groups, and
 * one page control per group placed in a shared properties panel. InitPagesOfTabControl runs the
 * page builders in a fixed order. The shown builder, CreateCashProfilePvgUIElments, calls
 * per-group factories, each returning a TreeView whose nodes wrap CashParameter objects. Each
 * CashParameter is made from a CashPvg constant plus short and long texts fetched from
 * UIResourceManager by numeric id. Every group control is then both added to propertiesPanel and
 * wrapped in a navigation node. The fields listOfGroupsOfCashParameters, propertiesPanel,
 * listOfLogicalGroupsPanel and loyaltySystemCashParametersPanel belong to the wider partial class
 * and are shared with its other parts.
 */
using System.Windows.Forms;

using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.CashDesk;


using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.Views;
using QuaneRen.MP2003.SAManager.Domain;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
	public partial class UpdateCashProfileForm : BaseView
	{
		#region Methods: Private (Called: Abstarct)

		/// <summary>
		/// Runs the five page builders one after another, cash-parameter pages first. Each builder
		/// adds its own controls to the form, so calling this twice would add a second set rather
		/// than replace the first.
		/// </summary>
		private void InitPagesOfTabControl()
		{
			// Builds the grouped cash-parameter pages and the navigation tree over them; the later
			// builders add the other page kinds.
			CreateCashProfilePvgUIElments();
			CreateCashProfileColorUIElements();
			CreateCashProfileKeyUIElements();
			CreateCashProfileColumnSizeUIElements();
			CreateVideoSurveillanceSystemsUIElements();
		}

		#endregion

		#region Methods: Private (Called: CreatePages)

		/// <summary>
		/// Creates each group control, adds the controls to propertiesPanel, then builds the
		/// navigation tree with one node per group and selects its first node. The three phases
		/// must stay in this order. The navigation nodes refer to the controls created in the first
		/// phase. The tree is put into listOfLogicalGroupsPanel before any selection is made on it.
		/// </summary>
		private void CreateCashProfilePvgUIElments()
		{
			// Reused for every navigation caption below; each assignment is consumed by the
			// CreateTreeNode call on the very next line.
			string shortDescription;

			// Each factory returns a new TreeView that is already filled. No factory depends on
			// another's output, so the order here only sets creation order, not content.
			TreeView checkInvoiceTreeView = CreateCheckInvoiceCashParametersTreeView();
			TreeView paymentTreeView = CreatePaymentCashParametersTreeView();
			TreeView fiscalPrinterTreeView = CreateFiscalPrinterCashParametersTreeView();
			TreeView checkReturnedTreeView = CreateCheckReturningCashParametersTreeView();
			TreeView checkPrintingTreeView = CreateCheckPrintingCashParametersTreeView();
			TreeView discountsTreeView = CreateDiscountCashParametersTreeView();
			TreeView interfaceTreeView = CreateInterfaceCashParametersTreeView();
			TreeView inputFiltersTreeView = CreateInputFiltersCashParametersTreeView();
			TreeView checkTypesTreeView = CreateCheckTypesCashParametersTreeView();
			TreeView restaurantsTreeView = CreateRestaurantsCashParametersTreeView();
			TreeView infoKioskTreeView = CreateInfoKioskCashParametersTreeView();
			TreeView scoTreeView = CreateScoCashParametersTreeView();
			TreeView loyaltyEpqTreeView = CreateLoyaltySystemCashParametersTreeView();
			// The return value, if any, is not kept. The navigation node for this group is built
			// further down from the field loyaltySystemCashParametersPanel instead of a local, so
			// that field is what this step has to leave ready.
			CreateLoyaltySystemOtherCashParametersTreeView();
			// Of the groups shown here, only the "other parameters" group uses a DataGrid instead
			// of a TreeView. It is handled the same way below: added to the panel and wrapped in a
			// navigation node.
			DataGrid otherParametersCashParametersDataGrid = CreateOtherCashParametersDataGrid();

			// Adds 14 group controls to the same panel: 13 trees and the grid. The trees are
			// created with DockStyle.Fill, so they share the panel's whole client area. Which one
			// the user sees is not decided in this method. The loyalty panel used for a navigation
			// node below is not added here.
			this.propertiesPanel.Controls.Add(checkInvoiceTreeView);
			this.propertiesPanel.Controls.Add(paymentTreeView);
			this.propertiesPanel.Controls.Add(fiscalPrinterTreeView);
			this.propertiesPanel.Controls.Add(checkReturnedTreeView);
			this.propertiesPanel.Controls.Add(checkPrintingTreeView);
			this.propertiesPanel.Controls.Add(discountsTreeView);
			this.propertiesPanel.Controls.Add(interfaceTreeView);
			this.propertiesPanel.Controls.Add(inputFiltersTreeView);
			this.propertiesPanel.Controls.Add(checkTypesTreeView);
			this.propertiesPanel.Controls.Add(restaurantsTreeView);
			this.propertiesPanel.Controls.Add(infoKioskTreeView);
			this.propertiesPanel.Controls.Add(scoTreeView);
			this.propertiesPanel.Controls.Add(loyaltyEpqTreeView);
			this.propertiesPanel.Controls.Add(otherParametersCashParametersDataGrid);

			// The navigation tree is created with the same helper as the group trees, but its
			// third flag is false where the group trees pass true. That flag is the only argument
			// in which the two kinds of tree differ.
			this.listOfGroupsOfCashParameters = CreateTreeView(DockStyle.Fill, false, false, false, false);
			// Subscribed before any node is selected, so the programmatic selection at the end of
			// this method can pass through the same handler as a user's click.
			this.listOfGroupsOfCashParameters.AfterSelect += new TreeViewEventHandler(listOfGroupsOfCashParameters_AfterSelect);


			// Each navigation node pairs one group control with a caption read by resource id. The
			// nodes are added in the same order as the controls were added to propertiesPanel. For
			// example, the first node holds checkInvoiceTreeView with the text returned for id
			// 3100.
			shortDescription = UIResourceManager.GetString(3100);
			this.listOfGroupsOfCashParameters.Nodes.Add(CreateTreeNode(checkInvoiceTreeView, shortDescription));

			shortDescription = UIResourceManager.GetString(3101);
			this.listOfGroupsOfCashParameters.Nodes.Add(CreateTreeNode(paymentTreeView, shortDescription));

			shortDescription = UIResourceManager.GetString(3102);
			this.listOfGroupsOfCashParameters.Nodes.Add(CreateTreeNode(fiscalPrinterTreeView, shortDescription));

			shortDescription = UIResourceManager.GetString(3103);
			this.listOfGroupsOfCashParameters.Nodes.Add(CreateTreeNode(checkReturnedTreeView, shortDescription));

			shortDescription = UIResourceManager.GetString(3104);
			this.listOfGroupsOfCashParameters.Nodes.Add(CreateTreeNode(checkPrintingTreeView, shortDescription));

			shortDescription = UIResourceManager.GetString(3105);
			this.listOfGroupsOfCashParameters.Nodes.Add(CreateTreeNode(discountsTreeView, shortDescription));

			shortDescription = UIResourceManager.GetString(3106);
			this.listOfGroupsOfCashParameters.Nodes.Add(CreateTreeNode(interfaceTreeView, shortDescription));

			// The ids jump from the 3100 range to the 3600 range here. Captions are looked up by
			// exact id, so each number must match its entry in the resources.
			shortDescription = UIResourceManager.GetString(3601);
			this.listOfGroupsOfCashParameters.Nodes.Add(CreateTreeNode(inputFiltersTreeView, shortDescription));

			shortDescription = UIResourceManager.GetString(3602);
			this.listOfGroupsOfCashParameters.Nodes.Add(CreateTreeNode(checkTypesTreeView, shortDescription));

			shortDescription = UIResourceManager.GetString(3603);
			this.listOfGroupsOfCashParameters.Nodes.Add(CreateTreeNode(restaurantsTreeView, shortDescription));

			shortDescription = UIResourceManager.GetString(3433);
			this.listOfGroupsOfCashParameters.Nodes.Add(CreateTreeNode(infoKioskTreeView, shortDescription));

			// This caption is a literal in code, not a resource lookup. It stays the same whatever
			// UIResourceManager would return for other captions.
			shortDescription = "КСО";
			this.listOfGroupsOfCashParameters.Nodes.Add(CreateTreeNode(scoTreeView, shortDescription));

			// This node and the next both take their caption from id 3434, so the two navigation
			// entries show the same text. They differ only in the control they carry: the
			// loyaltyEpqTreeView tree versus the loyaltySystemCashParametersPanel field.
			shortDescription = UIResourceManager.GetString(3434);
			this.listOfGroupsOfCashParameters.Nodes.Add(CreateTreeNode(loyaltyEpqTreeView, shortDescription));

			shortDescription = UIResourceManager.GetString(3434);
			// The node is built from a field rather than from a local created above, so it depends
			// on that field being set earlier in the form's setup.
			this.listOfGroupsOfCashParameters.Nodes.Add(CreateTreeNode(this.loyaltySystemCashParametersPanel, shortDescription));

			shortDescription = UIResourceManager.GetString(3115);
			// The last of 15 navigation nodes. There is one more node than controls added to
			// propertiesPanel, because the loyalty panel node has no matching Add above.
			this.listOfGroupsOfCashParameters.Nodes.Add(CreateTreeNode(otherParametersCashParametersDataGrid, shortDescription));

			// Places the navigation tree on the form only after all its nodes exist.
			listOfLogicalGroupsPanel.Controls.Add(this.listOfGroupsOfCashParameters);
			// Nodes[0] is the check-invoice group, since nodes keep insertion order. The index is
			// always valid because 15 nodes were just added. Removing or reordering the first node
			// above changes which group opens first.
			this.listOfGroupsOfCashParameters.SelectedNode = this.listOfGroupsOfCashParameters.Nodes[0];
		}

		/// <summary>
		/// Returns a tree of 14 check and invoice parameter nodes in a fixed display order. Each
		/// node is built the same way: fetch a short and a long text by id, create a CashParameter
		/// with a CashPvg constant, and add a node showing the parameter's ShortDescription.
		/// Display order is the order of the blocks below.
		/// </summary>
		private TreeView CreateCheckInvoiceCashParametersTreeView()
		{
			// Both strings are overwritten for each node. Only their values at the moment the
			// CashParameter is constructed matter.
			string shortDescription;
			string longDescription;
			// Reused as a reference for every node, but each block creates a new CashParameter.
			// Every node therefore keeps its own object, and later blocks do not change earlier
			// ones.
			CashParameter cpPvg;

			// Created with its third flag set to true, unlike the navigation tree; all four group
			// factories shown here create their tree with the same arguments.
			TreeView treeView = CreateTreeView(DockStyle.Fill, false, false, true, false);

			// The short text becomes the node's visible label via cpPvg.ShortDescription. The long
			// text is only stored inside the CashParameter. Here the node shows the text for id
			// 3007, and the text for id 3008 travels with the parameter.
			shortDescription = UIResourceManager.GetString(3007);
			longDescription = UIResourceManager.GetString(3008);
			cpPvg = new CashParameter(CashPvg.ALLOW_XREAD, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			shortDescription = UIResourceManager.GetString(3009);
			longDescription = UIResourceManager.GetString(3010);
			cpPvg = new CashParameter(CashPvg.ALLOW_REPORT, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			shortDescription = UIResourceManager.GetString(3492);
			longDescription = UIResourceManager.GetString(3493);
			cpPvg = new CashParameter(CashPvg.MULTIPLE_REPORTS, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			shortDescription = UIResourceManager.GetString(3039);
			longDescription = UIResourceManager.GetString(3040);
			cpPvg = new CashParameter(CashPvg.DESIRE_CHECK_NUMBER_ENABLED, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			shortDescription = UIResourceManager.GetString(3065);
			longDescription = UIResourceManager.GetString(3066);
			cpPvg = new CashParameter(CashPvg.PVG_ALLOW_ADD_MARK_ON_ALL_CODES, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			shortDescription = UIResourceManager.GetString(3093);
			longDescription = UIResourceManager.GetString(3094);
			cpPvg = new CashParameter(CashPvg.ADD_MULTIPLE_WITH_ONE_EAN, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			shortDescription = UIResourceManager.GetString(3427);
			longDescription = UIResourceManager.GetString(3428);
			cpPvg = new CashParameter(CashPvg.CANCEL_ASKING_QUANTITIES, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			shortDescription = UIResourceManager.GetString(3431);
			longDescription = UIResourceManager.GetString(3432);
			cpPvg = new CashParameter(CashPvg.ADD_ONE_WEIGHTED_ITEM, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			shortDescription = UIResourceManager.GetString(3486);
			longDescription = UIResourceManager.GetString(3487);
			cpPvg = new CashParameter(CashPvg.ADD_BY_SIMPLE_ITEM_CODE, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			// From this block on, the short and long ids are the same number. For id 20049 the
			// label and the stored long description are therefore the same text.
			shortDescription = UIResourceManager.GetString(20049);
			longDescription = UIResourceManager.GetString(20049);
			cpPvg = new CashParameter(CashPvg.ADD_BY_INVOICE, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			shortDescription = UIResourceManager.GetString(20229);
			longDescription = UIResourceManager.GetString(20229);
			cpPvg = new CashParameter(CashPvg.ADD_BY_ARTICLE, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			shortDescription = UIResourceManager.GetString(20230);
			longDescription = UIResourceManager.GetString(20230);
			cpPvg = new CashParameter(CashPvg.ADD_SIMPLE_ITEM_FROM_MANUAL_INPUT, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			shortDescription = UIResourceManager.GetString(20285);
			longDescription = UIResourceManager.GetString(20285);
			cpPvg = new CashParameter(CashPvg.ADD_WEIGHTED_ITEM_FROM_MANUAL_INPUT, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			shortDescription = UIResourceManager.GetString(20249);
			longDescription = UIResourceManager.GetString(20249);
			cpPvg = new CashParameter(CashPvg.ADD_BY_EAN_IN_AUTO_ADD_MODE, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			// The caller adds this tree to propertiesPanel and to a navigation node; this method
			// does neither.
			return treeView;
		}

		/// <summary>
		/// Returns a tree of 17 payment parameter nodes. It follows the same id-pair,
		/// CashParameter, ShortDescription-label pattern as the check-invoice factory.
		/// </summary>
		private TreeView CreatePaymentCashParametersTreeView()
		{
			string shortDescription;
			string longDescription;
			CashParameter cpPvg;

			TreeView treeView = CreateTreeView(DockStyle.Fill, false, false, true, false);

			shortDescription = UIResourceManager.GetString(3011);
			longDescription = UIResourceManager.GetString(3012);
			cpPvg = new CashParameter(CashPvg.PAID_REQUIRED_FOR_CLOSE, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			shortDescription = UIResourceManager.GetString(3019);
			longDescription = UIResourceManager.GetString(3020);
			cpPvg = new CashParameter(CashPvg.CHANGE_BY_CARD_ENABLED, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			shortDescription = UIResourceManager.GetString(3494);
			longDescription = UIResourceManager.GetString(3495);
			// Several constants in this group are named with a numeric suffix, and each pairs with
			// its own resource ids. The constant decides which parameter the node edits, and the
			// ids only decide its texts.
			cpPvg = new CashParameter(CashPvg.PAYMENT_PARAMETER_164, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			shortDescription = UIResourceManager.GetString(3956);
			longDescription = UIResourceManager.GetString(3957);
			cpPvg = new CashParameter(CashPvg.ADD_BIN_TO_FISCAL, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			shortDescription = UIResourceManager.GetString(3958);
			longDescription = UIResourceManager.GetString(3959);
			cpPvg = new CashParameter(CashPvg.PRINT_BIN_BEFORE_PAYMENT, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			shortDescription = UIResourceManager.GetString(3963);
			longDescription = UIResourceManager.GetString(3964);
			cpPvg = new CashParameter(CashPvg.SHOW_CARD_CHEQUE, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			shortDescription = UIResourceManager.GetString(3960);
			longDescription = UIResourceManager.GetString(3961);
			cpPvg = new CashParameter(CashPvg.ALLOW_ADD_DOC_NR_SER_TO_FISCAL, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			// As in the other groups, entries from the 20000 range use one id for both texts, so
			// the short and long descriptions are identical.
			shortDescription = UIResourceManager.GetString(20051);
			longDescription = UIResourceManager.GetString(20051);
			cpPvg = new CashParameter(CashPvg.ADD_CARD_INFO_TO_FISCAL_BEFORE_PAY, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			shortDescription = UIResourceManager.GetString(20093);
			longDescription = UIResourceManager.GetString(20093);
			cpPvg = new CashParameter(CashPvg.ALLOW_ADD_INCASH_TO_FISCAL, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			shortDescription = UIResourceManager.GetString(20094);
			longDescription = UIResourceManager.GetString(20094);
			cpPvg = new CashParameter(CashPvg.SHOW_NON_FISKAL_TRANSACTION, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			shortDescription = UIResourceManager.GetString(20095);
			longDescription = UIResourceManager.GetString(20095);
			cpPvg = new CashParameter(CashPvg.PAYMENT_PARAMETER_237, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			shortDescription = UIResourceManager.GetString(20096);
			longDescription = UIResourceManager.GetString(20096);
			cpPvg = new CashParameter(CashPvg.PAYMENT_PARAMETER_238, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			shortDescription = UIResourceManager.GetString(20204);
			longDescription = UIResourceManager.GetString(20204);
			cpPvg = new CashParameter(CashPvg.PAYMENT_PARAMETER_248, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			shortDescription = UIResourceManager.GetString(20217);
			longDescription = UIResourceManager.GetString(20217);
			cpPvg = new CashParameter(CashPvg.PAYMENT_PARAMETER_265, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			shortDescription = UIResourceManager.GetString(20240);
			longDescription = UIResourceManager.GetString(20240);
			cpPvg = new CashParameter(CashPvg.PAYMENT_PARAMETER_271, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			// The last two payment entries use literal text instead of resource ids, with the same
			// string for short and long. They will not follow any change made in the resources.
			shortDescription = "Не печатать карт-чек для банка";
			longDescription = "Не печатать карт-чек для банка";
			cpPvg = new CashParameter(CashPvg.NO_CARD_CHECK_FOR_BANK, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			shortDescription = "Печатать карт-чек для покупателя в теле фискального";
			longDescription = "Печатать карт-чек для покупателя в теле фискального";
			cpPvg = new CashParameter(CashPvg.PRINT_CARD_CHECK_FOR_BUYER, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			return treeView;
		}

		/// <summary>
		/// Returns a tree of 20 fiscal-printer parameter nodes, built with the same per-node
		/// pattern as the other group factories.
		/// </summary>
		private TreeView CreateFiscalPrinterCashParametersTreeView()
		{
			string shortDescription;
			string longDescription;
			CashParameter cpPvg;

			TreeView treeView = CreateTreeView(DockStyle.Fill, false, false, true, false);

			shortDescription = UIResourceManager.GetString(3023);
			longDescription = UIResourceManager.GetString(3024);
			cpPvg = new CashParameter(CashPvg.REQUIRED_FOR_CASHLESS, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			shortDescription = UIResourceManager.GetString(3025);
			longDescription = UIResourceManager.GetString(3026);
			cpPvg = new CashParameter(CashPvg.IGNORE_PRINTER_ERRORS, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			shortDescription = UIResourceManager.GetString(3027);
			longDescription = UIResourceManager.GetString(3028);
			cpPvg = new CashParameter(CashPvg.ONE_LINE_PERFORATION, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			shortDescription = UIResourceManager.GetString(3029);
			longDescription = UIResourceManager.GetString(3030);
			cpPvg = new CashParameter(CashPvg.ALLOW_FORWARD_PRINTER_DATE_TIME, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			shortDescription = UIResourceManager.GetString(3031);
			longDescription = UIResourceManager.GetString(3032);
			cpPvg = new CashParameter(CashPvg.ALLOW_PRINT_CASH_OFFERED_CHECK, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			shortDescription = UIResourceManager.GetString(3063);
			longDescription = UIResourceManager.GetString(3064);
			cpPvg = new CashParameter(CashPvg.ALLOW_PRINT_FISCALIZATION_CODE, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			shortDescription = UIResourceManager.GetString(3425);
			longDescription = UIResourceManager.GetString(3426);
			cpPvg = new CashParameter(CashPvg.ALLOW_PRINT_FACULTATIVE_FIELDS, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			shortDescription = UIResourceManager.GetString(3077);
			longDescription = UIResourceManager.GetString(3078);
			cpPvg = new CashParameter(CashPvg.PRINT_DISCOUNT, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			shortDescription = UIResourceManager.GetString(3079);
			longDescription = UIResourceManager.GetString(3080);
			cpPvg = new CashParameter(CashPvg.PRINT_QUANTITY_RESTRICTION, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			shortDescription = UIResourceManager.GetString(20033);
			longDescription = UIResourceManager.GetString(20033);
			cpPvg = new CashParameter(CashPvg.FISCAL_PRINTER_PARAMETER_220, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			// Unlike most 20000-range entries, this one uses two different ids (20025 and 20026),
			// so its label and long description can differ.
			shortDescription = UIResourceManager.GetString(20025);
			longDescription = UIResourceManager.GetString(20026);
			cpPvg = new CashParameter(CashPvg.AUTO_CALL_PRINT_FISCALIZATION_CODE, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			// Also takes its short and long texts from two separate ids, 20068 and 20069.
			shortDescription = UIResourceManager.GetString(20068);
			longDescription = UIResourceManager.GetString(20069);
			cpPvg = new CashParameter(CashPvg.ADD_TAX_INFO_RETAIL, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			shortDescription = UIResourceManager.GetString(3793);
			longDescription = UIResourceManager.GetString(3794);
			cpPvg = new CashParameter(CashPvg.ALLOW_PRINT_ORDERED_FIELDS, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			shortDescription = UIResourceManager.GetString(3995);
			longDescription = UIResourceManager.GetString(3996);
			cpPvg = new CashParameter(CashPvg.MSG_PACK_PROCESSING_DELAY, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			shortDescription = UIResourceManager.GetString(3997);
			longDescription = UIResourceManager.GetString(3998);
			cpPvg = new CashParameter(CashPvg.FISCAL_PRINTER_PARAMETER_187, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			shortDescription = UIResourceManager.GetString(20203);
			longDescription = UIResourceManager.GetString(20203);
			cpPvg = new CashParameter(CashPvg.FISCAL_PRINTER_PARAMETER_247, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			shortDescription = UIResourceManager.GetString(20209);
			longDescription = UIResourceManager.GetString(20209);
			cpPvg = new CashParameter(CashPvg.FISCAL_PRINTER_PARAMETER_257, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			// The three final fiscal-printer entries use literal strings for both texts instead of
			// resource lookups.
			shortDescription = "Передавать на ФР номер Отдела (Секции)";
			longDescription = "Передавать на ФР номер Отдела (Секции)";
			cpPvg = new CashParameter(CashPvg.PASS_SECTION_NUMBER, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			shortDescription = "Передавать количество маркированного товара отличного от 1";
			longDescription = "Передавать количество маркированного товара отличного от 1";
			cpPvg = new CashParameter(CashPvg.PASS_MARKED_NOT_ONE, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			shortDescription = "Не выполнять проверку размера чека";
			longDescription = "Не выполнять проверку размера чека";
			cpPvg = new CashParameter(CashPvg.PVG_SKIP_CHECKING_THE_SIZE_OF_CHECK, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			return treeView;
		}

		/// <summary>
		/// Returns a tree of 18 check-returning parameter nodes, following the same construction
		/// pattern. The tree is returned right after the last node is added.
		/// </summary>
		private TreeView CreateCheckReturningCashParametersTreeView()
		{
			string shortDescription;
			string longDescription;
			CashParameter cpPvg;

			TreeView treeView = CreateTreeView(DockStyle.Fill, false, false, true, false);

			shortDescription = UIResourceManager.GetString(3041);
			longDescription = UIResourceManager.GetString(3042);
			cpPvg = new CashParameter(CashPvg.ALLOW_RETURN_BUT_CODE, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			shortDescription = UIResourceManager.GetString(3043);
			longDescription = UIResourceManager.GetString(3044);
			cpPvg = new CashParameter(CashPvg.ALLOW_RETURN_BUT_QUANTITY, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			shortDescription = UIResourceManager.GetString(3045);
			longDescription = UIResourceManager.GetString(3046);
			cpPvg = new CashParameter(CashPvg.ALLOW_RETURN_NOT_SELLED_ITEMS, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			shortDescription = UIResourceManager.GetString(3097);
			longDescription = UIResourceManager.GetString(3098);
			cpPvg = new CashParameter(CashPvg.RETURN_WHOLE_CHECK, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			shortDescription = UIResourceManager.GetString(3047);
			longDescription = UIResourceManager.GetString(3048);
			cpPvg = new CashParameter(CashPvg.POSSIBLE_ALL_RETURN_MODE, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			shortDescription = UIResourceManager.GetString(3049);
			longDescription = UIResourceManager.GetString(3050);
			cpPvg = new CashParameter(CashPvg.USE_ALL_RETURN_WITHOUT_REF, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			shortDescription = UIResourceManager.GetString(3051);
			longDescription = UIResourceManager.GetString(3052);
			cpPvg = new CashParameter(CashPvg.PROCESS_CHEQUE_OUT_OF_STATION, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			shortDescription = UIResourceManager.GetString(3419);
			longDescription = UIResourceManager.GetString(3420);
			cpPvg = new CashParameter(CashPvg.OFFER_RETURN_TO_RETURN_CHEQUE, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			// From here to the end of the group, each entry reuses one id for both its short and
			// long descriptions.
			shortDescription = UIResourceManager.GetString(20028);
			longDescription = UIResourceManager.GetString(20028);
			cpPvg = new CashParameter(CashPvg.ADD_GRAMMAGE_ON_RETURN, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			shortDescription = UIResourceManager.GetString(20035);
			longDescription = UIResourceManager.GetString(20035);
			cpPvg = new CashParameter(CashPvg.USE_MULTICURRENCY_RETURN, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			shortDescription = UIResourceManager.GetString(20097);
			longDescription = UIResourceManager.GetString(20097);
			cpPvg = new CashParameter(CashPvg.CHECK_RETURNING_PARAMETER_239, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			shortDescription = UIResourceManager.GetString(20098);
			longDescription = UIResourceManager.GetString(20098);
			cpPvg = new CashParameter(CashPvg.RETURN_FROM_OPEN_CHEQUE, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			shortDescription = UIResourceManager.GetString(20100);
			longDescription = UIResourceManager.GetString(20100);
			cpPvg = new CashParameter(CashPvg.USE_UA_CHEQUE_MODE, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			shortDescription = UIResourceManager.GetString(20101);
			longDescription = UIResourceManager.GetString(20101);
			cpPvg = new CashParameter(CashPvg.USE_VOUCHER_CHEQUE_MODE, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			shortDescription = UIResourceManager.GetString(20102);
			longDescription = UIResourceManager.GetString(20102);
			cpPvg = new CashParameter(CashPvg.USE_TALON_WITHOUT_INNSER, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			shortDescription = UIResourceManager.GetString(20103);
			longDescription = UIResourceManager.GetString(20103);
			cpPvg = new CashParameter(CashPvg.USE_TALON_WITHOUT_REFERENCE, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			shortDescription = UIResourceManager.GetString(20104);
			longDescription = UIResourceManager.GetString(20104);
			cpPvg = new CashParameter(CashPvg.IS_PREPAYMENT_RETURN, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));

			// The last return entry; its constant carries a numeric suffix like the other suffixed
			// constants, and its texts both come from id 20262.
			shortDescription = UIResourceManager.GetString(20262);
			longDescription = UIResourceManager.GetString(20262);
			cpPvg = new CashParameter(CashPvg.CHECK_RETURNING_PARAMETER_290, shortDescription, longDescription);
			treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));
			return treeView;
		}

		#endregion
	}
}
