/*
 * Builds the two option trees of the cash-profile editor's printing settings: one for receipt
 * printing and one for discount printing. Each method creates an empty tree through
 * CreateTreeView, then repeats one block per option: it looks up texts, makes a CashParameter that
 * pairs a CashPvg identifier with those texts, and adds a root node for it through CreateTreeNode.
 * The two methods share no fields and do not call each other, so they can run in either order.
 * Each call returns a new tree that the caller places on the form.
 */
using System.Windows.Forms;
using System.Data;

using System.Text;

using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.CashDesk;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
	public partial class UpdateCashProfileForm : QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.Views.BaseView
	{

		/// <summary>
		/// Builds the receipt-printing option list. Each option becomes one root node, and the
		/// order of the Add calls is the order the nodes appear in the tree, so moving a block
		/// reorders the screen.
		/// </summary>
		private TreeView CreateCheckPrintingCashParametersTreeView()
		{
			// Text1 and Text2 are overwritten at the start of every block before they are read, so
			// at any moment they hold only the texts of the option being built; nothing written by
			// one block is visible to the next.
			string Text1;
			string Text2;
			// The local has the same name as its type, which C# allows. Member access such as
			// CashParameter.ShortDescription further down reads the instance held in this local,
			// so every label is taken from the object just constructed in that block.
			CashParameter CashParameter ;
			// Both option trees are made by the same CreateTreeView call with the same arguments,
			// so they look and behave alike. Keep the two calls in step if one changes.
			TreeView   TreeView   = CreateTreeView(System.Windows.Forms.DockStyle.Fill,false,false,true,false);


			// Every block follows the same pattern: look up the two localized texts, wrap them
			// with a CashPvg identifier in a new CashParameter, then add one node for it. The
			// resource key and the CashPvg member are written separately in each block, so a new
			// block must set both.
			Text1  = UIResourceManager.GetString("PvgCheckPrintingFinalPrintForFullPaymentText1"); 
			// Here the second text comes from its own Text2 key, so the two descriptions of this
			// option can differ. Many later blocks read both from the Text1 key instead.
			Text2  = UIResourceManager.GetString("PvgCheckPrintingFinalPrintForFullPaymentText2");
			// The CashPvg identifier ties the node to the stored setting. The two texts only
			// affect what the editor shows.
			CashParameter = new CashParameter(CashPvg.PvgCheckPrintingFinalPrintForFullPayment,Text1,Text2);

			// The node label comes from the parameter's ShortDescription, and the parameter object
			// is handed to CreateTreeNode with it. Reassigning the local CashParameter variable in
			// the next block leaves this node's parameter as it is, because each block builds a
			// new instance.
			TreeView.Nodes.Add(CreateTreeNode(CashParameter ,CashParameter.ShortDescription));
			


			// Each option gets its own root node; nothing is nested, so the tree has a single
			// level.
			Text1  = UIResourceManager.GetString("PvgCheckPrintingLineFeedAutoText1"); 
			Text2  = UIResourceManager.GetString("PvgCheckPrintingLineFeedAutoText2");
			CashParameter = new CashParameter(CashPvg.PvgCheckPrintingLineFeedAuto,Text1,Text2);

			// Nodes.Add appends, so position in the tree follows position in this method. With the
			// blocks as they stand, the final-payment option is Nodes[0] and the line-feed option
			// is Nodes[1]; a block inserted just before this one would take index 1 and push the
			// line-feed option to Nodes[2].
			TreeView.Nodes.Add(CreateTreeNode(CashParameter ,CashParameter.ShortDescription));

			Text1  = UIResourceManager.GetString("PvgCheckPrintingErrorMessageSilentModeText1"); 
			Text2  = UIResourceManager.GetString("PvgCheckPrintingErrorMessageSilentModeText2");
			CashParameter = new CashParameter(CashPvg.PvgCheckPrintingErrorMessageSilentMode,Text1,Text2);

			// The silent-mode option becomes Nodes[2]. Any code that finds a node by its index
			// rather than by its CashParameter would have to be kept in line with this order.
			TreeView.Nodes.Add(CreateTreeNode(CashParameter ,CashParameter.ShortDescription));


			Text1  = UIResourceManager.GetString("PvgShowZeroPriceInRenderedOutHistoryText1"); 
			Text2  = UIResourceManager.GetString("PvgShowZeroPriceInRenderedOutHistoryText2");
			CashParameter = new CashParameter(CashPvg.PvgShowZeroPriceInRenderedOutHistory,Text1,Text2);

			TreeView.Nodes.Add(CreateTreeNode(CashParameter ,CashParameter.ShortDescription));


			Text1  = UIResourceManager.GetString("PvgPrnBillText1"); 
			Text2  = UIResourceManager.GetString("PvgPrnBillText2");
			CashParameter = new CashParameter(CashPvg.PvgPrnBill,Text1,Text2);

			TreeView.Nodes.Add(CreateTreeNode(CashParameter ,CashParameter.ShortDescription));


			Text1  = UIResourceManager.GetString("PvgTopLogoText1"); 
			// The top-logo option and, further down, the two bottom-logo options and the global
			// top-logo option are separate root nodes with separate CashPvg members. Grouping them
			// on screen means moving their blocks next to each other.
			Text2  = UIResourceManager.GetString("PvgTopLogoText2");
			CashParameter = new CashParameter(CashPvg.PvgTopLogo,Text1,Text2);

			TreeView.Nodes.Add(CreateTreeNode(CashParameter ,CashParameter.ShortDescription));


			Text1  = UIResourceManager.GetString("PvgPrnBarCodeText1"); 
			Text2  = UIResourceManager.GetString("PvgPrnBarCodeText2");
			CashParameter = new CashParameter(CashPvg.PvgPrnBarCode,Text1,Text2);

			TreeView.Nodes.Add(CreateTreeNode(CashParameter ,CashParameter.ShortDescription));


			Text1  = UIResourceManager.GetString("PvgPrnSumPhrasePrefixText1"); 
			Text2  = UIResourceManager.GetString("PvgPrnSumPhrasePrefixText2");
			CashParameter = new CashParameter(CashPvg.PvgPrnSumPhrasePrefix,Text1,Text2);

			TreeView.Nodes.Add(CreateTreeNode(CashParameter ,CashParameter.ShortDescription));


			Text1  = UIResourceManager.GetString("PvgPrnTwoDownLogoText1"); 
			Text2  = UIResourceManager.GetString("PvgPrnTwoDownLogoText2");
			CashParameter = new CashParameter(CashPvg.PvgPrnTwoDownLogo,Text1,Text2);

			TreeView.Nodes.Add(CreateTreeNode(CashParameter ,CashParameter.ShortDescription));


			Text1  = UIResourceManager.GetString("PvgPrnDownLogoText1"); 
			// Each block passes exactly three arguments to CashParameter: the CashPvg member
			// first, then the first and second text. Swapping Text1 and Text2 here would change
			// which text lands in which description, but not the setting the node edits.
			Text2  = UIResourceManager.GetString("PvgPrnDownLogoText2");
			CashParameter = new CashParameter(CashPvg.PvgPrnDownLogo,Text1,Text2);

			TreeView.Nodes.Add(CreateTreeNode(CashParameter ,CashParameter.ShortDescription));


			Text1  = UIResourceManager.GetString("PvgPrnArticlesOnlyDontSummeryText1"); 
			Text2  = UIResourceManager.GetString("PvgPrnArticlesOnlyDontSummeryText2");
			CashParameter = new CashParameter(CashPvg.PvgPrnArticlesOnlyDontSummery,Text1,Text2);

			TreeView.Nodes.Add(CreateTreeNode(CashParameter ,CashParameter.ShortDescription));



			Text1  = UIResourceManager.GetString("PvgPrnWrongSumText1"); 
			Text2  = UIResourceManager.GetString("PvgPrnWrongSumText2");
			CashParameter = new CashParameter(CashPvg.PvgPrnWrongSum,Text1,Text2);

			TreeView.Nodes.Add(CreateTreeNode(CashParameter ,CashParameter.ShortDescription));


			Text1  = UIResourceManager.GetString("PvgPrnTextPhrasePostfixText1"); 
			Text2  = UIResourceManager.GetString("PvgPrnTextPhrasePostfixText2");
			CashParameter = new CashParameter(CashPvg.PvgPrnTextPhrasePostfix,Text1,Text2);

			TreeView.Nodes.Add(CreateTreeNode(CashParameter ,CashParameter.ShortDescription));


			// In this block both texts are read from the same resource key, so the two
			// descriptions come out identical.
			Text1  = UIResourceManager.GetString("PvgPrnProductsThatIsAnsverableForMarkingText1"); 
			// The CashParameter in this block therefore receives the same string twice, as its
			// first and its second text.
			Text2  = UIResourceManager.GetString("PvgPrnProductsThatIsAnsverableForMarkingText1");
			CashParameter = new CashParameter(CashPvg.PvgPrnProductsThatIsAnsverableForMarking,Text1,Text2);

			TreeView.Nodes.Add(CreateTreeNode(CashParameter ,CashParameter.ShortDescription));


			Text1  = UIResourceManager.GetString("PvgPrnGetMeDayPromoCouponText1"); 
			Text2  = UIResourceManager.GetString("PvgPrnGetMeDayPromoCouponText2");
			CashParameter = new CashParameter(CashPvg.PvgPrnGetMeDayPromoCoupon,Text1,Text2);

			TreeView.Nodes.Add(CreateTreeNode(CashParameter ,CashParameter.ShortDescription));


			Text1  = UIResourceManager.GetString("PvgIsRestProductInLastPositionText1"); 
			Text2  = UIResourceManager.GetString("PvgIsRestProductInLastPositionText2");
			CashParameter = new CashParameter(CashPvg.PvgIsRestProductInLastPosition,Text1,Text2);

			TreeView.Nodes.Add(CreateTreeNode(CashParameter ,CashParameter.ShortDescription));

			
			Text1  = UIResourceManager.GetString("PvgNotPrnInCheckTrueCurrentRestForProductText1"); 
			Text2  = UIResourceManager.GetString("PvgNotPrnInCheckTrueCurrentRestForProductText2");
			CashParameter = new CashParameter(CashPvg.PvgNotPrnInCheckTrueCurrentRestForProduct,Text1,Text2);

			TreeView.Nodes.Add(CreateTreeNode(CashParameter ,CashParameter.ShortDescription));

			Text1  = UIResourceManager.GetString("PvgNotPrnInCheckTimeFullPaymentText1"); 
			Text2  = UIResourceManager.GetString("PvgNotPrnInCheckTimeFullPaymentText2");
			CashParameter = new CashParameter(CashPvg.PvgNotPrnInCheckTimeFullPayment,Text1,Text2);

			TreeView.Nodes.Add(CreateTreeNode(CashParameter ,CashParameter.ShortDescription));


			Text1  = UIResourceManager.GetString("PvgPrnTopLogoFromGlobalText1"); 
			Text2  = UIResourceManager.GetString("PvgPrnTopLogoFromGlobalText2");
			CashParameter = new CashParameter(CashPvg.PvgPrnTopLogoFromGlobal,Text1,Text2);

			TreeView.Nodes.Add(CreateTreeNode(CashParameter ,CashParameter.ShortDescription));


			// The resource key named here and the CashPvg member below are written independently,
			// and their names do not match. The node label comes from this key, while the stored
			// setting is chosen by the CashPvg member.
			Text1  = UIResourceManager.GetString("PvgPrnProductPrices_1_2_3_4_5_6_ForMarkingProductText1"); 
			Text2  = UIResourceManager.GetString("PvgPrnProductPrices_1_2_3_4_5_6_ForMarkingProductText1");
			// The label comes from the key above and the edited setting comes from this CashPvg
			// member. Renaming either one changes only its own side, so a rename that should
			// affect both has to be made in both places.
			CashParameter = new CashParameter(CashPvg.PvgPrnProductIdForMarkingProduct_Id,Text1,Text2);
			TreeView.Nodes.Add(CreateTreeNode(CashParameter ,CashParameter.ShortDescription));

		
			Text1  = UIResourceManager.GetString("PvgNetworkNotReadyPrintReportText1"); 
			Text2  = UIResourceManager.GetString("PvgNetworkNotReadyPrintReportText2");
			CashParameter = new CashParameter(CashPvg.PvgNetworkNotReadyPrintReport,Text1,Text2);

			TreeView.Nodes.Add(CreateTreeNode(CashParameter ,CashParameter.ShortDescription));


			Text1  = UIResourceManager.GetString("PvgTextPhrasePrefixText1"); 
			Text2  = UIResourceManager.GetString("PvgTextPhrasePrefixText2");
			CashParameter = new CashParameter(CashPvg.PvgTextPhrasePrefix,Text1,Text2);

			TreeView.Nodes.Add(CreateTreeNode(CashParameter ,CashParameter.ShortDescription));


			Text1  = UIResourceManager.GetString("PvgPrnBarCodeSpaceText1"); 
			Text2  = UIResourceManager.GetString("PvgPrnBarCodeSpaceText2");
			CashParameter = new CashParameter(CashPvg.PvgPrnBarCodeSpace,Text1,Text2);

			TreeView.Nodes.Add(CreateTreeNode(CashParameter ,CashParameter.ShortDescription));


			Text1  = UIResourceManager.GetString("PvgShowCopyPrintingVarriantDialogText1"); 
			Text2  = UIResourceManager.GetString("PvgShowCopyPrintingVarriantDialogText2");
			CashParameter = new CashParameter(CashPvg.PvgShowCopyPrintingVarriantDialog,Text1,Text2);

			TreeView.Nodes.Add(CreateTreeNode(CashParameter ,CashParameter.ShortDescription));
			



			Text1  = UIResourceManager.GetString("PvgNotifyCashierForInCompleteChecsOnReceiptPrintReportExitText1"); 
			// This option's key is among the longest in the method. Since each key is a plain
			// string literal, a typo produces no compile error and shows up only at run time, when
			// the text is looked up.
			Text2  = UIResourceManager.GetString("PvgNotifyCashierForInCompleteChecsOnReceiptPrintReportExitText2");
			CashParameter = new CashParameter(CashPvg.PvgNotifyCashierForInCompleteChecsOnReceiptPrintReportExit,Text1,Text2);

			TreeView.Nodes.Add(CreateTreeNode(CashParameter ,CashParameter.ShortDescription));


            
            // Both texts are read from the same "Text1" key in this block and in most of those
            // that follow.
            Text1 = UIResourceManager.GetString("PvgNotifyCashierWhenErrorInPrintingReceiptFromStackAfterExitText1");
            Text2 = UIResourceManager.GetString("PvgNotifyCashierWhenErrorInPrintingReceiptFromStackAfterExitText1");
            CashParameter = new CashParameter(CashPvg.PvgNotifyCashierWhenErrorInPrintingReceiptFromStackAfterExit, Text1, Text2);

            // This block is indented with spaces while its neighbours use tabs. That changes only
            // how the code looks, not the order of the nodes.
            TreeView.Nodes.Add(CreateTreeNode(CashParameter, CashParameter.ShortDescription));

			
			Text1  = UIResourceManager.GetString("PvgNotPrnInCheckEmptySpacerText1"); 
			Text2  = UIResourceManager.GetString("PvgNotPrnInCheckEmptySpacerText1");
			CashParameter = new CashParameter(CashPvg.PvgNotPrnInCheckEmptySpacer,Text1,Text2);

			TreeView.Nodes.Add(CreateTreeNode(CashParameter ,CashParameter.ShortDescription));
			


			Text1  = UIResourceManager.GetString("PvgTotalByProductText1"); 
			Text2  = UIResourceManager.GetString("PvgTotalByProductText1");
			CashParameter = new CashParameter(CashPvg.PvgTotalByProduct,Text1,Text2);

			TreeView.Nodes.Add(CreateTreeNode(CashParameter ,CashParameter.ShortDescription));


			Text1  = UIResourceManager.GetString("PvgSpacerForTextPhrasesText1"); 
			Text2  = UIResourceManager.GetString("PvgSpacerForTextPhrasesText1");
			CashParameter = new CashParameter(CashPvg.PvgSpacerForTextPhrases,Text1,Text2);

			TreeView.Nodes.Add(CreateTreeNode(CashParameter ,CashParameter.ShortDescription));


			Text1  = UIResourceManager.GetString("PvgPrnCurrentRestsWarningMsgText1"); 
			Text2  = UIResourceManager.GetString("PvgPrnCurrentRestsWarningMsgText1");
			CashParameter = new CashParameter(CashPvg.PvgPrnCurrentRestsWarningMsg,Text1,Text2);

			TreeView.Nodes.Add(CreateTreeNode(CashParameter ,CashParameter.ShortDescription));



			Text1  = UIResourceManager.GetString("PvgPrnBarcode_128CText1"); 
			Text2  = UIResourceManager.GetString("PvgPrnBarcode_128CText1");
			CashParameter = new CashParameter(CashPvg.PvgPrnBarcode_128C,Text1,Text2);

			TreeView.Nodes.Add(CreateTreeNode(CashParameter ,CashParameter.ShortDescription));


			
			Text1  = UIResourceManager.GetString("PvgSoundFormPrintCompleateSoundText1"); 
			Text2  = UIResourceManager.GetString("PvgSoundFormPrintCompleateSoundText1");
			CashParameter = new CashParameter(CashPvg.PvgSoundFormPrintCompleateSound,Text1,Text2);

			TreeView.Nodes.Add(CreateTreeNode(CashParameter ,CashParameter.ShortDescription));
			



			//Сертификаты
			Text1  = UIResourceManager.GetString("PvgSalesCertificateColorPrintText1"); 
			// The certificate option sits inside the receipt tree as an ordinary root node. The
			// Russian marker comments around it only label the block for readers; the tree has no
			// certificate sub-level.
			Text2  = UIResourceManager.GetString("PvgSalesCertificateColorPrintText1");
			CashParameter = new CashParameter(CashPvg.PvgSalesCertificateColorPrint,Text1,Text2);

			TreeView.Nodes.Add(CreateTreeNode(CashParameter ,CashParameter.ShortDescription));

			
			//Сертификаты

			
			//Reports.SourseReports
			Text1  = UIResourceManager.GetString("PvgReportsSourseReportsText1"); 
			// The reports option is likewise a plain root node in this receipt tree. It appears
			// after the certificate option and before the excise warning, following the order of
			// the blocks.
			Text2  = UIResourceManager.GetString("PvgReportsSourseReportsText1");
			CashParameter = new CashParameter(CashPvg.PvgReportsSourseReports,Text1,Text2);

			TreeView.Nodes.Add(CreateTreeNode(CashParameter ,CashParameter.ShortDescription));

			//Reports.SourseReports

			
			
			//Чеки

			Text1  = UIResourceManager.GetString("PvgPrnExciseWarningText1"); 
			Text2  = UIResourceManager.GetString("PvgPrnExciseWarningText1");
			CashParameter = new CashParameter(CashPvg.PvgPrnExciseWarning,Text1,Text2);

			TreeView.Nodes.Add(CreateTreeNode(CashParameter ,CashParameter.ShortDescription));
			

			Text1  = UIResourceManager.GetString("PvgPrintDocumentNumberAtSaleReceiptText1"); 
			Text2  = UIResourceManager.GetString("PvgPrintDocumentNumberAtSaleReceiptText1");
			// This block wires the node to the CashPvg member whose name ends in OLD_, not to a
			// member spelled like the resource key.
			CashParameter = new CashParameter(CashPvg.PvgPrintDocumentNumberAtSaleReceiptOLD_,Text1,Text2);

			// This node edits the setting named by the OLD_ member. Anything that reads the
			// document-number option for sale receipts must use that same member to see the value
			// this node changes.
			TreeView.Nodes.Add(CreateTreeNode(CashParameter ,CashParameter.ShortDescription));

			
			//Чеки



			
			//PvgPrnIsDocumentDateAtSaleReceipt

			Text1  = UIResourceManager.GetString("PvgPrnIsDocumentDateAtSaleReceiptText1"); 
			Text2  = UIResourceManager.GetString("PvgPrnIsDocumentDateAtSaleReceiptText1");
			CashParameter = new CashParameter(CashPvg.PvgPrnIsDocumentDateAtSaleReceipt,Text1,Text2);

			// The document-date option is added right after the document-number option, so the two
			// appear next to each other in the list.
			TreeView.Nodes.Add(CreateTreeNode(CashParameter ,CashParameter.ShortDescription));

			
			//PvgPrnIsDocumentDateAtSaleReceipt

			

			//PvgPrnDealerIdLocalReceipt
			Text1  = UIResourceManager.GetString("PvgPrnDealerIdLocalReceiptText1"); 
			Text2  = UIResourceManager.GetString("PvgPrnDealerIdLocalReceiptText1");
			CashParameter = new CashParameter(CashPvg.PvgPrnDealerIdLocalReceipt,Text1,Text2);

			TreeView.Nodes.Add(CreateTreeNode(CashParameter ,CashParameter.ShortDescription));

			//PvgPrnDealerIdLocalReceipt

			//PvgPrnAcceptedQuantityOption

			Text1  = UIResourceManager.GetString("PvgPrnAcceptedQuantityOptionText1"); 
			Text2  = UIResourceManager.GetString("PvgPrnAcceptedQuantityOptionText1");
			CashParameter = new CashParameter(CashPvg.PvgPrnAcceptedQuantityOption,Text1,Text2);

			// The accepted-quantity option and the extras-mode option below follow the same key
			// pattern, with both texts read from the Text1 key.
			TreeView.Nodes.Add(CreateTreeNode(CashParameter ,CashParameter.ShortDescription));

			//PvgPrnExtrasMode
				

			Text1  = UIResourceManager.GetString("PvgPrnExtrasModeText1"); 
			Text2  = UIResourceManager.GetString("PvgPrnExtrasModeText1");
			CashParameter = new CashParameter(CashPvg.PvgPrnExtrasMode,Text1,Text2);

			TreeView.Nodes.Add(CreateTreeNode(CashParameter ,CashParameter.ShortDescription));

			

			//PvgPrnExtrasMode


			Text1  = "Выполнять печать ссылки на чек реализации"; 
			// These texts are string literals written in Russian, not resource lookups. They
			// bypass UIResourceManager and show the same wording whatever the other texts resolve
			// to. Changing them means editing this code, not the resources.
			Text2  = "Выполнять печать ссылки на чек реализации";
			CashParameter = new CashParameter(CashPvg.PvgPrnSaleReceiptLink,Text1,Text2);

			TreeView.Nodes.Add(CreateTreeNode(CashParameter ,CashParameter.ShortDescription));


			Text1  = "Выполнять печать ссылки на чек реализации по умолчанию"; 
			Text2  = "Выполнять печать ссылки на чек реализации по умолчанию";
			CashParameter = new CashParameter(CashPvg.PvgPrnSaleReceiptLinkByDefault,Text1,Text2);

			TreeView.Nodes.Add(CreateTreeNode(CashParameter ,CashParameter.ShortDescription));


			Text1  = "Печатать гарантийные талоны автоматически при закрытии чека"; 
			// The warranty-card option follows the same literal-text pattern as the two
			// sale-receipt-link options before it.
			Text2  = "Печатать гарантийные талоны автоматически при закрытии чека";
			CashParameter = new CashParameter(CashPvg.PvgPrnWarrantyCardsOnCheckClose,Text1,Text2);

			TreeView.Nodes.Add(CreateTreeNode(CashParameter ,CashParameter.ShortDescription));


			Text1  = "Печатать на чеке номер кассы"; 
			// This is the last of 44 root nodes in the receipt tree, so it has index 43. An option
			// added after this block would become Nodes[44].
			Text2  = "Печатать на чеке номер кассы";
			CashParameter = new CashParameter(CashPvg.PvgPrnCashDeskNumberInCheck,Text1,Text2);

			TreeView.Nodes.Add(CreateTreeNode(CashParameter ,CashParameter.ShortDescription));
		
            // The tree is returned unattached, and the caller decides where it is docked.
            return TreeView;
		}


		
		/// <summary>
		/// Builds the discount-printing option list in the same way as the receipt tree: one root
		/// node per option, shown in the order added.
		/// </summary>
		private TreeView CreateDiscountCashParametersTreeView()
		{
			// These locals are separate from those of the receipt builder, so building one tree
			// cannot disturb the other even if both are built in turn.
			string Text1;
			string Text2;
			CashParameter CashParameter ;
			// Every call creates a new TreeView with new nodes and new CashParameter instances.
			// Calling this method twice gives two independent trees that do not share node
			// objects.
			TreeView   TreeView   = CreateTreeView(System.Windows.Forms.DockStyle.Fill,false,false,true,false);

			// Like the first receipt blocks, the first six blocks here read the second text from
			// its own Text2 key.
			Text1  = UIResourceManager.GetString("PvgPrnPaymentModeText1"); 
			Text2  = UIResourceManager.GetString("PvgPrnPaymentModeText2");
			CashParameter = new CashParameter(CashPvg.PvgPrnPaymentMode,Text1,Text2);
			// Unlike most blocks, this one adds the node with no blank line before it. The
			// behavior is the same.
			TreeView.Nodes.Add(CreateTreeNode(CashParameter ,CashParameter.ShortDescription));

			Text1  = UIResourceManager.GetString("PvgPrnCurrentRestForProductLittleText1"); 
			Text2  = UIResourceManager.GetString("PvgPrnCurrentRestForProductLittleText2");
			CashParameter = new CashParameter(CashPvg.PvgPrnCurrentRestForProductLittle,Text1,Text2);
			TreeView.Nodes.Add(CreateTreeNode(CashParameter ,CashParameter.ShortDescription));


			Text1  = UIResourceManager.GetString("PvgPrnDiscountAveragePinterestText1"); 
			Text2  = UIResourceManager.GetString("PvgPrnDiscountAveragePinterestText2");
			CashParameter = new CashParameter(CashPvg.PvgPrnDiscountAveragePinterest,Text1,Text2);
			TreeView.Nodes.Add(CreateTreeNode(CashParameter ,CashParameter.ShortDescription));



			Text1  = UIResourceManager.GetString("PvgPrnDiscountClubText1"); 
			Text2  = UIResourceManager.GetString("PvgPrnDiscountClubText2");
			CashParameter = new CashParameter(CashPvg.PvgPrnDiscountClub,Text1,Text2);

			// The club option is followed by the club passport-number option and then the club
			// number option. The passport number therefore comes before the number on screen.
			TreeView.Nodes.Add(CreateTreeNode(CashParameter ,CashParameter.ShortDescription));

			Text1  = UIResourceManager.GetString("PvgPrnDiscountClubPassportNumberText1"); 
			Text2  = UIResourceManager.GetString("PvgPrnDiscountClubPassportNumberText2");
			CashParameter = new CashParameter(CashPvg.PvgPrnDiscountClubPassportNumber,Text1,Text2);

			TreeView.Nodes.Add(CreateTreeNode(CashParameter ,CashParameter.ShortDescription));


			
			Text1  = UIResourceManager.GetString("PvgPrnDiscountClubNumberText1"); 
			Text2  = UIResourceManager.GetString("PvgPrnDiscountClubNumberText2");
			CashParameter = new CashParameter(CashPvg.PvgPrnDiscountClubNumber,Text1,Text2);

			TreeView.Nodes.Add(CreateTreeNode(CashParameter ,CashParameter.ShortDescription));


			// From this block on, both texts come from the "Text1" key, so the short and long
			// descriptions match.
			Text1  = UIResourceManager.GetString("PvgPrnOnlyRestDiscountText1"); 
			// The only-rest-discount option comes right after the three club options and before
			// the dealer-number option.
			Text2  = UIResourceManager.GetString("PvgPrnOnlyRestDiscountText1");
			CashParameter = new CashParameter(CashPvg.PvgPrnOnlyRestDiscount,Text1,Text2);

			TreeView.Nodes.Add(CreateTreeNode(CashParameter ,CashParameter.ShortDescription));

			Text1  = UIResourceManager.GetString("PvgPrintReceiptDiscountDealerNumberText1"); 
			Text2  = UIResourceManager.GetString("PvgPrintReceiptDiscountDealerNumberText1");
			CashParameter = new CashParameter(CashPvg.PvgPrintReceiptDiscountDealerNumber,Text1,Text2);

			TreeView.Nodes.Add(CreateTreeNode(CashParameter ,CashParameter.ShortDescription));


			Text1  = UIResourceManager.GetString("PvgPrintReceiptDiscountMarketingClubsText1"); 
			Text2  = UIResourceManager.GetString("PvgPrintReceiptDiscountMarketingClubsText1");
			CashParameter = new CashParameter(CashPvg.PvgPrintReceiptDiscountMarketingClubs,Text1,Text2);

			TreeView.Nodes.Add(CreateTreeNode(CashParameter ,CashParameter.ShortDescription));

			Text1  = UIResourceManager.GetString("PvgPrintReceiptDiscountClubNumberText1"); 
			Text2  = UIResourceManager.GetString("PvgPrintReceiptDiscountClubNumberText1");
			// In this group the club number option comes before the club passport-number option,
			// which is the reverse of the order used for the three club options higher up.
			CashParameter = new CashParameter(CashPvg.PvgPrintReceiptDiscountClubNumber,Text1,Text2);

			TreeView.Nodes.Add(CreateTreeNode(CashParameter ,CashParameter.ShortDescription));

			Text1  = UIResourceManager.GetString("PvgPrintReceiptDiscountClubPassportNumberText1"); 
			Text2  = UIResourceManager.GetString("PvgPrintReceiptDiscountClubPassportNumberText1");
			CashParameter = new CashParameter(CashPvg.PvgPrintReceiptDiscountClubPassportNumber,Text1,Text2);

			// This is the last of 11 root nodes in the discount tree, at index 10. A new discount
			// option added after this block would become Nodes[11].
			TreeView.Nodes.Add(CreateTreeNode(CashParameter ,CashParameter.ShortDescription));



			// An empty resource value would still give a node here. The label would just come from
			// whatever ShortDescription holds.
			return TreeView;
			
		}
	}
}
