/*
 * Drives a network fiscal register for the cash desk. Settings arrive through Parameters, Open
 * builds _driverManager from them and fills _features, and Init turns the configured header and
 * footer texts into two parallel lists: comment requests for fiscal documents and formatted lines
 * for text documents. A document is assembled in fields between a Begin call and an End call:
 * BeginReceipt or BeginTextDoc sets _receiptType and creates the request, item, text, barcode and
 * discount calls add to it, and EndReceipt sends one request before ClearInfo empties the buffers.
 * Amounts leave as Money values divided by 100 and come back from the service multiplied by 100.
 * Reports are either produced by the service (X, Z and Z copies) or built as text in
 * PrintExtReport from the database manager chosen in Open, and members that touch this shared
 * state mostly do so under the _sync lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;
using System.Threading;
using MidaRex;
using MidaRex.Enum;
using MidaRex.Model.Request;
using MidaRex.Model.Response;
using PrinterDbManager.Enums;
using PrinterDbManager.Interfaces;
using PrinterDbManager.Managers;
using QuaneRen.Devices;
using QuaneRen.Devices.Printers;
using QuaneRen.Globals;
using QuaneRen.Globals.TemplatePrintInfo;
using QuaneRen.Globals.Units;
using Log = QuaneRen.Globals.Log;
using Parameter = QuaneRen.Globals.Parameter;
using PaymentType = QuaneRen.Devices.Printers.PaymentType;
using ReceiptType = QuaneRen.Devices.Printers.ReceiptType;
using PaymentReqType = MidaRex.Enum.PaymentType;
using CashDeskSys = QuaneRen.MP2003.CashDesk.CashDeskSys;
using CashPvg = QuaneRen.MP2003.Globals.CashDesk.CashPvg;

namespace MidaRexVelralin
{
    public class MidaRexFiscalPrinter : IPcsFiscalPrinter
    {
        #region Fields

        /// <summary>
        /// Keys of the settings exchanged through Parameters. The getter tags each Parameter with
        /// one of these numbers and the setter dispatches on it, so a renumbered member would no
        /// longer match parameters created with the old number. Values 3 and 4 are not used as
        /// keys.
        /// </summary>
        protected enum SettingsParameter
        {
            SerialNum = 1,
            Pin = 2,
            CodeTableCp866 = 5,
            SessionFileDirectory = 6,
            Cutter = 7,
            PrinterName = 8,
            /// <summary>
            /// Characters per line. Open pushes it to the service, and the features read it back as
            /// the width of both text document lines and fiscal comment lines.
            /// </summary>
            QtyCharsInLine = 9,
            QtyLinePapperCut = 10,
            HorizontalСompression = 11,
            VerticalСompression = 12,
            CutterPause = 13,
            UseBuferImage = 14,
            LineSpace = 15,
            WidthBarcode = 16,
        }

        /// <summary>
        /// Display strings for the yes/no choices in Parameters. The setter compares against _yes
        /// exactly, so any other string, null included, reads as no.
        /// </summary>
        protected string _yes = "Да";
        protected string _no = "Нет";

        /// <summary>
        /// PIN and serial number come only from the Parameters setter and are read once, when Open
        /// constructs the driver manager; a later change takes effect only at the next Open.
        /// </summary>
        private string _pin;

        /// <summary>
        /// Printer name handed to the driver manager in Open; empty by default, with a 0 to 256
        /// range offered in Parameters.
        /// </summary>
        private string _printerName = string.Empty;
        /// <summary>
        /// When false, every method that finishes a print (text documents, reports, fiscal
        /// receipts) waits _cutterPause milliseconds afterwards while still holding _sync.
        /// </summary>
        private bool _isCutter = true;
        /// <summary>
        /// Pause in milliseconds used when no cutter is configured; Parameters offers 0 to 60000,
        /// and the initial value is one second.
        /// </summary>
        private int _cutterPause = 1000;

        /// <summary>
        /// Also returned by SerialNum; like _pin, it reaches the driver only through Open.
        /// </summary>
        private string _serialNum;

        // Порт подключения
        private Port _port;

        /// <summary>
        /// Capability set filled in Open and returned by reference from Features. Its
        /// TextDocLineLength and FiscalCommentLineLength also size the separator rules built here,
        /// and they are assigned only in Open.
        /// </summary>
        private readonly PrinterFeatures _features = new PrinterFeatures();

        // Номер кодировки символов принтера
        private int _codeTable = 17;

        // Количество символов в строке чека
        private int _qtyCharsInLine = 48;

        // Количество строк прогона ленты при отрезке
        private byte _qtyLinePapperCut = 5;

        // Горизонтальное сжатие
        private bool _isHorizontalСompression;

        // Вертикальное сжатие
        private bool _isVerticalСompression;

        // Множитель ширины штрихкода
        private byte _widthBarcode = 2;

        // Формат вывода денег
        private string _moneyFormat = "F2";

        // Валюта отчетов
        private CurrencyType? _fisclCurrencyType;

        // Режим работы ресторана
        private bool _restaurantMode;

        // Печатать скидку по каждой позиции
        private bool _printDiscountEachPosition;

        // Минимальная купюра
        decimal _minMoney = new decimal(1, 0, 0, false, 2);

        // Выгружать текст в начале чека
        private bool _isSendSection;

        // Отдавать вес из маркированной продукции
        private bool _isSendWeightFromMarkItem;

        // Выводить на печать номер кассы
        private bool _isPrintCashDeskId;

        // Номер кассы
        private int _cashDeskId;

        // Текст в начале и конце отчета
        readonly List<string> _textDoc = new List<string>();

        // Текст в начале чека
        readonly List<string> _textHeaderDoc = new List<string>();

        // Список штрихкодов в Code128
        private List<string> _barcodes = new List<string>();

        // Тип печатаемого документа
        private ReceiptType? _receiptType;

        // Чек продажи
        private NewSaleReqInfo _saleReceipt;

        // Чек возврата
        private NewMoneyBackReqInfo _refundReceipt;

        // Чек аннулирования
        private NewRollbackReqInfo _nullabelReceipt;

        // Не фискальные символы в начале чека
        private List<CommentReqInfo> _headers = new List<CommentReqInfo>();

        // Не фискальные символы в начале чека
        private List<LineReqInfo> _headersNotFiscal = new List<LineReqInfo>();

        // Не фискальные символы в конце чека
        private List<CommentReqInfo> _footers = new List<CommentReqInfo>();

        // Не фискальные символы в конце чека
        private List<LineReqInfo> _footersNotFiscal = new List<LineReqInfo>();

        // Кассир
        private string _cashierName = string.Empty;

        // Строки нефискального документа
        private List<LineReqInfo> _textReceipt = new List<LineReqInfo>();

        // Менеджер для работы а БД
        IDbManagerReport _dbManagerReoprt;

        // Менеджер отправки запросов
        VelleRelManager _driverManager;

        // Интервал отображения QR кода
        private int _showQrTimeout = 5;

        // Наименования видов оплаты
        private Dictionary<PaymentType, string> _namePayments = new Dictionary<PaymentType, string>();

        // Признаки дополнительных видов оплаты
        private Dictionary<PaymentType, bool> _additionalPayments = new Dictionary<PaymentType, bool>();

        // Список валют
        private List<PrinterCurrency> _currencys = new List<PrinterCurrency>();

        // Объект синхронизации потоков
        private readonly object _sync = new object();

        #endregion

        #region IDevice

        /// <summary>
        /// Connects to the register. It picks the report database manager from file settings, then,
        /// under _sync, checks the license flag of the current cash profile, creates and
        /// initialises _driverManager with the settings loaded through Parameters, and records the
        /// capability flags in _features. Any failure in the connection part is rethrown as
        /// FiscalPrinterException and leaves _features untouched for that call.
        /// </summary>
        public void Open(Port port)
        {
            _port = port;
            // dbTypeCashDesk takes priority: its MS SQL value selects MsSqlDbManager and any other
            // value selects FbDbManager. dbType is read only when dbTypeCashDesk is absent, and a
            // value outside its three cases leaves _dbManagerReoprt as it was; PrintExtReport
            // cases 1 to 3 call that manager.
            if (FileSettings.IsParameterExist("dbTypeCashDesk"))
            {
                this._dbManagerReoprt = FileSettings.GetString("dbTypeCashDesk") == "dbMSSqlServer2000" ? new MsSqlDbManager() : (IDbManagerReport) new FbDbManager();
            }
            else if (FileSettings.IsParameterExist("dbType"))
            {
                switch (FileSettings.GetString("dbType"))
                {
                    case "dbMSSqlServer2000":
                        _dbManagerReoprt = new MsSqlDbManager();
                        break;
                    case "dbPostgre":
                        _dbManagerReoprt = new PgSqlDbManager();
                        break;
                    case "dbFirebird":
                        _dbManagerReoprt = new FbDbManager();
                        break;
                }
            }

            // The database choice above runs outside the lock; from here on, including network
            // setup, other threads wait on _sync.
            lock (_sync)
            {
                try
                {
                    // The cash profile supplies both the license flag checked next and the QR
                    // display timeout read after initialisation.
                    var cashProfile = CashDeskSys.Domain.CashDeskDomainService.GetUniqueInstance().CurrentCashProfile;
                    // Without IsRunLicensePks the method throws before any manager is created, so
                    // on a first Open _driverManager stays null and IsOpened keeps returning
                    // false.
                    if (!cashProfile.IsRunLicensePks)
                        throw new Exception("Для работы с программной кассой необходимо выполнить обновление PowerPOS!");
                    // The settings fields are read only here: serial number, PIN and printer name
                    // feed the constructor, and the port number is narrowed to short, so
                    // DefaultPort's 1828 passes unchanged.
                    _driverManager = new VelleRelManager(port.IPAddress, (short)port.Number, _serialNum, _pin, _printerName);
                    // Init runs before the service fields are assigned. The values below are
                    // copied from the fields at this moment, so later Parameters changes reach the
                    // printer only through a new Open or Reset(true).
                    _driverManager.Init();
                    _driverManager.Service.CodeTable = _codeTable;
                    _driverManager.Service.QtyCharsInLine = _qtyCharsInLine;
                    _driverManager.Service.QtyLinePapperCut = _qtyLinePapperCut;
                    _driverManager.Service.IsHorizontalСompression = _isHorizontalСompression;
                    _driverManager.Service.IsVerticalСompression = _isVerticalСompression;

                    // Seconds the receipt QR code stays on the customer display. A profile without
                    // the value yields 5, and StartClearLinqThread skips its wait when the value
                    // is 0 or less.
                    _showQrTimeout = cashProfile.Parameters.GetNumberParameter(CashPvg.TimeoutOfShowingQrCode).GetValueOrDefault(5);
                }
                catch (Exception e)
                {
                    // Every failure, the license check included, is wrapped with the connection
                    // error prefix, and the original exception stays as InnerException.
                    throw new FiscalPrinterException("Ошибка открытия соединения! " + e.Message, e);
                }

                // Capability flags are set only after a successful connection. All of them are
                // fixed values except the two line lengths at the end.
                _features.RefundCashless = true;
                _features.SetPaymentTypes = true;
                _features.ArtRegistration = false;
                _features.OnlineMode = false;
                _features.MaxRecItemCount = 1000;
                _features.SeparateRecCounters = false;
                _features.CashBoxControl = true;
                _features.PrintNonFiscalDoc = true;
                _features.PrintCheckCopy = true;
                _features.PrintCommentsInCheck = true;
                _features.PaymentSumControl = true;
                _features.SetTaxes = false;
                _features.DisplayLen = 20;
                _features.PrintSavedSalesReport = false;
                _features.IsReadRecCopy = true;
                _features.IsMultyCurrency = false;
                _features.IsPrintReceiptToQrLink = true;
                // Both line lengths are read back from the service after QtyCharsInLine was
                // assigned above. PrintTemplate, AddTextInReceipt and the text item layout use
                // TextDocLineLength, and GetTextDocInfo uses FiscalCommentLineLength.
                _features.TextDocLineLength = _driverManager.Service.QtyCharsInLine;
                _features.FiscalCommentLineLength = _driverManager.Service.QtyCharsInLine;
            }
        }

        /// <summary>
        /// The device version does not enter the connection; this overload behaves like Open(port).
        /// </summary>
        public void Open(Port port, string deviceVersion)
        {
            this.Open(port);
        }

        /// <summary>
        /// Closes the driver connection and forgets the manager so that IsOpened turns false.
        /// </summary>
        public void Close()
        {
            lock (_sync)
            {
                try
                {
                    // If Close throws, the field is not cleared and IsOpened still reports true.
                    // Calling this with no manager also fails here and is reported as a closing
                    // error.
                    _driverManager.Close();
                    _driverManager = null;
                }
                catch (Exception ex)
                {
                    throw new FiscalPrinterException("Ошибка закрытия соединения! " + ex.Message, ex);
                }
            }
        }

        #endregion IDevice

        #region IFiscalPrinter

        /// <summary>
        /// Forwards the bitmap to the service without taking _sync; failures are wrapped with the
        /// logo error prefix.
        /// </summary>
        public void SetLogo(Bitmap bmp)
        {
            try
            {
                _driverManager.Service.SetLogo(bmp);

            }
            catch (Exception ex)
            {
                throw new FiscalPrinterException("Ошибка загрузки логотипа чека! " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Loads the printing context: option flags, header and footer texts and cash desk
        /// settings. Each text line is stored twice, as a centred Useful comment for fiscal
        /// requests and as a Formatted line for text documents, and all four lists are rebuilt from
        /// scratch on each call.
        /// </summary>
        public void Init(string[] header, string[] footer, string[] firstHeader, string[] endFooter, string recNumberForNoFiscalReceipt, string recNumberForNoFiscalRefundReceipt, PrinterOptions options)
        {
            try
            {
                lock (_sync)
                {
                    var cashProfile = CashDeskSys.Domain.CashDeskDomainService.GetUniqueInstance().CurrentCashProfile;
                    // Clearing these also drops any text buffered by AddTextInReceipt,
                    // PrintClientInfo or PrintBottomComment for a document still in progress.
                    _textDoc.Clear();
                    _textHeaderDoc.Clear();

                    // Restaurant mode is refused by throwing. This happens after the two text
                    // buffers are cleared but before the header and footer lists are rebuilt, so
                    // the lists from the previous Init survive the failure.
                    _restaurantMode = (options & PrinterOptions.SendPartnerAdditionalParameters) != 0;
                    if (_restaurantMode)
                    {
                        throw new FiscalPrinterException("Функционал ресторана не поддерживается!");
                    }

                    // When set, item requests carry a SectionId, and the department refund of
                    // PrintExtReport case 4 also carries a SectionName.
                    _isSendSection = (options & PrinterOptions.PrintSectionNumberInReadingRep) != 0;
                    // When set, PrintRecDiscount ignores receipt discounts, and PrintReceiptItem
                    // adds each item's RecDiscount share to that item's own discount instead.
                    _printDiscountEachPosition = (options & PrinterOptions.PrintDiscAfterItem) != 0;

                    _headers.Clear();
                    _footers.Clear();
                    _headersNotFiscal.Clear();
                    _footersNotFiscal.Clear();

                    // Headers are built in the order firstHeader then header, footers in the order
                    // footer then endFooter. A null array throws and is wrapped as an
                    // initialisation error.
                    foreach (var header1 in firstHeader)
                    {
                        _headers.Add(new CommentReqInfo()
                        {
                            CommentType = CommentReqType.Useful,
                            Content = header1,
                            Align = AlignCommentType.Center,
                        });

                        // Non-fiscal twin of the comment above, used where raw lines are printed:
                        // text documents, nonfiscal and operator receipts, PrintNullRec, extended
                        // reports 1 to 3 and Z report copies.
                        _headersNotFiscal.Add(new LineReqInfo(LineType.Formatted)
                        {
                            Text = header1,
                            Symbol = ' ',
                        });
                    }
                    foreach (var head in header)
                    {
                        _headers.Add(new CommentReqInfo()
                        {
                            CommentType = CommentReqType.Useful,
                            Content = head,
                            Align = AlignCommentType.Center,
                        });
                        _headersNotFiscal.Add(new LineReqInfo(LineType.Formatted)
                        {
                            Text = head,
                            Symbol = ' ',
                        });
                    }
                    foreach (var foot in footer)
                    {
                        _footers.Add(new CommentReqInfo()
                        {
                            CommentType = CommentReqType.Useful,
                            Content = foot,
                            Align = AlignCommentType.Center,
                        });
                        _footersNotFiscal.Add(new LineReqInfo(LineType.Formatted)
                        {
                            Text = foot,
                            Symbol = ' ',
                        });
                    }
                    foreach (var footNotFis in endFooter)
                    {
                        _footers.Add(new CommentReqInfo()
                        {
                            CommentType = CommentReqType.Useful,
                            Content = footNotFis,
                            Align = AlignCommentType.Center,
                        });
                        _footersNotFiscal.Add(new LineReqInfo(LineType.Formatted)
                        {
                            Text = footNotFis,
                            Symbol = ' ',
                        });
                    }

                    // Read on every Init. When false, PrintReceiptItem sends weighed marked goods
                    // as one unit with the weight written into the name.
                    _isSendWeightFromMarkItem = cashProfile.Parameters[CashPvg.SendWeightFromMarkItem];

                    // Controls the dashed cash desk number block added to text documents, X and Z
                    // reports, extended reports, refunds, annulments, deposits and withdrawals.
                    _isPrintCashDeskId = cashProfile.Parameters[CashPvg.PrintStationNumberOnReceipts];
                    // Number printed in that block after the caption from the cash desk string
                    // table.
                    _cashDeskId = cashProfile.CashDeskId;
                }
            }
            catch (Exception e)
            {
                throw new FiscalPrinterException("Ошибка инициализации! " + e.Message, e);
            }
        }

        /// <summary>
        /// Returns the current field values, not a fixed set; the port type is not consulted.
        /// </summary>
        public Parameter[] GetParameters(PortType portType)
        {
            return Parameters;
        }

        /// <summary>
        /// Same as GetParameters, so the defaults a caller sees are whatever the fields hold now:
        /// the initialisers before any setter call, the last written values afterwards.
        /// </summary>
        public Parameter[] GetDefaultParameters(PortType portType)
        {
            return GetParameters(portType);
        }

        /// <summary>
        /// Linear scan of PortTypes; with the single Ethernet entry, every other port type gives
        /// false.
        /// </summary>
        public bool IsPortSupported(PortType portType)
        {
            foreach (var t in PortTypes)
            {
                if (t == portType)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// A new one-element array is built on each read, so a caller cannot change the list
        /// another caller sees.
        /// </summary>
        public PortType[] PortTypes => new List<PortType> { PortType.Ethernet }.ToArray();

        /// <summary>
        /// Ethernet port 1828 on the loopback address.
        /// </summary>
        public Port DefaultPort => new Port(PortType.Ethernet, 1828, "127.0.0.1");

        /// <summary>
        /// Exposes the settings as Parameter objects keyed by SettingsParameter. Reading and
        /// writing both hold _sync, and neither touches an open connection.
        /// </summary>
        public Parameter[] Parameters
        {
            get
            {
                lock (_sync)
                {
                    // Each entry carries the key, the current value, either a numeric pair of
                    // bounds or a list of allowed choices, and a caption; for example the line
                    // length is offered between 10 and 1024, starting at 48.
                    var list = new List<Parameter>();

                    list.Add(new Parameter((int)SettingsParameter.Pin, _pin, 1, 10, "Пин-код"));
                    list.Add(new Parameter((int)SettingsParameter.SerialNum, _serialNum, 1, 14, "Серийный номер"));
                    list.Add(new Parameter((int)SettingsParameter.PrinterName, _printerName, 0, 256, "Название принтера"));
                    list.Add(new Parameter((int)SettingsParameter.CodeTableCp866, _codeTable, 0, int.MaxValue, "Номер таблицы символов"));
                    list.Add(new Parameter((int)SettingsParameter.QtyCharsInLine, _qtyCharsInLine, 10, 1024, "Длина строки"));
                    // Boolean settings are shown as one of the two choice strings, and the setter
                    // maps them back by string comparison.
                    list.Add(new Parameter((int)SettingsParameter.HorizontalСompression, _isHorizontalСompression ? _yes : _no, new string[] { _yes, _no }, "Горизонтальное сжатие"));
                    list.Add(new Parameter((int)SettingsParameter.VerticalСompression, _isVerticalСompression ? _yes : _no, new string[] { _yes, _no }, "Вертикальное сжатие"));
                    // The byte field is widened to int for display; the 0 to 255 bounds match what
                    // the setter's byte cast can hold.
                    list.Add(new Parameter((int)SettingsParameter.QtyLinePapperCut, (int)_qtyLinePapperCut, 0, 255, "Количество строк отступа при отрезке"));
                    // The cutter uses its own pair of choice strings, and the setter treats every
                    // value except the negative one as present.
                    list.Add(new Parameter((int)SettingsParameter.Cutter, (_isCutter ? "Есть" : "Нет"), new string[] { "Есть", "Нет" }, "Отрезчик"));
                    list.Add(new Parameter((int)SettingsParameter.CutterPause, _cutterPause, 0, 60000, "Пауза при отрезке, мс."));
                    // Barcode width multiplier, bounded 1 to 3. It becomes the
                    // Code128HorizontalSize or the comment Width of every barcode built here.
                    list.Add(new Parameter((int)SettingsParameter.WidthBarcode, (int)_widthBarcode, 1, 3, "Множитель ширины штрихкода"));

                    return list.ToArray();
                }
            }
            // Applies only the keys present in the array, in array order, so a later duplicate key
            // wins. Unknown keys are ignored, and nothing is pushed to the service until the next
            // Open.
            set
            {
                lock (_sync)
                {
                    // A null array makes foreach throw before any field changes.
                    foreach (var par in value)
                    {
                        switch (par.Key)
                        {
                            case (int)SettingsParameter.SerialNum:
                                {
                                    _serialNum = par.StringValue;
                                    break;
                                }
                            case (int)SettingsParameter.Pin:
                                {
                                    _pin = par.StringValue;
                                    break;
                                }
                            case (int)SettingsParameter.CodeTableCp866:
                                {
                                    _codeTable = par.IntValue;
                                    break;
                                }
                            case (int)SettingsParameter.Cutter:
                                {
                                    // Comparison is with the literal negative choice, so null or
                                    // any unexpected string turns the cutter on and removes the
                                    // pause after printing.
                                    _isCutter = par.StringValue != "Нет";
                                    break;
                                }
                            case (int)SettingsParameter.VerticalСompression:
                                {
                                    // Only an exact match with _yes enables compression; null and
                                    // any other text disable it. The horizontal case below works
                                    // the same way.
                                    _isVerticalСompression = par.StringValue == _yes;
                                    break;
                                }
                            case (int)SettingsParameter.HorizontalСompression:
                                {
                                    _isHorizontalСompression = par.StringValue == _yes;
                                    break;
                                }
                            case (int)SettingsParameter.QtyLinePapperCut:
                                {
                                    // The cast keeps the low byte: 300 becomes 44. Values inside
                                    // the advertised 0 to 255 range are kept as given.
                                    _qtyLinePapperCut = (byte)par.IntValue;
                                    break;
                                }
                            case (int)SettingsParameter.QtyCharsInLine:
                                {
                                    // No range check here; the 10 to 1024 bounds are only
                                    // advertised in the getter.
                                    _qtyCharsInLine = par.IntValue;
                                    break;
                                }
                            case (int)SettingsParameter.PrinterName:
                                {
                                    _printerName = par.StringValue;
                                    break;
                                }
                            case (int)SettingsParameter.CutterPause:
                                {
                                    _cutterPause = par.IntValue;
                                    break;
                                }
                            case (int)SettingsParameter.WidthBarcode:
                                {
                                    // Same byte truncation as the paper cut count; 1 to 3 is the
                                    // advertised range.
                                    _widthBarcode = (byte)par.IntValue;
                                    break;
                                }
                        }
                    }
                }
            }
        }

        public string DeviceName => "MidaRex";

        public string DeviceFriendlyName => "IMLab V_1.8";


        /// <summary>
        /// Reports only whether a manager object exists. It does not contact the printer, so a
        /// dropped connection still reads as open until Close clears the field.
        /// </summary>
        public bool IsOpened
        {
            get
            {
                try
                {
                    lock (_sync)
                    {
                        return _driverManager != null;
                    }
                }
                catch (Exception ex)
                {
                    throw new FiscalPrinterException("Ошибка чтения [Открыт принтер или нет]! " + ex.Message, ex);
                }

            }
        }

        /// <summary>
        /// Asks the service for the next receipt number on each read and formats it with no group
        /// separators: 1234 becomes "1234".
        /// </summary>
        public string NextRecNum
        {
            get
            {
                try
                {
                    lock (_sync)
                    {
                        var queryNubmerCheck = _driverManager.Service.NextChequeNumber();
                        return queryNubmerCheck.ToString("0");
                    }
                }
                catch (Exception ex)
                {
                    throw new FiscalPrinterException("Ошибка чтения фискального номера следующего чека! " + ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Sales and refunds share one counter here, so this is the same value as NextRecNum.
        /// </summary>
        public string NextRefRecNum
        {
            get { return NextRecNum; }
        }

        /// <summary>
        /// Uses the number of the currently open shift, or 0 when the token reports no shift state;
        /// with shift 12 open this returns "12".
        /// </summary>
        public string NextZRepNum
        {
            get
            {
                try
                {
                    lock (_sync)
                    {
                        ushort uNumeber = _driverManager.Service.GetTokenState().ShiftState?.ShiftNumber ?? 0;
                        return uNumeber.ToString("0");
                    }
                }
                catch (Exception ex)
                {
                    throw new FiscalPrinterException("Ошибка чтения номера следующего Z-отчета! " + ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Delegates to LastRecNum, so refunds report the shared receipt counter.
        /// </summary>
        public string LastRefRecNum
        {
            get { return LastRecNum; }
        }

        /// <summary>
        /// Derives the last number as next minus one. On a first failure it calls CheckService and
        /// retries once, and only the second failure is wrapped.
        /// </summary>
        public string LastRecNum
        {
            get
            {
                try
                {
                    lock (_sync)
                    {
                        uint queryNubmerCheck;
                        try
                        {
                            // With the service reporting 101 as next, this returns "100".
                            queryNubmerCheck = _driverManager.Service.NextChequeNumber() - 1;
                            return queryNubmerCheck.ToString("0");
                        }
                        catch (Exception)
                        {
                            // CheckService gets one chance to restore the service before the
                            // repeated query; an exception from either call here goes to the outer
                            // handler.
                            _driverManager.CheckService();
                            queryNubmerCheck = _driverManager.Service.NextChequeNumber() - 1;
                            return queryNubmerCheck.ToString("0");
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw new FiscalPrinterException("Ошибка чтения фискального номера последнего чека! " + ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Uses the open shift number minus one; with no shift state the fallback 1 gives "0". With
        /// shift 12 open it returns "11".
        /// </summary>
        public string LastZRepNum
        {
            get
            {
                try
                {
                    lock (_sync)
                    {
                        // The ushort shift number is widened to int before the subtraction, so a
                        // shift number of 0 gives "-1" rather than wrapping.
                        int uNumber = _driverManager.Service.GetTokenState().ShiftState?.ShiftNumber ?? 1;
                        return (uNumber - 1).ToString("0");
                    }
                }
                catch (Exception ex)
                {
                    throw new FiscalPrinterException("Ошибка чтения номера следующего Z-отчета! " + ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// A shift counts as open when the token state carries a ShiftState object; its contents
        /// are not inspected.
        /// </summary>
        public bool SessionOpened
        {
            get
            {
                try
                {
                    lock (_sync)
                    {
                        return _driverManager.Service.GetTokenState().ShiftState != null;
                    }
                }
                catch (Exception ex)
                {
                    throw new FiscalPrinterException("Ошибка чтения признака открытой смены! " + ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Fixed values: the device reports fiscal, non-demo operation.
        /// </summary>
        public bool FiscalMode => true;

        public bool DemoMode => false;

        /// <summary>
        /// True only when GetStatus returns SkoConnected; any other status value gives false.
        /// </summary>
        public bool IsSknoConnectServer
        {
            get
            {
                try
                {
                    lock (_sync)
                    {
                        return _driverManager.Service.GetStatus() == SkoStatusType.SkoConnected;
                    }
                }
                catch (Exception ex)
                {
                    throw new FiscalPrinterException("Ошибка чтения состояния связи с СКО! " + ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// The name is copied into each request when that request is created (BeginReceipt,
        /// deposits, withdrawals, department refunds, Z report) and read at print time for X
        /// reports, so setting it after BeginReceipt does not change an open sale or refund.
        /// </summary>
        public string CashierName
        {
            get
            {
                lock (_sync)
                {
                    return _cashierName;
                }
            }
            set
            {
                lock (_sync)
                {
                    _cashierName = value;
                }
            }
        }

        /// <summary>
        /// Reports a fixed Money(1) and ignores assignments; the rounding step used by the cashier
        /// report is _minMoney.
        /// </summary>
        public Money MinMoney
        {
            get { return new Money(1); }
            set { }
        }

        /// <summary>
        /// 0 decimal places when Money.DoNotShowCoins is set, otherwise 2; assignments are ignored.
        /// </summary>
        public byte DecimalPlaceMoney
        {
            get
            {
                return Money.DoNotShowCoins ? (byte)0 : (byte)2;
            }
            set { }
        }

        /// <summary>
        /// The getter hands out the live list without locking; the setter rebuilds the list and
        /// derives the fiscal currency from the base currency.
        /// </summary>
        public List<PrinterCurrency> Currencies
        {
            get { return _currencys; }
            set
            {
                lock (_sync)
                {
                    _currencys.Clear();
                    PrinterCurrency? baseCurrency = null;
                    // Each source entry is copied field by field into a new PrinterCurrency, and
                    // its decimal places and minimum banknote are then set by the branch below.
                    foreach (var curr in value)
                    {
                        PrinterCurrency printerCurrency = new PrinterCurrency()
                        {
                            Id = curr.Id,
                            Code = curr.Code,
                            Name = curr.Name,
                            Rate = curr.Rate,
                            IsBaseCurrency = curr.IsBaseCurrency,
                            IsAddingCurrency = curr.IsAddingCurrency,
                        };
                        // The base currency follows the Money settings: with Money.RoundSumma 50
                        // its MinBanknote becomes 0.50, and with DoNotShowCoins its decimal places
                        // become 0. Every other currency gets 2 places and 0.01.
                        if (curr.IsBaseCurrency)
                        {
                            printerCurrency.DecimalPlace = Money.DoNotShowCoins ? (byte)0 : (byte)2;
                            printerCurrency.MinBanknote = (decimal)Money.RoundSumma / 100;
                            // If several entries are marked as base, the last one wins.
                            baseCurrency = printerCurrency;
                        }
                        else
                        {
                            printerCurrency.DecimalPlace = 2;
                            printerCurrency.MinBanknote = 0.01m;
                        }
                        _currencys.Add(printerCurrency);
                    }
                    // Without a base currency _fisclCurrencyType keeps its previous value;
                    // requests then send that value (null initially), and reads through
                    // GetValueOrDefault use the enum's default member.
                    if (baseCurrency.HasValue)
                    {
                        var basecurr = baseCurrency.Value;
                        // Numeric currency codes 643, 840, 933 and 978 map to RUB, USD, BYN and
                        // EUR; any other code leaves the previous fiscal currency in place.
                        switch (basecurr.Id)
                        {
                            case (643):
                                _fisclCurrencyType = CurrencyType.RUB;
                                break;
                            case (840):
                                _fisclCurrencyType = CurrencyType.USD;
                                break;
                            case (933):
                                _fisclCurrencyType = CurrencyType.BYN;
                                break;
                            case (978):
                                _fisclCurrencyType = CurrencyType.EUR;
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the local computer clock; the register's own time is neither read nor set.
        /// </summary>
        public DateTime PrinterTime
        {
            get { return DateTime.Now; }
            set { }
        }

        /// <summary>
        /// The value loaded through Parameters, or null before any setter call.
        /// </summary>
        public string SerialNum => _serialNum;

        /// <summary>
        /// A new table on each read. Rates are passed as a percentage times 100, so Tax10 is 10*100
        /// = 1000; Zero and TaxNone both carry a 0 rate, and assignments are ignored.
        /// </summary>
        public Hashtable Taxes
        {
            get
            {
                return new Hashtable()
                {
                    {TaxGrp.Zero, new PrinterTaxGrp(PrinterTaxGrp.TaxType.None, new Percent(0), new Percent[0])},
                    {TaxGrp.TaxNone, new PrinterTaxGrp(PrinterTaxGrp.TaxType.None, new Percent(0), new Percent[0])},
                    {TaxGrp.Tax10, new PrinterTaxGrp(PrinterTaxGrp.TaxType.None, new Percent((uint)(10*100)), new Percent[0])},
                    {TaxGrp.Tax20, new PrinterTaxGrp(PrinterTaxGrp.TaxType.None, new Percent((uint)(20*100)), new Percent[0])},
                    {TaxGrp.Tax25, new PrinterTaxGrp(PrinterTaxGrp.TaxType.None, new Percent((uint)(25*100)), new Percent[0])},
                };
            }
            set { }
        }

        /// <summary>
        /// Returns the shared instance, not a copy, so a caller's change to it is seen here too.
        /// </summary>
        public PrinterFeatures Features
        {
            get
            {
                lock (_sync)
                {
                    return _features;
                }
            }
        }

        /// <summary>
        /// The service reports the drawer amount for the fiscal currency in currency units;
        /// multiplying by 100 gives the Money amount, so 125.50 becomes new Money(12550).
        /// </summary>
        public Money CashSum
        {
            get
            {
                try
                {
                    lock (_sync)
                    {
                        // With no fiscal currency set, GetValueOrDefault asks for the enum's
                        // default member.
                        var sumMoney = _driverManager.Service.GetCashIn(_fisclCurrencyType.GetValueOrDefault());
                        return new Money(sumMoney * 100);
                    }
                }
                catch (Exception ex)
                {
                    throw new FiscalPrinterException("Ошибка чтения суммы в денежном ящике! " + ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Requests an X report in Preview mode, so nothing is printed, and reads the Sales counter
        /// of the fiscal currency; returns 0 when the report has no entry for that currency.
        /// </summary>
        public Money SalesSum
        {
            get
            {
                try
                {
                    lock (_sync)
                    {
                        var report = _driverManager.Service.GetXReport(new XReportReqInfo()
                        {
                            PrintType = PrintType.Preview
                        });

                        if (report.CurrencyItems.ContainsKey(_fisclCurrencyType.GetValueOrDefault()))
                        {
                            // Sales is cast to QtySumCounterRespInfo to reach Sum; a sum of 340.25
                            // becomes new Money(34025).
                            return new Money(((QtySumCounterRespInfo)report.CurrencyItems[_fisclCurrencyType.GetValueOrDefault()].Sales).Sum * 100);
                        }
                        return new Money(0);
                    }
                }
                catch (Exception ex)
                {
                    throw new FiscalPrinterException("Ошибка чтения оборота реализации за смену! " + ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Same as SalesSum but reads the MoneyBacks counter; 0 when the fiscal currency is missing
        /// from the report.
        /// </summary>
        public Money RefundSum
        {
            get
            {
                try
                {
                    lock (_sync)
                    {
                        var report = _driverManager.Service.GetXReport(new XReportReqInfo()
                        {
                            PrintType = PrintType.Preview
                        });

                        if (report.CurrencyItems.ContainsKey(_fisclCurrencyType.GetValueOrDefault()))
                        {
                            return new Money(((QtySumCounterRespInfo)report.CurrencyItems[_fisclCurrencyType.GetValueOrDefault()].MoneyBacks).Sum * 100);
                        }
                        return new Money(0);
                    }
                }
                catch (Exception ex)
                {
                    throw new FiscalPrinterException("Ошибка чтения оборота возврата за смену! " + ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Builds a six-field comma-separated line from a preview X report: Sales.Other, a 0.00
        /// field, the drawer cash from a second service call, the refund sum, and two more 0.00
        /// fields. Returns an empty string when the fiscal currency is absent or its entry is null.
        /// </summary>
        public string RefundSumByTax
        {
            get
            {
                try
                {
                    lock (_sync)
                    {
                        var report = _driverManager.Service.GetXReport(new XReportReqInfo()
                        {
                            PrintType = PrintType.Preview
                        });

                        if (report.CurrencyItems.ContainsKey(_fisclCurrencyType.GetValueOrDefault()))
                        {
                            var repI = report.CurrencyItems[_fisclCurrencyType.GetValueOrDefault()];
                            if (repI != null)
                            {
                                // Each number uses F2 and has any decimal comma turned into a dot
                                // so commas stay field separators: Other 0, cash 150.5 and refunds
                                // 20 give "0.00,0.00,150.50,20.00,0.00,0.00".
                                return
                                    repI.Sales.Other.ToString(_moneyFormat).Replace(',', '.') + ",0.00," +
                                    (_driverManager.Service.GetCashIn(_fisclCurrencyType.GetValueOrDefault()).ToString(_moneyFormat).Replace(',', '.') ?? "0.00") + "," +
                                    ((QtySumCounterRespInfo)repI.MoneyBacks).Sum.ToString(_moneyFormat).Replace(',', '.') + ",0.00,0.00";
                            }
                        }

                        return string.Empty;
                    }
                }
                catch (Exception ex)
                {
                    throw new FiscalPrinterException("Ошибка чтения сумм перед снятием Z-отчета! " + ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Builds a six-field comma-separated line from a preview X report: sales sum, rollback
        /// sum, two 0.00 fields, then the cash and card parts of sales. Returns an empty string
        /// when the fiscal currency entry is missing or null.
        /// </summary>
        public string SalesSumByTax
        {
            get
            {
                try
                {
                    lock (_sync)
                    {
                        var report = _driverManager.Service.GetXReport(new XReportReqInfo()
                        {
                            PrintType = PrintType.Preview
                        });

                        if (report.CurrencyItems.ContainsKey(_fisclCurrencyType.GetValueOrDefault()))
                        {
                            var repI = report.CurrencyItems[_fisclCurrencyType.GetValueOrDefault()];
                            if (repI != null)
                            {
                                // Sales 500, rollbacks 10, cash 300 and card 200 give
                                // "500.00,10.00,0.00,0.00,300.00,200.00" whatever the culture's
                                // decimal separator.
                                return
                                    ((QtySumCounterRespInfo)repI.Sales).Sum.ToString(_moneyFormat).Replace(',', '.') + "," +
                                    ((QtySumCounterRespInfo)repI.Rollbacks).Sum.ToString(_moneyFormat).Replace(',', '.') + ",0.00,0.00," +
                                    repI.Sales.Cash.ToString(_moneyFormat).Replace(',', '.') + "," +
                                    repI.Sales.Card.ToString(_moneyFormat).Replace(',', '.');
                            }
                        }

                        return string.Empty;
                    }

                }
                catch (Exception ex)
                {
                    throw new FiscalPrinterException("Ошибка чтения сумм перед снятием Z-отчета! " + ex.Message, ex);
                }
            }
        }

        #region Receipt

        #region Printing

        /// <summary>
        /// Starts a plain text document. ClearInfo discards any unfinished receipt and its buffers,
        /// then the non-fiscal header lines open the new _textReceipt.
        /// </summary>
        public void BeginTextDoc()
        {
            try
            {
                lock (_sync)
                {
                    ClearInfo();
                    _receiptType = ReceiptType.TextDocument;
                    if (_headersNotFiscal.Count > 0)
                        _textReceipt.AddRange(_headersNotFiscal);
                }
            }
            catch (Exception ex)
            {
                throw new FiscalPrinterException("Ошибка открытия нефискального чека! " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Закрытие чека
        /// </summary>
        public void EndReceipt()
        {
            // Delegates to the overload with true.
            EndReceipt(true);
        }

        /// <summary>
        /// Закрытие чека
        /// </summary>
        public void EndReceipt(bool printToControlType)
        {
            // Sends the buffered text document as one PrintTextReceipt request, after appending
            // the barcodes queued by PrintBarcode and, when enabled, the cash desk block. The
            // buffers are cleared only after the request succeeds.
            try
            {
                lock (_sync)
                {
                    // Barcodes queued for a text document all land after the text lines, whatever
                    // order PrintBarcode and PrintTextLine were called in.
                    foreach (var barcode in _barcodes)
                    {
                        _textReceipt.Add(new LineReqInfo(LineType.Barcode)
                        {
                            Barcode = barcode,
                            Code128HorizontalSize = _widthBarcode,
                        });
                    }

                    // The cash desk block goes into this copy rather than into _textReceipt.
                    List<LineReqInfo> linesInReceipt = new List<LineReqInfo>();
                    linesInReceipt.AddRange(_textReceipt);

                    if (_isPrintCashDeskId)
                    {
                        linesInReceipt.Add(new LineReqInfo(LineType.General) { Text = new String('-', _qtyCharsInLine), });
                        // The caption comes from the cash desk string table by its numeric id and
                        // is followed by the desk number; the dashed rules use _qtyCharsInLine
                        // rather than the feature line length.
                        linesInReceipt.Add(new LineReqInfo(LineType.General) { Text = $"{CashDeskSys.CashDeskSysStrings.GetString(2937)} {_cashDeskId}", });
                        linesInReceipt.Add(new LineReqInfo(LineType.General) { Text = new String('-', _qtyCharsInLine), });
                    }

                    _driverManager.Service.PrintTextReceipt(linesInReceipt);

                    // On success every per-document field is reset, so _receiptType becomes null.
                    // If the request throws, this step is skipped and the lines stay until the
                    // next Begin call or report clears them.
                    ClearInfo();

                    // Without a cutter the thread waits _cutterPause milliseconds while still
                    // holding _sync.
                    if (!_isCutter)
                        Thread.Sleep(_cutterPause);
                }
            }
            catch (Exception ex)
            {
                // The inner message is not appended here; it is kept only as InnerException.
                throw new FiscalPrinterException("Ошибка закрытия нефискального чека!", ex);
            }
        }

        /// <summary>
        /// Печатает шаблон
        /// </summary>
        /// <param name="template">Шаблон</param>
        public void PrintTemplate(ITemplatePrintInfo template)
        {
            try
            {
                // Templates with a RestaurantReceipt are left alone and nothing is printed for
                // them.
                if (template.RestaurantReceipt == null)
                {
                    // Opening a text document discards whatever was buffered before; the template
                    // is then laid out as tape for a text printer whose width is the feature line
                    // length, with height 0.
                    BeginTextDoc();
                    template.IsTape = true;
                    template.PrinterType = PrinterType.Text;
                    template.PageSize = new Size(_features.TextDocLineLength, 0);
                    // Medium and large font ratios are both set to 1 in height and width before
                    // CreatePages lays out the pages.
                    var fRatio = new FontRatio { MediumFontRatio = { RatioH = 1, RatioW = 1, }, LargeFontRatio = { RatioH = 1, RatioW = 1, }, };
                    template.FontRatio = fRatio;
                    template.CreatePages();
                    foreach (var page in template.Pages)
                    {
                        foreach (var pageItem in page.PageItems)
                        {
                            if (pageItem.PageItemType == PageItemType.String)
                            {
                                // String items go through PrintTextLine, so barcode markers and
                                // page separators inside them are handled there, and a separator
                                // can print part of the template before the final EndReceipt.
                                PrintTextLine(pageItem.StringItem);
                            }
                            else if (pageItem.PageItemType == PageItemType.Barcode)
                            {
                                // Barcode items skip marker parsing and are queued directly.
                                // Monitor locks are reentrant, so taking _sync here and again
                                // inside PrintTextLine does not block this thread.
                                lock (_sync)
                                {
                                    _textReceipt.Add(new LineReqInfo(LineType.Barcode)
                                    {
                                        Barcode = pageItem.StringItem,
                                        Code128HorizontalSize = _widthBarcode,
                                    });
                                }
                            }
                        }
                    }
                    // Prints whatever the pages left in the buffer.
                    EndReceipt();
                }
            }
            catch (TemplateException)
            {
                // Template errors pass through unchanged; anything else is wrapped as a template
                // printing error.
                throw;
            }
            catch (Exception e)
            {
                throw new FiscalPrinterException("Ошибка печати шаблона! " + e.Message, e);
            }
        }

        /// <summary>
        /// Напечатать строку
        /// </summary>
        /// <param name="line">Печатаемая строка</param>
        public void PrintTextLine(string line)
        {
            // Adds text to the current buffer after pulling out an inline barcode and splitting on
            // page separators.
            try
            {
                lock (_sync)
                {
                    // Text between the first two {bc} markers becomes a barcode and is removed
                    // with its markers: "Code {bc}12345{bc} end" queues barcode 12345 and leaves
                    // "Code  end". A single marker yields an empty barcode, so the line is kept
                    // unchanged, marker included.
                    if (line.Contains("{bc}"))
                    {
                        var barcode = line.Contains("{bc}") ? line.Substring(line.IndexOf("{bc}", StringComparison.Ordinal) + "{bc}".Length) : string.Empty;
                        barcode = barcode.Contains("{bc}") ? barcode.Substring(0, barcode.IndexOf("{bc}", StringComparison.Ordinal)) : string.Empty;
                        if (!string.IsNullOrEmpty(barcode))
                        {
                            var newLine = line;
                            var l = newLine.Substring(0, newLine.IndexOf("{bc}", StringComparison.Ordinal));
                            newLine = newLine.Substring(newLine.IndexOf("{bc}", StringComparison.Ordinal) + "{bc}".Length);
                            newLine = newLine.Substring(newLine.IndexOf("{bc}", StringComparison.Ordinal) + "{bc}".Length);
                            line = l + newLine;
                            // This barcode goes straight into _textReceipt at its place in the
                            // text, unlike PrintBarcode's queue, which EndReceipt appends at the
                            // end.
                            _textReceipt.Add(new LineReqInfo(LineType.Barcode)
                            {
                                Barcode = barcode,
                                Code128HorizontalSize = _widthBarcode,
                            });
                        }

                        // A line that held only the barcode, such as "{bc}123{bc}", adds nothing
                        // further.
                        if (string.IsNullOrEmpty(line.Trim()))
                        {
                            return;
                        }
                    }

                    // Character 0x1A separates parts; parts containing the cut sequence act as
                    // page breaks and are not printed themselves.
                    var lines = new List<string>(line.Split((char)0x001A));
                    string cutCommand = Encoding.Default.GetString(new byte[] {0x1B, 0x69});
                    if (lines.Count > 1)
                    {
                        // Counts cut sequences by how much the line shrinks when they are removed:
                        // with a sequence of length 2, two of them shorten it by 4, and 4 / 2 = 2.
                        var qtyCutCommand = (line.Length - line.Replace(cutCommand, "").Length) / cutCommand.Length;
                        foreach (var ln in lines)
                        {
                            // Every cut part except the last flushes the buffer with EndReceipt;
                            // the last one is dropped, leaving later parts for the caller's own
                            // EndReceipt. For the parts A, cut, B, cut, A prints at once and B
                            // waits. After such a flush _receiptType is null for the remaining
                            // parts.
                            if (ln.Contains(cutCommand))
                            {
                                if (qtyCutCommand > 1)
                                {
                                    qtyCutCommand--;
                                    EndReceipt();
                                }
                            }
                            else
                            {
                                // Non-cut parts, empty ones included, become separate General
                                // lines.
                                _textReceipt.Add(new LineReqInfo(LineType.General) { Text = ln, });
                            }
                        }
                    }
                    else
                        _textReceipt.Add(new LineReqInfo(LineType.General) { Text = line, });
                }
            }
            catch (LostConnectException)
            {
                // Connection loss and errors already wrapped, such as one from the inner
                // EndReceipt, pass through unchanged; anything else is wrapped as a text line
                // error.
                throw;
            }
            catch (FiscalPrinterException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new FiscalPrinterException("Ошибка печати текстовой строки! " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Напечатать штрихкод
        /// </summary>
        /// <param name="barcode">Содержимое штрихкода</param>
        public void PrintBarcode(string barcode)
        {
            // Where the barcode goes depends on the open document: a text document queues it for
            // the end, a sale gets a centred Code128 comment after its items, refunds and
            // annulments drop it, and any other state, including no open document, appends a
            // barcode line to _textReceipt.
            try
            {
                lock (_sync)
                {
                    if (_receiptType == ReceiptType.TextDocument)
                    {
                        _barcodes.Add(barcode);
                    }
                    else if (_receiptType == ReceiptType.SaleReceipt)
                    {
                        // Height 50 and the configured width multiplier; it goes into
                        // AfterComments ahead of the bottom text and footer comments EndReceipt
                        // adds later.
                        _saleReceipt.AfterComments.Add(new CommentReqInfo()
                        {
                            CommentType = CommentReqType.Barcode,
                            BarcodeType = BarcodeCommentType.Code128,
                            Align = AlignCommentType.Center,
                            Content = barcode,
                            Height = 50,
                            Width = _widthBarcode,
                        });
                    }
                    else if (_receiptType != ReceiptType.OpenShiftWithoutFP &&
                              _receiptType != ReceiptType.RollbackReceipt)
                    {
                        _textReceipt.Add(new LineReqInfo(LineType.Barcode)
                        {
                            Barcode = barcode,
                            Code128HorizontalSize = _widthBarcode,
                        });
                    }
                }
            }
            catch (Exception e)
            {
                throw new FiscalPrinterException("Ошибка печати штрихкода в формате Code128! " + e.Message, e);
            }
        }

        /// <summary>
        /// Applies a whole-receipt discount. The open-document check runs before the lock is taken,
        /// and its error is thrown unwrapped.
        /// </summary>
        public void PrintRecDiscount(Money sum, string discountName)
        {
            if (!_receiptType.HasValue)
                throw new FiscalPrinterException("Чек не был открыт!");

            // With per-position discounts, receipt discounts reach the printer through
            // PrintReceiptItem instead, so this call does nothing.
            if (_printDiscountEachPosition)
                return;

            // An empty name falls back to the generic receipt discount label, used only by the
            // text document branch.
            if (string.IsNullOrEmpty(discountName))
                discountName = "Скидка с чека";

            try
            {
                lock (_sync)
                {
                    switch (_receiptType)
                    {
                        case ReceiptType.SaleReceipt:
                            // The sale discount is assigned, not added, so a second call replaces
                            // the first; a DecimalAmount of 150 is sent as 1.50.
                            _saleReceipt.ChequeDiscountSum = sum.DecimalAmount / 100;
                            break;
                        case ReceiptType.TextDocument:
                        // Text documents show the discount as a line with a minus-prefixed
                        // currency amount; refunds and annulments ignore it.
                        case ReceiptType.NonfiscalReceipt:
                        case ReceiptType.ForOperatorText:
                            _textReceipt.Add(new LineReqInfo(LineType.General)
                            {
                                Line1 = discountName,
                                Line2 = "-" + sum.ToString("C"),
                            });
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                throw new FiscalPrinterException("Ошибка предоставления скидки на чек! " + e.Message, e);
            }
        }

        /// <summary>
        /// Puts the buyer line in front of any collected bottom text by copying, clearing and
        /// re-adding, so a second call places the newest buyer line first. This text reaches paper
        /// only as footer comments of a sale, through GetTextDocInfo.
        /// </summary>
        public void PrintClientInfo(string clientName)
        {
            lock (_sync)
            {
                var textReceipt = _textDoc.ToArray();
                _textDoc.Clear();

                _textDoc.Add("Покупатель: " + clientName);
                _textDoc.AddRange(textReceipt);
            }
        }

        /// <summary>
        /// Печатает дополнительную информацию на чеке
        /// </summary>
        /// <param name="comments">Дополнительная информация</param>
        public void PrintBottomComment(string[] comments)
        {
            // Appends in call order after earlier lines; null or empty arrays are ignored. Like
            // PrintClientInfo, the text is used only when a sale receipt is closed.
            lock (_sync)
            {
                if (comments != null && comments.Length > 0)
                    _textDoc.AddRange(comments);
            }
        }

        /// <summary>
        /// Прогон чека на строку
        /// </summary>
        public void Feed()
        {
            // Adds a line holding one space to _textReceipt, which is printed only by text
            // documents and extended reports.
            try
            {
                lock (_sync)
                {
                    _textReceipt.Add(new LineReqInfo(LineType.General)
                    {
                        Text = " ",
                    });
                }
            }
            catch (Exception e)
            {
                throw new FiscalPrinterException("Ошибка прогона чека на строку! " + e.Message, e);
            }
        }

        #endregion Printing
        #region Displaying

        /// <summary>
        /// Отображает информацию о расчете чека
        /// </summary>
        /// <param name="recSum">Итого сумма чека</param>
        /// <param name="recSumHint">Описание суммы</param>
        /// <param name="changeSum">Сумма сдачи</param>
        /// <param name="changeSumHint">Описание суммы сдачи</param>
        public void ShowPaymentInfo(Money recSum, string recSumHint, Money changeSum, string changeSumHint)
        {
        }

        /// <summary>
        /// Отображает информацию о текущей операции с чеком
        /// </summary>
        /// <param name="itemName">Имя объекта</param>
        /// <param name="itemCount">Количество</param>
        /// <param name="itemCost">Цена</param>
        /// <param name="recSum">Итоговая сумма</param>
        public void ShowItemInfo(string itemName, Quantity itemCount, Money itemCost, Money recSum)
        {
        }

        /// <summary>
        /// Очищает дисплей
        /// </summary>
        public void ClearDisplay()
        {
        }

        /// <summary>
        /// Отображает на дисплее сообщение
        /// </summary>
        /// <param name="displayLineType">Тип</param>
        /// <param name="line">Строка для отображения</param>
        public void ShowDisplayLine(string line, DisplayLineType displayLineType)
        {
        }

        #endregion Displaying

        /// <summary>
        /// Задать признаки дополнительных видов оплаты
        /// </summary>
        public void SetAdditionalPayment(Dictionary<PaymentType, bool> paymentsAdditional)
        {
            // Keeps the caller's dictionary itself, not a copy. GetPrinterPaymentType maps a type
            // flagged false here to Card and any other extra type to Action.
            lock (_sync)
            {
                _additionalPayments = paymentsAdditional;
            }
        }

        /// <summary>
        /// Задать наименования видов оплаты
        /// </summary>
        /// <param name="paymentTypes">Наименования видов оплаты</param>
        public void SetPaymentTypes(Dictionary<PaymentType, string> paymentTypes)
        {
            // Keeps the caller's dictionary itself. GetPaymentName returns null for a missing
            // type, while the cashier report indexes it directly and fails for a missing type.
            lock (_sync)
            {
                _namePayments = paymentTypes;
            }
        }

        /// <summary>
        /// Добавить текст в начале чека
        /// </summary>
        /// <param name="text">Текст</param>
        public void AddTextInReceipt(string[] text)
        {
            // Adds a framed block of text: into the header comments of an open fiscal document, or
            // directly into _textReceipt otherwise.
            try
            {
                lock (_sync)
                {
                    // Null or empty input leaves everything untouched.
                    if (text == null || text.Length == 0)
                    {
                        return;
                    }

                    List<string> receiptText = new List<string>();
                    string cutCommand = Encoding.Default.GetString(new byte[] { 0x1B, 0x69 });
                    foreach (var t in text)
                    {
                        // Each element is split on 0x1A as in PrintTextLine, but here every cut
                        // part except the last becomes a row of '=' as wide as the text document
                        // line, and the last cut part is dropped.
                        var lines = new List<string>(t.Split((char)0x001A));
                        if (lines.Count > 1)
                        {
                            var qtyCutCommand = (t.Length - t.Replace(cutCommand, "").Length) / cutCommand.Length;
                            foreach (var ln in lines)
                            {
                                if (ln.Contains(cutCommand))
                                {
                                    if (qtyCutCommand > 1)
                                    {
                                        qtyCutCommand--;
                                        receiptText.Add("".PadRight(_features.TextDocLineLength, '='));
                                    }
                                }
                                else
                                {
                                    receiptText.Add(ln);
                                }
                            }
                        }
                        else
                            receiptText.Add(t);
                    }

                    // For sales, refunds and annulments the block goes to _textHeaderDoc, which
                    // EndReceipt adds to BeforeComments after the configured headers. The first
                    // call opens with a rule and every call closes with one, so two calls give
                    // rule, A, rule, B, rule.
                    if (_receiptType == ReceiptType.SaleReceipt ||
                        _receiptType == ReceiptType.RollbackReceipt || _receiptType == ReceiptType.OpenShiftWithoutFP)
                    {
                        if (_textHeaderDoc.Count == 0)
                            _textHeaderDoc.Add("".PadRight(_features.TextDocLineLength, '='));

                        _textHeaderDoc.AddRange(receiptText);
                        _textHeaderDoc.Add("".PadRight(_features.TextDocLineLength, '='));
                    }
                    else
                    {
                        // Otherwise each call is framed by its own rules on both sides in the text
                        // buffer, also when no document is open.
                        _textReceipt.Add(new LineReqInfo(LineType.General)
                        {
                            Text = "".PadRight(_features.TextDocLineLength, '='),
                        });
                        foreach (var recItem in receiptText)
                        {
                            _textReceipt.Add(new LineReqInfo(LineType.General)
                            {
                                Text = recItem,
                            });
                        }
                        _textReceipt.Add(new LineReqInfo(LineType.General)
                        {
                            Text = "".PadRight(_features.TextDocLineLength, '='),
                        });
                    }
                }
            }
            catch (Exception e)
            {
                throw new FiscalPrinterException("Ошибка печати текста в начале чека! " + e.Message, e);
            }
        }

        /// <summary>
        /// Печатает отчет
        /// </summary>
        /// <param name="reportType">Тип отчета</param>
        public void PrintReport(ReportType reportType)
        {
            // Prints an X report for TermReport or closes the shift with a Z report; any other
            // type throws. ClearInfo first discards any open document.
            try
            {
                lock (_sync)
                {
                    ClearInfo();
                    switch (reportType)
                    {
                        case ReportType.TermReport:
                            // AllowPrint makes the service print the report, unlike the Preview
                            // requests used by the sum properties.
                            XReportReqInfo xreport = new XReportReqInfo()
                            {
                                PrintType = PrintType.AllowPrint,
                                AfterComments = new List<CommentReqInfo>(),
                                BeforeComments = new List<CommentReqInfo>(),
                            };

                            // Layout: configured headers, a dashed rule, the cashier line, the
                            // optional cash desk line, another rule, then the configured footers.
                            if (_headers.Count > 0)
                                xreport.BeforeComments.AddRange(_headers);
                            xreport.AfterComments.Add(new CommentReqInfo()
                            {
                                CommentType = CommentReqType.Useful,
                                Content = new String('-', _qtyCharsInLine),
                            });
                            xreport.AfterComments.Add(new CommentReqInfo()
                            {
                                CommentType = CommentReqType.Useful,
                                Content = $"{"Кассир:"} {_cashierName}",
                            });

                            if (_isPrintCashDeskId)
                            {
                                xreport.AfterComments.Add(new CommentReqInfo() { CommentType = CommentReqType.Useful, Content = $"{CashDeskSys.CashDeskSysStrings.GetString(2937)} {_cashDeskId}", });
                            }

                            xreport.AfterComments.Add(new CommentReqInfo()
                            {
                                CommentType = CommentReqType.Useful,
                                Content = new String('-', _qtyCharsInLine),
                            });

                            if (_footers.Count > 0)
                                xreport.AfterComments.AddRange(_footers);
                            _driverManager.Service.GetXReport(xreport);
                            break;
                        case ReportType.ZReport:
                            // The Z report closes the shift; the cashier is sent in the request
                            // field and also printed in the comments.
                            CloseShiftReqInfo closeShift = new CloseShiftReqInfo()
                            {
                                Cashier = _cashierName,
                                AfterComments = new List<CommentReqInfo>(),
                                BeforeComments = new List<CommentReqInfo>(),
                            };

                            if (_headers.Count > 0)
                                closeShift.BeforeComments.AddRange(_headers);
                            closeShift.AfterComments.Add(new CommentReqInfo()
                            {
                                CommentType = CommentReqType.Useful,
                                Content = new String('-', _qtyCharsInLine),
                            });
                            closeShift.AfterComments.Add(new CommentReqInfo() { CommentType = CommentReqType.Useful, Content = $"{"Кассир:"} {_cashierName}", });

                            if (_isPrintCashDeskId)
                            {
                                closeShift.AfterComments.Add(new CommentReqInfo() { CommentType = CommentReqType.Useful, Content = $"{CashDeskSys.CashDeskSysStrings.GetString(2937)} {_cashDeskId}", });
                            }

                            closeShift.AfterComments.Add(new CommentReqInfo()
                            {
                                CommentType = CommentReqType.Useful,
                                Content = new String('-', _qtyCharsInLine),
                            });
                            if (_footers.Count > 0)
                                closeShift.AfterComments.AddRange(_footers);
                            _driverManager.Service.CloseShift(closeShift);
                            break;
                        default:
                            // Rethrown unchanged by the FiscalPrinterException handler below
                            // rather than wrapped.
                            throw new FiscalPrinterException("Отчет не поддерживается!");
                    }

                    // The pause runs after either report while _sync is held.
                    if (!_isCutter)
                        Thread.Sleep(_cutterPause);
                }
            }
            catch (FiscalPrinterException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new FiscalPrinterException("Ошибка печати отчета! " + e.Message, e);
            }
        }

        /// <summary>
        /// Печатает отчет за диапазон чисел
        /// </summary>
        /// <param name="reportType">Тип отчета</param>
        /// <param name="beginNum">Начало диапазона</param>
        /// <param name="endNum">Конец диапазона</param>
        public void PrintReport(ReportType reportType, int beginNum, int endNum)
        {
            // Reprints Z reports by number, one service request per number from beginNum to endNum
            // inclusive: 5 to 7 sends 5, 6 and 7, and beginNum greater than endNum sends nothing.
            try
            {
                lock (_sync)
                {
                    ClearInfo();
                    switch (reportType)
                    {
                        case ReportType.ZReport:
                            for (int i = beginNum; i <= endNum; i++)
                            {
                                // Each number is narrowed to ushort, and the shared non-fiscal
                                // header list is passed as the copy's header.
                                _driverManager.Service.GetZReportCopy(new ZReportCopyReqInfo()
                                {
                                    PrintType = PrintType.AllowPrint,
                                    HeadersEscPos = _headersNotFiscal,
                                    Number = (ushort)i,
                                });
                            }
                            break;
                        default:
                            // Only Z reports can be reprinted by number.
                            throw new FiscalPrinterException("Отчет не поддерживается!");
                    }

                    if (!_isCutter)
                        Thread.Sleep(_cutterPause);
                }
            }
            catch (FiscalPrinterException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new FiscalPrinterException("Ошибка печати отчета! " + e.Message, e);
            }
        }

        /// <summary>
        /// Печатает отчет за интервал дат
        /// </summary>
        /// <param name="reportType">Тип отчета</param>
        /// <param name="beginDate">Начало интервала</param>
        /// <param name="endDate">Конец интервала</param>
        public void PrintReport(ReportType reportType, DateTime beginDate, DateTime endDate)
        {
            // Date range reports are refused before any state changes.
            throw new FiscalPrinterException("Отчет не поддерживается!");
        }

        /// <summary>
        /// Печатает дополнительные отчеты
        /// </summary>
        /// <param name="reportId">Идентификатор отчета</param>
        /// <param name="parameters">Параметры отчета</param>
        public void PrintExtReport(int reportId, object parameters)
        {
            // Builds and prints extended reports: 1 goods, 2 cashiers and 3 departments as text
            // documents from database queries, and 4 as a fiscal refund for one department.
            // ClearInfo runs before and after, so any open document is lost.
            try
            {
                lock (_sync)
                {
                    ClearInfo();
                    // Dashed and dotted rules as wide as the text document line.
                    var lineVert = new String('-', _features.TextDocLineLength);
                    var lineHorz = new String('.', _features.TextDocLineLength);

                    switch (reportId)
                    {
                        case 1:
                            {
                                // parameters must be a DateTime array whose first two items are
                                // the period start and end; another type fails the cast and is
                                // wrapped below.
                                DateTime[] date = (DateTime[])parameters;
                                Decimal totalSalesSum = 0;

                                // The report number comes from the database and is stored back
                                // incremented before the document is printed, so a failed print
                                // still advances it.
                                int reportNum = _dbManagerReoprt.GetReportNumber(DbReportType.SalesGoods);

                                if (_headersNotFiscal.Count > 0)
                                    _textReceipt.AddRange(_headersNotFiscal);

                                _textReceipt.Add(new LineReqInfo(LineType.General) { Text = "ОТЧЕТ ПО ТОВАРАМ №" + reportNum.ToString("#,0"), });
                                _textReceipt.Add(new LineReqInfo(LineType.General) { Text = lineVert, });
                                _textReceipt.Add(new LineReqInfo(LineType.General) { Text = " С " + date[0].ToString("dd-MM-yyyy HH:mm"), });
                                _textReceipt.Add(new LineReqInfo(LineType.General) { Text = "По " + date[1].ToString("dd-MM-yyyy HH:mm"), });
                                _textReceipt.Add(new LineReqInfo(LineType.General) { Text = lineVert, });

                                _textReceipt.Add(new LineReqInfo(LineType.Formatted) { Text = "ПРОДАЖА", Symbol = '-', });

                                // The last argument picks the section: 0 for sales, 1 for refunds,
                                // 2 for annulments, matching the heading printed before each loop.
                                foreach (var salesGoods in _dbManagerReoprt.GetSalesGoods(date[0], date[1], 0))
                                {
                                    // Counts with SaleType other than 1 are divided by PackCount:
                                    // 12 with a pack of 6 prints as 2.
                                    salesGoods.SalesCount = (salesGoods.SaleType == 1) ? salesGoods.SalesCount : (salesGoods.SalesCount / salesGoods.PackCount);

                                    _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = salesGoods.ArtName, Line2 = "" + salesGoods.SalesCount.ToString("#,0.###") });
                                    _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = salesGoods.SalesBarc, Line2 = "" + salesGoods.SalesPrice.ToString(_moneyFormat), });
                                    if (salesGoods.SalesDisc != 0)
                                    {
                                        _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = "      СКИДКА", Line2 = "" + salesGoods.SalesDisc.ToString(_moneyFormat) });

                                    }
                                    _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = "      СУММА", Line2 = "" + salesGoods.SalesSum.ToString(_moneyFormat) });

                                    // Sales add to the total while refunds and annulments
                                    // subtract: 100 sold, 20 refunded and 5 annulled give 75.00.
                                    totalSalesSum += salesGoods.SalesSum;
                                }

                                _textReceipt.Add(new LineReqInfo(LineType.General) { Text = lineVert, });
                                _textReceipt.Add(new LineReqInfo(LineType.Formatted) { Text = "ВОЗВРАТ", Symbol = '-', });

                                foreach (var salesGoods in _dbManagerReoprt.GetSalesGoods(date[0], date[1], 1))
                                {
                                    salesGoods.SalesCount = (salesGoods.SaleType == 1) ? salesGoods.SalesCount : (salesGoods.SalesCount / salesGoods.PackCount);

                                    // Refund and annulment rows print count, discount and sum
                                    // negated, while the price stays positive.
                                    _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = salesGoods.ArtName, Line2 = "" + (salesGoods.SalesCount * -1).ToString("#,0.###") });
                                    _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = salesGoods.SalesBarc, Line2 = "" + salesGoods.SalesPrice.ToString(_moneyFormat), });
                                    if (salesGoods.SalesDisc != 0)
                                    {
                                        _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = "      СКИДКА", Line2 = "" + (salesGoods.SalesDisc * -1).ToString(_moneyFormat) });

                                    }
                                    _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = "      СУММА", Line2 = "" + (salesGoods.SalesSum * -1).ToString(_moneyFormat) });

                                    totalSalesSum -= salesGoods.SalesSum;
                                }

                                _textReceipt.Add(new LineReqInfo(LineType.General) { Text = lineVert, });
                                _textReceipt.Add(new LineReqInfo(LineType.Formatted) { Text = "АННУЛИРОВАНИЕ", Symbol = '-', });

                                foreach (var salesGoods in _dbManagerReoprt.GetSalesGoods(date[0], date[1], 2))
                                {
                                    salesGoods.SalesCount = (salesGoods.SaleType == 1) ? salesGoods.SalesCount : (salesGoods.SalesCount / salesGoods.PackCount);

                                    _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = salesGoods.ArtName, Line2 = "" + (salesGoods.SalesCount * -1).ToString("#,0.###") });
                                    _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = salesGoods.SalesBarc, Line2 = "" + salesGoods.SalesPrice.ToString(_moneyFormat), });
                                    if (salesGoods.SalesDisc != 0)
                                    {
                                        _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = "      СКИДКА", Line2 = "" + (salesGoods.SalesDisc * -1).ToString(_moneyFormat) });
                                    }

                                    _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = "      СУММА", Line2 = "" + (salesGoods.SalesSum * -1).ToString(_moneyFormat) });

                                    totalSalesSum -= salesGoods.SalesSum;
                                }

                                _textReceipt.Add(new LineReqInfo(LineType.General) { Text = lineVert, });
                                _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = "     ОБЩАЯ СУММА", Line2 = totalSalesSum.ToString(_moneyFormat), });
                                _textReceipt.Add(new LineReqInfo(LineType.General) { Text = lineVert, });

                                // Stores reportNum + 1, so the next goods report shows the
                                // following number.
                                _dbManagerReoprt.SetReportNumber(DbReportType.SalesGoods, reportNum + 1);

                                if (_isPrintCashDeskId)
                                {
                                    _textReceipt.Add(new LineReqInfo(LineType.General) { Text = new String('-', _qtyCharsInLine), });
                                    _textReceipt.Add(new LineReqInfo(LineType.General) { Text = $"{CashDeskSys.CashDeskSysStrings.GetString(2937)} {_cashDeskId}" });
                                    _textReceipt.Add(new LineReqInfo(LineType.General) { Text = new String('-', _qtyCharsInLine), });
                                }
                                // The whole document goes out in one request; ClearInfo after the
                                // switch empties the buffer.
                                _driverManager.Service.PrintTextReceipt(_textReceipt);

                                break;
                            }
                        case 2:
                            {
                                DateTime[] param = (DateTime[])parameters;
                                // Cashier report: for each cashier in the period, one block per
                                // session with activity, then grand totals across all cashiers and
                                // sessions.
                                int reportNumber = _dbManagerReoprt.GetReportNumber(DbReportType.Cashiers);

                                if (_headersNotFiscal.Count > 0)
                                    _textReceipt.AddRange(_headersNotFiscal);

                                _textReceipt.Add(new LineReqInfo(LineType.General) { Text = "ОТЧЕТ ПО КАССИРАМИ №" + reportNumber.ToString("#,0") });
                                _textReceipt.Add(new LineReqInfo(LineType.General) { Text = lineVert });
                                _textReceipt.Add(new LineReqInfo(LineType.General) { Text = " С " + param[0].ToString("dd-MM-yyyy HH:mm") });
                                _textReceipt.Add(new LineReqInfo(LineType.General) { Text = "По " + param[1].ToString("dd-MM-yyyy HH:mm") });
                                _textReceipt.Add(new LineReqInfo(LineType.General) { Text = lineVert });

                                int totalCheckCount = 0; decimal totalArtCount = 0;
                                decimal sumCash = 0; decimal sumCashless = 0;
                                decimal sumCard = 0; decimal sumSales = 0;
                                decimal sumAquairing = 0; decimal sumDiscount = 0;
                                decimal sumVoucher = 0; decimal sumBonus = 0;
                                decimal sumNonFiscal = 0; decimal sumSecurity = 0;
                                decimal sumRemainder = 0; int totalRefCheck = 0;
                                decimal totalRefCheckSum = 0; int totalRolback = 0;
                                decimal totalRolbackSum = 0; int totalCloseBill = 0;
                                decimal totalCloseBillSum = 0;

                                // Sessions are read once and reused for every cashier; each
                                // per-session query then filters by both session and cashier.
                                var sessions = _dbManagerReoprt.GetSession(param[0], param[1]);
                                foreach (var cashier in _dbManagerReoprt.GetCashiers(param[0], param[1]))
                                {
                                    // Tracks whether this cashier's name line was printed, so it
                                    // appears once, before that cashier's first session block.
                                    bool flagInsert = false;

                                    foreach (var session in sessions)
                                    {
                                        // The session's recorded cash-in starts the deposit total
                                        // and counts as one deposit when nonzero; a missing record
                                        // gives 0.
                                        decimal sessionSumIn = _dbManagerReoprt.GetSessionFromCashIo(session.SessId, cashier.CashierId, param[0], param[1])?.SessCashIn ?? 0;

                                        int sessionCountIn = sessionSumIn != 0 ? 1 : 0;

                                        // Сумма изъятия денег из кассы
                                        var sessionSumOut = 0m;

                                        int countOther = 0;

                                        // Количество чеков продаж
                                        int queryCheckCountSales = _dbManagerReoprt.GetCountCheck(session.SessId, cashier.CashierId, 0, false, 2, param[0], param[1], "0");
                                        // Check counts use type 0, 1 and 2 for sales, refunds and
                                        // annulments with otherwise identical arguments, and each
                                        // adds to its grand total.
                                        totalCheckCount += queryCheckCountSales;

                                        // Количество чеков возвратов
                                        int queryCheckCountRefund = _dbManagerReoprt.GetCountCheck(session.SessId, cashier.CashierId, 1, false, 2, param[0], param[1], "0");
                                        totalRefCheck += queryCheckCountRefund;

                                        // Количество чеков аннулированных
                                        int queryCheckCountRolback = _dbManagerReoprt.GetCountCheck(session.SessId, cashier.CashierId, 2, false, 2, param[0], param[1], "0");
                                        totalRolback += queryCheckCountRolback;

                                        // Количество товаров по чекам продаж
                                        decimal countArt = _dbManagerReoprt.GetCountGoods(session.SessId, cashier.CashierId, param[0], param[1]);
                                        // countArt feeds both the per-session goods line and the
                                        // overall goods total.
                                        totalArtCount += countArt;

                                        // Сумма по чекам продаж
                                        decimal sumCheckSales = _dbManagerReoprt.GetSumChecks(session.SessId, cashier.CashierId, 0, false, 2, param[0], param[1], "0");
                                        sumSales += sumCheckSales;

                                        // Сумма по чекам возвратов
                                        decimal sumCheckRefund = _dbManagerReoprt.GetSumChecks(session.SessId, cashier.CashierId, 1, false, 2, param[0], param[1], "0");
                                        totalRefCheckSum += sumCheckRefund;

                                        // Сумма по чекам аннулированных
                                        decimal sumCheckRolback = _dbManagerReoprt.GetSumChecks(session.SessId, cashier.CashierId, 2, false, 2, param[0], param[1], "0");
                                        totalRolbackSum += sumCheckRolback;

                                        // Payment sums are queried by payment kind number. Kinds 2
                                        // and 4 are netted below by subtracting their refund and
                                        // annulment amounts; the other kinds use sales only.
                                        decimal sumCashCheck = _dbManagerReoprt.GetSumPayment(session.SessId, cashier.CashierId, 0, false, param[0], param[1], 1);
                                        sumCash += sumCashCheck;

                                        decimal sumCashlessCheckRecord = _dbManagerReoprt.GetSumPayment(session.SessId, cashier.CashierId, 0, false, param[0], param[1], 2);
                                        decimal sumCashlessRolbackCheck = _dbManagerReoprt.GetSumPayment(session.SessId, cashier.CashierId, 1, false, param[0], param[1], 2);
                                        decimal sumCashlessCheckRolback = _dbManagerReoprt.GetSumPayment(session.SessId, cashier.CashierId, 2, false, param[0], param[1], 2);
                                        // For example 300 cashless on sales, 50 refunded and 20
                                        // annulled give 230.
                                        decimal sumCashlessCheck = sumCashlessCheckRecord - sumCashlessRolbackCheck - sumCashlessCheckRolback;
                                        sumCashless += sumCashlessCheck;

                                        decimal sumCardCheck = _dbManagerReoprt.GetSumPayment(session.SessId, cashier.CashierId, 0, false, param[0], param[1], 3);
                                        sumCard += sumCardCheck;

                                        decimal sumCardActivCheckRecord = _dbManagerReoprt.GetSumPayment(session.SessId, cashier.CashierId, 0, false, param[0], param[1], 4);
                                        decimal sumCardActivRefund = _dbManagerReoprt.GetSumPayment(session.SessId, cashier.CashierId, 1, false, param[0], param[1], 4);
                                        decimal sumCardActiveCheckRollback = _dbManagerReoprt.GetSumPayment(session.SessId, cashier.CashierId, 2, false, param[0], param[1], 4);
                                        decimal sumAquairingCheck = sumCardActivCheckRecord - sumCardActivRefund - sumCardActiveCheckRollback;
                                        sumAquairing += sumAquairingCheck;

                                        decimal sumVaucherCheck = _dbManagerReoprt.GetSumPayment(session.SessId, cashier.CashierId, 0, false, param[0], param[1], 6);
                                        sumVoucher += sumVaucherCheck;

                                        decimal sumBonusCheck = _dbManagerReoprt.GetSumPayment(session.SessId, cashier.CashierId, 0, false, param[0], param[1], 7);
                                        sumBonus += sumBonusCheck;

                                        decimal sumNonFiscalCheck = _dbManagerReoprt.GetSumPayment(session.SessId, cashier.CashierId, 0, false, param[0], param[1], 8);
                                        sumNonFiscal += sumNonFiscalCheck;

                                        decimal sumSecurityCheck = _dbManagerReoprt.GetSumPayment(session.SessId, cashier.CashierId, 0, false, param[0], param[1], 9);
                                        sumSecurity += sumSecurityCheck;

                                        // Остаток суммы продаж за вычетом прочих оплат
                                        decimal sumDisountCheck = sumCheckSales - sumCashCheck - sumCardCheck - sumVaucherCheck - sumBonusCheck - sumNonFiscalCheck - sumSecurityCheck;
                                        sumRemainder += sumDisountCheck;

                                        // Сумма скидки с продаж
                                        decimal sumDiscountSales = _dbManagerReoprt.GetSumDiscount(session.SessId, cashier.CashierId, 0, false, param[0], param[1]);
                                        sumDiscount += sumDiscountSales;

                                        // Количество отмененных чеков
                                        int queryCountCancelCheck = _dbManagerReoprt.GetCountCheck(session.SessId, cashier.CashierId, 0, true, 2, param[0], param[1], "");
                                        // These cancellation queries pass true where the other
                                        // queries pass false, and their results fill the
                                        // cancelled-check lines.
                                        totalCloseBill += queryCountCancelCheck;

                                        // Сумма по отмененным чекам
                                        decimal sumCancelCheck = _dbManagerReoprt.GetSumChecks(session.SessId, cashier.CashierId, 0, true, 0, param[0], param[1], "");
                                        totalCloseBillSum += sumCancelCheck;

                                        List<PrinterDbManager.Entities.CancelGoods> listGoods = _dbManagerReoprt.GetCancelGoods(session.SessId, cashier.CashierId, param[0], param[1]);
                                        decimal cancelCount = 0;
                                        foreach (PrinterDbManager.Entities.CancelGoods d in listGoods)
                                        {
                                            // Each cancelled good is valued at price times count,
                                            // with pack counts converted as in the goods report,
                                            // and rounded with _minMoney, which new decimal(1, 0,
                                            // 0, false, 2) makes 0.01.
                                            cancelCount += Money.RoundDecimal(d.SalesPrice * (decimal)((d.SalesType == 1) ? d.SalesCount : (d.SalesCount / d.PackCount)), this._minMoney);
                                        }

                                        // Количество отмененных позиций
                                        int queryBillPositionCount = _dbManagerReoprt.GetCountCheck(session.SessId, cashier.CashierId, 0, true, 0, param[0], param[1], "0");

                                        // Рассчитываем сумму внесения и выемки денег в кассу
                                        foreach (var cashIo in _dbManagerReoprt.GetCashIo(session.SessId, cashier.CashierId, param[0], param[1]))
                                        {
                                            // IsIn 1 rows add to deposits, IsIn 0 rows to
                                            // withdrawals; other values are ignored.
                                            if (cashIo.IsIn == 1)
                                            {
                                                sessionSumIn += cashIo.Sum;//внесение денег в кассу
                                                sessionCountIn++;
                                            }
                                            else if (cashIo.IsIn == 0)
                                            {
                                                sessionSumOut += cashIo.Sum;//изъятие денег из кассы
                                                countOther++;
                                            }
                                        }

                                        // A block prints when any count or sum is nonzero, except
                                        // the payment breakdowns, which count only when positive;
                                        // a session whose only activity is a negative net cashless
                                        // sum prints nothing.
                                        if (sessionSumIn != 0 || sessionSumOut != 0 || queryCheckCountSales != 0 || queryCheckCountRefund != 0 || countArt != 0 || sumCheckSales != 0 || sumCheckRefund != 0 || sumCashCheck != 0 || sumDiscountSales != 0 || queryCountCancelCheck != 0 || sumCancelCheck != 0 || cancelCount != 0 || queryBillPositionCount != 0 || sumDisountCheck > 0 || sumCashlessCheck > 0 || sumCardCheck > 0 || sumAquairingCheck > 0 || sumVaucherCheck > 0 || sumBonusCheck > 0 || sumNonFiscalCheck > 0 || sumSecurityCheck > 0)
                                        {
                                            if (!flagInsert)
                                            {
                                                _textReceipt.Add(new LineReqInfo(LineType.General) { Text = lineHorz });
                                                _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = cashier.CashierName, Line2 = cashier.CashierId.ToString("0") });
                                                flagInsert = true;
                                            }

                                            // ZrepFiscNum is parsed as a decimal; when it parses
                                            // to -1, the current open shift from the service is
                                            // shown instead, or 0 without one. "15" prints 15, and
                                            // text that does not parse throws and is wrapped.
                                            _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = "     Смена №:", Line2 = ((decimal.Parse(session.ZrepFiscNum) != -1) ? decimal.Parse(session.ZrepFiscNum) : (_driverManager.Service.GetTokenState()?.ShiftState?.ShiftNumber).GetValueOrDefault()).ToString("#,0") });
                                            _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = "Чеков продаж:", Line2 = "" + queryCheckCountSales.ToString("#,0") });
                                            _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = "     Товаров:", Line2 = "" + countArt.ToString("#,0.###") });
                                            _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = "      Оборот:", Line2 = "" + sumCheckSales.ToString(_moneyFormat) });
                                            if (sumDisountCheck > 0)
                                            {
                                                // Payment lines appear only for positive sums.
                                                // Labels come from _namePayments or fixed text and
                                                // are right-aligned in 12 characters, so a
                                                // five-letter name gets 7 leading spaces.
                                                _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = string.Format("{0,12}:", _namePayments[PaymentType.Cash]), Line2 = sumDisountCheck.ToString(_moneyFormat) });
                                            }
                                            if (sumCashCheck > 0)
                                                _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = string.Format("{0,12}:", _namePayments[PaymentType.Cashless]), Line2 = sumCashCheck.ToString(_moneyFormat) });
                                            if (sumCashlessCheck > 0)
                                                _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = string.Format("{0,12}:", "Бонусами"), Line2 = sumCashlessCheck.ToString(_moneyFormat) });
                                            if (sumCardCheck > 0)
                                                _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = string.Format("{0,12}:", _namePayments[PaymentType.Card]), Line2 = sumCardCheck.ToString(_moneyFormat) });
                                            if (sumAquairingCheck > 0)
                                                _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = string.Format("{0,12}:", "Не фискальный"), Line2 = sumAquairingCheck.ToString(_moneyFormat) });
                                            if (sumVaucherCheck > 0)
                                                _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = string.Format("{0,12}:", "Замкнутый контур"), Line2 = sumVaucherCheck.ToString(_moneyFormat) });
                                            if (sumBonusCheck > 0)
                                                _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = string.Format("{0,12}:", _namePayments[PaymentType.NonFiscalCash]), Line2 = sumBonusCheck.ToString(_moneyFormat) });
                                            if (sumNonFiscalCheck > 0)
                                                _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = string.Format("{0,12}:", _namePayments[PaymentType.ClosedCircuitCard]), Line2 = sumNonFiscalCheck.ToString(_moneyFormat) });
                                            if (sumSecurityCheck > 0)
                                                _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = string.Format("{0,12}:", _namePayments[PaymentType.CashlessCard]), Line2 = sumSecurityCheck.ToString(_moneyFormat) });

                                            // Discount, refunds, annulments, cancelled checks,
                                            // cancelled positions, deposits and withdrawals print
                                            // even when zero, with the count on one line and the
                                            // sum on the next.
                                            _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = "Сумма скидки:", Line2 = sumDiscountSales.ToString(_moneyFormat) });
                                            _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = "    Возвраты:", Line2 = "" + queryCheckCountRefund.ToString("#,0") });
                                            _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = " ", Line2 = "" + sumCheckRefund.ToString(_moneyFormat) });
                                            _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = "Аннулировано:", Line2 = "" + queryCheckCountRolback.ToString("#,0") });
                                            _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = " ", Line2 = "" + sumCheckRolback.ToString(_moneyFormat) });
                                            _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = "  Отм. чеков:", Line2 = "" + queryCountCancelCheck.ToString("#,0") });
                                            _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = " ", Line2 = "" + sumCancelCheck.ToString(_moneyFormat) });
                                            _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = "Отм. позиций:", Line2 = "" + queryBillPositionCount.ToString("#,0") });
                                            _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = " ", Line2 = "" + cancelCount.ToString(_moneyFormat) });
                                            _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = "     Внесено:", Line2 = "" + sessionCountIn.ToString("#,0") });
                                            _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = " ", Line2 = "" + sessionSumIn.ToString(_moneyFormat) });
                                            _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = "      Изъято:", Line2 = "" + countOther.ToString("#,0") });
                                            _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = " ", Line2 = "" + sessionSumOut.ToString(_moneyFormat) });
                                        }
                                    }
                                }

                                _textReceipt.Add(new LineReqInfo(LineType.General) { Text = lineVert, });

                                // Grand totals: counts and turnover always, payment kinds only
                                // when positive, then the discount and the refund, annulment and
                                // cancellation pairs.
                                _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = "ВСЕГО ЧЕКОВ", Line2 = "" + totalCheckCount.ToString("#,0") });
                                _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = "ВСЕГО ТОВАРОВ", Line2 = "" + totalArtCount.ToString("#,0.###") });
                                _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = "ВСЕГО ОБОРОТ", Line2 = "" + sumSales.ToString(_moneyFormat) });
                                if (sumRemainder > 0)
                                    _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = "ВСЕГО " + _namePayments[PaymentType.Cash].ToUpper(), Line2 = "" + sumRemainder.ToString(_moneyFormat) });
                                if (sumCash > 0)
                                    _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = "ВСЕГО " + _namePayments[PaymentType.Cashless].ToUpper(), Line2 = "" + sumCash.ToString(_moneyFormat) });
                                if (sumCashless > 0)
                                    _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = "ВСЕГО " + "Бонусами".ToUpper(), Line2 = "" + sumCashless.ToString(_moneyFormat) });
                                if (sumCard > 0)
                                    _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = "ВСЕГО " + _namePayments[PaymentType.Card].ToUpper(), Line2 = "" + sumCard.ToString(_moneyFormat) });
                                if (sumAquairing > 0)
                                    _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = "ВСЕГО " + "Не фискальный".ToUpper(), Line2 = "" + sumAquairing.ToString(_moneyFormat) });
                                if (sumVoucher > 0)
                                    _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = "ВСЕГО " + "Замкнутый контур".ToUpper(), Line2 = "" + sumVoucher.ToString(_moneyFormat) });
                                if (sumBonus > 0)
                                    _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = "ВСЕГО " + _namePayments[PaymentType.NonFiscalCash].ToUpper(), Line2 = "" + sumBonus.ToString(_moneyFormat) });
                                if (sumNonFiscal > 0)
                                    _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = "ВСЕГО " + _namePayments[PaymentType.ClosedCircuitCard].ToUpper(), Line2 = "" + sumNonFiscal.ToString(_moneyFormat) });
                                if (sumSecurity > 0)
                                    _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = "ВСЕГО " + _namePayments[PaymentType.CashlessCard].ToUpper(), Line2 = "" + sumSecurity.ToString(_moneyFormat) });
                                _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = "СУММА СКИДОК", Line2 = "" + sumDiscount.ToString(_moneyFormat) });
                                _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = "ВСЕГО ВОЗВРАТОВ", Line2 = "" + totalRefCheck.ToString("#,0") });
                                _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = " ", Line2 = "" + totalRefCheckSum.ToString(_moneyFormat) });
                                _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = "ВСЕГО АННУЛИРОВАНО", Line2 = "" + totalRolback.ToString("#,0") });
                                _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = " ", Line2 = "" + totalRolbackSum.ToString(_moneyFormat) });
                                _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = "ВСЕГО ОТМЕНЕНО ЧЕКОВ", Line2 = "" + totalCloseBill.ToString("#,0") });
                                _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = " ", Line2 = "" + totalCloseBillSum.ToString(_moneyFormat) });
                                _textReceipt.Add(new LineReqInfo(LineType.General) { Text = lineVert, });

                                // As in the goods report, the counter advances before printing.
                                _dbManagerReoprt.SetReportNumber(DbReportType.Cashiers, reportNumber + 1);

                                if (_isPrintCashDeskId)
                                {
                                    _textReceipt.Add(new LineReqInfo(LineType.General) { Text = new String('-', _qtyCharsInLine), });
                                    _textReceipt.Add(new LineReqInfo(LineType.General) { Text = $"{CashDeskSys.CashDeskSysStrings.GetString(2937)} {_cashDeskId}" });
                                    _textReceipt.Add(new LineReqInfo(LineType.General) { Text = new String('-', _qtyCharsInLine), });
                                }

                                _driverManager.Service.PrintTextReceipt(_textReceipt);

                                break;
                            }
                        case 3:
                            {
                                DateTime[] date = (DateTime[])parameters;
                                decimal salesReceiptSum = 0m, outstandingCheckSum = 0m, rolbackCheckSum = 0m;

                                // Department report built from two queries: department rows tagged
                                // by SalesRefund, and a separate list of returns merged into the
                                // refund section.
                                int reportNum = _dbManagerReoprt.GetReportNumber(DbReportType.SalesDepartment);

                                if (_headersNotFiscal.Count > 0)
                                    _textReceipt.AddRange(_headersNotFiscal);

                                _textReceipt.Add(new LineReqInfo(LineType.General) { Text = "ОТЧЕТ ПО СЕКЦИЯМ №" + reportNum.ToString("#,0") });
                                _textReceipt.Add(new LineReqInfo(LineType.General) { Text = lineVert });
                                _textReceipt.Add(new LineReqInfo(LineType.General) { Text = " С " + date[0].ToString("dd-MM-yyyy HH:mm") });
                                _textReceipt.Add(new LineReqInfo(LineType.General) { Text = "По " + date[1].ToString("dd-MM-yyyy HH:mm") });
                                _textReceipt.Add(new LineReqInfo(LineType.General) { Text = lineVert });

                                _textReceipt.Add(new LineReqInfo(LineType.Formatted) { Text = "ПРОДАЖА", Symbol = '-', });

                                var querySalesDepartment = _dbManagerReoprt.GetDepartmentSales(date[0], date[1]);
                                var querySlaesDepartmentRetutn = _dbManagerReoprt.GetReturnDepartmentSales(date[0], date[1]);

                                foreach (var departmentSale in querySalesDepartment)
                                {
                                    // SalesRefund 0 rows form the sales section and add to
                                    // salesReceiptSum.
                                    if (departmentSale.SalesRefund == 0)
                                    {
                                        _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = departmentSale.Department, Line2 = ("" + departmentSale.SalesCount.ToString("#,0.###")) });
                                        _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = "      СУММА", Line2 = ("" + departmentSale.SalesSum.ToString(_moneyFormat)) });
                                        if (departmentSale.SalesDisc != 0)
                                        {

                                            _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = "      СКИДКА", Line2 = departmentSale.SalesDisc.ToString(_moneyFormat), });
                                        }
                                        salesReceiptSum += departmentSale.SalesSum;
                                    }
                                }

                                _textReceipt.Add(new LineReqInfo(LineType.General) { Text = lineVert, });
                                _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = "ИТОГО ПРОДАЖ", Line2 = salesReceiptSum.ToString(_moneyFormat) });
                                _textReceipt.Add(new LineReqInfo(LineType.General) { Text = lineVert, });
                                _textReceipt.Add(new LineReqInfo(LineType.Formatted) { Text = "ВОЗВРАТ", Symbol = '-', });

                                // All returns are added onto the row returned by Find for
                                // department 1's refund when the list has one; otherwise a
                                // department 1 refund row is created from them.
                                if (querySalesDepartment.Exists((PrinterDbManager.Entities.DepartmentSale o) => o.DepartmentId == 1 && o.SalesRefund == 1))
                                {
                                    var tmpDeparmentSale = querySalesDepartment.Find((PrinterDbManager.Entities.DepartmentSale o) => o.DepartmentId == 1 && o.SalesRefund == 1);
                                    foreach (var refund in querySlaesDepartmentRetutn)
                                    {
                                        tmpDeparmentSale.SalesSum += refund.Sum;
                                        tmpDeparmentSale.SalesCount += refund.Count;
                                    }
                                }
                                else
                                {
                                    // The new row goes after an existing department 0 refund row,
                                    // otherwise at the front, and only when the returns list is
                                    // non-empty: returns of 10 and 5 give a row with sum 15.
                                    int index = querySalesDepartment.Exists((PrinterDbManager.Entities.DepartmentSale o) => o.DepartmentId == 0 && o.SalesRefund == 1) ? 1 : 0;
                                    bool flag3 = false;
                                    var tmpDepatmentSale = new PrinterDbManager.Entities.DepartmentSale()
                                    {
                                        DepartmentId = 1,
                                        Department = "Отдел 1",
                                        SalesCount = 0m,
                                        SalesDisc = 0m,
                                        SalesRefund = 1,
                                        SalesSum = 0m,
                                    };
                                    foreach (var refund in querySlaesDepartmentRetutn)
                                    {
                                        flag3 = true;
                                        tmpDepatmentSale.SalesSum += refund.Sum;
                                        tmpDepatmentSale.SalesCount += refund.Count;
                                    }
                                    if (flag3)
                                        querySalesDepartment.Insert(index, tmpDepatmentSale);
                                }

                                foreach (var departmentSale in querySalesDepartment)
                                {
                                    // SalesRefund 1 rows, the inserted one included, make up the
                                    // refund section.
                                    if (departmentSale.SalesRefund == 1)
                                    {
                                        _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = departmentSale.Department, Line2 = ("" + departmentSale.SalesCount.ToString("#,0.###")) });
                                        _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = "      СУММА", Line2 = ("" + departmentSale.SalesSum.ToString(_moneyFormat)) });
                                        if (departmentSale.SalesDisc != 0)
                                        {
                                            _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = "      СКИДКА", Line2 = departmentSale.SalesDisc.ToString(_moneyFormat), });
                                        }
                                        outstandingCheckSum += departmentSale.SalesSum;
                                    }
                                }

                                _textReceipt.Add(new LineReqInfo(LineType.General) { Text = lineVert, });
                                _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = "ИТОГО ВОЗВРАТ", Line2 = outstandingCheckSum.ToString(_moneyFormat) });
                                _textReceipt.Add(new LineReqInfo(LineType.General) { Text = lineVert, });
                                _textReceipt.Add(new LineReqInfo(LineType.Formatted) { Text = "АННУЛИРОВАНИЕ", Symbol = '-', });

                                foreach (var departmentSale in querySalesDepartment)
                                {
                                    // SalesRefund 2 rows make up the annulment section.
                                    if (departmentSale.SalesRefund == 2)
                                    {
                                        _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = departmentSale.Department, Line2 = ("" + departmentSale.SalesCount.ToString("#,0.###")) });
                                        _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = "      СУММА", Line2 = ("" + departmentSale.SalesSum.ToString(_moneyFormat)) });
                                        if (departmentSale.SalesDisc != 0)
                                        {
                                            _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = "      СКИДКА", Line2 = departmentSale.SalesDisc.ToString(_moneyFormat), });
                                        }
                                        rolbackCheckSum += departmentSale.SalesSum;
                                    }
                                }

                                _textReceipt.Add(new LineReqInfo(LineType.General) { Text = lineVert, });
                                _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = "ИТОГО АННУЛИРОВАНО", Line2 = rolbackCheckSum.ToString(_moneyFormat) });
                                _textReceipt.Add(new LineReqInfo(LineType.General) { Text = lineVert, });
                                // Net total is sales minus refunds minus annulments: 500 - 40 - 10
                                // = 450.00.
                                _textReceipt.Add(new LineReqInfo(LineType.General) { Line1 = "ОБЩАЯ СУММА", Line2 = (salesReceiptSum - outstandingCheckSum - rolbackCheckSum).ToString(_moneyFormat) });
                                _textReceipt.Add(new LineReqInfo(LineType.General) { Text = lineVert, });

                                _dbManagerReoprt.SetReportNumber(DbReportType.SalesDepartment, reportNum + 1);

                                if (_isPrintCashDeskId)
                                {
                                    _textReceipt.Add(new LineReqInfo(LineType.General) { Text = new String('-', _qtyCharsInLine), });
                                    _textReceipt.Add(new LineReqInfo(LineType.General) { Text = $"{CashDeskSys.CashDeskSysStrings.GetString(2937)} {_cashDeskId}" });
                                    _textReceipt.Add(new LineReqInfo(LineType.General) { Text = new String('-', _qtyCharsInLine), });
                                }

                                _driverManager.Service.PrintTextReceipt(_textReceipt);

                                break;
                            }
                        case 4:
                            {
                                // Case 4 expects a Hashtable with "sum" (Money), "type"
                                // (PaymentType) and "department" (int); a missing key or another
                                // type fails the cast and is wrapped.
                                Money sum = (Money)((Hashtable)parameters)["sum"];
                                PaymentType paymentType = (PaymentType)((Hashtable)parameters)["type"];
                                int numberSection = (int)((Hashtable)parameters)["department"];

                                var moneyBack = new NewMoneyBackReqInfo()
                                {
                                    Cashier = _cashierName,
                                    Currency = _fisclCurrencyType,
                                    HeadersEscPos = new List<LineReqInfo>(),
                                    FooterEscPos = new List<LineReqInfo>(),
                                    Items = new List<ReceiptItemReqInfo>(),
                                    Payments = new List<ReceiptPaymentReqInfo>(),
                                    AfterComments = new List<CommentReqInfo>(),
                                    BeforeComments = new List<CommentReqInfo>(),
                                };

                                // A single item, quantity 1, priced at the whole sum: a
                                // DecimalAmount of 5000 becomes 50.00. The department number is
                                // its article code and, with section sending on, its section,
                                // narrowed to byte.
                                moneyBack.Items.Add(new ReceiptItemReqInfo() { Id = "1", CodeType = CodeType.Artikul, Code = numberSection.ToString(), Name = $"Отдел {numberSection}", Price = (sum.DecimalAmount / 100), Quantity = 1, SectionId = _isSendSection ? (byte)numberSection : (byte?)null, SectionName = _isSendSection ? $"Отдел {numberSection}" : null, });

                                // The payment carries the configured name, or null without one,
                                // and the register type from GetPrinterPaymentType.
                                moneyBack.Payments.Add(new ReceiptPaymentReqInfo() { Name = GetPaymentName(paymentType), PaymentType = GetPrinterPaymentType(paymentType), Value = (sum.DecimalAmount / 100), });

                                if (_headers.Count > 0)
                                    moneyBack.BeforeComments.AddRange(_headers);

                                if (_isPrintCashDeskId)
                                {
                                    moneyBack.AfterComments.Add(new CommentReqInfo() { CommentType = CommentReqType.Useful, Content = new String('-', _qtyCharsInLine), });
                                    moneyBack.AfterComments.Add(new CommentReqInfo() { CommentType = CommentReqType.Useful, Content = $"{CashDeskSys.CashDeskSysStrings.GetString(2937)} {_cashDeskId}", });
                                    moneyBack.AfterComments.Add(new CommentReqInfo() { CommentType = CommentReqType.Useful, Content = new String('-', _qtyCharsInLine), });
                                }

                                if (_footers.Count > 0)
                                    moneyBack.AfterComments.AddRange(_footers);

                                // The service is checked before the refund request is sent.
                                _driverManager.CheckService();
                                _driverManager.Service.CreateMoneyBack(moneyBack);
                                break;
                            }
                    }

                    // Clearing here discards the report lines just printed and leaves no document
                    // open; an unknown reportId reaches this point having printed nothing.
                    ClearInfo();

                    if (!_isCutter)
                        Thread.Sleep(_cutterPause);
                }
            }
            catch (FiscalPrinterException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new FiscalPrinterException("Ошибка печати дополнительного отчета! " + e.Message, e);
            }
        }

        #endregion Receipt

        /// <summary>
        /// Повторная синхронизация с принтером
        /// </summary>
        /// <param name="reconnect">Переоткрыть соединение</param>
        public void Reset(bool reconnect)
        {
            // With reconnect, errors from Close are ignored and Open runs with the port saved by
            // the last Open; in either case CheckService then runs under _sync. Any failure is
            // rethrown with its own message.
            try
            {
                if (reconnect)
                {
                    try
                    {
                        this.Close();
                    }
                    catch (Exception) { }
                    // _port is null if Open was never called, and Open then fails with a
                    // connection error.
                    this.Open(this._port);
                }
                lock (_sync)
                {
                    _driverManager.CheckService();
                }
            }
            catch (Exception ex)
            {
                throw new FiscalPrinterException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Поиск сохраненного чека и заполнение его в буфер
        /// </summary>
        /// <param name="type">Тип чека</param>
        /// <param name="unc">Уникальный идентификатор чека</param>
        /// <param name="recNumber">Фискальный номер чека</param>
        /// <returns>Уникальный идентификатор чека в кассе</returns>
        public string FindReceipt(ReceiptType type, string unc, out string recNumber)
        {
            // Looks up a receipt by unc with a Preview copy request and returns its uid and
            // number; a response missing any part of the chain yields null for both.
            recNumber = null;
            string uid = null;
            try
            {
                lock (_sync)
                {
                    var receiptCopy = _driverManager.Service.GetCopyReceipt(new CopyReceiptReqInfo()
                    {
                        Unc = unc,
                        PrintType = PrintType.Preview,
                    });
                    uid = receiptCopy?.Receipt?.Header?.Uid;
                    recNumber = receiptCopy?.Receipt?.Header?.Number.ToString("0");
                }
                return uid;
            }
            catch (Exception e)
            {
                // A null message is replaced by an empty string before wrapping.
                throw new FiscalPrinterException(e.Message ?? "", e);
            }
        }

        /// <summary>
        /// Открыть новый фискальный чек
        /// </summary>
        /// <param name="type">Тип чека</param>
        /// <param name="cashNum">Номер кассы списания</param>
        /// <param name="systemRecNum">Фискальный номер чека</param>
        /// <param name="comment">Дополнительная информация</param>
        /// <param name="recNum">Номер чека</param>
        /// <param name="unc">Уникальный код чека</param>
        public void BeginReceipt(ReceiptType type, int cashNum, int systemRecNum, string comment, string recNum, string unc)
        {
            // Opens a document of the given type after ClearInfo. Fiscal types get a request
            // object seeded with cashier, fiscal currency, unc and configured headers; text types
            // get the non-fiscal headers and caption lines.
            try
            {
                lock (_sync)
                {
                    ClearInfo();
                    switch (type)
                    {
                        case ReceiptType.SaleReceipt:
                            // The cash desk's current receipt, when present, decides whether the
                            // sale asks the service for a link as well as printing.
                            var receipt = CashDeskSys.Domain.CashDeskDomainService.GetUniqueInstance().Slots?.CurrentReceipt;
                            _saleReceipt = new NewSaleReqInfo()
                            {
                                Cashier = _cashierName,
                                Currency = _fisclCurrencyType,
                                Items = new List<ReceiptItemReqInfo>(),
                                Payments = new List<ReceiptPaymentReqInfo>(),
                                PrintType = PrintType.AllowPrint,
                                FooterEscPos = new List<LineReqInfo>(),
                                HeadersEscPos = new List<LineReqInfo>(),
                                Unc = unc,
                                BeforeComments = new List<CommentReqInfo>(),
                                AfterComments = new List<CommentReqInfo>(),

                            };

                            if (_headers.Count > 0)
                                _saleReceipt.BeforeComments.AddRange(_headers);

                            // PrintAndReturnLink makes EndReceipt show the returned link as a QR
                            // code.
                            if (receipt != null && receipt.IsPrintToQrLink)
                                _saleReceipt.PrintType = PrintType.PrintAndReturnLink;

                            break;
                        // Nonfiscal and operator text receipts start with the non-fiscal headers
                        // and a caption; the operator variant adds a second caption.
                        case ReceiptType.NonfiscalReceipt:
                            if (_headersNotFiscal.Count > 0)
                                _textReceipt.AddRange(_headersNotFiscal);
                            _textReceipt.Add(new LineReqInfo(LineType.Formatted)
                            {
                                Text = "Не является чеком продажи",
                                Symbol = ' ',
                            });

                            break;
                        case ReceiptType.RollbackReceipt:
                            // RollbackReceipt is sent as a money-back request; the annulment
                            // request is used for OpenShiftWithoutFP below.
                            _refundReceipt = new NewMoneyBackReqInfo()
                            {
                                Cashier = _cashierName,
                                Currency = _fisclCurrencyType,
                                Items = new List<ReceiptItemReqInfo>(),
                                Payments = new List<ReceiptPaymentReqInfo>(),
                                BeforeComments = new List<CommentReqInfo>(),
                                FooterEscPos = new List<LineReqInfo>(),
                                HeadersEscPos = new List<LineReqInfo>(),
                                AfterComments = new List<CommentReqInfo>(),
                                Unc = unc,
                            };

                            if (_headers.Count > 0)
                                _refundReceipt.BeforeComments.AddRange(_headers);

                            break;
                        case ReceiptType.ForOperatorText:
                            if (_headersNotFiscal.Count > 0)
                                _textReceipt.AddRange(_headersNotFiscal);
                            _textReceipt.Add(new LineReqInfo(LineType.Formatted)
                            {
                                Text = "Не является чеком продажи",
                                Symbol = ' ',
                            });
                            _textReceipt.Add(new LineReqInfo(LineType.Formatted)
                            {
                                Text = "Возврат",
                                Symbol = ' ',
                            });
                            break;
                        case ReceiptType.OpenShiftWithoutFP:
                            // Only the most recent receipt may be annulled: with 101 as the next
                            // number, recNum "100" passes and "99" throws. Text that is not a uint
                            // makes Parse throw.
                            var recNumber = uint.Parse(recNum);
                            if (_driverManager.Service.NextChequeNumber() - 1 != recNumber)
                                throw new FiscalPrinterException("Разрешено делать аннулирование только последнего чека продажи!");
                            _nullabelReceipt = new NewRollbackReqInfo()
                            {
                                Cashier = _cashierName,
                                Currency = _fisclCurrencyType,
                                HeadersEscPos = new List<LineReqInfo>(),
                                FooterEscPos = new List<LineReqInfo>(),
                                AfterComments = new List<CommentReqInfo>(),
                                BeforeComments = new List<CommentReqInfo>(),
                                Unc = unc,
                            };

                            if (_headers.Count > 0)
                                _nullabelReceipt.BeforeComments.AddRange(_headers);
                            break;
                    }

                    // Set only after the switch succeeds, so a failure leaves no document open; a
                    // type without a case still becomes current, with no request object.
                    _receiptType = type;
                }
            }
            catch (Exception e)
            {
                throw new FiscalPrinterException(e.Message ?? "", e);
            }
        }

        /// <summary>
        /// Закрыть фискальный чек
        /// </summary>
        /// <param name="receiptSum">Сумма чека</param>
        /// <param name="payment">Информация об оплате</param>
        /// <param name="recNumber">Фискальный номер чека</param>
        /// <returns>Уникальный идентификатор чека в кассе</returns>
        public string EndReceipt(Money receiptSum, PrinterPayment payment, out string recNumber)
        {
            // Completes the open document. Fiscal types add collected header text, payments and
            // footers, send one request and return the uid and number; text types add a sum line
            // and print through EndReceipt(), returning empty strings.
            string uid = string.Empty;
            recNumber = string.Empty;
            try
            {
                lock (_sync)
                {
                    // This check and every other failure in the method are caught below and
                    // rethrown as LostConnectException.
                    if (!_receiptType.HasValue)
                    {
                        throw new FiscalPrinterException("Чек не был открыт!");
                    }

                    switch (_receiptType)
                    {
                        case ReceiptType.SaleReceipt:
                            // Text from AddTextInReceipt follows the configured headers in
                            // BeforeComments.
                            foreach (var header in _textHeaderDoc)
                            {
                                _saleReceipt.BeforeComments.Add(new CommentReqInfo()
                                {
                                    CommentType = CommentReqType.Useful,
                                    Content = header,
                                });
                            }

                            // Payments replace the empty list set by BeginReceipt; only positive
                            // sums are included.
                            _saleReceipt.Payments = GetPayments(payment);
                            // Sale footers: bottom text and buyer line first, then the configured
                            // footers.
                            var saleFooter = GetTextDocInfo();
                            if (saleFooter.Count > 0)
                                _saleReceipt.AfterComments.AddRange(saleFooter);
                            if (_footers.Count > 0)
                                _saleReceipt.AfterComments.AddRange(_footers);
                            // One request sends the whole sale; uid and number come from the
                            // header of the response.
                            var receipt = _driverManager.Service.CreateSale(_saleReceipt);
                            uid = receipt.Header.Uid;
                            recNumber = receipt.Header.Number.ToString("0");
                            // A link is shown only when the sale asked for one and the service
                            // returned a non-empty link; it becomes a 400 by 400 QR image on the
                            // customer display.
                            if (_saleReceipt.PrintType != PrintType.AllowPrint && !string.IsNullOrEmpty(receipt.Link))
                            {
                                var barcodeWriter = new ZXing.BarcodeWriter { Format = ZXing.BarcodeFormat.QR_CODE, Options = new ZXing.QrCode.QrCodeEncodingOptions() { Height = 400, Width = 400, } };
                                var image = barcodeWriter.Write(receipt.Link);
                                CashDeskSys.DeviceManager.GetUniqueInstance().IndicatorManager.ShowAddDisplayMessage(image, "Ссылка на Ваш чек!");
                                // A background thread removes the image after _showQrTimeout
                                // seconds, so closing the receipt does not wait for it and the
                                // thread does not keep the process alive.
                                new Thread(StartClearLinqThread) { IsBackground = true, }.Start();
                            }

                            if (!_isCutter)
                                Thread.Sleep(_cutterPause);
                            break;
                        case ReceiptType.RollbackReceipt:
                            foreach (var header in _textHeaderDoc)
                            {
                                _refundReceipt.BeforeComments.Add(new CommentReqInfo()
                                {
                                    CommentType = CommentReqType.Useful,
                                    Content = header,
                                });
                            }

                            // Refund payments are built the same way as sale payments.
                            _refundReceipt.Payments = GetPayments(payment);

                            if (_isPrintCashDeskId)
                            {
                                _refundReceipt.AfterComments.Add(new CommentReqInfo() { CommentType = CommentReqType.Useful, Content = new String('-', _qtyCharsInLine), });
                                _refundReceipt.AfterComments.Add(new CommentReqInfo() { CommentType = CommentReqType.Useful, Content = $"{CashDeskSys.CashDeskSysStrings.GetString(2937)} {_cashDeskId}", });
                                _refundReceipt.AfterComments.Add(new CommentReqInfo() { CommentType = CommentReqType.Useful, Content = new String('-', _qtyCharsInLine), });
                            }

                            if (_footers.Count > 0)
                                _refundReceipt.AfterComments.AddRange(_footers);

                            {
                                // Uid and number come from the response header, followed by the
                                // same pause rule as sales.
                                var receiptMoneyBack = _driverManager.Service.CreateMoneyBack(_refundReceipt);
                                uid = receiptMoneyBack.Header.Uid;
                                recNumber = receiptMoneyBack.Header.Number.ToString("0");
                                if (!_isCutter)
                                    Thread.Sleep(_cutterPause);
                                break;
                            }
                        case ReceiptType.OpenShiftWithoutFP:
                            foreach (var header in _textHeaderDoc)
                            {
                                _nullabelReceipt.BeforeComments.Add(new CommentReqInfo()
                                {
                                    CommentType = CommentReqType.Useful,
                                    Content = header,
                                });
                            }

                            if (_isPrintCashDeskId)
                            {
                                _nullabelReceipt.AfterComments.Add(new CommentReqInfo() { CommentType = CommentReqType.Useful, Content = new String('-', _qtyCharsInLine), });
                                _nullabelReceipt.AfterComments.Add(new CommentReqInfo() { CommentType = CommentReqType.Useful, Content = $"{CashDeskSys.CashDeskSysStrings.GetString(2937)} {_cashDeskId}", });
                                _nullabelReceipt.AfterComments.Add(new CommentReqInfo() { CommentType = CommentReqType.Useful, Content = new String('-', _qtyCharsInLine), });
                            }

                            if (_footers.Count > 0)
                                _nullabelReceipt.AfterComments.AddRange(_footers);

                            {
                                // The annulment request carries no items or payments; only
                                // comments are added.
                                var rollbackReceipt = _driverManager.Service.CreateRollback(_nullabelReceipt);
                                uid = rollbackReceipt.Header.Uid;
                                recNumber = rollbackReceipt.Header.Number.ToString("0");
                                if (!_isCutter)
                                    Thread.Sleep(_cutterPause);
                                break;
                            }
                        case ReceiptType.ForOperatorText:
                        case ReceiptType.NonfiscalReceipt:
                            // Text documents get a dashed rule, a sum line and a blank line, and
                            // EndReceipt() prints and clears them; receiptSum is read only in this
                            // branch.
                            _textReceipt.Add(new LineReqInfo(LineType.General)
                            {
                                Text = "".PadRight(_features.TextDocLineLength, '-'),
                            });
                            _textReceipt.Add(new LineReqInfo(LineType.General)
                            {
                                Line1 = "СУММА ",
                                Line2 = receiptSum.ToString("C"),
                            });
                            _textReceipt.Add(new LineReqInfo(LineType.General)
                            {
                                Text = " ",
                            });

                            EndReceipt();
                            break;
                    }

                    // Resets the buffers after a successful send; when sending throws, this step
                    // is skipped and the request objects stay until the next ClearInfo.
                    ClearInfo();
                }
            }
            catch (Exception e)
            {
                // All failures, including the not-open check above, are reported as a lost
                // connection.
                throw new LostConnectException("Ошибка закрытия фискального чека! " + e.Message, e);
            }

            return uid;
        }

        public void CancelReceipt()
        {
            // Drops the buffered document locally without telling the service.
            lock (_sync)
            {
                ClearInfo();
            }
        }

        /// <summary>
        /// Adds one item: fiscal documents get a request item, text documents get formatted lines,
        /// and other types ignore it. The open-document check runs outside the lock and its error
        /// is not wrapped.
        /// </summary>
        public void PrintReceiptItem(PrinterReceiptItem receiptItem)
        {
            if (!_receiptType.HasValue)
            {
                throw new FiscalPrinterException("Чек не был открыт!");
            }

            switch (_receiptType)
            {
                case ReceiptType.SaleReceipt:
                case ReceiptType.RollbackReceipt:
                    try
                    {
                        lock (_sync)
                        {
                            // Cancelled items are left out of fiscal documents entirely.
                            if (receiptItem.Cancelled)
                                return;

                            // With per-position discounts the item's share of the receipt discount
                            // is added: 50 plus 20 gives 70, sent as 0.70.
                            Money discount = receiptItem.Discount;
                            if (_printDiscountEachPosition)
                            {
                                if (receiptItem.RecDiscount.DecimalAmount > 0)
                                    discount += receiptItem.RecDiscount;
                            }
                            // Units and packs are sent as counted; any other quantity type is
                            // divided by 1000, so 1250 becomes 1.25.
                            decimal count = (receiptItem.Count.Type == Quantity.QuantityTypes.Unit || receiptItem.Count.Type == Quantity.QuantityTypes.Pack) ? (decimal)receiptItem.Count.Amount : ((decimal)receiptItem.Count.Amount / 1000);
                            String code = null;
                            Dictionary<ScanCodeType, string> scanCodes = null;
                            // An EAN item, or a marked item on a refund that has neither Si nor
                            // Ukz, is sent as EAN with its Gtin as the code, and the item's
                            // ItemType is set to EANCode.
                            if (receiptItem.ItemType == ReceiptItemType.EANCode || (this._receiptType == ReceiptType.RollbackReceipt && receiptItem.ItemType == ReceiptItemType.MarkedProduction && string.IsNullOrEmpty(receiptItem.Si?.Trim()) && string.IsNullOrEmpty(receiptItem.Ukz?.Trim())))//если это возврат со старого чека, где наименование не автоматизировано
                            {
                                receiptItem.ItemType = ReceiptItemType.EANCode;
                                code = receiptItem.Gtin;
                            }
                            else if (receiptItem.ItemType == ReceiptItemType.MarkedProduction)
                            {
                                // Marked goods send a scan code map holding the Gtin plus any
                                // non-blank Si and Ukz, and no plain code.
                                scanCodes = new Dictionary<ScanCodeType, string>() { { ScanCodeType.Gtin, receiptItem.Gtin } };
                                if (!string.IsNullOrEmpty(receiptItem.Si?.Trim()))
                                    scanCodes.Add(ScanCodeType.Si, receiptItem.Si);
                                if (!string.IsNullOrEmpty(receiptItem.Ukz?.Trim()))
                                    scanCodes.Add(ScanCodeType.Ukz, receiptItem.Ukz);
                                // When weight is not sent for marked goods, a weighed item becomes
                                // one unit at its full cost with the weight in its name: 1.25 of
                                // Cheese becomes "[1.250]Cheese", quantity 1, price equal to Cost.
                                // The item object itself is changed.
                                if (!_isSendWeightFromMarkItem)
                                {
                                    if (receiptItem.Count.Type == Quantity.QuantityTypes.Weight)
                                    {
                                        receiptItem.ArtName = $"[{count:0.000}]{receiptItem.ArtName}";
                                        count = 1;
                                        receiptItem.UnitPrice = receiptItem.Cost;
                                    }
                                }
                            }
                            else
                            {
                                // Other items use the barcode, or the article code when the
                                // barcode is empty.
                                code = string.IsNullOrEmpty(receiptItem.BarCode) ? receiptItem.ArtCode.ToString("0") : receiptItem.BarCode;
                            }

                            // Price is the unit price divided by 100, a zero discount is sent as
                            // null, and the section is sent only when enabled.
                            var recItem = new ReceiptItemReqInfo()
                            {
                                CodeType = GetCodeType(receiptItem.ItemType),
                                Code = code,
                                Name = receiptItem.ArtName,
                                Price = (receiptItem.UnitPrice.DecimalAmount / 100),
                                Quantity = count,
                                Discount = discount.Amount != 0 ? (discount.DecimalAmount / 100) : (decimal?)null,
                                TaxRate = GetPrinterTax(receiptItem.TaxGrp),
                                ScanCode = scanCodes,
                                SectionId = _isSendSection ? (byte?)receiptItem.DepartmenCode : null,
                            };

                            // The item goes into whichever request BeginReceipt created for the
                            // current type.
                            if (_receiptType == ReceiptType.SaleReceipt)
                                _saleReceipt.Items.Add(recItem);
                            else if (_receiptType == ReceiptType.RollbackReceipt)
                                _refundReceipt.Items.Add(recItem);
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new FiscalPrinterException("Ошибка печати позиции чека! " + ex.Message, ex);
                    }
                    break;
                case ReceiptType.ForOperatorText:
                case ReceiptType.NonfiscalReceipt:
                    try
                    {
                        lock (_sync)
                        {
                            Money discount = receiptItem.Discount;
                            if (_printDiscountEachPosition)
                            {
                                if (receiptItem.RecDiscount.DecimalAmount > 0)
                                    discount += receiptItem.RecDiscount;
                            }
                            if (string.IsNullOrEmpty(receiptItem.OfferName))
                            {
                                receiptItem.OfferName = "Скидка";
                            }
                            // Same quantity conversion as the fiscal branch.
                            var count = (receiptItem.Count.Type == Quantity.QuantityTypes.Unit || receiptItem.Count.Type == Quantity.QuantityTypes.Pack) ? (decimal)receiptItem.Count.Amount : ((decimal)receiptItem.Count.Amount / 1000);
                            // Free space is the line width minus the cost text, the name part and
                            // one separator; when negative, the name is shortened by that many
                            // characters. Width 48, a cost text of 8 and a 45-character name give
                            // 48 - 8 - 45 - 1 = -6, leaving 39 characters. A name shorter than the
                            // overflow makes Substring throw.
                            var spaceSumm = _features.TextDocLineLength - receiptItem.Cost.ToString("C").Length - (count == 1.0m ? receiptItem.ArtName : $"{receiptItem.ArtName} {count:0.###}x{receiptItem.UnitPrice}").Length - 1;
                            string artName = receiptItem.ArtName;
                            if (spaceSumm < 0)
                                artName = artName.Substring(0, artName.Length + spaceSumm);
                            // For counts other than 1 the name is followed by the count and the
                            // unit price joined by an x.
                            artName = count == 1.0m ? artName : $"{artName} {count:0.###}x{receiptItem.UnitPrice}";
                            _textReceipt.Add(new LineReqInfo(LineType.General)
                            {
                                Line1 = artName,
                                Line2 = receiptItem.Cost.ToString(),
                            });
                            // A nonzero discount adds a line with the offer name, which falls back
                            // to the generic discount label when empty.
                            if (discount.DecimalAmount != 0.0m)
                            {
                                _textReceipt.Add(new LineReqInfo(LineType.General)
                                {
                                    Line1 = receiptItem.OfferName,
                                    Line2 = "-" + discount.ToString("C"),
                                });
                            }
                            // A cancelled item is printed as sold, then again under a cancellation
                            // caption with a minus sign, so the two lines offset each other.
                            if (receiptItem.Cancelled)
                            {
                                _textReceipt.Add(new LineReqInfo(LineType.Formatted)
                                {
                                    Text = "Отмена",
                                    Symbol = ' ',
                                });
                                _textReceipt.Add(new LineReqInfo(LineType.General)
                                {
                                    Line1 = artName,
                                    Line2 = "-" + receiptItem.Cost.ToString("C"),
                                });
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new FiscalPrinterException("Ошибка печати позиции чека! " + ex.Message, ex);
                    }
                    break;
                // Types without a branch, TextDocument included, ignore items.
                default:
                    break;
            }
        }

        /// <summary>
        /// Печатать копию чека
        /// </summary>
        /// <param name="number">Номер чека (из БД)</param>
        public void PrintRecCopy(int? number)
        {
            // Prints a copy of a receipt by number; null or a number below 1 means the last
            // receipt, next number minus one.
            try
            {
                lock (_sync)
                {
                    uint queryNumber = 0;
                    if (number == null || number < 1)
                    {
                        try
                        {
                            queryNumber = _driverManager.Service.NextChequeNumber() - 1;
                        }
                        catch (Exception)
                        {
                            // Failure to read the counter is reported as a missing number, which
                            // the outer handler wraps again with the copy prefix.
                            throw new FiscalPrinterException("Не указан номер чека!");
                        }
                    }
                    else
                        queryNumber = (uint)number.Value;
                    _driverManager.Service.GetCopyReceipt(new CopyReceiptReqInfo { PrintType = PrintType.AllowPrint, ReceiptNumber = queryNumber, });
                }
            }
            catch (Exception ex)
            {
                throw new FiscalPrinterException("Ошибка печати копии чека! " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Читать копию чека
        /// </summary>
        /// <param name="number">Номер чека (из БД)</param>
        public string ReadRecCopy(int? number)
        {
            throw new FiscalPrinterException("Операция не поддерживается!");
        }

        /// <summary>
        /// Печать нулевого чека
        /// </summary>
        public void PrintNullRec()
        {
            // Prints a bold zero-receipt caption after the non-fiscal headers. No ClearInfo runs
            // first, so it appends to anything already buffered, and EndReceipt then prints and
            // clears it all.
            try
            {
                lock (_sync)
                {
                    if (_headersNotFiscal.Count > 0)
                        _textReceipt.AddRange(_headersNotFiscal);
                    _textReceipt.Add(new LineReqInfo(LineType.General)
                    {
                        Text = "Нулевой чек",
                        Symbol = ' ',
                        IsBold = true,
                    });
                    this.EndReceipt();
                }
            }
            catch (Exception e)
            {
                throw new FiscalPrinterException("Ошибка печати нулевого чека! " + e.Message, e);
            }
        }

        /// <summary>
        /// Opens the cash drawer; failures are logged and not thrown.
        /// </summary>
        public void OpenDrawer()
        {
            try
            {
                lock (_sync)
                {
                    _driverManager.Service.OpenCashDriver();
                }
            }
            catch (Exception e)
            {
                Log.Write(e, this);
            }
        }

        /// <summary>
        /// Records a deposit in the fiscal currency for the sum divided by 100, with headers, the
        /// optional cash desk block and footers as comments.
        /// </summary>
        public void CashIn(Money sum, decimal currencySum = 0M, int currencyId = -1)
        {
            try
            {
                lock (_sync)
                {
                    var deposit = new NewDWSumReqInfo()
                    {
                        Cashier = _cashierName,
                        Currency = _fisclCurrencyType,
                        Sum = sum.DecimalAmount / 100,
                        BeforeComments = new List<CommentReqInfo>(),
                        AfterComments = new List<CommentReqInfo>(),
                    };

                    if (_headers.Count > 0)
                        deposit.BeforeComments.AddRange(_headers);

                    if (_isPrintCashDeskId)
                    {
                        deposit.AfterComments.Add(new CommentReqInfo() { CommentType = CommentReqType.Useful, Content = new String('-', _qtyCharsInLine), });
                        deposit.AfterComments.Add(new CommentReqInfo() { CommentType = CommentReqType.Useful, Content = $"{CashDeskSys.CashDeskSysStrings.GetString(2937)} {_cashDeskId}", });
                        deposit.AfterComments.Add(new CommentReqInfo() { CommentType = CommentReqType.Useful, Content = new String('-', _qtyCharsInLine), });
                    }

                    if (_footers.Count > 0)
                        deposit.AfterComments.AddRange(_footers);

                    _driverManager.Service.CreateDeposit(deposit);
                }
            }
            catch (Exception e)
            {
                throw new FiscalPrinterException("Ошибка служебного внесения денег! " + e.Message, e);
            }
        }

        /// <summary>
        /// Mirror of CashIn that sends a withdrawal request with the same comment layout.
        /// </summary>
        public void CashOut(Money sum, decimal currencySum = 0M, int currencyId = -1)
        {
            try
            {
                lock (_sync)
                {
                    var withdraw = new NewDWSumReqInfo()
                    {
                        Cashier = _cashierName,
                        Currency = _fisclCurrencyType,
                        Sum = sum.DecimalAmount / 100,
                        BeforeComments = new List<CommentReqInfo>(),
                        AfterComments = new List<CommentReqInfo>(),
                    };

                    if (_headers.Count > 0)
                        withdraw.BeforeComments.AddRange(_headers);

                    if (_isPrintCashDeskId)
                    {
                        withdraw.AfterComments.Add(new CommentReqInfo() { CommentType = CommentReqType.Useful, Content = new String('-', _qtyCharsInLine), });
                        withdraw.AfterComments.Add(new CommentReqInfo() { CommentType = CommentReqType.Useful, Content = $"{CashDeskSys.CashDeskSysStrings.GetString(2937)} {_cashDeskId}", });
                        withdraw.AfterComments.Add(new CommentReqInfo() { CommentType = CommentReqType.Useful, Content = new String('-', _qtyCharsInLine), });
                    }

                    if (_footers.Count > 0)
                        withdraw.AfterComments.AddRange(_footers);
                    _driverManager.Service.CreateWithdraw(withdraw);
                }
            }
            catch (Exception e)
            {
                throw new FiscalPrinterException("Ошибка служебного вынесения денег! " + e.Message, e);
            }
        }

        /// <summary>
        /// Returns the service's drawer amount unscaled, whereas CashSum multiplies the same value
        /// by 100.
        /// </summary>
        public decimal GetCashSum(int currencyId)
        {
            try
            {
                lock (_sync)
                {
                    return _driverManager.Service.GetCashIn(_fisclCurrencyType.GetValueOrDefault());
                }
            }
            catch (Exception ex)
            {
                throw new FiscalPrinterException("Ошибка чтения суммы в денежном ящике! " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Открытие рабочего дня
        /// </summary>
        public void OpenWorkDay()
        {
            // Opens a shift. A driver exception whose ExceptionType is SmenaNotFoundServer is
            // ignored, and every other failure is wrapped.
            try
            {
                lock (_sync)
                {
                    _driverManager.Service.OpenShift();
                }
            }
            catch (VelleRelKassaException ex)
            {
                if (ex.ExceptionType != ExceptionType.SmenaNotFoundServer)
                    throw new FiscalPrinterException("Ошибка открытия рабочего дня! " + ex.Message, ex);
            }
            catch (Exception ex)
            {
                throw new FiscalPrinterException("Ошибка открытия рабочего дня! " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Отменить заказ
        /// </summary>
        /// <param name="orderNum">Номер заказа</param>
        public void CancelOrder(string orderNum)
        {
        }

        /// <summary>
        /// Распечатать заказ, сформированный на основе плана рассадки
        /// </summary>
        /// <param name="orderInfo">Информация о заказе</param>
        public void SetOrder(PrinterOrderInfo orderInfo)
        {
        }

        /// <summary>
        /// Печать счета
        /// </summary>
        /// <param name="orderNum">Номер заказа</param>
        public void BillOrder(string orderNum)
        {
        }

        /// <summary>
        /// Проверка суммы возможности вмещения в чек
        /// </summary>
        /// <param name="qtyAllItems">Количество обычных позиций</param>
        /// <param name="qtyUkz">Количество УКЗ</param>
        /// <param name="qtySi">Количество СИ</param>
        public bool CheckSizeReceipt(int qtyAllItems, int qtyUkz, int qtySi)
        {
            // Estimates whether a receipt fits a budget of 16880 - 116 = 16764, charging 80 per
            // item, 64 per Ukz and 256 per Si. 100 items, 10 Ukz and 5 Si use 8000 + 640 + 1280 =
            // 9920 and fit; 209 plain items fit and 210 do not.
            try
            {
                var receiptSize = 16880 - 116;
                return receiptSize - qtyAllItems * 80 - qtyUkz * 64 - qtySi * 256 >= 0;
            }
            catch (Exception e)
            {
                throw new FiscalPrinterException("Ошибка расчета количества позиций в чеке! " + e.Message, e);
            }
        }

        #endregion IFiscalPrinter

        #region Internal methods

        /// <summary>
        /// Очищает информацию по текущему чека
        /// </summary>
        private void ClearInfo()
        {
            // Resets every per-document buffer and request; headers, footers, settings and cashier
            // stay. Every caller holds _sync when calling it.
            _textHeaderDoc.Clear();
            _textDoc.Clear();
            _receiptType = null;
            _barcodes.Clear();
            _saleReceipt = null;
            _refundReceipt = null;
            _nullabelReceipt = null;
            _textReceipt.Clear();
        }

        private void StartClearLinqThread()
        {
            // Runs on its own background thread without _sync; with a timeout of 0 or less the
            // image is closed at once.
            if (_showQrTimeout > 0)
                Thread.Sleep(_showQrTimeout * 1000);
            CashDeskSys.DeviceManager.GetUniqueInstance().IndicatorManager.CloseAddDisplayMessage();
        }

        /// <summary>
        /// Возвращает наименование вида оплаты
        /// </summary>
        /// <param name="paymentType">Вид оплаты</param>
        private string GetPaymentName(PaymentType paymentType)
        {
            // Null when no name was configured for the type.
            if (_namePayments.ContainsKey(paymentType))
                return _namePayments[paymentType];

            return null;
        }

        /// <summary>
        /// Возвращает вид оплаты для ККМ
        /// </summary>
        /// <param name="paymentType">Вид оплаты</param>
        private PaymentReqType GetPrinterPaymentType(PaymentType paymentType)
        {
            // Cash maps to Cash and Cashless to Card; other types map to Card only when
            // _additionalPayments holds them with false, and to Action otherwise.
            switch (paymentType)
            {
                case PaymentType.Cash:
                    return PaymentReqType.Cash;
                case PaymentType.Cashless:
                    return PaymentReqType.Card;
                default:
                    return _additionalPayments.ContainsKey(paymentType) && !_additionalPayments[paymentType] ? PaymentReqType.Card : PaymentReqType.Action;
            }
        }

        /// <summary>
        /// Возвращает информацию по оплатам
        /// </summary>
        /// <param name="payment">Оплаты</param>
        private List<ReceiptPaymentReqInfo> GetPayments(PrinterPayment payment)
        {
            // Reads seven payment kinds in fixed order and adds one entry for each positive sum,
            // divided by 100: cash of 50000 becomes 500.00. Kinds outside these seven are not
            // read.
            List<ReceiptPaymentReqInfo> payments = new List<ReceiptPaymentReqInfo>();

            if (payment.GetSum(PaymentType.Cash).DecimalAmount > 0)
                payments.Add(new ReceiptPaymentReqInfo() { PaymentType = GetPrinterPaymentType(PaymentType.Cash), Value = payment.GetSum(PaymentType.Cash).DecimalAmount / 100, Name = GetPaymentName(PaymentType.Cash), });

            if (payment.GetSum(PaymentType.Cashless).DecimalAmount > 0)
                payments.Add(new ReceiptPaymentReqInfo() { PaymentType = GetPrinterPaymentType(PaymentType.Cashless), Value = payment.GetSum(PaymentType.Cashless).DecimalAmount / 100, Name = GetPaymentName(PaymentType.Cashless), });

            if (payment.GetSum(PaymentType.Bonus).DecimalAmount > 0)
                payments.Add(new ReceiptPaymentReqInfo() { PaymentType = GetPrinterPaymentType(PaymentType.Bonus), Value = payment.GetSum(PaymentType.Bonus).DecimalAmount / 100, Name = GetPaymentName(PaymentType.Bonus), });

            if (payment.GetSum(PaymentType.Card).DecimalAmount > 0)
                payments.Add(new ReceiptPaymentReqInfo() { PaymentType = GetPrinterPaymentType(PaymentType.Card), Value = payment.GetSum(PaymentType.Card).DecimalAmount / 100, Name = GetPaymentName(PaymentType.Card), });

            if (payment.GetSum(PaymentType.NonFiscalCash).DecimalAmount > 0)
                payments.Add(new ReceiptPaymentReqInfo() { PaymentType = GetPrinterPaymentType(PaymentType.NonFiscalCash), Value = payment.GetSum(PaymentType.NonFiscalCash).DecimalAmount / 100, Name = GetPaymentName(PaymentType.NonFiscalCash), });

            if (payment.GetSum(PaymentType.ClosedCircuitCard).DecimalAmount > 0)
                payments.Add(new ReceiptPaymentReqInfo() { PaymentType = GetPrinterPaymentType(PaymentType.ClosedCircuitCard), Value = payment.GetSum(PaymentType.ClosedCircuitCard).DecimalAmount / 100, Name = GetPaymentName(PaymentType.ClosedCircuitCard), });

            if (payment.GetSum(PaymentType.CashlessCard).DecimalAmount > 0)
                payments.Add(new ReceiptPaymentReqInfo() { PaymentType = GetPrinterPaymentType(PaymentType.CashlessCard), Value = payment.GetSum(PaymentType.CashlessCard).DecimalAmount / 100, Name = GetPaymentName(PaymentType.CashlessCard), });

            return payments;
        }

        /// <summary>
        /// Возвращает список комментариев в конкс чека
        /// </summary>
        private List<CommentReqInfo> GetTextDocInfo()
        {
            // Turns _textDoc into sale footer comments framed by dashed rules of the fiscal
            // comment width; an empty _textDoc gives an empty list with no rules.
            List<CommentReqInfo> comments = new List<CommentReqInfo>();
            if (_textDoc != null && _textDoc.Count > 0)
            {
                comments.Add(new CommentReqInfo() { CommentType = CommentReqType.Useful, Content = new String('-', _features.FiscalCommentLineLength), });
                foreach (var line in _textDoc)
                {
                    var lineText = line;
                    // Barcodes are extracted as in PrintTextLine, but here the Code128 comment is
                    // placed before the remaining text of its line, and lines left blank are
                    // skipped.
                    if (lineText.Contains("{bc}"))
                    {
                        var barcode = lineText.Contains("{bc}") ? lineText.Substring(lineText.IndexOf("{bc}", StringComparison.Ordinal) + "{bc}".Length) : string.Empty;
                        barcode = barcode.Contains("{bc}") ? barcode.Substring(0, barcode.IndexOf("{bc}", StringComparison.Ordinal)) : string.Empty;
                        if (!string.IsNullOrEmpty(barcode))
                        {
                            var newLine = lineText;
                            var lineBeforeBarCode = newLine.Substring(0, newLine.IndexOf("{bc}", StringComparison.Ordinal));
                            newLine = newLine.Substring(newLine.IndexOf("{bc}", StringComparison.Ordinal) + "{bc}".Length);
                            newLine = newLine.Substring(newLine.IndexOf("{bc}", StringComparison.Ordinal) + "{bc}".Length);
                            lineText = lineBeforeBarCode + newLine;

                            comments.Add(new CommentReqInfo()
                            {
                                CommentType = CommentReqType.Barcode,
                                BarcodeType = BarcodeCommentType.Code128,
                                Content = barcode,
                                Align = AlignCommentType.Center,
                                Width = _widthBarcode,
                            });
                        }

                        if (string.IsNullOrEmpty(lineText.Trim()))
                            continue;
                    }

                    comments.Add(new CommentReqInfo()
                    {
                        CommentType = CommentReqType.Useful,
                        Content = lineText,
                    });
                }
                comments.Add(new CommentReqInfo() { CommentType = CommentReqType.Useful, Content = new String('-', _features.FiscalCommentLineLength), });
            }

            return comments;
        }

        /// <summary>
        /// Maps item kinds to code types; unlisted kinds fall back to Artikul.
        /// </summary>
        private CodeType GetCodeType(ReceiptItemType codeType)
        {
            switch (codeType)
            {
                case ReceiptItemType.Article:
                    return CodeType.Artikul;
                case ReceiptItemType.ExciseControl:
                    return CodeType.Uz;
                case ReceiptItemType.SpeciallyIdendificationMadings:
                    return CodeType.Si;
                case ReceiptItemType.EANCode:
                    return CodeType.Ean;
                case ReceiptItemType.MarkedProduction:
                    return CodeType.Dmkpp;
                default:
                    return CodeType.Artikul;
            }
        }

        /// <summary>
        /// Zero and unlisted groups give null, while TaxNone gives an explicit No rate.
        /// </summary>
        public TaxRateType? GetPrinterTax(TaxGrp tax)
        {
            switch (tax)
            {
                case TaxGrp.Zero:
                    return null;
                case TaxGrp.TaxNone:
                    return TaxRateType.No;
                case TaxGrp.Tax10:
                    return TaxRateType.VAT_10_P;
                case TaxGrp.Tax20:
                    return TaxRateType.VAT_20;
                case TaxGrp.Tax25:
                    return TaxRateType.VAT_25;
                default:
                    return null;
            }
        }
        #endregion
    }
}
