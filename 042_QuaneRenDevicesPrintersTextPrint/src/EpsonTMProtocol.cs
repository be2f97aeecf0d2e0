/*
 * Drives a receipt printer that speaks ESC/POS-style byte commands over a serial or parallel port.
 * Text lines are buffered between BeginReceipt and EndReceipt, then sent one per write with a
 * style command before each, followed by a status check, blank feed lines and a cut. Every command
 * goes through SendCommand, which picks the COM or LPT port from the Port saved by Open, so Open
 * must run before any output. Template printing skips the buffer and sends text, bitmaps and
 * barcodes straight away. The Parameters property reads and applies port, layout and encoding
 * settings, and several of them only take effect at the next Open or printer reset.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using QuaneRen.Globals;
using QuaneRen.Globals.TemplatePrintInfo;
using QuaneRen.Devices.IO;

namespace QuaneRen.Devices.Printers.TextPrinters
{
    internal class EpsonTMProtocol: ITextPrinter
    {
        /// <summary>
        /// Both port objects are created up front, but each call uses only one of them, chosen from
        /// port.Type of the Port passed to Open.
        /// </summary>
        private IComPort comPort = new QuaneRen.Devices.IO.COMPort.ComPort();
        private ILptPort lptPort = new LptPort();
        /// <summary>
        /// Changed only through IsReceiptOpen, whose setter also empties the receipt buffer.
        /// </summary>
        private bool isReceiptOpen = false;
        /// <summary>
        /// Lines queued by the public PrintLine overloads; EndReceipt sends them in insertion
        /// order.
        /// </summary>
        protected List<ReceiptLine> receipt = new List<ReceiptLine>();
        /// <summary>
        /// Stays null until Open runs, so SendCommand, Close and the status reads throw
        /// NullReferenceException if Open has not been called.
        /// </summary>
        private Port port;

        protected UInt32 baudrate = 9600;
        /// <summary>
        /// Seconds; Open multiplies by 1000 when building the port timeouts, so the default 30
        /// becomes 30000.
        /// </summary>
        private int writeTimeout = 30;
        protected int lineLength = 56;
        /// <summary>
        /// Selects the bitmap path in PrintTemplate and the fixed glyph size returned by
        /// MeasureStringDelegate.
        /// </summary>
        private bool isMatrixPrinter = true;
        /// <summary>
        /// False by default; when true, EndReceipt ignores status errors, PrintTemplate calls
        /// EndPage after each page, and InitPrinter sends the paper-sensor command.
        /// </summary>
        protected bool isPagePaper = false;
        private int pageHeight = 50;
        /// <summary>
        /// Number of blank lines Cut feeds before it sends the cut command.
        /// </summary>
        private int lineCut = 5;
        private FlowControl flowControl = FlowControl.Hardware;
        /// <summary>
        /// Not initialised, so it starts as the first enum member, Cyrillic_866, until the
        /// Parameters setter changes it.
        /// </summary>
        private EncodingType encodingType;
        protected int codePage = 17; //Cyrillic

        /// <summary>
        /// Filled in the constructor and read only by the EpsonGeorgian branch of
        /// StringToByteArray.
        /// </summary>
        Dictionary<byte, byte> epsonGeorgianCodePage;

        protected enum SettingsParameter { Baudrate = 1, LineLength = 2, LineCut = 3, IsMatrixPrinter = 4, PageHeight = 5, PaperType = 6, LinePrintTimeOut = 7, FlowControl = 8, WriteTimeout = 9, CodePage = 10, EncodingType = 11, UseUserDefinedCharacterSet = 12 };
        /// <summary>
        /// Members are single command or argument bytes that callers combine into sequences.
        /// Alignment and SelectJustification share the value 0x61, so either one produces the same
        /// byte.
        /// </summary>
        protected enum Commands: byte { PrintMode = 0x21, CodePage = 0x74, PrinterColor = 0x72, Alignment = 0x61, PrintLine = 0x0A, PrintLineWithoutFeed = 0x0D, GetStatus = 0x04, OpenDrawer = 0x70, PrinterInfo = 0x49, Cut = 0x56, ESC = 0x1B, GS = 0x1D, DLE = 0x10, Release = 0x71, PaperSensor = 0x63, PaperSensorStopPrinting = 0x34, SetMotionUnits = 0x32, SelectBitImageMode = 0x2A, PrintAndFeedPaper = 0x4A, SelectJustification = 0x61, PrintRasterBitImage = 0x76, InitPrinter = 0x40, PrintBarcode = 0x6B, SelectBarcodeHeight = 0x68, SelectFontHRI = 0x66, SelectBarcodeWidth = 0x77, UseUserDefinedCharacterSet = 0x25, SetRightSideCharacterSpacing = 0x20 }
        [Flags]
        protected enum PrintModeFlags: byte { Font7x9 = 0x01, Font7x9Big = 0x02, Emphasized = (1 << 3), DoubleHeight = (1 << 4), DoubleWidth = (1 << 5), UnderLine = (1 << 7) };
        /// <summary>
        /// Values are the argument bytes that the TextAlignment setter sends after the alignment
        /// command.
        /// </summary>
        private enum Alignments: byte { Left = 0, Center = 1, Right = 2 };
        protected enum PrinterColors: byte { Black = 0, Red = 1 };
        private enum EncodingType { Cyrillic_866, Unicode, EpsonGeorgian}

        public EpsonTMProtocol()
        {
            // Builds the single-byte substitution table for the Georgian encoding. Every key must
            // be unique, because Dictionary.Add throws ArgumentException on a duplicate.
            epsonGeorgianCodePage = new Dictionary<byte, byte>();
            epsonGeorgianCodePage.Add(0xD0, 0xEF);
            epsonGeorgianCodePage.Add(0xD1, 0xFE);
            epsonGeorgianCodePage.Add(0xD2, 0xE3);
            epsonGeorgianCodePage.Add(0xD3, 0xE6);
            epsonGeorgianCodePage.Add(0xD4, 0xE5);
            epsonGeorgianCodePage.Add(0xD5, 0xE2);
            epsonGeorgianCodePage.Add(0xD6, 0xE7);
            epsonGeorgianCodePage.Add(0xD7, 0xE0);
            epsonGeorgianCodePage.Add(0xD8, 0xF2);
            epsonGeorgianCodePage.Add(0xD9, 0xEA);
            epsonGeorgianCodePage.Add(0xDA, 0xE4);
            epsonGeorgianCodePage.Add(0xDB, 0xE8);
            epsonGeorgianCodePage.Add(0xDC, 0xED);
            epsonGeorgianCodePage.Add(0xDD, 0xEB);
            epsonGeorgianCodePage.Add(0xDE, 0xF0);
            epsonGeorgianCodePage.Add(0xDF, 0xFD);
            epsonGeorgianCodePage.Add(0xE0, 0xEE);
            epsonGeorgianCodePage.Add(0xE1, 0xEC);
            epsonGeorgianCodePage.Add(0xE2, 0xFC);
            epsonGeorgianCodePage.Add(0xE3, 0xF3);
            epsonGeorgianCodePage.Add(0xE4, 0xF4);
            epsonGeorgianCodePage.Add(0xE5, 0xE1);
            epsonGeorgianCodePage.Add(0xE6, 0xE9);
            epsonGeorgianCodePage.Add(0xE7, 0xF1);
            epsonGeorgianCodePage.Add(0xE8, 0xF8);
            epsonGeorgianCodePage.Add(0xE9, 0xF7);
            epsonGeorgianCodePage.Add(0xEA, 0xFA);
            epsonGeorgianCodePage.Add(0xEB, 0xFB);
            epsonGeorgianCodePage.Add(0xEC, 0xF9);
            epsonGeorgianCodePage.Add(0xED, 0xFF);
            epsonGeorgianCodePage.Add(0xEE, 0xF5);
            epsonGeorgianCodePage.Add(0xEF, 0xF6);
            epsonGeorgianCodePage.Add(0xF0, 0xB8);            
        }


        #region Private Methods
        /// <summary>
        /// Single exit point for every printer command. It writes through the port type chosen at
        /// Open and calls Reset on that port before each write.
        /// </summary>
        protected void SendCommand(byte[] command)
        {
            if (port.Type == PortType.COM)
            {
                comPort.Reset();
                comPort.Write(command);
            }
            else
            {
                lptPort.Reset();
                lptPort.Write(command);
            }
        }

        /// <summary>
        /// Turns text into printer bytes by the encodingType setting. Each branch returns bytes
        /// rather than chars, and any other encoding value throws FiscalPrinterException.
        /// </summary>
        protected byte[] StringToByteArray(string data)
        {
            if (encodingType == EncodingType.Cyrillic_866)
            {
                // Three characters are swapped for plain ones before the whole string is encoded
                // with code page 866 in a single call.
                StringBuilder sb = new StringBuilder(data.Length);
                foreach (char ch in data)
                {
                    switch (ch)
                    {
                        case (char)0x0406:         //І -> I
                            sb.Append('I');
                            break;
                        case (char)0x0456:         //і -> i
                            sb.Append('i');
                            break;
                        case (char)0x00A0:         //0x00A0 -> Space
                            sb.Append(' ');
                            break;                            
                        default:
                            sb.Append(ch);
                            break;

                    }
                }

                return Encoding.GetEncoding(866).GetBytes(sb.ToString());
            }
            // Chars above 0xFF become '?'. For every other char, the first UTF-16 little-endian
            // byte equals the char code, so 'é' (0xE9) is sent as 0xE9, one byte per char.
            if (encodingType == EncodingType.Unicode)
            {
                List<byte> result = new List<byte>();
                foreach (char ch in data)
                    result.Add(ch > (char)0x00FF ? (byte)'?' : Encoding.Unicode.GetBytes(new char[] { ch })[0]);

                return result.ToArray();
            }
            if (encodingType == EncodingType.EpsonGeorgian)
            {
                List<byte> result = new List<byte>();
                Encoding enc866 = Encoding.GetEncoding(866);
                Encoding encUni = Encoding.Unicode;
                foreach (char ch in data)
                {
                    // The lookup uses only the low byte of the UTF-16 code unit, so any char whose
                    // low byte is a table key is replaced, whatever its high byte. All other chars
                    // go through code page 866.
                    byte curChar = encUni.GetBytes(new char[] { ch })[0];
                    if(epsonGeorgianCodePage.ContainsKey(curChar))
                        result.Add(epsonGeorgianCodePage[curChar]);
                    else
                        result.AddRange(enc866.GetBytes(new char[] { ch }));
                }

                return result.ToArray();
            }
            
            throw new FiscalPrinterException(CultureStrings.UnknownEncodingType);
        }

        /// <summary>
        /// Left-justifies str1 and right-justifies str2 in a field of maxLen chars, keeping at
        /// least one space between them. Example: maxLen 56, str2 "12.50" gives str1Len 50; "Bread"
        /// then gets 46 spaces, for 5+46+5=56 chars.
        /// </summary>
        string ConcatStrings(string str1, string str2, int maxLen)
        {
            // If str2 is longer than maxLen-1, this goes negative and Substring throws
            // ArgumentOutOfRangeException. If it is exactly maxLen-1, str1 is emptied and one
            // space precedes str2.
            int str1Len = maxLen - str2.Length - 1;
            if (str1.Length > str1Len)
                str1 = str1.Substring(0, str1Len);

            return str1 + new string(' ', str1Len - str1.Length + 1) + str2;
        }

        /// <summary>
        /// Makes two real-time status requests, error first and then offline, and reads one reply
        /// byte after each. A missing reply on either throws DeviceException, so the returned
        /// Status always has both bytes filled and its other bytes left at zero.
        /// </summary>
        protected EpsonTMProtocol.Status GetStatus()
        {
            Byte status;
            Status result = new Status();

            List<byte> data = new List<byte>();
            data.Add((byte)Commands.DLE);
            data.Add((byte)Commands.GetStatus);
            // The Status.StatusByte value is sent as the argument of the status request, which
            // selects which status byte the printer returns.
            data.Add((byte)Status.StatusByte.Error);

            SendCommand(data.ToArray());

            bool isReceiveData;

            if (port.Type == PortType.COM)
                isReceiveData = comPort.Read(out status);
            else
                isReceiveData = lptPort.Read(out status);

            if (isReceiveData)
                result.ErrorByte = status;
            else
                throw new DeviceException(CultureStrings.DeviceNotConnect);


            data.Clear();
            data.Add((byte)Commands.DLE);
            data.Add((byte)Commands.GetStatus);
            data.Add((byte)Status.StatusByte.Offline);

            SendCommand(data.ToArray());

            if (port.Type == PortType.COM)
                isReceiveData = comPort.Read(out status);
            else
                isReceiveData = lptPort.Read(out status);

            if (isReceiveData)
                result.OfflineByte = status;
            else
                throw new DeviceException(CultureStrings.DeviceNotConnect);

            return result;
        }

        /// <summary>
        /// Reads bytes until the port's Read returns false, then decodes the whole buffer as code
        /// page 866.
        /// </summary>
        private string ReadData()
        {
            List<byte> buf = new List<byte>();
            byte b;

            if (port.Type == PortType.COM)
                while (comPort.Read(out b))
                    buf.Add(b);
            else
                while (lptPort.Read(out b))
                {
                    buf.Add(b);
                }
            return Encoding.GetEncoding(866).GetString(buf.ToArray());
        }

        #endregion
        #region ITextPrinter Members

        /// <summary>
        /// Accepts only COM or LPT ports and stores the Port so later commands can route through
        /// it. The same serial settings object is passed to whichever port is opened, and the
        /// printer is then reset and configured by InitPrinter.
        /// </summary>
        public void Open(Port port)
        {
            if (!(port.Type == PortType.COM || port.Type == PortType.LPT))
                throw new DeviceException(CultureStrings.PortTypeCorrupt);

            this.port = port;
            // Fixed 8 data bits, no parity and one stop bit; baudrate, flowControl and
            // writeTimeout are read here, so changing them through Parameters has no effect until
            // the next Open.
            ComPortSettings settings = new ComPortSettings();
            settings.baudrate = baudrate;
            settings.databits = 8;
            settings.flowControl = flowControl;
            settings.parity = Parity.None;
            settings.stopbits = StopBits.One;
            settings.timeouts = new SerialTimeouts(0, 0, writeTimeout * 1000, 0, writeTimeout * 1000);            

            if (port.Type == PortType.COM)
            {
                // The COM path casts to the concrete ComPort to open it by the Port's string form,
                // while LPT opens by port number.
                comPort.Init(settings);
                ((QuaneRen.Devices.IO.COMPort.ComPort)comPort).Open(port.ToString());
            }
            else
            {
                lptPort.Init(settings);
                lptPort.Open(port.Number);
            }      
            // If the reset fails with DeviceException, the port is closed again so a failed Open
            // leaves nothing open, and the exception is rethrown. Other exception types pass
            // through with the port still open.
            try
            {
                InitPrinter();
            } catch (DeviceException devEx)
            {
                Log.Write(devEx, this);
                if (port.Type == PortType.COM)
                    comPort.Close();
                else
                    lptPort.Close();
                throw;
            }  
        }

        /// <summary>
        /// Clearing IsReceiptOpen also drops any buffered lines that were never printed.
        /// </summary>
        public void Close()
        {
            if (port.Type == PortType.COM)
                comPort.Close();
            else
                lptPort.Close();

            IsReceiptOpen = false;
        }

        /// <summary>
        /// Setting the flag empties the buffer, so lines queued before a second BeginReceipt are
        /// discarded.
        /// </summary>
        public void BeginReceipt()
        {                    
            IsReceiptOpen = true;
        }

        /// <summary>
        /// Sends the buffered lines, checks status, then feeds and cuts. Subclasses may override
        /// it, and PrintTemplate ends with it.
        /// </summary>
        public virtual void EndReceipt()
        {
            if (!IsReceiptOpen)
                throw new DeviceException(CultureStrings.ReceiptNotOpen);

            // Each buffered line is sent immediately with its own style command, before any status
            // check.
            foreach (ReceiptLine rl in receipt)
                PrintLine(rl);

            Status status = null;
            // A status read that gets no reply is ignored here, so the receipt still completes and
            // cuts when the printer does not answer.
            try
            {
                status = GetStatus();
            }
            catch (DeviceException)
            {
            }
            // On roll paper, an error reported by the printer resets it through CancelReceipt and
            // reports the error text. No cut is made, and the buffer stays filled until the reset
            // clears it.
            if (status != null && status.IsError && !isPagePaper)
            {
                CancelReceipt();
                throw new DeviceException(status.ErrorDescription);
            }

            // Clears the flag and buffer before Cut, because Cut feeds through the direct
            // PrintLine(ReceiptLine), which needs no open receipt.
            IsReceiptOpen = false;
            Cut();
        }

        /// <summary>
        /// Resets the printer through InitPrinter, which also closes the receipt and empties the
        /// buffer.
        /// </summary>
        public void CancelReceipt()
        {
            InitPrinter();
        }

        public void PrintLine(string line)
        {
            PrintLine(line, TextStyles.SmallFont, TextAlignment.Left);
        }

        public void PrintLine(string line, TextStyles textStyles)
        {
            PrintLine(line, textStyles, TextAlignment.Left);
        }

        public void PrintLine(string line, TextAlignment textAlignment)
        {
            PrintLine(line, TextStyles.SmallFont, textAlignment);
        }

        /// <summary>
        /// Only queues the line; nothing reaches the printer until EndReceipt. Text longer than the
        /// line length is cut, and Right or Center alignment pads with spaces to the full width. A
        /// null line throws NullReferenceException.
        /// </summary>
        public void PrintLine(string line, TextStyles textStyles, TextAlignment textAlignment)
        {
            if (!IsReceiptOpen)
                throw new DeviceException(CultureStrings.ReceiptNotOpen);

            if (line.Length > GetLineLength(textStyles))
                line = line.Substring(0, GetLineLength(textStyles));

            string resLine = "";
            switch (textAlignment)
            {
                case TextAlignment.Left:
                    resLine = line;
                    break;
                case TextAlignment.Right:
                    resLine = new string(' ', GetLineLength(textStyles) - line.Length) + line;
                    break;
                case TextAlignment.Center:
                    // Odd space goes to the left: with width 56 and an 11-char line, 45 spare
                    // spaces give r=22 and l=23.
                    int r = (GetLineLength(textStyles) - line.Length) / 2;
                    int l = GetLineLength(textStyles) - line.Length - r;
                    resLine = new string(' ', l) + line + new string(' ', r);
                    break;
            }
            receipt.Add(new ReceiptLine(resLine, textStyles));
        }

        public void PrintLine(string line1, string line2)
        {
            PrintLine(line1, line2, TextStyles.SmallFont);
        }

        public void PrintLine(string line1, string line2, TextStyles textStyles)
        {
            // The joined text already fills the full width, so Left alignment adds nothing and the
            // length check only trims.
            string line = ConcatStrings(line1, line2, GetLineLength(textStyles));
            PrintLine(line, textStyles, TextAlignment.Left);
        }

        /// <summary>
        /// Each element becomes its own buffered line; a null array throws in foreach.
        /// </summary>
        public void PrintLine(string[] line)
        {
            foreach (string l in line)
                PrintLine(l);
        }

        public void PrintLine(string[] line, TextStyles textStyles)
        {
            foreach (string l in line)
                PrintLine(l, textStyles);
        }

        public void PrintLine(string[] line, TextAlignment textAlignment)
        {
            foreach (string l in line)
                PrintLine(l, textAlignment);
        }

        public void PrintLine(string[] line, TextStyles textStyles, TextAlignment textAlignment)
        {
            foreach (string l in line)
                PrintLine(l, textStyles, textAlignment);
        }

        /// <summary>
        /// Sent immediately rather than buffered, after setting the barcode height to 100 and the
        /// module width to 2. It uses the CODE128 form of the barcode command with the two-byte
        /// code-set-B prefix "{B".
        /// </summary>
        public void PrintBarcode(string barcode)
        {
            SetBarcodeHeight(100);
            SetBarcodeWidth(2);

            List<byte> data = new List<byte>();
            data.Add((byte)Commands.GS);
            data.Add((byte)Commands.PrintBarcode);
            data.Add((byte)'I');
            // The length byte counts the barcode chars plus the two prefix bytes. It is cast to
            // byte, so barcodes longer than 253 chars wrap the count.
            data.Add((byte)(barcode.Length + 2));
            data.Add((byte)'{');
            data.Add((byte)'B');
            data.AddRange(StringToByteArray(barcode));

            SendCommand(data.ToArray());
        }

        /// <summary>
        /// Tells the template the page geometry and measurement rules, lets it lay out pages, then
        /// sends each item directly to the printer. BeginReceipt and EndReceipt only bracket the
        /// job so it ends with the status check, feed and cut.
        /// </summary>
        public void PrintTemplate(ITemplatePrintInfo template)
        {
            template.IsTape = !isPagePaper;
            template.PrinterType = PrinterType.Matrix;
            // The size is in characters and lines (lineLength by pageHeight), not pixels.
            template.PageSize = new Size(this.lineLength, this.pageHeight);
            template.PrinterColorType = PrinterColorType.BlackOnWhite;
            template.MeasureString = MeasureStringDelegate;
            // Large text is twice as tall but the same width, matching TextStyle's LargeFont,
            // which sets DoubleHeight without DoubleWidth.
            FontRatio fr = new FontRatio();
            fr.MediumFontRatio.RatioH = 1;
            fr.MediumFontRatio.RatioW = 1;
            fr.LargeFontRatio.RatioH = 2;
            fr.LargeFontRatio.RatioW = 1;
            template.FontRatio = fr;

            this.BeginReceipt();
            template.CreatePages();

            foreach (ITemplatePrintInfoPage page in template.Pages)
            {
                foreach (ITemplatePrintInfoPageItem pi in page.PageItems)
                {
                    switch (pi.PageItemType)
                    {
                        case PageItemType.Bitmap:
                        case PageItemType.Logo:
                            if (isMatrixPrinter)
                                PrintMatrixBitmap(pi.BitmapItem);
                            else
                                PrintThermalBitmap(pi.BitmapItem);
                            break;
                        case PageItemType.String:
                            // String items skip the buffer and alignment logic and go straight to
                            // the protected PrintLine(ReceiptLine) with a style converted from the
                            // item's font size.
                            PrintLine(new ReceiptLine(pi.StringItem, StyleConverter.ConvertFontSizeType(pi.FontSizeType)));
                            break;
                        case PageItemType.Barcode:
                            PrintBarcode(pi.StringItem);
                            break;
                        default:
                            throw new DeviceException(CultureStrings.UnderfinedPageItemType);
                    }
                }
                // On page paper each template page ends with a form feed and release; on roll
                // paper pages simply follow one another.
                if (isPagePaper)
                    EndPage();
            }
            this.EndReceipt();
        }

        /// <summary>
        /// Returns lineLength for every style, so large and small text are trimmed and padded to
        /// the same width.
        /// </summary>
        public int GetLineLength(TextStyles textStyles)
        {
            return lineLength;
        }

        #endregion
        #region ISerialNumberable Members

        /// <summary>
        /// Every write clears the buffer, whether the flag opens or closes a receipt.
        /// </summary>
        public bool IsReceiptOpen
        {
            get
            {
                return isReceiptOpen;
            }
            protected set
            {
                isReceiptOpen = value;
                receipt.Clear();
            }
        }

        #endregion

        #region IPrinter Members

        #region IPrinter Members

        /// <summary>
        /// Sends count blank lines straight to the printer with the small style; zero or a negative
        /// count sends nothing.
        /// </summary>
        public void Feed(int count)
        {
            for (int i = 0; i < count; i++)
                PrintLine(new ReceiptLine("", TextStyles.SmallFont));
        }

        /// <summary>
        /// Sent immediately as one five-byte write; it needs no open receipt.
        /// </summary>
        public void OpenDrawer()
        {
            List<byte> data = new List<byte>();
            data.Add((byte)Commands.ESC);
            data.Add((byte)Commands.OpenDrawer);
            data.Add(0x00);
            data.Add(0x0f);
            data.Add(0x00);

            SendCommand(data.ToArray());
        }

        #endregion

        #endregion

        #region ISerialNumberable Members

        public string SerialNumber
        {
            get { return "EpsonTM"; }
        }

        #endregion

        #region ISettings Members

        /// <summary>
        /// Exposes nine settings, each with its current value and either a list of allowed values
        /// or a min and max range. Changes apply at different times: line length at once, encoding
        /// at the next string conversion, code page at the next InitPrinter, port settings at the
        /// next Open.
        /// </summary>
        public virtual Parameter[] Parameters
        {
            get
            {
                
                List<Parameter> parameters = new List<Parameter>();
                parameters.Add(new Parameter((byte)QuaneRen.Devices.Printers.TextPrinters.EpsonTMProtocol.SettingsParameter.Baudrate, (int)baudrate, new int[] { 4800, 9600, 19200, 38400, 115200 }, CultureStrings.BaundRate));
                parameters.Add(new Parameter((byte)SettingsParameter.FlowControl, flowControl.ToString(), new string[] {FlowControl.None.ToString(), FlowControl.Hardware.ToString(), FlowControl.Serial.ToString() }, CultureStrings.FlowControlDescription));
                parameters.Add(new Parameter((byte)SettingsParameter.WriteTimeout, writeTimeout, 1, 120, CultureStrings.WriteTimeout));
                // Range 1 to 0xFF, matching the byte the CodePage setter sends.
                parameters.Add(new Parameter((byte)SettingsParameter.CodePage, codePage, 1, 0xFF, CultureStrings.CodePage));
                parameters.Add(new Parameter((byte)SettingsParameter.EncodingType, encodingType.ToString(), Enum.GetNames(typeof(EncodingType)), CultureStrings.EncodingType));
                parameters.Add(new Parameter((byte)QuaneRen.Devices.Printers.TextPrinters.EpsonTMProtocol.SettingsParameter.IsMatrixPrinter, isMatrixPrinter ? CultureStrings.MatrixPrinter : CultureStrings.ThermalPrinter, new string[] { CultureStrings.MatrixPrinter, CultureStrings.ThermalPrinter }, CultureStrings.IsMatrixPrinter));
                parameters.Add(new Parameter((byte)QuaneRen.Devices.Printers.TextPrinters.EpsonTMProtocol.SettingsParameter.PageHeight, pageHeight, 10, 200, CultureStrings.PageHeight));
                parameters.Add(new Parameter((byte)QuaneRen.Devices.Printers.TextPrinters.EpsonTMProtocol.SettingsParameter.LineLength, this.lineLength, 30, 150, CultureStrings.LineLength));
                parameters.Add(new Parameter((byte)QuaneRen.Devices.Printers.TextPrinters.EpsonTMProtocol.SettingsParameter.LineCut, lineCut, 0, 20, CultureStrings.LineCut));

                return parameters.ToArray();
            }
            // Applies each parameter by key and silently ignores keys not handled below.
            set
            {
                foreach (Parameter item in value)
                {
                    switch (item.Key)
                    {
                        case (byte)QuaneRen.Devices.Printers.TextPrinters.EpsonTMProtocol.SettingsParameter.Baudrate:
                            baudrate = (uint)item.IntValue;
                            break;
                        case (byte)QuaneRen.Devices.Printers.TextPrinters.EpsonTMProtocol.SettingsParameter.LineLength:
                            this.lineLength = item.IntValue;
                            break;
                        case (byte)QuaneRen.Devices.Printers.TextPrinters.EpsonTMProtocol.SettingsParameter.LineCut:
                            lineCut = item.IntValue;
                            break;
                        case (byte)QuaneRen.Devices.Printers.TextPrinters.EpsonTMProtocol.SettingsParameter.IsMatrixPrinter:
                            // Compares with the localized label shown in the getter, so any other
                            // string selects the thermal path.
                            isMatrixPrinter = (CultureStrings.MatrixPrinter == item.StringValue);
                            break;
                        case (byte)QuaneRen.Devices.Printers.TextPrinters.EpsonTMProtocol.SettingsParameter.PageHeight:
                            pageHeight = item.IntValue;
                            break;
                        case (byte)QuaneRen.Devices.Printers.TextPrinters.EpsonTMProtocol.SettingsParameter.FlowControl:
                            // Parsing ignores case; a name that matches no enum member throws
                            // ArgumentException, and parameters earlier in the array stay applied.
                            this.flowControl = (FlowControl)Enum.Parse(typeof(FlowControl), item.StringValue, true);
                            break;
                        case (byte)SettingsParameter.WriteTimeout:
                            writeTimeout = (int)item.IntValue;
                            break;
                        case (byte)SettingsParameter.CodePage:
                            codePage = item.IntValue;
                            break;
                        case (byte)SettingsParameter.EncodingType:
                            encodingType = (EncodingType)Enum.Parse(typeof(EncodingType), item.StringValue, true);
                            break;                        
                    }

                }                
            }
        }

        #endregion

        #region Printer Members
        /// <summary>
        /// Feeds lineCut blank lines first so the last printed text clears the blade, then sends
        /// the cut command with argument 1.
        /// </summary>
        protected void Cut()
        {
            Feed(lineCut);

            List<byte> data = new List<byte>();
            data.Add((byte)Commands.GS);
            data.Add((byte)Commands.Cut);
            data.Add(0x01);

            SendCommand(data.ToArray());
        }

        /// <summary>
        /// The direct, unbuffered send used by EndReceipt, Feed and PrintTemplate. The style
        /// command goes out in its own write before the text.
        /// </summary>
        protected virtual void PrintLine(ReceiptLine receiptLine)
        {
            TextStyle = receiptLine.TextStyles;

            List<byte> data = new List<byte>();
            // The line feed goes before the text, so under ESC/POS each line's text is printed by
            // the next line feed, and the feeds in Cut push out the last line.
            data.Add((byte)Commands.PrintLine);
            data.AddRange(StringToByteArray(receiptLine.Line));

            SendCommand(data.ToArray());
        }

        /// <summary>
        /// Prints the image in bands eight pixels tall, one bit-image command per band, and feeds
        /// paper after each band. The method owns the bitmap and disposes it even on failure, so
        /// callers must not use it afterwards.
        /// </summary>
        private void PrintMatrixBitmap(Bitmap bmp)
        {
            try
            {
                // Gray threshold for pixels that are neither pure black nor pure white: values up
                // to 127 print black.
                int sigma = 127;

                int ARGBBlack = Color.FromKnownColor(KnownColor.Black).ToArgb();
                int ARGBWhite = Color.FromKnownColor(KnownColor.White).ToArgb();
                                
                List<byte> data = new List<byte>();                
                bmp.SetResolution(60,90);

                int pos = 0;
                // Despite its name this is the column count, capped at 255 so it fits the single
                // low byte of the column count sent after the bit-image command.
                byte h = bmp.Width > 255 ? (byte)255 : (byte)bmp.Width;

                while (pos < bmp.Height)
                {
                    // This three-byte command is sent before every band.
                    data.Add((byte)Commands.ESC);
                    data.Add(0x55);
                    data.Add(0);

                    SendCommand(data.ToArray());
                    data.Clear();

                    // Bit-image header with mode 0, low count h and high count 0; exactly h column
                    // bytes follow.
                    data.Add((byte)Commands.ESC);
                    data.Add((byte)Commands.SelectBitImageMode);
                    data.Add(0);
                    data.Add(h);
                    data.Add(0);

                    byte[] dig = new byte[8];
                    for (int i = 0; i < h; i++)
                    {
                        for (int j = 0; j < 8; j++)
                        {
                            if (j + pos < bmp.Height)
                            {
                                Color c = bmp.GetPixel(i, j + pos);
                                int Argb = c.ToArgb();
                                if (Argb == ARGBBlack)
                                    dig[j] = 1;
                                else if (Argb == ARGBWhite)
                                    dig[j] = 0;
                                else
                                {
                                    // Example: RGB (200,100,50) gives 124.5, which Convert.ToByte
                                    // rounds to 124; that is not above 127, so the dot prints.
                                    if (RgbToGray(c.R, c.G, c.B) > sigma)
                                        dig[j] = 0;
                                    else
                                        dig[j] = 1;
                                }
                            }
                            else
                                dig[j] = 0;
                        }
                        // Packs the eight pixels of one column with the top pixel in the most
                        // significant bit. Rows past the image bottom were set to 0, so a 20-pixel
                        // image ends with a band whose last four rows are blank.
                        byte b = 0;
                        for (int j = 0; j < 8; j++)
                        {
                            b <<= 1;
                            b += dig[j];
                        }

                        data.Add(b);
                    }
                    pos += 8;

                    SendCommand(data.ToArray());

                    data.Clear();
                    
                    data.Add((byte)Commands.ESC);
                    // Feed amount after each band: 16 units on roll paper and 0 on page paper.
                    data.Add((byte)Commands.PrintAndFeedPaper);
                    data.Add(isPagePaper ? (byte)0 : (byte)16);

                    SendCommand(data.ToArray());

                    data.Clear();
                }
            }
            finally
            {
                // Disposal happens here even if a command throws.
                bmp.Dispose();
            }
        }

        /// <summary>
        /// Sends the top 24 pixel rows as one centered raster image and then restores left
        /// justification. Like the matrix path, it disposes the bitmap it is given.
        /// </summary>
        private void PrintThermalBitmap(Bitmap bmp)
        {
            try
            {
                int sigma = 127;

                int ARGBBlack = Color.FromKnownColor(KnownColor.Black).ToArgb();
                int ARGBWhite = Color.FromKnownColor(KnownColor.White).ToArgb();

                // Centers the image before the raster command; the justification is reset to left
                // after the image is sent.
                List<byte> data = new List<byte>();
                data.Add((byte)Commands.ESC);
                data.Add((byte)Commands.SelectJustification);
                data.Add(1);
                SendCommand(data.ToArray());
                data.Clear();

                data.Add((byte)Commands.GS);
                data.Add((byte)Commands.PrintRasterBitImage);
                data.Add(48);
                data.Add(0);

                // Width is capped at 512 dots and rounded down to whole bytes: a 203-pixel image
                // gives blockSize 25 and width 200, dropping the last three columns.
                int width = bmp.Width > 512 ? 512 : bmp.Width;
                byte blockSize = (byte)(width / 8);
                width = blockSize * 8;
                data.Add(blockSize);
                data.Add(0);
                // Height is fixed at 24 rows, so the data must be exactly blockSize*24 bytes.
                data.Add(24);
                data.Add(0);

                int j = 0;
                int x = 0;
                byte[] dig = new byte[8];
                // Exactly 24 rows are read, which matches the height sent above. Taller images are
                // cut off, and rows below images shorter than 24 pixels are padded white.
                for (int h = 0; h < 24; h++)
                    for (int i = 0; i < width; i++)
                    {
                        if (i < bmp.Width && h < bmp.Height)
                        {
                            Color c = bmp.GetPixel(i, h);
                            int Argb = c.ToArgb();
                            if (Argb == ARGBBlack)
                                dig[j] = 1;
                            else if (Argb == ARGBWhite)
                                dig[j] = 0;
                            else
                            {
                                if (RgbToGray(c.R, c.G, c.B) > sigma)
                                    dig[j] = 0;
                                else
                                    dig[j] = 1;
                            }
                        }
                        else
                            dig[j] = 0;

                        // Because width is a multiple of 8, a byte always completes at the end of
                        // each row, so no bits from one row leak into the next.
                        j++;
                        if (j == 8)
                        {
                            byte b = 0;
                            for (int k = 0; k < 8; k++)
                            {
                                b <<= 1;
                                b += dig[k];
                            }
                            j = 0;
                            data.Add(b);
                            x++;
                        }

                    }

                SendCommand(data.ToArray());

                data.Clear();
                // Restores left justification so later text is not centered.
                data.Add((byte)Commands.ESC);
                data.Add((byte)Commands.SelectJustification);
                data.Add(0);
                SendCommand(data.ToArray());
            }
            finally
            {
                bmp.Dispose();
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Write-only: each assignment sends the print-mode command immediately.
        /// </summary>
        protected PrintModeFlags PrintMode
        {
            set
            {                
                List<byte> data = new List<byte>();
                data.Add((byte)Commands.ESC);
                data.Add((byte)Commands.PrintMode);
                data.Add((byte)value);

                SendCommand(data.ToArray());
            }
        }

        /// <summary>
        /// Maps a style to print-mode bits: LargeFont sends 0x19, MediumFont 0x09 and SmallFont
        /// 0x01. Any other value sends nothing and leaves the previous mode active.
        /// </summary>
        protected virtual TextStyles TextStyle
        {
            set
            {
                switch (value)
                {
                    case TextStyles.LargeFont:                        
                        PrintMode = PrintModeFlags.Font7x9 | PrintModeFlags.Emphasized | PrintModeFlags.DoubleHeight;
                        break;
                    case TextStyles.MediumFont:
                        PrintMode = PrintModeFlags.Font7x9 | PrintModeFlags.Emphasized;
                        break;
                    case TextStyles.SmallFont:
                        PrintMode = PrintModeFlags.Font7x9;
                        break;
                }
            }
        }

        /// <summary>
        /// Write-only: sends the code-page select command with the given byte.
        /// </summary>
        protected byte CodePage
        {
            set
            {                
                List<byte> data = new List<byte>();
                data.Add((byte)Commands.ESC);
                data.Add((byte)Commands.CodePage);
                data.Add(value);

                SendCommand(data.ToArray());
            }
        }

        /// <summary>
        /// Write-only: sends the color select command with the enum's byte.
        /// </summary>
        protected PrinterColors PrinterColor
        {
            set
            {
                List<byte> data = new List<byte>();
                data.Add((byte)Commands.ESC);
                data.Add((byte)Commands.PrinterColor);
                data.Add((byte)value);

                SendCommand(data.ToArray());
            }            
        }

        /// <summary>
        /// Write-only: sends the alignment command with the matching Alignments byte. Another enum
        /// value would send the command without an argument.
        /// </summary>
        protected TextAlignment TextAlignment
        {
            set
            {
                List<byte> data = new List<byte>();
                data.Add((byte)Commands.ESC);
                data.Add((byte)Commands.Alignment);

                switch (value)
                {
                    case TextAlignment.Left:
                        data.Add((byte)Alignments.Left);
                        break;
                    case TextAlignment.Right:
                        data.Add((byte)Alignments.Right);
                        break;
                    case TextAlignment.Center:
                        data.Add((byte)Alignments.Center);
                        break;
                }

                SendCommand(data.ToArray());
            }
        }

        #endregion
        #region Commands

        /// <summary>
        /// Sends a form-feed byte followed by the Release command and three zero bytes, all in one
        /// write.
        /// </summary>
        private void EndPage()
        {
            List<byte> data = new List<byte>();
            data.Add(0x0C);
            data.Add((byte)Commands.ESC);
            data.Add((byte)Commands.Release);
            data.Add(0x00);
            data.Add(0x00);
            data.Add(0x00);

            SendCommand(data.ToArray());
        }

        /// <summary>
        /// Sent by InitPrinter only on page paper; the whole byte sequence goes out as one write.
        /// </summary>
        protected void SetStopPaperSensor()
        {
            List<byte> data = new List<byte>();
            data.Add((byte)Commands.ESC);
            data.Add((byte)Commands.PaperSensor);
            data.Add((byte)Commands.PaperSensorStopPrinting);
            
            data.Add(16);
            data.Add(13);
            data.Add(27);
            data.Add(70);
            data.Add(1);

            SendCommand(data.ToArray());
        }

        /// <summary>
        /// The reset command goes first because it clears the printer's settings; the code page,
        /// small style, black color and left alignment are then re-sent. Closing the receipt here
        /// also empties the buffer, which is why CancelReceipt discards queued lines.
        /// </summary>
        protected virtual void InitPrinter()
        {
            List<byte> data = new List<byte>();
            data.Add((byte)Commands.ESC);
            data.Add((byte)Commands.InitPrinter);

            SendCommand(data.ToArray());

            IsReceiptOpen = false;
            CodePage = (byte)codePage;
            TextStyle = TextStyles.SmallFont;
            PrinterColor = PrinterColors.Black;
            TextAlignment = TextAlignment.Left;
            if (isPagePaper)
                SetStopPaperSensor();
        }

        /// <summary>
        /// Height byte for later barcodes; PrintBarcode always sets 100.
        /// </summary>
        private void SetBarcodeHeight(byte height)
        {            
            List<byte> data = new List<byte>();
            data.Add((byte)Commands.GS);
            data.Add((byte)Commands.SelectBarcodeHeight);
            data.Add(height);

            SendCommand(data.ToArray());
        }

        /// <summary>
        /// Module width byte for later barcodes; PrintBarcode always sets 2.
        /// </summary>
        private void SetBarcodeWidth(byte width)
        {            
            List<byte> data = new List<byte>();
            data.Add((byte)Commands.GS);
            data.Add((byte)Commands.SelectBarcodeWidth);
            data.Add(width);

            SendCommand(data.ToArray());
        }

        #endregion Commands

        /// <summary>
        /// Holds the raw status bytes returned by GetStatus and decodes error flags from them.
        /// GetStatus fills only OfflineByte and ErrorByte.
        /// </summary>
        protected class Status
        {
            /// <summary>
            /// Values double as the argument byte of the status request that selects which byte the
            /// printer returns.
            /// </summary>
            public enum StatusByte: byte {Printer = 1, Offline = 2, Error = 3, RollPaperSensor = 4}
            /// <summary>
            /// Masks are tested against different bytes: CoverOpened and PaperEnd against
            /// OfflineByte, the rest against ErrorByte. This is why CoverOpened and MechanicalError
            /// can both be 0x04.
            /// </summary>
            private enum StatusFlags: int {CoverOpened = 0x04, PaperEnd = 0x20, MechanicalError = 0x04, AutocutterError = 0x08, UnrecoverableError = 0x20}

            byte printerByte, offlineByte, errorByte, rollPaperSensorByte;
            
            public byte PrinterByte { get { return printerByte; } set { printerByte = value; } }
            public byte OfflineByte { get { return offlineByte; } set { offlineByte = value; } }
            public byte ErrorByte { get { return errorByte; } set { errorByte = value; } }
            public byte RollPaperSensorByte { get { return rollPaperSensorByte; } set { rollPaperSensorByte = value; } }

            public bool IsPaperEnd { get { return (OfflineByte & (int)StatusFlags.PaperEnd) != 0; } }

            /// <summary>
            /// Includes paper end, so EndReceipt treats a paper-out report on roll paper as a
            /// failed receipt.
            /// </summary>
            public bool IsError { get { return IsErrorWithoutPaperEnd || ((OfflineByte & (int)StatusFlags.PaperEnd) != 0); } }

            public bool IsErrorWithoutPaperEnd { get { return ((OfflineByte & (int)StatusFlags.CoverOpened) != 0 || (ErrorByte & (int)StatusFlags.MechanicalError) != 0 || (ErrorByte & (int)StatusFlags.AutocutterError) != 0 || (ErrorByte & (int)StatusFlags.UnrecoverableError) != 0); } }

            /// <summary>
            /// Concatenates the localized texts with no separator; for example, OfflineByte 0x24
            /// gives cover-opened text followed by paper-end text, and no flags give an empty
            /// string.
            /// </summary>
            public string ErrorDescription
            {
                get
                {
                    string resError = "";
                    if ((OfflineByte & (int)StatusFlags.CoverOpened) != 0)
                        resError += CultureStrings.CoverOpened;

                    if ((OfflineByte & (int)StatusFlags.PaperEnd) != 0)
                        resError += CultureStrings.PaperEnd;

                    if ((ErrorByte & (int)StatusFlags.MechanicalError) != 0)
                        resError += CultureStrings.MechanicalError;

                    if ((ErrorByte & (int)StatusFlags.AutocutterError) != 0)
                        resError += CultureStrings.AutocutterError;

                    if ((ErrorByte & (int)StatusFlags.UnrecoverableError) != 0)
                        resError += CultureStrings.UnrecoverableError;

                    return resError;
                }

            }
        }

        /// <summary>
        /// Immutable pair of already padded text and the style to send before it.
        /// </summary>
        protected struct ReceiptLine
        {
            private string line;
            private TextStyles textStyles;
            public ReceiptLine(string line, TextStyles textStyles)
            {
                this.line = line;
                this.textStyles = textStyles;
            }
            public string Line { get { return line; } }
            public TextStyles TextStyles { get { return textStyles; } }
        }

        /// <summary>
        /// The weights add up to 1.0, so the result never exceeds 255 and Convert.ToByte, which
        /// rounds, cannot overflow.
        /// </summary>
        private static byte RgbToGray(byte r, byte g, byte b)
        {
            return Convert.ToByte(r * 0.3 + g * 0.59 + b * 0.11);
        }

        /// <summary>
        /// Ignores the text and font and returns one glyph cell: 5 by 8 on matrix printers,
        /// otherwise 512/lineLength by 24 with integer division. For example, lineLength 56 gives
        /// 9, and the allowed range 30 to 150 gives widths from 17 down to 3.
        /// </summary>
        private SizeF MeasureStringDelegate(string msg, Font font)
        {
            if (isMatrixPrinter)
                return new SizeF(5, 8);
            return new SizeF(512 / lineLength, 24);
        }
    }
}
