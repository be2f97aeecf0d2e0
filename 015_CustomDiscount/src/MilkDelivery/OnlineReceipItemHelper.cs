/*
 * Gives a sale's discount the client's earlier purchases, fetched over HTTP, and sends every
 * closed receipt to the same server through a local file queue. LoadOldReceiptItems asks the
 * server for the client's purchases and stores, in the receipt's ReceiptTmpEnvironment, a table of
 * group id to total quantity and the client id it was loaded for. SaveReceiptFromSend turns a
 * closed receipt into an AddReceipt request URL and writes it to a .rec file.
 * SendNotSendedReceipts then replays every queued file and deletes only those the server confirms.
 * The constructor and each load on a sale receipt also replay the queue, so unsent receipts are
 * retried on later activity.
 */
using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.CashDesk.Discount.DiscParser;
using QuaneRen.MP2003.CashDesk.Globals.Exceptions;
using QuaneRen.MP2003.Globals.CashDesk;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Xml;
using NumProperty = QuaneRen.MP2003.Globals.SyncConst.NumProperty;

namespace CustomDiscount.MilkDelivery
{
    internal class OnlineReceipItemHelper
    {
        /// <summary>
        /// Base URL: the host comes from the profile's OLEStorage parameter, followed by a fixed
        /// path segment.
        /// </summary>
        private string _serverFulPath => "http://" + _serverPath + "/18BC649B-5C23-4cac-BF2A-096F1AAAE206";
        /// <summary>
        /// Placeholders: {0} is the base URL and {1} is the client id.
        /// </summary>
        private string _urlGetArticles => "{0}/GetArticles?ClientId={1}";

        /// <summary>
        /// Placeholders in order: base URL, receipt barcode, sales time, sales type, client id,
        /// cash desk id, fiscal number, articles. Values are inserted as they are by string.Format.
        /// </summary>
        private string _urlAddReceipt => "{0}/AddReceipt?Unc={1}&SalesTime={2}&SalesType={3}&ClientId={4}&CashDeskId={5}&FRecNum={6}&Articles={7}";

        /// <summary>
        /// Keys into receipt.ReceiptTmpEnvironment. The first holds the Hashtable of earlier
        /// quantities, the second marks that the no-connection warning was shown for this receipt,
        /// and the third holds the client id the table was loaded for.
        /// </summary>
        private readonly Guid _oldRecieptItems = new Guid("{06354F8B-7542-42AF-BD75-8CB84A81E907}");
        private readonly Guid _isShowMessage = new Guid("{A6FE430F-9ED6-4244-A35C-90EB50027F86}");
        private readonly Guid _oldClientId = new Guid("{AA0D4F94-C743-4D8C-8180-AE8D5A2A0BC9}");
        /// <summary>
        /// Read once, when the helper is constructed; later profile changes are not seen.
        /// </summary>
        private readonly string _serverPath = CashDeskDomainService.GetUniqueInstance().CurrentCashProfile.Parameters.GetStringParameter(CashSPvg.OLEStorage);
        /// <summary>
        /// A relative path, so both the queue directory and its files are resolved against the
        /// process's current directory.
        /// </summary>
        private string OnlineReceiptItemLocalDirectory = "MilkDeliveryReceiptItem";
        private Char _separatorValue = '|';
        /// <summary>
        /// The profile value is multiplied by 1000 because HttpWebRequest.Timeout is in
        /// milliseconds; for example, 30 becomes 30000.
        /// </summary>
        private int _timeout = CashDeskDomainService.GetUniqueInstance().CurrentCashProfile.Parameters.AppServerTimeOut * 1000;

        /// <summary>
        /// Создаёт локальный каталог и отправляет неотправленные чеки
        /// </summary>
        public OnlineReceipItemHelper()
        {
            // Failures here are only logged, so building the helper, and the discount that owns
            // it, does not throw.
            try
            {
                if (!System.IO.Directory.Exists(OnlineReceiptItemLocalDirectory))
                {
                    System.IO.Directory.CreateDirectory(OnlineReceiptItemLocalDirectory);
                }

                SendNotSendedReceipts();
            }
            catch (Exception ex)
            {
                Log.Write(ex, this);
            }
        }

        /// <summary>
        /// Acts on sale receipts only. Other receipt types leave the environment untouched and do
        /// not trigger a replay of the queue.
        /// </summary>
        public void LoadOldReceiptItems(Receipt receipt)
        {
            if (receipt.Type == Receipt.ReceiptType.Sale)
            {
                SendNotSendedReceipts();

                // The null-conditional chain gives null when no discount or client is attached.
                // That case goes to the else branch, which clears the cached data.
                if (!string.IsNullOrEmpty(receipt.ReceiptDiscount?.Client?.ClientId.ToString()))
                {
                    string currentClientId = receipt.ReceiptDiscount.Client.ClientId.ToString("0");
                    string oldClientId = string.Empty;

                    if (receipt.ReceiptTmpEnvironment.ContainsKey(_oldClientId))

                    {
                        oldClientId = (string)receipt.ReceiptTmpEnvironment[_oldClientId];
                    }


                    // The server is asked only when the client differs from the one last loaded
                    // for this receipt. Repeated calls for the same client reuse the stored table
                    // without a request.
                    if (currentClientId != oldClientId)
                    {
                        try
                        {
                            HttpWebRequest requestPostPrint =
                                (HttpWebRequest)WebRequest.Create(string.Format(_urlGetArticles, _serverFulPath, currentClientId));
                            requestPostPrint.Timeout = _timeout;

                            using (WebResponse responsePostPrint = requestPostPrint.GetResponse())
                            {
                                using (Stream streamPostPrint = responsePostPrint.GetResponseStream())
                                {
                                    XmlDocument xmldoc = new XmlDocument();
                                    // With no resolver, the parser does not fetch external DTDs or
                                    // entities named in the response.
                                    xmldoc.XmlResolver = null;

                                    if (streamPostPrint != null)
                                    {
                                        xmldoc.Load(streamPostPrint);

                                        // Each ResultQuery element is expected to carry GroupId
                                        // and Qty children. int.Parse throws on non-numeric text,
                                        // which leads to the catch block below.
                                        XmlNodeList recordNodes = xmldoc.GetElementsByTagName("ResultQuery");
                                        Hashtable newOldRecieptItems = new Hashtable();

                                        if (recordNodes.Count > 0)
                                            foreach (XmlNode node in recordNodes)
                                            {
                                                int? grpId = null;
                                                int? countItem = null;

                                                foreach (XmlNode itemNode in node.ChildNodes)
                                                {
                                                    if (itemNode.Name == "GroupId")
                                                    {
                                                        grpId = int.Parse(itemNode.InnerText);
                                                    }
                                                    if (itemNode.Name == "Qty")
                                                    {
                                                        countItem = int.Parse(itemNode.InnerText);
                                                    }
                                                }

                                                // Records missing either child are skipped. Records
                                                // with the same group are summed: GroupId 5 with Qty
                                                // 2 and GroupId 5 with Qty 3 give {5: 5}.
                                                if (countItem.HasValue && grpId.HasValue)
                                                {
                                                    if (newOldRecieptItems.ContainsKey(grpId.Value))
                                                    {
                                                        int oldValue = (int)newOldRecieptItems[grpId.Value];
                                                        newOldRecieptItems[grpId.Value] = oldValue + countItem.Value;
                                                    }
                                                    else
                                                    {
                                                        newOldRecieptItems.Add(grpId.Value, countItem.Value);
                                                    }
                                                }
                                            }

                                        if (!receipt.ReceiptTmpEnvironment.ContainsKey(_oldRecieptItems))
                                        {
                                            receipt.ReceiptTmpEnvironment.Add(_oldRecieptItems, newOldRecieptItems);
                                        }
                                        else
                                        {
                                            receipt.ReceiptTmpEnvironment[_oldRecieptItems] = newOldRecieptItems;
                                        }

                                        // The client id is stored only after the table is stored,
                                        // so a failed request leaves no client id and the next
                                        // call tries again.
                                        if (!receipt.ReceiptTmpEnvironment.ContainsKey(_oldClientId))
                                        {
                                            receipt.ReceiptTmpEnvironment.Add(_oldClientId, currentClientId);
                                        }
                                        else
                                        {
                                            receipt.ReceiptTmpEnvironment[_oldClientId] = currentClientId;
                                        }

                                    }
                                }
                            }
                        }
                        catch (Exception Ex)
                        {
                            // The flag key is never removed, so the warning is shown at most once
                            // per receipt even if every later request fails.
                            if (!receipt.ReceiptTmpEnvironment.ContainsKey(_isShowMessage))
                            {
                                CashDeskDomainService.GetUniqueInstance().ShowDomainMessage(MessageType.Warning, @"Отсутствует связь с сервером. Расчёт количества товара будет осуществляться для условия отсутствия у покупателя предыдущих покупок.");
                                receipt.ReceiptTmpEnvironment.Add(_isShowMessage, true);
                            }
                            
                            Log.Write(Ex, this);

                            // Dropping both keys leaves this receipt with no earlier-purchase
                            // table, and the next call sends the request again because the client
                            // id no longer matches.
                            if (receipt.ReceiptTmpEnvironment.ContainsKey(_oldRecieptItems))
                            {
                                receipt.ReceiptTmpEnvironment.Remove(_oldRecieptItems);
                            }

                            if (receipt.ReceiptTmpEnvironment.ContainsKey(_oldClientId))
                            {
                                receipt.ReceiptTmpEnvironment.Remove(_oldClientId);
                            }
                        }
                    }
                }
                else
                {
                    // With no client attached, the cached data is cleared, so a client set later
                    // causes a fresh load.
                    if (receipt.ReceiptTmpEnvironment.ContainsKey(_oldRecieptItems))
                    {
                        receipt.ReceiptTmpEnvironment.Remove(_oldRecieptItems);
                    }

                    if (receipt.ReceiptTmpEnvironment.ContainsKey(_oldClientId))
                    {
                        receipt.ReceiptTmpEnvironment.Remove(_oldClientId);
                    }
                }
            }
        }

        /// <summary>
        /// Each .rec file holds a complete request URL. Files are sent one by one, and a failure on
        /// one file is logged without stopping the others.
        /// </summary>
        private void SendNotSendedReceipts()
        {
            var currDirectory = Directory.GetFiles(OnlineReceiptItemLocalDirectory, "*.rec");
            foreach (string fileName in currDirectory)
            {
                try
                {
                    HttpWebRequest requestPostPrint = (HttpWebRequest)WebRequest.Create(File.ReadAllText(fileName));
                    requestPostPrint.Timeout = _timeout;

                    using (WebResponse responsePostPrint = requestPostPrint.GetResponse())
                    {
                        using (Stream streamPostPrint = responsePostPrint.GetResponseStream())
                        {
                            XmlDocument xmldoc = new XmlDocument();
                            xmldoc.XmlResolver = null;

                            if (streamPostPrint != null)
                            {
                                xmldoc.Load(streamPostPrint);

                                XmlNodeList recordNodes = xmldoc.GetElementsByTagName("result");

                                if (recordNodes.Count == 0)
                                {
                                    throw new MPDiscountException($"Не отправить данные из файла [{fileName}]!");
                                }
                                // The reply must contain a "result" element whose first value is
                                // an integer of at least 1; for example, <result>0</result> counts
                                // as a failure. A missing element or a null stream also throws.
                                if (recordNodes.Count > 0 && int.Parse(recordNodes[0].InnerText) < 1)
                                {
                                    throw new MPDiscountException($"Не отправить данные из файла [{fileName}]!");
                                }
                            }
                            else
                            {
                                throw new MPDiscountException($"Не отправить данные из файла [{fileName}]!");
                            }

                        }
                    }

                    // Reached only after a confirmed reply, so a failed file stays in the
                    // directory and is sent again on the next replay.
                    File.Delete(fileName);
                }
                catch (Exception ex)
                {
                    Log.Write(ex, this);
                }
            }
        }

        public void SaveReceiptFromSend(Receipt receipt)
        {
            try
            {
                // A receipt with no sale lines and no refund lines is not queued.
                if (receipt.ReceiptItems.Length == 0 && receipt.RefundReceiptItems.Length == 0)
                {
                    return;
                }

                if (!string.IsNullOrEmpty(receipt.ReceiptDiscount?.Client?.ClientId.ToString()))
                {
                    string clientId = receipt.ReceiptDiscount.Client.ClientId.ToString();

                    string salesTime = string.Empty;
                    // Sale maps to 0, Refund to 1, and every other type to 2. Types other than
                    // Sale, Refund and PartialCancel keep an empty sales time and an empty article
                    // list.
                    int salesType = (receipt.Type == Receipt.ReceiptType.Sale ? 0 : (receipt.Type == Receipt.ReceiptType.Refund ? 1 : 2));
                    string item = salesType.ToString();
                    string uncNumber = receipt.ReceiptBarcode;
                    int cashDeskIdInt = receipt.CurrentCashDeskId;
                    string cashDeskId = cashDeskIdInt.ToString();
                    string fRecNum = receipt.FiscalNumber;

                    string articles = string.Empty;
                    string fileName;

                    if (receipt.Type == Receipt.ReceiptType.Sale)
                    {
                        salesTime = receipt.SalesTime;

                        foreach (Receipt.ReceiptItem rItemForSend in receipt.ReceiptItems)
                        {
                            if (!rItemForSend.IsCancel)
                            {
                                // Quantities are sent as whole units of the package's quantity
                                // step, with 0 treated as 1000. A piece count is multiplied by the
                                // step as it is; a non-piece Amount is divided by 1000 first.
                                // Example: step 0 and a non-piece Amount of 1500 give 1000 * 1.5 =
                                // 1500. The cast drops any fraction.
                                int step = (int)rItemForSend.CurrentPackage.GetNumberProperty(NumProperty.PropertyKey.QuantStep);

                                if (step == 0)
                                {
                                    step = 1000;
                                }
                                int val = (int)(step * (rItemForSend.Count.Type == Quantity.QuantityTypes.Piece
                                                         ? (decimal)rItemForSend.Count.Amount
                                                         : (decimal)rItemForSend.Count.Amount / 1000));

                                //Формат выходной строки grpId,PackId,qty
                                articles += string.Format("{0}{1},{2},{3}", string.IsNullOrEmpty(articles) ? string.Empty : "|",
                                    rItemForSend.CurrentGrpId, rItemForSend.PackId, val);
                            }
                        }
                    }
                    else if (receipt.Type == Receipt.ReceiptType.Refund)
                    {
                        salesTime = receipt.RefundReasonSalesTime;
                        foreach (Receipt.OfflineReceiptItem rItemForSend in receipt.RefundReceiptItems)
                        {
                            int packId = rItemForSend.PackId;

                            // A missing package gives a null step, which is also replaced by 1000.
                            int? step = (int?)rItemForSend.GetPackage(packId)?.GetNumberProperty(NumProperty.PropertyKey.QuantStep);
                            if (step == null || step == 0)
                            {
                                step = 1000;
                            }
                            decimal? stepDec = step;
                            decimal selectedCountQty = rItemForSend.SelectedCount.Type == Quantity.QuantityTypes.Piece
                                                           ? (decimal)rItemForSend.SelectedCount.Amount
                                                           : (decimal)rItemForSend.SelectedCount.Amount / 1000;
                            decimal? val = stepDec * selectedCountQty;
                            int val2 = (int)val.Value;
                            // Refund quantities are sent negative, so 2 pieces with step 1 are
                            // sent as -2.
                            val2 *= -1;

                            articles += string.Format("{0}{1},{2},{3}", string.IsNullOrEmpty(articles) ? string.Empty : "|",
                                rItemForSend.CurrentGrpId, rItemForSend.PackId, val2);
                        }
                    }
                    else if (receipt.Type == Receipt.ReceiptType.PartialCancel)
                    {
                        salesTime = receipt.RefundReasonSalesTime;
                        foreach (Receipt.OfflineReceiptItem rItemForSend in receipt.RefundReceiptItems)
                        {
                            int packId = rItemForSend.PackId;

                            int? step = (int?)rItemForSend.GetPackage(packId)?.GetNumberProperty(NumProperty.PropertyKey.QuantStep);

                            if (step == null || step == 0)
                            {
                                step = 1000;
                            }
                            decimal? stepDec = step;
                            // A partial cancel takes its quantity from SelectedCountNulabel, where
                            // a refund uses SelectedCount. Otherwise the conversion and the
                            // negation are the same.
                            decimal selectedCountQty =
                                rItemForSend.SelectedCountNulabel.Type == Quantity.QuantityTypes.Piece
                                    ? (decimal)rItemForSend.SelectedCountNulabel.Amount
                                    : (decimal)rItemForSend.SelectedCountNulabel.Amount / 1000;
                            decimal? val = stepDec * selectedCountQty;
                            int val2 = (int)val.Value;
                            val2 *= -1;

                            articles += string.Format("{0}{1},{2},{3}", string.IsNullOrEmpty(articles) ? string.Empty : "|",
                                rItemForSend.CurrentGrpId, rItemForSend.PackId, val2);
                        }
                    }

                    // This variable holds the full request URL, and that URL becomes the content
                    // of the queued file.
                    fileName = string.Format(_urlAddReceipt, _serverFulPath, uncNumber, salesTime, item, clientId, cashDeskId, fRecNum, articles);

                    // The URL is written to disk before any send, so a receipt that fails to send,
                    // or that is interrupted, stays queued. The replay right after sends this file
                    // along with any older ones.
                    File.WriteAllText(GetFileName, fileName);

                    //Отсылаем неотправленные документы
                    SendNotSendedReceipts();
                }
            }
            catch (Exception ex)
            {
                Log.Write(ex, this);
            }
        }

        /// <summary>
        /// The name is the queue directory, the path separator and the local time to the
        /// millisecond, with a .rec extension; for example,
        /// "MilkDeliveryReceiptItem\20240101120000123.rec".
        /// </summary>
        private string GetFileName => String.Format("{0}{1}{2:yyyyMMddHHmmssfff}.rec", OnlineReceiptItemLocalDirectory, Path.DirectorySeparatorChar, DateTime.Now);
    }
}
