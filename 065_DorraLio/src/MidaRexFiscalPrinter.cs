/*
 * Adapts a networked fiscal cash register reached through a driver manager to the cash-desk fiscal
 * printer interface: settings from the Parameters setter are stored in fields, and Open builds the
 * driver from them. Open then checks the cash profile license, picks a database report manager and
 * fills the feature table. Init loads receipt options and header and footer text. The counter,
 * shift and status properties query the device through the driver service each time they are read.
 * Call order is Parameters setter, then Open, then Init, because Open and Init read the fields and
 * objects set by the earlier step. Shared state is read and written under _sync.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Drawing.Imaging;
using System.Windows.Forms;


using PrinterDbManager.Interfaces;
using PrinterDbManager.Managers;

using JalveVik;
using JalveVik.Model;

using QuaneRen.Devices;
using QuaneRen.Devices.Printers;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;

using QuaneRen.MP2003;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.CashDesk.CashDeskSys;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;

using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.CashDesk;
using JalveVik.Model.Enum;
using JalveVik.Model.Response;
using JalveVik.Model.Request;

namespace DorraLio
{
    public partial class MidaRexFiscalPrinter : IPcsFiscalPrinter
    {
        /// <summary>
        /// PIN sent to the driver as its password when Open builds the driver manager; the
        /// Parameters list limits it to 1–10 characters.
        /// </summary>
        private string _pin;
        /// <summary>
        /// Device serial number, passed to the driver by Open and returned by SerialNum; the
        /// Parameters list limits it to 1–14 characters.
        /// </summary>
        private string _serialNum;
        /// <summary>
        /// Code page chosen by the Parameters setter from its display name and handed to the driver
        /// settings in Open.
        /// </summary>
        private CodePageType _codePageType;

        /// <summary>
        /// Print compression flags, set only when the matching parameter text equals the "yes"
        /// option, and copied to the driver service in Open.
        /// </summary>
        private bool _isVerticalСompression;
        private bool _isHorizontalСompression;

        /// <summary>
        /// Currency type of the base currency, set by the Currencies setter when one of the
        /// incoming currencies is marked as base and maps to a type.
        /// </summary>
        private CurrencyType? _fisclCurrencyType;

        /// <summary>
        /// Receipt option flags copied from the PrinterOptions bit mask in Init; each is true when
        /// its bit is set.
        /// </summary>
        private bool _restaurantMode;

        private bool _printDiscountEachPosition;

        private bool _isSendSection;

        /// <summary>
        /// Cash-profile switches read in Init, so a profile change takes effect only after Init
        /// runs again.
        /// </summary>
        private bool _isSendWeightFromMarkItem;

        private bool _printGoodBarCode;

        private bool _isPrintCashDeskId;

        /// <summary>
        /// Cash desk number copied from the current cash profile in Init.
        /// </summary>
        private int _cashDeskId;

        /// <summary>
        /// Duty-free store kind from the parameters; Init refuses multi-currency payment when it
        /// has no value, and Open passes it to the driver service.
        /// </summary>
        private DfsKindType? _dfsKind;

        private ReceiptType? _receiptType;

        /// <summary>
        /// Request objects for sale, refund, rollback and payment-order documents, held across
        /// calls by this class.
        /// </summary>
        private NewSaleReqInfo _saleReceipt;
        private NewMoneyBackReqInfo _refundReceipt;        
        private NewRollbackReqInfo _nullabelReceipt;        
        private PayOrderReqInfo _payOrder;

        /// <summary>
        /// Cash profile captured in Open; Init reads its parameters and cash desk id, so Init needs
        /// a successful Open first.
        /// </summary>
        private CashProfile _currentCashProfile;

        //PowerPos объект для взаимодействия с БД.
        private IDbManagerReport _dbManagerReoprt;

        //Менеджер драйвера.
        private VelleRelManager _driverManager;

        //Сетевой порт.
        private Port _port;

        /// <summary>
        /// Multi-currency payment mode from Init options; it decides whether LoadCurrency rebuilds
        /// the currency list from device rates.
        /// </summary>
        private bool _isUseMultyPayment;

        private bool _printPriceAddingCurrency;

        /// <summary>
        /// Open/closed state, always read and written under _sync; Open sets it to true only after
        /// the driver and features are fully set up.
        /// </summary>
        private bool _isOpen;

        public void Open(Port port)
        {
            // The port is stored before anything can fail, so its address and number are kept even
            // if the connection attempt throws.
            _port = port;
            if (FileSettings.IsParameterExist("dbTypeCashDesk"))
            {
                // Any "dbTypeCashDesk" value other than "dbMSSqlServer2000" or "dbPostgre" selects Firebird.
                string cashDeskDbType = FileSettings.GetString("dbTypeCashDesk");
                // The cash-desk specific setting takes priority; the general "dbType" setting is
                // consulted only when it is absent.
                this._dbManagerReoprt =
                    cashDeskDbType == "dbMSSqlServer2000" ? 
                    (IDbManagerReport)new MsSqlDbManager() : cashDeskDbType == "dbPostgre" ? (IDbManagerReport)new PgSqlDbManager() : new FbDbManager();
            }
            else if (FileSettings.IsParameterExist("dbType"))
            {
                // An unrecognised "dbType" value matches no case and leaves the report manager as
                // it was.
                switch (FileSettings.GetString("dbType")) 
                {
                    case "dbMSSqlServer2000": 
                        _dbManagerReoprt = new MsSqlDbManager();
                        break;
                    case "dbFirebird":
                        _dbManagerReoprt = new FbDbManager();
                        break;
                    case "dbPostgre":
                        _dbManagerReoprt = new PgSqlDbManager();
                        break;
                }
            }

            lock (_sync)
            {
                // Cleared first so a failed attempt leaves the device reported as closed rather
                // than keeping an earlier open state.
                _isOpen = false;

                try
                {
                    _currentCashProfile = CashDeskDomainService.GetUniqueInstance().CurrentCashProfile;
                    // Opening is refused unless the cash profile carries the required license; the
                    // message is wrapped by the catch below.
                    if (!_currentCashProfile.IsRunLicensePks)
                    {
                        throw new Exception("Для работы с программной кассой необходимо выполнить обновление PowerPOS!");
                    }

                    // Connection settings come from fields filled by the Parameters setter, so
                    // Parameters must be assigned before Open; the port number is narrowed to a
                    // 16-bit short.
                    _driverManager = new VelleRelManager(new VelleRelManagerSettings
                    {
                        Adress =        port.IPAddress,
                        Port =          (short) port.Number, 
                        Serial =        _serialNum,
                        Password =      _pin, 
                        PrinterName =   _printerName, 
                        CodePageType =  _codePageType,
                        ProductId =     _printerProductId,
                        VendorId =      _printerVendorId                    
                    });

                    // Init must run before the Service properties below are assigned, since they
                    // are set on the service object the manager exposes.
                    _driverManager.Init();
                    _driverManager.Service.CodeTable                    = _codeTable;
                    _driverManager.Service.QtyCharsInLine               = _qtyCharsInLine;
                    _driverManager.Service.QtyLinePapperCut             = _qtyLinePapperCut;
                    _driverManager.Service.IsVerticalСompression        = _isVerticalСompression;
                    _driverManager.Service.IsHorizontalСompression      = _isHorizontalСompression;
                    _driverManager.Service.DfsKind                      = _dfsKind;
                    // Seconds to show a receipt QR code, taken from the cash profile and
                    // defaulting to 5 when the parameter has no number.
                    _showQrTimeout = _currentCashProfile.Parameters.GetNumberParameter(CashPvg.PrintCheckQrCodeTimeout).GetValueOrDefault(5);
                }
                catch (Exception exp)
                {
                    // Any failure in the block, including the license check, is rethrown as a
                    // FiscalPrinterException whose message keeps the inner message.
                    throw new FiscalPrinterException("Ошибка открытия соединения! " + exp.Message, exp);
                }

                // Feature flags are filled only after a successful connection; they tell the
                // cash-desk core which operations this device accepts.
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
                _features.IsMultyCurrency = true;
                _features.IsPrintReceiptToQrLink = true;
                // Text and fiscal comment line widths follow the configured characters per line,
                // e.g. 42 characters when CharsInLine is 42.
                _features.TextDocLineLength = _driverManager.Service.QtyCharsInLine;
                _features.FiscalCommentLineLength = _driverManager.Service.QtyCharsInLine;

                _isOpen = true;
            }
        }
        /// <summary>
        /// The device version argument is ignored; opening works the same as with the port alone.
        /// </summary>
        public void Open(Port port, string deviceVersion)
        {
            Open(port);
        }
        /// <summary>
        /// Only the open flag changes; the driver manager and stored settings are kept, and a later
        /// Open builds a new driver manager.
        /// </summary>
        public void Close()
        {
            lock (_sync)
                _isOpen = false;
        }

        public void SetLogo(Bitmap bmp)
        {
            // Logos are loaded only in master mode; otherwise the call returns silently without
            // touching the device.
            if (!_masterMod) return;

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
        /// Needs Open to have succeeded, since it uses the driver service and the cash profile
        /// captured there; every failure, including null header or footer arrays, comes back as a
        /// FiscalPrinterException.
        /// </summary>
        public void Init(string[] header, string[] footer, string[] firstHeader, string[] endFooter, string recNumberForNoFiscalReceipt, string recNumberForNoFiscalRefundReceipt, PrinterOptions options)
        {
            try
            {
                lock (_sync)
                {
                    // Text buffers and header/footer lists are cleared so that repeated Init calls
                    // replace earlier content instead of adding to it.
                    _textDoc.Clear();
                    _textHeaderDoc.Clear();

                    _restaurantMode = (options & PrinterOptions.RESTAURANT_MODE) != 0;

                    _isSendSection = (options & PrinterOptions.IS_SEND_SECTION) != 0;

                    _printDiscountEachPosition = (options & PrinterOptions.PRINT_DISCOUNT_EACH_POSITION) != 0;

                    // The same PRINT_BARCODE bit drives both the service's product-code printing
                    // and the local good-barcode flag below.
                    _driverManager.Service.IsPrintProductCode = (options & PrinterOptions.PRINT_BARCODE) != 0;

                    _printPriceAddingCurrency = (options & PrinterOptions.PRINT_PRICE_ADDING_CURRENCY) != 0;

                    _isUseMultyPayment = (options & PrinterOptions.IS_USE_MULTY_PAYMENT) != 0;

                    _printGoodBarCode = (options & PrinterOptions.PRINT_BARCODE) != 0;                   

                    // Multi-currency payment needs a duty-free store kind, so Init stops here if
                    // none was configured.
                    if (_isUseMultyPayment && !_dfsKind.HasValue)
                    {
                        throw new Exception("Не указан \"Тип Duty Free магазина\"!");
                    }

                    _headers.Clear();
                    _footers.Clear();
                    _headersNotFiscal.Clear();
                    _footersNotFiscal.Clear();
                    _tradeInfo = string.Empty;

                    // First-header lines go to both the fiscal comments (centred, before the
                    // header) and the non-fiscal text header.
                    foreach (string fHeaders in firstHeader)
                    {
                        _headers.Add(new CommentReqInfo
                        {
                            CommentType = CommentReqType.BeforeHeader,
                            Content = fHeaders,
                            Align = AlignCommentType.Center
                        });

                        _headersNotFiscal.Add(new LineEscPosReqInfo(LineEscPosType.Text)
                        {
                            Text = fHeaders,
                            Symbol = ' '
                        });
                    };

                    // Regular header lines are joined with newlines into one trade-point text,
                    // e.g. "Shop" and "Street 1" become "Shop" + NewLine + "Street 1"; they also
                    // go to the non-fiscal header but not to the fiscal comment list.
                    foreach (string hHeaders in header)
                    {
                        if (!string.IsNullOrEmpty(_tradeInfo))
                            _tradeInfo = _tradeInfo + Environment.NewLine;

                        _tradeInfo += hHeaders;

                        _headersNotFiscal.Add(new LineEscPosReqInfo(LineEscPosType.Text)
                        {
                            Text = hHeaders,
                            Symbol = ' '
                        });
                    }

                    // Footer lines are added to the fiscal comments with the same BeforeHeader
                    // type as headers, and to the non-fiscal footer.
                    foreach (string fFooters in footer)
                    {
                        _footers.Add(new CommentReqInfo
                        {
                            CommentType = CommentReqType.BeforeHeader,
                            Content = fFooters,
                            Align = AlignCommentType.Center
                        });

                        _footersNotFiscal.Add(new LineEscPosReqInfo(LineEscPosType.Text)
                        {
                            Text = fFooters,
                            Symbol = ' '
                        });
                    }

                    // End-footer lines are appended after the regular footer lines in both lists,
                    // so their order on the receipt follows.
                    foreach (string efFooters in endFooter)
                    {
                        _footers.Add(new CommentReqInfo
                        {
                            CommentType = CommentReqType.BeforeHeader,
                            Content = efFooters,
                            Align = AlignCommentType.Center
                        });

                        _footersNotFiscal.Add(new LineEscPosReqInfo(LineEscPosType.Text)
                        {
                            Text = efFooters,
                            Symbol = ' '
                        });
                    }

                    _isSendWeightFromMarkItem = _currentCashProfile.Parameters[CashPvg.IsSendWeightFromMarkItem];
                    _isPrintCashDeskId = _currentCashProfile.Parameters[CashPvg.PrintCashDeskId];
                    _cashDeskId = _currentCashProfile.CashDeskId;

                    // The trade-point text is sent to the device only when at least one header
                    // line was given.
                    if (!string.IsNullOrEmpty(_tradeInfo))
                        _driverManager.Service.SetTradePointInformation(_tradeInfo);

                    try
                    {
                        // Only the part before the first dot is kept, e.g. "3.1.7" gives "3"; a
                        // failure leaves the earlier value in place.
                        _versionToken = _driverManager.Service.TokenVersion.Split('.')[0];
                    }
                    catch { }

                    CheckRestaurantNotSendInfo();
                }
            }
            catch (Exception exp)
            {
                throw new FiscalPrinterException("Ошибка инициализации! " + exp.Message, exp);
            }
        }

        /// <summary>
        /// The port type is ignored; the current settings are returned for any port.
        /// </summary>
        public Parameter[] GetParameters(PortType portType)
        {
            return Parameters;
        }

        /// <summary>
        /// Defaults are the current values, not factory values, since this returns the same list as
        /// GetParameters.
        /// </summary>
        public Parameter[] GetDefaultParameters(PortType portType)
        {
            return GetParameters(portType);
        }


        /// <summary>
        /// Only TCP/IP is listed in PortTypes, so every other port type returns false.
        /// </summary>
        public bool IsPortSupported(PortType portType)
        {
            foreach (PortType curPortType in PortTypes)
            {
                if (curPortType == portType)
                    return true;
            }
            return false;
        }

        public PortType[] PortTypes
        {
            get
            {
                List<PortType> list = new List<PortType>();
                list.Add(PortType.TCP_IP);
                return list.ToArray();
            }
        }

        public Port DefaultPort
        {
            get
            {
                // Default connection is TCP/IP to the local machine on a fixed port.
                return new Port(PortType.TCP_IP, 1828, "127.0.0.1");
            }
        }

        /// <summary>
        /// Getter builds the settings list with its allowed ranges or choices; the setter stores
        /// the values back into fields, and Open later passes them to the driver.
        /// </summary>
        public Parameter[] Parameters
        {
            get
            {
                lock (_sync)
                {
                    List<Parameter> parameters = new List<Parameter>();

                    parameters.Add(new Parameter(ParameterKey.Password, _pin, 1, 10, "Пин-код"));
                    parameters.Add(new Parameter(ParameterKey.SerialNum, _serialNum, 1, 14, "Серийный номер"));

                    parameters.Add(new Parameter(ParameterKey.PrinterName, _printerName, 0, 256, "Название принтера"));
                    parameters.Add(new Parameter(ParameterKey.PrinterVendorId, _printerVendorId, 0, 10, "VID принтера"));
                    parameters.Add(new Parameter(ParameterKey.PrinterProductId, _printerProductId, 0, 10, "PID принтера"));

                    // The code page is shown by display name; the setter turns the chosen name
                    // back into a CodePageType with GetCodePage.
                    parameters.Add(new Parameter(ParameterKey.CodePageType, GetCodePadeName(_codePageType), new string[] { "CP 866", "CP 1251" }, "Тип кодовой таблицы"));

                    parameters.Add(new Parameter(ParameterKey.CodeTable, _codeTable, 0, int.MaxValue, "Номер таблицы символов"));
                    parameters.Add(new Parameter(ParameterKey.CharsInLine, _qtyCharsInLine, 10, 1024, "Длина строки"));
                    parameters.Add(new Parameter(ParameterKey.IsHorizontalСompression, _isHorizontalСompression ? "Да" : "Нет", new string[] { "Да", "Нет" }, "Горизонтальное сжатие"));
                    parameters.Add(new Parameter(ParameterKey.IsVerticalСompression, _isVerticalСompression ? "Да" : "Нет", new string[] { "Да", "Нет" }, "Вертикальное сжатие"));
                    // The range 0–255 fits the byte field, which the setter fills by casting the
                    // integer value.
                    parameters.Add(new Parameter(ParameterKey.QtyLinePapperCut, (int)_qtyLinePapperCut, 0, 255, "Количество строк отступа при отрезке"));
                    parameters.Add(new Parameter(ParameterKey.Cutter, _isCutter ? "Есть" : "Нет", new string[] { "Есть", "Нет" }, "Отрезчик"));
                    parameters.Add(new Parameter(ParameterKey.CutterPause, _cutterPause, 0, 60000, "Пауза при отрезке, мс."));
                    parameters.Add(new Parameter(ParameterKey.WidthBarcode, (int)_widthBarcode, 1, 3, "Множитель ширины штрихкода"));
                    // Store kind is shown as one of five named choices; the setter maps the chosen
                    // name back through GetDfsKind.
                    parameters.Add(new Parameter(ParameterKey.DfsKind, GetDfsKindName(_dfsKind), new string[] { "Пусто", "Аэропорт", "Дип. магазин", "Наземный переход", "Железная дорога" }, "Тип Duty Free магазина"));
                    parameters.Add(new Parameter(ParameterKey.IsMasterMod, _masterMod ? "Да" : "Нет", new string[] { "Да", "Нет" }, "Режим Мастер"));

                    return parameters.ToArray();
                }
            }

            set
            {
                lock (_sync)
                {
                    // Keys without a case are ignored, and a key that appears twice keeps the
                    // later value.
                    foreach (Parameter p in value)
                    {
                        switch (p.Key)
                        {
                            case ParameterKey.SerialNum:
                                _serialNum = p.StringValue;
                                break;
                            case ParameterKey.Password:
                                _pin = p.StringValue;
                                break;
                            case ParameterKey.CodeTable:
                                _codeTable = p.IntValue;
                                break;
                            case ParameterKey.CodePageType:
                                _codePageType = GetCodePage(p.StringValue);
                                break;
                            case ParameterKey.Cutter:
                                // Any text other than the "no" option turns the cutter on,
                                // including empty text.
                                _isCutter = p.StringValue == "Нет" ? false : true;
                                break;
                            case ParameterKey.IsHorizontalСompression:
                                // Only the exact "yes" option enables compression; any other text
                                // disables it.
                                _isHorizontalСompression = p.StringValue == "Да" ? true : false;
                                break;
                            case ParameterKey.IsVerticalСompression:
                                _isVerticalСompression = p.StringValue == "Да" ? true : false;
                                break;
                            case ParameterKey.QtyLinePapperCut:
                                _qtyLinePapperCut = (byte)p.IntValue;
                                break;
                            case ParameterKey.CharsInLine:
                                _qtyCharsInLine = p.IntValue;
                                break;
                            case ParameterKey.PrinterName:
                                _printerName = p.StringValue;
                                break;
                            case ParameterKey.CutterPause:
                                _cutterPause = p.IntValue;
                                break;
                            case ParameterKey.WidthBarcode:
                                _widthBarcode = (byte)p.IntValue;
                                break;
                            case ParameterKey.DfsKind:
                                _dfsKind = GetDfsKind(p.StringValue);
                                break;
                            case ParameterKey.PrinterProductId:
                                _printerProductId = p.StringValue;
                                break;
                            case ParameterKey.PrinterVendorId:
                                _printerVendorId = p.StringValue;
                                break;
                            case ParameterKey.IsMasterMod:
                                // Master mode changes only on one of the two exact choices; other
                                // text leaves the current value unchanged.
                                if (p.StringValue == "Да")
                                    this._masterMod = true;
                                else if (p.StringValue == "Нет")
                                    this._masterMod = false;
                                break;
                        }
                    }
                }
            }
        }

        public string DeviceName
        {
            get
            {
                return "JalveVik";
            }
        }

        public string DeviceFriendlyName
        {
            get
            {
                return "IMLab V_2.Х";
            }
        }

        /// <summary>
        /// Reflects only the local flag set by Open and Close; it does not query the device.
        /// </summary>
        public bool IsOpened 
        {
            get
            {
                lock (_sync)
                    return _isOpen;
            }
        }

        public string NextRecNum 
        {
            get
            {
                try
                {
                    lock (_sync)
                    {
                        // The counter is read from the device on every access and formatted with
                        // no decimals or grouping, e.g. 1234 gives "1234".
                        UInt32 number = _driverManager.Service.NextChequeNumber();
                        return number.ToString("0");
                    }
                }
                catch (Exception exp)
                {
                    throw new FiscalPrinterException("Ошибка чтения фискального номера следующего чека! " + exp.Message, exp);
                }
            }
        }

        /// <summary>
        /// Sales and refunds share one receipt counter on this device, so the refund number is the
        /// same as NextRecNum.
        /// </summary>
        public string NextRefRecNum
        {
            get
            {
                return NextRecNum;
            }
        }

        public string NextZRepNum
        {
            get
            {
                try
                {
                    lock (_sync)
                    {
                        // The current shift number is returned, or 0 when no shift is open and
                        // ShiftState is null.
                        UInt16 number = _driverManager.Service.GetTokenState().ShiftState?.ShiftNumber ?? 0;
                        return number.ToString("0");
                    }
                }
                catch (Exception exp)
                {
                    throw new FiscalPrinterException("Ошибка чтения номера следующего Z-отчета! " + exp.Message, exp);
                }
            }
        }

        /// <summary>
        /// Refunds share the sales counter, so this returns the same number as LastRecNum.
        /// </summary>
        public string LastRefRecNum { get { return LastRecNum; } }

        public string LastRecNum
        {
            get
            {
                try
                {
                    lock (_sync)
                    {
                        UInt32 number = 0;
                        try
                        {
                            // The last receipt number is one less than the next one, e.g. next 57
                            // gives "56".
                            number = _driverManager.Service.NextChequeNumber() - 1;
                            return number.ToString("0");
                        }
                        catch (Exception)
                        {
                            // On a failed read, the driver service is checked once and the read
                            // repeated; a second failure goes to the outer catch.
                            _driverManager.CheckService();
                            number = _driverManager.Service.NextChequeNumber() - 1;
                            return number.ToString("0");
                        }
                    }
                }
                catch (Exception exp)
                {
                    throw new FiscalPrinterException("Ошибка чтения фискального номера последнего чека! " + exp.Message, exp);
                }
            }
        }

        public string LastZRepNum
        {
            get
            {
                try
                {
                    lock (_sync)
                    {
                        // With no open shift the number defaults to 1, so the result is 0;
                        // otherwise it is the open shift number minus one, e.g. shift 12 gives
                        // "11".
                        int number = _driverManager.Service.GetTokenState().ShiftState?.ShiftNumber ?? 1;

                        number = number - 1;

                        return number.ToString("0");
                    }
                }
                catch (Exception exp)
                {
                    throw new FiscalPrinterException("Ошибка чтения номера следующего Z-отчета! " + exp.Message, exp);
                }
            }
        }

        public bool SessionOpened
        {
            get
            {
                try
                {
                    lock (_sync)
                    {
                        // A shift counts as open whenever the device reports any shift state.
                        return _driverManager.Service.GetTokenState().ShiftState == null ? false : true;
                    }
                }
                catch (Exception exp)
                {
                    throw new FiscalPrinterException("Ошибка чтения признака открытой смены! " + exp.Message, exp);
                }
            }
        }

        public bool FiscalMode
        {
            get
            {
                // Fixed: the device always works in fiscal mode and never in demo mode.
                return true;
            }
        }

        public bool DemoMode
        {
            get
            {
                return false;
            }
        }

        public bool IsSknoConnectServer
        {
            get
            {
                try
                {
                    lock (_sync)
                    {
                        // True only when the device reports a Connect status; any other status
                        // gives false.
                        return _driverManager.Service.GetStatus() == SkoStatusType.Connect;
                    }
                }
                catch (Exception exp)
                {
                    throw new FiscalPrinterException("Ошибка чтения состояния связи с СКО! " + exp.Message, exp);
                }
            }
        }

        public string CashierName
        {
            get
            {
                lock (_sync)
                    return _cashierName;
            }
            set
            {
                lock (_sync)
                    _cashierName = value;
            }
        }

        /// <summary>
        /// The minimum is fixed at 1 and assignments are ignored.
        /// </summary>
        public Money MinMoney
        {
            get
            {
                return new Money(1);
            }
            set
            {
            }
        }

        public byte DecimalPlaceMoney
        {
            get
            {
                // Two decimal places unless coins are hidden globally, in which case amounts are
                // whole numbers; assignments are ignored.
                return Money.DoNotShowCoins ? (byte)0 : (byte)2;
            }
            set
            {
            }
        }

        /// <summary>
        /// Getter returns new copies of the stored currencies, so changing the returned list does
        /// not affect the stored one.
        /// </summary>
        public List<PrinterCurrency> Currencies
        {
            get
            {
                lock (_sync)
                {
                    var listCur = new List<PrinterCurrency>();
                    foreach (var cur in _currencys)
                    {
                        listCur.Add(
                            new PrinterCurrency
                            {
                                Id = cur.Id,
                                Name = cur.Name,
                                Code = cur.Code,
                                Rate = cur.Rate,
                                MinBanknote = cur.MinBanknote,
                                DecimalPlace = cur.DecimalPlace,
                                IsAddingCurrency = cur.IsAddingCurrency,
                                IsBaseCurrency = cur.IsBaseCurrency,
                            }
                        );
                    }
                    return listCur;
                }
            }
            set
            {
                lock (_sync)
                {
                    // The stored list is replaced in full; currencies that do not map to a
                    // CurrencyType are dropped.
                    _currencys.Clear();

                    var dict = new Dictionary<CurrencyType, PrinterCurrency>();
                    PrinterCurrency? baseCur = null;

                    foreach (var cur in value)
                    {
                        var fCur = new PrinterCurrency
                        {
                            Id = cur.Id,
                            Code = cur.Code,
                            Name = cur.Name,
                            Rate = cur.Rate,
                            IsBaseCurrency = cur.IsBaseCurrency,
                            IsAddingCurrency = cur.IsAddingCurrency,
                        };

                        if (cur.IsBaseCurrency)
                        {
                            // The base currency follows the global coin setting, and its smallest
                            // note comes from the rounding amount in hundredths, e.g. RoundSumma 5
                            // gives 0.05.
                            fCur.DecimalPlace = (byte)(Money.DoNotShowCoins ? 0 : 2);
                            fCur.MinBanknote = (decimal)Money.RoundSumma / 100;
                            baseCur = fCur;
                        }
                        else
                        {
                            // Other currencies always get two decimals and a smallest unit of
                            // 0.01.
                            fCur.DecimalPlace = (byte)2;
                            fCur.MinBanknote = 0.01m;
                        }

                        var fRCur = GetCurrency(fCur.Id);

                        // Entries are keyed by currency type, so two incoming currencies that map
                        // to the same type make Dictionary.Add throw.
                        if (fRCur != null)
                            dict.Add((CurrencyType)fRCur, fCur);
                    }


                    var sortList = new List<KeyValuePair<CurrencyType, PrinterCurrency>>(dict);
                    // Currencies are stored in CurrencyType order, not in the order they arrived.
                    sortList.Sort((x, y) => x.Key.CompareTo(y.Key));

                    foreach (KeyValuePair<CurrencyType, PrinterCurrency> cur in sortList)
                        _currencys.Add(cur.Value);

                    if (baseCur != null)
                        _fisclCurrencyType = GetCurrency(((PrinterCurrency)baseCur).Id);

                    // The freshly built list is passed in; with an open shift and multi-currency
                    // payment, LoadCurrency replaces it with device rates.
                    LoadCurrency(_currencys);
                }
            }
        }
        /// <summary>
        /// Changes the list only while a shift is open and multi-currency payment is on; otherwise
        /// the list from the setter stays as built.
        /// </summary>
        private void LoadCurrency(IEnumerable<PrinterCurrency> currencies)
        {
            try
            {
                if (_driverManager.Service.GetTokenState().ShiftState != null)
                {
                    if (_isUseMultyPayment)
                    {
                        // The input is copied before clearing, because the caller passes
                        // _currencys itself and clearing first would empty the source.
                        var isCurrencys = new List<PrinterCurrency>(currencies);
                        _currencys.Clear();
                        var baseCurrencyPrinter = isCurrencys.Find(c => c.IsBaseCurrency);

                        // The base currency is always first and keeps its own rate.
                        _currencys.Add(new PrinterCurrency
                        {
                            Id = baseCurrencyPrinter.Id,
                            Code = baseCurrencyPrinter.Code,
                            Name = baseCurrencyPrinter.Name,
                            DecimalPlace = baseCurrencyPrinter.DecimalPlace,
                            MinBanknote = baseCurrencyPrinter.MinBanknote,
                            IsAddingCurrency = baseCurrencyPrinter.IsAddingCurrency,
                            IsBaseCurrency = baseCurrencyPrinter.IsBaseCurrency,
                            Rate = baseCurrencyPrinter.Rate
                        });
                        // Device rates are sorted by currency type, so the extra currencies follow
                        // the same order as in the setter.
                        var rates = new List<KeyValuePair<CurrencyType, RateReqInfo>>(_driverManager.Service.GetRates());

                        rates.Sort((x, y) => x.Key.CompareTo(y.Key));

                        foreach (var rate in rates)
                        {
                            // Each rate is matched back to an incoming currency by id, and only
                            // its rate is replaced with the device value.
                            var curId = GetCurrencyId(rate.Key);
                            var curPrinter = isCurrencys.Find(c => c.Id == curId);

                            // The rate is the device amount per unit count, e.g. Sum 325 per 100
                            // gives 3.25.
                            _currencys.Add(new PrinterCurrency
                            {
                                Id = curPrinter.Id,
                                Code = curPrinter.Code,
                                Name = curPrinter.Name,
                                DecimalPlace = curPrinter.DecimalPlace,
                                MinBanknote = curPrinter.MinBanknote,
                                IsAddingCurrency = curPrinter.IsAddingCurrency,
                                IsBaseCurrency = curPrinter.IsBaseCurrency,
                                Rate = rate.Value.Sum / rate.Value.Per
                            });
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                throw new FiscalPrinterException("Ошибка загрузки валют из фискального принтера! " + exp.Message, exp);
            }
        }

        /// <summary>
        /// Returns the local computer clock, not the device clock; assignments are ignored.
        /// </summary>
        public DateTime PrinterTime
        {
            get
            {
               return DateTime.Now;
            }
            set
            {

            }
        }

        public string SerialNum
        {
            get
            {
                return _serialNum;
            }
        }
    }
}
