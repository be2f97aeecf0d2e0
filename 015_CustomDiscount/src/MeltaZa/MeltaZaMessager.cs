/*
 * Talks to the coupon service through a TCP proxy and keeps an on-disk queue for reports that can
 * wait. GetClient sends a validation request and waits for the answer, maps the returned client id
 * to a till Client or to the default card, and tags the client's ExtDiscountId as
 * code:clientId:cashFlag. SendData later parses that tag from the closed receipt and writes a
 * codewasused or cashback message to a .bcf file, which one timer sends every minute. When the
 * client had to be created, SaveClientInfo files a card request and may write the raw reply to a
 * .cfr file, which the second timer turns into client form results. Both timers share the static
 * QueueLock and the MeltaZaDiscount folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Timers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QuaneRen.Globals;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.CashDesk.Discount.DiscParser;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.CashDesk.Globals.Exceptions;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals.CashDesk;
using CustomDiscount.MeltaZa.Dto;
using Devices = QuaneRen.Devices;

namespace CustomDiscount.MeltaZa
{
    public class MeltaZaMessager
    {
        /// <summary>
        /// Sends queued .bcf usage and cashback messages every minute. Its handler stops it while
        /// running and restarts it in finally, so ticks of one instance never overlap.
        /// </summary>
        private readonly Timer _senderTimer;
        /// <summary>
        /// Turns queued .cfr validation replies into client form results every minute, with the
        /// same stop and restart around each run.
        /// </summary>
        private readonly Timer _senderClntFormTimer;

        /// <summary>
        /// A relative path, so the queue folder is resolved against the process working directory;
        /// every queue file is created and scanned here.
        /// </summary>
        private string _meltaZaLocalDirectory = "MeltaZaDiscount";

        /// <summary>
        /// Static, so it serializes queue scans across all instances, not just between the two
        /// timers of one instance.
        /// </summary>
        private static readonly object QueueLock = new object();

        /// <summary>
        /// The folder must exist before the timers start, because both handlers list files in it
        /// and SendData writes into it.
        /// </summary>
        public MeltaZaMessager()
        {
            if (!Directory.Exists(_meltaZaLocalDirectory))
            {
                Directory.CreateDirectory(_meltaZaLocalDirectory);
            }

            // 60000 ms, started at once, so every instance created begins draining the shared
            // queue.
            _senderTimer = new Timer(1000*60);
            _senderTimer.Elapsed += SenderTimer_Elapsed;
            _senderTimer.Start();
            
            _senderClntFormTimer = new Timer(1000*60);
            _senderClntFormTimer.Elapsed += SenderClntFormTimer_Elapsed;
            _senderClntFormTimer.Start();
        }

        /// <summary>
        /// Returns null when there is no current receipt, the code does not match DiscountMask, or
        /// no client is found. Every failure reaches the caller as MPDomainException: discount
        /// errors are rewrapped with their own message, and other exceptions get the service-error
        /// text.
        /// </summary>
        public Client GetClient(string discountCode)
        {
            try
            {
                bool isCash = false;
                // The receipt's SystemNumber goes into Un, so validation needs an open receipt.
                var receipt = CashDeskDomainService.GetUniqueInstance().Slots?.CurrentReceipt;
                if (receipt == null)
                    return null;
                if (Regex.IsMatch(discountCode, MeltaZaConfigManager.DiscountMask))
                {
                    // IsServerConnected is sent as false; ValidateMessage accepts the reply only
                    // if it comes back true.
                    var messageInfo = new MessageInfo { Function = "validation", Method = "POST", IsServerConnected = false};
                    // TerminalId is SareaId and SystemId (cast to short) in four hex digits each,
                    // e.g. 1 and 2 give 00010002. Un joins SessId and the receipt SystemNumber the
                    // same way, e.g. 26 and 300 give 001A012C. A null service instance gives 0 for
                    // its parts.
                    var validationParams = new ValidationDto
                    {
                        ServiceUrl = "{_url}",
                        CuponCode = discountCode,
                        StoreId = MeltaZaConfigManager.StoreId,
                        TerminalId = $"{(CashDeskDomainService.GetUniqueInstance()?.SessionInfo.SareaId ?? 0):X4}{(short)(CashDeskDomainService.GetUniqueInstance()?.SessionInfo.SystemId ?? 0):X4}",
                        Un = $"{(CashDeskDomainService.GetUniqueInstance()?.SessionInfo.SessId ?? 0):X4}{(short)receipt.SystemNumber:X4}"
                    };
                    messageInfo.Content = JsonConvert.SerializeObject(validationParams);
                    // Blocks for the proxy round trip; a connection or read failure arrives here
                    // as MPDiscountException.
                    messageInfo = SendMessage(messageInfo);
                    ValidateMessage(messageInfo);

                    try
                    {
                        var validationResult = JsonConvert.DeserializeObject<ValidationResultDto>(messageInfo.Result);
                        // Result is compared case-insensitively and may be absent; only an
                        // explicit error value is rejected here.
                        if (validationResult.Result?.ToLower() == "error")
                        {
                            throw new MPDiscountException($"Ошибка получения результата от сервиса! {validationResult.Description}!");
                        }
                        
                        // A zero ClientId is treated as an invalid code, and the user is asked to
                        // enter another.
                        if (validationResult.ClientId == 0)
                        {
                            throw new MPDiscountException("Код не действителен, попробуйте ввести новый код!");
                        }
                            

                        Client client = null;
                        try
                        {
                            // ToString("0") gives the plain digits, e.g. 42 becomes "42".
                            client = CashDeskDomainService.GetUniqueInstance().FindDiscountExt(validationResult.ClientId.ToString("0"));
                        }
                        catch (MPDomainException)
                        {
                            // A client the till cannot find falls back to the configured default
                            // card. The tag then carries cash flag 1, and a request to create the
                            // client card is filed from the reply.
                            isCash = true;
                            client = CashDeskDomainService.GetUniqueInstance().FindDiscountExt(MeltaZaConfigManager.DefaultDiscountCard);
                            SaveClientInfo(validationResult, messageInfo.Result);
                        }
                        

                        // This tag is what SendData parses once the receipt closes, e.g. code ABC
                        // for client 42 on the default card gives ABC:42:1.
                        if (client != null)
                        {
                            client.ExtDiscountId = $"{discountCode}:{validationResult.ClientId}:{(isCash ? "1" : "0")}";
                            return client;
                        }
                    }
                    catch (MPDiscountException)
                    {
                        throw;
                    }
                    catch (MPDomainException)
                    {
                        throw;
                    }
                    catch (Exception exception)
                    {
                        // Only unexpected errors such as malformed JSON reach here; the discount
                        // and domain errors above are rethrown unchanged.
                        throw new MPDiscountException("Ошибка обработки результата от сервиса! " + exception.Message, exception);
                    }
                }
            }
            catch (MPDiscountException exception)
            {
                // Converted so callers handle a single exception type, keeping the original
                // message.
                throw new MPDomainException(exception.Message, exception);
            }
            catch (MPDomainException)
            {
                throw;
            }
            catch(Exception exception)
            {
                throw new MPDomainException("Ошибка обработки результата от сервиса! " + exception.Message, exception);
            }
            // Reached when the code does not match the mask or FindDiscountExt returned null.
            return null;
        }

        /// <summary>
        /// Only queues the report for a closed receipt carrying a MeltaZa tag; nothing is sent
        /// here. Receipts that are empty, cancelled or untagged are ignored. Any error is only
        /// logged, so closing a receipt never fails because of this.
        /// </summary>
        public void SendData(Receipt receipt)
        {
            if ((receipt.ReceiptItems.Length == 0 && receipt.RefundReceiptItems.Length == 0) 
                || receipt.WasCanceled || string.IsNullOrEmpty(receipt.ExtDiscountId))
                return;

            try
            {
                // Expects code:clientId:cashFlag as written by GetClient; any other shape is
                // skipped silently.
                string[] discountInfo = receipt.ExtDiscountId.Split(':');

                if (discountInfo.Length != 3)
                    return;

                // Rechecks the code against DiscountMask, so three-part tags from other discount
                // handlers are not reported.
                if (Regex.IsMatch(discountInfo[0], MeltaZaConfigManager.DiscountMask))
                {
                    // Prefers the recorded sales time, so a report delivered later still carries
                    // when the receipt was closed.
                    var closeTime = receipt.SalesExtData.ContainsKey(SalesExtKeys.SalesTime)
                        ? receipt.SalesExtData[SalesExtKeys.SalesTime]
                        : Const.DateTimeToString(DateTime.Now);
                    if (receipt.Type == Receipt.ReceiptType.Sale)
                    {
                        MessageInfo messageInfo = new MessageInfo { Function = "codewasused", Method = "POST", IsServerConnected = false};

                        // Amounts are in minor units and divided by 100, e.g. 12345 becomes
                        // 123.45. For each card payment type, a profile flag of 1 counts its sum
                        // as Other; any other value counts it as NoCash.
                        var paymentTypesSum = receipt.PrinterPaymentForPrimary;
                        decimal otherSum = 0;
                        decimal noCashSum = 0;
                        if (receipt.CurrentCashProfile.Parameters.GetNumberParameter(CashPvg.VisaCashSale) == 1)
                            otherSum += paymentTypesSum.GetSum(Devices.Printers.PaymentType.VisaCash).DecimalAmount/100;
                        else
                            noCashSum += paymentTypesSum.GetSum(Devices.Printers.PaymentType.VisaCash).DecimalAmount/100;

                        if (receipt.CurrentCashProfile.Parameters.GetNumberParameter(CashPvg.MasterCashSale) == 1)
                            otherSum += paymentTypesSum.GetSum(Devices.Printers.PaymentType.MasterCash).DecimalAmount/100;
                        else
                            noCashSum += paymentTypesSum.GetSum(Devices.Printers.PaymentType.MasterCash).DecimalAmount/100;

                        if (receipt.CurrentCashProfile.Parameters.GetNumberParameter(CashPvg.AmexCashSale) == 1)
                            otherSum += paymentTypesSum.GetSum(Devices.Printers.PaymentType.AmexCash).DecimalAmount/100;
                        else
                            noCashSum += paymentTypesSum.GetSum(Devices.Printers.PaymentType.AmexCash).DecimalAmount/100;

                        if (receipt.CurrentCashProfile.Parameters.GetNumberParameter(CashPvg.UserCashSale) == 1)
                            otherSum += paymentTypesSum.GetSum(Devices.Printers.PaymentType.UserCash).DecimalAmount/100;
                        else
                            noCashSum += paymentTypesSum.GetSum(Devices.Printers.PaymentType.UserCash).DecimalAmount/100;

                        if (receipt.CurrentCashProfile.Parameters.GetNumberParameter(CashPvg.OtherCashSale) == 1)
                            otherSum += paymentTypesSum.GetSum(Devices.Printers.PaymentType.OtherCash).DecimalAmount/100;
                        else
                            noCashSum += paymentTypesSum.GetSum(Devices.Printers.PaymentType.OtherCash).DecimalAmount/100;

                        // Cash is what the total leaves after card payments, e.g. a 100.00 total
                        // with 30.00 Visa as other and 20.00 Master as non-cash gives 50.00.
                        // Status is 0 for a default-card client (flag 1) and 1 otherwise. A
                        // non-numeric client id makes int.Parse throw, which is only logged.
                        var codeWasUsedParams = new CodeWasUsedDto
                        {
                            ServiceUrl = "{_url}",
                            CuponCode = discountInfo[0],
                            StoreId = MeltaZaConfigManager.StoreId,
                            TerminalId = $"{(CashDeskDomainService.GetUniqueInstance()?.SessionInfo.SareaId ?? 0):X4}{(short)(CashDeskDomainService.GetUniqueInstance()?.SessionInfo.SystemId ?? 0):X4}",
                            Un = $"{(CashDeskDomainService.GetUniqueInstance()?.SessionInfo.SessId ?? 0):X4}{(short)receipt.SystemNumber:X4}",
                            ClientId = int.Parse(discountInfo[1]),
                            Status = discountInfo[2] == "1" ? 0 : 1,
                            Result = 1,
                            CloseTime = closeTime,
                            Total = receipt.ReceiptSum.DecimalAmount/100,
                            Cash = receipt.ReceiptSum.DecimalAmount/100 - otherSum - noCashSum,
                            Other = otherSum,
                            NoCash = noCashSum
                        };
                        
                        messageInfo.Content = JsonConvert.SerializeObject(codeWasUsedParams);

                        // Written to disk only; the sender timer delivers it within about a
                        // minute, and the file survives a restart until delivered.
                        File.WriteAllText(GetFileName, JsonConvert.SerializeObject(messageInfo));
                    }
                    else if (receipt.Type == Receipt.ReceiptType.Back || receipt.Type == Receipt.ReceiptType.ClosingStorno)
                    {
                        MessageInfo messageInfo = new MessageInfo { Function = "cashback", Method = "POST", IsServerConnected = false};

                        var cashBackParams = new CashBackDto
                        {
                            ServiceUrl = "{_url}",
                            CuponCode = discountInfo[0],
                            StoreId = MeltaZaConfigManager.StoreId,
                            TerminalId = $"{(CashDeskDomainService.GetUniqueInstance()?.SessionInfo.SareaId ?? 0):X4}{(short)(CashDeskDomainService.GetUniqueInstance()?.SessionInfo.SystemId ?? 0):X4}",
                            Un = $"{(CashDeskDomainService.GetUniqueInstance()?.SessionInfo.SessId ?? 0):X4}{(short)receipt.SystemNumber:X4}",
                            ClientId = int.Parse(discountInfo[1]),
                            CloseTime = closeTime,
                            SumReduce = receipt.ReceiptSum.DecimalAmount/100
                        };
                        messageInfo.Content = JsonConvert.SerializeObject(cashBackParams);

                        File.WriteAllText(GetFileName, JsonConvert.SerializeObject(messageInfo));

                    }

                }
            }
            catch (Exception exception)
            {
                Log.Write(exception, this);
            }
        }

        /// <summary>
        /// Timestamped to the millisecond, so files written in different milliseconds get distinct
        /// names; the extension decides which timer picks a file up.
        /// </summary>
        private string GetFileName => 
            $"{_meltaZaLocalDirectory}{Path.DirectorySeparatorChar}{DateTime.Now:yyyyMMddHHmmssfff}.bcf";

        /// <summary>
        /// Same naming, with the .cfr extension read by the client form timer.
        /// </summary>
        private string GetFileNameClntForm =>
            $"{_meltaZaLocalDirectory}{Path.DirectorySeparatorChar}{DateTime.Now:yyyyMMddHHmmssfff}.cfr";

        /// <summary>
        /// Delivers each queued .bcf message through SendMessage. Success deletes the file, and an
        /// error result renames it to .erbcf, so the *.bcf scan skips it from then on. Other
        /// failures, such as no connection, leave the file for the next tick. Each file's failure
        /// is logged and does not stop the others.
        /// </summary>
        private void SenderTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Stopped first so a slow run cannot overlap the next tick; finally restarts it even
            // after an error.
            _senderTimer.Stop();
            
            try
            {
                // One sender at a time over the queue folder: the till (181 FindDiscount) and DiscountHelper each create
                // this module, and two senders sent each queued use twice.
                lock (QueueLock)
                foreach (var f in Directory.GetFiles(_meltaZaLocalDirectory, "*.bcf"))
                {
                    try
                    {
                        MessageInfo messageInfo = JsonConvert.DeserializeObject<MessageInfo>(File.ReadAllText(f));
                        messageInfo = SendMessage(messageInfo);
                        ValidateMessage(messageInfo);
                        // Replies to both codewasused and cashback are read with this DTO; only
                        // Result and Description are used.
                        var codeWasUsedResult = JsonConvert.DeserializeObject<CodeWasUsedResultDto>(messageInfo.Result);
                        if (codeWasUsedResult.Result.ToLower() == "error")
                        {
                            File.Move(f, f.Replace(".bcf", ".erbcf"));
                            throw new MPDiscountException("Ошибка получения результатта от сервиса! " + codeWasUsedResult.Description + "!");
                        }
                        File.Delete(f);
                    }
                    catch (Exception exception)
                    {
                        Log.Write(exception, this);
                    }
                }
            }
            catch (Exception exception)
            {
                Log.Write(exception, this);
            }
            finally
            {
                _senderTimer.Start();
            }
        }

        /// <summary>
        /// Turns each .cfr reply into client form results once FindDiscountExt can find the client
        /// by its id. A failed lookup is swallowed and the file stays, so it is retried every tick
        /// until the client is found.
        /// </summary>
        private void SenderClntFormTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            _senderClntFormTimer.Stop();
            try
            {
                // Read once per tick; its flags decide for every file whether results are stored
                // locally or globally.
                var currCashProf = CashDeskDomainService.GetUniqueInstance().CurrentCashProfile;
                lock (QueueLock)
                foreach (var f in Directory.GetFiles(_meltaZaLocalDirectory, "*.cfr"))
                {
                    try
                    {
                        String info = File.ReadAllText(f);
                        // Parsed twice: the typed DTO supplies ClientId, and the JObject lets form
                        // items pick any field of the raw reply by name.
                        var validationResult = JsonConvert.DeserializeObject<ValidationResultDto>(info);
                        JObject client = (JObject)JsonConvert.DeserializeObject(info);
                        Client c = null;
                        try
                        {
                            c = CashDeskDomainService.GetUniqueInstance().FindDiscountExt(validationResult.ClientId.ToString());
                        }
                        catch (Exception)
                        {
                        }
                        
                        if (c != null)
                        {
                            // Every configured form is filled for the client. Items whose trimmed
                            // ValueName is not a key of the reply are skipped, and a form with no
                            // matching item is not saved.
                            foreach (var clntForm in MeltaZaConfigManager.ClntForms)
                            {
                                if (currCashProf.Parameters[CashPvg.LocalResultClntForm])
                                {
                                    // The local variant sets TargetSystem; the global one below
                                    // does not.
                                    var r = new LocalClientFormResult(currCashProf.SareaId, currCashProf.CashDeskId,
                                        CashDeskDomainService.GetUniqueInstance().ReserveLocalClntFormResultPk())
                                    {
                                        ClientFormID = clntForm.ClntFormId,
                                        TargetSystem = 4, //карты клиентов
                                        FillTime = DateTime.Now,
                                        ClientID = c.ClientId
                                    };
                                    foreach (var clntFormItem in clntForm.Items)
                                    {
                                        if (client.ContainsKey(clntFormItem.ValueName.Trim()))
                                        {
                                            r.AddResultItem(new ClientFormResultItems(
                                                clntFormItem.ClntFormItemId,
                                                client[clntFormItem.ValueName.Trim()].Value<string>()
                                            ));
                                        }

                                    }

                                    if (r.ItemsCount > 0)
                                    {
                                        CashDeskDomainService.GetUniqueInstance().SaveLocalClntFormResult(r);
                                    }
                                }
                                else
                                {
                                    // Both variants reserve their key with
                                    // ReserveLocalClntFormResultPk.
                                    var r = new ClientFormResult(currCashProf.SareaId, currCashProf.CashDeskId,
                                        CashDeskDomainService.GetUniqueInstance().ReserveLocalClntFormResultPk())
                                    {
                                        ClientFormID = clntForm.ClntFormId,
                                        FillTime = DateTime.Now,
                                        ClientID = c.ClientId
                                    };
                                    foreach (var clntFormItem in clntForm.Items)
                                    {
                                        if (client.ContainsKey(clntFormItem.ValueName.Trim()))
                                        {
                                            r.AddResultItem(new ClientFormResultItems(
                                                clntFormItem.ClntFormItemId,
                                                client[clntFormItem.ValueName.Trim()].Value<string>()
                                            ));
                                        }

                                    }

                                    if (r.ItemsCount > 0)
                                    {
                                        CashDeskDomainService.GetUniqueInstance().SaveClntFormResult(r);
                                    }
                                }
                                
                            }
                            // Deleted only after every form was handled; an exception before this
                            // point leaves the file for the next tick.
                            File.Delete(f);
                        }
                    }
                    catch (Exception exception)
                    {
                        Log.Write(exception, this);
                    }
                }
            }
            catch (Exception exception)
            {
                Log.Write(exception, this);
            }
            finally
            {
                _senderClntFormTimer.Start();
            }
            
        }

        /// <summary>
        /// Binary-formats obj into a memory stream and returns the stream's internal array from
        /// GetBuffer; SendMessage sends its length as the prefix.
        /// </summary>
        private byte[] SerializeObject<T> (T obj)
        {
            System.Runtime.Serialization.IFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            MemoryStream ms = new MemoryStream();
            formatter.Serialize(ms, obj);

            byte[] bytes = ms.GetBuffer();
            ms.Close();

            return bytes;
        }

        /// <summary>
        /// Reads a reply through MessageBinder, so the stream may name only T and a few simple
        /// types. Any other type throws SerializationException, which leaves SendMessage unwrapped.
        /// </summary>
        private T Deserialize<T>(byte[] data)
        {
            MemoryStream ms = new MemoryStream(data);
            System.Runtime.Serialization.IFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            formatter.Binder = new MessageBinder<T>();
            T obj = (T)formatter.Deserialize(ms);
            ms.Close();

            return obj;
        }

        /// <summary>
        /// Accepts the exact full name of TAllowed, or any resolvable primitive, enum, string,
        /// decimal or DateTime; every other type name is refused.
        /// </summary>
        private sealed class MessageBinder<TAllowed> : System.Runtime.Serialization.SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                if (typeName == typeof(TAllowed).FullName)
                    return typeof(TAllowed);
                // throwOnError is false, so an unknown name yields null and falls through to the
                // refusal.
                var type = Type.GetType($"{typeName}, {assemblyName}", false);
                if (type != null && (type.IsPrimitive || type.IsEnum || type == typeof(string)
                    || type == typeof(decimal) || type == typeof(DateTime)))
                    return type;
                throw new System.Runtime.Serialization.SerializationException($"Type {typeName} is not allowed.");
            }
        }

        /// <summary>
        /// Makes one blocking request per TCP connection to IpProxy:PortNumber. The request is a
        /// 4-byte big-endian length followed by the binary MessageInfo, and the reply uses the same
        /// framing and replaces the request. Connect, send and read errors become
        /// MPDiscountException, as does an empty reply.
        /// </summary>
        private MessageInfo SendMessage(MessageInfo message)
        {
            List<byte> result = new List<byte>();
            try
            {
                var receiveTimeout = MeltaZaConfigManager.ReceiveTimeout;
                TcpClient client = new TcpClient { ReceiveTimeout = receiveTimeout};
                var c = client.BeginConnect(MeltaZaConfigManager.IpProxy, MeltaZaConfigManager.PortNumber, null, null);
                // Waits up to ReceiveTimeout ms for the connection; the throw leaves at once, so
                // this acts as a single timed wait.
                while (!c.AsyncWaitHandle.WaitOne(receiveTimeout, true))
                {
                    throw new Exception("Timeout error!");
                }

                var messageBytes = SerializeObject(message);
                var messageSize = SetMessageSize(messageBytes.Length);
                client.Client.Send(messageSize, SocketFlags.None);
                client.Client.Send(messageBytes, SocketFlags.None);
                // The reply is read only while the socket reports connected; otherwise result
                // stays empty and the empty-reply error follows.
                if (client.Client.Connected)
                {
                    // First the 4-byte length, then exactly that many payload bytes.
                    var bts = ReadData(client.Client, 4);
                    var length = GetMessageSize(bts);
                    result.AddRange(ReadData(client.Client, length));
                }

                try
                {
                    // Close errors are ignored because the reply has already been read.
                    client.Close();
                }
                catch (Exception)
                {
                }
            }
            catch (Exception exception)
            {
                throw new MPDiscountException("Ошибка обращения к прокси!", exception);
            }
            if (result.Count <= 0)
            {
                throw new MPDiscountException("Ошибка получения результата от сервиса!");
            }
            return Deserialize<MessageInfo>(result.ToArray());
        }

        /// <summary>
        /// Polls until exactly length bytes have arrived. It receives only what Available reports
        /// and sleeps 100 ms when nothing came. A run of empty polls adding up to ReceiveTimeout
        /// throws, e.g. 5000 ms allows 50 in a row, and any received data resets the count.
        /// </summary>
        private byte[] ReadData(Socket tcpClient, int length)
        {
            byte[] buffer = new byte[length];
            var total = 0;
            var cycles = 0;
            var receiveTimeout = MeltaZaConfigManager.ReceiveTimeout;
            while (total != length)
            {
                var len = 0;
                if (tcpClient.Available > 0)
                {
                    len = tcpClient.Receive(buffer, total, length - total, SocketFlags.None);
                }

                total += len;
                if (len == 0)
                {
                    cycles++;
                    System.Threading.Thread.Sleep(100);
                }
                else
                {
                    cycles = 0;
                }
                if (cycles == receiveTimeout/100)
                {
                    throw new Exception("Превышен интервал ожидания!");
                }

            }

            return buffer;
        }

        /// <summary>
        /// The reply must come from a connected service and carry a non-empty Result; callers parse
        /// Result only after this check.
        /// </summary>
        private void ValidateMessage(MessageInfo message)
        {
            if (!message.IsServerConnected)
            {
                throw new MPDiscountException("Связь с сервисом отсутствует! Попробуйте позже!");
            }
            if (string.IsNullOrEmpty(message.Result))
            {
                throw new MPDiscountException("Ошибка получения результата от сервиса!");
            }
        }

        /// <summary>
        /// Writes each byte as two hex digits and parses the joined string, e.g. 00 00 01 2C gives
        /// 0000012C, which is 300.
        /// </summary>
        private int GetMessageSize(byte[] bytes)
        {
            string s = string.Empty;
            foreach (var b in bytes)
            {
                s += b.ToString("X2");
            }

            return int.Parse(s, System.Globalization.NumberStyles.HexNumber);
        }

        /// <summary>
        /// Inverse of GetMessageSize: eight hex digits split into four bytes, most significant
        /// first, e.g. 300 gives 00 00 01 2C.
        /// </summary>
        private byte[] SetMessageSize(int size)
        {
            List<byte> result = new List<byte>();
            var s = size.ToString("X8");
            result.Add(byte.Parse(s.Substring(0, 2), System.Globalization.NumberStyles.HexNumber));
            result.Add(byte.Parse(s.Substring(2, 2), System.Globalization.NumberStyles.HexNumber));
            result.Add(byte.Parse(s.Substring(4, 2), System.Globalization.NumberStyles.HexNumber));
            result.Add(byte.Parse(s.Substring(6, 2), System.Globalization.NumberStyles.HexNumber));
            return result.ToArray();
        }

        /// <summary>
        /// Files a request of type 18 to create the client card from the validation reply. It does
        /// so only when the profile enables CloseRequest, Reasons and ExchangeReplies; otherwise
        /// nothing is saved.
        /// </summary>
        private void SaveClientInfo(ValidationResultDto clientInfo, string allInfo)
        {
            var currCashProf = CashDeskDomainService.GetUniqueInstance().CurrentCashProfile;
            if (currCashProf.Parameters[CashPvg.CloseRequest]
                && currCashProf.Parameters[CashPvg.Reasons]
                && currCashProf.Parameters[CashPvg.ExchangeReplies])
            {
                RequestBase r;
                bool isLocal;
                // LocalResultRequest and LocalRequests must agree: both on gives a LocalRequest
                // and both off a BackRequest. A mix logs a warning and saves neither the request
                // nor the .cfr file.
                if (currCashProf.Parameters[CashPvg.LocalResultRequest] 
                    && currCashProf.Parameters[CashPvg.LocalRequests])
                {
                    r = new LocalRequest(currCashProf.SareaId, currCashProf.CashDeskId,
                        CashDeskDomainService.GetUniqueInstance().ReserveLocalRequestPk())
                    {
                        TargetSystem = 4 //карты клиентов
                    };
                    isLocal = true;
                }
                else if (!currCashProf.Parameters[CashPvg.LocalResultRequest] && 
                    !currCashProf.Parameters[CashPvg.LocalRequests])
                {
                    r = new BackRequest(currCashProf.SareaId, currCashProf.CashDeskId,
                        CashDeskDomainService.GetUniqueInstance().ReserveBackRequestPk());
                    isLocal = false;
                }
                else
                {
                    Log.Write("Заявки по карточкам и по клиентам должны формироваться либо локально либо глобально!", Log.MessageType.Warning, this);
                    return;
                }

                r.RequestTime = DateTime.Now;
                r.RequestType = 18; //Создание карточек клиентов
                r.AddRequestItem(new RequestItem((int)RequestField.ClientId, clientInfo.ClientId));
                // DiscountType and DiscountAmount are fixed at 0; the group and DiscountKind come
                // from the config.
                r.AddRequestItem(new RequestItem((int)RequestField.DiscountType, 0));
                r.AddRequestItem(new RequestItem((int)RequestField.DiscountCard, clientInfo.CardName.Trim()));
                r.AddRequestItem(new RequestItem((int)RequestField.DiscountGroup, MeltaZaConfigManager.GroupId));
                r.AddRequestItem(new RequestItem((int)RequestField.DiscountKind, MeltaZaConfigManager.IsPayment));
                r.AddRequestItem(new RequestItem((int)RequestField.DiscountAmount, 0));
                r.AddRequestItem(new RequestItem((int)RequestField.ClientFullName, clientInfo.ClientName.Trim()));
                // Optional fields are added only when they are non-empty after trimming.
                if (!String.IsNullOrEmpty(clientInfo.Birthday.Trim()))
                {
                    r.AddRequestItem(new RequestItem((int)RequestField.ClientBirthday, clientInfo.Birthday.Trim()));
                }
                if (!String.IsNullOrEmpty(clientInfo.Email.Trim()))
                {
                    r.AddRequestItem(new RequestItem((int)RequestField.ClientEMail, clientInfo.Email.Trim()));
                }
                if (!String.IsNullOrEmpty(clientInfo.Phone.Trim()))
                {
                    r.AddRequestItem(new RequestItem((int)RequestField.ClientMobilePhone, clientInfo.Phone.Trim()));
                }
                // isLocal mirrors the branch above, so each cast matches the type created there.
                if(isLocal)
                {
                    CashDeskDomainService.GetUniqueInstance().SaveLocalRequest((LocalRequest)r);
                } else
                {
                    CashDeskDomainService.GetUniqueInstance().SaveBackRequest((BackRequest)r);
                }
                // The whole reply text is kept, not just the DTO fields, so form items can read
                // any field by name.
                if (currCashProf.Parameters[CashPvg.ReturnAnswers])
                {
                    File.WriteAllText(GetFileNameClntForm, allInfo);
                }
            }
        }
    }
}
