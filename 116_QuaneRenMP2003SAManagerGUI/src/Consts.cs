/*
 * Collects the fixed values the management GUI shares: a currency label and a percent sign, media
 * folder paths under the program's startup folder, setting-name strings, grid row styling, a
 * barcode pattern, a modal-placement helper, form tags and many numbered message enums. None of it
 * holds mutable state. The three static readonly paths are built once when the type initializes,
 * while the report-module path is rebuilt on every read. Each enum under ResourceKeys gets its
 * numbers from an explicit starting value plus C#'s implicit +1 for each later member, so a
 * member's number depends on every member declared before it back to the last explicit assignment.
 * No call order is needed, but Application.StartupPath must be readable when the paths are first
 * used.
 */
namespace QuaneRen.MP2003.SAManager.GUI
{
	using System.Drawing;
	using System.IO;
	using System.Windows.Forms;

	/// <summary>
	/// Has only static and constant members. Const members are copied into callers at compile time,
	/// so reading them never runs the type's static initializer. Reading HallPicPath, FoodPicPath,
	/// PrintTemplatePath or DataGridRowColor does need the initializer, and that is where
	/// Application.StartupPath is first evaluated.
	/// </summary>
	internal class Consts
	{
		/// <summary>
		/// Currency label text, fixed at compile time. Because a const is copied into every place
		/// that reads it, changing this text takes effect only in code that is recompiled.
		/// </summary>
		public const string CurrentCurrency = "руб.";
		/// <summary>
		/// Percent sign text, a compile-time constant like CurrentCurrency. The identifier has to
		/// be written exactly as declared wherever it is used.
		/// </summary>
		public const string PrecentSymbol = "%";
		/// <summary>
		/// Joined once, at type initialization, from Application.StartupPath and the folders
		/// MediaData, Clipart, Restaurant and Hall, using the platform separator. With a startup
		/// folder of C:\Pos on Windows it reads C:\Pos\MediaData\Clipart\Restaurant\Hall. There is
		/// no trailing separator, so a caller adding a file name must insert one; Path.Combine does
		/// that. It is static readonly rather than const because StartupPath is known only at run
		/// time.
		/// </summary>
		public static readonly string HallPicPath = Application.StartupPath + Path.DirectorySeparatorChar + "MediaData" + Path.DirectorySeparatorChar + "Clipart" + Path.DirectorySeparatorChar + "Restaurant" + Path.DirectorySeparatorChar + "Hall";
		/// <summary>
		/// Built the same way as HallPicPath but ends in Food instead of Hall. For the C:\Pos
		/// example it is C:\Pos\MediaData\Clipart\Restaurant\Food, again with no trailing
		/// separator.
		/// </summary>
		public static readonly string FoodPicPath = Application.StartupPath + Path.DirectorySeparatorChar + "MediaData" + Path.DirectorySeparatorChar + "Clipart" + Path.DirectorySeparatorChar + "Restaurant" + Path.DirectorySeparatorChar + "Food";
		/// <summary>
		/// Two levels shallower than the clipart paths: the startup folder, then MediaData, then
		/// PrintTemplate. That gives C:\Pos\MediaData\PrintTemplate for the example folder. It is
		/// captured once at type initialization, like the two paths above.
		/// </summary>
		public static readonly string PrintTemplatePath = Application.StartupPath + Path.DirectorySeparatorChar + "MediaData" + Path.DirectorySeparatorChar + "PrintTemplate";
		/// <summary>
		/// This and the following string constants each hold their own identifier as text. Renaming
		/// the identifier leaves the stored text unchanged, and editing the text changes the key
		/// that any reader compares against while the identifier stays the same.
		/// </summary>
		public const string BarCodeReaderPrefix = "BarCodeReaderPrefix";
		/// <summary>
		/// Holds only the key text and no path. The fallback path comes from the
		/// DefaultReportModulePath property further down.
		/// </summary>
		public const string ReportModulePath = "ReportModulePath";
		/// <summary>
		/// ImportClientAssembly and ImportClientImpl are two separate keys. Their values are the
		/// literal names shown, not an assembly path or a type name.
		/// </summary>
		public const string ImportClientAssembly = "ImportClientAssembly";
		public const string ImportClientImpl = "ImportClientImpl";		
		/// <summary>
		/// The three Distribute keys share a prefix and nothing else. Nothing in Consts groups or
		/// checks them together.
		/// </summary>
		public const string DistributeEmail = "DistributeEmail";
		public const string DistributeServer = "DistributeServer";
		public const string DistributeSenderName = "DistributeSenderName";		
		/// <summary>
		/// The three-argument FromArgb makes an opaque color: alpha 255, red 176, green 148, blue
		/// 228 (hex B094E4). Color is a struct, so every read hands out a copy, and the readonly
		/// field cannot be changed through it.
		/// </summary>
		public static readonly Color DataGridRowColor = Color.FromArgb(176, 148, 228);
		/// <summary>
		/// Row height as an int constant of 18. Like the other consts, it is compiled into each
		/// reader.
		/// </summary>
		public const int DataGridRowHeight = 18;		
		/// <summary>
		/// Unlike the readonly path fields, this getter concatenates on every call and returns a
		/// new string each time. Only one separator goes between the startup folder and the fixed
		/// executable name, so the result points directly beside the program, not under MediaData.
		/// With C:\Pos it is C:\Pos\ followed by that file name.
		/// </summary>
		public static string DefaultReportModulePath
		{
			get
			{
				// Nothing here checks that the file exists; the property only builds the path
				// text.
				return Application.StartupPath + Path.DirectorySeparatorChar + "QuaneRen.ReportBuilder.exe";
			}
		}

		/// <summary>
		/// A fixed pattern string. Its characters are not interpreted anywhere in Consts, so any
		/// meaning comes from the code that reads it.
		/// </summary>
		public const string DefaultExBarcBody = "20AAAAAQQQQQK";

		/// <summary>
		/// Returns the screen origin for any argument. The form is never read, so a null form also
		/// gives (0, 0). Each call returns a new Point value, so a caller changing its result does
		/// not affect later calls.
		/// </summary>
		public static Point GetModalFormLocation(Form form)
		{
			return new Point(0, 0);
		}		

		/// <summary>
		/// Exists only to hold the Tags enum and has no members of its own.
		/// </summary>
		public class Forms
		{
			/// <summary>
			/// No member has an explicit value, so numbering starts at 0 and rises by one in
			/// declaration order. FirmForm is 0, TaxGrpForm 7, CashProfileForm 13, EtxtForm 19,
			/// ModGrpForm 26, TrfScheme 33, BinaryData 42, and ClientDistribute, the last, is 50,
			/// making 51 members. default(Tags) is therefore FirmForm. Adding a member anywhere but
			/// the end renumbers everything after it, which matters wherever a tag's integer is
			/// stored or compared.
			/// </summary>
			public enum Tags
			{
				FirmForm, NomenclatureForm, SDeptForm, DCardForm, OfferForm, SareaFrom, BarcForm, 
				TaxGrpForm, UnitForm, SaUserProfileForm, CashierGrp, CashierForm, SaUserForm, 
				CashProfileForm, ArtHotKeySetForm, ArtHotKeyForm, DiscOfferForm, DiscForm, ClntForm,
				EtxtForm, ClntGrpForm, PrcLevelForm, StringsForm, NumbersForm, PropertyGrpForm, TareForm,
				ModGrpForm, PrnForm, PrnGrpForm, ExtGrpForm, TxtBinForm, HallForm, PrnSchemeForm,
				/// <summary>
				/// This row runs from TrfScheme at 33 to Company at 41. The next row continues with
				/// BinaryData at 42 and MsgSub at 49.
				/// </summary>
				TrfScheme, TrfTime, Bonus, BonusOffer, Disc, DiscOffer, SaleOffer, Warehouse, Company,
				BinaryData, Currency, AccountType, PaymentScheme, LoyaltyClub, ClientForm, MsgSubCond, MsgSub,
				/// <summary>
				/// ClientDistribute is 50. A new tag placed after it would get 51 and leave every
				/// existing number as it is.
				/// </summary>
				ClientDistribute
			}
		}

		/// <summary>
		/// Holds one enum per screen or area. Each enum pins its first member to an explicit base
		/// and lets later members count up by one. The bases are spaced so the groups sit in their
		/// own blocks, for example FirmForm 1–12, UpdateFirmForm 50–58 and NomenclatureForm
		/// 100–128. No enum here has a member equal to 0, so default(...) of any of them is an
		/// unnamed value. The enums are distinct types, so equal numbers in two of them only meet
		/// after a cast to int.
		/// </summary>
		public class ResourceKeys
		{
			/// <summary>
			/// Starts at 8300 and counts up with no gaps. The three caption texts take 8300–8302
			/// and the four item messages 8303–8306. EnterAccountTypeNameMessage is 8307 and
			/// MaxCreditIncorrectMessage 8308. A member appended after the last would get 8309.
			/// </summary>
			public enum AccountTypeManagement
			{
				AddAccountTypeCaptionText = 8300, ModifyAccountTypeCaptionText, RestoreAccountTypeCaptionText, 
				AddingNewItemMessage, ModifyingItemMessage, DeletingItemMessage, RestoringItemMessage,
				EnterAccountTypeNameMessage, MaxCreditIncorrectMessage
			}
			/// <summary>
			/// Members ending in _NOTUSED still take a number. Here
			/// ApplicationErrorMessageText_NOTUSED holds 1900, which keeps HideDeletedButtonText at
			/// 1901. Removing it would move every later member down by one, for example
			/// ArtHotKeyWasNotRestoredMessageText from 1911 to 1910.
			/// </summary>
			public enum ArtHotKeyForm
			{
				ApplicationErrorMessageText_NOTUSED = 1900, HideDeletedButtonText, ShowDeletedButtonText, 
				ArtHotKeyStrokeHeaderText, ArtHotKeySetNameHeaderText, ArtCodeHeaderText, ArtNameHeaderText, PackNameHeaderText,
				ArtHotKeyWasNotDeletedMessageText, ArtHotKeyWasNotAddedMessageText, ArtHotKeyWasNotModifiedMessageText, ArtHotKeyWasNotRestoredMessageText
			}
			/// <summary>
			/// Opens with the same three as ArtHotKeyForm (placeholder, hide, show at 1800–1802).
			/// It ends with ArtHotKeySetWasNotModifiedMessageText at 1808, well below
			/// UpdateArtHotKeySetForm's base of 1850.
			/// </summary>
			public enum ArtHotKeySetForm
			{
				ApplicationErrorMessageText_NOTUSED = 1800, HideDeletedButtonText, ShowDeletedButtonText, 
				ArtHotKeySetNameHeaderText, ThereIsArtHotKeyRecordsUsingTheArtHotKeySetMessageText, 
				ArtHotKeySetWasNotDeletedMessageText, ArtHotKeySetWasNotRestoredMessageText, 
				ArtHotKeySetWasNotAddedMessageText, ArtHotKeySetWasNotModifiedMessageText
			}
			/// <summary>
			/// Six consecutive values. LookForByArtNameItemText is 6100, LookForByAllAboveItemText
			/// 6103, UnknownArtSearchField 6104 and InfoLableText 6105.
			/// </summary>
			public enum ArtSearchingForm
			{
				LookForByArtNameItemText = 6100, LookForByArtCodeItemText, LookForByExBarcItemText, LookForByAllAboveItemText, UnknownArtSearchField, InfoLableText
			}
			/// <summary>
			/// Runs 900–910 with the placeholder at 900. BarcNameHeaderText is 901,
			/// ThereIsPackRecordsUsingTheBarcMessageText 907 and BarcWasNotModifiedMessageText 910,
			/// leaving 911–949 free before UpdateBarcForm.
			/// </summary>
			public enum BarcForm
			{
				ApplicationErrorMessageText_NOTUSED = 900, BarcNameHeaderText, BarcMascHeaderText, 
				HideDeletedButtonText, ShowDeletedButtonText, BarcWasNotDeletedMessageText, BarcWasNotSelectedMessageText, 
				ThereIsPackRecordsUsingTheBarcMessageText, BarcWasNotRestoredMessageText, 
				BarcWasNotAddedMessageText, BarcWasNotModifiedMessageText
			}
			/// <summary>
			/// A single member pinned at 5000. Since nothing is 0, a default BaseForm value matches
			/// no named member.
			/// </summary>
			public enum BaseForm
			{
				UknownInputSubsystemMessageBox = 5000
			}
			/// <summary>
			/// Starts with hide/show rather than an error placeholder: HideDeletedButtonText 7900,
			/// ShowDeletedButtonText 7901. BinaryDataNameHeaderText comes last at 7908, after
			/// ThereIsBinPropertyRecordsUsingTheBinaryDataRecordMessageText at 7907.
			/// </summary>
			public enum BinaryDataForm
			{
				HideDeletedButtonText = 7900, ShowDeletedButtonText, BinaryDataValueHeaderText, BinaryDataWasNotDeletedMessageText, 
				BinaryDataWasNotRestoredMessageText, BinaryDataWasNotAddedMessageText, BinaryDataWasNotModifiedMessageText, 
				ThereIsBinPropertyRecordsUsingTheBinaryDataRecordMessageText, BinaryDataNameHeaderText
			}
			/// <summary>
			/// Follows the seven-member Management layout. The add, modify and restore captions are
			/// base+0 to base+2 (7100–7102), and the adding, modifying, deleting and restoring
			/// messages are base+3 to base+6 (7103–7106).
			/// </summary>
			public enum BonusManagement
			{
				AddBonusCaptionText = 7100, ModifyBonusCaptionText, RestoreBonusCaptionText, 
				AddingNewItemMessage, ModifyingItemMessage, DeletingItemMessage, RestoringItemMessage
			}
			/// <summary>
			/// The same seven-member layout as BonusManagement, shifted to 7200.
			/// DeletingItemMessage here is 7205.
			/// </summary>
			public enum BonusOfferManagement
			{
				AddBonusOfferCaptionText = 7200, ModifyBonusOfferCaptionText, RestoreBonusOfferCaptionText, 
				AddingNewItemMessage, ModifyingItemMessage, DeletingItemMessage, RestoringItemMessage
			}
			/// <summary>
			/// Counts from 1700 to CashProfileWasNotModifiedMessageText at 1708 before the explicit
			/// jump below.
			/// </summary>
			public enum CashProfileForm
			{
				ApplicationErrorMessageText_NOTUSED = 1700, HideDeletedButtonText, ShowDeletedButtonText, 
				CashProfileNameText, ForbidDeleteCashProfileMessage, CashProfileWasNotDeletedMessageText, 
				CashProfileWasNotRestoredMessageText, CashProfileWasNotAddedMessageText, 
				/// <summary>
				/// Pinned to 1710. CashProfileWasNotModifiedMessageText just before it is 1708, so
				/// 1709 is unused. CreateCopyCashProfileMessage and CreateCopyCashProfileHeader
				/// follow at 1711 and 1712.
				/// </summary>
				CashProfileWasNotModifiedMessageText, CashProfileIdText = 1710, CreateCopyCashProfileMessage,
				CreateCopyCashProfileHeader
			}
			/// <summary>
			/// Here the placeholder is third rather than first. The hide and show texts are 1500
			/// and 1501, ApplicationErrorMessageText_NOTUSED is 1502, and CashierGrpNameHeaderText
			/// ends the run at 1508.
			/// </summary>
			public enum CashierForm
			{
				HideDeletedButtonText = 1500, ShowDeletedButtonText, 
				ApplicationErrorMessageText_NOTUSED, CashierNameHeaderText, CashierWasNotDeletedMessageText, 
				CashierWasNotAddedMessageText, CashierWasNotModifiedMessageText, CashierWasNotRestoredMessageText,
				CashierGrpNameHeaderText
			}
			/// <summary>
			/// Runs 1400–1408. ThereIsCashierRecordsUsingTheCashierGrpMessageText is 1404, and the
			/// four failure messages take 1405–1408.
			/// </summary>
			public enum CashierGrpForm
			{
				ApplicationErrorMessageText_NOTUSED = 1400, HideDeletedButtonText, ShowDeletedButtonText, 
				CashierGrpNameHeaderText, ThereIsCashierRecordsUsingTheCashierGrpMessageText, CashierGrpWasNotDeletedMessageText, 
				CashierGrpWasNotRestoredMessageText, CashierGrpWasNotAddedMessageText, CashierGrpWasNotModifiedMessageText
			}
			/// <summary>
			/// Five values, 300–304. IndivisiblePackClassMessgeText is 303 and
			/// PartiblePackClassMessgeText 304.
			/// </summary>
			public enum ChoicePackDUnitForm
			{
				UnitIdHeaderText = 300, UnitNameHeaderText, PackDTypeHeaderText,
				IndivisiblePackClassMessgeText, PartiblePackClassMessgeText
			}
			/// <summary>
			/// Three values, 8100–8102. The value header comes before the name header here, in the
			/// same order as BinaryDataForm's opening pair.
			/// </summary>
			public enum ChooseBinaryDataForm
			{
				BinaryDataValueHeaderText = 8100, BinaryDataNameHeaderText, BinaryDataWasNotChosenMessageText
			}
			/// <summary>
			/// The placeholder holds 700, ClntNameHeaderText is 701 and ClntWasNotChoseMessageText
			/// 702.
			/// </summary>
			public enum ChooseClntForm
			{
				ApplicationErrorMessageText_NOTUSED = 700, ClntNameHeaderText, 
				ClntWasNotChoseMessageText
			}
			/// <summary>
			/// DeviceWasNotChosenMessageText takes the base 4350, and the five device-group node
			/// texts follow at 4351–4355, ending with RemoteDevicesNodeText.
			/// </summary>
			public enum ChooseInputDeviceForm
			{
				DeviceWasNotChosenMessageText = 4350, BarCodeScanersNodeText, CardReaderNodeText, 
				TMReaderNodeText, ProximityReadersNodeText, RemoteDevicesNodeText
			}
			/// <summary>
			/// Three values, 4900–4902. The value header is 4900 and the name header 4901, the same
			/// order as ChooseStringForm at 4850–4852.
			/// </summary>
			public enum ChooseNumberForm
			{
				NumberValueHeaderText = 4900, NumberNameHeaderText, 
				NumberWasNotChosenMessageText
			}
			/// <summary>
			/// The placeholder holds 850, leaving OfferNameHeaderText at 851 and
			/// OfferWasNotChosenMessageText at 852.
			/// </summary>
			public enum ChooseOfferForm
			{
				ApplicationErrorMessageText_NOTUSED = 850, OfferNameHeaderText, OfferWasNotChosenMessageText
			}
			/// <summary>
			/// Two values, 4950 and 4951.
			/// </summary>
			public enum ChoosePropertyGrpForm
			{
				PropertyGrpNameHeaderText = 4950, PropertyGrpWasNotChosenMessageText
			}
			/// <summary>
			/// Three values, 4850–4852, mirroring ChooseNumberForm's layout 50 lower.
			/// </summary>
			public enum ChooseStringForm
			{
				StringValueHeaderText = 4850, StringNameHeaderText, 
				StringWasNotChosenMessageText
			}
			/// <summary>
			/// Two values, 6050 and 6051.
			/// </summary>
			public enum ChooseTareForm
			{
				TareNameHeaderText = 6050, TareWasNotChosenMessageText
			}
			/// <summary>
			/// Runs 8600–8608 with no gaps. ClientFormItemAlreadyExist is 8607 and
			/// EnterClientFormItemNameMessage 8608. MsgSubCondManagement below places its matching
			/// two members at the same offsets from its own base.
			/// </summary>
			public enum ClientFormManagement
			{
				AddClientFormCaptionText = 8600, ModifyClientFormCaptionText, RestoreClientFormCaptionText,
				EnterClientFormNameMessage, EnterClientFormItemCurrencyMessage, EnterClientFormItemAccountTypeMessage,
				EnterClientFormItemOrderKeyMessage, ClientFormItemAlreadyExist, EnterClientFormItemNameMessage
			}
			/// <summary>
			/// Runs 2300–2307. The hide and show texts are 2301 and 2302, and the added and
			/// modified failure texts are 2306 and 2307.
			/// </summary>
			public enum ClntForm
			{
				ApplicationErrorMessageText_NOTUSED = 2300, HideDeletedReocordsText,
				ShowDeletedReocordsText, ClntNameHeaderText, ClntWasNotDeletedMessageText,
				ClntWasNotRestoredMessageText, ClntWasNotAddedErrorMessage, 
				ClntWasNotModifiedErrorMessage
			}
			/// <summary>
			/// Runs 4000–4009. DeletingClntGrpWarningMessageText is 4008 and ClntGrpIdHeaderText
			/// 4009. UpdateCashProfileForm's counting stops at 3998, just below this base.
			/// </summary>
			public enum ClntGrpForm
			{
				HideDeletedButtonText = 4000, ShowDeletedButtonText, ApplicationErrorMessageTexts_NotUsed, 
				ClntGrpNameHeaderText, ClntGrpWasNotDeletedMessageText, 
				ClntGrpWasNotAddedMessageText, ClntGrpWasNotModifiedMessageText, 
				ClntGrpWasNotRestoredMessageText, DeletingClntGrpWarningMessageText, ClntGrpIdHeaderText
			}
			/// <summary>
			/// Eight shared texts, 6900–6907. DataLoading is 6902, EnterPriceMesage 6905 and
			/// SendedEmailCount 6907. TarifTimeManagement picks up at 6950.
			/// </summary>
			public enum Common
			{
				HideDeletedReocordsText = 6900, ShowDeletedReocordsText, DataLoading, OperationFailed, DataSaving, 
				EnterPriceMesage, SendingEmail, SendedEmailCount
			}
			/// <summary>
			/// The Management seven take 7800–7806. The group captions follow at 7807–7809, then
			/// the three prompts EnterCompanyNameMessage 7810, EnterCompanyPriceLevelMessage 7811
			/// and EnterCompanyGrpNameMessage 7812.
			/// </summary>
			public enum CompanyManagement
			{
				AddCompanyCaptionText = 7800, ModifyCompanyCaptionText, RestoreCompanyCaptionText, 
				AddingNewItemMessage, ModifyingItemMessage, DeletingItemMessage, RestoringItemMessage,
				AddCompanyGrpCaptionText, ModifyCompanyGrpCaptionText, RestoreCompanyGrpCaptionText,
				EnterCompanyNameMessage, EnterCompanyPriceLevelMessage, EnterCompanyGrpNameMessage
			}
			/// <summary>
			/// The Management seven take 8200–8206, then EnterCurrencyNameMessage 8207,
			/// EnterCurrencyRateMessage 8208, EnterCurrencyIdMessage 8209 and
			/// EnterCurrencyIdAlreadyExistsMessage 8210.
			/// </summary>
			public enum CurrencyManagement
			{
				AddCurrencyCaptionText = 8200, ModifyCurrencyCaptionText, RestoreCurrencyCaptionText, 
				AddingNewItemMessage, ModifyingItemMessage, DeletingItemMessage, RestoringItemMessage,
				EnterCurrencyNameMessage, EnterCurrencyRateMessage, EnterCurrencyIdMessage, EnterCurrencyIdAlreadyExistsMessage
			}
			/// <summary>
			/// Runs 600–608. SDeptShowDeletedButtonText, at 603, comes before
			/// SDeptHideDeletedButtonText at 604, the reverse of most enums here. Code that relies
			/// on the numbers must not assume hide precedes show.
			/// </summary>
			public enum DCardForm
			{
				ApplicationErrorMessageText_NOTUSED = 600, DCardCodeHeaderText, 
				DCardNameHeaderText, SDeptShowDeletedButtonText, SDeptHideDeletedButtonText, 
				DCardWasNotAddedErrorMessageText, DCardWasNotModifiedErrorMessageText, 
				DCardWasNotRestoredErrorMessageText, DCardWasNotDeletedMessageText
			}
			/// <summary>
			/// Three values, 7500–7502: EnterDiscNameMessage, EmptyCondition and
			/// CorruptExpressionObjectType in that order.
			/// </summary>
			public enum DiscEditorManagement
			{
				EnterDiscNameMessage = 7500, EmptyCondition, CorruptExpressionObjectType
			}
			/// <summary>
			/// Laid out like DiscOfferForm, 250 higher. The seven weekday placeholders take
			/// 2258–2264, so UnlimitedTimeMessageText lands on 2265 and DiscWasNotModifyMessageText
			/// ends the run at 2271.
			/// </summary>
			public enum DiscForm
			{
				HideDeletedButtonText = 2250, ShowDeletedButtonText, ApplicationErrorMessageText_NOTUSED, 
				DiscNameHeaderText, DiscDateHeaderText, DiscTimeHeaderText, UnlimitedDateMessageText, 
				WrongDateFomatMessageText, SundayText_NOTUSED, MondayText_NOTUSED, TuesdayText_NOTUSED, 
				WednesdayText_NOTUSED, ThursdayText_NOTUSED, FridayText_NOTUSED, 
				SaturdayText_NOTUSED, UnlimitedTimeMessageText, WrongTimeFomatMessageText, 
				DiscWasNotDeletedMessageText, DiscWasNotRestoredMessageText,
				ThereAreSareaClntGrpRecordsUsingTheDiscMessageText, DiscWasNotAddedMessageText,
				DiscWasNotModifyMessageText
			}
			/// <summary>
			/// The Management seven at 7400–7406.
			/// </summary>
			public enum DiscManagement
			{
				AddDiscCaptionText = 7400, ModifyDiscCaptionText, RestoreDiscCaptionText, 
				AddingNewItemMessage, ModifyingItemMessage, DeletingItemMessage, RestoringItemMessage
			}
			/// <summary>
			/// Runs 2000–2021. The weekday placeholders SundayText_NOTUSED to SaturdayText_NOTUSED
			/// hold 2008–2014. Dropping them would pull UnlimitedTimeMessageText from 2015 down to
			/// 2008.
			/// </summary>
			public enum DiscOfferForm
			{
				HideDeletedButtonText = 2000, ShowDeletedButtonText, ApplicationErrorMessageText_NOTUSED, 
				DiscOfferNameHeaderText, DiscOfferDateHeaderText, DiscOfferTimeHeaderText, UnlimitedDateMessageText, 
				WrongDateFomatMessageText, SundayText_NOTUSED, MondayText_NOTUSED, TuesdayText_NOTUSED, 
				WednesdayText_NOTUSED, ThursdayText_NOTUSED, FridayText_NOTUSED, 
				SaturdayText_NOTUSED, UnlimitedTimeMessageText, WrongTimeFomatMessageText, 
				DiscOfferWasNotDeletedMessageText, DiscOfferWasNotRestoredMessageText, 
				ThereAreSareaOfferRecordsUsingTheDiscOfferMessageText, DiscOfferWasNotAddedMessageText,
				DiscOfferWasNotModifyMessageText
			}
			/// <summary>
			/// The Management seven at 7300–7306.
			/// </summary>
			public enum DiscOfferManagement
			{
				AddDiscOfferCaptionText = 7300, ModifyDiscOfferCaptionText, RestoreDiscOfferCaptionText, 
				AddingNewItemMessage, ModifyingItemMessage, DeletingItemMessage, RestoringItemMessage
			}
			/// <summary>
			/// Runs 2400–2407. The last two are the modified failure at 2406 and the added failure
			/// at 2407, the reverse of the order in ClntForm.
			/// </summary>
			public enum EtxtForm
			{
				ApplicationErrorMessageText_NOTUSED = 2400, HideDeletedReocordsText, 
				ShowDeletedReocordsText, EtxtTextColumnHeader, EtxtWasNotDeletedErrorMessage, 
				EtxtWasNotRestoredErrorMessage, EtxtWasNotModifiedErrorMessage, 
				EtxtWasNotAddedErrorMessage
			}
			/// <summary>
			/// Five values, 350–354. BarcBodyHeaderText is 350 and
			/// ExBarcRecordWasNotSelectedMessageText 354.
			/// </summary>
			public enum ExBarcForm
			{
				BarcBodyHeaderText = 350, ExBarcRecordWasNotAddedMessageText, ExBarcRecordWasNotDeletedMessageText, 
				ExBarcRecordWasNotModifiedMessageText, ExBarcRecordWasNotSelectedMessageText
			}
			/// <summary>
			/// The same fourteen-member shape as SDeptForm, based at 6450, so it ends with
			/// ThereIsNotAnyArtExtGrpRecordMessageText at 6463.
			/// </summary>
			public enum ExtGrpForm
			{
				HideDeletedRecordsButtonText = 6450, ShowDeletedRecordsButtonText, 
				ExtGrpFormWasNotCreatedErrorMessageText, ConfirmationOfDeletingExtGrpMessageText, 
				ExtGrpWasNotChoosenMessageText, ExtGrpWasNotDeletedErrorMessageText, 
				ExtGrpWasNotModifiedErrorMessageText, ExtGrpWasNotRestoredErrorMessageText, 
				ArtRecordsWereNotChoosenMessageText, GettingArtIdsArrayMessageText, 
				ThereIsNotAnyArtRecordMessageText, ArtExtGrpRecordsWereNotChoosenMessageText,
				GettingArtExtGrpIdsArrayMessageText, ThereIsNotAnyArtExtGrpRecordMessageText
			}
			/// <summary>
			/// The lowest base in ResourceKeys. FirmIdColumnHeader is 1, HideDeletedReocordsText 9
			/// and FirmWasNotRestoredErrorMessage 12.
			/// </summary>
			public enum FirmForm
			{
				FirmIdColumnHeader = 1, FirmNameColumnHeader, 
				ForbidDeleteFirmMessage, ForbidDeleteFirmCaption, ConfirmationDeleteFirmMessage, 
				ConfirmationDeleteFirmCaption, FirmWasNotAddedErrorMessage, FirmWasNotModifiedErrorMessage, 
				HideDeletedReocordsText, ShowDeletedReocordsText, FirmWasNotDeletedErrorMessage, 
				FirmWasNotRestoredErrorMessage
			}
			/// <summary>
			/// Seven values, 6650–6656. HallWasNotChoosenMessageText is last at 6656.
			/// </summary>
			public enum HallForm
			{
				HideDeletedButtonText = 6650, ShowDeletedButtonText, 
				HallWasNotAddedMessageText, HallWasNotDeletedMessageText, HallWasNotModifiedMessageText,
				HallWasNotRestoredMessageText, HallWasNotChoosenMessageText
			}
			/// <summary>
			/// The Management seven at 8500–8506, then EnterLoyaltyClubNameMessage 8507,
			/// EnterCurrencyMessage 8508, EnterAccumAccountTypeMessage 8509 and
			/// EnterBonusAccountTypeMessage 8510.
			/// </summary>
			public enum LoyaltyClubManagement
			{
				AddLoyaltyClubCaptionText = 8500, ModifyLoyaltyClubCaptionText, RestoreLoyaltyClubCaptionText,
				AddingNewItemMessage, ModifyingItemMessage, DeletingItemMessage, RestoringItemMessage,
				EnterLoyaltyClubNameMessage, EnterCurrencyMessage, EnterAccumAccountTypeMessage, EnterBonusAccountTypeMessage
			}
			/// <summary>
			/// The fourteen-member shape of SDeptForm, based at 6150 and ending at 6163.
			/// </summary>
			public enum ModGrpForm
			{
				HideDeletedRecordsButtonText = 6150, ShowDeletedRecordsButtonText, 
				ModGrpFormWasNotCreatedErrorMessageText, ConfirmationOfDeletingModGrpMessageText, 
				ModGrpWasNotChoosenMessageText, ModGrpWasNotDeletedErrorMessageText, 
				ModGrpWasNotModifiedErrorMessageText, ModGrpWasNotRestoredErrorMessageText, 
				ArtRecordsWereNotChoosenMessageText, GettingArtIdsArrayMessageText, 
				ThereIsNotAnyArtRecordMessageText, ArtModGrpRecordsWereNotChoosenMessageText,
				GettingArtModGrpIdsArrayMessageText, ThereIsNotAnyArtModGrpRecordMessageText
			}
			/// <summary>
			/// Counts 8700–8703 up to EnterMsgSubCondNameMessage before the explicit jump.
			/// </summary>
			public enum MsgSubCondManagement
			{
				AddMsgSubCondCaptionText = 8700, ModifyMsgSubCondCaptionText, RestoreMsgSubCondCaptionText,
				/// <summary>
				/// Pinned to 8707, so 8704–8706 are unused and EnterMsgSubCondItemNameMessage
				/// becomes 8708. The two item members then sit at offsets 7 and 8 from the base,
				/// the same offsets ClientFormItemAlreadyExist and EnterClientFormItemNameMessage
				/// have from 8600.
				/// </summary>
				EnterMsgSubCondNameMessage, MsgSubCondItemAlreadyExist = 8707, EnterMsgSubCondItemNameMessage
			}
			/// <summary>
			/// Runs 100–128 with no gaps. packNameHeaderText is 110, ArtSearchMessageText 121 and
			/// ForbidDeleteGroupFromGroupMessage 128, leaving 129–149 free before UpdateGroupForm.
			/// </summary>
			public enum NomenclatureForm
			{
				groupShowHideMenuItemText1 = 100, groupShowHideMenuItemText2, artCodeHeaderText, 
				artNameHeaderText, artPriceHeaderText, artShowHideText1, artShowHideText2, 
				artIsNotSelledOnCurrentSalesArea, GroupWasNotAddedErrorMessageText, 
				GroupWasNotModifiedErrorMessageText, packNameHeaderText, packPriceHeaderText, packIsDefaultHeaderText, 
				packIsDefaultYesText, GroupWasNotDeletedErrorMessageText, ForbidDeleteGroupMessage, 
				GroupWasNotRestoredErrorMessageText, ConfirmationDeleteGroupMessage, ArtWasNotAddedErrorMessageText, 
				GrpWasNotSelectedMessageText, DomainErrorMessageText, ArtSearchMessageText, ArtWasNotRestoredErrorMessageText, 
				ArtWasNotSelectedMessageText, ConfirmationDeleteFirmMessageText, PrcLevelWasNotSelectedMessageText, 
				ArtWasNotFoundMessageText, ArtWasNotDeletedErrorMessageText, ForbidDeleteGroupFromGroupMessage
			}
			/// <summary>
			/// Runs 4650–4658 with the name header last at 4658, matching StringsForm's layout at
			/// 4550–4558.
			/// </summary>
			public enum NumbersForm
			{
				HideDeletedButtonText = 4650, ShowDeletedButtonText, NumberValueHeaderText, 
				RecordWasNotDeletedMessageText, RecordWasNotRestoredMessageText, 
				RecordWasNotAddedMessageText, RecordWasNotModifiedMessageText, 
				ThereIsNumPropertyRecordsUsingTheRecordMessageText, NumberNameHeaderText
			}
			/// <summary>
			/// Runs 750–760. ShowDeletedRecordsButtonText at 751 precedes
			/// HideDeletedRecordsButtonText at 752. The three usage warnings for art, group and
			/// pack records take 758–760.
			/// </summary>
			public enum OfferForm
			{
				OfferNameHeaderText = 750, ShowDeletedRecordsButtonText, HideDeletedRecordsButtonText, 
				ApplicationErrorMessageText_NOTUSED, OfferWasNotDeletedMessageText, 
				OfferWasNotRestoredMessageText, OfferWasNotAddedMessageText, OfferWasNotModifiedMessageText, 
				ThereAreArtRecordsUsingThisOfferMessageText, ThereAreGrpRecordsUsingThisOfferMessageText, 
				ThereArePackRecordsUsingThisOfferMessageText
			}
			/// <summary>
			/// Runs 450–470 with no gaps. The placeholder is 454, VerificationDataBaseVersion 464
			/// and AppProfileInitializationMessageText 470, below SDeptForm's 500.
			/// </summary>
			public enum ParentForm
			{
				CoulNotEstablishConnectionWithDatabeseMessageText = 450, UserWasNotRegisteredWhenHeTriedToLoginMessageText, 
				UserRegisterationCaptionText, UserRegisterationErrorMessageText, ApplicationErrorMessageText_NOTUSED, 
				ThereWereModificationsOfSettingsMessageText, ConnectingToLocalDbMessageText, 
				UserRegistrationMessageText, PrymaryKeysSynchronizationMessageText, 
				ExchangeUserMessageText, ApplicationNameMessageText, DefaulValueWasNotSetMessageText, 
				DevicesInitializationMessageText, ReportModuleWasNotLaunchedMessageText,
				VerificationDataBaseVersion, InvalidDataBAseTypeMessageText, DBVersionMoreMessageText,
				DBUpdatingMessageText, DBWasUpdatedMessageText, DBVersionLessMessageText, AppProfileInitializationMessageText
			}
			/// <summary>
			/// Two values, 1750 and 1751, between CashProfileForm (ending 1712) and
			/// ArtHotKeySetForm (from 1800).
			/// </summary>
			public enum PasswordForm
			{
				PasswordsAreNotEqualMessageText = 1750, PasswordFieldIsEmptyMessageText
			}
			/// <summary>
			/// Runs 8400–8407. The first eight members line up with ClientFormManagement's first
			/// eight, each 200 lower, for example PaymentSchemeItemAlreadyExist 8407 against
			/// ClientFormItemAlreadyExist 8607.
			/// </summary>
			public enum PaymentSchemeManagement
			{
				AddPaymentSchemeCaptionText = 8400, ModifyPaymentSchemeCaptionText, RestorePaymentSchemeCaptionText, 
				EnterPaymentSchemeNameMessage, EnterPaymentSchemeItemCurrencyMessage, EnterPaymentSchemeItemAccountTypeMessage,
				EnterPaymentSchemeItemOrderKeyMessage, PaymentSchemeItemAlreadyExist
			}
			/// <summary>
			/// Runs 4450–4459. PrcLevelKeyHeaderText is 4457, and the two usage warnings take 4458
			/// and 4459.
			/// </summary>
			public enum PrcLevelForm
			{
				HideDeletedButtonText = 4450, ShowDeletedButtonText, 
				PrcLevelNameHeaderText, PrcLevelWasNotDeletedMessageText, PrcLevelWasNotAddedMessageText, 
				PrcLevelWasNotModifiedMessageText, PrcLevelWasNotRestoredMessageText, PrcLevelKeyHeaderText,
				ThereAreSareasUsingThePrcLevelAsDefaultMessageText, ThereArePackPrcUsingThePrcLevelMessageText
			}
			/// <summary>
			/// Seven values, 6250–6256, with the added failure at 6252 before the not-chosen text
			/// at 6253.
			/// </summary>
			public enum PrnForm
			{
				HideDeletedButtonText = 6250, ShowDeletedButtonText, 
				PrnWasNotAddedMessageText, PrnWasNotChoosenMessageText, PrnWasNotDeletedMessageText,
				PrnWasNotModifiedMessageText, PrnWasNotRestoredMessageText
			}
			/// <summary>
			/// The fourteen-member shape of SDeptForm, based at 6350 and ending at 6363.
			/// </summary>
			public enum PrnGrpForm
			{
				HideDeletedRecordsButtonText = 6350, ShowDeletedRecordsButtonText, 
				PrnGrpFormWasNotCreatedErrorMessageText, ConfirmationOfDeletingPrnGrpMessageText, 
				PrnGrpWasNotChoosenMessageText, PrnGrpWasNotDeletedErrorMessageText, 
				PrnGrpWasNotModifiedErrorMessageText, PrnGrpWasNotRestoredErrorMessageText, 
				ArtRecordsWereNotChoosenMessageText, GettingArtIdsArrayMessageText, 
				ThereIsNotAnyArtRecordMessageText, ArtPrnGrpRecordsWereNotChoosenMessageText,
				GettingArtPrnGrpIdsArrayMessageText, ThereIsNotAnyArtPrnGrpRecordMessageText
			}
			/// <summary>
			/// Runs 6800–6806, with show at 6800 before hide at 6801.
			/// </summary>
			public enum PrnSchemeForm
			{
				ShowDeletedButtonText = 6800, HideDeletedButtonText, 
				PrnSchemeWasNotChoosenMessageText, PrnSchemeWasNotDeletedMessageText,
				PrnSchemeWasNotAddedMessageText, PrnSchemeWasNotModifiedMessageText, 
				PrnSchemeWasNotRestoredMessageText
			}
			/// <summary>
			/// Runs 4750–4757. ThereIsPackRecordsUsingTheRecordMessageText is last at 4757.
			/// </summary>
			public enum PropertyGrpForm
			{
				HideDeletedButtonText = 4750, ShowDeletedButtonText, 
				PropertyGrpNameHeaderText, RecordWasNotDeletedMessageText, 
				RecordWasNotRestoredMessageText, RecordWasNotAddedMessageText, RecordWasNotModifiedMessageText, 
				ThereIsPackRecordsUsingTheRecordMessageText
			}
			/// <summary>
			/// Two values, 4250 and 4251. Unlike the many _NOTUSED placeholders,
			/// ApplicationErrorMessageText here carries no suffix.
			/// </summary>
			public enum SAMessage
			{
				ApplicationErrorMessageText = 4250, ServerPolicyWasDisturbedMessageText
			}
			/// <summary>
			/// Fourteen values, 500–513. The art-selection messages take 508–513 and end with
			/// ThereIsNotAnyArtSDeptRecordMessageText. ModGrpForm, PrnGrpForm and ExtGrpForm repeat
			/// this exact shape at 6150, 6350 and 6450.
			/// </summary>
			public enum SDeptForm
			{
				HideDeletedRecordsButtonText = 500, ShowDeletedRecordsButtonText, 
				SDeptFormWasNotCreatedErrorMessageText, ConfirmationOfDeletingSDeptMessageText, 
				SDeptWasNotChoosenMessageText, SDeptWasNotDeletedErrorMessageText, 
				SDeptWasNotModifiedErrorMessageText, SDeptWasNotRestoredErrorMessageText, 
				ArtRecordsWereNotChoosenMessageText, GettingArtIdsArrayMessageText, 
				ThereIsNotAnyArtRecordMessageText, ArtSDeptRecordsWereNotChoosenMessageText,
				GettingArtSDeptIdsArrayMessageText, ThereIsNotAnyArtSDeptRecordMessageText
			}
			/// <summary>
			/// Runs 1600–1607. The failure messages are added 1604, modified 1605, deleted 1606 and
			/// restored 1607.
			/// </summary>
			public enum SaUserForm
			{
				ApplicationErrorMessageText_NOTUSED = 1600,
				HideDeletedButtonText, ShowDeletedButtonText, SaUserNameHeaderText, 
				SaUserWasNotAddedMessageText, SaUserWasNotModifiedMessageText, 
				SaUserWasNotDeletedMessageText, SaUserWasNotRestoredMessageText
			}
			/// <summary>
			/// Runs 1300–1309. The name header is 1301, before hide at 1302 and show at 1303, and
			/// ReRunApplicationMessageText ends the run at 1309.
			/// </summary>
			public enum SaUserProfileForm
			{
				ApplicationErrorMessageText_NOTUSED = 1300,
				SaUserProfileNameHeaderText, HideDeletedButtonText, ShowDeletedButtonText,
				ThereIsSaUserRecordsUsingTheSaUserProfileMessageText, 
				SaUserProfileRecordWasNotDeletedMessageText, SaUserProfileRecordWasNotRestoredMessageText, 
				SaUserProfileRecordWasNotAddedMessageText, SaUserProfileRecordWasNotModifiedMessageText,
				ReRunApplicationMessageText
			}
			/// <summary>
			/// The Management seven at 7600–7606.
			/// </summary>
			public enum SaleOfferManagement
			{
				AddSaleOfferCaptionText = 7600, ModifySaleOfferCaptionText, RestoreSaleOfferCaptionText, 
				AddingNewItemMessage, ModifyingItemMessage, DeletingItemMessage, RestoringItemMessage
			}
			/// <summary>
			/// Runs 1000–1010. The placeholder is third at 1002, SareaCodeHeaderText is 1009 and
			/// SareaWillBeDeletedMessageText 1010.
			/// </summary>
			public enum SareaForm
			{
				SareaNameHeaderText = 1000, FirmNameHeaderText, 
				ApplicationErrorMessageText_NOTUSED, HideDeletedButtonText, ShowDeletedButtonText, 
				SareaWasNotDeletedMessageText, SareaWasNotAddedMessageText, SareaWasNotModifiedMessageText, 
				SareaWasNotRestoredMessageText, SareaCodeHeaderText, SareaWillBeDeletedMessageText
			}
			/// <summary>
			/// Three values, 4400–4402.
			/// </summary>
			public enum SettingsForm
			{
				DeviceWasNotChosenMessageText = 4400, DevicesUseTheSamePortMessageText, FillFieldMessageText
			}
			/// <summary>
			/// A single value, 4300.
			/// </summary>
			public enum SettingsManager
			{
				ObjectWasNotInitialised = 4300
			}
			/// <summary>
			/// Runs 4550–4558 with StringNameHeaderText last at 4558.
			/// ThereIsStrPropertyRecordsUsingTheStringRecordMessageText is 4557.
			/// </summary>
			public enum StringsForm
			{
				HideDeletedButtonText = 4550, ShowDeletedButtonText, 
				StringValueHeaderText, StringsWasNotDeletedMessageText, 
				StringsWasNotRestoredMessageText, StringsWasNotAddedMessageText, StringsWasNotModifiedMessageText, 
				ThereIsStrPropertyRecordsUsingTheStringRecordMessageText, StringNameHeaderText
			}
			/// <summary>
			/// Runs 5050–5057. ThereIsPackRecordsUsingTheTareMessageText is 5057, and
			/// UpdateTareForm jumps ahead to 6000.
			/// </summary>
			public enum TareForm
			{
				HideDeletedButtonText = 5050, ShowDeletedButtonText, 
				TareNameHeaderText, TareWasNotDeletedMessageText, TareWasNotRestoredMessageText, 
				TareWasNotAddedMessageText, TareWasNotModifiedMessageText, 
				ThereIsPackRecordsUsingTheTareMessageText
			}
			
			/// <summary>
			/// Nine values, 7000–7008. EnterTrfSchemePeriodMessage is 7008. This enum has no
			/// adding, modifying, deleting or restoring messages.
			/// </summary>
			public enum TarifSchemeManagement
			{
				AddTrfSchemeCaptionText = 7000, 
				ModifyTrfSchemeCaptionText, 
				RestoreTrfSchemeCaptionText, 
				ChoseAtLeastOneTarifTimeMessage, 
				EnterTrfSchemeNameMessage, 
				TrfSchemeNameIsNoUniqueMessage, 
				ThereIsNoChosenDayMessage, 
				ChoseTrfTimeForTrfDay, 
				EnterTrfSchemePeriodMessage
			}
			
			/// <summary>
			/// Counts 6950–6954 up to EndDateShoudBeGreaterThanBeginDate, then jumps at
			/// AddingNewItemMessage.
			/// </summary>
			public enum TarifTimeManagement
			{
				AddTrfTimeCaptionText = 6950, 
				ModifyTrfTimeCaptionText,	
				RestoreTrfTimeCaptionText, 
				EnterTrfTimeNameMessage, 
				EndDateShoudBeGreaterThanBeginDate, 
				/// <summary>
				/// Pinned to 6956, so 6955 is unused. The four item messages take 6956–6959 instead
				/// of the base+3 to base+6 slots used by the other Management enums, and
				/// TrfSchemeIsUsedCaptionText ends the run at 6961.
				/// </summary>
				AddingNewItemMessage = 6956, 
				ModifyingItemMessage, 
				DeletingItemMessage, 
				RestoringItemMessage, 
				TrfTimeIsUsedCaptionText, 
				TrfSchemeIsUsedCaptionText
			}

			/// <summary>
			/// Four values, 4100–4103. NeedEmptyEnterValueMessageText is 4103.
			/// </summary>
			public enum TaxGrpForm
			{
				RateFieldHasSomeWrongSimbolsMessageText = 4100, SomeGroupsDidNotHaveRateMessageText,
				NeedEnterValueIntoRangeMessageText, NeedEmptyEnterValueMessageText
			}
			/// <summary>
			/// Runs 6550–6562. The five ordinal type items First to Fifth take 6557–6561, and
			/// ReceiptNulabelClsTypeItemText is 6562. The same name in UpdateTxtBinForm holds 6616,
			/// a separate value because the enums are separate types.
			/// </summary>
			public enum TxtBinForm
			{
				HideDeletedButtonText = 6550, ShowDeletedButtonText, 
				TxtBinWasNotAddedMessageText, TxtBinWasNotChoosenMessageText, TxtBinWasNotDeletedMessageText, 
				TxtBinWasNotModifiedMessageText, TxtBinWasNotRestoredMessageText,
				FirstClsTypeItemText, SecondClsTypeItemText, ThirdClsTypeItemText, FourthClsTypeItemText,
				FifthClsTypeItemText, ReceiptNulabelClsTypeItemText
			}
			
			/// <summary>
			/// Runs 1200–1211. NotUsed, NotUsed1 and NotUsed2 hold 1204–1206. Removing them would
			/// move UnitWasNotDeletedMessageText from 1207 to 1204 and
			/// ThereIsPackRecordsUsingTheUnitMessageText from 1211 to 1208.
			/// </summary>
			public enum UnitForm
			{
				ApplicationErrorMessageText_NOTUSED = 1200, HideDeletedButtonText, ShowDeletedButtonText, 
				UnitNameHeaderText, NotUsed, NotUsed1, NotUsed2, UnitWasNotDeletedMessageText,
				UnitWasNotRestoredMessageText, UnitWasNotAddedMessageText, UnitWasNotModifiedMessageText, ThereIsPackRecordsUsingTheUnitMessageText
			}
			/// <summary>
			/// Runs 1950–1961. The placeholder is fourth at 1953, and
			/// ArtHotKeyWithThatNameAlreadyIsInDbMessageText1 is last at 1961.
			/// </summary>
			public enum UpdateArtHotKeyForm
			{
				AddArtHotKeyRecordMessageText = 1950, ModifyArtHotKeyRecordMessageText, 
				RestoreArtHotKeyRecordMessageText, ApplicationErrorMessageText_NOTUSED, ArtCodeFieldIsEmptyMessageText, 
				ArtCodeFieldContainsInadmissibleSymbolsMessageText, ArtWasNotFoundMessageText, 
				ArtHotKeyStrokeFieldIsEmptyMessageText, ArtWasNotChosenMessageText, 
				PackWasNotChosenMessageText, ArtHotKeySetWasNotChosenMessageText, 
				ArtHotKeyWithThatNameAlreadyIsInDbMessageText1
			}
			/// <summary>
			/// Six values, 1850–1855. The two name-clash texts are 1854 and 1855.
			/// </summary>
			public enum UpdateArtHotKeySetForm
			{
				AddArtHotKeySetRecordMessageText = 1850, ModifyArtHotKeySetRecordMessageText, 
				ApplicationErrorMessageText_NOTUSED, ArtHotKeySetNameFieldIsEmptyMessageText, 
				ArtHotKeySetWithThatNameAlreadyIsInDbMessageText1, ArtHotKeySetWithThatNameAlreadyIsInDbMessageText2
			}
			/// <summary>
			/// Runs 950–958. AddBarcFormText is 955 and ModifyBarcFormText 956, between the
			/// name-clash pair (953, 954) and the mask-clash pair (957, 958).
			/// </summary>
			public enum UpdateBarcForm
			{
				ApplicationErrorMessageText_NOTUSED = 950, BarcNameFieldIsEmptyMessageText, 
				BarcMaskFieldIsEmptyMessageText, BarcWithThatNameAlreadyIsInDbMessageText1, 
				BarcWithThatNameAlreadyIsInDbMessageText2, AddBarcFormText, ModifyBarcFormText, 
				BarcWithThatMaskAlreadyIsInDbMessageText1, BarcWithThatMaskAlreadyIsInDbMessageText2
			}
			/// <summary>
			/// Nine values, 8000–8008. FastReport, Template, Image and File follow the messages at
			/// 8005–8008. File here is an enum member and does not refer to System.IO.File, because
			/// inside the enum the member name takes precedence.
			/// </summary>
			public enum UpdateBinaryDataForm
			{
				AddBinaryDataMessageText = 8000, ModifyBinaryDataMessageText, 
				BinaryDataValueFieldIsEmptyMessageText, BinaryDataNameFieldIsEmptyMessageText, 
				BinaryDataWithThatNameAlreadyIsInDbMessageText, FastReport, Template, Image, File
			}
			/// <summary>
			/// Starts at 3000 and is pinned several more times further down. Six form messages come
			/// first (3000–3005) and AdminPasswordFieldIsEmptyMessageText is 3006. Most entries
			/// after that come in ShortDescription/LongDescription pairs, with the long one equal
			/// to the short one plus one: ShowCancelReceiptItemsParameterShortDescription is 3007
			/// and its long partner 3008. A member without a partner shifts the even/odd position
			/// of every pair after it.
			/// </summary>
			public enum UpdateCashProfileForm
			{
				AddCashProfileRecordMessageText = 3000, ModifyCashProfileRecordMessageText, 
				ApplicationErrorMessageText_NOTUSED, CashProfileNameFieldIsEmptyMessageText, 
				CashProfileWithThatNameAlreadyIsInDbMessageText1, CashProfileWithThatNameAlreadyIsInDbMessageText2, 
				AdminPasswordFieldIsEmptyMessageText, ShowCancelReceiptItemsParameterShortDescription, 
				ShowCancelReceiptItemsParameterLongDescription, JoinReceiptItemsParameterShortDescription, 
				JoinReceiptItemsParameterLongDescription, UsePartialPaymentParameterShortDescription, 
				UsePartialPaymentParameterLongDescription, UseCardPaymentParameterShortDescription, 
				UseCardPaymentParameterLongDescription, UseCashPaymentParameterShortDescription, 
				UseCashPaymentParameterLongDescription, UseBonusPaymentParameterShortDescription, 
				UseBonusPaymentParameterLongDescription, ShowPaymentAfterPrintParameterShortDescription, 
				ShowPaymentAfterPrintParameterLongDescription, ShowItemInfoForZeroPartialTypeParameterShortDescription, 
				ShowItemInfoForZeroPartialTypeParameterLongDescription, 
				PrintXReportEndSmenaParameterShortDescription, 
				PrintXReportEndSmenaParameterLongDescription, 
				PrintNullRecBeginWorkDayParameterShortDescription, 
				PrintNullRecBeginWorkDayParameterLongDescription,
				CashOutAllEndSmenaParameterShortDescription,
				CashOutAllEndSmenaParameterLongDescription, 
				ShowCashOutEndSmenaParameterShortDescription, 
				ShowCashOutEndSmenaParameterLongDescription, 
				ShowCashInBeginSmenaParameterShortDescription, 
				ShowCashInBeginSmenaParameterLongDescription, 
				ShowCashInBeginWorkDayParameterShortDescription, 
				ShowCashInBeginWorkDayParameterLongDescription, 
				SaveCancelReceiptParameterShortDescription, 
				SaveCancelReceiptParameterLongDescription, HideCursorParameterShortDescription, 
				HideCursorParameterLongDescription, UsePlusMinusForArtParameterShortDescription, 
				UsePlusMinusForArtParameterLongDescription, FindRefundOnlyCurrentWorkDayParameterShortDescription, 
				FindRefundOnlyCurrentWorkDayParameterLongDescription, 
				FindRefundOnlyCurrentCashDeskParameterShortDescription, 
				FindRefundOnlyCurrentCashDeskParameterLongDescription, 
				FindRefundByFRecNumberParameterShortDescription, 
				FindRefundByFRecNumberParameterLongDescription, 
				FindRefundByCashDeskIdParameterShortDescription, 
				FindRefundByCashDeskIdParameterLongDescription, 
				FindRefundByDateParameterShortDescription, FindRefundByDateParameterLongDescription, 
				FindRefundBySareaIdParameterShortDescription, 
				FindRefundBySareaIdParameterLongDescription, 
				SumDiscountParameterShortDescription, SumDiscountParameterLongDescription, 
				PrintClientNameParameterShortDescription, PrintClientNameParameterLongDescription,
				PrintDiscountCardCodeParameterShortDescription, 
				PrintDiscountCardCodeParameterLongDescription, 
				PrintDiscountNameParameterShortDescription, 
				PrintDiscountNameParameterLongDescription, 
				PrintClientSumParameterShortDescription, PrintClientSumParameterLongDescription, 
				ShowArticleInfoOnPrinterParameterShortDescription, 
				ShowArticleInfoOnPrinterParameterLongDescription, 
				FindArticleParameterShortDescription, FindArticleParameterLongDescription, 
				FindArtSymbolParameterShortDescription, FindArtSymbolParameterLongDescription, 
				FindArtCountParameterShortDescription, FindArtCountParameterLongDescription, 
				DelRecordPeriodParameterShortDescription, DelRecordPeriodParameterLongDescription, 
				SlotCountParameterShortDescription, SlotCountParameterLongDescription, 
				NullReceiptCountParameterShortDescription, NullReceiptCountParameterLongDescription, 
				SynchronizationPrinterTaxParameterShortDescription, 
				SynchronizationPrinterTaxParameterLongDescription, 
				SynchronizationPrinterTimeParameterShortDescription, 
				SynchronizationPrinterTimeParameterLongDescription, 
				PrintArtCodeParameterShortDescription, PrintArtCodeParameterLongDescription, 
				PrintOneCountParameterShortDescription, PrintOneCountParameterLongDescription, 
				UseHotKeyFilterParameterShortDescription, UseHotKeyFilterParameterLongDescription, 
				UseFurshetDiscountFilterParameterShortDescription, UseFurshetDiscountFilterParameterLongDescription,
				UseManualDiscountParameterShortDescription, UseManualDiscountParameterLongDescription,
				UseNoFiscalPaymentParameterShortDescription, UseNoFiscalPaymentParameterLongDescription, 
				ConfirmationArtHotKeyParameterShortDescription, ConfirmationArtHotKeyParameterLongDescription, 
				PrintCardNameParameterShortDescription, PrintCardNameParameterLongDescription, 
				FindRefundBySRecNumberParameterShortDescription, 
				FindRefundBySRecNumberParameterLongDescription, 
				/// <summary>
				/// NumberCountForRoundDiscountParameterShortDescription has no long partner. From
				/// CheckInvoiceLogicalsGroupName onward, members count on by one from it, not from
				/// a pair boundary.
				/// </summary>
				NumberCountForRoundDiscountParameterShortDescription, CheckInvoiceLogicalsGroupName,
				PaymenLogicalsGroupName, FiscalPrinterLogicalsGroupName, CheckReturningLogicalsGroupName,
				CheckPrintingLogicalsGroupName, DiscountLogicalsGroupName, InterfaceLogicalsGroupName, 
				FormColorListItemText, FormCaptionListItemText, DialogBoxColorListItemText, 
				InfoCaptionColorListItemText, WarningCaptionColorListItemText, ErrorCaptionColorListItemText,
				QuestionCaptionColorListItemText, SelectColorListItemText,
				OtherLogicalsGroupName,
				CashPvgNumericalParameterLessThanOneMessageText, 
				HelpFastKeyShortDescription, HelpFastKeyLongDescription, 
				CalcFastKeyShortDescription, CalcFastKeyLongDescription, 
				NewReceiptFastKeyShortDescription, NewReceiptFastKeyLongDescription, 
				NextSlotFastKeyShortDescription, NextSlotFastKeyLongDescription, 
				PreviousSlotFastKeyShortDescription, PreviousSlotFastKeyLongDescription, 
				NextReceiptItemFastKeyShortDescription, NextReceiptItemFastKeyLongDescription, 
				PreviousRecieptItemFastKeyShortDescription, PreviousRecieptItemFastKeyLongDescription, 
				RecieptBodyEscFastKeyShortDescription, RecieptBodyEscFastKeyLongDescription, 
				RecieptBodyPaymentFastKeyShortDescription, RecieptBodyPaymentFastKeyLongDescription, 
				ShowRecieptItemFastKeyShortDescription, ShowRecieptItemFastKeyLongDescription, 
				NextPaymentTypeFastKeyShortDescription, NextPaymentTypeFastKeyLongDescription, 
				PreviousPaymentTypeFastKeyShortDescription, PreviousPaymentTypeFastKeyLongDescription, 
				RecieptPaymentFastKeyShortDescription, RecieptPaymentFastKeyLongDescription, 
				RecieptPaymentQuestionOkFastKeyShortDescription, RecieptPaymentQuestionOkFastKeyLongDescription, 
				RecieptPaymentQuestionCancelFastKeyShortDescription, 
				RecieptPaymentQuestionCancelFastKeyLongDescription, 
				RecieptPaymentQuestionRepeatFastKeyShortDescription, 
				RecieptPaymentQuestionRepeatFastKeyLongDescription, 
				RecieptPaymentCloseFastKeyShortDescription, RecieptPaymentCloseFastKeyLongDescription, 
				RecieptPaymentCancelFastKeyShortDescription, RecieptPaymentCancelFastKeyLongDescription, 
				RemoveReceiptItemFastKeyShortDescription, RemoveReceiptItemFastKeyLongDescription, 
				RemoveReceiptFastKeyShortDescription, RemoveReceiptFastKeyLongDescription, 
				RemoveReceiptItemDiscountFastKeyShortDescription, 
				RemoveReceiptItemDiscountFastKeyLongDescription, 
				RemoveReceiptDiscountFastKeyShortDescription, 
				RemoveReceiptDiscountFastKeyLongDescription, RemovePaymentFastKeyShortDescription, 
				RemovePaymentFastKeyLongDescription, RemoveReceiptInPaymentFastKeyShortDescription, 
				RemoveReceiptInPaymentFastKeyLongDescription, RemoveReceiptDiscountInPaymentFastKeyShortDescription, 
				RemoveReceiptDiscountInPaymentFastKeyLongDescription, 
				ExitFromReceiptFastKeyShortDescription, ExitFromReceiptFastKeyLongDescription, 
				CancelRemoveFastKeyShortDescription, CancelRemoveFastKeyLongDescription, 
				OkReceiptItemInfoFastKeyShortDescription, OkReceiptItemInfoFastKeyLongDescription, 
				CancelReceiptItemInfoFastKeyShortDescription, CancelReceiptItemInfoFastKeyLongDescription,
				NextReceiptItemPackFastKeyShortDescription, NextReceiptItemPackFastKeyLongDescription,
				PreviosReceiptItemPackFastKeyShortDescription, PreviosReceiptItemPackFastKeyLongDescription,
				MainExitMenuFastKeyShortDescription, MainExitMenuFastKeyLongDescription, 
				EndSessionFastKeyShortDescription, EndSessionFastKeyLongDescription, 
				EndWorkDayFastKeyShortDescription, EndWorkDayFastKeyLongDescription, 
				BlockCashDeskFastKeyShortDescription, BlockCashDeskFastKeyLongDescription, 
				ExitCashDeskFastKeyShortDescription, ExitCashDeskFastKeyLongDescription, 
				RestartCashDeskFastKeyShortDescription, RestartCashDeskFastKeyLongDescription, 
				EscapeMainExitMenuFastKeyShortDescription, EscapeMainExitMenuFastKeyLongDescription, 
				CashInFastKeyShortDescription, CashInFastKeyLongDescription, 
				CashOutFastKeyShortDescription, CashOutFastKeyLongDescription, 
				CashIOCancelFastKeyShortDescription, CashIOCancelFastKeyLongDescription, 
				NextCashIOReasonFastKeyShortDescription, NextCashIOReasonFastKeyLongDescription, 
				PreviousCashIOReasonFastKeyShortDescription, PreviousCashIOReasonFastKeyLongDescription,
				MainExtendedMenuFastKeyShortDescription, MainExtendedMenuFastKeyLongDescription, 
				ExtendedMenuCancelFastKeyShortDescription, ExtendedMenuCancelFastKeyLongDescription, 
				ExtendedMenuCashierFastKeyShortDescription, ExtendedMenuCashierFastKeyLongDescription, 
				ExtendedMenuPrinterFastKeyShortDescription, ExtendedMenuPrinterFastKeyLongDescription, 
				ExtendedMenuReportsFastKeyShortDescription, ExtendedMenuReportsFastKeyLongDescription, 
				ExtendedMenuAdministrationFastKeyShortDescription, 
				ExtendedMenuAdministrationFastKeyLongDescription, 
				CashierCancelFastKeyShortDescription, CashierCancelFastKeyLongDescription, 
				CashierCashIOFastKeyShortDescription, CashierCashIOFastKeyLongDescription, 
				CashierOpenCashBoxFastKeyShortDescription, CashierOpenCashBoxFastKeyLongDescription, 
				CashierReceiptReturnFastKeyShortDescription_NOTUSED, CashierReceiptReturnFastKeyLongDescription, 
				CashierCashCalculatorFastKeyShortDescription, CashierCashCalculatorFastKeyLongDescription, 
				CashierReceiptCopyFastKeyShortDescription, CashierReceiptCopyFastKeyLongDescription, 
				AdministrationCancelFastKeyShortDescription, AdministrationCancelFastKeyLongDescription, 
				AdministrationDataSyncFastKeyShortDescription, AdministrationDataSyncFastKeyLongDescription, 
				AdministrationClearDataBaseFastKeyShortDescription, 
				AdministrationClearDataBaseFastKeyLongDescription, 
				AdministrationSettingsFastKeyShortDescription, 
				AdministrationSettingsFastKeyLongDescription, PrinterCancelFastKeyShortDescription, 
				PrinterCancelFastKeyLongDescription, PrinterTestReceiptFastKeyShortDescription, 
				PrinterTestReceiptFastKeyLongDescription, ReportPrintXFastKeyShortDescription, 
				ReportPrintXFastKeyLongDescription, ReportPrintZByNumberFastKeyShortDescription, 
				ReportPrintZByNumberFastKeyLongDescription, ReportPrintZByDateFastKeyShortDescription, 
				ReportPrintZByDateFastKeyLongDescription, ReportPrintXByArticleFastKeyShortDescription, 
				ReportPrintXByArticleFastKeyLongDescription, ReportCancelFastKeyShortDescription, 
				ReportCancelFastKeyLongDescription, 
				PlusKeyForArtFastKeyShortDescription, 
				PlusKeyForArtFastKeyLongDescription, 
				MinusKeyForArtFastKeyShortDescription, 
				MinusKeyForArtFastKeyLongDescription, 
				PrintCopyLastReceiptFastKeyShortDescription, 
				PrintCopyLastReceiptFastKeyLongDescription, 
				RefundOKFastKeyShortDescription, 
				RefundOKFastKeyLongDescription, 
				RefundCancelFastKeyShortDescription, 
				RefundCancelFastKeyLongDescription, 
				NextRefundReasonFastKeyShortDescription, 
				NextRefundReasonFastKeyLongDescription, 
				PreviousRefundReasonFastKeyShortDescription, 
				PreviousRefundReasonFastKeyLongDescription, 
				RefundReasonOKFastKeyShortDescription, 
				RefundReasonOKFastKeyLongDescription, 
				RefundReasonCancelFastKeyShortDescription, 
				RefundReasonCancelFastKeyLongDescription, 
				NextRefundConditionFastKeyShortDescription, 
				NextRefundConditionFastKeyLongDescription, 
				PreviousRefundConditionFastKeyShortDescription, 
				PreviousRefundConditionFastKeyLongDescription, 
				ChangeRefundReasonFastKeyShortDescription, 
				ChangeRefundReasonFastKeyLongDescription, 
				RefundBodyOkFastKeyShortDescription, 
				RefundBodyOkFastKeyLongDescription, 
				RefundBodyCancelFastKeyShortDescription, 
				RefundBodyCancelFastKeyLongDescription, 
				RefundBodyClearItemsFastKeyShortDescription, 
				RefundBodyClearItemsFastKeyLongDescription, 
				RefundBodyAddItemsFastKeyShortDescription, 
				RefundBodyAddItemsFastKeyLongDescription, 
				RefundBodySetCountFastKeyShortDescription, 
				RefundBodySetCountFastKeyLongDescription, 
				NextRefundItemFastKeyShortDescription, 
				NextRefundItemFastKeyLongDescription, 
				PreviousRefundItemFastKeyShortDescription, 
				PreviousRefundItemFastKeyLongDescription, 
				RefundPaymentCancelFastKeyShortDescription, 
				RefundPaymentCancelFastKeyLongDescription, 
				RefundPaymentPrintFastKeyShortDescription, 
				RefundPaymentPrintFastKeyLongDescription, 
				ChooseRefundOkFastKeyShortDescription, 
				ChooseRefundOkFastKeyLongDescription, 
				ChooseRefundCancelFastKeyShortDescription, 
				ChooseRefundCancelFastKeyLongDescription, 
				ChooseRefundNextFastKeyShortDescription, 
				ChooseRefundNextFastKeyLongDescription, 
				ChooseRefundPreviousFastKeyShortDescription, 
				ChooseRefundPreviousFastKeyLongDescription, 
				MainExitMenuKeyFastKeyShortDescription, 
				MainExitMenuKeyFastKeyLongDescription, 
				CancelReceiptItemOkFastKeyShortDescription, 
				CancelReceiptItemOkFastKeyLongDescription, 
				CancelReceiptItemCancelFastKeyShortDescription, 
				CancelReceiptItemCancelFastKeyLongDescription, 
				CancelReceiptItemNextFastKeyShortDescription, 
				CancelReceiptItemNextFastKeyLongDescription, 
				CancelReceiptItemPreviousFastKeyShortDescription, 
				CancelReceiptItemPreviousFastKeyLongDescription, 
				BankTermPaymentCancelFastKeyShortDescription, 
				BankTermPaymentCancelFastKeyLongDescription, 
				FindArticleFastKeyShortDescription, 
				FindArticleFastKeyLongDescription, 
				FindArticleOkFastKeyShortDescription, 
				FindArticleOkFastKeyLongDescription, 
				FindArticleCancelFastKeyShortDescription, 
				FindArticleCancelFastKeyLongDescription, 
				FindArticleNextFastKeyShortDescription, 
				FindArticleNextFastKeyLongDescription, 
				FindArticlePreviousFastKeyShortDescription, 
				FindArticlePreviousFastKeyLongDescription, 
				ExtPrintParamPrintFastKeyShortDescription, 
				ExtPrintParamPrintFastKeyLongDescription, 
				ExtPrintParamExitFastKeyShortDescription, 
				ExtPrintParamExitFastKeyLongDescription, 
				ExtPrintParamPreviousFastKeyShortDescription, 
				ExtPrintParamPreviousFastKeyLongDescription, 
				ExtPrintParamNextFastKeyShortDescription, 
				ExtPrintParamNextFastKeyLongDescription, 
				CashCalculatorUpFastKeyShortDescription, 
				CashCalculatorUpFastKeyLongDescription, 
				CashCalculatorDownFastKeyShortDescription, 
				CashCalculatorDownFastKeyLongDescription, 
				CashCalculatorLeftFastKeyShortDescription, 
				CashCalculatorLeftFastKeyLongDescription, 
				CashCalculatorRightFastKeyShortDescription, 
				CashCalculatorRightFastKeyLongDescription, 
				CashCalculatorCancelFastKeyShortDescription, 
				CashCalculatorCancelFastKeyLongDescription, 
				CashCalculatorClearFastKeyShortDescription, 
				CashCalculatorClearFastKeyLongDescription, 
				DiscountEnterFastKeyShortDescription, 
				DiscountEnterFastKeyLongDescription, 
				PreviousManualDiscoutFastKeyShortDescription, 
				PreviousManualDiscoutFastKeyLongDescription, 
				NextManualDiscoutFastKeyShortDescription, 
				NextManualDiscoutFastKeyLongDescription, 
				ManualDiscoutOKFastKeyShortDescription, 
				ManualDiscoutOKFastKeyLongDescription, 
				ManualDiscoutCancelFastKeyShortDescription, 
				ManualDiscoutCancelFastKeyLongDescription, 
				ManualDiscoutInputOKFastKeyShortDescription, 
				ManualDiscoutInputOKFastKeyLongDescription, 
				ManualDiscoutInputCancelFastKeyShortDescription, 
				ManualDiscoutInputCancelFastKeyLongDescription, 
				ManualDiscoutInputNextPrcLevelFastKeyShortDescription, 
				ManualDiscoutInputNextPrcLevelFastKeyLongDescription, 
				ManualDiscoutInputPreviousPrcLevelFastKeyShortDescription, 
				ManualDiscoutInputPreviousPrcLevelFastKeyLongDescription, 
				PreviousChoiceBankTerminalFastKeyShortDescription, 
				PreviousChoiceBankTerminalFastKeyLongDescription, 
				NextChoiceBankTerminalFastKeyShortDescription, 
				NextChoiceBankTerminalFastKeyLongDescription, 
				ChoiceBankTerminalOKFastKeyShortDescription, 
				ChoiceBankTerminalOKFastKeyLongDescription, 
				ChoiceBankTerminalCancelFastKeyShortDescription, 
				ChoiceBankTerminalCancelFastKeyLongDescription, 
				SavePostponedReceiptFastKeyShortDescription, 
				SavePostponedReceiptFastKeyLongDescription, 
				LoadPostponedReceiptFastKeyShortDescription, 
				LoadPostponedReceiptFastKeyLongDescription, 
				PreviousChoicePostponedReceiptFastKeyShortDescription, 
				PreviousChoicePostponedReceiptFastKeyLongDescription, 
				NextChoicePostponedReceiptFastKeyShortDescription, 
				NextChoicePostponedReceiptFastKeyLongDescription, 
				ChoicePostponedReceiptOKFastKeyShortDescription, 
				ChoicePostponedReceiptOKFastKeyLongDescription, 
				ChoicePostponedReceiptCancelFastKeyShortDescription, 
				ChoicePostponedReceiptCancelFastKeyLongDescription, 
				ChangeAvansModeFastKeyShortDescription, 
				ChangeAvansModeFastKeyLongDescription, 
				AvansReceiptEnterFastKeyShortDescription, 
				AvansReceiptEnterFastKeyLongDescription, 
				FindAvansReceiptOkFastKeyShortDescription, 
				FindAvansReceiptOkFastKeyLongDescription, 
				FindAvansReceiptCancelFastKeyShortDescription, 
				FindAvansReceiptCancelFastKeyLongDescription, 
				NextFindAvansReceiptFastKeyShortDescription, 
				NextFindAvansReceiptFastKeyLongDescription, 
				PreviousFindAvansReceiptFastKeyShortDescription, 
				PreviousFindAvansReceiptFastKeyLongDescription, 
				AvansReceiptBodyOkFastKeyShortDescription, 
				AvansReceiptBodyOkFastKeyLongDescription, 
				AvansReceiptBodyCancelFastKeyShortDescription, 
				AvansReceiptBodyCancelFastKeyLongDescription, 
				NextAvansReceiptBodyItemFastKeyShortDescription, 
				NextAvansReceiptBodyItemFastKeyLongDescription, 
				PreviousAvansReceiptBodyItemFastKeyShortDescription, 
				PreviousAvansReceiptBodyItemFastKeyLongDescription, 
				RefundReceiptInMainFormFastKeyShortDescription, 
				RefundReceiptInMainFormFastKeyLongDescription, 
				OpenCashBoxGlobalFastKeyShortDescription, 
				OpenCashBoxGlobalFastKeyLongDescription, 
				CashIOGlobalFastKeyShortDescription, 
				CashIOGlobalFastKeyLongDescription, 
				XReportGlobalFastKeyShortDescription, 
				XReportGlobalFastKeyLongDescription, 
				RefundReceiptGlobalFastKeyShortDescription, 
				RefundReceiptGlobalFastKeyLongDescription, 
				HallChoseListItemText, 
				PlaceChoseColorListItemText, 
				PlaceStatusBlockColorListItemText, 
				PlaceStatusOrderColorListItemText, 
				TimeErrorForWorkDayStatusParameterShortDescription, 
				TimeErrorForWorkDayStatusParameterLongDescription, 
				PrintDiscountEachPositionParameterShortDescription, 
				PrintDiscountEachPositionParameterLongDescription, 
				PrintBarcodeParameterShortDescription, 
				PrintBarcodeParameterLongDescription, 
				FindRefundByBarcodeParameterShortDescription, 
				FindRefundByBarcodeParameterLongDescription, 
				PrintBonusInfoParameterShortDescription, 
				PrintBonusInfoParameterLongDescription, 
				PrintBarcodePostponedReceiptParameterShortDescription, 
				PrintBarcodePostponedReceiptParameterLongDescription, 
				ShowClientBonusSumOnIndicatorParameterShortDescription, 
				ShowClientBonusSumOnIndicatorParameterLongDescription, 
				DoNotBackupReceiptParameterShortDescription, 
				DoNotBackupReceiptParameterLongDescription, 
				PrintUnitNameParameterShortDescription, 
				PrintUnitNameParameterLongDescription, 
				FindArtOnlyBarcodeParameterShortDescription, 
				FindArtOnlyBarcodeParameterLongDescription, 
				InfoKioskLogicalsGroupName, 
				LoyaltySystemLogicalsGroupName, 
				IKShowClientNameParameterShortDescription, 
				IKShowClientNameParameterLongDescription, 
				IKShowClientGroupNameParameterShortDescription, 
				IKShowClientGroupNameParameterLongDescription, 
				IKShowDiscInfoParameterShortDescription, 
				IKShowDiscInfoParameterLongDescription, 
				IKShowBonusInfoParameterShortDescription, 
				IKShowBonusInfoParameterLongDescription, 
				IKShowCardCodeParameterShortDescription, 
				IKShowCardCodeParameterLongDescription, 
				IKShowBonusRestParameterShortDescription, 
				IKShowBonusRestParameterLongDescription, 
				IKShowAccumRestParameterShortDescription, 
				IKShowAccumRestParameterLongDescription, 
				LSCreateClientParameterShortDescription, 
				LSCreateClientParameterLongDescription, 
				LSCreateCardParameterShortDescription, 
				LSCreateCardParameterLongDescription, 
				LSCreateClientFormParameterShortDescription, 
				LSCreateClientFormParameterLongDescription, 
				LSSupportLocalAccountParameterShortDescription, 
				LSSupportLocalAccountParameterLongDescription, 
				LSSupportGlobalAccountParameterShortDescription, 
				LSSupportGlobalAccountParameterLongDescription, 
				LSSupportCurrencyConvertationParameterShortDescription, 
				LSSupportCurrencyConvertationParameterLongDescription, 
				LSSupportOpenCloseAccountParameterShortDescription, 
				LSSupportOpenCloseAccountParameterLongDescription, 
				LSPrintRefundChargeReceiptDepositCloseParameterShortDescription, 
				LSPrintRefundChargeReceiptDepositCloseParameterLongDescription, 
				LSCloseGlobalDepositAccountInClosedLoopParameterShortDescription, 
				LSCloseGlobalDepositAccountInClosedLoopParameterLongDescription, 
				UseProcessingPaymentParameterShortDescription, 
				UseProcessingPaymentParameterLongDescription, 
				LSUseClosedLoopParameterShortDescription, 
				LSUseClosedLoopParameterLongDescription, 
				LSUseClientParameterShortDescription, 
				LSUseClientParameterLongDescription, 
				LSUseAccountParameterShortDescription, 
				LSUseAccountParameterLongDescription,
				LSGetPawningParameterShortDescription,
				LSGetPawningParameterLongDescription,
				LSLocalCreateClientParameterShortDescription, 
				LSLocalCreateClientParameterLongDescription, 
				LSLocalCreateCardParameterShortDescription, 
				LSLocalCreateCardParameterLongDescription, 
				LSLocalCreateClientFormParameterShortDescription, 
				LSLocalCreateClientFormParameterLongDescription, 
				DoNotShowItemInfoForZeroWeightTypeParameterShortDescription, 
				DoNotShowItemInfoForZeroWeightTypeParameterLongDescription, 
				FilledFormColorListItemText, 
				UseDuplicationBarcodeParameterShortDescription, 
				UseDuplicationBarcodeParameterLongDescription, 
				RoundDiscountToCountParameterShortDescription, 
				RoundDiscountToCountParameterLongDescription, 
				PrintExtDataPostponedReceiptParameterShortDescription, 
				PrintExtDataPostponedReceiptParameterLongDescription, 
				JoinWeightReceiptItemsParameterShortDescription, 
				JoinWeightReceiptItemsParameterLongDescription, 
				BlockPaymentTypesForNoPaymentCardParameterShortDescription, 
				BlockPaymentTypesForNoPaymentCardParameterLongDescription, 
				ErrorFormColorListItemText, 
				PrintBarcodePostponedReceiptOnSecondaryParameterShortDescription, 
				PrintBarcodePostponedReceiptOnSecondaryParameterLongDescription, 
				PaymenTypeLogicalsGroupName, 
				/// <summary>
				/// The fast-key group names from here to NameOf45GroupOfFastKeys are single members
				/// that each take the next number in turn. Inserting or removing one moves every
				/// member after it until the 3600 pin.
				/// </summary>
				NameOfFirstGroupOfFastKeys, 
				NameOfSecondGroupOfFastKeys, 
				NameOfThirdGroupOfFastKeys, 
				NameOfFourthGroupOfFastKeys, 
				NameOfFifthGroupOfFastKeys, 
				NameOfSixthGroupOfFastKeys, 
				NameOfSeventhGroupOfFastKeys, 
				NameOfEighthGroupOfFastKeys, 
				NameOfNinthGroupOfFastKeys, 
				NameOfTenthGroupOfFastKeys, 
				NameOfEleventhGroupOfFastKeys, 
				NameOfTwelfthGroupOfFastKeys, 
				NameOfThirteenthGroupOfFastKeys, 
				NameOfFourteenthGroupOfFastKeys, 
				NameOfFifteenthGroupOfFastKeys, 
				NameOfSixteenthGroupOfFastKeys, 
				NameOfSeventeenthGroupOfFastKeys, 
				NameOfEighteenthGroupOfFastKeys, 
				NameOfNineteenthGroupOfFastKeys, 
				NameOfTwentiethGroupOfFastKeys, 
				NameOfTwentyFirstGroupOfFastKeys, 
				NameOfTwentySecondGroupOfFastKeys, 
				NameOfTwentyThirdGroupOfFastKeys, 
				NameOfTwentyFourthGroupOfFastKeys, 
				NameOfTwentyFifthGroupOfFastKeys, 
				NameOfTwentySixthGroupOfFastKeys, 
				NameOfTwentySeventhGroupOfFastKeys, 
				NameOfTwentyEighthGroupOfFastKeys, 
				NameOfTwentyNinthGroupOfFastKeys, 
				NameOfThirtiethGroupOfFastKeys, 
				NameOfThirtyFirstGroupOfFastKeys, 
				NameOfThirtySecondGroupOfFastKeys, 
				NameOfThirtyThirdGroupOfFastKeys, 
				NameOfThirtyFourthGroupOfFastKeys, 
				NameOfThirtyFifthGroupOfFastKeys, 
				NameOfThirtySixthGroupOfFastKeys, 
				NameOfThirtySeventhGroupOfFastKeys, 
				NameOfThirtyEighthGroupOfFastKeys, 
				NameOfFortiethGroupOfFastKeys, 
				NameOfFortyFirstGroupOfFastKeys, 
				NameOfFortySecondGroupOfFastKeys, 
				NameOfFortyThirdGroupOfFastKeys, 
				NameOf44GroupOfFastKeys, 
				NameOf45GroupOfFastKeys, 
				ShowClientAccountsInfoFastKeyShortDescription, 
				ShowClientAccountsInfoFastKeyLongDescription, 
				PCashDeskCalcViewChangeFastKeyShortDescription, 
				PCashDeskCalcViewChangeLongDescription, 
				PCashDeskCalcSignedFastKeyShortDescription, 
				PCashDeskCalcSignedFastKeyLongDescription, 
				SumBonusParameterShortDescription, 
				SumBonusParameterLongDescription, 
				NameOf46GroupOfFastKeys, 
				FindArticleExtFastKeyShortDescription, 
				FindArticleExtFastKeyLongDescription, 
				CalcReceipDiscForOfferChangePrcLevelParameterShortDescription, 
				CalcReceipDiscForOfferChangePrcLevelParameterLongDescription, 
				IgnoreDiscountForAdditionalArtParameterShortDescription, 
				IgnoreDiscountForAdditionalArtParameterLongDescription, 
				PrintPackNameParameterShortDescription, 
				PrintPackNameParameterLongDescription, 
				FindPackFastKeyShortDescription, 
				FindPackFastKeyLongDescription, 
				NameOf47GroupOfFastKeys, 
				/// <summary>
				/// Pinned to 3600. The members up to the next pin run 3600–3611:
				/// InputFiltersLogicalsGroupName is 3601 and
				/// PrintAdditionalInfoParameterLongDescription 3611, so 3612–3699 stay unused.
				/// Adding members above this pin shifts only those between the 3000 base and here;
				/// it never moves this one, but it can push the last of them up to 3600.
				/// </summary>
				ThereIsThisCombinationMessageText = 3600, 
				InputFiltersLogicalsGroupName, 
				CheckTypesLogicalsGroupName, 
				RestaurantsLogicalsGroupName, 
				PrintReceiptBarcodeParameterShortDescription, 
				PrintReceiptBarcodeParameterLongDescription, 
				PrintCardPaymentInfoParameterShortDescription, 
				PrintCardPaymentInfoParameterLongDescription, 
				PrintBonusPaymentSumParameterShortDescription, 
				PrintBonusPaymentSumParameterLongDescription, 
				PrintAdditionalInfoParameterShortDescription, 
				PrintAdditionalInfoParameterLongDescription, 
				/// <summary>
				/// Pinned to 3700. Counting one number per member from here puts
				/// UseCreditPaymentParameterLongDescription at 3713,
				/// UseRestaurantsParameterShortDescription at 3724 and
				/// JoinWithMainOrderParameterShortDescription at 3933.
				/// </summary>
				UsePostponedReceiptParameterShortDescription = 3700, 
				UsePostponedReceiptParameterLongDescription, 
				PostponedReceiptTimeParameterShortDescription, 
				PostponedReceiptTimeParameterLongDescription, 
				UseAvansReceiptParameterShortDescription, 
				UseAvansReceiptParameterLongDescription, 
				UseFindAvansReceiptParameterShortDescription, 
				UseFindAvansReceiptParameterLongDescription, 
				UseSaleReceiptParameterShortDescription, 
				UseSaleReceiptParameterLongDescription, 
				UseRefundReceiptParameterShortDescription, 
				UseRefundReceiptParameterLongDescription, 
				UseCreditPaymentParameterShortDescription, 
				UseCreditPaymentParameterLongDescription, 
				UnknownSysLogProfileTypeMessageText, 
				SurveillanceSystemsListPrismaItemDescription, 
				SurveillanceSystemsListG2ItemDescription, 
				PrismaIpAddressParamDescriptionText, 
				PrismaPortParamDescriptionText, 
				G2IpAddressParamDescriptionText, 
				G2PortParamDescriptionText, 
				FillPrismaIpAddressFieldMessageText, 
				FillPrismaPortNumberFiledMessageText, 
				PrismaPortNumberHasWrongSymbolsMessageText, 
				FillG2IpAddressFieldMessageText, 
				FillG2PortNumberFiledMessageText, 
				G2PortNumberHasWrongSymbolsMessageText, 
				G2ProtocolVersionParamDescriptionText, 
				PosIntellectIpAddressParamDescriptionText, 
				PosIntellectPortParamDescriptionText, 
				SurveillanceSystemsListPostIntellectItemDescription, 
				/// <summary>
				/// UseRestaurantsParameterShortDescription is 3724 by the count from 3700, and its
				/// long partner is 3725.
				/// </summary>
				UseRestaurantsParameterShortDescription, 
				UseRestaurantsParameterLongDescription, 
				UseRestaurantsAsFastFoodParameterShortDescription, 
				UseRestaurantsAsFastFoodParameterLongDescription, 
				UseSecondaryPrinterParameterShortDescription, 
				UseSecondaryPrinterParameterLongDescription, 
				HideWindowHeaderParameterShortDescription, 
				HideWindowHeaderParameterLongDescription, 
				HideButtonOnWindowHeaderParameterShortDescription, 
				HideButtonOnWindowHeaderParameterLongDescription, 
				UseTouchScreenParameterShortDescription, 
				UseTouchScreenParameterLongDescription, 
				ShowArtCodeInFastFoodParameterShortDescription, 
				ShowArtCodeInFastFoodParameterLongDescription, 
				UseExtGrpParameterShortDescription, 
				UseExtGrpParameterLongDescription, 
				RightIndentForTouchScreenParameterShortDescription, 
				RightIndentForTouchScreenParameterLongDescription, 
				ExtButtonWidthForTouchScreenParameterShortDescription, 
				ExtButtonWidthForTouchScreenParameterLongDescription, 
				/// <summary>
				/// BankTermPaymentOkFastKeyShortDescription counts to 3744 from the 3700 pin, and
				/// the hall and restaurant fast-key pairs follow.
				/// </summary>
				BankTermPaymentOkFastKeyShortDescription, 
				BankTermPaymentOkFastKeyLongDescription, 
				HallChoiseCancelFastKeyShortDescription, 
				HallChoiseCancelFastKeyLongDescription, 
				HallChoiseUpFastKeyShortDescription, 
				HallChoiseUpFastKeyLongDescription, 
				HallChoiseDownFastKeyShortDescription, 
				HallChoiseDownFastKeyLongDescription, 
				RestaurantEnterFastKeyShortDescription, 
				RestaurantEnterFastKeyLongDescription, 
				HallCancelFastKeyShortDescription, 
				HallCancelFastKeyLongDescription, 
				HallFindFastKeyShortDescription, 
				HallFindFastKeyLongDescription, 
				RReceiptBodyScrollUpFastKeyShortDescription, 
				RReceiptBodyScrollUpFastKeyLongDescription, 
				RReceiptBodyScrollDownFastKeyShortDescription, 
				RReceiptBodyScrollDownFastKeyLongDescription, 
				RReceiptBodyGoToRootFastKeyShortDescription, 
				RReceiptBodyGoToRootFastKeyLongDescription, 
				RReceiptBodyGoToParentFastKeyShortDescription, 
				RReceiptBodyGoToParentFastKeyLongDescription, 
				RReceiptBodyChangePlaceFastKeyShortDescription, 
				RReceiptBodyChangePlaceFastKeyLongDescription, 
				RReceiptBodyCancelItemFastKeyShortDescription, 
				RReceiptBodyCancelItemFastKeyLongDescription, 
				ExtReportEnterFastKeyShortDescription, 
				ExtReportEnterFastKeyLongDescription, 
				ExtReportOkFastKeyShortDescription, 
				ExtReportOkFastKeyLongDescription, 
				ExtReportCancelFastKeyShortDescription, 
				ExtReportCancelFastKeyLongDescription, 
				ExtReportNextFastKeyShortDescription, 
				ExtReportNextFastKeyLongDescription, 
				ExtReportPreviousFastKeyShortDescription, 
				ExtReportPreviousFastKeyLongDescription, 
				WinCalculatorFastKeyShortDescription, 
				WinCalculatorFastKeyLongDescription, 
				PlaceSelectWidthParameterShortDescription, 
				PlaceSelectWidthParameterLongDescription, 
				UseGuestCountParameterShortDescription, 
				UseGuestCountParameterLongDescription, 
				NotCashOutForWorkDayEndParameterShortDescription, 
				NotCashOutForWorkDayEndParameterLongDescription, 
				UpdatePlaceStatusTimeParameterShortDescription, 
				UpdatePlaceStatusTimeParameterLongDescription, 
				PrintSRecNumParameterShortDescription, 
				PrintSRecNumParameterLongDescription, 
				HidePaymentInOrdersParameterShortDescription, 
				HidePaymentInOrdersParameterLongDescription, 
				/// <summary>
				/// The Orders fast-key texts start here at 3794. Each pair keeps the
				/// short-then-long order.
				/// </summary>
				OrdersCancelShortDescription, 
				OrdersCancelLongDescription, 
				OrdersNextOrderShortDescription, 
				OrdersNextOrderLongDescription, 
				OrdersPreviousOrderShortDescription, 
				OrdersPreviousOrderLongDescription, 
				OrdersShowReceiptShortDescription, 
				OrdersShowReceiptLongDescription, 
				ReceiptBodySaveOrderShortDescription, 
				ReceiptBodySaveOrderLongDescription, 
				OrdersNewReceiptShortDescription, 
				OrdersNewReceiptLongDescription, 
				OrdersPrintOrderShortDescription, 
				OrdersPrintOrderLongDescription, 
				OrdersReleasePrintFlagShortDescription, 
				OrdersReleasePrintFlagLongDescription, 
				OrdersCancelReceiptShortDescription, 
				OrdersCancelReceiptLongDescription, 
				OrdersCancelReceiptDiscountShortDescription, 
				OrdersCancelReceiptDiscountLongDescription, 
				OrdersSetGuestCountShortDescription, 
				OrdersSetGuestCountLongDescription, 
				OrdersSetWaiterShortDescription, 
				OrdersSetWaiterLongDescription, 
				OrdersJoinOrdersShortDescription, 
				OrdersJoinOrdersLongDescription, 
				OrdersMoveOrderShortDescription, 
				OrdersMoveOrderLongDescription, 
				OrdersDevideOrderShortDescription, 
				OrdersDevideOrderLongDescription, 
				DevideOrderOkShortDescription, 
				DevideOrderOkLongDescription, 
				DevideOrderCancelShortDescription, 
				DevideOrderCancelLongDescription, 
				DevideOrderSetGuestCountShortDescription, 
				DevideOrderSetGuestCountLongDescription, 
				DevideOrderSetNewGuestCountShortDescription, 
				DevideOrderSetNewGuestCountLongDescription, 
				DevideOrderOldNewShortDescription, 
				DevideOrderOldNewLongDescription, 
				DevideOrderOldNewAllShortDescription, 
				DevideOrderOldNewAllLongDescription, 
				DevideOrderNewOldShortDescription, 
				DevideOrderNewOldLongDescription, 
				DevideOrderNewOldAllShortDescription, 
				DevideOrderNewOldAllLongDescription, 
				HallReleaseBlockingPlaceShortDescription, 
				HallReleaseBlockingPlaceLongDescription, 
				AdministrationPerformanceShortDescription, 
				AdministrationPerformanceLongDescription, 
				PerformanceOkShortDescription, 
				PerformanceOkLongDescription, 
				PreviousCancelOrderReasonShortDescription, 
				PreviousCancelOrderReasonLongDescription, 
				NextCancelOrderReasonShortDescription, 
				NextCancelOrderReasonLongDescription, 
				CancelOrderReasonOKShortDescription, 
				CancelOrderReasonOKLongDescription, 
				CancelOrderReasonCancelShortDescription, 
				CancelOrderReasonCancelLongDescription, 
				DevideOrderNextOldShortDescription, 
				DevideOrderNextOldLongDescription, 
				DevideOrderPreviousOldShortDescription, 
				DevideOrderPreviousOldLongDescription, 
				DevideOrderNextNewShortDescription, 
				DevideOrderNextNewLongDescription, 
				DevideOrderPreviousNewShortDescription, 
				DevideOrderPreviousNewLongDescription, 
				HideWorkDayInfoParameterShortDescription, 
				HideWorkDayInfoParameterLongDescription, 
				AutoControlWorkDayParameterShortDescription, 
				AutoControlWorkDayParameterLongDescription, 
				OrdersManualDiscountShortDescription, 
				OrdersManualDiscountLongDescription, 
				ConfirmBottomLineMessageFastKeyShortDescription, 
				ConfirmBottomLineMessageFastKeyLongDescription,
				/// <summary>
				/// BirthdayMessageItemDescription is a single member at 3870, so the
				/// ShowAllPackInFindArt pair after it starts on an odd number, 3871.
				/// </summary>
				BirthdayMessageItemDescription,
				ShowAllPackInFindArtParameterShortDescription,
				ShowAllPackInFindArtParameterLongDescription,
				NoPrintNoPriceItemOnOrderParameterShortDescription,
				NoPrintNoPriceItemOnOrderParameterLongDescription,
				NoPrintNoQuantityItemOnOrderParameterShortDescription,
				NoPrintNoQuantityItemOnOrderParameterLongDescription,
				ShowPlaceNameParameterShortDescription,
				ShowPlaceNameParameterLongDescription,
				ShowOnlyDefalultPackOnTouchScreenParameterShortDescription,
				ShowOnlyDefalultPackOnTouchScreenParameterLongDescription,
				ShowErrorForOfflineParameterShortDescription,
				ShowErrorForOfflineParameterLongDescription,
				PrintOnlyNoArticleFonSecondaryParameterShortDescription,
				PrintOnlyNoArticleFonSecondaryParameterLongDescription,
				MessageFormOkShortDescription,
				MessageFormOkLongDescription,
				MessageFormYesShortDescription,
				MessageFormYesLongDescription,
				MessageFormNoShortDescription,
				MessageFormNoLongDescription,
				/// <summary>
				/// The three account-type short descriptions and the four time-out short
				/// descriptions below have no long partners, so each takes just one number.
				/// </summary>
				LSMainAccountTypeParameterShortDescription,
				LSBonusAccountTypeParameterShortDescription,
				LSPawningAccountTypeShortDescription,
				ShowClientBonusSumOnPaymentParameterShortDescription,
				ShowClientBonusSumOnPaymentParameterLongDescription,
				ShowMessageForSlotMovingParameterShortDescription,
				ShowMessageForSlotMovingParameterLongDescription,
				PCServerTimeOutParameterShortDescription,
				AppServerTimeOutParameterShortDescription,
				DataServerTimeOutParameterShortDescription,
				PrintServiceTimeOutParameterShortDescription,
				JoinOrderItemsParameterShortDescription,
				JoinOrderItemsParameterLongDescription,
				WinBeepParameterShortDescription,
				WinBeepParameterLongDescription,
				SysBeepParameterShortDescription,
				SysBeepParameterLongDescription,
				PrintCashIOForNoFiscalReceiptParameterShortDescription,
				PrintCashIOForNoFiscalReceiptParameterLongDescription,
				ShowPrintOrderBeforePaymentShortDescription,
				ShowPrintOrderBeforePaymentLongDescription,
				NoPrintTotalFiscalItemForSecondaryShortDescription,
				NoPrintTotalFiscalItemForSecondaryLongDescription,
				CalcBonusSumForAllCurrencyShortDescription,
				CalcBonusSumForAllCurrencyLongDescription,
				CheckSendedRecordsBeforeCloseParameterShortDescription,
				CheckSendedRecordsBeforeCloseParameterLongDescription,
				ShowOrderListBeforePlaceEnterParameterShortDescription,
				ShowOrderListBeforePlaceEnterParameterLongDescription,
				PrintSchemeIdParameterShortDescription,
				ExtGrpIdParameterShortDescription,
				UseRestaurantSelfServiceParameterShortDescription,
				UseRestaurantSelfServiceParameterLongDescription,
				UseTentativeOrderParameterShortDescription,
				UseTentativeOrderParameterLongDescription,
				JoinWithMainOrderParameterShortDescription,
				/// <summary>
				/// Pinned to 3940. JoinWithMainOrderParameterShortDescription just before it counts
				/// to 3933, so this pair is not adjacent and 3934–3939 are unused. Counting resumes
				/// with RoundClientBonusSumOnPaymentParameterShortDescription at 3941.
				/// </summary>
				JoinWithMainOrderParameterLongDescription = 3940,
				RoundClientBonusSumOnPaymentParameterShortDescription,
				RoundClientBonusSumOnPaymentParameterLongDescription,
				ExtFindEnterOnStartParameterShortDescription,
				ExtFindEnterOnStartParameterLongDescription,
				ShowFiscalNoFiscalPaymentSumParameterShortDescription,
				ShowFiscalNoFiscalPaymentSumParameterLongDescription,
				/// <summary>
				/// MaxBonusSumForPaymentParameterShortDescription is a single member at 3947, so
				/// the FindArticleExtForm pairs after it start at 3948.
				/// </summary>
				MaxBonusSumForPaymentParameterShortDescription,
				FindArticleExtFormOkShortDescription, 
				FindArticleExtFormOkLongDescription,
				FindArticleExtFormNextPackShortDescription, 
				FindArticleExtFormNextPackLongDescription,
				FindArticleExtFormPreviosPackShortDescription,
				FindArticleExtFormPreviosPackLongDescription,
				FindArticleExtFormCancelShortDescription,
				FindArticleExtFormCancelLongDescription,
				BlockMultyPaymentBankTerminalParameterShortDescription,
				BlockMultyPaymentBankTerminalParameterLongDescription,
				BlockMultyPaymentBonusParameterShortDescription,
				BlockMultyPaymentBonusParameterLongDescription,
				UseRestBonusPaymentForReceiptParameterShortDescription,
				UseRestBonusPaymentForReceiptParameterLongDescription,
				/// <summary>
				/// RestBonusPaymentSumForReceiptParameterShortDescription is single at 3962.
				/// BlockMultyPaymentProcessing follows at 3963 and 3964.
				/// </summary>
				RestBonusPaymentSumForReceiptParameterShortDescription,
				BlockMultyPaymentProcessingParameterShortDescription,
				BlockMultyPaymentProcessingParameterLongDescription,
				FindArticleExtGlobalFastKeyShortDescription,
				FindArticleExtGlobalFastKeyLongDescription,
				AccountsInfoOKShortDescription,
				AccountsInfoOKLongDescription,
				AccountsInfoPrintShortDescription,
				AccountsInfoPrintLongDescription,
				AccountsInfoNextShortDescription,
				AccountsInfoNextLongDescription,
				AccountsInfoPreviosShortDescription,
				AccountsInfoPreviosLongDescription,
				/// <summary>
				/// Pinned to 3974. Counting from here, HallFindOrderLongDescription is 3975,
				/// TimeForForceCloseWorkDayParameterShortDescription 3992, and
				/// CashIOSecondaryPrinterParameterLongDescription ends at 3998, just under
				/// ClntGrpForm's base of 4000.
				/// </summary>
				HallFindOrderShortDescription = 3974,
				HallFindOrderLongDescription,
				HallMyOrdersShortDescription,
				HallMyOrdersLongDescription,
				RShowRecieptItemShortDescription,
				RShowRecieptItemLongDescription,
				RReceiptBodyGoToPlaceShortDescription,
				RReceiptBodyGoToPlaceLongDescription,
				UseFisicalDayEndForWorkDayStatusParameterShortDescription,
				UseFisicalDayEndForWorkDayStatusParameterLongDescription,
				BlockWorkingEndWorkDayParameterShortDescription,
				BlockWorkingEndWorkDayParameterLongDescription,
				ForceCloseWorkDayParameterShortDescription,
				ForceCloseWorkDayParameterLongDescription,
				/// <summary>
				/// TimeForForceCloseWorkDayParameterShortDescription (3992) and
				/// RoundAllSumValueParameterShortDescription (3993) are single members, so
				/// ReportPrintSavedSales takes 3994 and 3995.
				/// </summary>
				TimeForForceCloseWorkDayParameterShortDescription,
				RoundAllSumValueParameterShortDescription,
				ReportPrintSavedSalesFastKeyShortDescription, 
				ReportPrintSavedSalesFastKeyLongDescription,
				ReportUserPrinterReportFastKeyShortDescription,
				ReportUserPrinterReportFastKeyLongDescription,
				PasswordSymbolCountParameterShortDescription,
				OpenDrawerSecondaryPrinterParameterShortDescription,
				OpenDrawerSecondaryPrinterParameterLongDescription,
				CashIOSecondaryPrinterParameterShortDescription,
				CashIOSecondaryPrinterParameterLongDescription,
				/// <summary>
				/// Jumps to 30000. The ExtReceiptSystem fast-key pairs take 30000/30001 (previous),
				/// 30002/30003 (next), 30004/30005 (OK), 30006/30007 (cancel) and 30008/30009 (show
				/// image).
				/// </summary>
				PreviousChoiceExtReceiptSystemFastKeyShortDescription = 30000,
				PreviousChoiceExtReceiptSystemFastKeyLongDescription,
				NextChoiceExtReceiptSystemFastKeyShortDescription,
				NextChoiceExtReceiptSystemFastKeyLongDescription,
				ChoiceExtReceiptSystemOKFastKeyShortDescription,
				ChoiceExtReceiptSystemOKFastKeyLongDescription,
				ChoiceExtReceiptSystemCancelFastKeyShortDescription,
				ChoiceExtReceiptSystemCancelFastKeyLongDescription,
				ShowImageExtReceiptSystemFastKeyShortDescription,
				ShowImageExtReceiptSystemFastKeyLongDescription,				
				/// <summary>
				/// Drops back to 20001, so values in this enum do not rise in declaration order.
				/// This member is smaller than the 30000–30009 members declared just before it and
				/// larger than everything from the 3000 base through 3998. Code that sorts or
				/// range-checks these numbers must allow for that.
				/// </summary>
				DoNotShowCoinsParameterShortDescription = 20001,
				DoNotShowCoinsParameterLongDescription,
				HideInTrayParameterShortDescription,
				HideInTrayParameterLongDescription,
				RunRemoteControlParameterShortDescription,
				RunRemoteControlParameterLongDescription,
				/// <summary>
				/// ArtHotKeySetIdParameterShortDescription is single at 20007, so the
				/// ReceiptItemPack pairs start at 20008.
				/// </summary>
				ArtHotKeySetIdParameterShortDescription,
				ReceiptItemPackOkShortDescription,
				ReceiptItemPackOkLongDescription,
				ReceiptItemPackCancelShortDescription,
				ReceiptItemPackCancelLongDescription,
				ReceiptItemPackNextShortDescription,
				ReceiptItemPackNextLongDescription,
				ReceiptItemPackPreviousShortDescription,
				ReceiptItemPackPreviousLongDescription,
				ShowFindPackForAddingArtParameterShortDescription,
				ShowFindPackForAddingArtParameterLongDescription,
				ShowPackNameParameterShortDescription,
				ShowPackNameParameterLongDescription,
				ExtendedMenuBankTerminalFastKeyShortDescription,
				ExtendedMenuBankTerminalFastKeyLongDescription,
				/// <summary>
				/// From PrintPositionDiscountFromCheckDescription (20022) onward, many entries are
				/// single Description members rather than short/long pairs, each using one number.
				/// </summary>
				PrintPositionDiscountFromCheckDescription,
				PrintBarcodeFromGoodDescription,
				PrintFullGoodNameDescription,
				SynchronizationMinMoneyParameterShortDescription,
				SynchronizationMinMoneyParameterLongDescription,
				OilyPositionalDiscountDescription,
				RefundPartialPaymentDescription,
				PackNameAfterArtNameDescription,
				PackNameNewLineDescription,	
				PrintTotalCostItemFromDiscountDescription,
				SaveArtNameInSaleExtDescription,
				ConfirmSystemTimeDescription,
				SaveZReportNumberSaleExtDescription,
				RefundsOnePositionDescription,
				UseNulabelReceiptParameterDescription, 
				NulabelReceiptInMainFormFastKeyDescription, 
				SavePackNameInSaleExtDescription,
				/// <summary>
				/// Pairs written on one line still take two consecutive numbers: the short member
				/// first, the long one next.
				/// </summary>
				NulabelBodyOkFastKeyShortDescription, NulabelBodyOkFastKeyLongDescription, 
				NulabelBodyCancelFastKeyShortDescription, NulabelBodyCancelFastKeyLongDescription, 
				NameOf48GroupOfFastKeys, 
				NulabelOkFastKeyShortDescription, NulabelOkFastKeyLongDescription, 
				NulabelCancelFastKeyShortDescription, NulabelCancelFastKeyLongDescription, 
				/// <summary>
				/// NameOf49GroupOfFastKeys and RegistrationClientTheOpeningCheckDescription share a
				/// line but are two separate members with consecutive values.
				/// </summary>
				NameOf49GroupOfFastKeys, RegistrationClientTheOpeningCheckDescription,
				AdditionalCurrencyCodeDescription, UseMultiCurrencyPaymentDescription,
				PrintPriceAdditionalCurrencyDescription, PrintCopyFiscalReceiptDescription,
				PrintSignatureClientDescription, PrintArtCountDescription,
				PrintUseCurrencyRateDescription, NameOf50GroupOfFastKeys,
				MultyPaymentEnterFastKeyShortDescription, MultyPaymentEnterFastKeyLongDescription, 
				MultyPaymentCancelFastKeyShortDescription, MultyPaymentCancelFastKeyLongDescription, 
				MultyPaymentOkFastKeyShortDescription, MultyPaymentOkFastKeyLongDescription, 
				MultyPaymentNextCurFastKeyShortDescription, MultyPaymentNextCurFastKeyLongDescription, 
				MultyPaymentLastCurFastKeyShortDescription, MultyPaymentLastCurFastKeyLongDescription, 
				SynchronizationDecimalPlacesMoneyParameterShortDescription,
				SynchronizationDecimalPlacesMoneyParameterLongDescription,
				NameOf51GroupOfFastKeys,
				CashInMultyCurrencyFastKeyShortDescription, CashInMultyCurrencyFastKeyLongDescription, 
				CashOutMultyCurrencyFastKeyShortDescription, CashOutMultyCurrencyFastKeyLongDescription, 
				CashIoMultyCurrencyCancelFastKeyShortDescription, CashIoMultyCurrencyCancelFastKeyLongDescription, 
				NextCashIoMultyCurrencyReasonFastKeyShortDescription, NextCashIoMultyCurrencyReasonFastKeyLongDescription, 
				PreviousCashIoMultyCurrencyReasonFastKeyShortDescription, PreviousCashIoMultyCurrencyReasonFastKeyLongDescription,
				ChangeNulabelReasonFastKeyShortDescription, ChangeNulabelReasonFastKeyLongDescription, 
				NextNulabelReasonFastKeyShortDescription, NextNulabelReasonFastKeyLongDescription, 
				PreviousNulabelReasonFastKeyShortDescription, PreviousNulabelReasonFastKeyLongDescription,
				NulabelReasonOkFastKeyShortDescription, NulabelReasonOkFastKeyLongDescription, 
				NulabelReasonCancelFastKeyShortDescription, NulabelReasonCancelFastKeyLongDescription, 
				NameOf52GroupOfFastKeys,
				/// <summary>
				/// ArtPictureSizeDescription starts a run of single Description members that
				/// continues through the ReceiptBodyForm, CancelReceiptItemForm, FindArticleForm,
				/// AvansAcceptForm and AvansReceiptBodyForm column texts.
				/// </summary>
				ArtPictureSizeDescription,
				BlockMultyPaymentCardParameterDescription,
				BlockMultyPaymentExt1ParameterDescription,
				BlockMultyPaymentExt2ParameterDescription,
				BlockMultyPaymentExt3ParameterDescription,				
				FindRefundByRangeDateDescription,
				FindRefundByArtBarcodeDescription,
				CountDayDefaultFindRefundByRangeDateDescription,
				RefundCardPaymentToCashDescription,
				RefundCreditPaymentToCashDescription,
				RefundExt1PaymentToCashDescription,
				RefundExt2PaymentToCashDescription,
				RefundExt3PaymentToCashDescription,
				ReceiptBodyFormArtBarCodeDescription,
				ReceiptBodyFormArtCodeDescription,
				ReceiptBodyFormArtPriceDescription,
				ReceiptBodyFormArtCountDescription,
				ReceiptBodyFormArtUnitDescription,
				ReceiptBodyFormArtDiscDescription,
				ReceiptBodyFormArtCostDescription,
				CancelReceiptItemFormArtBarCodeDescription,
				CancelReceiptItemFormArtCodeDescription,
				CancelReceiptItemFormArtPriceDescription,
				CancelReceiptItemFormArtCountDescription,
				CancelReceiptItemFormArtUnitDescription,
				CancelReceiptItemFormArtCostDescription,
				FindArticleFormArtCodeDescription,
				FindArticleFormPackNameDescription,
				FindArticleFormArtPriceDescription,
				AvansAcceptFormArtPriceDescription,
				AvansAcceptFormArtCountDescription,
				AvansAcceptFormArtUnitDescription,
				AvansAcceptFormDescription,
				AvansReceiptBodyFormArtBarCodeDescription,
				AvansReceiptBodyFormArtCodeDescription,
				AvansReceiptBodyFormArtPriceDescription,
				AvansReceiptBodyFormArtCountDescription,
				AvansReceiptBodyFormAvansOutCountDescription,
				AvansReceiptBodyFormArtUnitDescription,
				AvansReceiptBodyFormArtDiscDescription,
				AvansReceiptBodyFormArtCostDescription,
				ChooseArticleFormDescription,
				/// <summary>
				/// Pinned to 20135, so the members after it continue 20136, 20137 and onward
				/// however many entries sit between it and the 20001 pin.
				/// ChooseArticleFormPackPriceDescription is 20136 and
				/// ChoosePostponedReceiptFormDateTimeDescription 20137. Inserting members before
				/// this pin can never move it, but can make the member just before it reach 20135.
				/// </summary>
				ChooseArticleFormPackNameDescription = 20135,
				ChooseArticleFormPackPriceDescription,
				ChoosePostponedReceiptFormDateTimeDescription,
				ChoosePostponedReceiptFormCashDeskIdDescription,	
				ChooseRefundFormRefundFRecNumberDescription,	
				ChooseRefundFormRefundCashDeskIdDescription,	
				ChooseRefundFormRefundSareaIdDescription,	
				ChooseRefundFormRefundDateDescription,
				ChooseRefundFormRefundTimeDescription,
				NulabelBodyFormArtBarCodeDescription,
				NulabelBodyFormArtCodeDescription,
				NulabelBodyFormArtPriceDescription,
				NulabelBodyFormArtCountDescription,
				NulabelBodyFormArtUnitDescription,
				NulabelBodyFormArtDiscDescription,
				NulabelBodyFormArtCostDescription,
				PerformanceFormPerfMeanTimeDescription,
				PerformanceFormPerfPerfMaxTimeDescription,
				PerformanceFormPerfPerfMinTimeDescription,
				PerformanceFormPerfPerfCountDescription,
				ReceiptItemPackFormArtPriceDescription,
				RefundBodyFormArtBarCodeDescription,
				RefundBodyFormArtCodeDescription,
				RefundBodyFormArtPriceDescription,
				RefundBodyFormArtCountDescription,
				RefundBodyFormAvansOutCountDescription,
				RefundBodyFormArtUnitDescription,
				RefundBodyFormArtDiscDescription,
				RefundBodyFormArtCostDescription,
				DevideOrderFormArtCountDescription,
				DevideOrderFormArtCostDescription,
				MyOrdersFormPlaceDescription,
				MyOrdersFormGuestDescription,
				MyOrdersFormOpenTimeDescription,
				MyOrdersFormPrintOrderDescription,
				NameMyOrdersFormDescription,
				NameOrderListFormDescription,
				OrderListFormOrderNumDescription,
				OrderListFormOpenTimeDescription,
				OrderListFormPrintOrderDescription,
				OrderListFormGuestDescription,
				OrderListFormReceiptSumDescription,
				OrdersFormItemWasServedUpTextDescription,
				OrdersFormArtCodeDescription,
				OrdersFormArtPriceDescription,
				OrdersFormArtCountDescription,
				OrdersFormArtDiscDescription,
				OrdersFormArtCostDescription,
				RestaurantReceiptBodyFormArtCountDescription,
				RestaurantReceiptBodyFormArtCostDescription,
				/// <summary>
				/// ColumnSizeDinamicDescription is a single member. The ArtName column texts for
				/// each form follow one number apiece.
				/// </summary>
				ColumnSizeDinamicDescription,
				ReceiptBodyFormArtNameDescription,
				FindArticleFormArtNameDescription,
				ReceiptItemPackFormPackNameDescription,
				CancelReceiptItemFormArtNameDescription,
				NulabelBodyFormArtNameDescription,
				AvansAcceptFormArtNameDescription,
				AvansReceiptBodyFormArtNameDescription,
				ChooseArticleFormArtNameDescription,
				ChoosePostponedReceiptFormCashierNameDescription,
				ChooseRefundFormRefundSumDescription,
				PerformanceFormPerfNameDescription,
				RefundBodyFormArtNameDescription,
				DevideOrderFormArtNameDescription,
				MyOrdersFormReceiptSumDescription,
				OrderListFormWaiterNameDescription,
				OrdersFormArtNameDescription,
				RestaurantReceiptBodyFormArtNameDescription,
				PrintSavedSalesEndWorkDayDescription,
				ViewHelpPaymentFormTwoCurrencyDescription,
				PercentDiscountPrintParameterDescription,
				SetMaxDiscOfferParameterDescription,
				ChangeLanguageFastKeyShortDescription,
				ChangeLanguageFastKeyLongDescription,
				TaxCalculatedDescription,
				TaxSumPrintedFromItemDescription, 
				TaxIdNotPrintedDescription,
				PrintReceiptSumNotPositionDiscountDescription,
				SortReceiptDescPriceForDiscountDescription,
				SortReceiptAscPriceForDiscountDescription,
				OnlineCuponNotRemovedDescription,
				OnlineCuponRemovedNotUsedCuponDescription,
				OnlineCertificateRemovedUsedCertificateDescription,
				RecalculatePricesFromAdditionalCurrencyDescription,
				RequireEntryExchangeRatesWorkingDayDescription,
				/// <summary>
				/// NameOf53GroupOfFastKeys is single, and the EntryExchangeRates pairs after it
				/// each take two consecutive numbers.
				/// </summary>
				NameOf53GroupOfFastKeys, 
				EntryExchangeRatesOkFastKeyShortDescription, EntryExchangeRatesOkFastKeyLongDescription,
				EntryExchangeRatesCancelFastKeyShortDescription, EntryExchangeRatesCancelFastKeyLongDescription,
				EntryExchangeRatesNextFastKeyShortDescription, EntryExchangeRatesNextFastKeyLongDescription,
				EntryExchangeRatesLastFastKeyShortDescription, EntryExchangeRatesLastFastKeyLongDescription,
				RegistrationPassportDataOpeningCheckDescription,
				RegistrationDepartureDirectionOpeningCheckDescription,
				NameOf54GroupOfFastKeys,
				ReceiptSalesExtParamsOkFastKeyShortDescription, ReceiptSalesExtParamsOkFastKeyLongDescription,
				ReceiptSalesExtParamsCancelFastKeyShortDescription, ReceiptSalesExtParamsCancelFastKeyLongDescription,
				ReceiptSalesExtParamsNextFastKeyShortDescription, ReceiptSalesExtParamsNextFastKeyLongDescription,
				ReceiptSalesExtParamsLastFastKeyShortDescription, ReceiptSalesExtParamsLastFastKeyLongDescription,
				/// <summary>
				/// UseMaxBonusProcentItemDescription and MaxBonusProcentItemDescription are two
				/// single members with consecutive values, not a short/long pair.
				/// </summary>
				UseMaxBonusProcentItemDescription,
				MaxBonusProcentItemDescription,
				CashPvgNumericalParameterMoreMessageText,
				PrintPassportDataCheckDescription,
				PrintDepartureDirectionCheckDescription,
				RefundBodyClearDiscountFastKeyShortDescription, RefundBodyClearDiscountFastKeyLongDescription,
				RefundBodySetPriceFastKeyShortDescription, RefundBodySetPriceFastKeyLongDescription,
				ViewPriceAdditionalCurrencyDescription,
				SaveClientNameInSaleExtDescription,
				ReceiptBodyFormArtPriceAdditionalCurrencyDescription,
				FindArticleFormArtPriceAdditionalCurrencyDescription,
				CancelReceiptItemFormArtPriceAdditionalCurrencyDescription,
				ChooseArticleFormPackPriceAdditionalCurrencyDescription,
				ReceiptItemPackFormArtPriceAdditionalCurrencyDescription,
				ShowItemInfoForNeedQtyEnterDescription,
				FindPostponedReceiptFromCashierNameDescription,
				ShowPostponedReceiptFromSareaIdDescription,
				ShowCancelButtonPostponedReceiptDescription,
				CancelPostponedReceiptFastKeyShortDescription, CancelPostponedReceiptFastKeyLongDescription,
				IsRefundEnterPaymentTypeDescription,
				/// <summary>
				/// The AdditionalMonitor settings are single members, eight in a row.
				/// </summary>
				AdditionalMonitorWidthReceiptDescription,
				AdditionalMonitorHeigthLogoDescription,
				AdditionalMonitorFontReceiptIfoDescription,
				AdditionalMonitorFontClientInfoDescription,
				AdditionalMonitorFontTotalInfoDescription,
				AdditionalMonitorShowClntSumDescription,
				AdditionalMonitorShowClntBonusSumDescription,
				AdditionalMonitorRecieptTotalsCountLinesDescription,
				UseChooseArticleInPanelDescription,
				ChooseArticleInPanelFastKeyShortDescription, ChooseArticleInPanelFastKeyLongDescription,
				CloseChooseArticlePanelDescription,
				ChooseArticlePanelButtonWidthDescription,
				ChooseArticlePanelButtonHeigthDescription,
				LoadExtReceiptFastKeyShortDescription, LoadExtReceiptFastKeyLongDescription,
				/// <summary>
				/// NameOf55GroupOfFastKeys and NameOf56GroupOfFastKeys are consecutive singles
				/// placed after the LoadExtReceipt pair.
				/// </summary>
				NameOf55GroupOfFastKeys,
				NameOf56GroupOfFastKeys,
				ShowPrintReceiptWarrantyFastKeyShortDescription, ShowPrintReceiptWarrantyFastKeyLongDescription,
				ShowIsPrintReceiptFastKeyShortDescription, ShowIsPrintReceiptFastKeyLongDescription,
				RegistrationDirectionOpeningCheckDescription,
				ReceiptSalesExtParamsNextParamValueFastKeyShortDescription, ReceiptSalesExtParamsNextParamValueFastKeyLongDescription,
				/// <summary>
				/// The last member of the enum. A new entry appended after it takes the next number
				/// after it, and no existing value changes.
				/// </summary>
				ReceiptSalesExtParamsPreviousParamsFastKeyShortDescription, ReceiptSalesExtParamsPreviousParamsFastKeyLongDescription
			}
			/// <summary>
			/// Runs 1550–1561. SareaNameHeaderText is 1554, and the two name-clash texts (1558,
			/// 1559) come before the two key-clash texts (1560, 1561).
			/// </summary>
			public enum UpdateCashierForm
			{
				AddCashierRecordMessageText = 1550, ModifyCashierRecordMessageText, 
				RestoreCashierRecordMessageText, ApplicationErrorMessageText_NOTUSED, 
				SareaNameHeaderText, CashierNameFieldIsEmptyMessageText, CashierKeyFieldIsEmptyMessageText, 
				CashierGrpWasNotChoosedMessageText, CashierWithThatNameAlreadyIsInDbMessageText, 
				CashierWithThatNameAlreadyIsInDbMessageText1, CashierWithThatKeyAlreadyIsInDbMessageText, 
				CashierWithThatKeyAlreadyIsInDbMessageText1
			}
			/// <summary>
			/// Starts at 2500. Six form messages take 2500–2505, then the permission texts come in
			/// ShortDescription/LongDescription pairs: ExitCash at 2506/2507, ExitIfOpenReceipt at
			/// 2508/2509. Every short member in that run is even, up to the explicit 2700 below.
			/// </summary>
			public enum UpdateCashierGrpForm
			{
				AddCashierGrpRecordMessageText = 2500, ModifyCashierGrpRecordMessageText, 
				ApplicationErrorMessageText_NOTUSED, CashierGrpNameFieldIsEmptyMessageText, 
				CashierGrpWithThatNameAlreadyIsInDbMessageText1, CashierGrpWithThatNameAlreadyIsInDbMessageText2,
				ExitCashPermissionShortDescription, ExitCashPermissionLongDescription, 
				ExitIfOpenReceiptPermissionShortDescription, ExitIfOpenReceiptPermissionLongDescription, 
				AddArtPermissionShortDescription, AddArtPermissionLongDescription, 
				PaymentNoFiscalShortDescription, PaymentNoFiscalLongDescription, 
				OpenReceiptPermissionShortDescription, OpenReceiptPermissionLongDescription,
				MoveSlotPermissionShortDescription, MoveSlotPermissionLongDescription, 
				EnterReceiptBodyPermissionShortDescription, EnterReceiptBodyPermissionLongDescription, 
				CancelReceiptItemPermissionShortDescription, CancelReceiptItemPermissionLongDescription, 
				EnterReceiptPaymentModePermissionShortDescription, EnterReceiptPaymentModePermissionLongDescription, 
				ExitReceiptPaymentModePermissionShortDescription, ExitReceiptPaymentModePermissionLongDescription, 
				PaymentCashPermissionShortDescription, PaymentCashPermissionLongDescription, 
				PaymentCardPermissionShortDescription, PaymentCardPermissionLongDescription, 
				PaymentBonusPermissionShortDescription, PaymentBonusPermissionLongDescription, 
				PaymentTypeChangePermissionShortDescription, PaymentTypeChangePermissionLongDescription, 
				PaymentQuestionOkPermissionShortDescription, PaymentQuestionOkPermissionLongDescription, 
				PaymentQuestionCancelPermissionShortDescription, PaymentQuestionCancelPermissionLongDescription, 
				PaymentQuestionRepeatPermissionShortDescription, PaymentQuestionRepeatPermissionLongDescription, 
				ExitReceiptBodyPermissionShortDescription, ExitReceiptBodyPermissionLongDescription,
				CancelPaymentCashPermissionShortDescription, CancelPaymentCashPermissionLongDescription, 
				CancelPaymentCardPermissionShortDescription, CancelPaymentCardPermissionLongDescription, 
				CancelPaymentBonusPermissionShortDescription, CancelPaymentBonusPermissionLongDescription, 
				CancelReceiptPermissionShortDescription, CancelReceiptPermissionLongDescription, 
				DecreaseWeightQuantityPermissionShortDescription, DecreaseWeightQuantityPermissionLongDescription, 
				DecreaseNoWeightQuantityPermissionShortDescription, DecreaseNoWeightQuantityPermissionLongDescription, 
				DecreasePartialQuantityPermissionShortDescription, DecreasePartialQuantityPermissionLongDescription, 
				IncreaseWeightQuantityPermissionShortDescription, IncreaseWeightQuantityPermissionLongDescription, 
				IncreaseNoWeightQuantityPermissionShortDescription, IncreaseNoWeightQuantityPermissionLongDescription, 
				IncreasePartialQuantityPermissionShortDescription, IncreasePartialQuantityPermissionLongDescription,
				OpenAllCashierSessionPermissionShortDescription, OpenAllCashierSessionPermissionLongDescription, 
				OpenSessionPermissionShortDescription, OpenSessionPermissionLongDescription, 
				CloseSessionPermissionShortDescription, CloseSessionPermissionLongDescription, 
				CloseWorkDayPermissionShortDescription, CloseWorkDayPermissionLongDescription, 
				SetSettingsPermissionShortDescription, SetSettingsPermissionLongDescription, 
				PrintTestReceiptPermissionShortDescription, PrintTestReceiptPermissionLongDescription, 
				CashInPermissionShortDescription, CashInPermissionLongDescription, 
				CashOutPermissionShortDescription, CashOutPermissionLongDescription, 
				OpenCashBoxPermissionShortDescription, OpenCashBoxPermissionLongDescription,
				EnterExtendedMenuPermissionShortDescription, EnterExtendedMenuPermissionLongDescription, 
				EnterCashierMenuPermissionShortDescription, EnterCashierMenuPermissionLongDescription, 
				EnterPrinterMenuPermissionShortDescription, EnterPrinterMenuPermissionLongDescription, 
				EnterReportMenuPermissionShortDescription, EnterReportMenuPermissionLongDescription, 
				EnterAdminMenuPermissionShortDescription, EnterAdminMenuPermissionLongDescription, 
				ReportPrintXPermissionShortDescription, ReportPrintXPermissionLongDescription, 
				ReportPrintZByNumberPermissionShortDescription, ReportPrintZByNumberPermissionLongDescription, 
				ReportPrintZByDatePermissionShortDescription, ReportPrintZByDatePermissionLongDescription, 
				ReportPrintXByArticlePermissionShortDescription, ReportPrintXByArticlePermissionLongDescription, 
				ReportPrintZPermissionShortDescription, ReportPrintZPermissionLongDescription, 
				PrintCopyReceiptPermissionShortDescription, PrintCopyReceiptPermissionLongDescription, 
				FindRefundEnterPermissionShortDescription, FindRefundEnterPermissionLongDescription, 
				RefundReceiptSetCountPermissionShortDescription, RefundReceiptSetCountPermissionLongDescription, 
				RefundReceiptSetAllCountPermissionShortDescription, RefundReceiptSetAllCountPermissionLongDescription, 
				RefundReceiptClearAllCountPermissionShortDescription, RefundReceiptClearAllCountPermissionLongDescription, 
				RefundReasonChangePermissionShortDescription, RefundReasonChangePermissionLongDescription, 
				RefundReasonEnterPermissionShortDescription, RefundReasonEnterPermissionLongDescription, 
				RefundBodyEnterPermissionShortDescription, RefundBodyEnterPermissionLongDescription, 
				OpenRefundReceiptPermissionShortDescription, OpenRefundReceiptPermissionLongDescription, 
				OpenCopyReceiptPermissionShortDescription, OpenCopyReceiptPermissionLongDescription, 
				EnterRefundReceiptPaymentModePermissionShortDescription, 
				EnterRefundReceiptPaymentModePermissionLongDescription, 
				PaymentRefundReceiptCashPermissionShortDescription, PaymentRefundReceiptCashPermissionLongDescription, 
				ChooseRefundEnterPermissionShortDescription, ChooseRefundEnterPermissionLongDescription, 
				CancelReceiptItemEnterPermissionShortDescription, CancelReceiptItemEnterPermissionLongDescription, 
				AddDiscountCardPermissionShortDescription, AddDiscountCardPermissionLongDescription,
				CancelReceiptDiscountPermissionShortDescription, CancelReceiptDiscountPermissionLongDescription, 
				FindArticleEnterPermissionShortDescription, FindArticleEnterPermissionLongDescription, 
				PaymentRefundReceiptCardPermissionShortDescription, PaymentRefundReceiptCardPermissionLongDescription, 
				PaymentRefundReceiptBonusPermissionShortDescription, PaymentRefundReceiptBonusPermissionLongDescription, 
				ExitRefundReceiptBodyPermissionShortDescription, ExitRefundReceiptBodyPermissionLongDescription, 
				SynchronizationPrinterTaxPermissionShortDescription, 
				SynchronizationPrinterTaxPermissionLongDescription, 
				SynchronizationPrinterTimePermissionShortDescription, 
				SynchronizationPrinterTimePermissionLongDescription, 
				ReceiptManualDiscountPermissionShortDescription, 
				ReceiptManualDiscountPermissionLongDescription, 
				ReceiptItemManualDiscountPermissionShortDescription, 
				ReceiptItemManualDiscountPermissionLongDescription, 
				ReceiptManualDiscountEnterPermissionShortDescription, 
				ReceiptManualDiscountEnterPermissionLongDescription, 
				ReceiptItemManualDiscountEnterPermissionShortDescription, 
				ReceiptItemManualDiscountEnterPermissionLongDescription, 
				ReceiptManualDiscountInputEnterPermissionShortDescription, 
				ReceiptManualDiscountInputEnterPermissionLongDescription, 
				ReceiptItemManualDiscountInputEnterPermissionShortDescription, 
				ReceiptItemManualDiscountInputEnterPermissionLongDescription, 
				CancelReceiptItemManualDiscountPermissionShortDescription, 
				CancelReceiptItemManualDiscountPermissionLongDescription, 
				ChoiceBankTerminalEnterPermissionShortDescription, 
				ChoiceBankTerminalEnterPermissionLongDescription, 
				ChoiceBankTerminalPermissionShortDescription, 
				ChoiceBankTerminalPermissionLongDescription, 
				BreakBankTerminalPaymentPermissionShortDescription, 
				BreakBankTerminalPaymentPermissionLongDescription, 
				SavePostponedReceiptPermissionShortDescription, 
				SavePostponedReceiptPermissionLongDescription, 
				LoadPostponedReceiptPermissionShortDescription, 
				LoadPostponedReceiptPermissionLongDescription, 
				/// <summary>
				/// Both names on these two lines must be written exactly as declared wherever they
				/// are referenced.
				/// </summary>
				ChoicePostponedReceiptЕnterPermissionShortDescription, 
				ChoicePostponedReceiptЕnterPermissionLongDescription, 
				ChangeAvansModePermissionShortDescription, 
				ChangeAvansModePermissionLongDescription, 
				AvansReceiptEnterPermissionShortDescription, 
				AvansReceiptEnterPermissionLongDescription, 
				FindAvansReceiptOkPermissionShortDescription, 
				FindAvansReceiptOkPermissionLongDescription, 
				AvansReceiptBodyOkPermissionShortDescription, 
				AvansReceiptBodyOkPermissionLongDescription, 
				PaymentCreditPermissionShortDescription, 
				PaymentCreditPermissionLongDescription,
				PaymentRefundReceiptCreditPermissionShortDescription, 
				PaymentRefundReceiptCreditPermissionLongDescription,
				CancelPaymentCreditPermissionShortDescription, 
				CancelPaymentCreditPermissionLongDescription,
				AddCouponShortDescription,
				AddCouponLongDescription,
				ConfirmBankTerminalPaymentShortDescription,
				ConfirmBankTerminalPaymentLongDescription,
				PaymentRefundReceiptNoFiscalPermissionShortDescription,
				PaymentRefundReceiptNoFiscalPermissionLongDescription,
				/// <summary>
				/// Pinned to 2700. Counting the 92 pairs from ExitCashPermissionShortDescription at
				/// 2506 ends at PaymentRefundReceiptNoFiscalPermissionLongDescription, 2689, so
				/// 2690–2699 are unused. The fourteen group-name members take 2700–2713, and
				/// EnterRestaurantPermissionShortDescription becomes 2714.
				/// </summary>
				StartFinishWorkLogicalsGroupOfPermissionsName = 2700, 
				WorkOnCheckInvoiceLogicalsGroupOfPermissionsName, 
				WorkOnDiscountLogicalsGroupOfPermissionsName, 
				CheckPaymenthLogicalsGroupOfPermissionsName, 
				CheckCancellationLogicalsGroupOfPermissionsName, 
				ContingencyDialogsLogicalsGroupOfPermissionsName, 
				WorkOnShiftLogicalsGroupOfPermissionsName, 
				UseFiscalPrinterLogicalsGroupOfPermissionsName, 
				WorkOnInterfaceLogicalsGroupOfPermissionsName, 
				AdministerLogicalsGroupOfPermissionsName, 
				UseTellerTerminalLogicalsGroupOfPermissionsName, 
				WorkOnDelayedChecksLogicalsGroupOfPermissionsName,
				WorkOnAvancedChecksLogicalsGroupOfPermissionsName,
				RestaurantsLogicalsGroupOfPermissionsName,
				/// <summary>
				/// Pairs start again at 2714/2715 and keep even short values through the block,
				/// until the single LSLogicalsGroupOfPermissionsName.
				/// </summary>
				EnterRestaurantPermissionShortDescription, EnterRestaurantPermissionLongDescription, 
				ExitRestaurantReceiptBodyPermissionShortDescription, 
				ExitRestaurantReceiptBodyPermissionLongDescription, 
				EnterRestaurantReceiptBodyPermissionShortDescription, 
				EnterRestaurantReceiptBodyPermissionLongDescription, 
				ChangePlaceNumberPermissionShortDescription, 
				ChangePlaceNumberPermissionLongDescription,
				ExtReportEnterPermissionShortDescription,
				ExtReportEnterPermissionLongDescription,
				ExtReportOkPermissionShortDescription,
				ExtReportOkPermissionLongDescription,
				ChoosePackagesPermissionShortDescription, 
				ChoosePackagesPermissionLongDescription, 
				MoveOrderPermissionShortDescription, 
				MoveOrderPermissionLongDescription, 
				EnterOrdersPermissionShortDescription, 
				EnterOrdersPermissionLongDescription, 
				SaveOrderPermissionShortDescription, 
				SaveOrderPermissionLongDescription, 
				NewOrderPermissionShortDescription, 
				NewOrderPermissionLongDescription, 
				WorkAllCashierOrderPermissionShortDescription, 
				WorkAllCashierOrderPermissionLongDescription, 
				PrintOrderPermissionShortDescription, 
				PrintOrderPermissionLongDescription, 
				ReleasePrintOrderFlagPermissionShortDescription, 
				ReleasePrintOrderFlagPermissionLongDescription, 
				SetGuestCountPermissionShortDescription, 
				SetGuestCountPermissionLongDescription, 
				SetWaiterPermissionShortDescription, 
				SetWaiterPermissionLongDescription, 
				JoinOrdersPermissionShortDescription, 
				JoinOrdersPermissionLongDescription, 
				DevideOrderPermissionShortDescription, 
				DevideOrderPermissionLongDescription, 
				JoinOrdersEnterPermissionShortDescription, 
				JoinOrdersEnterPermissionLongDescription, 
				DevideOrderEnterPermissionShortDescription, 
				DevideOrderEnterPermissionLongDescription, 
				MoveOrderEnterPermissionShortDescription, 
				MoveOrderEnterPermissionLongDescription, 
				ReleaseBlockingPlacePermissionShortDescription, 
				ReleaseBlockingPlacePermissionLongDescription, 
				CancelOnlineReceiptPermissionShortDescription, 
				CancelOnlineReceiptPermissionLongDescription, 
				CancelOnlineReceiptItemPermissionShortDescription, 
				CancelOnlineReceiptItemPermissionLongDescription, 
				PerformanceEnterPermissionShortDescription, 
				PerformanceEnterPermissionLongDescription,
				SetCancelOrderReasonPermissionShortDescription,
				SetCancelOrderReasonPermissionLongDescription,
				SetCancelReceiptItemReasonPermissionShortDescription,
				SetCancelReceiptItemReasonPermissionLongDescription,
				CancelPaymentNoFiscalPermissionShortDescription,
				CancelPaymentNoFiscalPermissionLongDescription,
				BreakOnlinePrintPermissionShortDescription,
				BreakOnlinePrintPermissionLongDescription,			
				BreakSecondaryPrintPermissionShortDescription,
				BreakSecondaryPrintPermissionLongDescription,
				TarifficationStartPermissionShortDescription,
				TarifficationStartPermissionLongDescription,
				TarifficationStopPermissionShortDescription,
				TarifficationStopPermissionLongDescription,
				TarifficationPausePermissionShortDescription,
				TarifficationPausePermissionLongDescription,
				ManualTarifficationStartPermissionShortDescription,
				ManualTarifficationStartPermissionLongDescription,
				ManualTarifficationStopPermissionShortDescription,
				ManualTarifficationStopPermissionLongDescription,
				ManualTarifficationPausePermissionShortDescription,
				ManualTarifficationPausePermissionLongDescription,
				CancelSavedReceiptItemPermissionShortDescription,
				CancelSavedReceiptItemPermissionLongDescription,
				CancelReceiptWithoutItemsPermissionShortDescription,
				CancelReceiptWithoutItemsPermissionLongDescription,
				ExitHallChoisePermissionShortDescription,
				ExitHallChoisePermissionLongDescription,
				PaymentProcessingPermissionShortDescription,
				PaymentProcessingPermissionLongDescription,
				PaymentRefundReceiptProcessingPermissionShortDescription,
				PaymentRefundReceiptProcessingPermissionLongDescription,
				LSClosedLoopEnterPermissionShortDescription,
				LSClosedLoopEnterPermissionLongDescription,
				LSClientEnterPermissionShortDescription,
				LSClientEnterPermissionLongDescription,
				LSAccountEnterPermissionShortDescription,
				LSAccountEnterPermissionLongDescription,
				/// <summary>
				/// A single member inside the pair run. The pairs after it start on odd numbers
				/// where the pairs before it started on even ones.
				/// </summary>
				LSLogicalsGroupOfPermissionsName,
				LSPrintDocWithoutSalesPermissionShortDescription,
				LSPrintDocWithoutSalesPermissionLongDescription,
				PrintReceiptWarrantyPermissionShortDescription,
				PrintReceiptWarrantyPermissionLongDescription,
				PrintReceiptItemWarrantyPermissionShortDescription,
				PrintReceiptItemWarrantyPermissionLongDescription,
				EnterNumRecFromPrintCopyReceiptPermissionShortDescription,
				EnterNumRecFromPrintCopyReceiptPermissionLongDescription,
				/// <summary>
				/// From RefundPartialPaymentDescription onward, several entries are single
				/// Description members. RefundPartialPaymentDescription also exists in
				/// UpdateCashProfileForm, but the two are separate values of separate types.
				/// </summary>
				RefundPartialPaymentDescription,
				EnterSystemTimePermissionDescription,
				ConfirmSystemTimePermissionDescription,
				NulabelReceiptEnterPermissionDescription, 
				FindNulabelReceiptOkPermissionDescription, 
				/// <summary>
				/// WorkOnNulabelChecksLogicalsGroupOfPermissionsName is a group name placed among
				/// permission texts and takes the next number like any other member.
				/// </summary>
				WorkOnNulabelChecksLogicalsGroupOfPermissionsName, 
				NulabelBodyEnterPermissionDescription, 
				PaymentNulabelPermissionDescription,
				NulabelReasonEnterPermissionShortDescription, 	
				NulabelReasonEnterPermissionLongDescription, 	
				NulabelReasonChangePermissionShortDescription,
				NulabelReasonChangePermissionLongDescription,
				EnterExchangeRatesPermissionDescription,
				RefundReceiptCancelItemDiscountPermissionDescription,
				RefundReceiptSetPricePermissionDescription,
				CancelPostponedReceiptPermissionShortDescription, CancelPostponedReceiptPermissionLongDescription,
				PaymentRefundTypeChangePermissionDescription,
				ChooseFullArticleEnterPermissionShortDescription, ChooseFullArticleEnterPermissionLongDescription,
				/// <summary>
				/// The last members of the enum. Appending after
				/// LoadExtReceiptPermissionLongDescription keeps every earlier value stable.
				/// </summary>
				LoadExtReceiptPermissionShortDescription, LoadExtReceiptPermissionLongDescription
			}
			/// <summary>
			/// Runs 2350–2358. The placeholder is sixth at 2355, RestoreFormText is 2357 and
			/// CompanyWasNotChosenMessageText 2358.
			/// </summary>
			public enum UpdateClntForm
			{
				AddFormText = 2350, ModifyFormText, ClntNameFieldIsEmptyMessageText, 
				ClntWithThatNameAlreadyIsInDatabaseMessageText1, 
				ClntWithThatNameAlreadyIsInDatabaseMessageText2, ApplicationErrorMessageText_NOTUSED, 
				ClntGrpWasNotChosenMessageText, RestoreFormText,
				CompanyWasNotChosenMessageText
			}
			/// <summary>
			/// Runs 4050–4058. DefaultBonusWasNotChosenMessageText is last at 4058, after the offer
			/// warning at 4057.
			/// </summary>
			public enum UpdateClntGrpForm
			{
				AddClntGrpFormText = 4050, ModifyClntGrpFormText, 
				RestoreClntGrpFormText, DefaultDiscWasNotChosenMessageText, 
				ClntGrpHaveNotGotAnyDiscMessageText, ClntGrpNameFieldIsEmptyMessageText, 
				ThereIsClntGrpWithSameNameMessageText, 
				WarningWhenSettingOfferManualMessageText, DefaultBonusWasNotChosenMessageText
			}
			/// <summary>
			/// Runs 650–670 with no gaps. CardCodeFieldIsEmptyMessageText is 655,
			/// CardsWithTheseIDsAlreadyAreInDbMessageText 668, and RestoreDCardFormText comes last
			/// at 670 rather than beside the add and modify texts.
			/// </summary>
			public enum UpdateDCardForm
			{
				AddDCardFormText = 650, ModifyDCardFormText, DomainErrorMessageText1, 
				ClntChoisingErrorMessageText, DiscNameHeaderText, CardCodeFieldIsEmptyMessageText, 
				CardQuantityFieldIsEmptyMessageText, CardQuantityFieldHasImpossibleSymbolsMessageText, 
				CardQuantityFielValueNotInAllowableRangeMessageText, 
				CardCodeWillBeMoreThanAllowableMessageText, CardCodeWillBeMoreThanAllowableMessageText1, 
				DefaultDiscWasNotChosenMessageText, CardNameFieldIsEmptyMessageText, ClntWasNotChosenMessageText, 
				CardHaveNotGotAnyDiscMessageText, CardWithThisCodeAlreadyIsInDbMessageText, 
				CardsWithTheseCodesAlreadyAreInDbMessageText, CardWithThisIDAlreadyIsInDbMessageText, 
				CardsWithTheseIDsAlreadyAreInDbMessageText, VerificationUIFieldsMessageText, RestoreDCardFormText
			}
			/// <summary>
			/// Runs 2200–2218 with the same member names, in the same order, as UpdateDiscOfferForm
			/// at 2050–2068. A given name is always 150 higher here, for example
			/// DiscConditionWarning 2218 against 2068.
			/// </summary>
			public enum UpdateDiscForm
			{
				AddDiscFormCaptionText = 2200, ModifyDiscFormCaptionText, 
				ApplicationErrorMessageText_NOTUSED, ConditionHeaderText, 
				ValueHeaderText, NumberOfValENNumberOfConditionMessageText, TimeRangeHeaderText, 
				TwentyFourHoursWarningMessageText, ThereIsMoreThanOneCondMessageText, 
				DiscNameFieldIsEmptyMessageText, DiscWithThatNameAlreadyIsInDbMessageText1, 
				DiscWithThatNameAlreadyIsInDbMessageText2, DiscValueWasNotEnteredMessageText, 
				DiscTimeWasNotEnteredMessageText, DiscDateWasNotEnteredMessageText, 
				EveryNCheckMessageText, UnknownDiscConditionTypeMessageText, 
				UnknownDiscDateTypeMessageText, DiscConditionWarning
			}
			/// <summary>
			/// Runs 2050–2068. Its members share names with UpdateDiscForm, so the enum type
			/// written before the member decides which number a reference gets.
			/// </summary>
			public enum UpdateDiscOfferForm
			{
				AddDiscFormCaptionText = 2050, ModifyDiscFormCaptionText, 
				ApplicationErrorMessageText_NOTUSED, ConditionHeaderText, ValueHeaderText, 
				NumberOfValENNumberOfConditionMessageText, TimeRangeHeaderText, 
				TwentyFourHoursWarningMessageText, ThereIsMoreThanOneCondMessageText, 
				DiscNameFieldIsEmptyMessageText, DiscWithThatNameAlreadyIsInDbMessageText1, 
				DiscWithThatNameAlreadyIsInDbMessageText2, DiscValueWasNotEnteredMessageText, 
				DiscTimeWasNotEnteredMessageText, DiscDateWasNotEnteredMessageText, 
				EveryNCheckMessageText, UnknownDiscConditionTypeMessageText, 
				UnknownDiscDateTypeMessageText, DiscConditionWarning
			}
			/// <summary>
			/// Four values, 2150–2153. The unused-marked comparison text holds 2153.
			/// </summary>
			public enum UpdateDiscTimeForm
			{
				AddTimeRecordMessageText = 2150, ModifyTimeRecordMessageText, 
				TimeRangeValuesAreEqualMessageText, FirstTimeValueIsLargeThanLastMessageText_NOTUSED
			}
			/// <summary>
			/// Runs 2100–2125 with the placeholder at 2112.
			/// ThereIsAnyMistakeInDiscConditionTextMessageText ends the run at 2125, below
			/// UpdateDiscTimeForm's 2150.
			/// </summary>
			public enum UpdateDiscValAndCondForm
			{
				AddValCondRecordMessageText = 2100, ModifyValCondRecordMessageText,
				UseDiscForSumMessageText, 
				UseDiscForQuantMessageText, DiscValFieldIsEmptyMessageText, 
				DiscValFieldHasWrongSymbolsMessageText, FirstLimitationHasWrongSymbolsMessageText, 
				LastLimitationHasWrongSymbolsMessageText, LastAndToFielsAreEmptyMessageText, 
				CheckNumberFielsIsEmptyMessageText, CheckNumberFielsHasWrongSymbolsMessageText, 
				PrcLevelWasNotChosenMessageText, ApplicationErrorMessageText_NOTUSED, 
				FirstLimitationNotInAllowedRangeMessageText, LastLimitationNotInAllowedRangeMessageText, 
				DiscValFieldValueNotInAllowedRangeMessageText, UnknownDiscValueTypeMessageText,
				UnknownDiscConditionTypeMessageText, UnknownUnitTypeMessageText, 
				ChooseOnewOfLimitsMessageText, FieldIsEmptyMessageText, FieldHasWrongSymbolsMessageText,
				EnterFieldValueMessageText, ChoseClntGrpMessageText, ConditionTextIsEmptyMessageText,
				ThereIsAnyMistakeInDiscConditionTextMessageText
			}
			/// <summary>
			/// Three values, 2450–2452.
			/// </summary>
			public enum UpdateEtxtForm
			{
				AddFormText = 2450, ModifyFormText, EtxtTextFieldIsEmptyMessageText
			}
			/// <summary>
			/// Four values, 400–403. ThereIsAlreadyExBarcRecordMessageText is 403.
			/// </summary>
			public enum UpdateExBarcForm
			{
				BarcBodyFieldIsEmptyMessageText = 400, AddExBarcFormCaptionText, 
				ModifyExBarcFormCaptionText, ThereIsAlreadyExBarcRecordMessageText
			}
			/// <summary>
			/// Seven values, 6500–6506. EnterPictureMessageText is last at 6506.
			/// </summary>
			public enum UpdateExtGrpForm
			{
				AddFormText = 6500, ModifyFormText, RestoreFormText, 
				NameFieldIsEmptyMessageText, ExtGrpWithThatNameAlreadyIsInDbMessageText, 
				ExtGrpWithThatNameAlreadyIsInDbAndDeletedMessageText, EnterPictureMessageText
			}
			/// <summary>
			/// Runs 50–58. VerificationMessageText1 to VerificationMessageText5 take 52–56, then
			/// the currency and loyalty-club checks take 57 and 58.
			/// </summary>
			public enum UpdateFirmForm
			{
				AddFormText = 50, ModifyFormText, VerificationMessageText1, VerificationMessageText2, 
				VerificationMessageText3, VerificationMessageText4, VerificationMessageText5,
				VerificationMessageTextCurrency,
				VerificationMessageTextLoyaltyClub
			}
			/// <summary>
			/// Runs 150–159. ModifyFormText at 153 comes after the two verification texts (151,
			/// 152), and EnterPictureMessageText is 159.
			/// </summary>
			public enum UpdateGroupForm
			{
				AddFormText = 150, VerificationMessageText1, VerificationMessageText2, ModifyFormText, 
				RestoreFormText, AppliacationErrorMessageText1, OfferWasNotChoosenMessageText,
				GroupWithThatNameAlreadyIsInDbMessageText1, GroupWithThatNameAlreadyIsInDbMessageText2, 
				EnterPictureMessageText
			}
			/// <summary>
			/// Runs 6700–6709. PrinterSchemeHasNotBeenChoosenMessageText ends the run at 6709.
			/// </summary>
			public enum UpdateHallForm
			{
				AddHallFormText = 6700, ModifyHallFormText, RestoreHallFormText, 
				HallNameFieldIsEmptyMessageText, SareaHasNotBeenChoosenMessageText, 
				WrongHallSortKeyMessageText, PictureHasNotBeenChoosenMessageText,
				MiniPictureHasNotBeenChoosenMessageText, ThereIsNoPlaceMessageText,
				PrinterSchemeHasNotBeenChoosenMessageText
			}
			/// <summary>
			/// Six values, 6200–6205.
			/// </summary>
			public enum UpdateModGrpForm
			{
				AddModGrpFormText = 6200, ModifyModGrpFormText, RestoreModGrpFormText, 
				ModGrpNameWasNotEnteredMessageText, ModGrpAlreadyExistMessageText, 
				ModGrpAlreadyExistAndDeletedMessageText
			}
			/// <summary>
			/// Runs 200–224. ModifyFormText is 215 and RestoreFormText 216, well after AddFormText
			/// at 200, and ModGrpWasNotSelectedMessageText ends the run at 224.
			/// </summary>
			public enum UpdateNomenclatureForm
			{
				AddFormText = 200, PackNameHeaderText, PackPriceHeaderText, ThereIsNoPackMessageText, 
				ArtCodeWasNotEnteredMessageText, ArtCodeContainsNotAllowedSymbolsMessageTaxt, 
				ArtWithSameCodeIsPresentInDbAndIsNotDeletedMessageText, 
				ArtWithSameCodeIsPresentInDbAndIsDeletedMessageText, 
				ArtNameWasNotEnteredMessageText, 
				ArtWithSameNameIsPresentInDbAndIsNotDeletedMessageText, 
				ArtWithSameNameIsPresentInDbAndIsDeletedMessageText, TaxGrpWasNotSelectedMessageText, 
				OfferWasNotSelectedMessageText, EtxtWasNotSelectedMessageText, DomainErrorMessageText, 
				ModifyFormText, RestoreFormText, DeletePack, PackWasNotAddedMessageText, 
				PackWasNotModifiedMessageText, PackWasNotDeletedMessageText, PackWasNotSelectedMessageText, 
				DefPackWasNotSelectedMessageText, OfferWasNotChoosenMessageText, ModGrpWasNotSelectedMessageText
			}
			/// <summary>
			/// Six values, 4700–4705.
			/// </summary>
			public enum UpdateNumbersForm
			{
				AddNumbersMessageText = 4700, ModifyNumbersMessageText, 
				NumberValueFieldIsEmptyMessageText, NumberValueFieldHasWrongCharactersMessageText, 
				NumberNameFieldIsEmptyMessageText, NumberWithThatNameAlreadyIsInDbMessageText
			}
			/// <summary>
			/// Runs 800–811 with the placeholder at 800. DefaultSaleOfferWasNotSelectedMessageText
			/// is last at 811.
			/// </summary>
			public enum UpdateOfferForm
			{
				ApplicationErrorMessageText_NOTUSED = 800, AddOfferFormText, ModifyOfferFormText, 
				RestoreOfferFormText, OfferNameFieldIsEmptyMessageText, 
				OfferWithThatNameAlreadyIsInDatabaseMessageText, DefaultDiscOfferWasNotSelectedMessageText, 
				OfferHaveNotGotAnyDiscOfferMessageText, WarningWhenSettingOfferManualMessageText, 
				OfferCodeWasNotEnteredMessageText, DefaultBonusOfferWasNotSelectedMessageText, 
				DefaultSaleOfferWasNotSelectedMessageText
			}
			/// <summary>
			/// Runs 250–288 with no gaps. The three mask items DivisibleBy1, DivisibleBy05 and
			/// DivisibleBy025 are 277–279, while DivisibleBy010MaskItemText sits at the end as 288.
			/// Moving it beside the other three would renumber every member from
			/// TareWasNotChosenMessageText (280) onward.
			/// </summary>
			public enum UpdatePackForm
			{
				AddPackFormCaptionText = 250, ModifyPackFormCaptionText, NotUsed, 
				ExBarcWasNotAddedOrModifiedMessageText, UnitWasNotSelectedMessageText, 
				PackQuantityValueWasNotEnteredMessageText, 
				PackQuantityValueIsNotInRangeAllowableIntegrValuesMessageText, 
				PackQuantityValueIsNotInRangeAllowableValuesMessageText, 
				PackQuantityHasMoreThanThreeDigitsAfterSeparatorMessageText, BarcWasNotSelectedMessageText, 
				PackPriceIsEmptyMessgeText, PackPriceValueIsNotInRangeAllowableValuesMessageText, 
				PackPriceHasMoreThanThreeDigitsAfterSeparatorMessageText, 
				PackHasNotGotAnyExbarcMessageText, NotDefinedPackDTypeMessageText, NotDefinedQuantMaskMessageText, 
				PackMinPriceFieldIsEmptyMessgeText, PackMinPriceValueIsNotInRangeAllowableValuesMessageText, 
				PackMinPriceHasMoreThanThreeDigitsAfterSeparatorMessageText,
				OfferWasNotSelectedMessageText,
				PropertyGrpWasNotSelectedMessageText, PackShelfLifeFieldIsEmptyMessageText, 
				PackShelfLifeFieldHasWrongSymbolsMessageText, 
				PackShelfLifeValueIsNotInAllowableRangeIntegersMessageText,
				PackIsPartibleItemText, PackIsNotPartibleItemText, PackIsPartibleByMaskItemText,
				DivisibleBy1MaskItemText, DivisibleBy05MaskItemText, DivisibleBy025MaskItemText,
				TareWasNotChosenMessageText, TrfSchemeWasNotSelectedMessageText,
				PackBonusMinPriceFieldIsEmptyMessgeText, PackBonusMinPriceValueIsNotInRangeAllowableValuesMessageText, 
				PackBonusMinPriceHasMoreThanThreeDigitsAfterSeparatorMessageText,
				PackExtMinPriceFieldIsEmptyMessgeText, PackExtMinPriceValueIsNotInRangeAllowableValuesMessageText, 
				PackExtMinPriceHasMoreThanThreeDigitsAfterSeparatorMessageText,
				DivisibleBy010MaskItemText
			}
			/// <summary>
			/// Runs 6750–6772. AddPlaceText is 6763, SquarePlaceText 6765 and
			/// PrnSchemeHasNotBeenChoosenMessageText 6772.
			/// </summary>
			public enum UpdatePlaceForm
			{
				PlaceIdFieldIsEmptyMessageText = 6750, PlaceIdFieldContainsWrongSymbolsMessageText,
				PlaceNameFieldIsEmptyMessageText, PlaceXFieldIsEmptyMessageText,
				PlaceXFieldContainsWrongSymbolsMessageText, PlaceYFieldIsEmptyMessageText,
				PlaceYFieldContainsWrongSymbolsMessageText, PlaceSizeXFieldIsEmptyMessageText,
				PlaceSizeXFieldContainsWrongSymbolsMessageText, PlaceSizeYFieldIsEmptyMessageText,
				PlaceSizeYFieldContainsWrongSymbolsMessageText, PlaceViewTypeHasNotBeenChoosenMessageText,
				PictureHasNotBeenChoosenMessageText, AddPlaceText, ModifyPlaceText, SquarePlaceText, RoundPlaceText,
				ThereIsAlreadyPlaceWithSuchPlaceIdMessageText,
				PlaceFontSizeFieldIsEmptyMessageText, PlaceFontSizeFieldContainsWrongSymbolsMessageText,
				PlaceQuantityFieldIsEmptyMessageText, PlaceQuantityFieldContainsWrongSymbolsMessageText,
				PrnSchemeHasNotBeenChoosenMessageText
			}
			/// <summary>
			/// Four values, 4500–4503.
			/// </summary>
			public enum UpdatePrcLevelForm
			{
				AddPrcLevelMessageText = 4500, ModifyPrcLevelMessageText, 
				PrcLevelNameFieldIsEmptyMessageText, PrcLevelKeyHasWrongCharactersMessageText
			}
			/// <summary>
			/// Eight values, 6300–6307. PrnSrvPortFieldIsEmptyMessageText is 6307.
			/// </summary>
			public enum UpdatePrnForm
			{
				AddPrnMessageText = 6300, ModifyPrnMessageText, RestorePrnMessageText, 
				PrnNameFieldIsEmptyMessageText, PrnWithThatNameAlreadyIsInDbMessageText, 
				PrnWithThatNameAlreadyIsInDbAndIsDeletedMessageText, PrnSrvNameFieldIsEmptyMessageText,
				PrnSrvPortFieldIsEmptyMessageText
			}
			/// <summary>
			/// Eight values, 6400–6407. ThereAreNoPrinterMessageText ends the run.
			/// </summary>
			public enum UpdatePrnGrpForm
			{
				AddPrnGrpFormText = 6400, ModifyPrnGrpFormText, RestorePrnGrpFormText, 
				PrnGrpNameWasNotEnteredMessageText, PrnGrpAlreadyExistMessageText, 
				PrnGrpAlreadyExistAndDeletedMessageText, SareaWasNotChoosenMessageText,
				ThereAreNoPrinterMessageText
			}
			/// <summary>
			/// Seven values, 6850–6856. The member names here use PrnGrp in two places, which must
			/// be kept as written when referenced.
			/// </summary>
			public enum UpdatePrnSchemeForm
			{
				AddPrnSchemepFormText = 6850, ModifyPrnSchemepFormText, RestorePrnSchemepFormText,
				PrnSchemeNameWasNotEnteredMessageText, PrnGrpAlreadyExistMessageText,
				PrnGrpAlreadyExistAndDeletedMessageText, ThereAreNoPrnGrpMessageText
			}
			/// <summary>
			/// Eight values, 4800–4807. The three missing-value texts for string, number and binary
			/// properties take 4805–4807.
			/// </summary>
			public enum UpdatePropertyGrpForm
			{
				AddPropertyGrpMessageText = 4800, ModifyPropertyGrpMessageText, RestorePropertyGrpMessageText, 
				PropertyGrpFieldIsEmptyMessageText, PropertyGrpWithThatNameAlreadyIsInDbMessageText, 
				SomeStrPropertyHaveNotStringMessageText, SomeNumPropertyHaveNotNumberMessageText, 
				SomeBinPropertyHaveNotBinaryDataMessageText
			}
			/// <summary>
			/// Counts 550–554 for the add, modify and first three verification texts before the
			/// explicit value.
			/// </summary>
			public enum UpdateSDeptForm
			{
				AddSDeptFormText = 550, ModifySDeptFormText, VerificationMessageText1, VerificationMessageText2, 
				/// <summary>
				/// Pinned to 556. VerificationMessageText3 is 554, so 555 is unused, and
				/// VerificationMessageText4 becomes 557.
				/// </summary>
				VerificationMessageText3, RestoreSDeptFormText = 556, VerificationMessageText4
			}
			/// <summary>
			/// Runs 1650–1660. The two password-clash texts take 1658 and 1659, and
			/// SaUserProfileWasNotChoosedMessageText is 1660.
			/// </summary>
			public enum UpdateSaUserForm
			{
				AddSaUserRecordMessageText = 1650, ModifySaUserRecordMessageText, 
				RestoreSaUserRecordMessageText, ApplicationErrorMessageText_NOTUSED, 
				SaUserNameFieldIsEmptyMessageText, SaUserWithThatNameAlreadyIsInDbMessageText, 
				SaUserWithThatNameAlreadyIsInDbMessageText1, SaUserPasswordFieldIsEmptyMessageText, 
				SaUserWithThatPasswordAlreadyIsInDbMessageText, 
				SaUserWithThatPasswordAlreadyIsInDbMessageText1, 
				SaUserProfileWasNotChoosedMessageText
			}
			/// <summary>
			/// Six values, 1350–1355. EtxtTreeNodeText is 1352.
			/// </summary>
			public enum UpdateSaUserProfileForm
			{
				AddSaUserProfileMessageText = 1350, ModifySaUserProfileMessageText, 
				EtxtTreeNodeText, SaUserProfileNameFieldIsEmptyMessageText, 
				SaUserProfileWithThatNameAlreadyIsInDbMessageText1, 
				SaUserProfileWithThatNameAlreadyIsInDbMessageText2
			}
			/// <summary>
			/// Runs 1050–1063. PrcLevelIsDefaultAndCannotBeDeletedMessageTExt is 1060 and
			/// WarehouseWasNotSelectedMessageText is last at 1063.
			/// </summary>
			public enum UpdateSareaForm
			{
				AddSareaMessageText = 1050, ModifySareaMessageText, RestoreSareaMessageText, 
				ApplicationErrorMessageText_NOTUSED, SareaNameFieldIsEmptyMessageText, 
				SareaWithThatNameAlreadyIsInDbMessageText1, SareaWithThatNameAlreadyIsInDbMessageText2, 
				FirmWasNotSelectedMessageText, ArtHotKEySetWasNotSelectedMessageText,
				CashProfileWasNotSelectedMessageText, PrcLevelIsDefaultAndCannotBeDeletedMessageTExt, 
				DefaultPrcLevelWasNotSelectedMessageText, PrnSchemeWasNotSelectedMessageText,
				WarehouseWasNotSelectedMessageText
			}
			/// <summary>
			/// Five values, 4600–4604.
			/// </summary>
			public enum UpdateStringsForm
			{
				AddStringsMessageText = 4600, ModifyStringsMessageText, 
				StringValueFieldIsEmptyMessageText, StringNameFieldIsEmptyMessageText, 
				StringWithThatNameAlreadyIsInDbMessageText
			}
			/// <summary>
			/// Seven values, 6000–6006. The two name-clash texts are 6005 and 6006.
			/// </summary>
			public enum UpdateTareForm
			{
				AddTareMessageText = 6000, ModifyTareMessageText, TareNameFieldIsEmptyMessageText,
				TareWeightFieldIsEmptyMessageText, TareWeightFieldHasWrongSumbolsMessageText, 
				TareWithThatNameAlreadyIsInDbMessageText1, TareWithThatNameAlreadyIsInDbMessageText2
			}
			/// <summary>
			/// Counts 6600–6602 for the add, modify and restore texts before the first explicit
			/// jump.
			/// </summary>
			public enum UpdateTxtBinForm
			{
				AddTxtBinFormText = 6600, ModifyTxtBinFormText, RestoreTxtBinFormText, 
				/// <summary>
				/// Pinned to 6605, leaving 6603 and 6604 unused. The following members continue
				/// through 6606–6610, ending with ReceiptRefundClsTypeItemText at 6610.
				/// </summary>
				TxtBinTextWasNotEnteredMessageText = 6605, 
				ThereAreNoSelectedSareaMessageText, 
				EnterTxtBinKeyMessageText, TxtBinClsWasNotChosenMessageText, CashIOClsTypeItemText, 
				/// <summary>
				/// ReceiptNulabelClsTypeItemText is pinned to 6616, and CancelOrderClsTypeItemText
				/// right after it is pinned back to 6611. So declaration order and numeric order
				/// differ: 6610, then 6616, then 6611–6615 for CancelOrder, CancelOrderReturn,
				/// PaymentReceipt, PrintOnlineTrue and PrintOnlineFalse. Each value still occurs
				/// once.
				/// </summary>
				ReceiptRefundClsTypeItemText, ReceiptNulabelClsTypeItemText = 6616, CancelOrderClsTypeItemText = 6611, CancelOrderReturnClsTypeItemText, 
				PaymentReceiptClsTypeItemText, PrintOnlineTrueText, PrintOnlineFalseText
			}
			/// <summary>
			/// Runs 1250–1258. NotUsed, NotUsed1 and NotUsed2 hold 1252–1254, which keeps the
			/// placeholder at 1255 and UnitWithThatNameAlreadyIsInDbMessageText2 at 1258.
			/// </summary>
			public enum UpdateUnitForm
			{
				AddUnitMessageText = 1250, ModifyUnitMessageText, NotUsed, NotUsed1, NotUsed2,
				ApplicationErrorMessageText_NOTUSED, UnitNameFieldIsEmptyMessageText, 
				UnitWithThatNameAlreadyIsInDbMessageText1, UnitWithThatNameAlreadyIsInDbMessageText2
			}
			/// <summary>
			/// The Management seven at 7700–7706, plus EnterWarehouseNameMessage at 7707.
			/// </summary>
			public enum WarehouseManagement
			{
				AddWarehouseCaptionText = 7700, ModifyWarehouseCaptionText, RestoreWarehouseCaptionText, 
				AddingNewItemMessage, ModifyingItemMessage, DeletingItemMessage, RestoringItemMessage,
				EnterWarehouseNameMessage
			}
		}		
	}
}
