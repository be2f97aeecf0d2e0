namespace QuaneRen.MP2003.DocManager
{
    /// <summary>
    /// Строки программы (ресурс QuaneRen.MP2003.DocManager.CultureStrings).
    /// </summary>
    internal class CultureStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal CultureStrings() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("QuaneRen.MP2003.DocManager.CultureStrings", typeof(CultureStrings).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string AmountCaption {
            get {
                return ResourceManager.GetString("AmountCaption", resourceCulture);
            }
        }
        
        internal static string ArtGrpIsEmpty {
            get {
                return ResourceManager.GetString("ArtGrpIsEmpty", resourceCulture);
            }
        }
        
        internal static string ArtNameIsEmpty {
            get {
                return ResourceManager.GetString("ArtNameIsEmpty", resourceCulture);
            }
        }
        
        internal static string ArtRequestDelConfirm {
            get {
                return ResourceManager.GetString("ArtRequestDelConfirm", resourceCulture);
            }
        }
        
        internal static string ArtRequestSendConfirm {
            get {
                return ResourceManager.GetString("ArtRequestSendConfirm", resourceCulture);
            }
        }
        
        internal static string AskArtRequestResetPrcLevelPrice {
            get {
                return ResourceManager.GetString("AskArtRequestResetPrcLevelPrice", resourceCulture);
            }
        }
        
        internal static string AskDocCloseForSync {
            get {
                return ResourceManager.GetString("AskDocCloseForSync", resourceCulture);
            }
        }
        
        internal static string AskDocItemDelete {
            get {
                return ResourceManager.GetString("AskDocItemDelete", resourceCulture);
            }
        }
        
        internal static string AskDocItemZerroPrice {
            get {
                return ResourceManager.GetString("AskDocItemZerroPrice", resourceCulture);
            }
        }
        
        internal static string AskDocSaveChanges {
            get {
                return ResourceManager.GetString("AskDocSaveChanges", resourceCulture);
            }
        }
        
        internal static string AskGoodItemMerge {
            get {
                return ResourceManager.GetString("AskGoodItemMerge", resourceCulture);
            }
        }
        
        internal static string AskModifyTaskGoodsListDenied {
            get {
                return ResourceManager.GetString("AskModifyTaskGoodsListDenied", resourceCulture);
            }
        }
        
        internal static string AskPrcLevelRecalculate {
            get {
                return ResourceManager.GetString("AskPrcLevelRecalculate", resourceCulture);
            }
        }
        
        internal static string AskPrcLevelResetPrice {
            get {
                return ResourceManager.GetString("AskPrcLevelResetPrice", resourceCulture);
            }
        }
        
        internal static string AskTaskFinished {
            get {
                return ResourceManager.GetString("AskTaskFinished", resourceCulture);
            }
        }
        
        internal static string BarcodeNotFound {
            get {
                return ResourceManager.GetString("BarcodeNotFound", resourceCulture);
            }
        }
        
        internal static string BarcodeRequestDelConfirm {
            get {
                return ResourceManager.GetString("BarcodeRequestDelConfirm", resourceCulture);
            }
        }
        
        internal static string BarcodeRequestSendConfirm {
            get {
                return ResourceManager.GetString("BarcodeRequestSendConfirm", resourceCulture);
            }
        }
        
        internal static string CancelLabel {
            get {
                return ResourceManager.GetString("CancelLabel", resourceCulture);
            }
        }
        
        internal static string CaptionDocBrowsing {
            get {
                return ResourceManager.GetString("CaptionDocBrowsing", resourceCulture);
            }
        }
        
        internal static string CaptionDocCreating {
            get {
                return ResourceManager.GetString("CaptionDocCreating", resourceCulture);
            }
        }
        
        internal static string CaptionDocEditing {
            get {
                return ResourceManager.GetString("CaptionDocEditing", resourceCulture);
            }
        }
        
        internal static string CaptionUser {
            get {
                return ResourceManager.GetString("CaptionUser", resourceCulture);
            }
        }
        
        internal static string CloseLabel {
            get {
                return ResourceManager.GetString("CloseLabel", resourceCulture);
            }
        }
        
        internal static string CompanyNameIsEmpty {
            get {
                return ResourceManager.GetString("CompanyNameIsEmpty", resourceCulture);
            }
        }
        
        internal static string CompanyNotSelected {
            get {
                return ResourceManager.GetString("CompanyNotSelected", resourceCulture);
            }
        }
        
        internal static string CompanyRequestDelConfirm {
            get {
                return ResourceManager.GetString("CompanyRequestDelConfirm", resourceCulture);
            }
        }
        
        internal static string CompanyRequestSendConfirm {
            get {
                return ResourceManager.GetString("CompanyRequestSendConfirm", resourceCulture);
            }
        }
        
        internal static string ConfirmDocCancel {
            get {
                return ResourceManager.GetString("ConfirmDocCancel", resourceCulture);
            }
        }
        
        internal static string DBConnecting {
            get {
                return ResourceManager.GetString("DBConnecting", resourceCulture);
            }
        }
        
        internal static string DBError {
            get {
                return ResourceManager.GetString("DBError", resourceCulture);
            }
        }
        
        internal static string DBLocalVersionLess {
            get {
                return ResourceManager.GetString("DBLocalVersionLess", resourceCulture);
            }
        }
        
        internal static string DBLocalVersionMore {
            get {
                return ResourceManager.GetString("DBLocalVersionMore", resourceCulture);
            }
        }
        
        internal static string DBTypeInvalid {
            get {
                return ResourceManager.GetString("DBTypeInvalid", resourceCulture);
            }
        }
        
        internal static string DataLoading {
            get {
                return ResourceManager.GetString("DataLoading", resourceCulture);
            }
        }
        
        internal static string DefaultPackNotFound {
            get {
                return ResourceManager.GetString("DefaultPackNotFound", resourceCulture);
            }
        }
        
        internal static string DeviceInitError {
            get {
                return ResourceManager.GetString("DeviceInitError", resourceCulture);
            }
        }
        
        internal static string DocItemZerroPrice {
            get {
                return ResourceManager.GetString("DocItemZerroPrice", resourceCulture);
            }
        }
        
        internal static string DocManagerAlreadyRunning {
            get {
                return ResourceManager.GetString("DocManagerAlreadyRunning", resourceCulture);
            }
        }
        
        internal static string DocManagerStarted {
            get {
                return ResourceManager.GetString("DocManagerStarted", resourceCulture);
            }
        }
        
        internal static string DocManagerStarting {
            get {
                return ResourceManager.GetString("DocManagerStarting", resourceCulture);
            }
        }
        
        internal static string DocManagerStopped {
            get {
                return ResourceManager.GetString("DocManagerStopped", resourceCulture);
            }
        }
        
        internal static string DocWasBlocked {
            get {
                return ResourceManager.GetString("DocWasBlocked", resourceCulture);
            }
        }
        
        internal static string DocumentCanceled {
            get {
                return ResourceManager.GetString("DocumentCanceled", resourceCulture);
            }
        }
        
        internal static string DocumentChanged {
            get {
                return ResourceManager.GetString("DocumentChanged", resourceCulture);
            }
        }
        
        internal static string DocumentChangingCanceled {
            get {
                return ResourceManager.GetString("DocumentChangingCanceled", resourceCulture);
            }
        }
        
        internal static string DocumentClosed {
            get {
                return ResourceManager.GetString("DocumentClosed", resourceCulture);
            }
        }
        
        internal static string DocumentCreated {
            get {
                return ResourceManager.GetString("DocumentCreated", resourceCulture);
            }
        }
        
        internal static string DocumentDeleted {
            get {
                return ResourceManager.GetString("DocumentDeleted", resourceCulture);
            }
        }
        
        internal static string DocumentHasOpenedTask {
            get {
                return ResourceManager.GetString("DocumentHasOpenedTask", resourceCulture);
            }
        }
        
        internal static string DocumentHeaderChanged {
            get {
                return ResourceManager.GetString("DocumentHeaderChanged", resourceCulture);
            }
        }
        
        internal static string DocumentIsReadonly {
            get {
                return ResourceManager.GetString("DocumentIsReadonly", resourceCulture);
            }
        }
        
        internal static string DocumentOpenedForView {
            get {
                return ResourceManager.GetString("DocumentOpenedForView", resourceCulture);
            }
        }
        
        internal static string DocumentPackZerroQuantity {
            get {
                return ResourceManager.GetString("DocumentPackZerroQuantity", resourceCulture);
            }
        }
        
        internal static string DocumentPositionAdded {
            get {
                return ResourceManager.GetString("DocumentPositionAdded", resourceCulture);
            }
        }
        
        internal static string DocumentPositionDeleted {
            get {
                return ResourceManager.GetString("DocumentPositionDeleted", resourceCulture);
            }
        }
        
        internal static string DocumentPrinted {
            get {
                return ResourceManager.GetString("DocumentPrinted", resourceCulture);
            }
        }
        
        internal static string DocumentSeveralPacks {
            get {
                return ResourceManager.GetString("DocumentSeveralPacks", resourceCulture);
            }
        }
        
        internal static string DocumentTaskCreated {
            get {
                return ResourceManager.GetString("DocumentTaskCreated", resourceCulture);
            }
        }
        
        internal static string DocumentTaskDeleted {
            get {
                return ResourceManager.GetString("DocumentTaskDeleted", resourceCulture);
            }
        }
        
        internal static string DocumentTaskImported {
            get {
                return ResourceManager.GetString("DocumentTaskImported", resourceCulture);
            }
        }
        
        internal static string ErrParamInit {
            get {
                return ResourceManager.GetString("ErrParamInit", resourceCulture);
            }
        }
        
        internal static string ExtGrpType {
            get {
                return ResourceManager.GetString("ExtGrpType", resourceCulture);
            }
        }
        
        internal static string FormsMustBeClosed {
            get {
                return ResourceManager.GetString("FormsMustBeClosed", resourceCulture);
            }
        }
        
        internal static string GrpRingRef {
            get {
                return ResourceManager.GetString("GrpRingRef", resourceCulture);
            }
        }
        
        internal static string GrpType {
            get {
                return ResourceManager.GetString("GrpType", resourceCulture);
            }
        }
        
        internal static string HideUserTaskResults {
            get {
                return ResourceManager.GetString("HideUserTaskResults", resourceCulture);
            }
        }
        
        internal static string InvalidArtCode {
            get {
                return ResourceManager.GetString("InvalidArtCode", resourceCulture);
            }
        }
        
        internal static string InvalidPackQuantityFormat {
            get {
                return ResourceManager.GetString("InvalidPackQuantityFormat", resourceCulture);
            }
        }
        
        internal static string InvalidQuantityInPack {
            get {
                return ResourceManager.GetString("InvalidQuantityInPack", resourceCulture);
            }
        }
        
        internal static string InvalidQuantityType {
            get {
                return ResourceManager.GetString("InvalidQuantityType", resourceCulture);
            }
        }
        
        internal static string InvalidReceiptSAreaID {
            get {
                return ResourceManager.GetString("InvalidReceiptSAreaID", resourceCulture);
            }
        }
        
        internal static string InvalidReceiptSNumRec {
            get {
                return ResourceManager.GetString("InvalidReceiptSNumRec", resourceCulture);
            }
        }
        
        internal static string InvalidReceiptSystemID {
            get {
                return ResourceManager.GetString("InvalidReceiptSystemID", resourceCulture);
            }
        }
        
        internal static string ItemIdTypeAllGrp {
            get {
                return ResourceManager.GetString("ItemIdTypeAllGrp", resourceCulture);
            }
        }
        
        internal static string ItemIdTypeArt {
            get {
                return ResourceManager.GetString("ItemIdTypeArt", resourceCulture);
            }
        }
        
        internal static string ItemIdTypeArtGrp {
            get {
                return ResourceManager.GetString("ItemIdTypeArtGrp", resourceCulture);
            }
        }
        
        internal static string ItemMarkerAsDeleted {
            get {
                return ResourceManager.GetString("ItemMarkerAsDeleted", resourceCulture);
            }
        }
        
        internal static string LabelGood {
            get {
                return ResourceManager.GetString("LabelGood", resourceCulture);
            }
        }
        
        internal static string LabelGroup {
            get {
                return ResourceManager.GetString("LabelGroup", resourceCulture);
            }
        }
        
        internal static string LblFNum {
            get {
                return ResourceManager.GetString("LblFNum", resourceCulture);
            }
        }
        
        internal static string LblSNum {
            get {
                return ResourceManager.GetString("LblSNum", resourceCulture);
            }
        }
        
        internal static string ModifyTaskGoodsListDenied {
            get {
                return ResourceManager.GetString("ModifyTaskGoodsListDenied", resourceCulture);
            }
        }
        
        internal static string NeedReboot {
            get {
                return ResourceManager.GetString("NeedReboot", resourceCulture);
            }
        }
        
        internal static string No {
            get {
                return ResourceManager.GetString("No", resourceCulture);
            }
        }
        
        internal static string PDTDataRecived {
            get {
                return ResourceManager.GetString("PDTDataRecived", resourceCulture);
            }
        }
        
        internal static string PDTIsAbsent {
            get {
                return ResourceManager.GetString("PDTIsAbsent", resourceCulture);
            }
        }
        
        internal static string PDTReceiveCanceled {
            get {
                return ResourceManager.GetString("PDTReceiveCanceled", resourceCulture);
            }
        }
        
        internal static string PackNameIsEmpty {
            get {
                return ResourceManager.GetString("PackNameIsEmpty", resourceCulture);
            }
        }
        
        internal static string PackPriceMismatch {
            get {
                return ResourceManager.GetString("PackPriceMismatch", resourceCulture);
            }
        }
        
        internal static string PackPriceNotFoundOnPrcLevel {
            get {
                return ResourceManager.GetString("PackPriceNotFoundOnPrcLevel", resourceCulture);
            }
        }
        
        internal static string PackQuantityIsEmpty {
            get {
                return ResourceManager.GetString("PackQuantityIsEmpty", resourceCulture);
            }
        }
        
        internal static string PackQuantityNotEntered {
            get {
                return ResourceManager.GetString("PackQuantityNotEntered", resourceCulture);
            }
        }
        
        internal static string PackRequestDeleteForbidden {
            get {
                return ResourceManager.GetString("PackRequestDeleteForbidden", resourceCulture);
            }
        }
        
        internal static string PartialTypeNotFound {
            get {
                return ResourceManager.GetString("PartialTypeNotFound", resourceCulture);
            }
        }
        
        internal static string PaymentAccountTypeCash {
            get {
                return ResourceManager.GetString("PaymentAccountTypeCash", resourceCulture);
            }
        }
        
        internal static string PaymentAccountTypeCashless {
            get {
                return ResourceManager.GetString("PaymentAccountTypeCashless", resourceCulture);
            }
        }
        
        internal static string PaymentAccountTypeUnknown {
            get {
                return ResourceManager.GetString("PaymentAccountTypeUnknown", resourceCulture);
            }
        }
        
        internal static string PrcLevelNotSelected {
            get {
                return ResourceManager.GetString("PrcLevelNotSelected", resourceCulture);
            }
        }
        
        internal static string PrintOpenedDocPermissionDenied {
            get {
                return ResourceManager.GetString("PrintOpenedDocPermissionDenied", resourceCulture);
            }
        }
        
        internal static string QuantityTypeNotFound {
            get {
                return ResourceManager.GetString("QuantityTypeNotFound", resourceCulture);
            }
        }
        
        internal static string ReceiptFNumRecIsEmpty {
            get {
                return ResourceManager.GetString("ReceiptFNumRecIsEmpty", resourceCulture);
            }
        }
        
        internal static string ReceiptNotFound {
            get {
                return ResourceManager.GetString("ReceiptNotFound", resourceCulture);
            }
        }
        
        internal static string ReceiptSearchError {
            get {
                return ResourceManager.GetString("ReceiptSearchError", resourceCulture);
            }
        }
        
        internal static string ReportFileNotFound {
            get {
                return ResourceManager.GetString("ReportFileNotFound", resourceCulture);
            }
        }
        
        internal static string RequestDataIsEmpty {
            get {
                return ResourceManager.GetString("RequestDataIsEmpty", resourceCulture);
            }
        }
        
        internal static string SAreaNotSelected {
            get {
                return ResourceManager.GetString("SAreaNotSelected", resourceCulture);
            }
        }
        
        internal static string SelectedRequestDelConfirm {
            get {
                return ResourceManager.GetString("SelectedRequestDelConfirm", resourceCulture);
            }
        }
        
        internal static string SelectedRequestSendConfirm {
            get {
                return ResourceManager.GetString("SelectedRequestSendConfirm", resourceCulture);
            }
        }
        
        internal static string SelectedSeveralPacks {
            get {
                return ResourceManager.GetString("SelectedSeveralPacks", resourceCulture);
            }
        }
        
        internal static string SettingsAccessDenied {
            get {
                return ResourceManager.GetString("SettingsAccessDenied", resourceCulture);
            }
        }
        
        internal static string SeveralPDTInProfile {
            get {
                return ResourceManager.GetString("SeveralPDTInProfile", resourceCulture);
            }
        }
        
        internal static string ShowUserTaskResults {
            get {
                return ResourceManager.GetString("ShowUserTaskResults", resourceCulture);
            }
        }
        
        internal static string Sum {
            get {
                return ResourceManager.GetString("Sum", resourceCulture);
            }
        }
        
        internal static string SumDiscount {
            get {
                return ResourceManager.GetString("SumDiscount", resourceCulture);
            }
        }
        
        internal static string SumVAT {
            get {
                return ResourceManager.GetString("SumVAT", resourceCulture);
            }
        }
        
        internal static string TaskStatusFinished {
            get {
                return ResourceManager.GetString("TaskStatusFinished", resourceCulture);
            }
        }
        
        internal static string TaskStatusImported {
            get {
                return ResourceManager.GetString("TaskStatusImported", resourceCulture);
            }
        }
        
        internal static string TaskStatusInProcess {
            get {
                return ResourceManager.GetString("TaskStatusInProcess", resourceCulture);
            }
        }
        
        internal static string TaskStatusNew {
            get {
                return ResourceManager.GetString("TaskStatusNew", resourceCulture);
            }
        }
        
        internal static string TaskStatusUnknown {
            get {
                return ResourceManager.GetString("TaskStatusUnknown", resourceCulture);
            }
        }
        
        internal static string TotalComposCardWeightLabel {
            get {
                return ResourceManager.GetString("TotalComposCardWeightLabel", resourceCulture);
            }
        }
        
        internal static string UnitIsEmpty {
            get {
                return ResourceManager.GetString("UnitIsEmpty", resourceCulture);
            }
        }
        
        internal static string UnknownArt {
            get {
                return ResourceManager.GetString("UnknownArt", resourceCulture);
            }
        }
        
        internal static string UnknownDocumentType {
            get {
                return ResourceManager.GetString("UnknownDocumentType", resourceCulture);
            }
        }
        
        internal static string UnknownError {
            get {
                return ResourceManager.GetString("UnknownError", resourceCulture);
            }
        }
        
        internal static string UnknownReportDBType {
            get {
                return ResourceManager.GetString("UnknownReportDBType", resourceCulture);
            }
        }
        
        internal static string VAT {
            get {
                return ResourceManager.GetString("VAT", resourceCulture);
            }
        }
        
        internal static string WarnCloseDocHasOpenedTasks {
            get {
                return ResourceManager.GetString("WarnCloseDocHasOpenedTasks", resourceCulture);
            }
        }
        
        internal static string WarnDocHasQuantityDifference {
            get {
                return ResourceManager.GetString("WarnDocHasQuantityDifference", resourceCulture);
            }
        }
        
        internal static string WarnDocHasSumTotalVATDifference {
            get {
                return ResourceManager.GetString("WarnDocHasSumTotalVATDifference", resourceCulture);
            }
        }
        
        internal static string Yes {
            get {
                return ResourceManager.GetString("Yes", resourceCulture);
            }
        }
    }
}
