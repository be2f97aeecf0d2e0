/*
 * Runs one card-terminal operation through a native library. ExecuteBankOperation turns an
 * Operation into an OperationDataRq XML request in a reusable in-memory stream, loads the library
 * from the configured path, calls its plain export or its callback export, and parses the returned
 * XML into a ResultOperation. Each native call loads the library, calls one export and frees the
 * library again. The stream, writer, reader and output builder are shared instance state, so one
 * instance serves one call at a time. Exceptions raised while building, calling or parsing are
 * logged and folded into an error result instead of propagating.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using System.IO;
using GarvaNix.BaseTypes;
using Error = GarvaNix.BaseTypes.Error;

namespace GarvaNix
{
    /// <summary>
    /// Execute bank operation
    /// </summary>
    /// <remarks>
    /// !!! Before using set path eBringe
    /// </remarks>
    class BankOperations
    {
        #region Members

        /// <summary>
        /// Signature of the export without a callback: the request goes in as an ANSI string and
        /// the native side returns the response through the out builder. StdCall has to match the
        /// export's calling convention for the stack to balance.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate void CardOperation([MarshalAs(UnmanagedType.LPStr)] string xmlIn,
                                            [MarshalAs(UnmanagedType.LPStr)] out StringBuilder xmlOut);

        /// <summary>
        /// Signature of the callback export: the same request and response, plus a delegate that
        /// native code can call with a string while the operation runs.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate void CardOperationCb([MarshalAs(UnmanagedType.LPStr)] string xmlIn,
                                            [MarshalAs(UnmanagedType.LPStr)] out StringBuilder xmlOut, ShowMessageDelegate actionCallback);

        /// <summary>
        /// Type of that status callback; CallPerformCardOperationCb builds one from the Action
        /// given to the constructor.
        /// </summary>
        public delegate void ShowMessageDelegate(string message);

        private string _eBringePath = "Путь к dll eBridgeLauncher";

        /// <summary>
        /// Backs both _xmlWriter and _xmlReader, so writing a request and reading it back share one
        /// position; GenerateXml rewinds between the two.
        /// </summary>
        private readonly MemoryStream _memoryStream;
        private readonly XmlTextWriter _xmlWriter;
        private readonly StreamReader _xmlReader;

        /// <summary>
        /// Holds the builder the native call hands back; it is replaced on each
        /// ExecuteBankOperation and then read by ParseResult.
        /// </summary>
        private StringBuilder _xmlOut;
        /// <summary>
        /// Export names looked up with GetProcAddress; _isCb decides which one is called.
        /// </summary>
        private string performCardOperationFunctionName = "PerformCardOperation";
        private string performCardOperationCbFunctionName = "PerformCardOperationCb";
        private const string FileResult = "EPOSRS.XML";
        private Action<string> _onStatusMessage;
        private bool _isCb;

        #endregion

        #region Constructors

        /// <summary>
        /// Stores the library path, the status callback and the callback-mode flag. It also creates
        /// a stream with a 1,048,576-byte (1024*1024) buffer whose length is set to zero, so the
        /// first request starts at byte 0. The writer and reader both use Encoding.Default, so the
        /// request is read back in the same code page it was written in.
        /// </summary>
        internal BankOperations(String eBringePath, Action<String> onStatusMessage, bool isCb)
        {
            _eBringePath = eBringePath;
            _onStatusMessage = onStatusMessage;
            _isCb = isCb;
            _memoryStream = new MemoryStream(1024*1024);
            _memoryStream.SetLength(0);
            _memoryStream.Seek(0, SeekOrigin.Begin);

            _xmlWriter = new XmlTextWriter(_memoryStream, Encoding.Default);
            _xmlReader = new StreamReader(_memoryStream, Encoding.Default);

            // Starting builder of the same capacity; the native call's out parameter replaces it.
            _xmlOut = new StringBuilder(1024*1024);
        }

        #endregion

        /// <summary>
        /// Clear in memory file cache
        /// </summary>
        private void ClearCache()
        {
            // Truncation matters as well as the rewind: a short request written after a longer one
            // would otherwise leave the tail of the old XML for ReadToEnd to return.
            _memoryStream.SetLength(0);
            _memoryStream.Seek(0, SeekOrigin.Begin);
        }

        /// <summary>
        /// Generate xml in memory
        /// </summary>
        /// <param name="op">Operation</param>
        /// <returns>Xml string</returns>
        private string GenerateXml(Operation op)
        {
            ClearCache();

            /* Write element Terminal */
            _xmlWriter.WriteStartElement("OperationDataRq");
            // The Simple scenario is written under its enum name; any other value is written as
            // the literal 2Step.
            _xmlWriter.WriteElementString("Scenary", (op.Scenary==ScenaryType.Simple)?op.Scenary.ToString():"2Step");
            _xmlWriter.WriteElementString("OperationType", op.OperationType.ToString());
			// Optional fields are written only when set. Amount uses invariant culture and at most
			// two decimals: 12.5m becomes 12.5, 100m becomes 100 and 3.456m becomes 3.46.
			if (op.Amount != null) _xmlWriter.WriteElementString("Amount", op.Amount.Value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture));
            if (!String.IsNullOrEmpty(op.Currency)) _xmlWriter.WriteElementString("Currency", op.Currency);
            // Format D writes the value as plain decimal digits, for example 42 becomes 42.
            if (op.OriginalCode != null) _xmlWriter.WriteElementString("OriginalCode", op.OriginalCode.Value.ToString("D"));
            if (op.DetailReport != null) _xmlWriter.WriteElementString("DetailReport", op.DetailReport.Value.ToString());
            _xmlWriter.WriteEndElement();
            // Flush moves the writer's buffered output into the stream before the rewind; without
            // it ReadToEnd could see a partial request.
            _xmlWriter.Flush();
            _memoryStream.Seek(0, SeekOrigin.Begin);

            return _xmlReader.ReadToEnd();
        }

        /// <summary>
        /// Get description operation
        /// </summary>
        /// <param name="op">Operation</param>
        /// <returns></returns>
        private static string GetOperationDescription(Operation op)
        {
            // -1 is printed for any optional field that is not set. For example, a CloseDay
            // request gives Simple,CloseDay,-1,<currency text>,-1,-1.
            var unsignedValue = -1;

            return string.Format("{0},{1},{2},{3},{4},{5}",
                                 op.Scenary.ToString(),
                                 op.OperationType.ToString(),
                                 op.Amount != null ? op.Amount : unsignedValue,
                                 String.IsNullOrEmpty(op.Currency) ? "пусто" : op.Currency,
                                 op.OriginalCode != null ? op.OriginalCode : unsignedValue,
                                 op.DetailReport != null ? (int)op.DetailReport : unsignedValue);
        }

        /// <summary>
        /// Cuts the response right after the first closing OperationResultRs tag so LoadXml gets
        /// one complete document. For example,
        /// '&lt;OperationResultRs&gt;…&lt;/OperationResultRs&gt;xyz' becomes
        /// '&lt;OperationResultRs&gt;…&lt;/OperationResultRs&gt;'. An empty string, or one without
        /// the tag, is returned unchanged.
        /// </summary>
        private string ValidateXmlResult(string xml)
        {
            if (!String.IsNullOrEmpty(xml) && xml.Contains("</OperationResultRs>"))
            {
                return xml.Substring(0, xml.IndexOf("</OperationResultRs>", StringComparison.Ordinal) + "</OperationResultRs>".Length);
            }
            return xml;
        }

        /// <summary>
        /// Parse result out xml
        /// </summary>
        /// <returns>Result Operation</returns>
        private ResultOperation ParseResult()
        {
            // Parses _xmlOut, so the native call must already have filled it. Each field comes
            // from the first element of that name anywhere in the document and keeps its default
            // when the element is absent. Non-numeric text in the integer fields makes
            // Convert.ToInt32 throw, and ExecuteBankOperation turns that into an error result.
            XmlDocument doc = new XmlDocument();
            // With no resolver, LoadXml does not fetch external DTDs or entities that the response
            // refers to.
            doc.XmlResolver = null;
            string loadXml = _xmlOut.ToString();
            doc.LoadXml(ValidateXmlResult(loadXml));
            ResultOperation result = new ResultOperation();
            XmlNode currentNode = doc.SelectSingleNode("//ResultCode");
            if (currentNode!=null) result.ResultCode=Convert.ToInt32(currentNode.InnerText);
            currentNode = doc.SelectSingleNode("//ResultText");
            if (currentNode!=null) result.ResultText=currentNode.InnerText;
            currentNode = doc.SelectSingleNode("//ChequeText");
            if (currentNode!=null) result.ChequeText=currentNode.InnerText;
            currentNode = doc.SelectSingleNode("//ChequeCount");
            if (currentNode!=null) result.ChequeCount=Convert.ToInt32(currentNode.InnerText);
            currentNode = doc.SelectSingleNode("//OriginalCode");
            if (currentNode != null) result.OriginalCode = Convert.ToInt32(currentNode.InnerText);
            // CardNumber is used first; CardNo is read only when CardNumber is absent.
            currentNode = doc.SelectSingleNode("//CardNumber");
            if (currentNode != null)
            {
                result.CardNumber = currentNode.InnerText;
            }
            else
            {
                currentNode = doc.SelectSingleNode("//CardNo");
                if (currentNode != null)
                    result.CardNumber = currentNode.InnerText;
            }
            currentNode = doc.SelectSingleNode("//AuthCode");
            if (currentNode != null) result.AuthCode = currentNode.InnerText;
            // A Totals object is created only when the response has a Totals element, so
            // result.Total keeps its default otherwise.
            currentNode = doc.SelectSingleNode("//Totals");
            if (currentNode!=null)
            {
                Totals totals = new Totals();
                XmlNode totalsNode = currentNode.SelectSingleNode("//SaleAmt");
                // Amount fields are parsed with invariant culture, so '1500.50' reads as 1500.50
                // on any machine locale.
                if (totalsNode!=null)totals.SaleAmt=Convert.ToDecimal(totalsNode.InnerText, System.Globalization.CultureInfo.InvariantCulture);
                totalsNode = currentNode.SelectSingleNode("//SaleCount");
                if (totalsNode != null) totals.SaleCount = Convert.ToDecimal(totalsNode.InnerText);
                totalsNode = currentNode.SelectSingleNode("//ReversalAmt");
                if (totalsNode != null) totals.ReversalAmt = Convert.ToDecimal(totalsNode.InnerText, System.Globalization.CultureInfo.InvariantCulture);
                totalsNode = currentNode.SelectSingleNode("//ReversalCount");
                if (totalsNode != null) totals.ReversalCount = Convert.ToDecimal(totalsNode.InnerText);
                totalsNode = currentNode.SelectSingleNode("//ReturnAmt");
                if (totalsNode != null) totals.ReturnAmt = Convert.ToDecimal(totalsNode.InnerText, System.Globalization.CultureInfo.InvariantCulture);
                totalsNode = currentNode.SelectSingleNode("//ReturnCount");
                if (totalsNode != null) totals.ReturnCount = Convert.ToDecimal(totalsNode.InnerText);
                totalsNode = currentNode.SelectSingleNode("//TotalAmt");
                if (totalsNode != null) totals.TotalAmt = Convert.ToDecimal(totalsNode.InnerText, System.Globalization.CultureInfo.InvariantCulture);
                totalsNode = currentNode.SelectSingleNode("//TotalCount");
                if (totalsNode != null) totals.TotalCount = Convert.ToDecimal(totalsNode.InnerText);
                result.Total = totals;
            }
            return result;
        }

        /// <summary>
        /// Builds the request, chooses the native export from _isCb, stores the response in _xmlOut
        /// and parses it. OperationResultType is Success only when ResultCode equals 0; every other
        /// code means Error.
        /// </summary>
        internal ResultOperation ExecuteBankOperation(Operation op)
        {
            try
            {
                var xmlIn = GenerateXml(op);
                if (_isCb)
                {
                    CallPerformCardOperationCb(xmlIn, out _xmlOut);
                }
                else
                {
                    CallPerformCardOperation(xmlIn, out _xmlOut);
                }

                
                ResultOperation result = ParseResult();
                result.OperationResultType = (result.ResultCode == 0) ? ResultType.Success : ResultType.Error;
                return result;
            }
            catch (Exception ex)
            {
                // The exception is logged and wrapped in a BankOperationException whose message
                // includes GetOperationDescription. IsException lets callers tell a thrown failure
                // apart from an error code reported by the terminal.
                QuaneRen.Globals.Log.Write(ex, this);
                return new ResultOperation{
                    IsException = true,
                    OperationResultType = ResultType.Error,
                    Exception = new BankOperationException(string.Format("Ошибка при выполнении банковской операции ({0})", GetOperationDescription(op)), ex)
                };
            }
        }

        /// <summary>
        /// Loads the library by path, resolves the export by name, binds it to the CardOperation
        /// signature and calls it once. The finally block frees the library even when the lookup or
        /// the call throws, and it also runs when loading failed and the handle is still zero.
        /// </summary>
        private void CallPerformCardOperation(string xmlIn, out StringBuilder xmlOut)
        {
            var nativeLibraryHandle = IntPtr.Zero;
            try
            {
                nativeLibraryHandle = NativeMethods.LoadLibrary(_eBringePath);
                if (nativeLibraryHandle == IntPtr.Zero)
                    throw new Exception("Не удалось загрузить библиотеку " + _eBringePath + "!");

                var cardOperationHandle = NativeMethods.GetProcAddress(nativeLibraryHandle, performCardOperationFunctionName);
                if (cardOperationHandle == IntPtr.Zero)
                    throw new Exception("Не удалось загрузить функцию " + performCardOperationFunctionName + "!");

                var cardOperation = (CardOperation)Marshal.GetDelegateForFunctionPointer(cardOperationHandle, typeof(CardOperation));

                // The native side sets xmlOut, which is marshalled back as an ANSI string.
                cardOperation(xmlIn, out xmlOut);
            }
            finally
            {
                NativeMethods.FreeLibrary(nativeLibraryHandle);
            }
        }

        #region CB

        /// <summary>
        /// Same load, resolve, call and free sequence as CallPerformCardOperation, but bound to the
        /// callback export.
        /// </summary>
        private void CallPerformCardOperationCb(string xmlIn, out StringBuilder xmlOut)
        {
            var nativeLibraryHandle = IntPtr.Zero;
            try
            {
                nativeLibraryHandle = NativeMethods.LoadLibrary(_eBringePath);
                if (nativeLibraryHandle == IntPtr.Zero)
                    throw new Exception("Не удалось загрузить библиотеку " + _eBringePath + "!");

                var cardOperationHandle = NativeMethods.GetProcAddress(nativeLibraryHandle, performCardOperationCbFunctionName);
                if (cardOperationHandle == IntPtr.Zero)
                    throw new Exception("Не удалось загрузить функцию " + performCardOperationCbFunctionName + "!");

                var cardOperation = (CardOperationCb)Marshal.GetDelegateForFunctionPointer(cardOperationHandle, typeof(CardOperationCb));

                // Wraps the Action in a ShowMessageDelegate so it can be marshalled to native code
                // as a function pointer for this call.
                cardOperation(xmlIn, out xmlOut, new ShowMessageDelegate(_onStatusMessage.Invoke));
            }
            finally
            {
                NativeMethods.FreeLibrary(nativeLibraryHandle);
            }
        }

        #endregion CB
        #region NativeMethods

        /// <summary>
        /// kernel32 imports for run-time loading, so the library path comes from the constructor
        /// instead of a fixed DllImport.
        /// </summary>
        private static class NativeMethods
        {
            [DllImport("kernel32.dll")]
            public static extern IntPtr LoadLibrary(string dllToLoad);

            [DllImport("kernel32.dll")]
            public static extern IntPtr GetProcAddress(IntPtr hModule, string procedureName);

            [DllImport("kernel32.dll")]
            [return: MarshalAs(UnmanagedType.Bool)]
            public static extern bool FreeLibrary(IntPtr hModule);
        }

        #endregion
    }
}
