/*
 * Drives a fiscal receipt printer over a serial port by building framed text commands, sending
 * them and decoding the replies. Each public operation packs its fields as code-page-866 bytes,
 * each followed by a 0x1C separator, and passes them to WriteCommand. WriteCommand wraps them as
 * 0x02, two command bytes, 0x1C, data, a two-byte checksum and 0x03. ReadCommand then uses
 * BytesToRead to collect the reply, turns a nonzero device error code into an exception, and
 * strips the frame so only the payload, still ending in 0x1C, comes back. Port traffic runs under
 * the reentrant _sync lock, and payments stay queued in two lists until EndReceipt sends them.
 */
using System.IO.Ports;
using System.Threading;
using System;
using System.Collections.Generic;
using System.Resources;
using System.Runtime.InteropServices;
using FenvaVio.Arguments;
using FenvaVio.ComInterface;
using FenvaVio.Enums;
using FenvaVio.Helper;
using FenvaVio.PrinterException;

namespace FenvaVio
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class Privivia01Manager : IPrivivia01Manager
    {
        /// <summary>
        /// Serializes exchanges on the port. C# lock is reentrant on the same thread, so properties
        /// such as Status, SerialNumber or MaxWidthPrintingLineNoFiscal can be read from methods
        /// that already hold this lock without deadlocking.
        /// </summary>
        private readonly object _sync = new object();
        /// <summary>
        /// Guards only _isPaperError and is kept apart from _sync, so the flag can be set by the
        /// event handler and read in EndReceipt without touching the port lock.
        /// </summary>
        private object _syncPaperError = new object();
        /// <summary>
        /// Null until Connect runs. It is replaced by Connect and by ResetConnection, and IsOpen
        /// returns false while it is null.
        /// </summary>
        private SerialPort _port;
        private string _portName;
        private Parity _parity;
        private int _dataBits;
        private StopBits _stopBits;
        private int _baudRate;
        /// <summary>
        /// Pause in milliseconds used after Connect, after a RAM reset or speed change, and between
        /// close and reopen in ResetConnection.
        /// </summary>
        private int _timeOut = 100;
        /// <summary>
        /// Code page 866 is a single-byte encoding, so GetBytes yields exactly one byte per
        /// character. Every buffer in this class is sized from string Length values and relies on
        /// that one-to-one count.
        /// </summary>
        private static readonly System.Text.Encoding EncodingAscii = System.Text.Encoding.GetEncoding(866);

        /// <summary>
        /// Reply timeout in seconds. The readers multiply it by 1000 to get a budget of roughly
        /// one-millisecond waits, so the default of 5 allows about 5000 ms of silence.
        /// </summary>
        private int _timeOutReadToByte;

        /// <summary>
        /// Filled by AddPayment and consumed by EndReceipt. EndReceipt refuses to send when this
        /// list and _paymentMultiCurrencies are both non-empty.
        /// </summary>
        private readonly List<Payment> _payments = new List<Payment>();

        private readonly List<PaymentMultiCurrency> _paymentMultiCurrencies = new List<PaymentMultiCurrency>();

        /// <summary>
        /// Device line width cached at Connect and by the MaxWidthPrintingLine setter.
        /// MaxWidthPrintingLineNoFiscal derives from it without another device round trip.
        /// </summary>
        private int _maxWidthPrintingLine;

        /// <summary>
        /// Latched true by OnShowPaperError whenever a reader sees a 0x18 byte, reset by
        /// BeginReceiptRestaurant and checked at the end of EndReceipt.
        /// </summary>
        private bool _isPaperError;

        /// <summary>
        /// Raised with a null sender when a 0x18 byte arrives on the port. EndShowPaperError
        /// follows once ordinary data resumes or the read ends.
        /// </summary>
        public event EventHandler ShowPaperError;

        public event EventHandler EndShowPaperError;

        /// <summary>
        /// Raised with a null sender for 0x16 bytes. ClearPort raises it on the first one, while
        /// BytesToRead raises it only after more than three in a single read.
        /// </summary>
        public event EventHandler ShowSyn;

        public event EventHandler EndShowSyn;

        /// <summary>
        /// Raised in ReadCommand when the device reports error 0x20, just before the extended error
        /// block is queried.
        /// </summary>
        public event EventHandler SknoError;

        public Privivia01Manager()
        {
            // Subscribing here means every paper-error notification also latches _isPaperError,
            // whether or not external code subscribes.
            ShowPaperError += OnShowPaperError;
        }

        /// <summary>
        /// Opens the port with 8 data bits, no parity and one stop bit at the given speed, then
        /// reads the device line width into the cache. An earlier connection is closed first and
        /// errors from that close are ignored. Failures other than PriviviaPrinterException are
        /// wrapped in one; after the lock is released the method waits _timeOut ms and throws if
        /// the port is still not open.
        /// </summary>
        public void Connect(string portName, int baudRate, int timeOutReadToByte = 5, PrinterType printerType = PrinterType.CitizenCts310Ii)
        {
            lock (_sync)
            {
                try
                {
                    Disconnect();
                }
                catch (Exception)
                {
                }

                PrinterType = printerType;
                _timeOutReadToByte = timeOutReadToByte;
                _portName = portName;
                _parity = Parity.None;
                _dataBits = 8;
                _stopBits = StopBits.One;
                _baudRate = baudRate;

                // Port name and serial settings are kept in fields so ResetConnection can rebuild
                // an identical port later, possibly with a new _baudRate.
                _port = new SerialPort(_portName, _baudRate, _parity, _dataBits, _stopBits);
                if (!_port.IsOpen)
                {
                    try
                    {
                        _port.Open();
                        try
                        {
                            // A failed first width read is retried once. A second failure escapes
                            // to the catch blocks below and is rethrown as
                            // PriviviaPrinterException.
                            _maxWidthPrintingLine = MaxWidthPrintingLine;
                        }
                        catch (Exception)
                        {
                            _maxWidthPrintingLine = MaxWidthPrintingLine;
                        }
                    }
                    catch (PriviviaPrinterException)
                    {
                        throw;
                    }
                    catch (Exception ex)
                    {
                        throw new PriviviaPrinterException(ex.Message, ex);
                    }
                }
                else
                {
                    throw new PriviviaPrinterException(CultureString.PrinterAlreadyOpen);
                }
            }

            // The pause happens outside the lock, so other threads may use the port during it.
            Thread.Sleep(_timeOut);

            if (_port == null || !_port.IsOpen)
            {
                throw new PriviviaPrinterException("Не удалось открыть принтер");
            }
        }

        /// <summary>
        /// Closes the port only when it exists and is open, so a call before Connect or a repeated
        /// call sends nothing. Close failures are wrapped in PriviviaPrinterException.
        /// </summary>
        public void Disconnect()
        {
            lock (_sync)
            {
                if (_port != null && _port.IsOpen)
                {
                    try
                    {
                        _port.Close();
                    }
                    catch (Exception ex)
                    {
                        throw new PriviviaPrinterException(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Sends Fr with the encoded option followed by 0x1C, or with no data when options is
        /// NoCheck. The reply is read only so that device errors surface as exceptions.
        /// </summary>
        public void ZReportPrint(CheckOptions options)
        {
            lock (_sync)
            {
                var byteNoce = PrinterHelper.Bytetobyte3((byte) options);

                var argument = new WriteArgument
                {
                    Command = Commands.Fr,
                    Data = new byte[byteNoce.Length + 1]
                };

                System.Buffer.BlockCopy(byteNoce, 0, argument.Data, 0, byteNoce.Length);
                argument.Data[byteNoce.Length] = 0x1C;

                // With an empty array, WriteCommand still emits a seven-byte frame that simply has
                // no data section.
                if (options == CheckOptions.NoCheck)
                {
                    argument.Data = new byte[] {};
                }

                WriteCommand(argument);
                ReadCommand();
            }
        }

        /// <summary>
        /// Range by report number. The payload is fromNo, 0x1C, toNo, 0x1C, with both numbers
        /// written as plain digits. For 3 and 17 it is '3', 0x1C, '17', 0x1C, five bytes, matching
        /// the two text lengths plus 2.
        /// </summary>
        public void TotalFiscalZReport(int fromNo, int toNo)
        {
            lock (_sync)
            {
                var argument = new WriteArgument
                {
                    Command = Commands.Sn
                };

                var fromNoArguments = EncodingAscii.GetBytes(fromNo.ToString("0"));
                var toNoArguments = EncodingAscii.GetBytes(toNo.ToString("0"));

                argument.Data = new byte[fromNoArguments.Length + toNoArguments.Length + 2];

                System.Buffer.BlockCopy(fromNoArguments, 0, argument.Data, 0, fromNoArguments.Length);
                argument.Data[fromNoArguments.Length] = 0x1C;

                System.Buffer.BlockCopy(toNoArguments, 0, argument.Data, fromNoArguments.Length + 1, toNoArguments.Length);
                argument.Data[fromNoArguments.Length + toNoArguments.Length + 1] = 0x1C;

                WriteCommand(argument);
                ReadCommand();
            }
        }

        /// <summary>
        /// Range by date. Each date becomes exactly eight yyyyMMdd characters, so the payload is a
        /// fixed 18 bytes with separators at offsets 8 and 17. The time of day is not sent.
        /// </summary>
        public void TotalFiscalZReport(DateTime fromDate, DateTime toDate)
        {
            lock (_sync)
            {
                var argument = new WriteArgument
                {
                    Command = Commands.Sd,
                    Data = new byte[8 + 1 + 8 + 1]
                };

                System.Buffer.BlockCopy(EncodingAscii.GetBytes(fromDate.ToString("yyyyMMdd")), 0, argument.Data, 0, 8);
                argument.Data[8] = 0x1C;

                System.Buffer.BlockCopy(EncodingAscii.GetBytes(toDate.ToString("yyyyMMdd")), 0, argument.Data, 9, 8);
                argument.Data[17] = 0x1C;

                WriteCommand(argument);
                ReadCommand();
            }
        }

        /// <summary>
        /// Same layout and byte counts as the numeric TotalFiscalZReport, but sent with the In
        /// command.
        /// </summary>
        public void DetailFiscalZReport(int fromNo, int toNo)
        {
            lock (_sync)
            {
                var argument = new WriteArgument
                {
                    Command = Commands.In
                };

                var fromNoArguments = EncodingAscii.GetBytes(fromNo.ToString("0"));
                var toNoArguments = EncodingAscii.GetBytes(toNo.ToString("0"));

                argument.Data = new byte[fromNoArguments.Length + toNoArguments.Length + 2];

                System.Buffer.BlockCopy(fromNoArguments, 0, argument.Data, 0, fromNoArguments.Length);
                argument.Data[fromNoArguments.Length] = 0x1C;

                System.Buffer.BlockCopy(toNoArguments, 0, argument.Data, fromNoArguments.Length + 1, toNoArguments.Length);
                argument.Data[fromNoArguments.Length + toNoArguments.Length + 1] = 0x1C;

                WriteCommand(argument);
                ReadCommand();
            }
        }

        /// <summary>
        /// Same fixed 18-byte date layout as the date TotalFiscalZReport, but sent with the Id
        /// command.
        /// </summary>
        public void DetailFiscalZReport(DateTime fromDate, DateTime toDate)
        {
            lock (_sync)
            {
                var argument = new WriteArgument
                {
                    Command = Commands.Id,
                    Data = new byte[8 + 1 + 8 + 1]
                };

                System.Buffer.BlockCopy(EncodingAscii.GetBytes(fromDate.ToString("yyyyMMdd")), 0, argument.Data, 0, 8);
                argument.Data[8] = 0x1C;

                System.Buffer.BlockCopy(EncodingAscii.GetBytes(toDate.ToString("yyyyMMdd")), 0, argument.Data, 9, 8);
                argument.Data[17] = 0x1C;

                WriteCommand(argument);
                ReadCommand();
            }
        }

        /// <summary>
        /// Mirrors ZReportPrint with the Nr command, including the empty payload for NoCheck.
        /// </summary>
        public void XReportPrint(CheckOptions options)
        {
            lock (_sync)
            {
                var byteNoce = PrinterHelper.Bytetobyte3((byte) options);

                var argument = new WriteArgument
                {
                    Command = Commands.Nr,
                    Data = new byte[byteNoce.Length + 1]
                };

                System.Buffer.BlockCopy(byteNoce, 0, argument.Data, 0, byteNoce.Length);
                argument.Data[byteNoce.Length] = 0x1C;

                if (options == CheckOptions.NoCheck)
                {
                    argument.Data = new byte[] {};
                }

                WriteCommand(argument);
                ReadCommand();
            }
        }

        /// <summary>
        /// Sends Pz with no data. A device error whose formatted message equals that of error 26 is
        /// swallowed; any other error propagates.
        /// </summary>
        public void PrintJurnal()
        {
            lock (_sync)
            {
                try
                {
                    var argument = new WriteArgument
                    {
                        Command = Commands.Pz
                    };

                    WriteCommand(argument);
                    ReadCommand();
                }
                catch (PriviviaPrinterException ex)
                {
                    // GetError queries the extended error block from the device again, so this
                    // comparison costs another exchange. It matches the full formatted text,
                    // including any SD card or FM text appended to it.
                    if (!ex.Message.Equals(GetError(26)))
                    {
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Sends Wr with the encoded option and a trailing 0x1C.
        /// </summary>
        public void WriteData(WriteDataOptions options)
        {
            lock (_sync)
            {
                var byteNoce = PrinterHelper.Bytetobyte3((byte) options);

                var argument = new WriteArgument
                {
                    Command = Commands.Wr,
                    Data = new byte[byteNoce.Length + 1]
                };

                System.Buffer.BlockCopy(byteNoce, 0, argument.Data, 0, byteNoce.Length);
                argument.Data[byteNoce.Length] = 0x1C;

                WriteCommand(argument);
                ReadCommand();
            }
        }

        /// <summary>
        /// Sends the password bytes followed by 0x1C. PasswordForChange calls this with the old
        /// password before writing the new one.
        /// </summary>
        public void Authorization(string password)
        {
            lock (_sync)
            {
                var argument = new WriteArgument
                {
                    Command = Commands.Pa,
                    Data = new byte[password.Length + 1]
                };

                System.Buffer.BlockCopy(EncodingAscii.GetBytes(password), 0, argument.Data, 0, password.Length);
                argument.Data[password.Length] = 0x1C;

                WriteCommand(argument);
                ReadCommand();
            }
        }

        /// <summary>
        /// Reads the Z counter before taking the lock, then sends the Z number and the receipt
        /// number, each followed by 0x1C. The counter comes back as a double and is formatted with
        /// the 0 pattern, so 12.0 becomes '12'.
        /// </summary>
        public void PrintReceiptCopy(int receiptNumber)
        {
            var receiptNumberFormat = receiptNumber.ToString("0");
            var zNumber = ReadFiscalDeviceCounters(FiscalDeviceCounters.ZNumber).ToString("0");

            lock (_sync)
            {
                var argument = new WriteArgument
                {
                    Command = Commands.Pj,
                    Data = new byte[receiptNumberFormat.Length + zNumber.Length + 2]
                };

                System.Buffer.BlockCopy(EncodingAscii.GetBytes(zNumber), 0, argument.Data, 0, zNumber.Length);
                argument.Data[zNumber.Length] = 0x1C;

                System.Buffer.BlockCopy(EncodingAscii.GetBytes(receiptNumberFormat), 0, argument.Data, zNumber.Length + 1, receiptNumberFormat.Length);
                argument.Data[zNumber.Length + receiptNumberFormat.Length + 1] = 0x1C;

                WriteCommand(argument);
                ReadCommand();
            }
        }

        /// <summary>
        /// Sends registration data with Sf as five 0x1C-terminated fields: the device serial
        /// number, the prefixed unp, the padded model, skkoRegNumber and sknoNumber. Invalid unp or
        /// model values fail before any device traffic.
        /// </summary>
        public void Fiscalization(string unp, string model, string skkoRegNumber, string sknoNumber)
        {
            // unp must be exactly nine characters, and the loop below requires each of them to be
            // a digit.
            if (unp.Length != 9)
            {
                throw new PriviviaPrinterException(CultureString.Error13);
            }
            foreach (var c in unp)
            {
                if (!Char.IsDigit(c))
                {
                    throw new PriviviaPrinterException(CultureString.Error13);
                }                
            }
            unp = "УНП:" + unp;

            // Read before the lock is taken; SerialNumber takes the lock itself.
            var serialNumber = SerialNumber;

            if (model.Length > 20)
            {
                throw new PriviviaPrinterException(CultureString.Error13);
            }

            // Left-pads the model with '0' to exactly 20 characters, so 'ABC' becomes seventeen
            // zeros followed by 'ABC'. Longer models were already rejected above.
            model = new string('0', 20 - model.Length) + model;

            lock (_sync)
            {
                // The +5 is one separator after each of the five fields. Each offset below is the
                // sum of the earlier field lengths plus the separators already written.
                var argument = new WriteArgument
                {
                    Command = Commands.Sf,
                    Data = new byte[serialNumber.Length + unp.Length + model.Length + skkoRegNumber.Length + sknoNumber.Length + 5]
                };

                System.Buffer.BlockCopy(EncodingAscii.GetBytes(serialNumber), 0, argument.Data, 0, serialNumber.Length);
                argument.Data[serialNumber.Length] = 0x1C;

                System.Buffer.BlockCopy(EncodingAscii.GetBytes(unp), 0, argument.Data, serialNumber.Length + 1, unp.Length);
                argument.Data[serialNumber.Length + unp.Length + 1] = 0x1C;

                System.Buffer.BlockCopy(EncodingAscii.GetBytes(model), 0, argument.Data, serialNumber.Length + unp.Length + 2, model.Length);
                argument.Data[serialNumber.Length + unp.Length + model.Length + 2] = 0x1C;

                System.Buffer.BlockCopy(EncodingAscii.GetBytes(skkoRegNumber), 0, argument.Data, serialNumber.Length + unp.Length + model.Length + 3, skkoRegNumber.Length);
                argument.Data[serialNumber.Length + unp.Length + model.Length + skkoRegNumber.Length + 3] = 0x1C;

                System.Buffer.BlockCopy(EncodingAscii.GetBytes(sknoNumber), 0, argument.Data, serialNumber.Length + unp.Length + model.Length + skkoRegNumber.Length + 4, sknoNumber.Length);
                argument.Data[serialNumber.Length + unp.Length + model.Length + skkoRegNumber.Length + sknoNumber.Length + 4] = 0x1C;

                WriteCommand(argument);
                ReadCommand();
            }
        }

        /// <summary>
        /// Runs the same unp and model checks and padding as Fiscalization, but sends only four
        /// fields, without the serial number, using the Rn command.
        /// </summary>
        public void ReFiscalization(string unp, string model, string skkoRegNumber, string sknoNumber)
        {
            if (unp.Length != 9)
            {
                throw new PriviviaPrinterException(CultureString.Error13);
            }
            foreach (var c in unp)
            {
                if (!Char.IsDigit(c))
                {
                    throw new PriviviaPrinterException(CultureString.Error13);
                }
            }
            unp = "УНП:" + unp;

            if (model.Length > 20)
            {
                throw new PriviviaPrinterException(CultureString.Error13);
            }

            model = new string('0', 20 - model.Length) + model;

            lock (_sync)
            {
                var argument = new WriteArgument
                {
                    Command = Commands.Rn,
                    Data = new byte[unp.Length + model.Length + skkoRegNumber.Length + sknoNumber.Length + 4]
                };

                System.Buffer.BlockCopy(EncodingAscii.GetBytes(unp), 0, argument.Data, 0, unp.Length);
                argument.Data[unp.Length] = 0x1C;

                System.Buffer.BlockCopy(EncodingAscii.GetBytes(model), 0, argument.Data, unp.Length + 1, model.Length);
                argument.Data[unp.Length + model.Length + 1] = 0x1C;

                System.Buffer.BlockCopy(EncodingAscii.GetBytes(skkoRegNumber), 0, argument.Data, unp.Length + model.Length + 2, skkoRegNumber.Length);
                argument.Data[unp.Length + model.Length + skkoRegNumber.Length + 2] = 0x1C;

                System.Buffer.BlockCopy(EncodingAscii.GetBytes(sknoNumber), 0, argument.Data, unp.Length + model.Length + skkoRegNumber.Length + 3, sknoNumber.Length);
                argument.Data[unp.Length + model.Length + skkoRegNumber.Length + sknoNumber.Length + 3] = 0x1C;

                WriteCommand(argument);
                ReadCommand();
            }
        }

        /// <summary>
        /// Accepts only an eight-character string of digits and sends it with Kf, followed by 0x1C.
        /// </summary>
        private void SetSerialNum(string serialNum)
        {
            lock (_sync)
            {
                if (serialNum.Length != 8)
                {
                    throw new PriviviaPrinterException(CultureString.Error13);
                }

                foreach (var c in serialNum)
                {
                    if (!Char.IsDigit(c))
                    {
                        throw new PriviviaPrinterException(CultureString.Error13);                        
                    }
                }

                var argument = new WriteArgument
                {
                    Command = Commands.Kf,
                    Data = new byte[serialNum.Length + 1]
                };

                System.Buffer.BlockCopy(EncodingAscii.GetBytes(serialNum), 0, argument.Data, 0, serialNum.Length);
                argument.Data[serialNum.Length] = 0x1C;

                WriteCommand(argument);
                ReadCommand();
            }
        }

        /// <summary>
        /// Sends Td with the encoded device option followed by 0x1C.
        /// </summary>
        public void TestFiscalDevice(TestFiscalDeviceOptions device)
        {
            lock (_sync)
            {
                var byteNoce = PrinterHelper.Bytetobyte3((byte) device);

                var argument = new WriteArgument
                {
                    Command = Commands.Td,
                    Data = new byte[byteNoce.Length + 1]
                };

                System.Buffer.BlockCopy(byteNoce, 0, argument.Data, 0, byteNoce.Length);
                argument.Data[byteNoce.Length] = 0x1C;

                WriteCommand(argument);
                ReadCommand();
            }
        }

        /// <summary>
        /// Sends Rm, waits a fixed 15 seconds, then reads in reset mode, where a missing or
        /// malformed reply returns an empty result instead of throwing. The port is reopened
        /// afterwards. The lock is held throughout, so other callers block for the whole sequence.
        /// </summary>
        public void RamReset()
        {
            lock (_sync)
            {
                var argument = new WriteArgument
                {
                    Command = Commands.Rm
                };

                WriteCommand(argument);
                Thread.Sleep(15000);
                ReadCommand(true);
                Thread.Sleep(_timeOut);
                ResetConnection();
            }
        }

        /// <summary>
        /// Sends Rs with no data.
        /// </summary>
        public void OperationReset()
        {
            lock (_sync)
            {
                var argument = new WriteArgument
                {
                    Command = Commands.Rs
                };

                WriteCommand(argument);
                ReadCommand();
            }
        }

        /// <summary>
        /// Searches the last 20 receipts, newest first, for one that contains the 'УНЧ: ' line that
        /// BeginReceiptRestaurant prints for unc and a line equal to the name of type. On a match
        /// it returns the number from that receipt's last '@ ' line and sets uid from an ИД line
        /// when one is found. Otherwise it returns -1 with an empty uid.
        /// </summary>
        public int FindReceipt(ReceiptType type, string unc, out string uid)
        {
            uid = null;
            var result = -1;

            // Cancels an open fiscal receipt or ends an open non-fiscal one before the receipt
            // counter is read.
            StateReset();
            var endNoceReceipt = ReceiptNumber;
            // With a ReceiptNumber of 5, the loop reads receipts 5, 4, 3, 2 and 1, then stops when
            // the number reaches 0. Fewer than 20 receipts are read when the counter is small.
            for (var i = 0; i < 20; i++)
            {
                string checkState;
                try
                {
                    var necReceipt = endNoceReceipt - i;

                    if (necReceipt > 0)
                    {
                        checkState = ReadReceipt(necReceipt);
                    }
                    else
                    {
                        break;
                    }
                }
                catch (PriviviaPrinterException ex)
                {
                    // Device error 26 on one receipt skips that receipt; any other device error
                    // aborts the whole search.
                    if (ex.PrinterError != 26)
                    {
                        throw;
                    }

                    continue;
                }

                var search = "УНЧ: " + unc;
                var strType = PrinterHelper.GetNameType(type);

                var isDoubleType = false;
                if (checkState.IndexOf(search) >= 0)
                {
                    // Receipts that contain either starred cancellation or copy marker are
                    // skipped, even when they carry the matching unique line.
                    if (checkState.Contains("*** ОТМЕНА ЧЕКА ***") || checkState.Contains("*** КОПИЯ ЧЕКА ***"))
                    {
                        continue;
                    }
                    // Splitting on Environment.NewLine assumes the journal text uses that line
                    // ending. Empty lines are dropped.
                    var strs = checkState.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                    // Walks lines from the bottom up. ИД lines met before the first qualifying '@
                    // ' line overwrite uid, and that '@ ' line ends the walk, so only ИД lines
                    // printed below it are seen.
                    for (var j = strs.Length - 1; j >= 0; j--)
                    {
                        if (strs[j].IndexOf("Уникальный ИД") == 0)
                        {
                            uid = strs[j].Replace("Уникальный ИД", string.Empty).Replace(" ", string.Empty);
                        }
                        else
                        {
                            int number;
                            // A line qualifies when it starts with '@ ' and the text after its
                            // last space, with '#' removed, parses as an integer. For '@ text
                            // #0045' the parsed value is 45.
                            if (strs[j].IndexOf("@ ") == 0 && Int32.TryParse(strs[j].Substring(strs[j].LastIndexOf(' ')).Replace("#", string.Empty), out number))
                            {
                                result = number;
                                break;
                            }
                        }
                    }

                    // The receipt must also contain a line that equals, after trimming, the name
                    // PrinterHelper.GetNameType gives for type. Without one, result and uid are
                    // reset and the search moves to the next receipt.
                    for (var j = 0; j < strs.Length; j++)
                    {
                        if (strs[j].Trim() == strType)
                        {
                            isDoubleType = true;
                            break;
                        }
                    }

                    if (!isDoubleType)
                    {
                        result = -1;
                        uid = String.Empty;
                    }
                }

                // result can be non-negative here only when this receipt fully matched, because
                // every other path leaves it at -1 or resets it. A match may still return with uid
                // null if no ИД line was seen.
                if (result != -1)
                {
                    return result;
                }
            }
            uid = String.Empty;
            return -1;
        }

        public void BeginNotFiscalReceipt()
        {
        }

        /// <summary>
        /// Adds a sale line with Fo. The fields are name, quantity, price, encoded tax, encoded
        /// barcode type and barcode, each followed by 0x1C.
        /// </summary>
        public void ReceiptItem(string name, double qty, double price, TaxType tax, BarCodeType barCodeType, string barcode)
        {
            lock (_sync)
            {
                // Barcodes that are empty or whitespace only are rejected before any traffic.
                if (String.IsNullOrEmpty(barcode.Trim()))
                {
                    throw new PriviviaPrinterException("Штриховой код товара не должен быть пустым!");
                }
                // A 14-character barcode of type Barcode with a leading '0' is shortened to its
                // last 13 characters. Any other barcode of 14 or more characters is rejected by
                // the check below.
                if (barCodeType == BarCodeType.Barcode && barcode.Length == 14)
                {
                    if (barcode[0] == '0')
                    {
                        barcode = barcode.Substring(1, 13);
                    }
                    else
                    {
                        throw new PriviviaPrinterException("Штриховой код товара [" + barcode + "] не должен превышать 13 символов!");
                    }
                }
                if (barcode.Length >= 14)
                {
                    throw new PriviviaPrinterException("Штриховой код товара [" + barcode + "] не должен превышать 13 символов!");
                }

                // Formats with up to 18 fractional digits and no trailing zeros, then forces '.'
                // for cultures that use a comma. 1.50 becomes '1.5' and 3 becomes '3'.
                var qtyFormat = qty.ToString("0.##################").Replace(",", ".");
                var priceFormat = price.ToString("0.##################").Replace(",", ".");
                
                var taxNoce = PrinterHelper.Bytetobyte3((byte)tax);
                var barCodeTypeNoce = PrinterHelper.Bytetobyte3((byte)barCodeType);

                // The size is the six field lengths plus six separators. Each offset below adds
                // one byte for every separator already written.
                var argument = new WriteArgument
                {
                    Command = Commands.Fo,
                    Data = new byte[name.Length + qtyFormat.Length + priceFormat.Length + taxNoce.Length + barcode.Length + barCodeTypeNoce.Length + 6]
                };

                System.Buffer.BlockCopy(EncodingAscii.GetBytes(name), 0, argument.Data, 0, name.Length);
                argument.Data[name.Length] = 0x1C;

                System.Buffer.BlockCopy(EncodingAscii.GetBytes(qtyFormat), 0, argument.Data, name.Length + 1, qtyFormat.Length);
                argument.Data[name.Length + qtyFormat.Length + 1] = 0x1C;

                System.Buffer.BlockCopy(EncodingAscii.GetBytes(priceFormat), 0, argument.Data, name.Length + qtyFormat.Length + 2, priceFormat.Length);
                argument.Data[name.Length + priceFormat.Length + qtyFormat.Length + 2] = 0x1C;

                System.Buffer.BlockCopy(taxNoce, 0, argument.Data, name.Length + qtyFormat.Length + priceFormat.Length + 3, taxNoce.Length);
                argument.Data[name.Length + priceFormat.Length + qtyFormat.Length + 3 + taxNoce.Length] = 0x1C;

                System.Buffer.BlockCopy(barCodeTypeNoce, 0, argument.Data, name.Length + qtyFormat.Length + priceFormat.Length + taxNoce.Length + 4, barCodeTypeNoce.Length);
                argument.Data[name.Length + priceFormat.Length + qtyFormat.Length + 4 + taxNoce.Length + barCodeTypeNoce.Length] = 0x1C;

                System.Buffer.BlockCopy(EncodingAscii.GetBytes(barcode), 0, argument.Data, name.Length + qtyFormat.Length + priceFormat.Length + taxNoce.Length + barCodeTypeNoce.Length + 5, barcode.Length);
                argument.Data[name.Length + priceFormat.Length + qtyFormat.Length + 5 + taxNoce.Length + barCodeTypeNoce.Length + barcode.Length] = 0x1C;

                WriteCommand(argument);
                ReadCommand();
            }
        }

        /// <summary>
        /// Builds the same six-field Fo payload as ReceiptItem, with three differences: it does not
        /// check for an empty barcode, it truncates the barcode to its first 13 characters instead
        /// of rejecting it, and it sends the tax value plus 8.
        /// </summary>
        public void CancelReceiptItem(string name, double qty, double price, TaxType tax, BarCodeType barCodeType, string barcode)
        {
            lock (_sync)
            {
                if (barcode.Length > 13)
                {
                    barcode = barcode.Substring(0, 13);
                }

                var qtyFormat = qty.ToString("0.##################").Replace(",", ".");
                var priceFormat = price.ToString("0.##################").Replace(",", ".");

                // A tax value of 1 is sent as 9. This offset is the only difference in the payload
                // compared with ReceiptItem.
                var taxNoce = PrinterHelper.Bytetobyte3((byte)((byte) tax + 8));
                var barCodeTypeNoce = PrinterHelper.Bytetobyte3((byte) barCodeType);

                var argument = new WriteArgument
                {
                    Command = Commands.Fo,
                    Data = new byte[name.Length + qtyFormat.Length + priceFormat.Length + taxNoce.Length + barCodeTypeNoce.Length + barcode.Length + 6]
                };

                System.Buffer.BlockCopy(EncodingAscii.GetBytes(name), 0, argument.Data, 0, name.Length);
                argument.Data[name.Length] = 0x1C;

                System.Buffer.BlockCopy(EncodingAscii.GetBytes(qtyFormat), 0, argument.Data, name.Length + 1, qtyFormat.Length);
                argument.Data[name.Length + qtyFormat.Length + 1] = 0x1C;

                System.Buffer.BlockCopy(EncodingAscii.GetBytes(priceFormat), 0, argument.Data, name.Length + qtyFormat.Length + 2, priceFormat.Length);
                argument.Data[name.Length + priceFormat.Length + qtyFormat.Length + 2] = 0x1C;

                System.Buffer.BlockCopy(taxNoce, 0, argument.Data, name.Length + qtyFormat.Length + priceFormat.Length + 3, taxNoce.Length);
                argument.Data[name.Length + priceFormat.Length + qtyFormat.Length + 3 + taxNoce.Length] = 0x1C;

                System.Buffer.BlockCopy(barCodeTypeNoce, 0, argument.Data, name.Length + qtyFormat.Length + priceFormat.Length + taxNoce.Length + 4, barCodeTypeNoce.Length);
                argument.Data[name.Length + priceFormat.Length + qtyFormat.Length + 4 + taxNoce.Length + barCodeTypeNoce.Length] = 0x1C;

                System.Buffer.BlockCopy(EncodingAscii.GetBytes(barcode), 0, argument.Data, name.Length + qtyFormat.Length + priceFormat.Length + taxNoce.Length + barCodeTypeNoce.Length + 5, barcode.Length);
                argument.Data[name.Length + priceFormat.Length + qtyFormat.Length + 5 + taxNoce.Length + barCodeTypeNoce.Length + barcode.Length] = 0x1C;

                WriteCommand(argument);
                ReadCommand();
            }
        }

        /// <summary>
        /// Payments are only queued here; nothing goes to the device until EndReceipt.
        /// </summary>
        public void AddPayment(Payment payment)
        {
            _payments.Add(payment);
        }

        public void AddPayment(PaymentMultiCurrency payment)
        {
            _paymentMultiCurrencies.Add(payment);
        }

        /// <summary>
        /// Empties both payment queues. EndReceipt calls it in every outcome, CancelReceipt calls
        /// it after a successful cancel, and each branch of BeginReceiptRestaurant calls it before
        /// opening.
        /// </summary>
        public void ClearPayment()
        {
            _payments.Clear();
            _paymentMultiCurrencies.Clear();
        }

        /// <summary>
        /// Sends the queued payments as one command: Ff for the single-currency list or Ff2 for the
        /// multi-currency list. It then reads the SKNO uid and the receipt counter. Exactly one
        /// queue must be non-empty. Failures after the payment has been written surface as
        /// PriviviaPrinterDoesNotRespond, and the finally block clears both queues whatever
        /// happens.
        /// </summary>
        public int EndReceipt(out string uid)
        {
            var result = 0;

            try
            {
                if (_payments.Count > 0 && _paymentMultiCurrencies.Count > 0)
                {
                    throw new PriviviaPrinterException(CultureString.PaymentNotCorrect);
                }
                else if (_payments.Count > 0)
                {
                    lock (_sync)
                    {
                        // The first pass computes the buffer size. Each payment contributes its
                        // comment, formatted sum and encoded type plus three separators, so 'Cash'
                        // with a sum of 12.5 adds 4 + 4 + type length + 3.
                        var allCount = 0;
                        foreach (var payment in _payments)
                        {
                            // Long comments are truncated on the queued object itself, so the
                            // second pass sees the same length the first pass counted.
                            if (payment.Coment.Length > 40)
                            {
                                payment.Coment = payment.Coment.Substring(0, 40);
                            }

                            var typePaymentsNoce = PrinterHelper.Bytetobyte3((byte)payment.TypePayment);

                            allCount += payment.Coment.Length + payment.Sum.ToString("0.##################").Replace(",", ".").Length + typePaymentsNoce.Length + 3;
                        }

                        var argument = new WriteArgument
                        {
                            Command = Commands.Ff,
                            Data = new byte[allCount]
                        };

                        // Reused as the write offset for the second pass, which must produce
                        // exactly the byte count computed above.
                        allCount = 0;

                        foreach (var payment in _payments)
                        {
                            var typePaymentsNoce = PrinterHelper.Bytetobyte3((byte) payment.TypePayment);

                            System.Buffer.BlockCopy(EncodingAscii.GetBytes(payment.Coment), 0, argument.Data, allCount, payment.Coment.Length);
                            allCount += payment.Coment.Length;
                            argument.Data[allCount] = 0x1C;
                            allCount++;

                            var sum = payment.Sum.ToString("0.##################").Replace(",", ".");

                            System.Buffer.BlockCopy(EncodingAscii.GetBytes(sum), 0, argument.Data, allCount, sum.Length);
                            allCount += sum.Length;
                            argument.Data[allCount] = 0x1C;
                            allCount++;

                            System.Buffer.BlockCopy(typePaymentsNoce, 0, argument.Data, allCount, typePaymentsNoce.Length);
                            allCount += typePaymentsNoce.Length;
                            argument.Data[allCount] = 0x1C;
                            allCount++;
                        }

                        WriteCommand(argument);

                        try
                        {
                            ReadCommand();
                        }
                        catch (PriviviaPrinterDoesNotRespond)
                        {
                            throw;
                        }
                        catch (PriviviaPrinterException ex)
                        {
                            // Device errors 2, 25, 30 and 32 are reclassified as
                            // PriviviaPrinterDoesNotRespond; other device errors keep their
                            // original type.
                            if (ex.PrinterError == 2 || ex.PrinterError == 25 || ex.PrinterError == 30 || ex.PrinterError == 32)
                            {
                                throw new PriviviaPrinterDoesNotRespond(ex.Message, ex);
                            }
                            throw;
                        }
                        catch (Exception ex)
                        {
                            // Any exception that is not a printer exception during the read is
                            // also reported as no response.
                            throw new PriviviaPrinterDoesNotRespond(ex.Message, ex);
                        }
                    }
                }
                else if (_paymentMultiCurrencies.Count > 0)
                {
                    lock (_sync)
                    {
                        // Same two-pass build with five fields per payment: comment (at most 40
                        // characters), sum, delivery, currency code (at most 3 characters) and
                        // encoded type, each followed by 0x1C.
                        var allCount = 0;
                        foreach (var payment in _paymentMultiCurrencies)
                        {
                            if (payment.Coment.Length > 40)
                            {
                                payment.Coment = payment.Coment.Substring(0, 40);
                            }
                            if (payment.CurrencyCode.Length > 3)
                            {
                                payment.CurrencyCode = payment.CurrencyCode.Substring(0, 3);
                            }

                            var typePaymentsNoce = PrinterHelper.Bytetobyte3((byte)payment.TypePayment);

                            allCount += payment.Coment.Length + payment.Sum.ToString("0.##################").Replace(",", ".").Length + payment.Delivery.ToString("0.##################").Replace(",", ".").Length + payment.CurrencyCode.Length + typePaymentsNoce.Length + 5;
                        }

                        var argument = new WriteArgument
                        {
                            Command = Commands.Ff2,
                            Data = new byte[allCount]
                        };

                        allCount = 0;

                        foreach (var payment in _paymentMultiCurrencies)
                        {
                            System.Buffer.BlockCopy(EncodingAscii.GetBytes(payment.Coment), 0, argument.Data, allCount, payment.Coment.Length);
                            allCount += payment.Coment.Length;
                            argument.Data[allCount] = 0x1C;
                            allCount++;

                            var sum = payment.Sum.ToString("0.##################").Replace(",", ".");

                            System.Buffer.BlockCopy(EncodingAscii.GetBytes(sum), 0, argument.Data, allCount, sum.Length);
                            allCount += sum.Length;
                            argument.Data[allCount] = 0x1C;
                            allCount++;

                            var delivery = payment.Delivery.ToString("0.##################").Replace(",", ".");

                            System.Buffer.BlockCopy(EncodingAscii.GetBytes(delivery), 0, argument.Data, allCount, delivery.Length);
                            allCount += delivery.Length;
                            argument.Data[allCount] = 0x1C;
                            allCount++;

                            System.Buffer.BlockCopy(EncodingAscii.GetBytes(payment.CurrencyCode), 0, argument.Data, allCount, payment.CurrencyCode.Length);
                            allCount += payment.CurrencyCode.Length;
                            argument.Data[allCount] = 0x1C;
                            allCount++;

                            var typePaymentsNoce = PrinterHelper.Bytetobyte3((byte)payment.TypePayment);

                            System.Buffer.BlockCopy(typePaymentsNoce, 0, argument.Data, allCount, typePaymentsNoce.Length);
                            allCount += typePaymentsNoce.Length;
                            argument.Data[allCount] = 0x1C;
                            allCount++;
                        }

                        WriteCommand(argument);

                        try
                        {
                            ReadCommand();
                        }
                        catch (PriviviaPrinterDoesNotRespond)
                        {
                            throw;
                        }
                        catch (PriviviaPrinterException ex)
                        {
                            if (ex.PrinterError == 2 || ex.PrinterError == 25 || ex.PrinterError == 30 || ex.PrinterError == 32)
                            {
                                throw new PriviviaPrinterDoesNotRespond(ex.Message, ex);
                            }
                            throw;
                        }
                        catch (Exception ex)
                        {
                            throw new PriviviaPrinterDoesNotRespond(ex.Message, ex);
                        }
                    }
                }
                else
                {
                    // An empty queue on both sides is an error. The finally block still clears the
                    // queues.
                    throw new PriviviaPrinterException(CultureString.PaymentNotFound);
                }

                try
                {
                    try
                    {
                        // SknoUid turns most failures into an empty string, so only a no-response
                        // failure reaches this single retry.
                        uid = SknoUid;
                    }
                    catch (PriviviaPrinterDoesNotRespond)
                    {
                        uid = SknoUid;
                    }

                    // The returned number is the device receipt counter, read after the payment
                    // has been accepted.
                    result = ReceiptNumber;

                    // If any paper error was signalled after BeginReceiptRestaurant cleared the
                    // flag, the receipt is reported as failed even though every exchange
                    // succeeded.
                    lock (_syncPaperError)
                    {
                        if (_isPaperError)
                        {
                            throw new PriviviaPrinterDoesNotRespond("Произошел сбой в печати чека!");
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Everything in this block is wrapped, so a failed uid or counter read also
                    // surfaces as PriviviaPrinterDoesNotRespond.
                    throw new PriviviaPrinterDoesNotRespond(ex.Message, ex);
                }
            }
            finally
            {
                ClearPayment();
            }

            return result;
        }

        /// <summary>
        /// Cancels an open fiscal receipt and returns the amount from the device reply. Status and
        /// PowerTime are read before the lock. Fc is sent only when a fiscal receipt is open and
        /// PowerTime returned -1; otherwise an exception is thrown without further traffic.
        /// </summary>
        public double CancelReceipt()
        {
            var sInfo = Status;
            var powerTime = PowerTime;

            lock (_sync)
            {
                if ((sInfo.StatusFiscal & StatusFiscal.FiscalReceiptBegin) != 0)
                {
                    if (powerTime == -1)
                    {
                        var argument = new WriteArgument
                        {
                            Command = Commands.Fc
                        };

                        WriteCommand(argument);

                        var readArgument = ReadCommand();
                        if (readArgument.IsEmptyData())
                        {
                            throw new PriviviaPrinterException(CultureString.CancelReceipt);
                        }
                        ClearPayment();
                        // Drops the trailing 0x1C, removes spaces and parses with invariant
                        // culture, so a reply of '1 234.5' followed by the separator yields
                        // 1234.5.
                        return double.Parse(EncodingAscii.GetString(readArgument.Data).Substring(0, readArgument.Data.Length - 1).Replace(" ", String.Empty), System.Globalization.CultureInfo.InvariantCulture);
                    }
                    throw new PriviviaPrinterException("В принтере открыт чек! Выключите и включите принтер чеков!");
                }
                throw new PriviviaPrinterException(CultureString.CancelReceipt);
            }
        }
        
        /// <summary>
        /// A zero sum sends nothing. Otherwise the absolute amount, a code chosen by sign and the
        /// text are sent with Di in that order, each followed by 0x1C.
        /// </summary>
        public void DiscountItem(double sum, string text)
        {
            if (sum == 0)
            {
                return;
            }
            lock (_sync)
            {
                var sumFormat = Math.Abs(sum).ToString("0.##################").Replace(",", ".");

                // A negative sum selects code 3 and anything else selects code 2. The sign itself
                // never reaches the device.
                var byteNoce = PrinterHelper.Bytetobyte3((byte)((sum < 0) ? 3 : 2));

                var argument = new WriteArgument
                {
                    Command = Commands.Di,
                    Data = new byte[text.Length + sumFormat.Length + byteNoce.Length + 3]
                };

                System.Buffer.BlockCopy(EncodingAscii.GetBytes(sumFormat), 0, argument.Data, 0, sumFormat.Length);
                argument.Data[sumFormat.Length] = 0x1C;

                System.Buffer.BlockCopy(byteNoce, 0, argument.Data, sumFormat.Length + 1, byteNoce.Length);
                argument.Data[sumFormat.Length + byteNoce.Length + 1] = 0x1C;

                System.Buffer.BlockCopy(EncodingAscii.GetBytes(text), 0, argument.Data, sumFormat.Length + byteNoce.Length + 2, text.Length);
                argument.Data[text.Length + sumFormat.Length + byteNoce.Length + 2] = 0x1C;

                WriteCommand(argument);
                ReadCommand();
            }
        }

        /// <summary>
        /// Same layout as DiscountItem, but a negative sum selects code 1 and anything else code 0.
        /// </summary>
        public void DiscountReceipt(double sum, string text)
        {
            if (sum == 0)
            {
                return;
            }
            lock (_sync)
            {
                var sumFormat = Math.Abs(sum).ToString("0.##################").Replace(",", ".");

                var byteNoce = PrinterHelper.Bytetobyte3((byte)((sum < 0) ? 1 : 0));

                var argument = new WriteArgument
                {
                    Command = Commands.Di,
                    Data = new byte[text.Length + sumFormat.Length + byteNoce.Length + 3]
                };

                System.Buffer.BlockCopy(EncodingAscii.GetBytes(sumFormat), 0, argument.Data, 0, sumFormat.Length);
                argument.Data[sumFormat.Length] = 0x1C;

                System.Buffer.BlockCopy(byteNoce, 0, argument.Data, sumFormat.Length + 1, byteNoce.Length);
                argument.Data[sumFormat.Length + byteNoce.Length + 1] = 0x1C;

                System.Buffer.BlockCopy(EncodingAscii.GetBytes(text), 0, argument.Data, sumFormat.Length + byteNoce.Length + 2, text.Length);
                argument.Data[text.Length + sumFormat.Length + byteNoce.Length + 2] = 0x1C;

                WriteCommand(argument);
                ReadCommand();
            }
        }

        /// <summary>
        /// Removes every {bold} marker and, if any was present, wraps the Nt command between two
        /// SendEscPos calls. Those escape commands are separate exchanges outside this method's
        /// lock, so another thread's command can run between them.
        /// </summary>
        public void PrintText(string text)
        {
            var bold = false;
            if (text.Contains("{bold}"))
            {
                bold = true;
                text = text.Replace("{bold}", String.Empty);
                SendEscPos("1B4501");
            }

            lock (_sync)
            {
                var argument = new WriteArgument
                {
                    Command = Commands.Nt,
                    Data = new byte[text.Length + 1]
                };

                System.Buffer.BlockCopy(EncodingAscii.GetBytes(text), 0, argument.Data, 0, text.Length);
                argument.Data[text.Length] = 0x1C;

                WriteCommand(argument);
                ReadCommand();
            }

            if (bold)
            {
                SendEscPos("1B4500");
            }
        }

        /// <summary>
        /// Both lines are cut to 20 characters, and only line1 is padded to 20 with spaces. line2
        /// therefore starts at payload offset 20 with no separator between them, and one 0x1C ends
        /// the payload.
        /// </summary>
        public void ShowTextToDisplay(string line1, string line2)
        {
            lock (_sync)
            {
                if (line1.Length > 20)
                {
                    line1 = line1.Substring(0, 20);
                }
                if (line2.Length > 20)
                {
                    line2 = line2.Substring(0, 20);
                }

                line1 += new string(' ', 20 - line1.Length);

                var argument = new WriteArgument
                {
                    Command = Commands.Nd,
                    Data = new byte[line1.Length + line2.Length + 1]
                };

                System.Buffer.BlockCopy(EncodingAscii.GetBytes(line1), 0, argument.Data, 0, line1.Length);
                System.Buffer.BlockCopy(EncodingAscii.GetBytes(line2), 0, argument.Data, line1.Length, line2.Length);
                argument.Data[line1.Length + line2.Length] = 0x1C;

                WriteCommand(argument);
                ReadCommand();
            }
        }

        /// <summary>
        /// A zero sum sends nothing. The No payload is an empty field, the absolute amount and a
        /// direction code chosen by sign, each followed by 0x1C. For 25 it is 0x1C, '25', 0x1C,
        /// code bytes, 0x1C.
        /// </summary>
        public void PaidInOutCurrencyBase(double sum)
        {
            if (sum == 0)
            {
                return;
            }
            lock (_sync)
            {
                // Always empty, so the first field consists of its separator alone.
                var currency = String.Empty;

                var sumFormat = Math.Abs(sum).ToString("0.##################").Replace(",", ".");

                var byteNoce = PrinterHelper.Bytetobyte3((byte)((sum > 0) ? 0x52 : 0x50));

                var argument = new WriteArgument
                {
                    Command = Commands.No,
                    Data = new byte[currency.Length + sumFormat.Length + byteNoce.Length + 3]
                };

                System.Buffer.BlockCopy(EncodingAscii.GetBytes(currency), 0, argument.Data, 0, currency.Length);
                argument.Data[currency.Length] = 0x1C;

                System.Buffer.BlockCopy(EncodingAscii.GetBytes(sumFormat), 0, argument.Data, currency.Length + 1, sumFormat.Length);
                argument.Data[currency.Length + sumFormat.Length + 1] = 0x1C;

                System.Buffer.BlockCopy(byteNoce, 0, argument.Data, currency.Length + sumFormat.Length + 2, byteNoce.Length);
                argument.Data[currency.Length + sumFormat.Length + byteNoce.Length + 2] = 0x1C;

                WriteCommand(argument);
                ReadCommand();
            }
        }

        /// <summary>
        /// Same No layout as PaidInOutCurrencyBase; only the pair of direction codes selected by
        /// the sign differs.
        /// </summary>
        public void PaidInOutCurrency1(double sum)
        {
            if (sum == 0)
            {
                return;
            }
            lock (_sync)
            {
                var currency = String.Empty;

                var sumFormat = Math.Abs(sum).ToString("0.##################").Replace(",", ".");

                var byteNoce = PrinterHelper.Bytetobyte3((byte)((sum > 0) ? 0x46 : 0x45));

                var argument = new WriteArgument
                {
                    Command = Commands.No,
                    Data = new byte[currency.Length + sumFormat.Length + byteNoce.Length + 3]
                };

                System.Buffer.BlockCopy(EncodingAscii.GetBytes(currency), 0, argument.Data, 0, currency.Length);
                argument.Data[currency.Length] = 0x1C;

                System.Buffer.BlockCopy(EncodingAscii.GetBytes(sumFormat), 0, argument.Data, currency.Length + 1, sumFormat.Length);
                argument.Data[currency.Length + sumFormat.Length + 1] = 0x1C;

                System.Buffer.BlockCopy(byteNoce, 0, argument.Data, currency.Length + sumFormat.Length + 2, byteNoce.Length);
                argument.Data[currency.Length + sumFormat.Length + byteNoce.Length + 2] = 0x1C;

                WriteCommand(argument);
                ReadCommand();
            }
        }

        /// <summary>
        /// Same empty-field, amount, code layout as PaidInOutCurrencyBase, with its own pair of
        /// codes for positive and negative sums.
        /// </summary>
        public void PaidInOutCurrency2(double sum)
        {
            if (sum == 0)
            {
                return;
            }
            lock (_sync)
            {
                var currency = String.Empty;

                var sumFormat = Math.Abs(sum).ToString("0.##################").Replace(",", ".");

                var byteNoce = PrinterHelper.Bytetobyte3((byte)((sum > 0) ? 0x31 : 0x35));

                var argument = new WriteArgument
                {
                    Command = Commands.No,
                    Data = new byte[currency.Length + sumFormat.Length + byteNoce.Length + 3]
                };

                System.Buffer.BlockCopy(EncodingAscii.GetBytes(currency), 0, argument.Data, 0, currency.Length);
                argument.Data[currency.Length] = 0x1C;

                System.Buffer.BlockCopy(EncodingAscii.GetBytes(sumFormat), 0, argument.Data, currency.Length + 1, sumFormat.Length);
                argument.Data[currency.Length + sumFormat.Length + 1] = 0x1C;

                System.Buffer.BlockCopy(byteNoce, 0, argument.Data, currency.Length + sumFormat.Length + 2, byteNoce.Length);
                argument.Data[currency.Length + sumFormat.Length + byteNoce.Length + 2] = 0x1C;

                WriteCommand(argument);
                ReadCommand();
            }
        }

        /// <summary>
        /// Same layout as the other PaidInOut methods; a positive sum selects the first code below
        /// and a negative sum the second.
        /// </summary>
        public void PaidInOutCurrency3(double sum)
        {
            if (sum == 0)
            {
                return;
            }
            lock (_sync)
            {
                var currency = String.Empty;

                var sumFormat = Math.Abs(sum).ToString("0.##################").Replace(",", ".");

                var byteNoce = PrinterHelper.Bytetobyte3((byte)((sum > 0) ? 0x32 : 0x36));

                var argument = new WriteArgument
                {
                    Command = Commands.No,
                    Data = new byte[currency.Length + sumFormat.Length + byteNoce.Length + 3]
                };

                System.Buffer.BlockCopy(EncodingAscii.GetBytes(currency), 0, argument.Data, 0, currency.Length);
                argument.Data[currency.Length] = 0x1C;

                System.Buffer.BlockCopy(EncodingAscii.GetBytes(sumFormat), 0, argument.Data, currency.Length + 1, sumFormat.Length);
                argument.Data[currency.Length + sumFormat.Length + 1] = 0x1C;

                System.Buffer.BlockCopy(byteNoce, 0, argument.Data, currency.Length + sumFormat.Length + 2, byteNoce.Length);
                argument.Data[currency.Length + sumFormat.Length + byteNoce.Length + 2] = 0x1C;

                WriteCommand(argument);
                ReadCommand();
            }
        }

        /// <summary>
        /// Same layout as the other PaidInOut methods, with a different code pair chosen by the
        /// sign of sum.
        /// </summary>
        public void PaidInOutCurrency4(double sum)
        {
            if (sum == 0)
            {
                return;
            }
            lock (_sync)
            {
                var currency = String.Empty;

                var sumFormat = Math.Abs(sum).ToString("0.##################").Replace(",", ".");

                var byteNoce = PrinterHelper.Bytetobyte3((byte)((sum > 0) ? 0x33 : 0x37));

                var argument = new WriteArgument
                {
                    Command = Commands.No,
                    Data = new byte[currency.Length + sumFormat.Length + byteNoce.Length + 3]
                };

                System.Buffer.BlockCopy(EncodingAscii.GetBytes(currency), 0, argument.Data, 0, currency.Length);
                argument.Data[currency.Length] = 0x1C;

                System.Buffer.BlockCopy(EncodingAscii.GetBytes(sumFormat), 0, argument.Data, currency.Length + 1, sumFormat.Length);
                argument.Data[currency.Length + sumFormat.Length + 1] = 0x1C;

                System.Buffer.BlockCopy(byteNoce, 0, argument.Data, currency.Length + sumFormat.Length + 2, byteNoce.Length);
                argument.Data[currency.Length + sumFormat.Length + byteNoce.Length + 2] = 0x1C;

                WriteCommand(argument);
                ReadCommand();
            }
        }

        /// <summary>
        /// Same layout as the other PaidInOut methods; zero returns early and the absolute value is
        /// what gets sent.
        /// </summary>
        public void PaidInOutCurrency5(double sum)
        {
            if (sum == 0)
            {
                return;
            }
            lock (_sync)
            {
                var currency = String.Empty;

                var sumFormat = Math.Abs(sum).ToString("0.##################").Replace(",", ".");

                var byteNoce = PrinterHelper.Bytetobyte3((byte)((sum > 0) ? 0x34 : 0x38));

                var argument = new WriteArgument
                {
                    Command = Commands.No,
                    Data = new byte[currency.Length + sumFormat.Length + byteNoce.Length + 3]
                };

                System.Buffer.BlockCopy(EncodingAscii.GetBytes(currency), 0, argument.Data, 0, currency.Length);
                argument.Data[currency.Length] = 0x1C;

                System.Buffer.BlockCopy(EncodingAscii.GetBytes(sumFormat), 0, argument.Data, currency.Length + 1, sumFormat.Length);
                argument.Data[currency.Length + sumFormat.Length + 1] = 0x1C;

                System.Buffer.BlockCopy(byteNoce, 0, argument.Data, currency.Length + sumFormat.Length + 2, byteNoce.Length);
                argument.Data[currency.Length + sumFormat.Length + byteNoce.Length + 2] = 0x1C;

                WriteCommand(argument);
                ReadCommand();
            }
        }

        /// <summary>
        /// Same No payload shape as the currency variants; only the two direction codes differ.
        /// </summary>
        public void PaidInOut1(double sum)
        {
            if (sum == 0)
            {
                return;
            }
            lock (_sync)
            {
                var currency = String.Empty;

                var sumFormat = Math.Abs(sum).ToString("0.##################").Replace(",", ".");

                var byteNoce = PrinterHelper.Bytetobyte3((byte)((sum > 0) ? 0x53 : 0x54));

                var argument = new WriteArgument
                {
                    Command = Commands.No,
                    Data = new byte[currency.Length + sumFormat.Length + byteNoce.Length + 3]
                };

                System.Buffer.BlockCopy(EncodingAscii.GetBytes(currency), 0, argument.Data, 0, currency.Length);
                argument.Data[currency.Length] = 0x1C;

                System.Buffer.BlockCopy(EncodingAscii.GetBytes(sumFormat), 0, argument.Data, currency.Length + 1, sumFormat.Length);
                argument.Data[currency.Length + sumFormat.Length + 1] = 0x1C;

                System.Buffer.BlockCopy(byteNoce, 0, argument.Data, currency.Length + sumFormat.Length + 2, byteNoce.Length);
                argument.Data[currency.Length + sumFormat.Length + byteNoce.Length + 2] = 0x1C;

                WriteCommand(argument);
                ReadCommand();
            }
        }

        /// <summary>
        /// Same No payload shape; the positive sum selects the first of the two codes below.
        /// </summary>
        public void PaidInOut2(double sum)
        {
            if (sum == 0)
            {
                return;
            }
            lock (_sync)
            {
                var currency = String.Empty;

                var sumFormat = Math.Abs(sum).ToString("0.##################").Replace(",", ".");

                var byteNoce = PrinterHelper.Bytetobyte3((byte)((sum > 0) ? 0x56 : 0x55));

                var argument = new WriteArgument
                {
                    Command = Commands.No,
                    Data = new byte[currency.Length + sumFormat.Length + byteNoce.Length + 3]
                };

                System.Buffer.BlockCopy(EncodingAscii.GetBytes(currency), 0, argument.Data, 0, currency.Length);
                argument.Data[currency.Length] = 0x1C;

                System.Buffer.BlockCopy(EncodingAscii.GetBytes(sumFormat), 0, argument.Data, currency.Length + 1, sumFormat.Length);
                argument.Data[currency.Length + sumFormat.Length + 1] = 0x1C;

                System.Buffer.BlockCopy(byteNoce, 0, argument.Data, currency.Length + sumFormat.Length + 2, byteNoce.Length);
                argument.Data[currency.Length + sumFormat.Length + byteNoce.Length + 2] = 0x1C;

                WriteCommand(argument);
                ReadCommand();
            }
        }

        /// <summary>
        /// Same No payload shape, with its own code pair chosen by the sign of sum.
        /// </summary>
        public void PaidInOut3(double sum)
        {
            if (sum == 0)
            {
                return;
            }
            lock (_sync)
            {
                var currency = String.Empty;

                var sumFormat = Math.Abs(sum).ToString("0.##################").Replace(",", ".");

                var byteNoce = PrinterHelper.Bytetobyte3((byte)((sum > 0) ? 0x59 : 0x58));

                var argument = new WriteArgument
                {
                    Command = Commands.No,
                    Data = new byte[currency.Length + sumFormat.Length + byteNoce.Length + 3]
                };

                System.Buffer.BlockCopy(EncodingAscii.GetBytes(currency), 0, argument.Data, 0, currency.Length);
                argument.Data[currency.Length] = 0x1C;

                System.Buffer.BlockCopy(EncodingAscii.GetBytes(sumFormat), 0, argument.Data, currency.Length + 1, sumFormat.Length);
                argument.Data[currency.Length + sumFormat.Length + 1] = 0x1C;

                System.Buffer.BlockCopy(byteNoce, 0, argument.Data, currency.Length + sumFormat.Length + 2, byteNoce.Length);
                argument.Data[currency.Length + sumFormat.Length + byteNoce.Length + 2] = 0x1C;

                WriteCommand(argument);
                ReadCommand();
            }
        }

        /// <summary>
        /// Same No payload shape; zero sends nothing and a negative sum sends its absolute value
        /// with the second code.
        /// </summary>
        public void PaidInOut4(double sum)
        {
            if (sum == 0)
            {
                return;
            }
            lock (_sync)
            {
                var currency = String.Empty;

                var sumFormat = Math.Abs(sum).ToString("0.##################").Replace(",", ".");

                var byteNoce = PrinterHelper.Bytetobyte3((byte)((sum > 0) ? 0x44 : 0x43));

                var argument = new WriteArgument
                {
                    Command = Commands.No,
                    Data = new byte[currency.Length + sumFormat.Length + byteNoce.Length + 3]
                };

                System.Buffer.BlockCopy(EncodingAscii.GetBytes(currency), 0, argument.Data, 0, currency.Length);
                argument.Data[currency.Length] = 0x1C;

                System.Buffer.BlockCopy(EncodingAscii.GetBytes(sumFormat), 0, argument.Data, currency.Length + 1, sumFormat.Length);
                argument.Data[currency.Length + sumFormat.Length + 1] = 0x1C;

                System.Buffer.BlockCopy(byteNoce, 0, argument.Data, currency.Length + sumFormat.Length + 2, byteNoce.Length);
                argument.Data[currency.Length + sumFormat.Length + byteNoce.Length + 2] = 0x1C;

                WriteCommand(argument);
                ReadCommand();
            }
        }

        /// <summary>
        /// Closes a non-fiscal document with Nf. As in ZReportPrint, NoCheck sends an empty
        /// payload.
        /// </summary>
        public void EndNotFiscalReceipt(CheckOptions options)
        {
            lock (_sync)
            {
                var byteNoce = PrinterHelper.Bytetobyte3((byte)options);

                var argument = new WriteArgument
                {
                    Command = Commands.Nf,
                    Data = new byte[byteNoce.Length + 1]
                };

                System.Buffer.BlockCopy(byteNoce, 0, argument.Data, 0, byteNoce.Length);
                argument.Data[byteNoce.Length] = 0x1C;

                if (options == CheckOptions.NoCheck)
                {
                    argument.Data = new byte[] {};
                }

                WriteCommand(argument);
                ReadCommand();
            }
        }

        /// <summary>
        /// Lays out subStr1 on the left and subStr2 on the right within
        /// MaxWidthPrintingLineNoFiscal characters, counting lengths without {bold} markers. With a
        /// width of 40, 'Total' and '12.50' get 30 spaces between them. subStr2 is cut to width - 1
        /// and subStr1 is cut so at least one space remains.
        /// </summary>
        public void PrintText(string subStr1, string subStr2)
        {
            if (subStr2.Replace("{bold}",String.Empty).Length >= MaxWidthPrintingLineNoFiscal)
            {
                subStr2 = subStr2.Substring(0, MaxWidthPrintingLineNoFiscal - 1);
            }
            if (subStr1.Replace("{bold}", String.Empty).Length + subStr2.Replace("{bold}", String.Empty).Length >= MaxWidthPrintingLineNoFiscal)
            {
                subStr1 = subStr1.Substring(0, MaxWidthPrintingLineNoFiscal - subStr2.Replace("{bold}", String.Empty).Length - 1);
            }

            var text = subStr1 + new string(' ', MaxWidthPrintingLineNoFiscal - subStr1.Replace("{bold}", String.Empty).Length - subStr2.Replace("{bold}", String.Empty).Length) + subStr2;
            PrintText(text);
        }

        /// <summary>
        /// Cuts text to the width and fills both sides with symbolLine, giving any odd leftover to
        /// the right. With a width of 40 and five characters of text, 17 fill characters go left
        /// and 18 go right.
        /// </summary>
        public void PrintTextCenter(string text, char symbolLine)
        {
            if (text.Length > MaxWidthPrintingLineNoFiscal)
            {
                text = text.Substring(0, MaxWidthPrintingLineNoFiscal);
            }
            var printText = new string(symbolLine, (MaxWidthPrintingLineNoFiscal - text.Length) / 2) + text + new string(symbolLine, MaxWidthPrintingLineNoFiscal - text.Length - (MaxWidthPrintingLineNoFiscal - text.Length) / 2);
            PrintText(printText);
        }

        /// <summary>
        /// Sends Gt with the encoded counter and parses the reply as a number, after dropping the
        /// trailing 0x1C and spaces, using invariant culture.
        /// </summary>
        public double ReadFiscalDeviceCounters(FiscalDeviceCounters counter)
        {
            lock (_sync)
            {
                var byteNoce = PrinterHelper.Bytetobyte3((byte)counter);

                var argument = new WriteArgument
                {
                    Command = Commands.Gt,
                    Data = new byte[byteNoce.Length + 1]
                };

                System.Buffer.BlockCopy(byteNoce, 0, argument.Data, 0, byteNoce.Length);
                argument.Data[byteNoce.Length] = 0x1C;

                WriteCommand(argument);

                var readArgument = ReadCommand();
                if (readArgument.IsEmptyData())
                {
                    throw new PriviviaPrinterException(CultureString.EmptyDataException);
                }
                return double.Parse(EncodingAscii.GetString(readArgument.Data).Substring(0, readArgument.Data.Length - 1).Replace(" ", String.Empty), System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Sends Dt with no data.
        /// </summary>
        public void ShowDateTimeToDisplay()
        {
            lock (_sync)
            {
                var argument = new WriteArgument
                {
                    Command = Commands.Dt
                };

                WriteCommand(argument);
                ReadCommand();
            }
        }

        /// <summary>
        /// Sends the characters of value unchanged with the Eс command. The appended space only
        /// reserves a final byte, which is then overwritten with 0x1C.
        /// </summary>
        public void SendEscPos(string value)
        {
            lock (_sync)
            {
                var argument = new WriteArgument
                {
                    Command = Commands.Eс,
                    Data = EncodingAscii.GetBytes(value + " ")
                };
                argument.Data[argument.Data.Length - 1] = 0x1C;

                WriteCommand(argument);
                ReadCommand();
            }
        }

        /// <summary>
        /// Sends four separate escape commands. Each parameter is formatted with at least two
        /// digits, so 5 becomes '05' and 120 stays '120'.
        /// </summary>
        public void SetSettingPrintBarcode(int horizontalSize, int height, int printingPosition, int charPrintPosition)
        {
            SendEscPos($"1D77{horizontalSize:00}");
            SendEscPos($"1D68{height:00}");
            SendEscPos($"1B61{printingPosition:00}");
            SendEscPos($"1D48{charPrintPosition:00}");
        }

        public void PrintCode128(string barcode)
        {
            SendEscPos(PrinterHelper.GetCode128(barcode, EncodingAscii));
        }

        /// <summary>
        /// With isPrintCheck, the drawer is opened by Od, and the call is refused while a fiscal or
        /// non-fiscal receipt is open. Without it, a fixed escape sequence is sent directly and no
        /// status check is made.
        /// </summary>
        public void OpenCashDrawer(bool isPrintCheck)
        {
            if (isPrintCheck)
            {
                var sInfo = Status;

                lock (_sync)
                {
                    if ((sInfo.StatusFiscal & StatusFiscal.FiscalReceiptBegin) == 0 && (sInfo.StatusFiscal & StatusFiscal.NotFiscalReceiptBegin) == 0)
                    {
                        var argument = new WriteArgument
                        {
                            Command = Commands.Od
                        };

                        WriteCommand(argument);
                        ReadCommand();
                    }
                    else
                    {
                        throw new PriviviaPrinterException("Невозможно открыть денежный ящик в открытом чеке!");
                    }
                }
            }
            else
            {
                SendEscPos("1B70001020");
            }
        }

        /// <summary>
        /// Sends Ss and splits the reply on 0x1C, discarding empty parts, into nine fields. The
        /// first two are parsed as integers and the remaining seven as amounts with spaces removed.
        /// A reply with fewer fields throws IndexOutOfRangeException.
        /// </summary>
        public CheckData ReadDataReceipt()
        {
            lock (_sync)
            {
                var checkData = new CheckData();

                var argument = new WriteArgument
                {
                    Command = Commands.Ss
                };

                WriteCommand(argument);

                var readArgument = ReadCommand();
                if (readArgument.IsEmptyData())
                {
                    throw new PriviviaPrinterException(CultureString.EmptyDataException);
                }

                var data = EncodingAscii.GetString(readArgument.Data).Split(new[] { EncodingAscii.GetString(new byte[] {0x1C}) }, StringSplitOptions.RemoveEmptyEntries);

                checkData.Zno = Int32.Parse((data[0]));
                checkData.ReceiptNo = Int32.Parse((data[1]));
                checkData.ReceiptSum = double.Parse((data[2]).Replace(" ", String.Empty), System.Globalization.CultureInfo.InvariantCulture);
                checkData.Tax1Sum = double.Parse((data[3]).Replace(" ", String.Empty), System.Globalization.CultureInfo.InvariantCulture);
                checkData.Tax2Sum = double.Parse((data[4]).Replace(" ", String.Empty), System.Globalization.CultureInfo.InvariantCulture);
                checkData.Tax3Sum = double.Parse((data[5]).Replace(" ", String.Empty), System.Globalization.CultureInfo.InvariantCulture);
                checkData.Tax4Sum = double.Parse((data[6]).Replace(" ", String.Empty), System.Globalization.CultureInfo.InvariantCulture);
                checkData.Tax5Sum = double.Parse((data[7]).Replace(" ", String.Empty), System.Globalization.CultureInfo.InvariantCulture);
                checkData.TaxFreeSum = double.Parse((data[8]).Replace(" ", String.Empty), System.Globalization.CultureInfo.InvariantCulture);
                
                return checkData;
            }
        }

        /// <summary>
        /// Sends Bi with the text followed by 0x1C.
        /// </summary>
        public void PrintInfoPaymentOperation(string text)
        {
            lock (_sync)
            {
                var argument = new WriteArgument
                {
                    Command = Commands.Bi,
                    Data = new byte[text.Length + 1]
                };

                System.Buffer.BlockCopy(EncodingAscii.GetBytes(text), 0, argument.Data, 0, text.Length);
                argument.Data[text.Length] = 0x1C;

                WriteCommand(argument);
                ReadCommand();
            }
        }

         /// <summary>
         /// Requests one receipt with Rj and assembles its text from several packets while holding
         /// the lock. Each data packet ends with a checksum byte and is answered with 0x06 when the
         /// checksum matches or 0x15 when it does not. The 0x02…0x03 status frame ends the transfer
         /// or raises the device error, and the result is the concatenated text.
         /// </summary>
         public string ReadReceipt(int receiptNumber)
         {
             lock (_sync)
             {
                 var receiptNumberFormat = receiptNumber.ToString("0");

                 var argument = new WriteArgument
                 {
                     Command = Commands.Rj,
                     Data = new byte[receiptNumberFormat.Length + 1]
                 };

                 System.Buffer.BlockCopy(EncodingAscii.GetBytes(receiptNumberFormat), 0, argument.Data, 0, receiptNumberFormat.Length);
                 argument.Data[receiptNumberFormat.Length] = 0x1C;

                 WriteCommand(argument);

                 var resultBytes = new List<byte>();

                 // Budget of one-millisecond waits, refilled whenever bytes arrive. Only silence
                 // longer than about _timeOutReadToByte seconds ends the read with
                 // PriviviaPrinterDoesNotRespond.
                 var countRead = _timeOutReadToByte * 1000;

                 while (true)
                 {
                     Thread.Sleep(1);
                     countRead--;
                     if (countRead < 0)
                     {
                         throw new PriviviaPrinterDoesNotRespond(CultureString.NotReadCountBytes);
                     }

                     if (_port.BytesToRead > 0)
                     {
                         countRead = _timeOutReadToByte * 1000;

                         var data = new List<byte>();
                         var bytes = new byte[1];

                         while (true)
                         {
                             if (_port.BytesToRead > 0)
                             {
                                 _port.Read(bytes, 0, 1);
                                 // 0x16 and 0x18 bytes are dropped only before a packet starts;
                                 // inside a packet they are kept.
                                 if (data.Count == 0 && (bytes[0] == 0x16 || bytes[0] == 0x18))
                                 {
                                     continue;
                                 }

                                 data.Add(bytes[0]);
                                 if (data.Count > 2)
                                 {
                                     // A packet ends at 0x03, or one byte after a CR LF pair, that
                                     // extra byte being the packet checksum.
                                     if (data[data.Count - 1] == 0x03 || ((data[data.Count - 3] == 0x0D) && (data[data.Count - 2] == 0x0A)))
                                     {
                                         break;
                                     }
                                 }
                             }
                             else
                             {
                                 Thread.Sleep(1);
                                 countRead--;
                                 if (countRead < 0)
                                 {
                                     throw new PriviviaPrinterDoesNotRespond(CultureString.NotReadCountBytes);
                                 }
                             }
                         }

                         // A frame from 0x02 to 0x03 is the status reply. Characters 4 and 5 hold
                         // the decimal error code, and 0 ends the transfer successfully.
                         if ((data[0] == 0x02) && (data[data.Count - 1]) == 0x03)
                         {
                             byte err;
                             try
                             {
                                 err = Byte.Parse(EncodingAscii.GetString(data.ToArray()).Substring(4, 2));
                             }
                             catch (Exception)
                             {
                                 // An unparseable status frame is answered with 0x15 and reading
                                 // continues with the same time budget.
                                 ClearPort();
                                 _port.Write(new byte[] {0x15}, 0, 1);
                                 continue;
                             }

                             if (err == 0x00)
                             {
                                 break;
                             }

                             // Codes above the number stored in the CountError resource are
                             // reported as UnknownError.
                             if (err > Byte.Parse(CultureString.CountError))
                             {
                                 throw new PriviviaPrinterException(CultureString.UnknownError);
                             }

                             throw new PriviviaPrinterException(GetError(err)){PrinterError = (int)err};
                         }

                          // The last byte must equal GetCrc over all earlier bytes. The packet is
                          // then stored without that byte.
                          if (data[data.Count - 1] == PrinterHelper.GetCrc(data.ToArray(), 0, data.Count - 1)) 
                         {
                             var datalabel = new byte[data.Count-1];
                             System.Buffer.BlockCopy(data.ToArray(), 0, datalabel, 0, data.Count-1);
                             resultBytes.AddRange(datalabel);
                             // Stale input is drained before each acknowledgement is written.
                             ClearPort();
                             _port.Write(new byte[] { 0x06 }, 0, 1);
                         }
                         else
                         {
                             ClearPort();
                             _port.Write(new byte[] { 0x15 }, 0, 1);
                         }
                     }
                 }

                 // Decodes the whole collection with code page 866, so CR LF pairs from the
                 // packets remain in the text that FindReceipt splits.
                 return EncodingAscii.GetString(resultBytes.ToArray());
             }
         }

        /// <summary>
        /// Sends the formatted amount and then the encoded counter with Cs, each followed by 0x1C.
        /// </summary>
        public void AddAmountCounter(double amount, ExtraCounters counter)
        {
            lock (_sync)
            {
                var byteNoce = PrinterHelper.Bytetobyte3((byte)counter);
                var amountFormat = amount.ToString("0.##################").Replace(",", ".");

                var argument = new WriteArgument
                {
                    Command = Commands.Cs,
                    Data = new byte[amountFormat.Length + byteNoce.Length + 2]
                };

                System.Buffer.BlockCopy(EncodingAscii.GetBytes(amountFormat), 0, argument.Data, 0, amountFormat.Length);
                argument.Data[amountFormat.Length] = 0x1C;

                System.Buffer.BlockCopy(byteNoce, 0, argument.Data, amountFormat.Length + 1, byteNoce.Length);
                argument.Data[amountFormat.Length + byteNoce.Length + 1] = 0x1C;

                WriteCommand(argument);
                ReadCommand();
            }            
        }

        /// <summary>
        /// Reads the status and closes whatever is open: a fiscal receipt is cancelled through
        /// CancelReceipt, and a non-fiscal one is ended without opening the drawer. With neither
        /// open, nothing is sent.
        /// </summary>
        public void StateReset()
        {
            var sInfo = Status;
            if ((sInfo.StatusFiscal & StatusFiscal.FiscalReceiptBegin) != 0)
            {
                CancelReceipt();
            }
            else if ((sInfo.StatusFiscal & StatusFiscal.NotFiscalReceiptBegin) != 0)
            {
                EndNotFiscalReceipt(CheckOptions.NotOpenCashDrawer);
            }
        }

        /// <summary>
        /// Sends Td2 with the fixed option 99.
        /// </summary>
        public void FiscalReset()
        {
            lock (_sync)
            {
                var byteNoce = PrinterHelper.Bytetobyte3(99);

                var argument = new WriteArgument
                {
                    Command = Commands.Td2,
                    Data = new byte[byteNoce.Length + 1]
                };

                System.Buffer.BlockCopy(byteNoce, 0, argument.Data, 0, byteNoce.Length);
                argument.Data[byteNoce.Length] = 0x1C;

                WriteCommand(argument);
                ReadCommand();
            }
        }

        /// <summary>
        /// BeginNotFiscalReceipt has an empty body, so the test text goes out as one Nt line
        /// followed by Nf.
        /// </summary>
        public void PrintTestReceipt()
        {
            BeginNotFiscalReceipt();

            PrintText(CultureString.TestReceipt);

            EndNotFiscalReceipt(CheckOptions.NotOpenCashDrawer);
        }

        /// <summary>
        /// Sends Ns with no data. The other work-day methods send Ns with options 1, 2 or 3.
        /// </summary>
        public void OpenWorkDay()
        {
            lock (_sync)
            {
                var argument = new WriteArgument
                {
                    Command = Commands.Ns,
                };

                WriteCommand(argument);
                ReadCommand();
            }
        }

        /// <summary>
        /// Refuses unless the SKNO flags in Status include IsOpenWorkDay, then sends Ns with option
        /// 1.
        /// </summary>
        public void OpenWorkDayNotControlScno()
        {
            if ((Status.StatusSkno & StatusSkno.IsOpenWorkDay) == 0)
            {
                throw new PriviviaPrinterException("Смена в СКНО не открыта!");
            }

            lock (_sync)
            {
                var byteNoce = PrinterHelper.Bytetobyte3(1);

                var argument = new WriteArgument
                {
                    Command = Commands.Ns,
                    Data = new byte[byteNoce.Length + 1]
                };

                System.Buffer.BlockCopy(byteNoce, 0, argument.Data, 0, byteNoce.Length);
                argument.Data[byteNoce.Length] = 0x1C;

                WriteCommand(argument);
                ReadCommand();
            }
        }

        /// <summary>
        /// Two separate exchanges; if authorization throws, the new password is never written.
        /// </summary>
        public void PasswordForChange(string newPassword, string oldPassword)
        {
            Authorization(oldPassword);
            SetStringParam(newPassword, FiscalDeviseParamOptions.PasswordForChange);
        }

        /// <summary>
        /// Sends Td with option 16 and returns the reply without its trailing 0x1C.
        /// PriviviaPrinterDoesNotRespond propagates, while any other failure, including a device
        /// error or an empty reply, yields an empty string.
        /// </summary>
        public string SknoUid
        {
            get
            {
                lock (_sync)
                {
                    try
                    {
                        var byteNoce = PrinterHelper.Bytetobyte3(16); // запрос номера данных СКНО

                        var argument = new WriteArgument
                        {
                            Command = Commands.Td, Data = new byte[byteNoce.Length + 1]
                        };

                        System.Buffer.BlockCopy(byteNoce, 0, argument.Data, 0, byteNoce.Length);
                        argument.Data[byteNoce.Length] = 0x1C;

                        WriteCommand(argument);

                        var readArgument = ReadCommand();
                        if (readArgument.IsEmptyData())
                        {
                            throw new PriviviaPrinterException(CultureString.EmptyDataException);
                        }

                        return EncodingAscii.GetString(readArgument.Data).Substring(0, readArgument.Data.Length - 1);
                    }
                    catch (PriviviaPrinterDoesNotRespond)
                    {
                        throw;
                    }
                    catch (Exception)
                    {
                        return string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Returns false before Connect has created a port and once the port has been closed.
        /// </summary>
        public bool IsOpen
        {
            get
            {
                lock (_sync)
                {
                    if (_port != null)
                    {
                        return _port.IsOpen;
                    }
                    return false;
                }
            }
        }

        /// <summary>
        /// Sends Sy and expects at least five 0x1C-separated integers. The fiscal status is built
        /// low byte first, so fields 4 and 1 give 4 + 1 * 256 = 260. The third field equal to 1
        /// sets IsUseSkno.
        /// </summary>
        public Status Status
        {
            get
            {
                lock (_sync)
                {
                    var argument = new WriteArgument
                    {
                        Command = Commands.Sy
                    };

                    WriteCommand(argument);

                    var readArgument = ReadCommand();
                    if (readArgument.IsEmptyData())
                    {
                        throw new PriviviaPrinterException(CultureString.EmptyDataException);
                    }

                    var arr = EncodingAscii.GetString(readArgument.Data).Split(new[] { EncodingAscii.GetString(new byte[] { 0x1C }) }, StringSplitOptions.RemoveEmptyEntries);

                    var statusFiscal0 = int.Parse(arr[0]);
                    var statusFiscal1 = int.Parse(arr[1]);
                    var useSkno = int.Parse(arr[2]);
                    var statusSkno0 = int.Parse(arr[3]);
                    var statusSkno1 = int.Parse(arr[4]);

                    return new Status
                    {
                        StatusFiscal = (StatusFiscal)(statusFiscal0 + (statusFiscal1 * 256)),
                        StatusSkno = (StatusSkno)(statusSkno1 + (statusSkno0 * 256)), // меняем байты местами
                        IsUseSkno = useSkno == 1
                    };
                }
            }
        }

        /// <summary>
        /// Sends Cc and returns the reply text without its trailing 0x1C; an empty reply throws.
        /// </summary>
        public string CountryDevice
        {
            get
            {
                lock (_sync)
                {
                    var argument = new WriteArgument
                    {
                        Command = Commands.Cc
                    };

                    WriteCommand(argument);

                    var readArgument = ReadCommand();
                    if (readArgument.IsEmptyData())
                    {
                        throw new PriviviaPrinterException(CultureString.EmptyDataException);
                    }
                    return EncodingAscii.GetString(readArgument.Data).Substring(0, readArgument.Data.Length - 1);
                }
            }
        }

        /// <summary>
        /// Sends Cr and returns the reply text without its trailing 0x1C; an empty reply throws.
        /// </summary>
        public string Crc32
        {
            get
            {
                lock (_sync)
                {
                    var argument = new WriteArgument
                    {
                        Command = Commands.Cr
                    };

                    WriteCommand(argument);

                    var readArgument = ReadCommand();
                    if (readArgument.IsEmptyData())
                    {
                        throw new PriviviaPrinterException(CultureString.EmptyDataException);
                    }
                    return EncodingAscii.GetString(readArgument.Data).Substring(0, readArgument.Data.Length - 1);
                }
            }
        }

        /// <summary>
        /// Parses the Fk reply as an integer. FindReceipt starts its backward search from this
        /// value, and EndReceipt returns it.
        /// </summary>
        public int ReceiptNumber
        {
            get
            {
                lock (_sync)
                {
                    var argument = new WriteArgument
                    {
                        Command = Commands.Fk
                    };

                    WriteCommand(argument);

                    var readArgument = ReadCommand();
                    if (readArgument.IsEmptyData())
                    {
                        throw new PriviviaPrinterException(CultureString.EmptyDataException);
                    }
                    return int.Parse(EncodingAscii.GetString(readArgument.Data).Substring(0, readArgument.Data.Length - 1));
                }
            }
        }

        public PrinterType PrinterType { get; private set; }

        /// <summary>
        /// The getter always queries the device and does not update the cache. The setter writes
        /// the value, then refreshes _maxWidthPrintingLine from a fresh read.
        /// </summary>
        public byte MaxWidthPrintingLine
        {
            get
            {
                return GetByteParam(FiscalDeviseParamOptions.MaxWidthPrintingLine);
            }
            set
            {
                SetByteParam(value, FiscalDeviseParamOptions.MaxWidthPrintingLine);
                _maxWidthPrintingLine = GetByteParam(FiscalDeviseParamOptions.MaxWidthPrintingLine);
            }
        }

        /// <summary>
        /// Two less than the cached width, so 42 gives 40. It drives all non-fiscal line layout and
        /// the length check on the unique receipt line.
        /// </summary>
        public byte MaxWidthPrintingLineNoFiscal
        {
            get
            {
                return (byte)(_maxWidthPrintingLine - 2);
            }
        }

        /// <summary>
        /// Sends Ic with selector 0x30. The first three characters and the trailing 0x1C are
        /// dropped, so a 12-byte reply yields 8 characters.
        /// </summary>
        public string SerialNumber
        {
            get
            {
                lock (_sync)
                {
                    var readServiceInformation = new WriteArgument
                    {
                        Command = Commands.Ic,
                        Data = new byte[2]
                    };
                    readServiceInformation.Data[0] = 0x30;
                    readServiceInformation.Data[1] = 0x1C;

                    WriteCommand(readServiceInformation);

                    var readArgument = ReadCommand();
                    if (readArgument.IsEmptyData())
                    {
                        throw new PriviviaPrinterException(CultureString.EmptyDataException);
                    }
                    return EncodingAscii.GetString(readArgument.Data).Substring(3, readArgument.Data.Length - 4);
                }
            }
        }

        /// <summary>
        /// Sends Ic with selector 0x31 and returns the reply without its trailing 0x1C.
        /// </summary>
        public string ModelName
        {
            get
            {
                lock (_sync)
                {
                    var readServiceInformation = new WriteArgument
                    {
                        Command = Commands.Ic,
                        Data = new byte[2]
                    };
                    readServiceInformation.Data[0] = 0x31;
                    readServiceInformation.Data[1] = 0x1C;

                    WriteCommand(readServiceInformation);

                    var readArgument = ReadCommand();
                    if (readArgument.IsEmptyData())
                    {
                        throw new PriviviaPrinterException(CultureString.EmptyDataException);
                    }
                    return EncodingAscii.GetString(readArgument.Data).Substring(0, readArgument.Data.Length - 1);
                }

            }
        }

        /// <summary>
        /// Sends Ic with selector 0x32 and returns the reply without its trailing 0x1C.
        /// </summary>
        public string SkkoRegNumber
        {
            get
            {
                lock (_sync)
                {
                    var readServiceInformation = new WriteArgument
                    {
                        Command = Commands.Ic,
                        Data = new byte[2]
                    };
                    readServiceInformation.Data[0] = 0x32;
                    readServiceInformation.Data[1] = 0x1C;

                    WriteCommand(readServiceInformation);

                    var readArgument = ReadCommand();
                    if (readArgument.IsEmptyData())
                    {
                        throw new PriviviaPrinterException(CultureString.EmptyDataException);
                    }
                    return EncodingAscii.GetString(readArgument.Data).Substring(0, readArgument.Data.Length - 1);
                }
            }
        }

        /// <summary>
        /// Sends Ic with selector 0x33 and returns the reply without its trailing 0x1C.
        /// </summary>
        public string SknoNumber
        {
            get
            {
                lock (_sync)
                {
                    var readServiceInformation = new WriteArgument
                    {
                        Command = Commands.Ic,
                        Data = new byte[2]
                    };
                    readServiceInformation.Data[0] = 0x33;
                    readServiceInformation.Data[1] = 0x1C;

                    WriteCommand(readServiceInformation);

                    var readArgument = ReadCommand();
                    if (readArgument.IsEmptyData())
                    {
                        throw new PriviviaPrinterException(CultureString.EmptyDataException);
                    }
                    return EncodingAscii.GetString(readArgument.Data).Substring(0, readArgument.Data.Length - 1);
                }
            }
        }

        /// <summary>
        /// Splits the Vr reply at its first two 0x1C bytes. The text before the first is the
        /// checksum and the text between them is the version, and both are upper-cased.
        /// </summary>
        public VersionDevice CheckSumAndVersion
        {
            get
            {
                lock (_sync)
                {
                    var result = new VersionDevice();

                    var argument = new WriteArgument
                    {
                        Command = Commands.Vr
                    };

                    WriteCommand(argument);

                    var readArgument = ReadCommand();
                    if (readArgument.IsEmptyData())
                    {
                        throw new PriviviaPrinterException(CultureString.EmptyDataException);
                    }

                    var strData = EncodingAscii.GetString(readArgument.Data);
                    result.CheckSum = strData.Substring(0, strData.IndexOf('\u001C')).ToUpper();

                    // The version runs from just after the first separator up to the second, so
                    // the length is the second index minus the first minus one.
                    result.Version = strData.Substring(strData.IndexOf('\u001C') + 1, strData.IndexOf('\u001C', strData.IndexOf('\u001C') + 1) - strData.IndexOf('\u001C') - 1).ToUpper();
                    
                    return result;
                }
            }
        }

        /// <summary>
        /// Joins the first eight characters of the Date parameter with the first four of the Time
        /// parameter and parses them as yyyyMMddHHmm. The device supplies no seconds, so the local
        /// clock's current seconds are added.
        /// </summary>
        public DateTime DateTime
        {
            get
            {
                var dateString = GetStringParam(FiscalDeviseParamOptions.Date).Substring(0, 8);
                var timeString = GetStringParam(FiscalDeviseParamOptions.Time).Substring(0, 4);
                var result = System.DateTime.ParseExact(dateString + timeString, "yyyyMMddHHmm", System.Globalization.CultureInfo.InvariantCulture);
                return result.AddSeconds(System.DateTime.Now.Second);

            }
            // Writes the time, then the date, each only when its HHmm or yyyyMMdd form differs
            // from the device value. Seconds are never sent.
            set
            {
                var timeString = GetStringParam(FiscalDeviseParamOptions.Time).Substring(0, 4);
                if (value.ToString("HHmm") != timeString)
                {
                    SetStringParam((value.ToString("HHmm")), FiscalDeviseParamOptions.Time);
                }
                var dateString = GetStringParam(FiscalDeviseParamOptions.Date).Substring(0, 8);
                if (value.ToString("yyyyMMdd") != dateString)
                {
                    SetStringParam((value.ToString("yyyyMMdd")), FiscalDeviseParamOptions.Date);
                }
            }
        }

        /// <summary>
        /// Parses the first 12 characters of the SknoDateTime parameter as yyMMddHHmmss.
        /// </summary>
        public DateTime DateTimeSkno
        {
            get
            {
                var dateString = GetStringParam(FiscalDeviseParamOptions.SknoDateTime).Substring(0, 12);
                Console.WriteLine(dateString);
                var result = System.DateTime.ParseExact(dateString, "yyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture);
                return result;
            }
        }

        /// <summary>
        /// Read and written through the generic Gp and Pr parameter commands. The setter performs
        /// no length check.
        /// </summary>
        public string CashierName
        {
            get
            {
                return GetStringParam(FiscalDeviseParamOptions.IdentificationParameter);
            }
            set
            {
                SetStringParam(value, FiscalDeviseParamOptions.IdentificationParameter);
            }
        }

        /// <summary>
        /// Like the flag and byte properties that follow, this is a cast around GetByteParam and
        /// SetByteParam, so each get or set is one device exchange.
        /// </summary>
        public OperatingParameter OperatingParameter
        {
            get
            {
                return (OperatingParameter)GetByteParam(FiscalDeviseParamOptions.OperatingParameter);
            }
            set
            {
                SetByteParam((byte)value, FiscalDeviseParamOptions.OperatingParameter);
            }
        }

        public CreditPaymentAdditional CreditPaymentAdditional
        {
            get
            {
                return (CreditPaymentAdditional)GetByteParam(FiscalDeviseParamOptions.CreditPaymentAdditional);
            }
            set
            {
                SetByteParam((byte)value, FiscalDeviseParamOptions.CreditPaymentAdditional);
            }
        }

        public PeripheryParameter PeripheryParameter
        {
            get
            {
                return (PeripheryParameter)GetByteParam(FiscalDeviseParamOptions.Periphery);
            }
            set
            {
                SetByteParam((byte)value, FiscalDeviseParamOptions.Periphery);
            }
        }

        public byte TerminalNumber
        {
            get
            {
                return GetByteParam(FiscalDeviseParamOptions.TerminalNumber);
            }
            set
            {
                SetByteParam(value, FiscalDeviseParamOptions.TerminalNumber);
            }
        }

        public byte EmptyLinesAfterReceipt 
        {
            get
            {
                return GetByteParam(FiscalDeviseParamOptions.EmptyLinesAfterReceipt);
            }
            set
            {
                SetByteParam(value, FiscalDeviseParamOptions.EmptyLinesAfterReceipt);
            }
        }

        public byte CutingPlace
        {
            get
            {
                return GetByteParam(FiscalDeviseParamOptions.CutingPlace);
            }
            set
            {
                SetByteParam(value, FiscalDeviseParamOptions.CutingPlace);
            }
        }

        public byte DisplayPublicityTimeout
        {
            get
            {
                return GetByteParam(FiscalDeviseParamOptions.DisplayPublicityTimeout);
            }
            set
            {
                SetByteParam(value, FiscalDeviseParamOptions.DisplayPublicityTimeout);
            }
        }

        public byte DrawerImpulse
        {
            get
            {
                return GetByteParam(FiscalDeviseParamOptions.DrawerImpulse);
            }
            set
            {
                SetByteParam(value, FiscalDeviseParamOptions.DrawerImpulse);
            }
        }

        /// <summary>
        /// The getter reads a byte parameter. The setter writes option 32 directly and reads the
        /// reply in reset mode, which tolerates a missing or malformed frame, unlike SetByteParam.
        /// It then stores the matching baud rate and reopens the port.
        /// </summary>
        public Rs232Speed Rs232DeviceSpeed
        {
            get
            {
                return (Rs232Speed)GetByteParam(FiscalDeviseParamOptions.Rs232Speed);
            }
            set
            {
                lock (_sync)
                {
                    var byteNoce = PrinterHelper.Bytetobyte3(32);
                    // The enum's numeric value is sent as decimal digits.
                    var str = ((byte)value).ToString("0");

                    var argument = new WriteArgument
                    {
                        Command = Commands.Pr,
                        Data = new byte[str.Length + byteNoce.Length + 2]
                    };

                    System.Buffer.BlockCopy(byteNoce, 0, argument.Data, 0, byteNoce.Length);
                    argument.Data[byteNoce.Length] = 0x1C;

                    System.Buffer.BlockCopy(EncodingAscii.GetBytes(str), 0, argument.Data, byteNoce.Length + 1, str.Length);
                    argument.Data[str.Length + byteNoce.Length + 1] = 0x1C;

                    WriteCommand(argument);
                    ReadCommand(true);

                    // Enum values not listed here leave _baudRate unchanged, so the port reopens
                    // at the old speed.
                    switch (value)
                    {
                        case Rs232Speed.S115200:
                            _baudRate = 115200;
                            break;
                        case Rs232Speed.S57600:
                            _baudRate = 57600;
                            break;
                        case Rs232Speed.S28800:
                            _baudRate = 28800;
                            break;
                        case Rs232Speed.S19200:
                            _baudRate = 19200;
                            break;
                        case Rs232Speed.S9600:
                            _baudRate = 9600;
                            break;
                        case Rs232Speed.S4800:
                            _baudRate = 4800;
                            break;
                    }

                    Thread.Sleep(_timeOut);

                    ResetConnection();
                }
            }
        }

        public byte PrinterTextShift
        {
            get
            {
                return GetByteParam(FiscalDeviseParamOptions.PrinterTextShift);
            }
            set
            {
                SetByteParam(value, FiscalDeviseParamOptions.PrinterTextShift);
            }
        }

        public string DisplayPublicityText
        {
            get
            {
                return GetStringParam(FiscalDeviseParamOptions.DisplayPublicityText);
            }
            set
            {
                SetStringParam(value, FiscalDeviseParamOptions.DisplayPublicityText);
            }
        }

        public byte DisplayPublicitySpeed
        {
            get
            {
                return GetByteParam(FiscalDeviseParamOptions.DisplayPublicitySpeed);
            }
            set
            {
                SetByteParam(value, FiscalDeviseParamOptions.DisplayPublicitySpeed);
            }
        }

        public string TaraAmountName
        {
            get
            {
                return GetStringParam(FiscalDeviseParamOptions.TaraAmountName);
            }
            set
            {
                SetStringParam(value, FiscalDeviseParamOptions.TaraAmountName);
            }
        }

        public string TaraQuantityName
        {
            get
            {
                return GetStringParam(FiscalDeviseParamOptions.TaraQuantityName);
            }
            set
            {
                SetStringParam(value, FiscalDeviseParamOptions.TaraQuantityName);
            }
        }

        public OthersParameters OthersParameters
        {
            get
            {
                return (OthersParameters)GetByteParam(FiscalDeviseParamOptions.PrinterAndOthersParameters);
            }
            set
            {
                SetByteParam((byte)value, FiscalDeviseParamOptions.PrinterAndOthersParameters);
            }
        }

        public byte CompressionLine
        {
            get
            {
                return GetByteParam(FiscalDeviseParamOptions.ReceiptPrintingParameters);
            }
            set
            {
                SetByteParam(value, FiscalDeviseParamOptions.ReceiptPrintingParameters);
            }
        }

        /// <summary>
        /// Decodes the two speed bits for the printer and for the display into values 0, 1, 2 and
        /// 4. The first bit alone gives 1, the second alone 2, both give 4 and neither gives 0. The
        /// port bit maps to 1 when set and 0 otherwise.
        /// </summary>
        public PrinterAndDisplaySetting PrinterAndDisplayParameters
        {
            get
            {
                var result = new PrinterAndDisplaySetting();
                var data = (PrinterAndDisplayParams)GetByteParam(FiscalDeviseParamOptions.PrinterAndDisplayParameters);

                result.PrinterPort = (PrinterPort)((data & PrinterAndDisplayParams.PrinterPort) == 0 ? 0 : 1);
                result.PrinterSpeed = (PrinterSpeed)((data & PrinterAndDisplayParams.SpeedPrinter1) != 0 ? ((data & PrinterAndDisplayParams.SpeedPrinter2) != 0 ? 4 : 1) : ((data & PrinterAndDisplayParams.SpeedPrinter2) != 0 ? 2 : 0));
                result.DisplaySpeed = (DisplaySpeed)((data & PrinterAndDisplayParams.SpeedDisplay1) != 0 ? ((data & PrinterAndDisplayParams.SpeedDisplay2) != 0 ? 4 : 1) : ((data & PrinterAndDisplayParams.SpeedDisplay2) != 0 ? 2 : 0));
                
                return result;
            }
            // Rebuilds the byte from PrinterAndDisplayParams.Empty, so bits not handled here are
            // written as they are in Empty. Speeds not listed in the switches leave both of their
            // bits clear.
            set
            {
                var data = PrinterAndDisplayParams.Empty;

                if (value.PrinterPort == PrinterPort.Usb)
                {
                    data |= PrinterAndDisplayParams.PrinterPort;
                }

                switch (value.PrinterSpeed)
                {
                    case PrinterSpeed.S19200:
                        data |= PrinterAndDisplayParams.SpeedPrinter1;
                        break;
                    case PrinterSpeed.S38400:
                        data |= PrinterAndDisplayParams.SpeedPrinter2;
                        break;
                    case PrinterSpeed.S57600:
                        data |= PrinterAndDisplayParams.SpeedPrinter2;
                        data |= PrinterAndDisplayParams.SpeedPrinter1;
                        break;
                }

                switch (value.DisplaySpeed)
                {
                    case DisplaySpeed.S19200:
                        data |= PrinterAndDisplayParams.SpeedDisplay1;
                        break;
                    case DisplaySpeed.S57600:
                        data |= PrinterAndDisplayParams.SpeedDisplay2;
                        break;
                    case DisplaySpeed.S115200:
                        data |= PrinterAndDisplayParams.SpeedDisplay2;
                        data |= PrinterAndDisplayParams.SpeedDisplay1;
                        break;
                }

                SetByteParam((byte)data, FiscalDeviseParamOptions.PrinterAndDisplayParameters);
            }
        }

        public byte ControlPaperTimeout
        {
            get
            {
                return GetByteParam(FiscalDeviseParamOptions.PaperTimeout);
            }
            set
            {
                SetByteParam(value, FiscalDeviseParamOptions.PaperTimeout);
            }
        }

        public byte ReceiptRepeatTimeout
        {
            get
            {
                return GetByteParam(FiscalDeviseParamOptions.ReceiptRepeatTimeout);
            }
            set
            {
                SetByteParam(value, FiscalDeviseParamOptions.ReceiptRepeatTimeout);
            }
        }

        /// <summary>
        /// Stored as a decimal parameter; the getter truncates the parsed value to an int.
        /// </summary>
        public int CountLineControlPaper
        {
            get
            {
                return (int)GetDecimalParam(FiscalDeviseParamOptions.CountLineControlPaper);
            }
            set
            {
                SetDecimalParam(value, FiscalDeviseParamOptions.CountLineControlPaper);
            }
        }

        public TaxOptions TaxOptions
        {
            get
            {
                return (TaxOptions)GetByteParam(FiscalDeviseParamOptions.TaxOptions);
            }
            set
            {
                SetByteParam((byte)value, FiscalDeviseParamOptions.TaxOptions);
            }
        }

        /// <summary>
        /// Read-modify-write of OthersParameters in which only the ElectronicJournalIncluded bit
        /// changes. The two exchanges are separate, so the lock is not held between the read and
        /// the write.
        /// </summary>
        public bool IsOneStation
        {
            get
            {
                return (OthersParameters & OthersParameters.ElectronicJournalIncluded) != 0;
            }
            set
            {
                var othersParameters = OthersParameters;
                if (value)
                {
                    othersParameters |= OthersParameters.ElectronicJournalIncluded;
                }
                else if ((othersParameters & OthersParameters.ElectronicJournalIncluded) != 0)
                {
                    // XOR clears the bit here because the test above proves it is set.
                    othersParameters ^= OthersParameters.ElectronicJournalIncluded;
                }
                OthersParameters = othersParameters;
            }
        }

        /// <summary>
        /// Sends Rg and parses the reply as a number after removing spaces, using invariant
        /// culture.
        /// </summary>
        public double AccumulatedTotal
        {
            get
            {
                lock (_sync)
                {
                    var gnlSaleArgument = new WriteArgument
                    {
                        Command = Commands.Rg
                    };

                    WriteCommand(gnlSaleArgument);

                    var readArgument = ReadCommand();
                    if (readArgument.IsEmptyData())
                    {
                        throw new PriviviaPrinterException(CultureString.EmptyDataException);
                    }
                    return double.Parse(EncodingAscii.GetString(readArgument.Data).Substring(0, readArgument.Data.Length - 1).Replace(" ", String.Empty), System.Globalization.CultureInfo.InvariantCulture);
                }
            }
        }

        /// <summary>
        /// Sends Ft with option 1 and parses the reply in the same way as AccumulatedTotal.
        /// </summary>
        public double CurentReceiptSum
        {
            get
            {
                lock (_sync)
                {
                    var byteNoce = PrinterHelper.Bytetobyte3(1);

                    var sInfoReportServiceInformation = new WriteArgument
                    {
                        Command = Commands.Ft,
                        Data = new byte[byteNoce.Length + 1]
                    };

                    System.Buffer.BlockCopy(byteNoce, 0, sInfoReportServiceInformation.Data, 0, byteNoce.Length);
                    sInfoReportServiceInformation.Data[byteNoce.Length] = 0x1C;

                    WriteCommand(sInfoReportServiceInformation);

                    var readArgument = ReadCommand();
                    if (readArgument.IsEmptyData())
                    {
                        throw new PriviviaPrinterException(CultureString.EmptyDataException);
                    }
                    return double.Parse(EncodingAscii.GetString(readArgument.Data).Substring(0, readArgument.Data.Length - 1).Replace(" ", String.Empty), System.Globalization.CultureInfo.InvariantCulture);
                }
            }
        }

        /// <summary>
        /// Sends Td2 with option 17 and multiplies the parsed integer by 10, so a reply of 6 gives
        /// 60. Device errors 1, 6 and 13 return -1, which is the value CancelReceipt requires
        /// before it sends Fc.
        /// </summary>
        public int PowerTime
        {
            get
            {
                try
                {
                    lock (_sync)
                    {
                        var byteNoce = PrinterHelper.Bytetobyte3(17);

                        var argument = new WriteArgument
                        {
                            Command = Commands.Td2,
                            Data = new byte[byteNoce.Length + 1]
                        };

                        System.Buffer.BlockCopy(byteNoce, 0, argument.Data, 0, byteNoce.Length);
                        argument.Data[byteNoce.Length] = 0x1C;

                        WriteCommand(argument);

                        var readArgument = ReadCommand();
                        return int.Parse(EncodingAscii.GetString(readArgument.Data).Substring(0, readArgument.Data.Length - 1).Replace(" ", String.Empty), System.Globalization.CultureInfo.InvariantCulture) * 10;
                    }
                }
                catch (PriviviaPrinterException ex)
                {
                    if (ex.PrinterError == 1 || ex.PrinterError == 6 || ex.PrinterError == 13)
                    {
                        return -1;
                    }
                    throw;
                }
            }
        }

        /// <summary>
        /// The currency name and code setters remove every '.' and ',' before writing, so 'U.S.' is
        /// stored as 'US'.
        /// </summary>
        public string CurrencyBaseName
        {
            get
            {
                return GetStringParam(FiscalDeviseParamOptions.CurrencyBaseName);
            }
            set
            {
                SetStringParam(value.Replace(".", "").Replace(",", ""), FiscalDeviseParamOptions.CurrencyBaseName);
            }
        }

        public string Currency1Name
        {
            get
            {
                return GetStringParam(FiscalDeviseParamOptions.Currency1Name);
            }
            set
            {
                SetStringParam(value.Replace(".", "").Replace(",", ""), FiscalDeviseParamOptions.Currency1Name);
            }
        }

        public string Currency2Name
        {
            get
            {
                return GetStringParam(FiscalDeviseParamOptions.Currency2Name);
            }
            set
            {
                SetStringParam(value.Replace(".", "").Replace(",", ""), FiscalDeviseParamOptions.Currency2Name);
            }
        }

        public string Currency3Name
        {
            get
            {
                return GetStringParam(FiscalDeviseParamOptions.Currency3Name);
            }
            set
            {
                SetStringParam(value.Replace(".", "").Replace(",", ""), FiscalDeviseParamOptions.Currency3Name);
            }
        }

        public string Currency4Name
        {
            get
            {
                return GetStringParam(FiscalDeviseParamOptions.Currency4Name);
            }
            set
            {
                SetStringParam(value.Replace(".", "").Replace(",", ""), FiscalDeviseParamOptions.Currency4Name);
            }
        }

        public string Currency5Name
        {
            get
            {
                return GetStringParam(FiscalDeviseParamOptions.Currency5Name);
            }
            set
            {
                SetStringParam(value.Replace(".", "").Replace(",", ""), FiscalDeviseParamOptions.Currency5Name);
            }
        }

        public string CurrencyBaseCode
        {
            get
            {
                return GetStringParam(FiscalDeviseParamOptions.CurrencyBaseCode);
            }
            set
            {
                SetStringParam(value.Replace(".", "").Replace(",", ""), FiscalDeviseParamOptions.CurrencyBaseCode);
            }
        }

        public string Currency1Code
        {
            get
            {
                return GetStringParam(FiscalDeviseParamOptions.Currency1Code);
            }
            set
            {
                SetStringParam(value.Replace(".", "").Replace(",", ""), FiscalDeviseParamOptions.Currency1Code);
            }
        }

        public string Currency2Code
        {
            get
            {
                return GetStringParam(FiscalDeviseParamOptions.Currency2Code);
            }
            set
            {
                SetStringParam(value.Replace(".", "").Replace(",", ""), FiscalDeviseParamOptions.Currency2Code);
            }
        }

        public string Currency3Code
        {
            get
            {
                return GetStringParam(FiscalDeviseParamOptions.Currency3Code);
            }
            set
            {
                SetStringParam(value.Replace(".", "").Replace(",", ""), FiscalDeviseParamOptions.Currency3Code);
            }
        }

        public string Currency4Code
        {
            get
            {
                return GetStringParam(FiscalDeviseParamOptions.Currency4Code);
            }
            set
            {
                SetStringParam(value.Replace(".", "").Replace(",", ""), FiscalDeviseParamOptions.Currency4Code);
            }
        }

        public string Currency5Code
        {
            get
            {
                return GetStringParam(FiscalDeviseParamOptions.Currency5Code);
            }
            set
            {
                SetStringParam(value.Replace(".", "").Replace(",", ""), FiscalDeviseParamOptions.Currency5Code);
            }
        }

        public double CurrencyBaseMinBanknote
        {
            get
            {
                return GetDecimalParam(FiscalDeviseParamOptions.CurrencyBaseMinBanknote);
            }
            set
            {
                // Values below 1, including negatives and fractions such as 0.5, are written as 0.
                if (value < 1)
                {
                    value = 0;
                }
                SetDecimalParam(value, FiscalDeviseParamOptions.CurrencyBaseMinBanknote);
            }
        }

        public double Currency1MinBanknote
        {
            get
            {
                return GetDecimalParam(FiscalDeviseParamOptions.Currency1MinBanknote);
            }
            set
            {
                if (value < 1)
                {
                    value = 0;
                }
                SetDecimalParam(value, FiscalDeviseParamOptions.Currency1MinBanknote);
            }
        }

        public double Currency2MinBanknote
        {
            get
            {
                return GetDecimalParam(FiscalDeviseParamOptions.Currency2MinBanknote);
            }
            set
            {
                if (value < 1)
                {
                    value = 0;
                }
                SetDecimalParam(value, FiscalDeviseParamOptions.Currency2MinBanknote);
            }
        }


        public double Currency3MinBanknote
        {
            get
            {
                return GetDecimalParam(FiscalDeviseParamOptions.Currency3MinBanknote);
            }
            set
            {
                if (value < 1)
                {
                    value = 0;
                }
                SetDecimalParam(value, FiscalDeviseParamOptions.Currency3MinBanknote);
            }
        }

        public double Currency4MinBanknote
        {
            get
            {
                return GetDecimalParam(FiscalDeviseParamOptions.Currency4MinBanknote);
            }
            set
            {
                if (value < 1)
                {
                    value = 0;
                }
                SetDecimalParam(value, FiscalDeviseParamOptions.Currency4MinBanknote);
            }
        }

        public double Currency5MinBanknote
        {
            get
            {
                return GetDecimalParam(FiscalDeviseParamOptions.Currency5MinBanknote);
            }
            set
            {
                if (value < 1)
                {
                    value = 0;
                }
                SetDecimalParam(value, FiscalDeviseParamOptions.Currency5MinBanknote);
            }
        }

        /// <summary>
        /// The decimal-place properties pass through PrinterHelper conversions on both read and
        /// write rather than using the raw byte.
        /// </summary>
        public byte CurrencyBaseDecimalPlace
        {
            get
            {
                return PrinterHelper.GetDecimalPlaceFromRead(GetByteParam(FiscalDeviseParamOptions.CurrencyBaseDecimalPlace));
            }
            set
            {
                SetByteParam(PrinterHelper.GetDecimalPlaceFromSet(value), FiscalDeviseParamOptions.CurrencyBaseDecimalPlace);
            }
        }

        public byte Currency1DecimalPlace
        {
            get
            {
                return PrinterHelper.GetDecimalPlaceFromRead(GetByteParam(FiscalDeviseParamOptions.Currency1DecimalPlace));
            }
            set
            {
                SetByteParam(PrinterHelper.GetDecimalPlaceFromSet(value), FiscalDeviseParamOptions.Currency1DecimalPlace);
            }
        }

        public byte Currency2DecimalPlace
        {
            get
            {
                return PrinterHelper.GetDecimalPlaceFromRead(GetByteParam(FiscalDeviseParamOptions.Currency2DecimalPlace));
            }
            set
            {
                SetByteParam(PrinterHelper.GetDecimalPlaceFromSet(value), FiscalDeviseParamOptions.Currency2DecimalPlace);
            }
        }

        public byte Currency3DecimalPlace
        {
            get
            {
                return PrinterHelper.GetDecimalPlaceFromRead(GetByteParam(FiscalDeviseParamOptions.Currency3DecimalPlace));
            }
            set
            {
                SetByteParam(PrinterHelper.GetDecimalPlaceFromSet(value), FiscalDeviseParamOptions.Currency3DecimalPlace);
            }
        }

        public byte Currency4DecimalPlace
        {
            get
            {
                return PrinterHelper.GetDecimalPlaceFromRead(GetByteParam(FiscalDeviseParamOptions.Currency4DecimalPlace));
            }
            set
            {
                SetByteParam(PrinterHelper.GetDecimalPlaceFromSet(value), FiscalDeviseParamOptions.Currency4DecimalPlace);
            }
        }

        public byte Currency5DecimalPlace
        {
            get
            {
                return PrinterHelper.GetDecimalPlaceFromRead(GetByteParam(FiscalDeviseParamOptions.Currency5DecimalPlace));
            }
            set
            {
                SetByteParam(PrinterHelper.GetDecimalPlaceFromSet(value), FiscalDeviseParamOptions.Currency5DecimalPlace);
            }
        }

        /// <summary>
        /// Always 1. The setter discards its value and sends nothing to the device.
        /// </summary>
        public double CurrencyBaseRate
        {
            get
            {
                return 1;
            }
            set { }
        }

        public double Currency1Rate
        {
            get
            {
                return GetDecimalParam(FiscalDeviseParamOptions.Currency1Rate);
            }
            set
            {
                SetDecimalParam(value, FiscalDeviseParamOptions.Currency1Rate);
            }
        }

        public double Currency2Rate
        {
            get
            {
                return GetDecimalParam(FiscalDeviseParamOptions.Currency2Rate);
            }
            set
            {
                SetDecimalParam(value, FiscalDeviseParamOptions.Currency2Rate);
            }
        }

        public double Currency3Rate
        {
            get
            {
                return GetDecimalParam(FiscalDeviseParamOptions.Currency3Rate);
            }
            set
            {
                SetDecimalParam(value, FiscalDeviseParamOptions.Currency3Rate);
            }
        }

        public double Currency4Rate
        {
            get
            {
                return GetDecimalParam(FiscalDeviseParamOptions.Currency4Rate);
            }
            set
            {
                SetDecimalParam(value, FiscalDeviseParamOptions.Currency4Rate);
            }
        }

        public double Currency5Rate
        {
            get
            {
                return GetDecimalParam(FiscalDeviseParamOptions.Currency5Rate);
            }
            set
            {
                SetDecimalParam(value, FiscalDeviseParamOptions.Currency5Rate);
            }
        }

        /// <summary>
        /// Each PutIn and PutOut name property uses the option numbered one higher, so
        /// PutIn1CounterName reads and writes PutIn2CounterName and PutOut4CounterName uses
        /// PutOut5CounterName.
        /// </summary>
        public string PutIn1CounterName
        {
            get
            {
                return GetStringParam(FiscalDeviseParamOptions.PutIn2CounterName);
            }
            set
            {
                SetStringParam(value, FiscalDeviseParamOptions.PutIn2CounterName);
            }
        }

        public string PutOut1CounterName
        {
            get
            {
                return GetStringParam(FiscalDeviseParamOptions.PutOut2CounterName);
            }
            set
            {
                SetStringParam(value, FiscalDeviseParamOptions.PutOut2CounterName);
            }
        }

        public string PutIn2CounterName
        {
            get
            {
                return GetStringParam(FiscalDeviseParamOptions.PutIn3CounterName);
            }
            set
            {
                SetStringParam(value, FiscalDeviseParamOptions.PutIn3CounterName);
            }
        }

        public string PutOut2CounterName
        {
            get
            {
                return GetStringParam(FiscalDeviseParamOptions.PutOut3CounterName);
            }
            set
            {
                SetStringParam(value, FiscalDeviseParamOptions.PutOut3CounterName);
            }
        }

        public string PutIn3CounterName
        {
            get
            {
                return GetStringParam(FiscalDeviseParamOptions.PutIn4CounterName);
            }
            set
            {
                SetStringParam(value, FiscalDeviseParamOptions.PutIn4CounterName);
            }
        }

        public string PutOut3CounterName
        {
            get
            {
                return GetStringParam(FiscalDeviseParamOptions.PutOut4CounterName);
            }
            set
            {
                SetStringParam(value, FiscalDeviseParamOptions.PutOut4CounterName);
            }
        }

        public string PutIn4CounterName
        {
            get
            {
                return GetStringParam(FiscalDeviseParamOptions.PutIn5CounterName);
            }
            set
            {
                SetStringParam(value, FiscalDeviseParamOptions.PutIn5CounterName);
            }
        }

        public string PutOut4CounterName
        {
            get
            {
                return GetStringParam(FiscalDeviseParamOptions.PutOut5CounterName);
            }
            set
            {
                SetStringParam(value, FiscalDeviseParamOptions.PutOut5CounterName);
            }
        }

        /// <summary>
        /// Credit1Name to Credit5Name map one-to-one to CounterCredit1 to CounterCredit5.
        /// </summary>
        public string Credit1Name
        {
            get
            {
                return GetStringParam(FiscalDeviseParamOptions.CounterCredit1);
            }
            set
            {
                SetStringParam(value, FiscalDeviseParamOptions.CounterCredit1);
            }
        }

        public string Credit2Name
        {
            get
            {
                return GetStringParam(FiscalDeviseParamOptions.CounterCredit2);
            }
            set
            {
                SetStringParam(value, FiscalDeviseParamOptions.CounterCredit2);
            }
        }

        public string Credit3Name
        {
            get
            {
                return GetStringParam(FiscalDeviseParamOptions.CounterCredit3);
            }
            set
            {
                SetStringParam(value, FiscalDeviseParamOptions.CounterCredit3);
            }
        }

        public string Credit4Name
        {
            get
            {
                return GetStringParam(FiscalDeviseParamOptions.CounterCredit4);
            }
            set
            {
                SetStringParam(value, FiscalDeviseParamOptions.CounterCredit4);
            }
        }

        public string Credit5Name
        {
            get
            {
                return GetStringParam(FiscalDeviseParamOptions.CounterCredit5);
            }
            set
            {
                SetStringParam(value, FiscalDeviseParamOptions.CounterCredit5);
            }
        }

        /// <summary>
        /// The tax rates are decimal parameters, formatted on write the same way as amounts.
        /// </summary>
        public double TaxRate1
        {
            get
            {
                return GetDecimalParam(FiscalDeviseParamOptions.TaxRate1);
            }
            set
            {
                SetDecimalParam(value, FiscalDeviseParamOptions.TaxRate1);
            }
        }

        public double TaxRate2
        {
            get
            {
                return GetDecimalParam(FiscalDeviseParamOptions.TaxRate2);
            }
            set
            {
                SetDecimalParam(value, FiscalDeviseParamOptions.TaxRate2);
            }
        }

        public double TaxRate3
        {
            get
            {
                return GetDecimalParam(FiscalDeviseParamOptions.TaxRate3);
            }
            set
            {
                SetDecimalParam(value, FiscalDeviseParamOptions.TaxRate3);
            }
        }

        public double TaxRate4
        {
            get
            {
                return GetDecimalParam(FiscalDeviseParamOptions.TaxRate4);
            }
            set
            {
                SetDecimalParam(value, FiscalDeviseParamOptions.TaxRate4);
            }
        }

        public double TaxRate5
        {
            get
            {
                return GetDecimalParam(FiscalDeviseParamOptions.TaxRate5);
            }
            set
            {
                SetDecimalParam(value, FiscalDeviseParamOptions.TaxRate5);
            }
        }

        /// <summary>
        /// Header and footer setters pass the text through ReplaceHeaderLine, whose rewriting
        /// depends on the PrinterType given to Connect. The getters return the stored text
        /// unchanged.
        /// </summary>
        public string HeaderLine1
        {
            get
            {
                return GetStringParam(FiscalDeviseParamOptions.HeaderLine1);
            }
            set
            {
                SetStringParam(ReplaceHeaderLine(value), FiscalDeviseParamOptions.HeaderLine1);
            }
        }

        public string HeaderLine2
        {
            get
            {
                return GetStringParam(FiscalDeviseParamOptions.HeaderLine2);
            }
            set
            {
                SetStringParam(ReplaceHeaderLine(value), FiscalDeviseParamOptions.HeaderLine2);
            }
        }

        public string HeaderLine3
        {
            get
            {
                return GetStringParam(FiscalDeviseParamOptions.HeaderLine3);
            }
            set
            {
                SetStringParam(ReplaceHeaderLine(value), FiscalDeviseParamOptions.HeaderLine3);
            }
        }

        public string HeaderLine4
        {
            get
            {
                return GetStringParam(FiscalDeviseParamOptions.HeaderLine4);
            }
            set
            {
                SetStringParam(ReplaceHeaderLine(value), FiscalDeviseParamOptions.HeaderLine4);
            }
        }

        public string HeaderLine5
        {
            get
            {
                return GetStringParam(FiscalDeviseParamOptions.HeaderLine5);
            }
            set
            {
                SetStringParam(ReplaceHeaderLine(value), FiscalDeviseParamOptions.HeaderLine5);
            }
        }

        public string HeaderLine6
        {
            get
            {
                return GetStringParam(FiscalDeviseParamOptions.HeaderLine6);
            }
            set
            {
                SetStringParam(ReplaceHeaderLine(value), FiscalDeviseParamOptions.HeaderLine6);
            }
        }

        /// <summary>
        /// Footer lines are stored in the PublicityMessage options and get the same prefix
        /// rewriting as the header lines.
        /// </summary>
        public string FooterLine1
        {
            get
            {
                return GetStringParam(FiscalDeviseParamOptions.PublicityMessage1);
            }
            set
            {
                SetStringParam(ReplaceHeaderLine(value), FiscalDeviseParamOptions.PublicityMessage1);
            }
        }

        public string FooterLine2
        {
            get
            {
                return GetStringParam(FiscalDeviseParamOptions.PublicityMessage2);
            }
            set
            {
                SetStringParam(ReplaceHeaderLine(value), FiscalDeviseParamOptions.PublicityMessage2);
            }
        }

        public string FooterLine3
        {
            get
            {
                return GetStringParam(FiscalDeviseParamOptions.PublicityMessage3);
            }
            set
            {
                SetStringParam(ReplaceHeaderLine(value), FiscalDeviseParamOptions.PublicityMessage3);
            }
        }

        public string FooterLine4
        {
            get
            {
                return GetStringParam(FiscalDeviseParamOptions.PublicityMessage4);
            }
            set
            {
                SetStringParam(ReplaceHeaderLine(value), FiscalDeviseParamOptions.PublicityMessage4);
            }
        }

        /// <summary>
        /// AddCounterName1 to AddCounterName20 map one-to-one to Counter1 to Counter20.
        /// </summary>
        public string AddCounterName1
        {
            get
            {
                return GetStringParam(FiscalDeviseParamOptions.Counter1);
            }
            set
            {
                SetStringParam(value, FiscalDeviseParamOptions.Counter1);
            }
        }

        public string AddCounterName2
        {
            get
            {
                return GetStringParam(FiscalDeviseParamOptions.Counter2);
            }
            set
            {
                SetStringParam(value, FiscalDeviseParamOptions.Counter2);
            }
        }

        public string AddCounterName3
        {
            get
            {
                return GetStringParam(FiscalDeviseParamOptions.Counter3);
            }
            set
            {
                SetStringParam(value, FiscalDeviseParamOptions.Counter3);
            }
        }

        public string AddCounterName4
        {
            get
            {
                return GetStringParam(FiscalDeviseParamOptions.Counter4);
            }
            set
            {
                SetStringParam(value, FiscalDeviseParamOptions.Counter4);
            }
        }

        public string AddCounterName5
        {
            get
            {
                return GetStringParam(FiscalDeviseParamOptions.Counter5);
            }
            set
            {
                SetStringParam(value, FiscalDeviseParamOptions.Counter5);
            }
        }

        public string AddCounterName6
        {
            get
            {
                return GetStringParam(FiscalDeviseParamOptions.Counter6);
            }
            set
            {
                SetStringParam(value, FiscalDeviseParamOptions.Counter6);
            }
        }

        public string AddCounterName7
        {
            get
            {
                return GetStringParam(FiscalDeviseParamOptions.Counter7);
            }
            set
            {
                SetStringParam(value, FiscalDeviseParamOptions.Counter7);
            }
        }

        public string AddCounterName8
        {
            get
            {
                return GetStringParam(FiscalDeviseParamOptions.Counter8);
            }
            set
            {
                SetStringParam(value, FiscalDeviseParamOptions.Counter8);
            }
        }

        public string AddCounterName9
        {
            get
            {
                return GetStringParam(FiscalDeviseParamOptions.Counter9);
            }
            set
            {
                SetStringParam(value, FiscalDeviseParamOptions.Counter9);
            }
        }

        public string AddCounterName10
        {
            get
            {
                return GetStringParam(FiscalDeviseParamOptions.Counter10);
            }
            set
            {
                SetStringParam(value, FiscalDeviseParamOptions.Counter10);
            }
        }

        public string AddCounterName11
        {
            get
            {
                return GetStringParam(FiscalDeviseParamOptions.Counter11);
            }
            set
            {
                SetStringParam(value, FiscalDeviseParamOptions.Counter11);
            }
        }

        public string AddCounterName12
        {
            get
            {
                return GetStringParam(FiscalDeviseParamOptions.Counter12);
            }
            set
            {
                SetStringParam(value, FiscalDeviseParamOptions.Counter12);
            }
        }

        public string AddCounterName13
        {
            get
            {
                return GetStringParam(FiscalDeviseParamOptions.Counter13);
            }
            set
            {
                SetStringParam(value, FiscalDeviseParamOptions.Counter13);
            }
        }

        public string AddCounterName14
        {
            get
            {
                return GetStringParam(FiscalDeviseParamOptions.Counter14);
            }
            set
            {
                SetStringParam(value, FiscalDeviseParamOptions.Counter14);
            }
        }

        public string AddCounterName15
        {
            get
            {
                return GetStringParam(FiscalDeviseParamOptions.Counter15);
            }
            set
            {
                SetStringParam(value, FiscalDeviseParamOptions.Counter15);
            }
        }

        public string AddCounterName16
        {
            get
            {
                return GetStringParam(FiscalDeviseParamOptions.Counter16);
            }
            set
            {
                SetStringParam(value, FiscalDeviseParamOptions.Counter16);
            }
        }

        public string AddCounterName17
        {
            get
            {
                return GetStringParam(FiscalDeviseParamOptions.Counter17);
            }
            set
            {
                SetStringParam(value, FiscalDeviseParamOptions.Counter17);
            }
        }

        public string AddCounterName18
        {
            get
            {
                return GetStringParam(FiscalDeviseParamOptions.Counter18);
            }
            set
            {
                SetStringParam(value, FiscalDeviseParamOptions.Counter18);
            }
        }

        public string AddCounterName19
        {
            get
            {
                return GetStringParam(FiscalDeviseParamOptions.Counter19);
            }
            set
            {
                SetStringParam(value, FiscalDeviseParamOptions.Counter19);
            }
        }

        public string AddCounterName20
        {
            get
            {
                return GetStringParam(FiscalDeviseParamOptions.Counter20);
            }
            set
            {
                SetStringParam(value, FiscalDeviseParamOptions.Counter20);
            }
        }

        /// <summary>
        /// Sends Fp. Any failure, including a device error, is rethrown as
        /// PriviviaPrinterDoesNotRespond.
        /// </summary>
        public void EndOrder()
        {
            try
            {
                lock (_sync)
                {
                    var argument = new WriteArgument
                        {
                            Command = Commands.Fp
                        };

                    WriteCommand(argument);
                    ReadCommand();
                }
            }
            catch (Exception exc)
            {
                throw new PriviviaPrinterDoesNotRespond(exc.Message, exc);
            }
        }

        /// <summary>
        /// Sends OO with the encoded type, the sum and two fixed '0' fields, each followed by 0x1C.
        /// Only CancelOrder also appends orderNum, tableNum and placeNum, so those arguments are
        /// ignored for other types. Empty strings still produce their separators.
        /// </summary>
        public void OrderOperation(OrderOperationType type, double sum, string orderNum = "", string tableNum = "",
            string placeNum = "")
        {
            lock (_sync)
            {
                if (type != OrderOperationType.CancelOrder)
                {
                    var typeTransfa = PrinterHelper.Bytetobyte3((byte) type);
                    var sumFormat = sum.ToString("0.##################").Replace(",", ".");
                    // The employee and guest fields are always sent as '0'.
                    const string employeeId = "0";
                    const string numberOfGuests = "0";

                    var argument = new WriteArgument
                        {
                            Command = Commands.OO,
                            Data = new byte[typeTransfa.Length + 1 + sumFormat.Length + 1 + employeeId.Length + 1 + numberOfGuests.Length + 1]
                        };

                    System.Buffer.BlockCopy(typeTransfa, 0, argument.Data, 0, typeTransfa.Length);
                    argument.Data[typeTransfa.Length] = 0x1C;

                    System.Buffer.BlockCopy(EncodingAscii.GetBytes(sumFormat), 0, argument.Data, typeTransfa.Length + 1, sumFormat.Length);
                    argument.Data[typeTransfa.Length + 1 + sumFormat.Length] = 0x1C;

                    System.Buffer.BlockCopy(EncodingAscii.GetBytes(employeeId), 0, argument.Data, typeTransfa.Length + 1 + sumFormat.Length + 1, employeeId.Length);
                    argument.Data[typeTransfa.Length + 1 + sumFormat.Length + 1 + employeeId.Length] = 0x1C;

                    System.Buffer.BlockCopy(EncodingAscii.GetBytes(numberOfGuests), 0, argument.Data,
                        typeTransfa.Length + 1 + sumFormat.Length + 1 + employeeId.Length + 1, numberOfGuests.Length);
                    argument.Data[typeTransfa.Length + 1 + sumFormat.Length + 1 + employeeId.Length + 1 + numberOfGuests.Length] = 0x1C;

                    WriteCommand(argument);
                    ReadCommand();
                }
                else
                {
                    // The first four fields are built exactly as in the branch above; the three
                    // order fields follow at offsets that add each previous length and separator.
                    var typeTransfa = PrinterHelper.Bytetobyte3((byte)type);
                    var sumFormat = sum.ToString("0.##################").Replace(",", ".");
                    const string employeeId = "0";
                    const string numberOfGuests = "0";

                    var argument = new WriteArgument
                    {
                        Command = Commands.OO,
                        Data = new byte[typeTransfa.Length + 1 + sumFormat.Length + 1 + 
                                        employeeId.Length + 1 + numberOfGuests.Length + 1 +
                                        orderNum.Length + 1 + tableNum.Length + 1 + placeNum.Length + 1]
                    };

                    System.Buffer.BlockCopy(typeTransfa, 0, argument.Data, 0, typeTransfa.Length);
                    argument.Data[typeTransfa.Length] = 0x1C;

                    System.Buffer.BlockCopy(EncodingAscii.GetBytes(sumFormat), 0, argument.Data, typeTransfa.Length + 1, sumFormat.Length);
                    argument.Data[typeTransfa.Length + 1 + sumFormat.Length] = 0x1C;

                    System.Buffer.BlockCopy(EncodingAscii.GetBytes(employeeId), 0, argument.Data, typeTransfa.Length + 1 + sumFormat.Length + 1, employeeId.Length);
                    argument.Data[typeTransfa.Length + 1 + sumFormat.Length + 1 + employeeId.Length] = 0x1C;

                    System.Buffer.BlockCopy(EncodingAscii.GetBytes(numberOfGuests), 0, argument.Data,
                        typeTransfa.Length + 1 + sumFormat.Length + 1 + employeeId.Length + 1, numberOfGuests.Length);
                    argument.Data[typeTransfa.Length + 1 + sumFormat.Length + 1 + employeeId.Length + 1 + numberOfGuests.Length] = 0x1C;

                    System.Buffer.BlockCopy(EncodingAscii.GetBytes(orderNum), 0, argument.Data,
                        typeTransfa.Length + 1 + sumFormat.Length + 1 + employeeId.Length + 1 + numberOfGuests.Length + 1,
                        orderNum.Length);
                    argument.Data[typeTransfa.Length + 1 + sumFormat.Length + 1 + employeeId.Length + 1 + numberOfGuests.Length + 1 + orderNum.Length] = 0x1C;

                    System.Buffer.BlockCopy(EncodingAscii.GetBytes(tableNum), 0, argument.Data,
                        typeTransfa.Length + 1 + sumFormat.Length + 1 + employeeId.Length + 1 + numberOfGuests.Length + 1 +
                        orderNum.Length + 1, tableNum.Length);
                    argument.Data[typeTransfa.Length + 1 + sumFormat.Length + 1 + employeeId.Length + 1 + numberOfGuests.Length + 1 + orderNum.Length + 1 + tableNum.Length] = 0x1C;

                    System.Buffer.BlockCopy(EncodingAscii.GetBytes(placeNum), 0, argument.Data,
                        typeTransfa.Length + 1 + sumFormat.Length + 1 + employeeId.Length + 1 + numberOfGuests.Length + 1 +
                        orderNum.Length + 1 + tableNum.Length + 1, placeNum.Length);
                    argument.Data[typeTransfa.Length + 1 + sumFormat.Length + 1 + employeeId.Length + 1 + numberOfGuests.Length + 1 + orderNum.Length + 1 + tableNum.Length + 1 + placeNum.Length] = 0x1C;

                    WriteCommand(argument);
                    ReadCommand();
                }

            }
        }

        /// <summary>
        /// Delegates with empty order, table and place fields.
        /// </summary>
        public void BeginReceipt(ReceiptType type, int receiptNumber = 0, string unc = "")
        {
            BeginReceiptRestaurant(type, string.Empty, string.Empty, string.Empty, receiptNumber, unc);
        }

        /// <summary>
        /// Opens a receipt with Fs after clearing the queued payments and the paper-error flag.
        /// PreCheck and Check send codes 3 and 4 plus the order, table and place fields. Other
        /// types send their own code, and Nulabel also sends receiptNumber. A non-empty unc is
        /// printed as a text line afterwards, except for PreCheck.
        /// </summary>
        public void BeginReceiptRestaurant(ReceiptType type, string orderNum, string tableNum, string placeNum, int receiptNumber = 0, string unc = "")
        {
            var unique = string.Empty;
            if (!string.IsNullOrEmpty(unc))
            {
                // Checked against the non-fiscal width before anything is sent. With a width of
                // 40, unc may be at most 35 characters, because the prefix takes five.
                unique = "УНЧ: " + unc;
                if (unique.Length > MaxWidthPrintingLineNoFiscal)
                {
                    throw new PriviviaPrinterException("Уникальный номер чека превышает допустимое значение");
                }
            }

            lock (_syncPaperError)
            {
                // Cleared before the receipt opens, so EndReceipt reports only paper errors
                // signalled after this point.
                _isPaperError = false;
            }

            lock (_sync)
            {
                if (ReceiptType.PreCheck == type)
                {
                    // Any payments queued before the receipt opens are discarded here and in the
                    // other two branches.
                    ClearPayment();
                    var typeTransfa = PrinterHelper.Bytetobyte3(3);

                    var argument = new WriteArgument
                    {
                        Command = Commands.Fs,
                        Data = new byte[typeTransfa.Length + 1 + orderNum.Length + 1 + tableNum.Length + 1 + placeNum.Length + 1]
                    };

                    System.Buffer.BlockCopy(typeTransfa, 0, argument.Data, 0, typeTransfa.Length);
                    argument.Data[typeTransfa.Length] = 0x1C;

                    System.Buffer.BlockCopy(EncodingAscii.GetBytes(orderNum), 0, argument.Data,
                        typeTransfa.Length + 1, orderNum.Length);
                    argument.Data[typeTransfa.Length + 1 + orderNum.Length] = 0x1C;

                    System.Buffer.BlockCopy(EncodingAscii.GetBytes(tableNum), 0, argument.Data,
                        typeTransfa.Length + 1 + orderNum.Length + 1, tableNum.Length);
                    argument.Data[typeTransfa.Length + 1 + orderNum.Length + 1 + tableNum.Length] = 0x1C;

                    System.Buffer.BlockCopy(EncodingAscii.GetBytes(placeNum), 0, argument.Data,
                        typeTransfa.Length + 1 + orderNum.Length + 1 + tableNum.Length + 1, placeNum.Length);
                    argument.Data[typeTransfa.Length + 1 + orderNum.Length + 1 + tableNum.Length + 1 + placeNum.Length] = 0x1C;

                    WriteCommand(argument);
                    ReadCommand();
                }
                else if (ReceiptType.Check == type)
                {
                    ClearPayment();
                    var typeTransfa = PrinterHelper.Bytetobyte3(4);

                    var argument = new WriteArgument
                    {
                        Command = Commands.Fs,
                        Data = new byte[typeTransfa.Length + 1 + orderNum.Length + 1 + tableNum.Length + 1 + placeNum.Length + 1]
                    };

                    System.Buffer.BlockCopy(typeTransfa, 0, argument.Data, 0, typeTransfa.Length);
                    argument.Data[typeTransfa.Length] = 0x1C;

                    System.Buffer.BlockCopy(EncodingAscii.GetBytes(orderNum), 0, argument.Data,
                        typeTransfa.Length + 1, orderNum.Length);
                    argument.Data[typeTransfa.Length + 1 + orderNum.Length] = 0x1C;

                    System.Buffer.BlockCopy(EncodingAscii.GetBytes(tableNum), 0, argument.Data,
                        typeTransfa.Length + 1 + orderNum.Length + 1, tableNum.Length);
                    argument.Data[typeTransfa.Length + 1 + orderNum.Length + 1 + tableNum.Length] = 0x1C;

                    System.Buffer.BlockCopy(EncodingAscii.GetBytes(placeNum), 0, argument.Data,
                        typeTransfa.Length + 1 + orderNum.Length + 1 + tableNum.Length + 1, placeNum.Length);
                    argument.Data[typeTransfa.Length + 1 + orderNum.Length + 1 + tableNum.Length + 1 + placeNum.Length] = 0x1C;

                    WriteCommand(argument);
                    ReadCommand();
                }
                else
                {
                    ClearPayment();
                    // The receipt type's numeric value is sent as the code; there are no order
                    // fields in this branch.
                    var typeTransfa = PrinterHelper.Bytetobyte3((byte)type);

                    var numberReceipt = receiptNumber.ToString("0");

                    var argument = new WriteArgument
                    {
                        Command = Commands.Fs,
                        Data = new byte[typeTransfa.Length + 1 + (type == ReceiptType.Nulabel ? numberReceipt.Length + 1 : 0)]
                    };

                    System.Buffer.BlockCopy(typeTransfa, 0, argument.Data, 0, typeTransfa.Length);
                    argument.Data[typeTransfa.Length] = 0x1C;

                    // Only Nulabel adds the receipt number and its separator, matching the extra
                    // length reserved above.
                    if (type == ReceiptType.Nulabel)
                    {
                        System.Buffer.BlockCopy(EncodingAscii.GetBytes(numberReceipt), 0, argument.Data, typeTransfa.Length + 1, numberReceipt.Length);
                        argument.Data[typeTransfa.Length + 1 + numberReceipt.Length] = 0x1C;
                    }

                    WriteCommand(argument);
                    ReadCommand();
                }
            }

            // Printed after the lock is released, through PrintText, which takes the lock again.
            // FindReceipt searches for this exact 'УНЧ: ' prefix.
            if (!String.IsNullOrEmpty(unique) && type != ReceiptType.PreCheck)
            {
                PrintText(unique);
            }
        }

        /// <summary>
        /// Sends Ns with option 2.
        /// </summary>
        public void OpenRestaurantWorkDay()
        {
            lock (_sync)
            {
                var typeTransfa = PrinterHelper.Bytetobyte3(2);

                var argument = new WriteArgument
                {
                    Command = Commands.Ns,
                    Data = new byte[typeTransfa.Length + 1]
                };

                System.Buffer.BlockCopy(typeTransfa, 0, argument.Data, 0, typeTransfa.Length);
                argument.Data[typeTransfa.Length] = 0x1C;

                WriteCommand(argument);
                ReadCommand();
            }
        }

        /// <summary>
        /// Applies the same SKNO work-day check as OpenWorkDayNotControlScno, then sends Ns with
        /// option 3.
        /// </summary>
        public void OpenRestaurantWorkDayNotControlScno()
        {
            if ((Status.StatusSkno & StatusSkno.IsOpenWorkDay) == 0)
            {
                throw new PriviviaPrinterException("Смена в СКНО не открыта!");
            }

            lock (_sync)
            {
                var byteNoce = PrinterHelper.Bytetobyte3(3);

                var argument = new WriteArgument
                {
                    Command = Commands.Ns,
                    Data = new byte[byteNoce.Length + 1]
                };

                System.Buffer.BlockCopy(byteNoce, 0, argument.Data, 0, byteNoce.Length);
                argument.Data[byteNoce.Length] = 0x1C;

                WriteCommand(argument);
                ReadCommand();
            }
        }

        /// <summary>
        /// Runs on the thread that raised ShowPaperError, which is the thread reading the port.
        /// </summary>
        private void OnShowPaperError(object sender, EventArgs e)
        {
            lock (_syncPaperError)
            {
                _isPaperError = true;
            }
        }

        /// <summary>
        /// Frames and sends one command: 0x02, the first two bytes of the encoded command, 0x1C,
        /// the data, two checksum bytes and 0x03. The frame is therefore always the data length
        /// plus 7 bytes. Pending input is drained by ClearPort first, and write failures become
        /// PriviviaPrinterException.
        /// </summary>
        private void WriteCommand(WriteArgument argument)
        {
            int lenData = 0;
            if (argument.Data != null)
            {
                lenData = argument.Data.Length;
            }
            var buf = new byte[lenData + 7];
            buf[0] = 0x02;
            // Only the first two bytes of the encoded command are used.
            var cmd = PrinterHelper.Bytetobyte3((byte)argument.Command);
            buf[1] = cmd[0];
            buf[2] = cmd[1];
            buf[3] = 0x1C;
            short i = 4;

            if (argument.Data != null)
            {
                foreach (var t in argument.Data)
                {
                    buf[i] = t;
                    i++;
                }
            }

            // The checksum comes from PrinterHelper.GetCrc starting at offset 1, so the leading
            // 0x02 is excluded. ReadCommand checks replies with the same helper and converts the
            // two bytes back with Byte2TobyteLrc.
            var lrc = PrinterHelper.Bytetobyte2Lrc(PrinterHelper.GetCrc(buf, 1, i));

            buf[i] = lrc[0];
            buf[i + 1] = lrc[1];
            buf[i + 2] = 0x03;

            try
            {
                // Draining right before the write discards bytes left over from earlier exchanges,
                // so the next read starts on fresh input.
                ClearPort();
                _port.Write(buf, 0, buf.Length);
            }
            catch (Exception ex)
            {
                throw new PriviviaPrinterException(CultureString.NotWriteResult, ex);
            }
        }

        /// <summary>
        /// Discards pending input. If the first or last byte read is 0x16 or 0x18, it keeps reading
        /// one byte at a time until the line is silent long enough. ShowPaperError and ShowSyn are
        /// raised at most once each, and their end events fire in the finally block.
        /// </summary>
        private void ClearPort()
        {
            var isShowPaperError = false;
            var isShowSyn = false;

            try
            {
                var countRead = _port.BytesToRead;
                if (countRead > 0)
                {
                    var array = new byte[countRead];
                    _port.Read(array, 0, countRead);
                    if (array[0] == 0x16 || array[0] == 0x18 || array[countRead - 1] == 0x16 || array[countRead - 1] == 0x18)
                    {
                        while (true)
                        {
                            // The 40 × 100 ms wait restarts for every byte, so draining ends only
                            // after four seconds with no input.
                            var attempt = 40;
                            while (_port.BytesToRead <= 0 && attempt > 0)
                            {
                                Thread.Sleep(100);
                                attempt--;
                            }

                            if (_port.BytesToRead <= 0)
                            {
                                break;
                            }

                            // Bytes other than 0x16 and 0x18 read in this loop are discarded.
                            var numErr = (byte) _port.ReadByte();

                            if (numErr == 0x18)
                            {
                                if (!isShowPaperError)
                                {
                                    ShowPaperError?.Invoke(null, EventArgs.Empty);
                                    isShowPaperError = true;
                                }
                            }
                            else if (numErr == 0x16)
                            {
                                if (!isShowSyn)
                                {
                                    ShowSyn?.Invoke(null, EventArgs.Empty);
                                    isShowSyn = true;
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                if (isShowPaperError)
                {
                    EndShowPaperError?.Invoke(null, EventArgs.Empty);
                }
                if (isShowSyn)
                {
                    EndShowSyn?.Invoke(null, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Reads one reply frame and returns its payload. The error code sits at offset 4 and is
        /// one byte when offset 5 holds 0x1C, otherwise two. isReset makes a missing or malformed
        /// frame return an empty result. isReadError skips error handling, which ExtendedErrorCode
        /// needs because the error handling here calls ExtendedErrorCode itself.
        /// </summary>
        private ReadArgument ReadCommand(bool isReset = false, bool isReadError = false)
        {
            var bytes = BytesToRead(isReset);

            // Any reply that is empty or not bounded by 0x02 and 0x03 is rejected as corrupted
            // unless in reset mode.
            if (bytes.Length == 0 || bytes[0] != 0x02 || bytes[bytes.Length - 1] != 0x03)
            {
                if (isReset)
                {
                    return new ReadArgument();
                }
                throw new PriviviaPrinterException(CultureString.CorruptedPacketData);
            }

            var numErr = PrinterHelper.Byte3Tobyte(bytes[5] == 0x1C ? new[] { bytes[4] } : new[] { bytes[4], bytes[5] });

            if (numErr != 0x00 && !isReadError)
            {
                if (numErr > Byte.Parse(CultureString.CountError))
                {
                    throw new PriviviaPrinterException(CultureString.UnknownError);
                }
                // Code 0x23 is not raised. It is turned into 0 below, and the frame is processed
                // as a success.
                if (numErr != 0x23)
                {
                    var errStr = GetError(numErr);
                    // Code 0x20 raises SknoError and then queries the extended error block, which
                    // sends another command on the same port. Only SKNO sub-codes 1 and 8 are
                    // raised as PriviviaPrinterDoesNotRespond; every other sub-code falls through to
                    // an ordinary PriviviaPrinterException.
                    if (numErr == 0x20)
                    {
                        SknoError?.Invoke(null, EventArgs.Empty);
                        var sknoErrorCode = ExtendedErrorCode.SknoErrorCode;
                        if (sknoErrorCode == 0x01 || sknoErrorCode == 0x08)
                        {
                            throw new PriviviaPrinterDoesNotRespond(errStr) { SknoError = (int)sknoErrorCode, PrinterError = (int)numErr };
                        }
                    }
                    throw new PriviviaPrinterException(errStr) { PrinterError = (int)numErr };
                }

                numErr = 0x00;
            }


            // The checksum is verified only after the error code, so a damaged frame that carries
            // an error code reports the device error rather than corruption.
            if (PrinterHelper.GetCrc(bytes, 1, bytes.Length - 3) != PrinterHelper.Byte2TobyteLrc(new[] { bytes[bytes.Length - 3], bytes[bytes.Length - 2] }))
            {
                throw new PriviviaPrinterDoesNotRespond(CultureString.CorruptedPacketData);
            }

            // в массиве осталась только информация из квитанции (без CRC и Ошибок)

            var result = new ReadArgument();

            // The header is 0x02, two command bytes, 0x1C, the error code and 0x1C, which is 6 or
            // 7 bytes; the trailer is two checksum bytes and 0x03. The payload is therefore the
            // length minus 9 or minus 10. A 15-byte frame with a one-byte code gives 6 bytes from
            // offset 6, the last being 0x1C. Frames of 10 bytes or fewer get no payload.
            if (bytes.Length > 10)
            {
                result.Data = new byte[(bytes.Length) - (bytes[5] == 0x1C ? 9 : 10)];

                System.Buffer.BlockCopy(bytes, bytes[5] == 0x1C ? 6 : 7, result.Data, 0, bytes.Length - (bytes[5] == 0x1C ? 9 : 10));
            }

            // For code 0x23 this records 0, so callers cannot tell it apart from success.
            result.Error = (byte)numErr;

            return result;
        }

        /// <summary>
        /// Builds the message from resource ErrorN, falling back to UnknownError, and appends the
        /// SKNO, SD card and FM texts when they are non-empty. Each call queries the extended error
        /// block from the device.
        /// </summary>
        private string GetError(byte numErr)
        {
            var option = ExtendedErrorCode;
            // The SKNO text is kept only for code 0x20; the SD card and FM texts are appended for
            // any code.
            if (numErr != 0x20)
            {
                option.SknoError = String.Empty;
                option.SknoErrorCode = 0;
            }

            var rm = new ResourceManager("FenvaVio.Helper.CultureString", GetType().Assembly);

            return string.Format("{0}{1}{2}{3}", string.IsNullOrEmpty((string)rm.GetObject("Error" + numErr.ToString())) ? CultureString.UnknownError : rm.GetObject("Error" + numErr.ToString()),
                string.IsNullOrEmpty(option.SknoError) ? String.Empty : " " + option.SknoError,
                string.IsNullOrEmpty(option.SdCardError) ? String.Empty : " " + option.SdCardError,
                string.IsNullOrEmpty(option.FmError) ? String.Empty : " " + option.FmError);
        }
        
        /// <summary>
        /// Returns an empty string when the SdErrorN resource key is missing.
        /// </summary>
        private string GetSdError(byte numErr)
        {
            return (string)new ResourceManager("FenvaVio.Helper.CultureString", GetType().Assembly).GetObject("SdError" + numErr.ToString()) ?? String.Empty;
        }

        /// <summary>
        /// Returns an empty string when the SknoErrorN resource key is missing.
        /// </summary>
        private string GetSknoError(byte numErr)
        {
            return (string)new ResourceManager("FenvaVio.Helper.CultureString", GetType().Assembly).GetObject("SknoError" + numErr.ToString()) ?? String.Empty;
        }

        /// <summary>
        /// Returns an empty string when the FMErrorN resource key is missing.
        /// </summary>
        private string GetFmError(byte numErr)
        {
            return (string)new ResourceManager("FenvaVio.Helper.CultureString", GetType().Assembly).GetObject("FMError" + numErr.ToString()) ?? String.Empty;
        }

        /// <summary>
        /// Collects one frame from 0x02 to 0x03 and ignores bytes before the 0x02. The values 0x06,
        /// 0x15, 0x16 and 0x18 are never stored, even mid-frame. Each one raises its notification
        /// when needed, waits up to 21 × 100 ms for more input and refills the time budget.
        /// Exceptions become PriviviaPrinterDoesNotRespond.
        /// </summary>
        private byte[] BytesToRead(bool isReset)
        {
            // In reset mode the budget is 100 instead of _timeOutReadToByte * 1000.
            var countRead = _timeOutReadToByte*1000;
            if (isReset)
            {
                countRead = 100;
            }

            var buffer = new List<byte>();

            var countNoData = 0;

            var isShowPaperError = false;

            var countShowSyn = 0;

            var isShowSyn = false;

            try
            {
                while (countRead > 0)
                {
                    countNoData++;
                    if (_port.BytesToRead > 0)
                    {
                        var val = (byte)_port.ReadByte();

                        if (val == 0x16 || val == 0x15 || val == 0x06 || val == 0x18)
                        {
                            if (val == 0x18)
                            {
                                if (!isShowPaperError)
                                {
                                    ShowPaperError?.Invoke(null, EventArgs.Empty);
                                    isShowPaperError = true;
                                }
                            }
                            else if (val == 0x16)
                            {
                                // ShowSyn fires only on the fourth 0x16 of this read.
                                countShowSyn ++;
                                if (!isShowSyn && countShowSyn > 3)
                                {
                                    ShowSyn?.Invoke(null, EventArgs.Empty);
                                    isShowSyn = true;
                                }
                            }

                            var attempt = 21;
                            while (_port.BytesToRead <= 0 && attempt > 0)
                            {
                                Thread.Sleep(100);
                                attempt--;
                            }
                            
                            // Only these control bytes refill the budget; ordinary bytes are read
                            // without sleeping, so they barely consume it.
                            countRead = _timeOutReadToByte * 1000;
                            continue;
                        }

                        // The first ordinary byte ends any notification currently shown.
                        if (isShowPaperError)
                        {
                            EndShowPaperError?.Invoke(null, EventArgs.Empty);
                            isShowPaperError = false;
                        }

                        if (isShowSyn)
                        {
                            EndShowSyn?.Invoke(null, EventArgs.Empty);
                            isShowSyn = false;
                        }
                        
                        // Bytes before the first 0x02 are dropped. Once collection has started,
                        // every byte up to and including 0x03 is kept.
                        if (buffer.Count > 0 || (buffer.Count == 0 && val == 0x02))
                        {
                            buffer.Add(val);
                        }
                        
                        if (buffer.Count <= 0 || val != 0x03)
                        {
                            continue;
                        }

                        break;
                    }

                    // During the first 100 idle polls, or once a frame has started, the loop
                    // sleeps 1 ms and spends 1 unit of budget. Later idle polls sleep 100 ms and
                    // spend 100, so the total wait stays close to the budget in milliseconds.
                    Thread.Sleep(buffer.Count > 0 || countNoData < 100 ? 1 : 100);

                    countRead -= buffer.Count > 0 || countNoData < 100 ? 1 : 100;

                    if (isShowPaperError)
                    {
                        EndShowPaperError?.Invoke(null, EventArgs.Empty);
                        isShowPaperError = false;
                    }

                    if (isShowSyn)
                    {
                        EndShowSyn?.Invoke(null, EventArgs.Empty);
                        isShowSyn = false;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new PriviviaPrinterDoesNotRespond(ex.Message, ex);
            }
            finally
            {
                if (isShowPaperError)
                {
                    EndShowPaperError?.Invoke(null, EventArgs.Empty);
                }

                if (isShowSyn)
                {
                    EndShowSyn?.Invoke(null, EventArgs.Empty);
                }
            }

            if (buffer.Count == 5 && buffer[0] == 129 && buffer[1] == 68 && buffer[2] == 132 && buffer[3] == 130 && buffer[4] == 36)
            {
                throw new PriviviaPrinterException(CultureString.SpeedRs232NotCorrect);
            }

            // Outside reset mode, silence until the budget runs out is reported as no response
            // rather than as a corrupted packet.
            if (!isReset && buffer.Count == 0)
            {
                throw new PriviviaPrinterDoesNotRespond(CultureString.NotReadCountBytes);
            }

            return buffer.ToArray();
        }

        /// <summary>
        /// Sends Pr with the encoded option and the string, each followed by 0x1C. The string is
        /// sent as given, with no length checks.
        /// </summary>
        private void SetStringParam(string str, FiscalDeviseParamOptions option)
        {
            lock (_sync)
            {
                var byteNoce = PrinterHelper.Bytetobyte3((byte)option);
                var argument = new WriteArgument
                {
                    Command = Commands.Pr,
                    Data = new byte[str.Length + byteNoce.Length + 2]
                };

                System.Buffer.BlockCopy(byteNoce, 0, argument.Data, 0, byteNoce.Length);
                argument.Data[byteNoce.Length] = 0x1C;

                System.Buffer.BlockCopy(EncodingAscii.GetBytes(str), 0, argument.Data, byteNoce.Length + 1, str.Length);
                argument.Data[str.Length + byteNoce.Length + 1] = 0x1C;

                WriteCommand(argument);
                ReadCommand();
            }

        }

        /// <summary>
        /// Sends Gp with the encoded option and returns the reply without its trailing 0x1C. An
        /// empty reply throws.
        /// </summary>
        private string GetStringParam(FiscalDeviseParamOptions option)
        {
            lock (_sync)
            {
                var byteNoce = PrinterHelper.Bytetobyte3((byte)option);
                var argument = new WriteArgument
                {
                    Command = Commands.Gp,
                    Data = new byte[byteNoce.Length + 1]
                };

                System.Buffer.BlockCopy(byteNoce, 0, argument.Data, 0, byteNoce.Length);
                argument.Data[byteNoce.Length] = 0x1C;

                WriteCommand(argument);

                var readArgument = ReadCommand();
                if (readArgument.IsEmptyData())
                {
                    throw new PriviviaPrinterException(CultureString.EmptyDataException);
                }

                return EncodingAscii.GetString(readArgument.Data).Substring(0, readArgument.Data.Length - 1);
            }
        }

        /// <summary>
        /// Formats the value like other amounts, with up to 18 decimals and a '.' separator, and
        /// writes it with Pr.
        /// </summary>
        private void SetDecimalParam(double value, FiscalDeviseParamOptions option)
        {
            lock (_sync)
            {
                var byteNoce = PrinterHelper.Bytetobyte3((byte)option);
                var str = value.ToString("0.##################").Replace(",", ".");
                var argument = new WriteArgument
                {
                    Command = Commands.Pr,
                    Data = new byte[str.Length + byteNoce.Length + 2]
                };

                System.Buffer.BlockCopy(byteNoce, 0, argument.Data, 0, byteNoce.Length);
                argument.Data[byteNoce.Length] = 0x1C;

                System.Buffer.BlockCopy(EncodingAscii.GetBytes(str), 0, argument.Data, byteNoce.Length + 1, str.Length);
                argument.Data[str.Length + byteNoce.Length + 1] = 0x1C;

                WriteCommand(argument);
                ReadCommand();
            }
        }

        /// <summary>
        /// Parses the Gp reply with invariant culture after removing spaces, so '1 250.5' gives
        /// 1250.5.
        /// </summary>
        private double GetDecimalParam(FiscalDeviseParamOptions option)
        {
            lock (_sync)
            {
                var byteNoce = PrinterHelper.Bytetobyte3((byte)option);
                var argument = new WriteArgument
                {
                    Command = Commands.Gp,
                    Data = new byte[byteNoce.Length + 1]
                };

                System.Buffer.BlockCopy(byteNoce, 0, argument.Data, 0, byteNoce.Length);
                argument.Data[byteNoce.Length] = 0x1C;

                WriteCommand(argument);

                var readArgument = ReadCommand();
                if (readArgument.IsEmptyData())
                {
                    throw new PriviviaPrinterException(CultureString.EmptyDataException);
                }

                return double.Parse(EncodingAscii.GetString(readArgument.Data).Substring(0, readArgument.Data.Length - 1).Replace(" ", String.Empty), System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        private void SetByteParam(byte value, FiscalDeviseParamOptions option)
        {
            lock (_sync)
            {
                var byteNoce = PrinterHelper.Bytetobyte3((byte)option);

                // Sent as decimal digits, so 7 becomes '7' and 200 becomes '200'.
                var str = value.ToString("0");

                var argument = new WriteArgument
                {
                    Command = Commands.Pr,
                    Data = new byte[str.Length + byteNoce.Length + 2]
                };

                System.Buffer.BlockCopy(byteNoce, 0, argument.Data, 0, byteNoce.Length);
                argument.Data[byteNoce.Length] = 0x1C;

                System.Buffer.BlockCopy(EncodingAscii.GetBytes(str), 0, argument.Data, byteNoce.Length + 1, str.Length);
                argument.Data[str.Length + byteNoce.Length + 1] = 0x1C;

                WriteCommand(argument);
                ReadCommand();
            }
        }

        /// <summary>
        /// Parses the reply as a byte; text outside 0–255 makes byte.Parse throw.
        /// </summary>
        private byte GetByteParam(FiscalDeviseParamOptions option)
        {
            lock (_sync)
            {
                var byteNoce = PrinterHelper.Bytetobyte3((byte)option);
                var argument = new WriteArgument
                {
                    Command = Commands.Gp,
                    Data = new byte[byteNoce.Length + 1]
                };

                System.Buffer.BlockCopy(byteNoce, 0, argument.Data, 0, byteNoce.Length);
                argument.Data[byteNoce.Length] = 0x1C;

                WriteCommand(argument);

                var readArgument = ReadCommand();
                if (readArgument.IsEmptyData())
                {
                    throw new PriviviaPrinterException(CultureString.EmptyDataException);
                }

                return byte.Parse(EncodingAscii.GetString(readArgument.Data).Substring(0, readArgument.Data.Length - 1));
            }
        }

        /// <summary>
        /// Closes the port and reopens it with the stored name and settings and the current
        /// _baudRate, which the speed setter updates first. Callers hold _sync, and a failed Open
        /// is not caught here.
        /// </summary>
        private void ResetConnection()
        {
            _port.Close();

            Thread.Sleep(_timeOut);

            _port = new SerialPort(_portName, _baudRate, _parity, _dataBits, _stopBits);
            _port.Open();
        }
        
        /// <summary>
        /// Queries Re with error handling switched off and parses three 0x1C-separated codes, for
        /// the SD card, FM and SKNO, looking up text for each. An empty reply yields all-empty
        /// texts. It takes no lock of its own; within this class it is reached from ReadCommand and
        /// GetError while _sync is held.
        /// </summary>
        private ExtendedErrorCode ExtendedErrorCode
        {
            get
            {
                var result = new ExtendedErrorCode { FmError = string.Empty, SdCardError = string.Empty, SknoError = string.Empty };

                var test = new WriteArgument
                {
                    Command = Commands.Re,
                };

                WriteCommand(test);
                // isReadError stops ReadCommand from calling back into this property when the
                // query itself returns an error code.
                var readArgument = ReadCommand(false, true);
                if (readArgument.IsEmptyData())
                {
                    return result;
                }

                // Fewer than three fields, or a non-numeric field, throws from the indexing or
                // byte.Parse below.
                var strs = EncodingAscii.GetString(readArgument.Data).Split(new[] { EncodingAscii.GetString(new byte[] { 0x1C }) }, StringSplitOptions.RemoveEmptyEntries);

                result.SdCardErrorCode = byte.Parse((strs[0]));
                result.SdCardError = GetSdError(result.SdCardErrorCode);

                result.FmErrorCode = byte.Parse((strs[1]));
                result.FmError = GetFmError(result.FmErrorCode);

                result.SknoErrorCode = byte.Parse((strs[2]));
                result.SknoError = GetSknoError(result.SknoErrorCode);
                
                return result;
            }
        }

        /// <summary>
        /// Rewrites the prefixes l_, l1_, l2_ and their upper-case forms according to PrinterType,
        /// trimming the line first when any of them is present. Citizen maps l_ and l1_ to D1_ and
        /// l2_ to D2_. Epson maps all three to E_. Other types fold l1_ and l2_ into l_, keeping
        /// the case. Text without these prefixes passes through unchanged.
        /// </summary>
        private string ReplaceHeaderLine(string headerLine)
        {
            if (headerLine.Contains("l_") || headerLine.Contains("l1_") || headerLine.Contains("l2_") || headerLine.Contains("L_") || headerLine.Contains("L1_") || headerLine.Contains("L2_"))
            {
                headerLine = headerLine.Trim();
            }
            if (PrinterType == PrinterType.CitizenCts310Ii) 
            {
                // 'l_' is not a substring of 'l1_' or 'l2_', so this first replacement leaves
                // those prefixes for the lines that follow.
                headerLine = headerLine.Replace("l_", "D1_").Replace("L_", "D1_");
                headerLine = headerLine.Replace("l1_", "D1_").Replace("L1_", "D1_");
                headerLine = headerLine.Replace("l2_", "D2_").Replace("L2_", "D2_");
            }
            else if (PrinterType == PrinterType.EpsonTm260)
            {
                headerLine = headerLine.Replace("l_", "E_").Replace("L_", "E_");
                headerLine = headerLine.Replace("l1_", "E_").Replace("L1_", "E_");
                headerLine = headerLine.Replace("l2_", "E_").Replace("L2_", "E_");
            }
            else
            {
                // Lower-case and upper-case prefixes are folded separately, so the result keeps
                // the letter case the caller used.
                headerLine = headerLine.Replace("l1_", "l_").Replace("L1_", "L_");
                headerLine = headerLine.Replace("l2_", "l_").Replace("L2_", "L_");
            }

            return headerLine;
        }
    }
}
