namespace EvnoDor.Helper {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class CultureString {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal CultureString() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("VelralinAbsolut107.Helper.CultureString", typeof(CultureString).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string CancelReceipt {
            get {
                return ResourceManager.GetString("CancelReceipt", resourceCulture);
            }
        }
        
        internal static string CashIn {
            get {
                return ResourceManager.GetString("CashIn", resourceCulture);
            }
        }
        
        internal static string CashNo {
            get {
                return ResourceManager.GetString("CashNo", resourceCulture);
            }
        }
        
        internal static string PaymentNotFound {
            get {
                return ResourceManager.GetString("PaymentNotFound", resourceCulture);
            }
        }
        
        internal static string CashOut {
            get {
                return ResourceManager.GetString("CashOut", resourceCulture);
            }
        }
        
        internal static string CorruptedPacketData {
            get {
                return ResourceManager.GetString("CorruptedPacketData", resourceCulture);
            }
        }
        
        internal static string CurrencyName {
            get {
                return ResourceManager.GetString("CurrencyName", resourceCulture);
            }
        }
        
        internal static string Customer {
            get {
                return ResourceManager.GetString("Customer", resourceCulture);
            }
        }
        
        internal static string DocumentAlreadyOpen {
            get {
                return ResourceManager.GetString("DocumentAlreadyOpen", resourceCulture);
            }
        }
        
        internal static string DocumentNotOpen {
            get {
                return ResourceManager.GetString("DocumentNotOpen", resourceCulture);
            }
        }
        
        internal static string EmptyDataException {
            get {
                return ResourceManager.GetString("EmptyDataException", resourceCulture);
            }
        }
        
        internal static string IsAcknowledgesException {
            get {
                return ResourceManager.GetString("IsAcknowledgesException", resourceCulture);
            }
        }
        
        internal static string IsPrintItemCheckDiscount {
            get {
                return ResourceManager.GetString("IsPrintItemCheckDiscount", resourceCulture);
            }
        }
        
        internal static string MaxData {
            get {
                return ResourceManager.GetString("MaxData", resourceCulture);
            }
        }
        
        internal static string No {
            get {
                return ResourceManager.GetString("No", resourceCulture);
            }
        }
        
        internal static string NotReadCountBytes {
            get {
                return ResourceManager.GetString("NotReadCountBytes", resourceCulture);
            }
        }
        
        internal static string NotReadResult {
            get {
                return ResourceManager.GetString("NotReadResult", resourceCulture);
            }
        }
        
        internal static string NotTrueTestDataPacket {
            get {
                return ResourceManager.GetString("NotTrueTestDataPacket", resourceCulture);
            }
        }
        
        internal static string NotWriteResult {
            get {
                return ResourceManager.GetString("NotWriteResult", resourceCulture);
            }
        }
        
        internal static string NullReceipt {
            get {
                return ResourceManager.GetString("NullReceipt", resourceCulture);
            }
        }
        
        internal static string PrinterAlreadyOpen {
            get {
                return ResourceManager.GetString("PrinterAlreadyOpen", resourceCulture);
            }
        }
        
        internal static string PrinterNotOpen {
            get {
                return ResourceManager.GetString("PrinterNotOpen", resourceCulture);
            }
        }
        
        internal static string PrinterNotPort {
            get {
                return ResourceManager.GetString("PrinterNotPort", resourceCulture);
            }
        }
        
        internal static string PrinterType {
            get {
                return ResourceManager.GetString("PrinterType", resourceCulture);
            }
        }
        
        internal static string Refund {
            get {
                return ResourceManager.GetString("Refund", resourceCulture);
            }
        }
        
        internal static string SACountError {
            get {
                return ResourceManager.GetString("SACountError", resourceCulture);
            }
        }
        
        internal static string ReportNotSupport {
            get {
                return ResourceManager.GetString("ReportNotSupport", resourceCulture);
            }
        }
        
        internal static string Speed {
            get {
                return ResourceManager.GetString("Speed", resourceCulture);
            }
        }
        
        internal static string SAError1 {
            get {
                return ResourceManager.GetString("SAError1", resourceCulture);
            }
        }
        
        internal static string SAError10 {
            get {
                return ResourceManager.GetString("SAError10", resourceCulture);
            }
        }
        
        internal static string SAError11 {
            get {
                return ResourceManager.GetString("SAError11", resourceCulture);
            }
        }
        
        internal static string SAError12 {
            get {
                return ResourceManager.GetString("SAError12", resourceCulture);
            }
        }
        
        internal static string SAError13 {
            get {
                return ResourceManager.GetString("SAError13", resourceCulture);
            }
        }
        
        internal static string SAError14 {
            get {
                return ResourceManager.GetString("SAError14", resourceCulture);
            }
        }
        
        internal static string SAError15 {
            get {
                return ResourceManager.GetString("SAError15", resourceCulture);
            }
        }
        
        internal static string SAError16 {
            get {
                return ResourceManager.GetString("SAError16", resourceCulture);
            }
        }
        
        internal static string SAError17 {
            get {
                return ResourceManager.GetString("SAError17", resourceCulture);
            }
        }
        
        internal static string SAError18 {
            get {
                return ResourceManager.GetString("SAError18", resourceCulture);
            }
        }
        
        internal static string SAError19 {
            get {
                return ResourceManager.GetString("SAError19", resourceCulture);
            }
        }
        
        internal static string SAError2 {
            get {
                return ResourceManager.GetString("SAError2", resourceCulture);
            }
        }
        
        internal static string SAError20 {
            get {
                return ResourceManager.GetString("SAError20", resourceCulture);
            }
        }
        
        internal static string SAError21 {
            get {
                return ResourceManager.GetString("SAError21", resourceCulture);
            }
        }
        
        internal static string SAError22 {
            get {
                return ResourceManager.GetString("SAError22", resourceCulture);
            }
        }
        
        internal static string SAError23 {
            get {
                return ResourceManager.GetString("SAError23", resourceCulture);
            }
        }
        
        internal static string SAError24 {
            get {
                return ResourceManager.GetString("SAError24", resourceCulture);
            }
        }
        
        internal static string SAError25 {
            get {
                return ResourceManager.GetString("SAError25", resourceCulture);
            }
        }
        
        internal static string SAError26 {
            get {
                return ResourceManager.GetString("SAError26", resourceCulture);
            }
        }
        
        internal static string SAError27 {
            get {
                return ResourceManager.GetString("SAError27", resourceCulture);
            }
        }
        
        internal static string SAError3 {
            get {
                return ResourceManager.GetString("SAError3", resourceCulture);
            }
        }
        
        internal static string SAError4 {
            get {
                return ResourceManager.GetString("SAError4", resourceCulture);
            }
        }
        
        internal static string SAError5 {
            get {
                return ResourceManager.GetString("SAError5", resourceCulture);
            }
        }
        
        internal static string SAError6 {
            get {
                return ResourceManager.GetString("SAError6", resourceCulture);
            }
        }
        
        internal static string SAError7 {
            get {
                return ResourceManager.GetString("SAError7", resourceCulture);
            }
        }
        
        internal static string SAError8 {
            get {
                return ResourceManager.GetString("SAError8", resourceCulture);
            }
        }
        
        internal static string SAError9 {
            get {
                return ResourceManager.GetString("SAError9", resourceCulture);
            }
        }
        
        internal static string Status0 {
            get {
                return ResourceManager.GetString("Status0", resourceCulture);
            }
        }
        
        internal static string Status1 {
            get {
                return ResourceManager.GetString("Status1", resourceCulture);
            }
        }
        
        internal static string Status2 {
            get {
                return ResourceManager.GetString("Status2", resourceCulture);
            }
        }
        
        internal static string Status3 {
            get {
                return ResourceManager.GetString("Status3", resourceCulture);
            }
        }
        
        internal static string Status4 {
            get {
                return ResourceManager.GetString("Status4", resourceCulture);
            }
        }
        
        internal static string Status5 {
            get {
                return ResourceManager.GetString("Status5", resourceCulture);
            }
        }
        
        internal static string Status6 {
            get {
                return ResourceManager.GetString("Status6", resourceCulture);
            }
        }
        
        internal static string Status7 {
            get {
                return ResourceManager.GetString("Status7", resourceCulture);
            }
        }
        
        internal static string Sum {
            get {
                return ResourceManager.GetString("Sum", resourceCulture);
            }
        }
        
        internal static string UnknownError {
            get {
                return ResourceManager.GetString("UnknownError", resourceCulture);
            }
        }
        
        internal static string Yes {
            get {
                return ResourceManager.GetString("Yes", resourceCulture);
            }
        }
    }
}
