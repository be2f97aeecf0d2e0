/*
 * Runs bank-card operations on a payment terminal reached through a UDP client. Each sale, return,
 * cancel or day close builds a message with MessageBuilder and sends it together with an operation
 * number converted by UnGenerator. The raw reply is parsed by ProcessingResponseCode and turned
 * into a TransactionResult, and results are recorded in a text journal. In SCO mode a sale is
 * first written to a control file, and CheckOldUn replays any leftover file as a cancel before
 * later sales, returns, cancels and day closes. Session reports read the journal back and query
 * the terminal for each entry to rebuild the totals.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using AlriLia.Builders;
using AlriLia.Builders.Enums;
using AlriLia.BaseTypes;
using AlriLia.Configuration;
using AlriLia.Events;
using AlriLia.Exceptions;
using AlriLia.JournalOfOperations;
using AlriLia.ProcessingResponse;

namespace AlriLia
{
    /// <summary>
    /// Most public operations report failures inside the returned TransactionResult instead of
    /// throwing. CancelOldUn and CheckOldUn are the exceptions to this.
    /// </summary>
    public class BankOperations : IBank, IDisposable
    {
        /// <summary>
        /// GenerateNew replaces CurrentUn, so Payment, Return and SessionClose read CurrentUn right
        /// after calling it to get the number of the operation they are starting.
        /// </summary>
        private readonly UnGenerator _unGenerator = new UnGenerator();
        /// <summary>
        /// Shared by every terminal exchange in this class. It also carries the OnAnswer event, the
        /// stop flag and any externally received messages.
        /// </summary>
        private readonly PosUdpClient _posUdpClient;

        /// <summary>
        /// Appended by WriteToJoutnalOperations, read back by GetSessionReportCheck, and emptied by
        /// SessionClose.
        /// </summary>
        private readonly JournalOperationsManagerTxt _journalOperatoinManager;
        private readonly PosConfigurationInfo _posConfiguration;

        /// <summary>
        /// In SCO mode this file holds the sale currently in flight as "Un|Currency|Summ". It
        /// exists only between the write in Payment and the point where the reply has been handled
        /// or cancelled.
        /// </summary>
        private readonly string _unFileControl;
        /// <summary>
        /// CheckOldUn splits on this same value and requires exactly three parts. Changing it while
        /// a control file written with the old value still exists makes the replay fail.
        /// </summary>
        private string separator = "|";
  


        /// <summary>
        /// Get and set EcrNumber (НОМЕР КАССЫ).
        /// </summary>
        public int EcrNumber { get; set; }


        /// <summary>
        /// Handlers are attached directly to the UDP client's event, so they receive whatever the
        /// client raises, including replies to the status queries made while building reports.
        /// </summary>
        public event AnswerHandler OnAnswer
        {
            add { _posUdpClient.OnAnswer += value; }
            remove { _posUdpClient.OnAnswer -= value; }
        }

        /// <summary>
        /// Nothing is sent to the terminal here. The configuration's BankFolderPath is the folder
        /// that holds both the journal and the control file.
        /// </summary>
        public BankOperations(PosConfigurationInfo configurationInfo)
        {
            _posConfiguration = configurationInfo;
            _posUdpClient = new PosUdpClient(configurationInfo);
            _journalOperatoinManager = new JournalOperationsManagerTxt(configurationInfo.BankFolderPath);
            _unFileControl = Path.Combine(configurationInfo.BankFolderPath, "UnControl.txt");

        }

        /// <summary>
        /// Acts only in SCO mode, and only when the control file exists and is not blank. It parses
        /// the stored number, currency and amount and sends a Cancel for them. It deletes the file
        /// unless the terminal is busy or approves with FlagCancel 0, so a declined reply also
        /// removes it. Every failure is rethrown wrapped in one outer exception.
        /// </summary>
        private void CheckOldUn()
        {
            
            try
            {
                if (_posConfiguration.IsSco)
                {
                    if (File.Exists(_unFileControl))
                    {
                        string prevTransaction = File.ReadAllText(_unFileControl);
                        if (!String.IsNullOrEmpty(prevTransaction.Trim()))
                        {
                            string[] parts = prevTransaction.Split(new[] { separator }, StringSplitOptions.None);
                            // Any content other than exactly three fields, such as a file cut
                            // short mid-write, ends up in the outer catch.
                            if (parts.Length != 3) { throw new Exception("Ошибка! Обратитесь к администартору! Неверные данные о последней операции в журнале!"); }

                            // Convert.ToUInt64 and Convert.ToInt32 throw on text that is not
                            // numeric or is out of range. The outer catch wraps those exceptions
                            // too.
                            ulong acode = Convert.ToUInt64(parts[0]);
                            string currency = parts[1];
                            int amount = Convert.ToInt32(parts[2]);
                            var model = new TransactionResult();
                            model.Type = BankOperationTypeEnum.Reversal;
                            model.Currency = currency;
                            model.Summ = amount;
                            model.Un = acode;
                            // The stored number is sent as the operation id, so the terminal can
                            // match the cancel to the sale that was in flight.
                            var cancel_response_raw = _posUdpClient.SendAndReceiveMessage(
                                UnGenerator.ToBytes(acode),
                                MessageBuilder.BuildMessage(OperationsTypesEnum.Cancel, amount, currency)
                            );
                            var cancel_response = ProcessingResponseCode.ProcessingResponse(cancel_response_raw);

                            // Throwing before the delete keeps the control file on disk, so the
                            // next operation tries the cancel again.
                            if (cancel_response.Busy)
                            {
                                throw new Exception("Ошибка! Терминал занят, повторите позже! Не удается выполнить отмену операции!");
                            }
                            // Approved with FlagCancel 0 counts as a failed cancel. This matches
                            // PaymentCancel and AutomaticCancel, which count a cancel as
                            // successful only when FlagCancel is 1.
                            if (cancel_response.Approved && cancel_response.FlagCancel == 0)
                            {
                                throw new Exception("Ошибка! Обратитесь к администартору! Не удается выполнить отмену операции!");
                            }
                            // Reached only after the checks above have passed. From here on, later
                            // operations no longer try to cancel this sale.
                            File.Delete(_unFileControl);

                        }
                    }                    
                }
            }
            catch (Exception exception)
            {
                // Callers get this message with the real cause in InnerException. The operation
                // methods below put only the outer ex.Message into their result.
                throw new Exception("Не удается выполнить отмену операции", exception);
            }
        }

        /// <summary>
        /// Lets the caller retry a leftover SCO sale cancel by hand. A blank file passes the
        /// existence check, and CheckOldUn then does nothing, so no error is raised. Outside SCO
        /// mode the method does nothing at all.
        /// </summary>
        public void CancelOldUn()
        {
            if (_posConfiguration.IsSco)
            {
                if (File.Exists(_unFileControl))
                {
                    CheckOldUn();

                    return;
                }
                // Thrown rather than returned, unlike the operation methods, so the caller must
                // catch it.
                throw new Exception("Отсутствует информация о неудачной операции!");
            }


        }
        /// <summary>
        /// Проведение операции Оплаты
        /// </summary>
        public TransactionResult Payment(int summ, string currency)
        {
            // The number is generated before any step can fail, so every error message and pending
            // journal entry for this sale carries an Un.
            _unGenerator.GenerateNew();
            var transactionResult = new TransactionResult
            {
                Type = BankOperationTypeEnum.Sale,
                Un = _unGenerator.CurrentUn,
                Currency = currency,
                Summ = summ
            };
            try
            {
                // A leftover SCO sale is cancelled before a new one starts. If that cancel fails,
                // the generic catch returns an error: no new sale is sent and nothing is
                // journaled.
                CheckOldUn();
                if (_posConfiguration.IsSco)
                {
                    // Written before the sale is sent. If the reply is lost or the process stops,
                    // the file stays and the next operation cancels this sale. For example, Un 42
                    // and Summ 1500 produce "42|" + Currency + "|1500".
                    File.WriteAllText(_unFileControl, string.Format("{0}{1}{2}{3}{4}", transactionResult.Un, separator, transactionResult.Currency, separator, transactionResult.Summ) );
                }
                var response = ProcessingResponseCode.ProcessingResponse(_posUdpClient.SendAndReceiveMessage(
                    UnGenerator.ToBytes(transactionResult.Un), MessageBuilder.BuildMessage(OperationsTypesEnum.Sale, summ, currency)));
                // A sale counts as successful only when it is approved and not flagged as
                // cancelled.
                if (response.Approved && response.FlagCancel == 0)
                {
                    transactionResult.Result = ResultType.Success;

                }
                else
                {
                    ErrorInitial(ref transactionResult, "Отказано! Операция не выполнена!\n");
                }

                // Setting ResponseCode before journaling selects the journal path that records
                // only successful results. A declined sale therefore leaves no journal entry.
                transactionResult.ResponseCode = response;
                WriteToJoutnalOperations(transactionResult);
                if (_posConfiguration.IsSco)
                {
                    // The file is removed only after a reply has been handled. On the connection
                    // and UDP exceptions below it stays, so the next operation cancels the sale.
                    if (File.Exists(_unFileControl)) { File.Delete(_unFileControl); }
                }
                return transactionResult;
            }
            catch (CheckConnectionException)
            {
                // ResponseCode is still null here, so the journal receives a pending entry with
                // empty Pan and Rrn. The session report later queries the terminal about it.
                WriteToJoutnalOperations(transactionResult);
                ErrorInitial(ref transactionResult, "Отсутсвует связь с терминалом.");
                return transactionResult;
            }
            catch (OperationCancelException)
            {
                WriteToJoutnalOperations(transactionResult);
                // Summ is taken as hundredths: for example 12345 / 100M gives 123.45 in the
                // message.
                ErrorInitial(ref transactionResult, "Отсутсвует связь с терминалом. Проверьте журнал операций терминала и отмените операцию." +
                                                                "ИД операции:" + transactionResult.Un + " Сумма:" + (summ / 100M).ToString() + " руб.");
                return transactionResult;
            }
            catch (PosUdpException)
            {
                WriteToJoutnalOperations(transactionResult);
                ErrorInitial(ref transactionResult, "Ошибка выполнения операции.\nПроверте статус операции в журнале. При необходимости отмените.\n");
                return transactionResult;
            }
            catch (Exception ex)
            {
                // Failures reaching this handler, including CheckOldUn failures, are not
                // journaled.
                ErrorInitial(ref transactionResult, ex.Message);
                return transactionResult;
            }
        }

        /// <summary>
        /// Cancels an earlier operation identified by acode instead of a new number. No control
        /// file is written for cancels.
        /// </summary>
        public TransactionResult PaymentCancel(int summ, string acode, string currency, string rrn, string pan)
        {

            var transactionResult = new TransactionResult
            {
                Type = BankOperationTypeEnum.Reversal,
                Currency = currency,
                Summ = summ
            };
            try
            {
                CheckOldUn();
                // ulong.Parse throws on text that is not a number or is larger than ulong allows.
                // The generic catch then returns an error with Un still at its default and no
                // journal entry.
                transactionResult.Un = ulong.Parse(acode);
                // The string form of acode is passed to ToBytes, while the journal and messages
                // use the parsed ulong.
                var response = ProcessingResponseCode.ProcessingResponse(_posUdpClient.SendAndReceiveMessage(UnGenerator.ToBytes(acode),
                    MessageBuilder.BuildMessage(OperationsTypesEnum.Cancel, summ, currency ) ));
                // The caller's RRN and Pan overwrite those parsed from the reply, so the journal
                // entry carries the identifiers of the original sale.
                response.RRN = rrn;
                response.Pan = pan;
                // Unlike a sale, a cancel is successful only when FlagCancel is 1.
                if (response.Approved && response.FlagCancel == 1)
                {
                    transactionResult.Result = ResultType.Success;
                }
                else
                {
                    ErrorInitial(ref transactionResult, "Ошибка! Обратитесь к администартору! Операция не выполнена!");
                }
                transactionResult.ResponseCode = response;
                // A successful cancel is journaled as a Reversal under the original Un.
                // GetSessionReportCheck pairs sales with cancels by matching that Un.
                WriteToJoutnalOperations(transactionResult);
                return transactionResult;
            }
            catch (CheckConnectionException)
            {
                // The Un parsed above is kept, so the pending Reversal entry is linked to the sale
                // it was meant to cancel.
                WriteToJoutnalOperations(transactionResult);
                ErrorInitial(ref transactionResult, "Отсутсвует связь с терминалом.");
                return transactionResult;
            }
            catch (OperationCancelException)
            {
                WriteToJoutnalOperations(transactionResult);
                ErrorInitial(ref transactionResult, "Отсутсвует связь с терминалом. Проверьте журнал операций терминала и отмените операцию." +
                                                                "ИД операции:" + transactionResult.Un + " Сумма:" + (summ / 100M).ToString() + " руб.");
                return transactionResult;
            }
            catch (PosUdpException ex)
            {
                WriteToJoutnalOperations(transactionResult);
                ErrorInitial(ref transactionResult, "Ошибка выполнения операции.\n" + ex.Message + " \nПроверте статус операции в журнале. При необходимости отмените.\n");
                return transactionResult;
            }
            catch (Exception ex)
            {
                ErrorInitial(ref transactionResult, ex.Message);
                return transactionResult;
            }
        }

        /// <summary>
        /// Works like Payment under a newly generated number, but never writes the SCO control
        /// file. A return interrupted by a lost reply is therefore not cancelled automatically.
        /// </summary>
        public TransactionResult Return(int summ, string currency)
        {
            _unGenerator.GenerateNew();
            var transactionResult = new TransactionResult
            {
                Type = BankOperationTypeEnum.Return,
                Un = _unGenerator.CurrentUn,
                Currency = currency,
                Summ = summ
            };
            try
            {
                // A leftover SCO sale is still cancelled first. If that fails, no return is sent.
                CheckOldUn();
                var response = ProcessingResponseCode.ProcessingResponse(_posUdpClient.SendAndReceiveMessage(UnGenerator.ToBytes(transactionResult.Un),
                    MessageBuilder.BuildMessage(OperationsTypesEnum.Refund, summ, currency)));
                if (response.Approved && response.FlagCancel == 0)
                {
                    transactionResult.Result = ResultType.Success;
                }
                else
                {
                    // The decline message appends the reply's TypeOperation and RRN.
                    ErrorInitial(ref transactionResult, "Отказано! Операция не выполнена!" +
                                                            string.Format(" Код {0} : {1}", response.TypeOperation,response.RRN));
                }
                transactionResult.ResponseCode = response;
                WriteToJoutnalOperations(transactionResult);
                return transactionResult;
            }
            catch (CheckConnectionException)
            {
                // Pending journal entry with empty Rrn. The report later queries the terminal
                // about it under this Un.
                WriteToJoutnalOperations(transactionResult);
                ErrorInitial(ref transactionResult, "Отсутсвует связь с терминалом.");
                return transactionResult;
            }
            catch (OperationCancelException)
            {
                WriteToJoutnalOperations(transactionResult);
                ErrorInitial(ref transactionResult, "Отсутсвует связь с терминалом. Проверьте журнал операций терминала и отмените операцию." +
                                                                "ИД операции:" + transactionResult.Un + " Сумма:" + (summ / 100M).ToString() + " руб.");
                return transactionResult;
            }
            catch (PosUdpException ex)
            {
                WriteToJoutnalOperations(transactionResult);
                ErrorInitial(ref transactionResult, "Ошибка выполнения операции.\n" + ex.Message + " \nПроверте статус операции в журнале. При необходимости отмените.\n");
                return transactionResult;
            }
            catch (Exception ex)
            {
                ErrorInitial(ref transactionResult, ex.Message);
                return transactionResult;
            }
        }

        /// <summary>
        /// Returns a new result that carries only Result and, on failure, an Error; no type, number
        /// or response is copied. The argument must carry a ResponseCode, because AutomaticCancel
        /// reads its UN.
        /// </summary>
        public TransactionResult RollbackTransaction(TransactionResult transactionResult)
        {
            var transaction = new TransactionResult();
            if (!AutomaticCancel(transactionResult))
            {
                ErrorInitial(ref transaction, "Ошибка! Автоотмена не выполнена!\n Выполните отмену вручную!");
            }
            else
            {
                transaction.Result = ResultType.Success;
            }
            return transaction;
        }

        /// <summary>
        /// Closes the terminal's working day. The local journal is cleared only after an approved
        /// reply, so a declined close keeps the session's report data.
        /// </summary>
        public TransactionResult SessionClose(string bankName)
        {
            // Gets a new number, which is sent with the close request and shown in the error
            // message when a reply is lost.
            _unGenerator.GenerateNew();
            var transactionResult = new TransactionResult
            {
                Type = BankOperationTypeEnum.CloseWorkDay,
                Un = _unGenerator.CurrentUn
            };

            try
            {
                CheckOldUn();
                // The close request carries no amount and no currency.
                var response = ProcessingResponseCode.ProcessingResponse(_posUdpClient.SendAndReceiveMessage(UnGenerator.ToBytes(_unGenerator.CurrentUn),
                    MessageBuilder.BuildMessage(OperationsTypesEnum.CloseWorkDay, 0, string.Empty)));
                // Approval alone is enough here; FlagCancel is not checked, unlike sales and
                // cancels.
                if (response.Approved)
                {
                    transactionResult.Result = ResultType.Success;
                }
                else
                {
                    ErrorInitial(ref transactionResult, "Ошибка! Обратитесь к администартору! Операция не выполнена!");
                }
                transactionResult.ResponseCode = response;
                if (response.Approved)
                {
                    _journalOperatoinManager.ClearJournal();
                }
                return transactionResult;
            }
            catch (CheckConnectionException)
            {
                // A close is never journaled, on success or on failure.
                ErrorInitial(ref transactionResult, "Отсутсвует связь с терминалом.");
                return transactionResult;
            }
            catch (OperationCancelException)
            {
                ErrorInitial(ref transactionResult, "Отсутсвует связь с терминалом. Проверьте журнал операций терминала и отмените операцию." +
                                                                "ИД операции:" + transactionResult.Un + ".");
                return transactionResult;
            }
            catch (PosUdpException ex)
            {
                ErrorInitial(ref transactionResult, "Ошибка выполнения операции.\n" + ex.Message + " \nПроверте статус операции в журнале. При необходимости отмените.\n");
                return transactionResult;
            }
            catch (Exception ex)
            {
                ErrorInitial(ref transactionResult, ex.Message);
                return transactionResult;
            }
        }

        /// <summary>
        /// Starts with a bank line, then adds a titled body according to reportType. Any other
        /// ReportType value gives just the bank line. An exception from the terminal queries inside
        /// GetSessionReportCheck discards the whole text and returns an Error result.
        /// </summary>
        public TransactionResult SessionReport(
            ReportType reportType,
            string bankName,
            int lineLength)
        {
            var transactionResult = new TransactionResult();
            try
            {
                var report = string.Empty;
                 
                report += JournalOperationsManagerTxt.CreateFullLine("БАНК:", bankName, lineLength);
                switch (reportType)
                {
                    case ReportType.ShortReport:
                        // The short report still walks the journal and queries the terminal, then
                        // keeps only the totals.
                        report += JournalOperationsManagerTxt.CreateFullLine("КРАТКИЙ ОТЧЁТ:", DateTime.Now.ToString("dd.MM.yyyy HH:mm"), lineLength);
                        report += GetSessionReportCheck(lineLength,false);
                        break;
                    case ReportType.OperationRegister:
                        report += JournalOperationsManagerTxt.CreateFullLine("РЕЕСТР ОПЕРАЦИЙ:", DateTime.Now.ToString("dd.MM.yyyy HH:mm"), lineLength);
                        // printOperations set to true keeps one block of lines per operation in
                        // front of the totals.
                        report += GetSessionReportCheck(lineLength, true);
                        break;
                }
                transactionResult.Result = ResultType.Success;
                transactionResult.Check = report;
                return transactionResult;
            }
            catch (Exception ex)
            {
                transactionResult.Result = ResultType.Error;
                transactionResult.Error = new Error { ErrorDescription = ex.Message };
                return transactionResult;
            }
        }

        /// <summary>
        /// Returns true without contacting the terminal.
        /// </summary>
        public bool TestConnection()
        {            
            return true;
        }

        public void Stop()
        {
            // Nothing is sent to the terminal; the UDP client decides how to act on this flag.
            _posUdpClient.StopIfTimeOut = true;
        }

        public void IncludeExternalMessage(byte[] message)
        {
            // Passes raw bytes received elsewhere to the client, which handles them as if they had
            // arrived from the terminal.
            _posUdpClient.ProcessMessage(message);
        }

        public void Dispose()
        {
        }


        /// <summary>
        /// Has two paths. With no ResponseCode (the reply never arrived) it adds a pending entry
        /// with empty Pan and Rrn and the local time, whatever Result is. With a ResponseCode it
        /// adds an entry only for a successful result, using the reply's Pan, RRN and time.
        /// GetSessionReportCheck uses the empty Rrn to tell pending entries apart.
        /// </summary>
        private void WriteToJoutnalOperations(TransactionResult transactionResult)
        {
            if (transactionResult.ResponseCode == null    )
            {
                var pendingItem = new JournalItem
                {
                    Pan = "",
                    Rrn = "",
                    Time = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"),                    
                    Un = UnGenerator.ToString(transactionResult.Un),
                    TransactionAmount = transactionResult.Summ,
                    Type = (byte)transactionResult.Type,
                    Currency = transactionResult.Currency
                };
                _journalOperatoinManager.AddJournalItem(pendingItem);                
                return;
            }
            if (transactionResult.Result == ResultType.Success)
            {
                var item = new JournalItem
                {
                    Pan = transactionResult.ResponseCode.Pan,
                    Rrn = transactionResult.ResponseCode.RRN,
                    Time = transactionResult.ResponseCode.Time,
                    Un = UnGenerator.ToString(transactionResult.Un),
                    TransactionAmount = transactionResult.Summ,
                    Type = (byte)transactionResult.Type,
                    Currency = transactionResult.Currency
                };
                _journalOperatoinManager.AddJournalItem(item);
            }
        }

        /// <summary>
        /// Walks the journal in order and appends up to three lines per operation, keeping counts
        /// and sums for payments, refunds and their cancels. Entries that have an Rrn are taken
        /// from the journal. Pending entries and unmatched cancels are resolved by status queries
        /// that send only the Un. Any query failure is rethrown as a plain Exception, which aborts
        /// the whole report.
        /// </summary>
        private string GetSessionReportCheck(int lineLength, bool printOperations)
        {
            var itemsList = _journalOperatoinManager.GetListOperation();
            // Capacity guess of three lines per entry plus ten lines. For example, 4 entries at
            // lineLength 32 give 3*32*4 + 10*32 = 704 characters.
            var sb = new StringBuilder(3*lineLength*itemsList.Count + 10 * lineLength);
            sb.Append(new string('-', lineLength) + "\x1A");

            int numLine = 0;
            int numPayment = 0;
            decimal sumPayment = 0;
            int numPaymentCanceled = 0;
            decimal sumPaymentCanceled = 0;
            int numRefund = 0;
            decimal sumRefund = 0;
            int numRefundCanceled = 0;
            decimal sunRefundCanceled = 0;
            foreach (var item in itemsList)
            {
                // An entry with an Rrn came from a reply. An entry without one is pending and is
                // handled after this block.
                if (!String.IsNullOrEmpty(item.Rrn))
                {
                    switch (item.Type)
                    {
                        case (byte)BankOperationTypeEnum.Sale:                            
                            sb.Append(CreateStringsForOperation(++numLine, item,true, lineLength));
                            sumPayment += item.TransactionAmount;
                            numPayment++;
                            break;
                        case (byte)BankOperationTypeEnum.Return:                            
                            sb.Append(CreateStringsForOperation(++numLine, item, true, lineLength));
                            sumRefund += item.TransactionAmount;
                            numRefund++;
                            break;
                        // Every journaled reversal is counted as a payment cancel, whatever it
                        // cancelled. The continue skips the matching step below.
                        case (byte)BankOperationTypeEnum.Reversal:
                            sb.Append(CreateStringsForOperation(++numLine, item, true, lineLength));
                            sumPaymentCanceled += item.TransactionAmount;
                            numPaymentCanceled++;
                            continue;
                        // Type 99 is neither printed nor counted. It goes straight to the cancel
                        // lookup below.
                        case 99: //операции отмены без ответа
                            break;
                        default:
                            continue;
                    }

                    JournalItem newItem;
                    // Looks for any journaled Reversal with the same Un, whether it received a
                    // reply or not.
                    var response = itemsList.Find(i => i.Un == item.Un && i.Type == (byte)BankOperationTypeEnum.Reversal);
                    // No cancel is journaled for this operation. The terminal is asked directly
                    // whether it was cancelled there.
                    if (null == response)
                    {
                        // первая неудачная попытка отправить
                        byte[] status_response_raw;
                        try
                        {
                            status_response_raw = _posUdpClient.SendAndReceiveMessage(                                    
                            UnGenerator.ToBytes(item.Un));                               
                        
                        }
                        catch (CheckConnectionException)
                        {
                            throw new Exception("Отсутсвует связь с терминалом.");
                        }
                        catch (OperationCancelException)
                        {
                            throw new Exception("Отсутсвует связь с терминалом. Проверьте журнал операций терминала и отмените операцию." +
                                                                            "ИД операции:" + item.Un + ".");                                  
                        }
                        catch (PosUdpException ex)
                        {
                            throw new Exception("Ошибка выполнения операции.\n" + ex.Message + " \nПроверте статус операции в журнале. При необходимости отмените.\n");                                    
                        }

                        var cancel_response = ProcessingResponseCode.ProcessingResponse(status_response_raw);  
                        // Unless DoNotShowCoins is set, the reply's Summa is divided by 100. For
                        // example, 12345 becomes 123.45.
                        if ( !QuaneRen.Globals.Units.Money.DoNotShowCoins ) { cancel_response.Summa = cancel_response.Summa / 100M; }
                        // An operation that the terminal does not report as approved and cancelled
                        // gets no extra line.
                        if (!cancel_response.Approved || cancel_response.FlagCancel != 1)
                        {
                            continue;
                        }
                        var newOperation = new JournalItem
                        {
                            Currency = item.Currency,
                            Pan = cancel_response.Pan,
                            Rrn = cancel_response.RRN,
                            TransactionAmount = cancel_response.Summa,
                            Type = (byte)BankOperationTypeEnum.Reversal
                        };
                        // Time is passed as unknown, so the line says the cancel was done from the
                        // terminal.
                        sb.Append(CreateStringsForOperation(++numLine, newOperation, false, lineLength));
                        switch (item.Type)
                        {
                            case (byte)BankOperationTypeEnum.Sale:
                                numPaymentCanceled++;
                                sumPaymentCanceled += cancel_response.Summa;
                                break;
                            case (byte)BankOperationTypeEnum.Return:
                                numRefundCanceled++;
                                sunRefundCanceled += cancel_response.Summa;
                                break;
                        }
                        continue;
                    }
                    
                    // A journaled reversal that has an Rrn is printed under its own entry. Only
                    // the case where every reversal for this Un is pending needs a query.
                    newItem = itemsList.Find( i => i.Un == item.Un && i.Type == (byte)BankOperationTypeEnum.Reversal && !String.IsNullOrEmpty(i.Rrn));
                    var additionalNewItem = itemsList.Find(
                        i => i.Un == item.Un && i.Type == (byte)BankOperationTypeEnum.Reversal && String.IsNullOrEmpty(i.Rrn));
                    
                    // Skips operations whose cancel is already printed. When response was found,
                    // at least one of the two lookups is non-null.
                    if (newItem != null || additionalNewItem == null)
                    {
                        continue;
                    }
                    // вторая и последующие неудачные попытки отправить команду повтваряющая последний ответ в журнале
                    byte[] b_cancel_response_raw;
                    try
                    {
                       b_cancel_response_raw = _posUdpClient.SendAndReceiveMessage(UnGenerator.ToBytes(item.Un));
                    }
                    catch (CheckConnectionException)
                    {
                        throw new Exception("Отсутсвует связь с терминалом.");
                    }
                    catch (OperationCancelException)
                    {
                        throw new Exception("Отсутсвует связь с терминалом. Проверьте журнал операций терминала и отмените операцию." +
                                                                        "ИД операции:" + item.Un + ".");
                    }
                    catch (PosUdpException ex)
                    {
                        throw new Exception("Ошибка выполнения операции.\n" + ex.Message + " \nПроверте статус операции в журнале. При необходимости отмените.\n");
                    }
                    var b_cancel_response = ProcessingResponseCode.ProcessingResponse(b_cancel_response_raw);  
                    // The same conversion to whole units as for the first query.
                    if ( !QuaneRen.Globals.Units.Money.DoNotShowCoins ) { b_cancel_response.Summa = b_cancel_response.Summa / 100M; }
                    if (!b_cancel_response.Approved || b_cancel_response.FlagCancel != 1)
                    {
                        continue;
                    }
                    var additional_NewOperation = new JournalItem
                    {
                        Currency = item.Currency,
                        Pan = b_cancel_response.Pan,
                        Rrn = b_cancel_response.RRN,
                        TransactionAmount = b_cancel_response.Summa,
                        Type = (byte)BankOperationTypeEnum.Reversal
                    };
                    sb.Append(CreateStringsForOperation(++numLine, additional_NewOperation, false, lineLength));
                    // This branch adds the journal amount of the original item to the
                    // payment-cancel sum, whatever the item's type.
                    sumPaymentCanceled += item.TransactionAmount;
                    numPaymentCanceled++;
                    continue;
                }
                // операции которые были произведены с терминала напрямую                
                if (item.Type != (int)BankOperationTypeEnum.Reversal)
                {
                    byte[] response_raw;
                    try
                    {
                        response_raw = _posUdpClient.SendAndReceiveMessage(
                            UnGenerator.ToBytes(item.Un));
                    }
                    catch (CheckConnectionException)
                    {
                        throw new Exception("Отсутсвует связь с терминалом.");
                    }
                    catch (OperationCancelException)
                    {
                        throw new Exception("Отсутсвует связь с терминалом. Проверьте журнал операций терминала и отмените операцию." +
                                                                        "ИД операции:" + item.Un + ".");
                    }
                    catch (PosUdpException ex)
                    {
                        throw new Exception("Ошибка выполнения операции.\n" + ex.Message + " \nПроверте статус операции в журнале. При необходимости отмените.\n");
                    } 
                    
                    var responseToIt = ProcessingResponseCode.ProcessingResponse(response_raw);
                    if ( !QuaneRen.Globals.Units.Money.DoNotShowCoins ) { responseToIt.Summa = responseToIt.Summa / 100M; }
                    // An operation the terminal does not report as approved is left out of the
                    // report and the totals.
                    if (!responseToIt.Approved)
                    {
                        continue;
                    }

                    // The printed type comes from the reply's TypeOperation. The time comes from
                    // the journal, which is the local time at which the entry was written.
                    var text = CreateStringsForOperation(++numLine,
                        new JournalItem
                        {
                            Currency = item.Currency,
                            Pan = responseToIt.Pan,
                            Rrn = responseToIt.RRN,
                            TransactionAmount = responseToIt.Summa,
                            Type = responseToIt.TypeOperation,
                            Time = item.Time
                        },true, lineLength);

                    sb.Append(text);
                    // Counted under the journal's type, using the journal amount.
                    switch (item.Type)
                    {
                        case (byte)BankOperationTypeEnum.Sale:
                            sumPayment += item.TransactionAmount;
                            numPayment++;
                            break;
                        case (byte)BankOperationTypeEnum.Return:
                            sumRefund += item.TransactionAmount;
                            numRefund++;
                            break;

                    }
                    // FlagCancel 1 means the terminal reports this operation as cancelled, so a
                    // cancel line is added and counted under the original type.
                    if (responseToIt.FlagCancel == 1)
                    {
                        
                        var textForReversal = CreateStringsForOperation(++numLine,
                        new JournalItem
                        {
                            Currency = item.Currency,
                            Pan = responseToIt.Pan,
                            Rrn = responseToIt.RRN,
                            TransactionAmount = responseToIt.Summa,
                            Type = (byte)BankOperationTypeEnum.Reversal
                        },false, lineLength);

                        sb.Append(textForReversal);
                        switch (item.Type)
                        {
                            case (byte)BankOperationTypeEnum.Sale:
                                numPaymentCanceled++;
                                sumPaymentCanceled += responseToIt.Summa;
                                break;
                            case (byte)BankOperationTypeEnum.Return:
                                numRefundCanceled++;
                                sunRefundCanceled += responseToIt.Summa;
                                break;

                        }
                    }
                    else
                    {
                        // Approved but not cancelled: marked as possibly failed so it can be
                        // checked by hand.
                        sb.Append(JournalOperationsManagerTxt.CreateMidLine("Возможно Сбойная Операция", lineLength));
                    }
                }
            }
            // The short report throws away the per-operation lines but keeps the totals computed
            // above.
            if ( printOperations )
            {
                sb.Append(new string('-', lineLength) + "\x1A");
            }
            else
            {
                sb = new StringBuilder(6*lineLength);
                sb.Append(new string('-', lineLength) + "\x1A");
            }            
            
            sb.Append("ИТОГ ПО ОПЕРАЦИЯМ:\x1A");
            if ( numPayment > 0 ) { sb.Append( JournalOperationsManagerTxt.CreateFullLine("ОПЛАТА          " + numPayment.ToString("0") + ":", sumPayment.ToString( QuaneRen.Globals.Units.Money.DoNotShowCoins ? "N0" : "N2"), lineLength) ); }
            // Payment cancels are shown only when their sum is above zero. The other rows are
            // shown when their count is above zero.
            if ( sumPaymentCanceled > decimal.Zero ) { sb.Append( JournalOperationsManagerTxt.CreateFullLine("ОТМЕНА ОПЛАТЫ   " + numPaymentCanceled.ToString("0") + ":", sumPaymentCanceled.ToString( QuaneRen.Globals.Units.Money.DoNotShowCoins ? "N0" : "N2"), lineLength) ); }
            if ( numRefund > 0 ) { sb.Append( JournalOperationsManagerTxt.CreateFullLine( "ВОЗВРАТ         " + numRefund.ToString("0") + ":", sumRefund.ToString( QuaneRen.Globals.Units.Money.DoNotShowCoins ? "N0" : "N2"), lineLength) ); }
            if ( numRefundCanceled > 0 ) { sb.Append( JournalOperationsManagerTxt.CreateFullLine( "ОТМЕНА ВОЗВРАТА " + numRefundCanceled.ToString("0") + ":", sunRefundCanceled.ToString( QuaneRen.Globals.Units.Money.DoNotShowCoins ? "N0" : "N2"), lineLength) ); }
            // Net = payments − payment cancels − refunds + refund cancels. For example, 1000 − 200
            // − 300 + 100 = 600.
            sb.Append( JournalOperationsManagerTxt.CreateFullLine( "ИТОГО: ", ((sumPayment - sumPaymentCanceled)-sumRefund+sunRefundCanceled).ToString(QuaneRen.Globals.Units.Money.DoNotShowCoins ? "N0" : "N2"), lineLength) );
            return sb.ToString();
        }

        /// <summary>
        /// Builds three lines: the number and the time (or an unknown-time line plus a note), then
        /// the Pan and the amount with the currency name, then the RRN and a label for the kind of
        /// operation. Types other than Sale, Return and Reversal get no third line.
        /// </summary>
        private string CreateStringsForOperation(int number, JournalItem item, bool isTimeKnown, int lineLength)
        {
            var text = JournalOperationsManagerTxt.CreateFullLine(number.ToString("0"), (isTimeKnown ? item.Time : "Время Неизвестно"), lineLength);
            if (!isTimeKnown)
            {
                text += JournalOperationsManagerTxt.CreateMidLine("Отмена производилась с терминала", lineLength);
            }
            text += JournalOperationsManagerTxt.CreateFullLine(item.Pan, item.TransactionAmount.ToString( QuaneRen.Globals.Units.Money.DoNotShowCoins ? "N0" : "N2") + JournalOperationsManagerTxt.GetCurrencyName(item.Currency), lineLength);
            switch (item.Type)
            {
                case (byte)BankOperationTypeEnum.Sale:
                    text += JournalOperationsManagerTxt.CreateFullLine("RRN:" + item.Rrn, "ОПЛАТА", lineLength);
                    break;
                case (byte)BankOperationTypeEnum.Return:
                    text += JournalOperationsManagerTxt.CreateFullLine("RRN:" + item.Rrn, "ВОЗВРАТ", lineLength);
                    break;
                case (byte)BankOperationTypeEnum.Reversal:
                    text += JournalOperationsManagerTxt.CreateFullLine("RRN:" + item.Rrn, "ОТМЕНА", lineLength);
                    break;
            }
            return text;
        }
 
        private bool AutomaticCancel(TransactionResult prevOperation)

        {
            try
            {
                // Cancels using the UN from the earlier reply, not the result's Un. A missing
                // ResponseCode throws here and is turned into false below.
                var response = ProcessingResponseCode.ProcessingResponse(_posUdpClient.SendAndReceiveMessage(UnGenerator.ToBytes(prevOperation.ResponseCode.UN),
                    MessageBuilder.BuildMessage(OperationsTypesEnum.Cancel, prevOperation.Summ, prevOperation.Currency)));
                // As in PaymentCancel, success means approved with FlagCancel 1.
                if (response.Approved && response.FlagCancel == 1)
                {
                    return true;
                }
                return false;
            }
            catch (Exception)
            {

                // Every failure, connection errors included, is reduced to false.
                // RollbackTransaction then reports that the cancel must be done manually.
                return false;
            }
        }

        /// <summary>
        /// Sets only Result and Error and leaves ResponseCode untouched. Callers that set
        /// ResponseCode afterwards still pass the reply on to the journal and the caller.
        /// </summary>
        private static void ErrorInitial(ref TransactionResult transactionResult, string message)
        {
            transactionResult.Result = ResultType.Error;
            transactionResult.Error = new Error
            {
                ErrorDescription = message
            };
        }
    }
}
