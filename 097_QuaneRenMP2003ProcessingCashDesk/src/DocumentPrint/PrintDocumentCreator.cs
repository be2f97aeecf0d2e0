namespace QuaneRen.MP2003.ProcessingCashDesk.DocumentPrint
{
    using System;
    using System.Collections.Generic;
    using QuaneRen.Devices.Printers;
    using QuaneRen.Globals.Units;
    using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
    using OfflineReceiptItem = QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Receipt.OfflineReceiptItem;
    using ReceiptType = QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Receipt.ReceiptType;
    using QuaneRen.MP2003.CommonUnits.Permissions;
    using QuaneRen.MP2003.Entities;
    using QuaneRen.MP2003.Globals;
    using QuaneRen.MP2003.Globals.CashDesk;
    using QuaneRen.MP2003.Globals.OnlineServices;
    using QuaneRen.MP2003.ProcessingCashDesk.Entities.DocumentPrint;
    using QuaneRen.MP2003.ProcessingCashDesk.Entities.Domain;
    using QuaneRen.MP2003.ProcessingCashDesk.Entities.Profile;
    using ReceiptItem = QuaneRen.MP2003.ProcessingCashDesk.Entities.DocumentPrint.ReceiptItem;
    using SalesReceiptItem = QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Receipt.ReceiptItem;

    /// <summary>
    /// Производит рекционирование встроеных в документы полей для печати.
    /// </summary>
    public class PrintDocumentCreator
    {
        /// <summary>
        /// Сервис работы с системными номерами.
        /// </summary>
        private ISystemNumbersService systemNumbersService;

        /// <summary>
        /// Показывает окно которое информирует пользователя о сдаче сдачи что бы он явно подтвердил получение.
        /// </summary>
        private IShowPaymentMessage showPaymentMessage;

        /// <summary>
        /// Профайл пользователя.
        /// </summary>
        private PCashProfile profile;

        /// <summary>
        /// Проверяет наличие разрешения.
        /// </summary>
        private IPermissionChecker permissionChecker;

        /// <summary>
        /// Initializes a new instance of the <see cref="PrintDocumentCreator"/> class.
        /// </summary>
        /// <param name="permissionChecker">Прверяет дается ли пользователю указанное разрешение.</param>
        /// <param name="systemArtCodeService">Сервис работы с системными артикулами.</param>
        /// <param name="showPaymentMessage">Показывает окно которое информирует пользователя о сдаче сдачи что бы он явно подтвердил получение.</param>
        /// <param name="profile">Профайл пользователя.</param>
        public PrintDocumentCreator(IPermissionChecker permissionChecker, ISystemNumbersService systemArtCodeService, IShowPaymentMessage showPaymentMessage, PCashProfile profile)
        {
            this.systemNumbersService = systemArtCodeService;
            this.showPaymentMessage = showPaymentMessage;
            this.profile = profile;
            this.permissionChecker = permissionChecker;
        }

        /// <summary>
        /// Создает документ для печати накладной для клиентского заказа.
        /// </summary>
        /// <param name="documentForPrint">Документ для печати.</param>
        /// <param name="printerFeatures">Характеристики принтера.</param>
        /// <param name="client">Клиент.</param>
        /// <param name="account">Счет клиента.</param>
        /// <returns>Документ для печати накладной для клиентского заказа.</returns>
        public DocumentForPrint CreateClientOrder(DocumentForPrint documentForPrint, PrinterFeatures printerFeatures, Client client, Account account)
        {
            // The invoice body is fixed text and is built from the items already in the document,
            // so those items must be filled in before this call.
            documentForPrint.Type = PrintDocType.Invoice;
            documentForPrint.TextDocData = this.CreateInvoiceTextBody(documentForPrint, printerFeatures.TextDocLineLength, client, account);
            return documentForPrint;
        }

        /// <summary>
        /// Создает чек о продаже товара из расчетов при помощи интуитивного интерфейса.
        /// </summary>
        /// <param name="totalReceiptSum">Сумма чека о продаже товара.</param>
        /// <returns>Чек о продаже товара.</returns>
        public DocumentForPrint CreateReceipt(Money totalReceiptSum)
        {
            DocumentForPrint newDocForPrint = this.CreateNewDocument();
            newDocForPrint.ReceiptItems.Add(this.GetDefaultNoSaleDataItem(totalReceiptSum));
            // The bottom comments are built after the line is added, and the barcode after the
            // document numbers are set.
            newDocForPrint.BottomReceiptComment = this.CreateBottomComments(newDocForPrint);

            this.CreateBarcode(newDocForPrint);

            return newDocForPrint;
        }

        /// <summary>
        /// Создает чек о продаже товара из расчетов.
        /// </summary>
        /// <param name="receiptItem">чек о продаже товара из расчетов.</param>
        /// <returns>Чек о продаже товара из расчетов.</returns>
        public DocumentForPrint CreateReceipt(ReceiptItem receiptItem)
        {
            DocumentForPrint newDocForPrint = this.CreateNewDocument();
            newDocForPrint.ReceiptItems.Add(receiptItem);
            newDocForPrint.BottomReceiptComment = this.CreateBottomComments(newDocForPrint);

            // Если необходимо печатать баркод корзины - будем печатать на каждой печаталке.
            this.CreateBarcode(newDocForPrint);

            return newDocForPrint;
        }

        /// <summary>
        /// Создание чека, на основе позиций оффлайн возврата.
        /// </summary>
        /// <param name="dataSet">Данные по оффлайн возврату.</param>
        /// <param name="documentGuids">Коллекция информации о чеках сдачи.</param>
        /// <param name="totalReceiptSum">Сумма чека.</param>
        /// <param name="ignoreReceiptSum">true - игнорировать сумму чека.</param>
        /// <returns>Чек с вычетом суммы документа сдачи(вносить в фискальный регистратор).</returns>
        public DocumentForPrint CreateReceipt(RefundServiceDataSet dataSet, ICollection<Guid> documentGuids, Money totalReceiptSum, bool ignoreReceiptSum)
        {
            List<string> documentGuidStrings = new List<string>(documentGuids.Count);
            DocumentForPrint newDocForPrint = this.CreateNewDocument(); // новый документ для печати.
            foreach (Guid documentGuid in documentGuids)
            {
                documentGuidStrings.Add(documentGuid.ToString());
            }

            foreach (RefundServiceDataSet.ReceiptHeaderRow rowHeader in dataSet.ReceiptHeader)
            {
                Money totalCheckPaymentSum = new Money(0);

                // Определяем, стоит ли вычитать данный оффлайн чек из чека ПМ.
                Money receiptSum = new Money(rowHeader.ReceiptSum);
                foreach (RefundServiceDataSet.ReceiptPaymentRow rowPayment in rowHeader.GetReceiptPaymentRows())
                {
                    if (!rowPayment.IsCardTransactionInfoNull())
                    {
                        // The card transaction text is compared as a whole with each guid's
                        // default string form. A guid stored in any other format or case will not
                        // match, and its payment will not be counted.
                        if (documentGuidStrings.Contains(rowPayment.CardTransactionInfo))
                        {
                            totalCheckPaymentSum += new Money(rowPayment.PaymentSum);
                        }
                    }
                }

                // An offline receipt counts in full only when the payments tied to the given
                // change documents add up exactly to its sum. Otherwise only the matched part goes
                // in, as a single placeholder line of that amount. For example, a receipt of 500
                // with 200 matched gives one 200 line instead of its positions. A receipt with no
                // matching payments still adds a line, of zero.
                if (totalCheckPaymentSum != receiptSum)
                {
                    newDocForPrint.ReceiptItems.Add(this.GetDefaultCustomPaymentItem(totalCheckPaymentSum, rowHeader.SRecNum));
                    continue;
                }

                // Sale positions are added before refund positions are subtracted. Refund rows
                // only reduce lines already in the list, so they must come after the sales they
                // refer to.
                this.CreateReceiptItems(newDocForPrint.ReceiptItems, rowHeader.GetReceiptPositionRows());
                this.CreateRefundReceiptItems(newDocForPrint.ReceiptItems, rowHeader.GetReceiptRefundPositionRows());
            }

            for (int i = 0; i < newDocForPrint.ReceiptItems.Count; i++)
            {
                if (newDocForPrint.ReceiptItems[i].Count.IsEmpty)
                {
                    // Removing at index i shifts the next item down into slot i, so i is stepped
                    // back to look at that slot again. Without the decrement, an item that sits
                    // straight after a removed one would never be checked. Items whose count
                    // became empty after refund positions were subtracted are dropped here, so
                    // they never reach the printer.
                    newDocForPrint.ReceiptItems.Remove(newDocForPrint.ReceiptItems[i]);
                    i--;
                }
            }

            if (newDocForPrint.ReceiptSum != totalReceiptSum)
            {
                // (#21114) Если в касса хотят ввести сумму, больше той что будет пробита,
                // то нужно один раз спросить, а в случае согласия пробить доп. строчку с назнч.
                if (!ignoreReceiptSum || newDocForPrint.ReceiptSum < totalReceiptSum)
                {
                    if (this.showPaymentMessage.ShowWarningQuestion(CultureStrings.NoSaleDataForDocPrintQuestion))
                    {
                        // The user agreed to the question but still needs this permission. Without
                        // it the receipt is refused just as if the user had declined.
                        if (!this.permissionChecker.Check(CashDeskPermissions.GetPermission(CashierPermissions.FiscalRegNoSaleData)))
                        {
                            throw new MPException(CultureStrings.NoSaleDataForDocPrint);
                        }

                        // A shortfall is topped up by one placeholder line for the difference. For
                        // example, 300 built against 350 entered adds a 50 line, so the receipt
                        // totals the entered sum.
                        if (newDocForPrint.ReceiptSum < totalReceiptSum)
                        {
                            newDocForPrint.ReceiptItems.Add(this.GetDefaultNoSaleDataItem(totalReceiptSum - newDocForPrint.ReceiptSum));
                        }
                        else
                        {
                            // (#21114) Если хотят ввести сумму больше чем будет пробита, - пробиваем данные в соотв.
                            // с документом для печати, а сумму фискального чека делаем равной введеной.
                            if (!ignoreReceiptSum)
                            {
                                // Here the built sum is above the entered one and the sum is not
                                // ignored. All built positions are replaced by one placeholder
                                // line for the entered sum, so the fiscal receipt equals what was
                                // entered.
                                newDocForPrint.ReceiptItems.Clear();
                                newDocForPrint.ReceiptItems.Add(this.GetDefaultNoSaleDataItem(totalReceiptSum));
                            }
                        }
                    }
                    else
                    {
                        throw new MPException(CultureStrings.NoSaleDataForDocPrint);
                    }
                }
            }

            newDocForPrint.BottomReceiptComment = this.CreateBottomComments(newDocForPrint);

            // Если необходимо печатать баркод корзины - будем печатать на каждой печаталке.
            this.CreateBarcode(newDocForPrint);

            return newDocForPrint;
        }

        /// <summary>
        /// Создание чека, на основе позиций оффлайн возврата.
        /// </summary>
        /// <param name="dataSet">Данные.</param>
        /// <param name="documentGuids">Коллекция идентификаторов чеков сдачи.</param>
        /// <param name="totalReceiptSum">Сумма чека.</param>
        /// <returns>Чек.</returns>
        public DocumentForPrint CreateReceipt(RefundServiceDataSet dataSet, ICollection<Guid> documentGuids, Money totalReceiptSum)
        {
            return this.CreateReceipt(dataSet, documentGuids, totalReceiptSum, false);
        }

        /// <summary>
        /// Создает документ для печати, который выдается покупателю при зачислении денег на счет.
        /// </summary>
        /// <param name="sum">Сумма зачисления.</param>
        /// <returns>Документ для печати, который выдается покупателю при зачислении денег на счет.</returns>
        public DocumentForPrint CreateChargeAccountDocument(Money sum)
        {
            DocumentForPrint newDocForPrint = this.CreateNewDocument();
            newDocForPrint.ReceiptItems.Add(this.GetDepositPaymentItem(sum));
            newDocForPrint.BottomReceiptComment = this.CreateBottomComments(newDocForPrint);
            this.CreateBarcode(newDocForPrint);
            return newDocForPrint;
        }

        /// <summary>
        /// Создает документ для печати, который выдается покупателю при отзачислении денег со счета.
        /// </summary>
        /// <param name="sum">Сумма отзачисления.</param>
        /// <returns>Документ для печати, который выдается покупателю при отзачислении денег со счета.</returns>
        public DocumentForPrint CreateRefundChargeAccountDocument(Money sum)
        {
            // A refund top-up slip is built as a top-up slip, and only its type is changed to
            // Refund afterwards.
            DocumentForPrint newDocForPrint = this.CreateChargeAccountDocument(sum);
            newDocForPrint.Type = PrintDocType.Refund;
            return newDocForPrint;
        }

        /// <summary>
        /// Создает секундарный для печати, по чеку о продаже товара из расчетов или возврате.
        /// </summary>
        /// <param name="receipt">Провоцирующий чек на печать.</param>
        /// <returns>Секундарный документ для печати, по чеку о продаже товара из расчетов или возврате.</returns>
        public DocumentForPrint CreateSecondaryReceipt(IReceiptPrint receipt)
        {
            // Returns null when the receipt needs no secondary print, or when it was already
            // printed. Callers must treat null as nothing to print.
            if (!receipt.IsPrintSecondary)
            {
                return null;
            }

            // обнаруживается если такая печаталка есть - печатает, нет - нет.  
            if (receipt.SecondaryReceiptPrinted)
            {
                return null;
            }

            PrintDocType docType;
            if (receipt.Type == ReceiptType.SalesReceipt)
            {
                docType = PrintDocType.Sales;
            }
            else if (receipt.Type == ReceiptType.RefundReceipt)
            {
                docType = PrintDocType.Refund;
            }
            else
            {
                // Only sale and refund receipts can be printed. Any other receipt type throws.
                throw new MPException(CultureStrings.IncorrectReceiptType);
            }

            // Новый документ для печати.
            DocumentForPrint newDocForPrint = this.CreateNewDocument(receipt.SystemNumber);
            this.SetHeader(newDocForPrint, receipt);
            newDocForPrint.Type = docType;
            // The secondary copy is never fiscal, while the primary one is always fiscal.
            newDocForPrint.IsFiscal = false;
            newDocForPrint.BottomReceiptComment = receipt.BottomReceiptCommentForSecondary;
            if (docType == PrintDocType.Sales)
            {
                foreach (SalesReceiptItem item in receipt.ReceiptItemsForSecondary)
                {
                    newDocForPrint.ReceiptItems.Add(this.GetReceiptItem(item));
                }
            }
            else
            {
                foreach (OfflineReceiptItem item in receipt.RefundReceiptItemsForSecondary)
                {
                    newDocForPrint.ReceiptItems.Add(this.GetReceiptItem(item));
                }
            }

            // The payment has to be set before the bottom comments are built, because those
            // comments read doc.Payments.
            newDocForPrint.SetPrinterPayment(receipt.PrinterPaymentForSecondary);
            // The comment taken from the receipt is overwritten here by the generated comments.
            // Those comments include payment print data, so the payment has to be set first.
            newDocForPrint.BottomReceiptComment = this.CreateBottomComments(newDocForPrint);
            return newDocForPrint;
        }

        /// <summary>
        /// Создает первичный документ для печати, по чеку о продаже товара из расчетов или возврате.
        /// </summary>
        /// <param name="receipt">Провоцирующий чек на печать.</param>
        /// <returns>Первичный документ для печати, по чеку о продаже товара из расчетов или возврате.</returns>
        public DocumentForPrint CreatePrimaryReceipt(IReceiptPrint receipt)
        {
            if (!receipt.IsPrintPrimary)
            {
                return null;
            }

            // обнаруживается если такая печаталка есть - печатает, нет - нет.  
            if (receipt.PrimaryReceiptPrinted)
            {
                return null;
            }

            PrintDocType docType;
            if (receipt.Type == ReceiptType.SalesReceipt)
            {
                docType = PrintDocType.Sales;
            }
            else if (receipt.Type == ReceiptType.RefundReceipt)
            {
                docType = PrintDocType.Refund;
            }
            else
            {
                throw new MPException(CultureStrings.IncorrectReceiptType);
            }

            // Новый документ для печати.
            DocumentForPrint newDocForPrint = this.CreateNewDocument(receipt.SystemNumber);
            this.SetHeader(newDocForPrint, receipt);
            newDocForPrint.Type = docType;
            newDocForPrint.IsFiscal = true;
            newDocForPrint.BottomReceiptComment = receipt.BottomReceiptCommentForPrimary;
            if (docType == PrintDocType.Sales)
            {
                foreach (SalesReceiptItem item in receipt.ReceiptItemsForPrimary)
                {
                    newDocForPrint.ReceiptItems.Add(this.GetReceiptItem(item));
                }
            }
            else
            {
                foreach (OfflineReceiptItem item in receipt.RefundReceiptItemsForPrimary)
                {
                    newDocForPrint.ReceiptItems.Add(this.GetReceiptItem(item));
                }
            }

            newDocForPrint.SetPrinterPayment(receipt.PrinterPaymentForPrimary);
            newDocForPrint.BottomReceiptComment = this.CreateBottomComments(newDocForPrint);
            return newDocForPrint;
        }

        /// <summary>
        /// Создает информацию об одной ломбардной сдачи.
        /// </summary>
        /// <param name="art">Артикул по указанной сдаче.</param>
        /// <param name="pawningSum">сумма заклада вписанной в печатный документ.</param>
        /// <returns>Информация об одном чеке ломбардной сдачи.</returns>
        public ReceiptItem CreatePawningReceiptItem(MP2003.Entities.Article art, Money pawningSum)
        {
            ReceiptItem receiptItem = new ReceiptItem(art, pawningSum, new Quantity(1, Quantity.QuantityTypes.Piece), string.Empty, new Money(0), new Money(0), false);
            // The article's system code is looked up after the line is built, because the lookup
            // key is taken from the line itself.
            RPArtDirInfo artInfo = this.systemNumbersService.GetSystemArtCode(receiptItem.SystemArticleCodeKey);
            receiptItem.SetSystemArticleCode(artInfo.ArtNum, artInfo.ArtKey);

            return receiptItem;
        }

        /// <summary>
        /// Создает новый документ для печати.
        /// </summary>
        /// <returns>Новый документ для печати с заполненной возможной информацией.</returns>
        private DocumentForPrint CreateNewDocument()
        {
            // Each call takes a new receipt system number from the service. Primary and secondary
            // prints pass the receipt's own number instead, so both copies share it.
            return this.CreateNewDocument(this.systemNumbersService.GetReceiptSystemNumber());
        }

        /// <summary>
        /// Создает новый документ для печати.
        /// </summary>
        /// <param name="systemNumber">системный номер документа.</param>
        /// <returns>Новый документ для печати с заполненной возможной информацией.</returns>
        private DocumentForPrint CreateNewDocument(int systemNumber)
        {
            DocumentForPrint newDocForPrint = new DocumentForPrint(this.showPaymentMessage);
            newDocForPrint.SystemNumber = systemNumber;
            newDocForPrint.SessId = this.systemNumbersService.GetSessId();
            newDocForPrint.CashierId = this.systemNumbersService.GetCashierId();
            newDocForPrint.CashDeskId = this.profile.CashDeskId;

            // A missing external cash desk id becomes an empty string rather than null.
            newDocForPrint.CashDescExtId = this.profile.CurrentLocalProfile.CashDescExtId == null ? string.Empty : this.profile.CurrentLocalProfile.CashDescExtId.ToString();
            newDocForPrint.SareaId = this.profile.SareaId;
            newDocForPrint.IsCancel = false;
            newDocForPrint.SystemType = SystemType.Enad;
            newDocForPrint.PriceLevelId = 0;
            newDocForPrint.BonusPaymentSum = new Money(0);
            newDocForPrint.ReceiptBonusSum = new Money(0);
            newDocForPrint.ClientId = 0;
            newDocForPrint.CardId = 0;
            newDocForPrint.DiscId = 0;
            newDocForPrint.RefundReceiptReason = null;

            return newDocForPrint;
        }

        /// <summary>
        /// Формирует новые документы для печати.
        /// </summary>
        /// <param name="documentItems">Коллекция документов для печати.</param>
        /// <param name="receiptPositionRow">Коллекция позиций возвратного чека полученых из базы данных.</param>
        private void CreateReceiptItems(List<ReceiptItem> documentItems, RefundServiceDataSet.ReceiptPositionRow[] receiptPositionRow)
        {
            foreach (RefundServiceDataSet.ReceiptPositionRow row in receiptPositionRow)
            {
                // заполняем ReceiptItem данными из репликативной таблицы
                int artCode = row.ArtCode;
                string artName = row.ArtName;
                Money price = new Money(row.Price);

                string unit = row.UnitName;
                Money discSum = new Money(row.Discount);
                bool isCancelled = false;
                Money saleOfferSum = new Money(0);
                string saleOfferDesc = string.Empty;
                TaxGrp tax = (TaxGrp)row.TaxId;
                Quantity.QuantityTypes quantType = (Quantity.QuantityTypes)row.QuantityType;
                Quantity.PartialTypes quantMask = (Quantity.PartialTypes)row.QuantMask;
                Quantity quant = new Quantity(row.Quantity, quantType, quantMask);
                Money cost = new Money(row.Cost);

                // A weighted or priced row may arrive with no quantity but with a cost. The
                // quantity is then rebuilt from cost divided by price, for example 150 / 50 gives
                // 3. The price must not be zero here. The result is then put back into the row's
                // unit type, unless that type is the enum's default value.
                if (quant.IsEmpty && cost != new Money(0))
                {
                    quant = cost / price;
                    if (quantType != default(Quantity.QuantityTypes))
                    {
                        quant.ConvertType(quantType, quantMask);
                    }
                }

                ReceiptItem newReceiptItem = new ReceiptItem(artCode, artName, price, quant, unit, saleOfferDesc, discSum, saleOfferSum, tax, isCancelled);
                if (!row.IsBarcodeNull())
                {
                    newReceiptItem.BarCode = row.Barcode;
                }

                newReceiptItem.PackQuant = 0;
                newReceiptItem.ReceiptBonusSum = new Money(0);
                newReceiptItem.BonusSum = new Money(0);
                newReceiptItem.OfferId = 0;
                newReceiptItem.PackId = row.PackId;

                newReceiptItem.PrintedPrimary = row.PrintedPrimary;
                newReceiptItem.PrintedSecondary = row.PrintedSecondary;

                RPArtDirInfo itemArtInfo = this.systemNumbersService.GetSystemArtCode(newReceiptItem.SystemArticleCodeKey);
                newReceiptItem.SetSystemArticleCode(itemArtInfo.ArtNum, itemArtInfo.ArtKey);

                this.AddReceiptItem(documentItems, newReceiptItem);
            }
        }

        /// <summary>
        /// Формирует новые документы для печати.
        /// </summary>
        /// <param name="documentItems">Коллекция документов для печати.</param>
        /// <param name="receiptRefundPositionRow">Коллекция позиций возвратного чека полученых из базы данных.</param>
        private void CreateRefundReceiptItems(List<ReceiptItem> documentItems, RefundServiceDataSet.ReceiptRefundPositionRow[] receiptRefundPositionRow)
        {
            foreach (RefundServiceDataSet.ReceiptRefundPositionRow row in receiptRefundPositionRow)
            {
                // заполняем ReceiptItem данными из репликативной таблицы
                int artCode = row.ArtCode;
                string artName = row.ArtName;
                Money price = new Money(row.Price);
                Quantity quant = new Quantity(row.Quantity, (Quantity.QuantityTypes)row.QuantityType, (Quantity.PartialTypes)row.QuantMask);
                string unit = row.UnitName;
                Money discSum = new Money(row.Discount);
                bool isCancelled = false;
                Money saleOfferSum = new Money(0);
                string saleOfferDesc = string.Empty;
                TaxGrp tax = (TaxGrp)row.TaxId;
                ReceiptItem newReceiptItem = new ReceiptItem(artCode, artName, price, quant, unit, saleOfferDesc, discSum, saleOfferSum, tax, isCancelled);

                RPArtDirInfo itemArtInfo = this.systemNumbersService.GetSystemArtCode(newReceiptItem.SystemArticleCodeKey);
                newReceiptItem.SetSystemArticleCode(itemArtInfo.ArtNum, itemArtInfo.ArtKey);

                // A refund row whose system article code has no matching line in the list is
                // dropped without any effect. Only the first matching line is reduced.
                this.RemoveReceiptItem(documentItems, newReceiptItem);
            }
        }

        /// <summary>
        /// Возвращает пустую информацию об одной позиции чека из расчетов.
        /// </summary>
        /// <param name="paymentSum">Сумма оплаты.</param>
        /// <returns>Пустая информация об одной позиции чека из расчетов.</returns>
        private ReceiptItem GetDefaultNoSaleDataItem(Money paymentSum)
        {
            Money cost = paymentSum;
            Quantity count = new Quantity(1, Quantity.QuantityTypes.Piece);
            Money discSum = new Money(0);
            bool isCancelled = false;
            Money saleOfferSum = new Money(0);
            string saleOfferDesc = string.Empty;
            MP2003.Entities.Article notFoundArt = this.systemNumbersService.GetNotFoundArt();
            ReceiptItem newReceiptItem = new ReceiptItem(notFoundArt, cost, count, saleOfferDesc, discSum, saleOfferSum, isCancelled);
            RPArtDirInfo itemArtInfo = this.systemNumbersService.GetSystemArtCode(newReceiptItem.SystemArticleCodeKey);
            newReceiptItem.SetSystemArticleCode(itemArtInfo.ArtNum, itemArtInfo.ArtKey);
            return newReceiptItem;
        }

        /// <summary>
        /// Возвращает пустую информацию об одной позиции чека из расчетов.
        /// </summary>
        /// <param name="paymentSum">Сумма оплаты.</param>
        /// <param name="receiptNumber">Номер чека.</param>
        /// <returns>Пустая информация об одной позиции чека из расчетов.</returns>
        private ReceiptItem GetDefaultCustomPaymentItem(Money paymentSum, int receiptNumber)
        {
            Money cost = paymentSum;
            Quantity count = new Quantity(1, Quantity.QuantityTypes.Piece);
            Money discSum = new Money(0);
            bool isCancelled = false;
            Money saleOfferSum = new Money(0);
            string saleOfferDesc = string.Empty;
            MP2003.Entities.Article notFoundArt = this.systemNumbersService.GetNotFoundArt();
            ReceiptItem newReceiptItem = new ReceiptItem(notFoundArt, cost, count, saleOfferDesc, discSum, saleOfferSum, isCancelled);
            RPArtDirInfo itemArtInfo = this.systemNumbersService.GetSystemArtCode(newReceiptItem.SystemArticleCodeKey);
            newReceiptItem.SetSystemArticleCode(itemArtInfo.ArtNum, itemArtInfo.ArtKey);
            return newReceiptItem;
        }

        /// <summary>
        /// Возвращает информацию об одной позиции чека для зачисления денег на счет.
        /// </summary>
        /// <param name="sum">Сумма зачисления.</param>
        /// <returns>Информация об одной позиции чека со специальным артикулом.</returns>
        private ReceiptItem GetDepositPaymentItem(Money sum)
        {
            Money cost = sum;
            Quantity count = new Quantity(1, Quantity.QuantityTypes.Piece);
            Money discSum = new Money(0);
            bool isCancelled = false;
            Money saleOfferSum = new Money(0);
            string saleOfferDesc = string.Empty;
            MP2003.Entities.Article chargeAccountArticle = this.systemNumbersService.GetChargeAccountArt();
            ReceiptItem newReceiptItem = new ReceiptItem(chargeAccountArticle, cost, count, saleOfferDesc, discSum, saleOfferSum, isCancelled);
            RPArtDirInfo itemArtInfo = this.systemNumbersService.GetSystemArtCode(newReceiptItem.SystemArticleCodeKey);
            newReceiptItem.SetSystemArticleCode(itemArtInfo.ArtNum, itemArtInfo.ArtKey);
            return newReceiptItem;
        }

        /// <summary>
        /// Возвращает позицию возвратного чека, по указанной позиции продажного чека.
        /// </summary>
        /// <param name="salesItem">Позиция продажного чека.</param>
        /// <param name="count">Количество товара.</param>
        /// <returns>Позиция возвратного чека.</returns>
        private ReceiptItem GetRefundItem(ReceiptItem salesItem, Quantity count)
        {
            Money refundSum = new Money(0);
            Money refundBonusSum = new Money(0);
            // Discount and bonus are returned in proportion to the quantity returned. For example,
            // a discount of 30 on 3 pieces with 1 returned gives 10. A full return takes the
            // stored total as it is, which avoids rounding remainders. The result is capped so it
            // never exceeds the original total.
            if (!count.IsEmpty && salesItem.TotalDiscountSum > new Money(0))
            {
                if (count == salesItem.Count)
                {
                    refundSum = salesItem.TotalDiscountSum;
                }
                else
                {
                    refundSum = salesItem.TotalDiscountSum * count / salesItem.Count;
                }

                if (refundSum > salesItem.TotalDiscountSum)
                {
                    refundSum = salesItem.TotalDiscountSum;
                }
            }

            if (!count.IsEmpty && salesItem.TotalBonusSum > new Money(0))
            {
                if (count == salesItem.Count)
                {
                    refundBonusSum = salesItem.TotalBonusSum;
                }
                else
                {
                    refundBonusSum = salesItem.TotalBonusSum * count / salesItem.Count;
                }

                if (refundBonusSum > salesItem.TotalBonusSum)
                {
                    refundBonusSum = salesItem.TotalBonusSum;
                }
            }

            // The refund line is built with the proportional discount, a zero sale offer sum and
            // not cancelled. Its system article code is then looked up again for the new line.
            ReceiptItem refundItem = new ReceiptItem(salesItem, count, refundSum, new Money(0), false);
            refundItem.BonusSum = refundBonusSum;
            RPArtDirInfo artInfo = this.systemNumbersService.GetSystemArtCode(refundItem.SystemArticleCodeKey);
            refundItem.SetSystemArticleCode(artInfo.ArtNum, artInfo.ArtKey);
            return refundItem;
        }

        /// <summary>
        /// Формирует новый документ для печати по позиции чека о продаже.
        /// </summary>
        /// <param name="item">позиция чека о продаже.</param>
        /// <returns>Новый документ для печати.</returns>
        private ReceiptItem GetReceiptItem(SalesReceiptItem item)
        {
            int artCode = item.ArticleCode;
            string artName = item.ShortArticleName;
            Money price = item.Price;
            Quantity quant = item.Count;
            string unit = item.UnitName;
            Money discSum = item.OfferSum;
            bool isCancelled = item.IsCancel;
            Money saleOfferSum = item.ReceiptDiscountSum;
            string saleOfferDesc = item.OfferDescription;
            TaxGrp tax = item.Tax;

            ReceiptItem newReceiptItem = new ReceiptItem(artCode, artName, price, quant, unit, saleOfferDesc, discSum, saleOfferSum, tax, isCancelled);
            newReceiptItem.BarCode = item.BarCode;
            newReceiptItem.IsNoQuantity = item.IsNoQuantity;
            newReceiptItem.PackQuant = item.PackQuant;
            newReceiptItem.ReceiptBonusSum = item.ReceiptBonusSum;
            newReceiptItem.BonusSum = item.BonusSum;
            newReceiptItem.OfferId = item.OfferId;
            newReceiptItem.PackId = item.PackId;

            RPArtDirInfo itemArtInfo = this.systemNumbersService.GetSystemArtCode(newReceiptItem.SystemArticleCodeKey);
            newReceiptItem.SetSystemArticleCode(itemArtInfo.ArtNum, itemArtInfo.ArtKey);

            return newReceiptItem;
        }

        /// <summary>
        /// Формирует новый документ для печати по позиции чека о продаже.
        /// </summary>
        /// <param name="item">позиция чека о продаже.</param>
        /// <returns>Новый документ для печати.</returns>
        private ReceiptItem GetReceiptItem(OfflineReceiptItem item)
        {
            int artCode = item.ArticleCode;
            string artName = item.ShortArticleName;
            Money price = item.Price;
            Quantity quant = item.SelectedCount;
            string unit = item.UnitName;
            Money discSum = item.TotalDiscountSum;
            bool isCancelled = false;
            Money saleOfferSum = new Money(0);
            string saleOfferDesc = string.Empty;
            TaxGrp tax = item.Tax;

            ReceiptItem newReceiptItem = new ReceiptItem(artCode, artName, price, quant, unit, saleOfferDesc, discSum, saleOfferSum, tax, isCancelled);
            newReceiptItem.BarCode = item.BarCode;
            newReceiptItem.IsNoQuantity = item.IsNoQuantity;
            newReceiptItem.PackQuant = item.PackQuant;
            newReceiptItem.ReceiptBonusSum = new Money(0);
            newReceiptItem.BonusSum = item.TotalBonusSum;
            newReceiptItem.OfferId = 0;

            int packId;
            // A package id that is not an integer is skipped, and PackId keeps its default value.
            if (int.TryParse(item.PackId.ToString(), out packId))
            {
                newReceiptItem.PackId = packId;
            }

            RPArtDirInfo itemArtInfo = this.systemNumbersService.GetSystemArtCode(newReceiptItem.SystemArticleCodeKey);
            newReceiptItem.SetSystemArticleCode(itemArtInfo.ArtNum, itemArtInfo.ArtKey);

            return newReceiptItem;
        }

        /// <summary>
        /// Устанавливает заголовочные данные по чеку, в существующий документ для печати.
        /// </summary>
        /// <param name="documentForPrint">Документ для печати.</param>
        /// <param name="receipt">Чек, по которому заполняются заголовочные данные.</param>
        private void SetHeader(DocumentForPrint documentForPrint, IReceiptPrint receipt)
        {
            documentForPrint.Comment = receipt.Comment;
            documentForPrint.RefundReasonReceipt = receipt.RefundReasonReceipt;
            // The printed receipt barcode is only set when the profile allows barcodes on
            // receipts. Unc always gets the receipt's barcode.
            if (this.profile.Parameters[CashPvg.PvgPrintRecWithBarcode] == true)
            {
                documentForPrint.ReceiptBarcode = receipt.ReceiptBarcode;
            }

            documentForPrint.Unc = receipt.ReceiptBarcode;
        }

        /// <summary>
        /// +.
        /// </summary>
        /// <param name="source">Источник информации.</param>
        /// <param name="item">+.</param>
        private void AddReceiptItem(List<ReceiptItem> source, ReceiptItem item)
        {
            // Lines are merged by system article code alone, so one article from several offline
            // receipts collapses into a single line. Price, barcode and package are not compared,
            // and the first line's values win.
            foreach (ReceiptItem row in source)
            {
                if (row.SystemArticleCode == item.SystemArticleCode)
                {
                    row.PlusReceiptItem(item);
                    return;
                }
            }

            source.Add(item);
        }

        /// <summary>
        /// -.
        /// </summary>
        /// <param name="source">Источник информации.</param>
        /// <param name="item">-.</param>
        private void RemoveReceiptItem(List<ReceiptItem> source, ReceiptItem item)
        {
            foreach (ReceiptItem row in source)
            {
                if (row.SystemArticleCode == item.SystemArticleCode)
                {
                    row.MinusReceiptItem(item);
                    return;
                }
            }
        }

        /// <summary>
        /// Создает комментарии по документу.
        /// </summary>
        /// <param name="doc">Документ для печати с минимальной необходимой информацией.</param>
        /// <returns>Комментарии по документу.</returns>
        private string[] CreateBottomComments(DocumentForPrint doc)
        {
            List<string> messages = new List<string>();

            // The bonus payment and receipt bonus notes are printed as a caption line followed by
            // a value line. The receipt bonus is shown only when the profile allows it and the sum
            // is not zero, so a negative value also prints.
            if (doc.BonusPaymentSum > new Money(0))
            {
                messages.Add(CultureStrings.BonusPaymentSum);
                messages.Add(doc.BonusPaymentSum.ToString());
            }

            if (this.profile.Parameters[CashPvg.PvgShowSumBonus] == true)
            {
                if (doc.ReceiptBonusSum != new Money(0))
                {
                    messages.Add(CultureStrings.Bonuses);
                    messages.Add(doc.ReceiptBonusSum.ToString());
                }
            }

            foreach (PaymentInfo payment in doc.Payments)
            {
                if (payment.PaymentParameters != null)
                {
                    if (payment.PaymentParameters.DataForPrint != null)
                    {
                        messages.AddRange(payment.PaymentParameters.DataForPrint);
                    }
                }
            }

            // The system number line comes last, after the payment data, when the profile allows
            // it.
            if (this.profile.Parameters[CashPvg.PvgPrintSrecNumOnPrintResult] == true)
            {
                messages.Add(string.Format("{0} {1}", CultureStrings.PrintSRecNum, doc.SystemNumber));
            }

            return messages.ToArray();
        }

        /// <summary>
        /// Заполняет массив для печати счета.
        /// </summary>
        /// <param name="documentForPrint">Документ для печати.</param>
        /// <param name="lineLength">Максимально возможная длина текстовой строки на принтере.</param>
        /// <param name="client">Клиент.</param>
        /// <param name="account">Счет клиента.</param>
        /// <returns>Массив с текстом печати накладной для клиентского заказа.</returns>
        private string[] CreateInvoiceTextBody(DocumentForPrint documentForPrint, int lineLength, Client client, Account account)
        {
            List<string> invoiceTextBody = new List<string>();
            string errorString = string.Empty;

            invoiceTextBody.Add(string.Empty);
            errorString = string.Format(CultureStrings.InvoiceDateTime, DateTime.Now);
            invoiceTextBody.Add(this.SetCorrectLength(errorString, lineLength));

            invoiceTextBody.Add(string.Empty);
            errorString = string.Format(CultureStrings.CashierName, this.systemNumbersService.GetCashierName());
            invoiceTextBody.Add(this.SetCorrectLength(errorString, lineLength));

            errorString = string.Format(CultureStrings.CashDeskNumber, this.profile.CashDeskId);
            invoiceTextBody.Add(this.SetCorrectLength(errorString, lineLength));

            if (client != null)
            {
                errorString = string.Format(CultureStrings.ClientName, client.ClientName);
                invoiceTextBody.Add(this.SetCorrectLength(errorString, lineLength));
            }

            if (account != null)
            {
                // For a credit account the sum is labelled as debt, and for any other account as
                // the balance.
                string accountSumName = account.AccountType.IsTypeCredit ? CultureStrings.Dept : CultureStrings.AccountBalance;
                errorString = this.OrderMessage(accountSumName, account.AccountSum.ToString("F"), lineLength);
                invoiceTextBody.Add(errorString);
            }

            invoiceTextBody.Add(string.Empty);

            foreach (ReceiptItem item in documentForPrint.ReceiptItems)
            {
                errorString = string.Format("{0} x {1}", item.Count.ToString("F"), item.Price.ToString("F"));
                invoiceTextBody.Add(this.SetCorrectLength(errorString, lineLength));
                errorString = this.OrderMessage(item.ShortArticleName, item.Cost.ToString("F"), lineLength);
                invoiceTextBody.Add(errorString);
            }

            // The dashes are exactly lineLength long. SetCorrectLength therefore leaves them one
            // character short of the line.
            errorString = new string('-', lineLength);
            invoiceTextBody.Add(this.SetCorrectLength(errorString, lineLength));
            errorString = this.OrderMessage(CultureStrings.Sum, documentForPrint.ReceiptSumWithoutDiscount.ToString("F"), lineLength);
            invoiceTextBody.Add(errorString);

            // The discount and amount to pay lines appear only when there is a positive discount.
            // Otherwise the sum without discount is the only total printed.
            if (documentForPrint.TotalDiscount > new Money(0))
            {
                errorString = this.OrderMessage(CultureStrings.DiscSum, documentForPrint.TotalDiscount.ToString("F"), lineLength);
                invoiceTextBody.Add(errorString);
                errorString = this.OrderMessage(CultureStrings.PaySum, documentForPrint.ReceiptSum.ToString("F"), lineLength);
                invoiceTextBody.Add(errorString);
            }

            errorString = new string('-', lineLength);
            invoiceTextBody.Add(this.SetCorrectLength(errorString, lineLength));
            invoiceTextBody.Add(string.Empty);

            return invoiceTextBody.ToArray();
        }

        /// <summary>
        /// устанавливает корректную строку по максимальной длине.
        /// </summary>
        /// <param name="stringLine">строка.</param>
        /// <param name="maxLength">Максимальная длина.</param>
        /// <returns>Корректная строка.</returns>
        private string SetCorrectLength(string stringLine, int maxLength)
        {
            if (stringLine == null)
            {
                return string.Empty;
            }

            if (maxLength < 1)
            {
                return string.Empty;
            }

            if (stringLine.Length > maxLength)
            {
                // A string longer than the limit is cut to maxLength - 1 characters, which is one
                // character shorter than the limit allows. A null string or a limit below 1 gives
                // an empty string.
                return stringLine.Substring(0, maxLength - 1);
            }
            else
            {
                return stringLine;
            }
        }

        /// <summary>
        /// Формирует сообщение в одной строчке.
        /// </summary>
        /// <param name="leftMessage">Левое сообщение.</param>
        /// <param name="rigthMessage">Правое сообщение.</param>
        /// <param name="length">Длина одной строки на принтере.</param>
        /// <returns>Сообщение в одной строке.</returns>
        public string OrderMessage(string leftMessage, string rigthMessage, int length)
        {
            // The right text keeps its full length, and the left text gets what is left of the
            // line minus one separating space. For example, a length of 32 and a right text of 6
            // characters allow 25 left characters. If the right text is as long as the line or
            // longer, maxLeftMesLength becomes negative and Substring or the padding will throw.
            int maxLeftMesLength = length - rigthMessage.Length - 1;

            if (leftMessage.Length > maxLeftMesLength)
            {
                leftMessage = leftMessage.Substring(0, maxLeftMesLength);
            }

            // The padding fills the line out to exactly the given length, so the right text ends
            // at the right margin. SetCorrectLength then cuts that full-length line by one more
            // character.
            string resultString = leftMessage + new string(' ', maxLeftMesLength - leftMessage.Length + 1) + rigthMessage;

            return this.SetCorrectLength(resultString, length);
        }

        /// <summary>
        /// Формирует штрихкод чека.
        /// </summary>
        /// <param name="documentForPrint">Документ длоя печати.</param>
        private void CreateBarcode(DocumentForPrint documentForPrint)
        {
            // Unc is computed the same way as the printed barcode but always, even when barcode
            // printing is off. It must be set after SessId and SystemNumber have been filled in by
            // CreateNewDocument.
            if (this.profile.Parameters[CashPvg.PvgPrintRecWithBarcode] == true)
            {
                documentForPrint.ReceiptBarcode = CashDeskHelper.CreateReceiptBarcode(documentForPrint.SareaId, documentForPrint.SystemId, documentForPrint.SessId, documentForPrint.SystemNumber);
            }

            documentForPrint.Unc = CashDeskHelper.CreateReceiptBarcode(documentForPrint.SareaId, documentForPrint.SystemId, documentForPrint.SessId, documentForPrint.SystemNumber);
        }
    }
}
