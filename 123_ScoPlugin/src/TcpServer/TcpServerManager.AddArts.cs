/*
 * Adds a batch of scanned articles to the current sales receipt, using two loops over the
 * request's article list. The first loop looks up each article, works out its quantity, and checks
 * its marking code, quantity, packaging sub-articles and the receipt size limit, while keeping the
 * highest age limit; nothing is added to the receipt until every article has passed. After the age
 * check the receipt is opened if needed. The second loop repeats the lookup and quantity rules,
 * adds each article and any packaging, and records the added quantity per receipt item id. That
 * map goes to SetCurrentItem, any confirmed age limit is stored on the receipt, and every failure
 * is raised as a ScoException.
 */
using System;
using System.Collections.Generic;

namespace ScoPlugin.TcpServer
{
    public partial class TcpServerManager
    {
        #region Функции 
        /// <summary>
        /// Returns a Successful result or throws. It depends on the shared _curentReceipt and
        /// _domainCommon state and on the _isEndAgeLimitCheck flag. Both loops must read the
        /// article list the same way, so that the codes validated in the first loop are the ones
        /// attached in the second.
        /// </summary>
        private ScoPlugin.Common.BaseTypes.Response.Results.AddArtsResult AddArts(ScoPlugin.Common.BaseTypes.Requests.Parameters.AddArtsParams param)
        {
           // The receipt state is validated for a sales receipt before anything else. Only a
           // Question result stops the call here, with the question text as the exception message;
           // every other result type lets processing continue.
           ScoPlugin.Common.BaseTypes.Response.Results.ReceiptStateValidateResult res =
    ReceiptStateValidate(new ScoPlugin.Common.BaseTypes.Requests.Parameters.ReceiptStateValidateParams()
    {
        ReceiptType = ScoPlugin.Common.BaseTypes.Enums.ReceiptType.Sales
    });
           if (res.ResultType == ScoPlugin.Common.BaseTypes.Enums.ResultType.Question)
           {
               throw new ScoPlugin.Exceptions.ScoException(ScoPlugin.Common.BaseTypes.Enums.ErrorType.Base, 
                   res.QuestionMessage);
           }


            // maxAgeLimit is the age the request confirms, taken from the group parameter of type
            // AgeLimit. It is kept only when it is positive and above the receipt's stored limit,
            // where a null receipt or null limit counts as 0. Example: parameter 18 with receipt
            // limit 0 gives 18, while parameter 16 with receipt limit 18 leaves it null, so
            // nothing is written back at the end.
            int? maxAgeLimit = null;
            object objAgeLimit = param.ArtGroupAddParameters?.Find(p => p.Type == ScoPlugin.Common.BaseTypes.Enums.AddParameterType.AgeLimit)?.Value;
            if (objAgeLimit != null)
            {
                // Convert.ToInt32 throws here for a value it cannot convert.
                int ageLimit = Convert.ToInt32(objAgeLimit);
                if (ageLimit > 0 && (_curentReceipt?.AgeLimit ?? 0) < ageLimit)
                    maxAgeLimit = ageLimit;
            }



            // maxLimit collects the highest AgeLimit property over all articles in the request. It
            // starts at 0, so articles without a limit never raise it.
            int maxLimit = 0;
            // An empty article list skips all processing and is rejected by the final else with
            // the no-scanned-goods message.
            if (param.Arts.Count > 0)
            {
                foreach(ScoPlugin.Common.BaseTypes.Requests.BaseTypes.Art item in param.Arts)
                {
                    // A non-empty mark code takes precedence over the plain barcode, both for the
                    // lookup and for the mark-code checks below.
                    string barcode = string.IsNullOrEmpty(item.MarkCode)? item.Barcode:item.MarkCode;
                    QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Article art;
                    try
                    {
                        // GetArtInfo reports failure by returning false, and the reason is read
                        // afterwards through GetErrorMessage. The barcode in brackets prefixes the
                        // message so the failing article can be identified.
                        if (!_domainCommon.GetArtInfo(barcode, out art))
                        {
                            throw new ScoPlugin.Exceptions.ScoException(ScoPlugin.Common.BaseTypes.Enums.ErrorType.Base,
                                "[" + barcode + "] " + GetErrorMessage());
                        }
                    }

                    catch (ScoPlugin.Exceptions.ScoException)
                    {
                        // ScoExceptions raised just above pass through unchanged, while any other
                        // exception from the lookup is wrapped with the same barcode prefix.
                        throw;
                    }
                    catch (Exception ex)
                    {
                        throw new ScoPlugin.Exceptions.ScoException(ScoPlugin.Common.BaseTypes.Enums.ErrorType.Base, 
                            "[" + barcode + "] " + ex.Message);
                    }
                    // The quantity starts as the request's Qty and may be overridden by additional
                    // parameters in three steps, where a later step wins over an earlier one.
                    // Example: a Kg article with a nonzero BaseEventTime property, Quantity 2 and
                    // Weight 0.5 ends with 0.5. A value that Convert.ToDecimal rejects throws out
                    // of the method without the barcode prefix.
                    decimal? qty = item.Qty;
                    if (art.Pack.GetNumberProperty(QuaneRen.MP2003.Globals.SyncConst.NumProperty.PropertyKey.BaseEventTime) != 0)
                    {
                        // The Quantity override applies only when the article's BaseEventTime
                        // number property is nonzero.
                        object objSetQty = item.AddParameters?.Find(p => p.Type == ScoPlugin.Common.BaseTypes.Enums.AddParameterType.Quantity)?.Value;
                        if (objSetQty != null)
                            qty = Convert.ToDecimal(objSetQty);
                    }

                    //если товар явл как весовой и его можно задавать
                    if (art.Pack.QuantityType == QuaneRen.Globals.Units.Quantity.QuantityTypes.Kg)
                    {
                        // For a weighed (Kg) article the Weight parameter replaces the quantity.
                        object objKgQty = item.AddParameters?.Find(p => p.Type == ScoPlugin.Common.BaseTypes.Enums.AddParameterType.Weight)?.Value;
                        if (objKgQty != null)
                            qty = Convert.ToDecimal(objKgQty);
                    }

                    //если товар явл штучный и можно вытаскивать из него метры
                    if (art.Pack.QuantityType == QuaneRen.Globals.Units.Quantity.QuantityTypes.Count 
                        && art.Count == new QuaneRen.Globals.Units.Quantity(0, QuaneRen.Globals.Units.Quantity.QuantityTypes.Count))
                    {
                        // A piece-type article whose catalogue count is zero takes its quantity
                        // from the Quantity parameter. The same zero-count condition recurs in the
                        // quantity check and again when the item is added.
                        object objGoQty = item.AddParameters?.Find(p =>p.Type == ScoPlugin.Common.BaseTypes.Enums.AddParameterType.Quantity)?.Value;
                        if (objGoQty != null)
                            qty = Convert.ToDecimal(objGoQty);
                    }
                    // проверка на корректность введенного КМ
                    if (art.Pack.NeedSiEnter && art.Pack.NeedUkzEnter)
                    {
                        // An article flagged for both SI and UKZ marking is rejected outright, so
                        // each of the branches below handles at most one marking kind.
                        throw new ScoPlugin.Exceptions.ScoException(ScoPlugin.Common.BaseTypes.Enums.ErrorType.Base,
                            "КСО не поддерживает два средства маркировки у товара!");
                    }

                    if (art.Pack.NeedSiEnter)
                    {
                        // In the SI branch the code is the scanned barcode when the profile's SI
                        // pattern matches it, otherwise the string value of the IsMark parameter.
                        // A non-string value yields null and is rejected as not scanned.
                        string si=null;//верифицированный код маркировки
                        if (_domainCommon.CurrentCashProfile.Parameters.SiRegex?.IsMatch(barcode) ?? false)
                            si = barcode;
                        else
                        {
                            //ищем код марикровки среди доп парамеиров
                            si = item.AddParameters.Find(p => p.Type == ScoPlugin.Common.BaseTypes.Enums.AddParameterType.IsMark)?.Value as string;
                            // если не найдено генерируем ошибку
                        }
                        // Only a null or empty code counts as not scanned here; its format is
                        // checked after the GTIN test.
                        if (string.IsNullOrEmpty(si))
                        {
                            throw new ScoPlugin.Exceptions.ScoException(ScoPlugin.Common.BaseTypes.Enums.ErrorType.Base,
                                "Необходимо просканировать код маркировки товара!") { IsUser = true };
                        }
                        // The article card must carry a GTIN before any marking code is accepted,
                        // even when the code's pattern has no gtin group.
                        if (string.IsNullOrEmpty(art.Gtin.Trim()))
                        {
                            throw new ScoPlugin.Exceptions.ScoException(ScoPlugin.Common.BaseTypes.Enums.ErrorType.Base,
                                "Не задан GTIN в карточке маркируемого товара!") { IsUser = true };
                        }
                        // The code must match the SI pattern, and a missing pattern counts as no
                        // match and rejects the code. When the pattern's named group gtin captures
                        // a non-empty value, it must equal the card's GTIN exactly; an empty or
                        // absent group skips the comparison.
                        if (_domainCommon.CurrentCashProfile.Parameters.SiRegex?.IsMatch(si) ?? false)
                        {
                            string gtin = _domainCommon.CurrentCashProfile.Parameters.SiRegex.Match(si).Groups["gtin"]?.Value;
                            if (!string.IsNullOrEmpty(gtin) && gtin != art.Gtin)
                            {
                                throw new ScoPlugin.Exceptions.ScoException(ScoPlugin.Common.BaseTypes.Enums.ErrorType.Base,
                                "Код маркировки не соответствует даному товару!") { IsUser = true };
                            }
                        }
                        else 
                        {
                            throw new ScoPlugin.Exceptions.ScoException(ScoPlugin.Common.BaseTypes.Enums.ErrorType.Base,
                                "Код маркировки просканирован неверно!") { IsUser = true };
                        }
                        // A code already present on the receipt is refused, so the same marked
                        // unit cannot appear twice in one receipt.
                        if (_curentReceipt.ContainsSi(si))
                        {
                            throw new ScoPlugin.Exceptions.ScoException(ScoPlugin.Common.BaseTypes.Enums.ErrorType.Base,
                                "Код маркировки уже был отсканирован в данном чеке!") { IsUser = true };
                        }
                    }
                    else if (art.Pack.NeedUkzEnter)
                    {

                        // UKZ codes come only from the IsMark parameter, never from the scanned
                        // barcode. They are checked against the UKZ pattern without comparing any
                        // GTIN.
                        string uzk = item.AddParameters.Find(p => p.Type == ScoPlugin.Common.BaseTypes.Enums.AddParameterType.IsMark)?.Value as string;
                        if (string.IsNullOrEmpty(uzk))
                        {
                            throw new ScoPlugin.Exceptions.ScoException(ScoPlugin.Common.BaseTypes.Enums.ErrorType.Base,
                                "Необходимо просканировать код маркировки товара!") { IsUser = true };
                        }

                        if (string.IsNullOrEmpty(art.Gtin.Trim()))
                        {
                            throw new ScoPlugin.Exceptions.ScoException(ScoPlugin.Common.BaseTypes.Enums.ErrorType.Base,
                                "Не задан GTIN в карточке маркируемого товара!") { IsUser = true };
                        }
                        // The != true test turns both a failed match and a missing UKZ pattern
                        // into a rejection.
                        if (_domainCommon.CurrentCashProfile.Parameters.UkzRegex?.IsMatch(uzk)!= true)
                        {
                            throw new ScoPlugin.Exceptions.ScoException(ScoPlugin.Common.BaseTypes.Enums.ErrorType.Base,
                                "Код маркировки отсканирован неверно!") { IsUser = true };
                        }

                        if (_curentReceipt.ContainsUkz(uzk))
                        {
                            throw new ScoPlugin.Exceptions.ScoException(ScoPlugin.Common.BaseTypes.Enums.ErrorType.Base,
                                "Код маркировки уже был отсканирован в данном чеке!") { IsUser = true }; 
                        }
                    }

                    else if (art.Pack.NeedSiOrUkzEnter)
                    {
                        // For articles accepting either marking, one candidate code is picked the
                        // same way as in the SI branch and then classified. An SI pattern match
                        // makes it an SI code with the GTIN and duplicate checks, a UKZ pattern
                        // match makes it a UKZ code with only the duplicate check, and anything
                        // else is rejected. The SI pattern is tried first, so a code matching both
                        // is treated as SI.
                        string si = null;//верифицированный код маркировки
                        string uzk = null;
                        string bch = null;
                        if (_domainCommon.CurrentCashProfile.Parameters.SiRegex?.IsMatch(barcode) ?? false)
                            bch = barcode;
                        else
                        {
                            //ищем код марикровки среди доп парамеиров
                            bch = item.AddParameters.Find(p => p.Type == ScoPlugin.Common.BaseTypes.Enums.AddParameterType.IsMark)?.Value as string;
                            // если не найдено генерируем ошибку
                        }
                        if (string.IsNullOrEmpty(bch))
                        {
                            throw new ScoPlugin.Exceptions.ScoException(ScoPlugin.Common.BaseTypes.Enums.ErrorType.Base,
                                "Необходимо просканировать код маркировки товара!") { IsUser = true };
                        }
                        // The GTIN on the card is required here even when the code later turns out
                        // to be UKZ.
                        if (string.IsNullOrEmpty(art.Gtin.Trim()))
                        {
                            throw new ScoPlugin.Exceptions.ScoException(ScoPlugin.Common.BaseTypes.Enums.ErrorType.Base,
                                "Не задан GTIN в карточке маркируемого товара!") { IsUser = true };
                        }
                        if (_domainCommon.CurrentCashProfile.Parameters.SiRegex?.IsMatch(bch) ?? false)
                        {
                            si = bch;
                            string gtin = _domainCommon.CurrentCashProfile.Parameters.SiRegex.Match(si).Groups["gtin"]?.Value;
                            if (!string.IsNullOrEmpty(gtin) && gtin != art.Gtin)
                            {
                                throw new ScoPlugin.Exceptions.ScoException(ScoPlugin.Common.BaseTypes.Enums.ErrorType.Base,
                                "Код маркировки не соответствует даному товару!") { IsUser = true };
                            }
                            if (_curentReceipt.ContainsSi(si))
                            {
                                throw new ScoPlugin.Exceptions.ScoException(ScoPlugin.Common.BaseTypes.Enums.ErrorType.Base,
                                    "Код маркировки уже был отсканирован в данном чеке!") { IsUser = true };
                            }
                        }
                        else if(_domainCommon.CurrentCashProfile.Parameters.UkzRegex?.IsMatch(bch) ?? false)
                        {
                            uzk = bch;
                            if (_curentReceipt.ContainsUkz(uzk))
                            {
                                throw new ScoPlugin.Exceptions.ScoException(ScoPlugin.Common.BaseTypes.Enums.ErrorType.Base,
                                    "Код маркировки уже был отсканирован в данном чеке!") { IsUser = true };
                            }
                        }
                        else
                        {
                            throw new ScoPlugin.Exceptions.ScoException(ScoPlugin.Common.BaseTypes.Enums.ErrorType.Base,
                                "Код маркировки просканирован неверно!") { IsUser = true };
                        }
                    }

                    // Quantity must be positive for weighed articles, zero-count piece articles
                    // and articles with a nonzero BaseEventTime, tested in that order. !(qty > 0)
                    // also catches a null qty, because a lifted comparison with null is false.
                    if (art.Pack.QuantityType == QuaneRen.Globals.Units.Quantity.QuantityTypes.Kg)
                    {
                        if (!(qty > 0))
                        {
                            throw new ScoPlugin.Exceptions.ScoException(ScoPlugin.Common.BaseTypes.Enums.ErrorType.Base,
                               "Необходимо указать количесвто для товара больше 0!");
                        } 
                    }
                    else if (art.Pack.QuantityType == QuaneRen.Globals.Units.Quantity.QuantityTypes.Count
                        && art.Count == new QuaneRen.Globals.Units.Quantity(0, QuaneRen.Globals.Units.Quantity.QuantityTypes.Count))
                    {
                        // This branch is the zero-count piece case, which asks for the item to be
                        // weighed.
                        if (!(qty > 0))
                        {
                            throw new ScoPlugin.Exceptions.ScoException(ScoPlugin.Common.BaseTypes.Enums.ErrorType.Base,
                               "Необходимо взвесить весовой товар!");
                        }
                    }
                    else if (art.Pack.GetNumberProperty(QuaneRen.MP2003.Globals.SyncConst.NumProperty.PropertyKey.BaseEventTime) != 0)
                    {
                        if (!(qty > 0))
                        {
                            throw new ScoPlugin.Exceptions.ScoException(ScoPlugin.Common.BaseTypes.Enums.ErrorType.Base,
                                "Необходимо указать количесвто для данного товара!");
                        }
                    }



                    // calculatedQty counts the packaging sub-articles that may come with this
                    // article, so they are included in the receipt size check below.
                    int calculatedQty = 0;
                    object objUtilization = item.AddParameters?
                        .Find(p => p.Type == ScoPlugin.Common.BaseTypes.Enums.AddParameterType.IsSelectedPakages)?.Value;
                    // Any non-null IsSelectedPakages value triggers this check; the value itself
                    // is only read in the second loop.
                    if (objUtilization != null)
                    {
                        // SubArtList is a comma-separated list of sub-article keys, optionally
                        // prefixed by e or E. Example: "e12,abc,34" drops the prefix and skips
                        // abc, because int.Parse fails and its exception is swallowed, then looks
                        // up keys 12 and 34.
                        string str = art.Pack.GetStringProperty(QuaneRen.MP2003.Globals.SyncConst.StrProperty.PropertyKey.SubArtList)?.Trim();
                        if (!string.IsNullOrEmpty(str))
                        {
                            List<ScoPlugin.Common.BaseTypes.Response.BaseTypes.SelectedTareItem> tareItems =
                                new List<ScoPlugin.Common.BaseTypes.Response.BaseTypes.SelectedTareItem>();
                            ScoPlugin.Common.BaseTypes.Response.BaseTypes.AddParamArt addParam =
                                new ScoPlugin.Common.BaseTypes.Response.BaseTypes.AddParamArt
                                {
                                    Type = ScoPlugin.Common.BaseTypes.Enums.AddParameterType.IsSelectedPakages,
                                    IsUser = true,
                                    Option = tareItems
                                };
                            // A leading e or E adds a no-packaging option with key 0 and barcode
                            // "0", and the letter is removed before splitting.
                            if (str[0] == 'e' || str[0] == 'E')
                            {
                                tareItems.Add(new ScoPlugin.Common.BaseTypes.Response.BaseTypes.SelectedTareItem
                                {
                                    Key = 0,
                                    BarCode = "0",
                                    Name = "Без упаковки",
                                    Price = 0M,
                                    WeightTare = null
                                });
                                str = str.Substring(1);
                            }
                            string[] strArray = str.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                            List<int> keys = new List<int>();
                            foreach (string s in strArray)
                            {
                                try
                                {
                                    keys.Add(int.Parse(s));
                                }
                                catch (Exception)
                                { }
                            }
                            QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.ArtFullScoInfo[] artFullScoInfos;
                            // GetFullArticles resolves the keys, and a false return aborts the
                            // whole request with the main article's barcode as prefix.
                            if (!_domainCommon.GetFullArticles(keys.ToArray(), out artFullScoInfos))
                            {
                                throw new ScoPlugin.Exceptions.ScoException(ScoPlugin.Common.BaseTypes.Enums.ErrorType.Base,
                                    "[" + barcode + "] " + GetErrorMessage());
                            }
                            foreach (QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.ArtFullScoInfo subArt in artFullScoInfos)
                            {
                                QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Article subArticle;
                                // Each sub-article is looked up again by its barcode so that its
                                // marking flags can be read. A sub-article needing any marking
                                // code is refused, since packaging is later added without Si or
                                // Ukz set.
                                if (!_domainCommon.GetArtInfo(subArt.BarCode, out subArticle))
                                {
                                    throw new ScoPlugin.Exceptions.ScoException(ScoPlugin.Common.BaseTypes.Enums.ErrorType.Base,
                                        "[" + subArt.BarCode + "] " + GetErrorMessage());
                                }
                                if (subArticle.Pack.NeedSiEnter || subArticle.Pack.NeedUkzEnter || subArticle.Pack.NeedSiOrUkzEnter)
                                {
                                    throw new ScoPlugin.Exceptions.ScoException(ScoPlugin.Common.BaseTypes.Enums.ErrorType.Base,
                                    "[" + subArt.BarCode + "] подлежит маркировке!");
                                }
                                // Every resolved sub-article counts, not only the one that will be
                                // chosen. Example: keys 12 and 34 both found give calculatedQty 2.
                                calculatedQty++;
                            }
                        }
                    }
                    // The size limit is checked unless the profile's SG_IGNOR_POS_LIMIT privilege
                    // is set.
                    if (!_domainCommon.CurrentCashProfile.Parameters[QuaneRen.MP2003.Globals.CashDesk.CashPvg.SG_IGNOR_POS_LIMIT])
                    {
                        // GetQtyItems returns the current item count and, through out parameters,
                        // the SI and UKZ marked counts. The new article adds one and its packaging
                        // adds calculatedQty; for example, 10 items with 2 sub-articles are
                        // checked as 13. Articles accepting either marking are counted as SI here,
                        // whatever code they carry.
                        int totalQty = _curentReceipt.GetQtyItems(out int currentSiQty, out int currentUkzQty);
                        totalQty++;
                        totalQty += calculatedQty;
                        if (art.Pack.NeedSiEnter || art.Pack.NeedSiOrUkzEnter)
                        {
                            currentSiQty++;
                        }
                        if (art.Pack.NeedUkzEnter)
                        {
                            currentUkzQty++;
                        }
                        // CheckQtyItems decides the limit, and a false result gives a rejection
                        // flagged IsUser.
                        if (!_curentReceipt.CheckQtyItems(totalQty, currentSiQty, currentUkzQty))
                        {
                            throw new ScoPlugin.Exceptions.ScoException(ScoPlugin.Common.BaseTypes.Enums.ErrorType.Base,
                                "Превышен максимально допустимый объем чека!")
                            { IsUser = true };
                        }
                    }
                    // The AgeLimit number property is truncated to int before the maximum is
                    // taken.
                    int aLimit = (int)art.Pack.GetNumberProperty(QuaneRen.MP2003.Globals.SyncConst.NumProperty.PropertyKey.AgeLimit);
                    if (aLimit > maxLimit)
                    {
                        maxLimit = aLimit;
                    }
                }
                // Unless _isEndAgeLimitCheck is set, age confirmation is required when the
                // request's confirmed age is below the highest article limit and the receipt's
                // stored limit is below it too. Example: an article limit of 18 with no parameter
                // passes on an open receipt whose limit is 18. The same article on a receipt that
                // is not open throws, because limitsize stays 0.
                if (!_isEndAgeLimitCheck && (maxAgeLimit ?? 0) < maxLimit)
                {
                    int limitsize = 0;
                    if (_curentReceipt.IsOpen)
                    {
                        limitsize = _curentReceipt.AgeLimit ?? 0;
                    }
                    if (limitsize < maxLimit)
                    {
                        throw new ScoPlugin.Exceptions.ScoException(ScoPlugin.Common.BaseTypes.Enums.ErrorType.Base,
                            "Требуется подтверждение возраста!");
                    }
                }

                // The receipt is opened only after every article has passed validation, so a
                // request rejected above does not open it here.
                if (!_curentReceipt.IsOpen)
                    _curentReceipt.Open();

                // Adding is refused once the open receipt holds any payment, and this error is
                // flagged IsUser false.
                if (_curentReceipt.Payments.Length != 0)
                {
                    throw new ScoPlugin.Exceptions.ScoException(ScoPlugin.Common.BaseTypes.Enums.ErrorType.Base,
                        "В чеке уже есть оплаты!") { IsUser = false };
                }
                // dictionary maps receipt item ids to the quantity this call added to each, summed
                // over repeated ids. It is handed to SetCurrentItem at the end.
                Dictionary<int, QuaneRen.Globals.Units.Quantity> dictionary = new Dictionary<int, QuaneRen.Globals.Units.Quantity>();
                
                foreach (ScoPlugin.Common.BaseTypes.Requests.BaseTypes.Art art in param.Arts)
                {
                    // The second loop repeats the first loop's lookup and quantity rules. They
                    // must stay in step, or an article could be added with a quantity or code that
                    // was never validated.
                    string barcode = string.IsNullOrEmpty(art.MarkCode)? art.Barcode:art.MarkCode;
                    QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Article item;
                    try
                    {
                        if (!_domainCommon.GetArtInfo(barcode, out item))
                        {
                            throw new ScoPlugin.Exceptions.ScoException(ScoPlugin.Common.BaseTypes.Enums.ErrorType.Base, 
                                "[" + barcode + "] " + GetErrorMessage());
                        }
                    }
                    catch (Exception ex)
                    {
                        // Unlike the first loop, this catch rewraps every exception, a
                        // ScoException included, with the barcode prefix.
                        throw new ScoPlugin.Exceptions.ScoException(ScoPlugin.Common.BaseTypes.Enums.ErrorType.Base, 
                            "[" + barcode + "] " + ex.Message);
                    }
                    decimal? qty = art.Qty;

                    if (item.Pack.GetNumberProperty(QuaneRen.MP2003.Globals.SyncConst.NumProperty.PropertyKey.BaseEventTime) != 0)
                    {
                        object objSetQty = art.AddParameters?
                            .Find(p => p.Type == ScoPlugin.Common.BaseTypes.Enums.AddParameterType.Quantity)?.Value;
                        if (objSetQty != null)
                            qty = Convert.ToDecimal(objSetQty);
                    }

                    //если товар явл как весовой и его можно задавать
                    if (item.Pack.QuantityType == QuaneRen.Globals.Units.Quantity.QuantityTypes.Kg)
                    {
                        object objKgQty = art.AddParameters?
                            .Find(p => p.Type == ScoPlugin.Common.BaseTypes.Enums.AddParameterType.Weight)?.Value;
                        if (objKgQty != null)
                            qty = Convert.ToDecimal(objKgQty);
                    }

                    //если товар явл штучный и можно вытаскивать из него метры
                    if (item.Pack.QuantityType == QuaneRen.Globals.Units.Quantity.QuantityTypes.Count 
                        && item.Count == new QuaneRen.Globals.Units.Quantity(0, QuaneRen.Globals.Units.Quantity.QuantityTypes.Count))
                    {
                        object objGoQty = art.AddParameters?
                            .Find(p => p.Type == ScoPlugin.Common.BaseTypes.Enums.AddParameterType.Quantity)?.Value;
                        if (objGoQty != null)
                            qty = Convert.ToDecimal(objGoQty);
                    }
                    // Marking codes are re-derived here without validation, relying on the first
                    // loop's checks. For either-kind articles, a candidate that does not match the
                    // SI pattern is taken as UKZ, which the first loop confirmed against the UKZ
                    // pattern.
                    string si = null;//верифицированный код маркировки
                    string uzk = null;

                    if (item.Pack.NeedSiEnter)
                    {
                        if (_domainCommon.CurrentCashProfile.Parameters.SiRegex?.IsMatch(barcode) ?? false)
                            si = barcode;
                        else
                        {
                            //ищем код марикровки среди доп парамеиров
                            si = art.AddParameters.Find(p => p.Type == ScoPlugin.Common.BaseTypes.Enums.AddParameterType.IsMark)?.Value as string;
                        }
                    }
                    else if (item.Pack.NeedUkzEnter)
                    {
                        uzk = art.AddParameters.Find(p => p.Type == ScoPlugin.Common.BaseTypes.Enums.AddParameterType.IsMark)?.Value as string;
                    }
                    else if (item.Pack.NeedSiOrUkzEnter)
                    {
                        if (_domainCommon.CurrentCashProfile.Parameters.SiRegex?.IsMatch(barcode) ?? false)
                            si = barcode;
                        else
                        {
                            //ищем код марикровки среди доп парамеиров
                            string bch = art.AddParameters.Find(p => p.Type == ScoPlugin.Common.BaseTypes.Enums.AddParameterType.IsMark)?.Value as string;
                            if (_domainCommon.CurrentCashProfile.Parameters.SiRegex?.IsMatch(bch) ?? false)
                                si = bch;
                            else
                                uzk = bch;
                        }
                    }

                    // The explicit quantity is used only when qty is set and the article is either
                    // not piece-type or is a zero-count piece article; the double negation means
                    // the count equals zero. Example: a piece article with count 1 and Qty 3 takes
                    // the else branch and adds its default count of 1, ignoring Qty.
                    if (qty != null
                        && (item.Pack.QuantityType != QuaneRen.Globals.Units.Quantity.QuantityTypes.Count || !(item.Count != new QuaneRen.Globals.Units.Quantity(0, QuaneRen.Globals.Units.Quantity.QuantityTypes.Count))))
                    {
                        // The new quantity keeps the article's own count type and partial type, so
                        // a Kg article with qty 0.5 gets 0.5 of its unit.
                        QuaneRen.Globals.Units.Quantity quantity = new QuaneRen.Globals.Units.Quantity(qty.Value, item.Count.Type, item.Count.PartialType);
                        if (!_curentReceipt.AddReceiptItem(barcode, quantity))
                        {
                            throw new ScoPlugin.Exceptions.ScoException(ScoPlugin.Common.BaseTypes.Enums.ErrorType.Base, GetErrorMessage());
                        }
                        // When AddReceiptItem leaves an item id current that is already in the
                        // map, the quantities are summed with the Quantity + operator.
                        if (dictionary.ContainsKey(_curentReceipt.CurentReceiptItem.ItemId))
                        {
                            dictionary[_curentReceipt.CurentReceiptItem.ItemId] += quantity;
                        }
                        else
                        {
                            dictionary.Add(_curentReceipt.CurentReceiptItem.ItemId, quantity);
                        }
                    }
                    else
                    {
                        // Without an explicit quantity the receipt applies its own default, and
                        // the map records the article's catalogue count.
                        if (!_curentReceipt.AddReceiptItem(barcode))
                        {
                            throw new ScoPlugin.Exceptions.ScoException(ScoPlugin.Common.BaseTypes.Enums.ErrorType.Base, GetErrorMessage());
                        }
                        if (dictionary.ContainsKey(_curentReceipt.CurentReceiptItem.ItemId))
                        {
                            dictionary[_curentReceipt.CurentReceiptItem.ItemId] += item.Count;
                        }
                        else
                        {
                            dictionary.Add(_curentReceipt.CurentReceiptItem.ItemId, item.Count);
                        }
                    }
                    // The marking codes are set on the current item before any packaging is added,
                    // because adding packaging changes CurentReceiptItem.
                    _curentReceipt.CurentReceiptItem.Si = si;
                    _curentReceipt.CurentReceiptItem.Ukz = uzk;
                    object objUtilization = art.AddParameters?.Find((ScoPlugin.Common.BaseTypes.Requests.BaseTypes.AddParamArt p) => p.Type == ScoPlugin.Common.BaseTypes.Enums.AddParameterType.IsSelectedPakages)?.Value;
                    if (objUtilization != null)
                    {
                        // The chosen packaging arrives as JSON text from the parameter value's
                        // ToString. The no-packaging option from the first loop, key 0 and barcode
                        // "0", is skipped. Any other choice is added by its barcode and counted as
                        // one piece.
                        ScoPlugin.Common.BaseTypes.Requests.BaseTypes.SelectedTareItem selectedTareItem = Newtonsoft.Json.JsonConvert.DeserializeObject<ScoPlugin.Common.BaseTypes.Requests.BaseTypes.SelectedTareItem>(objUtilization.ToString());
                        if (selectedTareItem != null && (selectedTareItem.BarCode != "0" || selectedTareItem.Key != 0))
                        {
                            // Adding the packaging makes it the current item, so IsTare is set on
                            // the packaging and not on the article.
                            if (!_curentReceipt.AddReceiptItem(selectedTareItem.BarCode))
                            {
                                throw new ScoPlugin.Exceptions.ScoException(ScoPlugin.Common.BaseTypes.Enums.ErrorType.Base, GetErrorMessage());
                            }
                            _curentReceipt.CurentReceiptItem.IsTare = true;
                            // A packaging ItemId that is already present has its quantity summed.
                            if (dictionary.ContainsKey(_curentReceipt.CurentReceiptItem.ItemId))
                            {
                                dictionary[_curentReceipt.CurentReceiptItem.ItemId] += new QuaneRen.Globals.Units.Quantity(1m, QuaneRen.Globals.Units.Quantity.QuantityTypes.Piece);
                            }
                            else
                            {
                                dictionary.Add(_curentReceipt.CurentReceiptItem.ItemId, new QuaneRen.Globals.Units.Quantity(1m, QuaneRen.Globals.Units.Quantity.QuantityTypes.Piece));
                            }
                        }
                    }
                    else
                    {
                        // With no packaging chosen, SubArtList is parsed as in the first loop.
                        // Packaging is added automatically only when exactly one sub-article
                        // resolves and the list had no e prefix, which is the only way tareItems
                        // stays empty. Example: "15" adds article 15 as tare, while "E15" or
                        // "15,16" adds none.
                        string text = item.Pack.GetStringProperty((QuaneRen.MP2003.Globals.SyncConst.StrProperty.PropertyKey.SubArtList))?.Trim();
                        if (!string.IsNullOrEmpty(text))
                        {
                            List<ScoPlugin.Common.BaseTypes.Response.BaseTypes.SelectedTareItem> tareItems = new List<ScoPlugin.Common.BaseTypes.Response.BaseTypes.SelectedTareItem>();
                            ScoPlugin.Common.BaseTypes.Response.BaseTypes.AddParamArt addParam = new ScoPlugin.Common.BaseTypes.Response.BaseTypes.AddParamArt
                            {
                                Type = ScoPlugin.Common.BaseTypes.Enums.AddParameterType.IsSelectedPakages,
                                IsUser = true,
                                Option = tareItems
                            };
                            if (text[0] == 'e' || text[0] == 'E')
                            {
                                tareItems.Add(new ScoPlugin.Common.BaseTypes.Response.BaseTypes.SelectedTareItem
                                {
                                    Key = 0,
                                    BarCode = "0",
                                    Name = "Без упаковки",
                                    Price = 0m,
                                    WeightTare = null
                                });
                                text = text.Substring(1);
                            }
                            string[] strArray = text.Split(new char[1]
                            {
                            ','
                            }, StringSplitOptions.RemoveEmptyEntries);
                            List<int> keys = new List<int>();
                            foreach (string s in strArray)
                            {
                                try
                                {
                                    keys.Add(int.Parse(s));
                                }
                                catch (Exception)
                                {
                                }
                            }
                            // A failed lookup aborts here, after earlier articles of this request
                            // have already been added to the receipt.
                            if (_domainCommon.GetFullArticles(keys.ToArray(), out var articles))
                            {
                                if (articles.Length == 1 && tareItems.Count == 0)
                                {
                                    if (!_curentReceipt.AddReceiptItem(articles[0].BarCode))
                                    {
                                        throw new ScoPlugin.Exceptions.ScoException(ScoPlugin.Common.BaseTypes.Enums.ErrorType.Base, GetErrorMessage());
                                    }
                                    _curentReceipt.CurentReceiptItem.IsTare = true;
                                    if (dictionary.ContainsKey(_curentReceipt.CurentReceiptItem.ItemId))
                                    {
                                        dictionary[_curentReceipt.CurentReceiptItem.ItemId] += new QuaneRen.Globals.Units.Quantity(1m, QuaneRen.Globals.Units.Quantity.QuantityTypes.Piece);
                                    }
                                    else
                                    {
                                        dictionary.Add(_curentReceipt.CurentReceiptItem.ItemId, new QuaneRen.Globals.Units.Quantity(1m, QuaneRen.Globals.Units.Quantity.QuantityTypes.Piece));
                                    }
                                }
                            }
                           else
                                throw new ScoPlugin.Exceptions.ScoException(
                                    ScoPlugin.Common.BaseTypes.Enums.ErrorType.Base,
                                    "[" + barcode + "] " + GetErrorMessage());

                        }
                    }
                }
                // SetCurrentItem receives every item id touched by this call with its summed
                // quantity, packaging included.
                _curentReceipt.SetCurrentItem(dictionary);
                // The confirmed age is stored only when the request supplied one above the
                // receipt's previous limit.
                if (maxAgeLimit != null)
                {
                    _curentReceipt.AgeLimit = maxAgeLimit;
                }
                return new ScoPlugin.Common.BaseTypes.Response.Results.AddArtsResult
                {
                    ResultType = ScoPlugin.Common.BaseTypes.Enums.ResultType.Successful
                };

            }
            else
                throw new ScoPlugin.Exceptions.ScoException(
                    ScoPlugin.Common.BaseTypes.Enums.ErrorType.Base,
                    "Нет просканированных товаров!");
        }
        #endregion

    }
}
