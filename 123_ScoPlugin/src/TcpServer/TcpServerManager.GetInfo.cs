/*
 * Resolves scanned barcodes through _domainCommon and turns each match into reply objects.
 * FindType picks the path: Art looks up every barcode as goods, Discount reads exactly one barcode
 * as a discount card, All tries one barcode as goods and then as a card and sends several down the
 * Art path, and GetDiscountArtInfo is refused. Each goods item gets flags, an age-limit group
 * parameter, marking, quantity, sum, packaging and weight prompts, and an ExtDB tag. The per-goods
 * steps are written out twice, for Art and for All, so a change to one must be repeated in the
 * other.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net.Sockets;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using ScoPlugin.Common.BaseTypes.Requests;
using ScoPlugin.Common.BaseTypes.Requests.Parameters;
using ScoPlugin.Common.BaseTypes.Response.BaseTypes;
using ScoPlugin.Common.BaseTypes.Response.Results;
using ScoPlugin.Exceptions;
using ScoPlugin.ReceiptWrapper;
using ScoPlugin.TcpServer;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.Globals.CashDesk;
using BinaryProperty = QuaneRen.MP2003.Globals.SyncConst.BinaryProperty;
using StrProperty = QuaneRen.MP2003.Globals.SyncConst.StrProperty;
using Article = QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Article;
using ArtInfo = QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.ArtInfo;
using NumProperty = QuaneRen.MP2003.Globals.SyncConst.NumProperty;
using ScoException = ScoPlugin.Exceptions.ScoException;

namespace ScoPlugin.TcpServer;

public partial class TcpServerManager
{
    /// <summary>
    /// Looks up scanned barcodes and returns goods or discount-card data. A closed shift throws
    /// before any lookup. If nothing is thrown, an unopened receipt is opened before returning,
    /// even when the result is empty.
    /// </summary>
    private GetInfoResult GetInfo(GetInfoParams param)
    {
        // Starts as Successful with both lists allocated, so the reply always carries non-null
        // lists. ResultType is never changed afterwards; every failure leaves by exception, which
        // RunMethod turns into response.Error.
        var result = new GetInfoResult
        {
            ResultType = Common.BaseTypes.Enums.ResultType.Successful,
            ArtsInfo = new ArtsInfo
            {
                ArtInfo = new List<Common.BaseTypes.Response.BaseTypes.ArtInfo>(),
                AddGroupParameters = new List<AddParamArt>()
            }
        };
        // Checked before anything else, so on a closed shift the cashier is not set and no receipt
        // is opened.
        if (!_domainCommon.IsOpenWorkDay)
        {
            // Lookups are only allowed while the shift is open.
            throw new ScoException(Common.BaseTypes.Enums.ErrorType.Base, "Операция не допустима на закрытой смене!");
        }

        // The session cashier is re-applied before the lookups.
        _domainCommon.SetCashier(_domainCommon.SessionInfo.CashierId);
        // Taken once, before the loop, so age prompts compare against the receipt as it stood
        // before this request.
        int? ageLimit = _curentReceipt?.IsOpen == true ? _curentReceipt.AgeLimit : null;
        // The group read here decides which goods are tagged ExtDB at the end of each lookup.
        var extedbGroup = _domainCommon.CurrentCashProfile.Parameters.GetNumberParameter(CashPvg.ExtedbGrpRef);
        // This throws if the profile has no external group parameter.
        var groupRef = extedbGroup!.Value;
        // This flag gates only the rejection of a lone marking-code scan below. Age prompts are
        // governed separately, by _isEndAgeLimitCheck.
        var isEnableCheckAge = _domainCommon.CurrentCashProfile.Parameters[CashPvg.EnableAgeCtrl];
        // Only the out array is used. A null or empty array leaves extDbArts empty, and then every
        // goods item found is tagged Art.
        _domainCommon.GetArtsFromExtGroup(groupRef, out var extGroupArt);
        var extDbArts = new List<ArtFullScoInfo>();
        if (extGroupArt != null && extGroupArt.Length > 0)
        {
            // Copied into a list so that the ExtDB test below can use List.Exists; the array
            // itself may arrive null, which the check above guards.
            extDbArts.AddRange(extGroupArt);
        }

        // A FindType value with no case here passes the switch untouched. The caller then gets the
        // empty Successful result, and an unopened receipt is still opened.
        switch (param.FindType)
        {
            case Common.BaseTypes.Enums.FindType.Art:
            {
                // With age control on, a lone barcode that matches the marking-code pattern is
                // rejected here and never looked up as goods. If it is already on the open
                // receipt, the message says it was scanned twice. Otherwise it is refused as a bad
                // barcode.
                if (isEnableCheckAge && param.Barcodes.Count == 1 && !string.IsNullOrEmpty(param.Barcodes[0]) &&
                    _domainCommon.CurrentCashProfile.Parameters.UkzRegex?.IsMatch(param.Barcodes[0]) == true)
                {
                    // ContainsUkz is asked only when the receipt is open. With no open receipt, a
                    // marking-code scan always gets the bad-barcode error.
                    if (_curentReceipt.IsOpen && _curentReceipt.ContainsUkz(param.Barcodes[0]))
                    {
                        throw new ScoException(Common.BaseTypes.Enums.ErrorType.Warning,
                            "Код маркировки уже был отсканирован в данном чеке!") { IsUser = true };
                    }

                    throw new ScoException(Common.BaseTypes.Enums.ErrorType.ArtNotFound,
                        "Неверный штрихкод товара") { IsUser = true };
                }

                // Empty barcodes are skipped rather than refused, so a list of only empty barcodes
                // returns no goods.
                foreach (var barcode in param.Barcodes)
                {
                    // Skipped entries leave no trace in the reply, so fewer goods can come back
                    // than barcodes were sent.
                    if (string.IsNullOrEmpty(barcode))
                        continue;
                    // One barcode that cannot be found aborts the whole request. Goods already
                    // built for earlier barcodes are dropped with the result, and the receipt is
                    // not opened. This exception has IsUser unset, unlike the marking-code errors
                    // above.
                    if (!_domainCommon.GetArtInfo(barcode, out var artInfo))
                    {
                        var errorMessage = GetErrorMessage();
                        // The receipt error is read first, then reset, so the next operation does
                        // not report it again.
                        _curentReceipt.ResetReceiptError(false);
                        throw new ScoException(Common.BaseTypes.Enums.ErrorType.Warning,
                            "[" + barcode + "] " + errorMessage);
                    }

                    // Prices are divided by 100; for example, a DecimalAmount of 12345 gives
                    // 123.45. Each Is* flag is true for any nonzero property value, not only for
                    // 1.
                    var artInfoResult = new Common.BaseTypes.Response.BaseTypes.ArtInfo
                    {
                        Name = artInfo.ArticleName,
                        Price = artInfo.Price.DecimalAmount / 100,
                        Barcode = barcode,
                        ArtCode = artInfo.ArticleCode,
                        Image = artInfo.Pack.GetImageArray(BinaryProperty.PropertyKey.Image),
                        AddParameters = new List<AddParamArt>(),
                        IsPromotion = artInfo.Pack.GetNumberProperty(NumProperty.PropertyKey.NumProp27) != 0,
                        IsLightArt = artInfo.Pack.GetNumberProperty(NumProperty.PropertyKey.NumProp24) != 0,
                        IsInaccurateControlWeight = artInfo.Pack.GetNumberProperty(NumProperty.PropertyKey.NumProp26) != 0,
                        IsNotArtControlScale = artInfo.Pack.GetNumberProperty(NumProperty.PropertyKey.NumProp25) != 0,
                    };
                    // Set from the quantity type alone. The Weight prompt further down
                    // additionally needs the looked-up Count to be zero.
                    artInfoResult.IsWeight = artInfo.Pack.QuantityType == Quantity.QuantityTypes.Weight;
                    // Once _isEndAgeLimitCheck is set, no age prompts are produced at all.
                    if (!_isEndAgeLimitCheck)
                    {
                        // The property value is cast to int before comparing, so any fraction is
                        // dropped. Zero or negative means the goods carry no age limit.
                        int hasAgeRestriction = (int)artInfo.Pack.GetNumberProperty(NumProperty.PropertyKey.NumProp14);

                        if (hasAgeRestriction > 0)
                        {
                            // No prompt is added when the open receipt already holds an age limit
                            // at least as high. When no receipt is open, ageLimit is null, so any
                            // restriction above zero prompts.
                            if (ageLimit == null || ageLimit.Value < hasAgeRestriction)
                            {
                                // One AgeLimit group parameter is kept for the whole request,
                                // holding the highest age seen. Example: goods needing 18 after
                                // goods needing 16 replace the 16 entry with 18. Goods needing 16
                                // after 18 add nothing.
                                bool hasAgeParam = result.ArtsInfo.AddGroupParameters.Exists(pr =>
                                    pr.Type == Common.BaseTypes.Enums.AddParameterType.AgeLimit &&
                                    (int)pr.Option >= hasAgeRestriction);
                                if (!hasAgeParam)
                                {
                                    result.ArtsInfo.AddGroupParameters.RemoveAll(pr =>
                                        pr.Type == Common.BaseTypes.Enums.AddParameterType.AgeLimit);
                                    // The Exists check above reads Option back with an int cast,
                                    // so AgeLimit entries keep an int value.
                                    result.ArtsInfo.AddGroupParameters.Add(new AddParamArt
                                    {
                                        Type = Common.BaseTypes.Enums.AddParameterType.AgeLimit,
                                        Option = hasAgeRestriction
                                    });
                                }
                            }
                        }
                    }

                    // Goods needing both kinds of marking code are refused outright. The branches
                    // below assume at most one of them is set.
                    if (artInfo.Pack.NeedSiEnter && artInfo.Pack.NeedUkzEnter)
                    {
                        // Thrown with IsUser unset. An age parameter may already have been added
                        // for this item; the exception discards it along with the rest of the
                        // result.
                        throw new ScoException(Common.BaseTypes.Enums.ErrorType.Warning,
                            "КСО не поддерживает два средства маркировки у товара!");
                    }

                    // The SI, UKZ and either-code branches are exclusive: only the first flag
                    // found true, in this order, is handled.
                    if (artInfo.Pack.NeedSiEnter)
                    {
                        // If the scanned barcode does not match the SI pattern, the terminal is
                        // asked to scan it. If it does match, the scan itself is the marking code:
                        // MarkCode keeps the scan and Barcode is swapped for the article's own
                        // barcode.
                        if (_domainCommon.CurrentCashProfile.Parameters.SiRegex?.IsMatch(barcode) != true)
                        {
                            // A null SiRegex makes the match test not true, so the prompt is sent
                            // with a single null pattern.
                            artInfoResult.AddParameters.Add(new AddParamArt
                            {
                                Type = Common.BaseTypes.Enums.AddParameterType.IsMark,
                                Option = new List<string> { _domainCommon.CurrentCashProfile.Parameters.SiRegex?.ToString() },
                                IsUser = true
                            });
                        }
                        else
                        {
                            artInfoResult.Barcode = artInfo.BarCode;
                            artInfoResult.MarkCode = barcode;
                        }
                    }
                    else if (artInfo.Pack.NeedUkzEnter)
                    {
                        // UKZ-marked goods always get a scan prompt. A UKZ scan as the lone
                        // barcode was already refused above when age control is on.
                        artInfoResult.AddParameters.Add(new AddParamArt
                        {
                            Type = Common.BaseTypes.Enums.AddParameterType.IsMark,
                            Option = new List<string> { _domainCommon.CurrentCashProfile.Parameters.UkzRegex?.ToString() },
                            IsUser = true
                        });
                    }
                    else if (artInfo.Pack.NeedSiOrUkzEnter)
                    {
                        // Only SiRegex is tested here. A scan that matches the UKZ pattern but not
                        // the SI one is therefore kept as a plain barcode and gets the two-pattern
                        // prompt.
                        if (_domainCommon.CurrentCashProfile.Parameters.SiRegex?.IsMatch(barcode) != true)
                        {
                            // For goods that accept either code, both patterns are offered, SI
                            // first. A null pattern gives a null entry in the list.
                            artInfoResult.AddParameters.Add(new AddParamArt
                            {
                                Type = Common.BaseTypes.Enums.AddParameterType.IsMark,
                                Option = new List<string>
                                {
                                    _domainCommon.CurrentCashProfile.Parameters.SiRegex?.ToString(),
                                    _domainCommon.CurrentCashProfile.Parameters.UkzRegex?.ToString()
                                },
                                IsUser = true
                            });
                        }
                        else
                        {
                            // As for SI goods, a scan that matches the SI pattern is taken as the
                            // marking code itself.
                            artInfoResult.Barcode = artInfo.BarCode;
                            artInfoResult.MarkCode = barcode;
                        }
                    }


                    // A value of 1 marks the goods as multi-item.
                    if (artInfo.Pack.GetNumberProperty(NumProperty.PropertyKey.NumProp13) == 1)
                    {
                        // This parameter carries no Option and leaves IsUser at its default.
                        artInfoResult.AddParameters.Add(new AddParamArt
                        {
                            Type = Common.BaseTypes.Enums.AddParameterType.MultiArt
                        });
                    }

                    // The cast to int drops any fraction before the zero test. Example: a property
                    // value of 5 sends ToleranceRange 5.
                    var partialTolerance = (int)artInfo.Pack.GetNumberProperty(NumProperty.PropertyKey.NumProp30);
                    // Zero or negative means no tolerance is sent.
                    if (partialTolerance > 0)
                    {
                        artInfoResult.ToleranceRange = partialTolerance;
                    }

                    // Entry prompts for fractional quantity and sum are only offered for unmarked
                    // goods.
                    if (!artInfo.Pack.NeedUkzEnter && !artInfo.Pack.NeedSiEnter && !artInfo.Pack.NeedSiOrUkzEnter)
                    {
                        // Дробный товар
                        if (artInfo.Pack.QuantityType == Quantity.QuantityTypes.Partial)
                        {
                            // Stays 0 for any PartialType not listed. Example: Quarter sends a
                            // step of 0.25.
                            decimal fractionalBalance = 0;

                            // A PartialType outside these four still sends the Quantity prompt,
                            // only with Option 0.
                            switch (artInfo.Pack.PartialType)
                            {
                                case Quantity.PartialTypes.Integer:
                                    fractionalBalance = 1M;
                                    break;
                                case Quantity.PartialTypes.Half:
                                    fractionalBalance = 0.5M;
                                    break;
                                case Quantity.PartialTypes.Quarter:
                                    fractionalBalance = 0.25M;
                                    break;
                                case Quantity.PartialTypes.Tenth:
                                    fractionalBalance = 0.1M;
                                    break;
                            }

                            // Option carries a decimal here, a list of strings for IsMark and an
                            // int for AgeLimit, so readers of Option must go by Type.
                            artInfoResult.AddParameters.Add(new AddParamArt
                            {
                                Type = Common.BaseTypes.Enums.AddParameterType.Quantity,
                                Option = fractionalBalance,
                                IsUser = true
                            });
                        }

                        // A value of 1 asks the customer to enter the sum.
                        if (artInfo.Pack.GetNumberProperty(NumProperty.PropertyKey.NumProp22) == 1)
                        {
                            // Also sent for partial goods, so one item can carry both a Quantity
                            // and an EnterSumm prompt.
                            artInfoResult.AddParameters.Add(new AddParamArt
                            {
                                Type = Common.BaseTypes.Enums.AddParameterType.EnterSumm,
                                IsUser = true
                            });
                        }
                    }

                    // Trim is skipped when the property is null. A value of only spaces trims to
                    // empty and adds no packaging choice.
                    string externalIds = artInfo.Pack.GetStringProperty(StrProperty.PropertyKey.ExtBarcodeId)?.Trim();
                    if (!string.IsNullOrEmpty(externalIds))
                    {
                        List<SelectedTareItem> itemsTare = new List<SelectedTareItem>();
                        // The parameter holds the same list object as itemsTare, so entries added
                        // further down appear in its Option without being set again.
                        AddParamArt arrParamItems = new AddParamArt
                        {
                            Type = Common.BaseTypes.Enums.AddParameterType.IsSelectedPakages, IsUser = true,
                            Option = itemsTare
                        };
                        // A leading 'e' or 'E' adds a "no packaging" choice with key 0 and price
                        // 0, then is stripped. Example: "e12,15" gives the no-packaging choice and
                        // ids 12 and 15.
                        if (externalIds[0] == 'e' || externalIds[0] == 'E')
                        {
                            // Key 0 and BarCode "0" mark the no-packaging choice in the reply.
                            itemsTare.Add(new SelectedTareItem
                                {Key = 0, BarCode = "0", Name = "Без упаковки", Price = 0});
                            // Only the first character is stripped. Example: "ee12" leaves "e12",
                            // which fails to parse and is dropped.
                            externalIds = externalIds.Substring(1);
                        }

                        // RemoveEmptyEntries drops empty pieces, and int.Parse accepts surrounding
                        // spaces. Example: "12,, 15" yields ids 12 and 15.
                        var idsExtDb = externalIds.Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries);
                        var idsFullPack = new List<int>();
                        foreach (var idExtDb in idsExtDb)
                        {
                            // int.Parse throws FormatException for text such as "x7" and
                            // OverflowException for numbers beyond the int range; either way, that
                            // id is skipped.
                            try
                            {
                                // Ids that fail to parse are dropped silently. An empty or all-bad
                                // list still goes to GetFullArticles.
                                idsFullPack.Add(int.Parse(idExtDb));
                            }
                            catch (Exception)
                            {
                                // ignored
                            }
                        }

                        // Example: "e" alone leaves no ids, so an empty array is passed. If the
                        // call still succeeds, only the no-packaging entry is in the list, and as
                        // a single entry it is not sent.
                        if (_domainCommon.GetFullArticles(idsFullPack.ToArray(), out var fullArts))
                        {
                            foreach (var fullArt in fullArts)
                            {
                                // Every packaging article must also resolve by its barcode. One
                                // failure aborts the whole request.
                                if (!_domainCommon.GetArtInfo(fullArt.BarCode, out var article))
                                {
                                    // The message names the packaging barcode, not the scanned
                                    // one, and IsUser stays unset.
                                    throw new ScoException(Common.BaseTypes.Enums.ErrorType.Warning,
                                        "[" + fullArt.BarCode + "] " + GetErrorMessage());
                                }

                                // _isAddPackName picks which name field is shown. WeightTare is
                                // divided by 1000: an Amount of 250 gives 0.25, and a null
                                // WeightTare gives null.
                                itemsTare.Add(new SelectedTareItem
                                {
                                    Key = fullArt.ArtCode,
                                    BarCode = fullArt.BarCode,
                                    Name = _isAddPackName ? fullArt.ArticleName : fullArt.ArtName,
                                    Price = fullArt.Price.DecimalAmount / 100,
                                    WeightTare = fullArt.WeightTare?.Amount / 1000M,
                                    Image = fullArt.ArtImageArray
                                });
                            }

                            // Only sent when there is a real choice. With the no-packaging entry
                            // and one package, that makes 2. One package alone, without the 'e'
                            // prefix, is not offered.
                            if (itemsTare.Count > 1)
                            {
                                artInfoResult.AddParameters.Add(arrParamItems);
                            }
                        }
                        else
                        {
                            // When the packaging articles cannot be read, the error names the
                            // scanned barcode and the goods are not returned.
                            throw new ScoException(Common.BaseTypes.Enums.ErrorType.Warning,
                                "[" + barcode + "] " + GetErrorMessage());
                        }
                    }

                    // Контроль весового товара
                    if (artInfo.Pack.QuantityType == Quantity.QuantityTypes.Weight &&
                        artInfo.Count == new Quantity(0, Quantity.QuantityTypes.Weight))
                    {
                        // Weighted goods get this prompt only when the looked-up Count compares
                        // equal to a zero weight quantity. Any other Count sends no prompt.
                        artInfoResult.AddParameters.Add(new AddParamArt
                        {
                            Type = Common.BaseTypes.Enums.AddParameterType.Weight,
                            IsUser = true
                        });
                    }

                    // Goods found in the external group configured in the cash profile are tagged
                    // ExtDB.
                    artInfoResult.Type = extDbArts.Exists(p => p.ArtCode == artInfo.ArticleCode)
                        ? Common.BaseTypes.Enums.ArtType.ExtDB
                        : Common.BaseTypes.Enums.ArtType.Art;
                    // Goods are appended in the order of param.Barcodes, minus empty entries. All
                    // parameters are attached before this point.
                    result.ArtsInfo.ArtInfo.Add(artInfoResult);
                }

                break;
            }
            // An empty string as the one barcode is not refused here; it goes to GetDiscountInfo
            // as it is.
            case Common.BaseTypes.Enums.FindType.Discount:
            {
                // Exactly one barcode is required, so an empty list is refused too.
                if (param.Barcodes.Count != 1)
                {
                    // Raised before any lookup, with IsUser unset.
                    throw new ScoException(Common.BaseTypes.Enums.ErrorType.Warning,
                        "Для получения информации по дисконтной карте, допускается сканирование только одного штрихкода!");
                }

                var discountId = param.Barcodes[0];
                if (!_domainCommon.GetDiscountInfo(discountId, out var discountInfo))
                {
                    var errorDiscount = GetErrorMessage();
                    _curentReceipt.ResetReceiptError(false);
                    // Unlike the unknown-goods error on the Art path, this error is marked IsUser.
                    throw new ScoException(Common.BaseTypes.Enums.ErrorType.Warning,
                        "[" + discountId + "] " + errorDiscount) { IsUser = true };
                }

                // Sums are divided by 100 like prices; for example, a ClientSumma DecimalAmount of
                // 50000 gives 500. ClientGrpName is null when the card has no client group.
                result.DiscountInfo = new DiscountInfo
                {
                    ClientName = discountInfo.ClientName,
                    ClientGrpName = discountInfo.ClientGroup?.ClientGroupName,
                    ClntSum = discountInfo.ClientSumma.DecimalAmount / 100,
                    BonusSum = discountInfo.ClientBonusSumma.DecimalAmount / 100
                };
                break;
            }
            case Common.BaseTypes.Enums.FindType.GetDiscountArtInfo:
            {
                // This lookup type is always refused.
                throw new ScoException(Common.BaseTypes.Enums.ErrorType.Warning,
                    "Данная операция еще не реализована!");
            }
            case Common.BaseTypes.Enums.FindType.All:
            {
                // This repeats the marking-code check done for GetArtInfo.
                if (isEnableCheckAge && param.Barcodes.Count == 1 && !string.IsNullOrEmpty(param.Barcodes[0]) &&
                    _domainCommon.CurrentCashProfile.Parameters.UkzRegex?.IsMatch(param.Barcodes[0]) == true)
                {
                    if (_curentReceipt.IsOpen && _curentReceipt.ContainsUkz(param.Barcodes[0]))
                    {
                        throw new ScoException(Common.BaseTypes.Enums.ErrorType.Warning,
                            "Код маркировки уже был отсканирован в данном чеке!") { IsUser = true };
                    }

                    throw new ScoException(Common.BaseTypes.Enums.ErrorType.ArtNotFound,
                        "Неверный штрихкод товара") { IsUser = true };
                }

                // An empty barcode list falls through with an empty result.
                if (param.Barcodes.Count == 1)
                {
                    // Unlike the Art path, an empty single barcode is not skipped. It goes to
                    // GetArtInfo and, if that finds nothing, to GetDiscountInfo.
                    var barcode = param.Barcodes[0];
                    // Goods are tried first, so a barcode that resolves both as goods and as a
                    // discount card always comes back as goods.
                    if (!_domainCommon.GetArtInfo(barcode, out var artInfo))
                    {
                        // The goods error is kept, and the discount error is appended to it if
                        // that lookup also fails. The receipt error is not reset on this path.
                        var message = "[" + barcode + "] " + GetErrorMessage() + " ";
                        if (!_domainCommon.GetDiscountInfo(barcode, out var discountInfo))
                        {
                            // Example: if both lookups fail for 123, the message is "[123] ", then
                            // the text read after the goods lookup, a space and the text read
                            // after the discount lookup. IsUser is unset.
                            message = message + GetErrorMessage();
                            throw new ScoException(Common.BaseTypes.Enums.ErrorType.Warning, message);
                        }

                        // A card found this way still lets the receipt be opened at the end, as on
                        // the Discount path.
                        result.DiscountInfo = new DiscountInfo
                        {
                            ClientName = discountInfo.ClientName,
                            ClientGrpName = discountInfo.ClientGroup?.ClientGroupName,
                            ClntSum = discountInfo.ClientSumma.DecimalAmount / 100,
                            BonusSum = discountInfo.ClientBonusSumma.DecimalAmount / 100
                        };
                    }
                    else
                    {
                        // From here to the end of this branch the steps repeat the Art path item
                        // for item. Only the message for goods needing both marking codes is
                        // worded slightly differently.
                        var artInfoResult = new Common.BaseTypes.Response.BaseTypes.ArtInfo
                        {
                            Name = artInfo.ArticleName,
                            Price = artInfo.Price.DecimalAmount / 100,
                            Barcode = barcode,
                            ArtCode = artInfo.ArticleCode,
                            Image = artInfo.Pack.GetImageArray(BinaryProperty.PropertyKey.Image),
                            AddParameters = new List<AddParamArt>(),
                            IsPromotion = artInfo.Pack.GetNumberProperty(NumProperty.PropertyKey.NumProp27) != 0,
                            IsLightArt = artInfo.Pack.GetNumberProperty(NumProperty.PropertyKey.NumProp24) != 0,
                            IsInaccurateControlWeight =
                                artInfo.Pack.GetNumberProperty(NumProperty.PropertyKey.NumProp26) != 0,
                            IsNotArtControlScale = artInfo.Pack.GetNumberProperty(NumProperty.PropertyKey.NumProp25) != 0,
                        };
                        artInfoResult.IsWeight = artInfo.Pack.QuantityType == Quantity.QuantityTypes.Weight;
                        if (!_isEndAgeLimitCheck)
                        {
                            int hasAgeRestriction = (int)artInfo.Pack.GetNumberProperty(NumProperty.PropertyKey.NumProp14);
                            if (hasAgeRestriction > 0)
                            {
                                if (ageLimit == null || ageLimit.Value < hasAgeRestriction)
                                {
                                    bool hasAgeParam = result.ArtsInfo.AddGroupParameters.Exists(pr =>
                                        pr.Type == Common.BaseTypes.Enums.AddParameterType.AgeLimit &&
                                        (int)pr.Option >= hasAgeRestriction);
                                    if (!hasAgeParam)
                                    {
                                        result.ArtsInfo.AddGroupParameters.RemoveAll(pr =>
                                            pr.Type == Common.BaseTypes.Enums.AddParameterType.AgeLimit);
                                        result.ArtsInfo.AddGroupParameters.Add(new AddParamArt
                                        {
                                            Type = Common.BaseTypes.Enums.AddParameterType.AgeLimit,
                                            Option = hasAgeRestriction
                                        });
                                    }
                                }
                            }
                        }

                        if (artInfo.Pack.NeedSiEnter && artInfo.Pack.NeedUkzEnter)
                        {
                            throw new ScoException(Common.BaseTypes.Enums.ErrorType.Warning,
                                "КСО не поддерживает два средства маркировки!");
                        }

                        if (artInfo.Pack.NeedSiEnter)
                        {
                            if (_domainCommon.CurrentCashProfile.Parameters.SiRegex?.IsMatch(barcode) != true)
                            {
                                artInfoResult.AddParameters.Add(new AddParamArt
                                {
                                    Type = Common.BaseTypes.Enums.AddParameterType.IsMark,
                                    Option = new List<string>
                                        { _domainCommon.CurrentCashProfile.Parameters.SiRegex?.ToString() },
                                    IsUser = true
                                });
                            }
                            else
                            {
                                artInfoResult.Barcode = artInfo.BarCode;
                                artInfoResult.MarkCode = barcode;
                            }
                        }
                        else if (artInfo.Pack.NeedUkzEnter)
                        {
                            artInfoResult.AddParameters.Add(new AddParamArt
                            {
                                Type = Common.BaseTypes.Enums.AddParameterType.IsMark,
                                Option = new List<string>
                                    { _domainCommon.CurrentCashProfile.Parameters.UkzRegex?.ToString() },
                                IsUser = true
                            });
                        }
                        else if (artInfo.Pack.NeedSiOrUkzEnter)
                        {
                            if (_domainCommon.CurrentCashProfile.Parameters.SiRegex?.IsMatch(barcode) != true)
                            {
                                artInfoResult.AddParameters.Add(new AddParamArt
                                {
                                    Type = Common.BaseTypes.Enums.AddParameterType.IsMark,
                                    Option = new List<string>
                                    {
                                        _domainCommon.CurrentCashProfile.Parameters.SiRegex?.ToString(),
                                        _domainCommon.CurrentCashProfile.Parameters.UkzRegex?.ToString()
                                    },
                                    IsUser = true
                                });
                            }
                            else
                            {
                                artInfoResult.Barcode = artInfo.BarCode;
                                artInfoResult.MarkCode = barcode;
                            }
                        }


                        if (artInfo.Pack.GetNumberProperty(NumProperty.PropertyKey.NumProp13) == 1)
                        {
                            artInfoResult.AddParameters.Add(new AddParamArt
                            {
                                Type = Common.BaseTypes.Enums.AddParameterType.MultiArt
                            });
                        }

                        var partialTolerance = (int)artInfo.Pack.GetNumberProperty(NumProperty.PropertyKey.NumProp30);
                        if (partialTolerance > 0)
                        {
                            artInfoResult.ToleranceRange = partialTolerance;
                        }

                        if (!artInfo.Pack.NeedUkzEnter && !artInfo.Pack.NeedSiEnter && !artInfo.Pack.NeedSiOrUkzEnter)
                        {
                            // Дробный товар
                            if (artInfo.Pack.QuantityType == Quantity.QuantityTypes.Partial)
                            {
                                decimal fractionalBalance = 0;

                                switch (artInfo.Pack.PartialType)
                                {
                                    case Quantity.PartialTypes.Integer:
                                        fractionalBalance = 1M;
                                        break;
                                    case Quantity.PartialTypes.Half:
                                        fractionalBalance = 0.5M;
                                        break;
                                    case Quantity.PartialTypes.Quarter:
                                        fractionalBalance = 0.25M;
                                        break;
                                    case Quantity.PartialTypes.Tenth:
                                        fractionalBalance = 0.1M;
                                        break;
                                }

                                artInfoResult.AddParameters.Add(new AddParamArt
                                {
                                    Type = Common.BaseTypes.Enums.AddParameterType.Quantity,
                                    Option = fractionalBalance,
                                    IsUser = true
                                });
                            }

                            if (artInfo.Pack.GetNumberProperty(NumProperty.PropertyKey.NumProp22) == 1)
                            {
                                artInfoResult.AddParameters.Add(new AddParamArt
                                {
                                    Type = Common.BaseTypes.Enums.AddParameterType.EnterSumm,
                                    IsUser = true
                                });
                            }
                        }

                        string externalIds = artInfo.Pack.GetStringProperty(StrProperty.PropertyKey.ExtBarcodeId)?.Trim();
                        if (!string.IsNullOrEmpty(externalIds))
                        {
                            List<SelectedTareItem> itemsTare = new List<SelectedTareItem>();
                            AddParamArt arrParamItems = new AddParamArt
                            {
                                Type = Common.BaseTypes.Enums.AddParameterType.IsSelectedPakages, IsUser = true,
                                Option = itemsTare
                            };
                            if (externalIds[0] == 'e' || externalIds[0] == 'E')
                            {
                                itemsTare.Add(new SelectedTareItem
                                    {Key = 0, BarCode = "0", Name = "Без упаковки", Price = 0});
                                externalIds = externalIds.Substring(1);
                            }

                            var idsExtDb = externalIds.Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries);
                            var idsFullPack = new List<int>();
                            foreach (var idExtDb in idsExtDb)
                            {
                                try
                                {
                                    idsFullPack.Add(int.Parse(idExtDb));
                                }
                                catch (Exception)
                                {
                                    // ignored
                                }
                            }

                            if (_domainCommon.GetFullArticles(idsFullPack.ToArray(), out var fullArts))
                            {
                                foreach (var fullArt in fullArts)
                                {
                                    if (!_domainCommon.GetArtInfo(fullArt.BarCode, out var article))
                                    {
                                        throw new ScoException(Common.BaseTypes.Enums.ErrorType.Warning,
                                            "[" + fullArt.BarCode + "] " + GetErrorMessage());
                                    }

                                    itemsTare.Add(new SelectedTareItem
                                    {
                                        Key = fullArt.ArtCode,
                                        BarCode = fullArt.BarCode,
                                        Name = _isAddPackName ? fullArt.ArticleName : fullArt.ArtName,
                                        Price = fullArt.Price.DecimalAmount / 100,
                                        WeightTare = fullArt.WeightTare?.Amount / 1000M,
                                        Image = fullArt.ArtImageArray
                                    });
                                }

                                if (itemsTare.Count > 1)
                                {
                                    artInfoResult.AddParameters.Add(arrParamItems);
                                }
                            }
                            else
                            {
                                throw new ScoException(Common.BaseTypes.Enums.ErrorType.Warning,
                                    "[" + barcode + "] " + GetErrorMessage());
                            }
                        }

                        // Контроль весового товара
                        if (artInfo.Pack.QuantityType == Quantity.QuantityTypes.Weight &&
                            artInfo.Count == new Quantity(0, Quantity.QuantityTypes.Weight))
                        {
                            artInfoResult.AddParameters.Add(new AddParamArt
                            {
                                Type = Common.BaseTypes.Enums.AddParameterType.Weight,
                                IsUser = true
                            });
                        }

                        // Compares the ArtCode of each external-group article with the ArticleCode
                        // just looked up.
                        artInfoResult.Type = extDbArts.Exists(p => p.ArtCode == artInfo.ArticleCode)
                            ? Common.BaseTypes.Enums.ArtType.ExtDB
                            : Common.BaseTypes.Enums.ArtType.Art;
                        // At most one goods item is returned on this path, since only a single
                        // barcode reaches it.
                        result.ArtsInfo.ArtInfo.Add(artInfoResult);
                    }
                }
                else if (param.Barcodes.Count > 1)
                {
                    // When Undefined arrives with several barcodes, they are all treated as goods.
                    // A discount card is only tried for a single barcode.
                    param.FindType = Common.BaseTypes.Enums.FindType.Art;
                    // This recursion runs once only, because FindType is now GetArtInfo, which
                    // never reaches this branch. It changes the caller's param object in place.
                    return GetInfo(param);
                }

                // Reached for an empty list and for a single barcode. Several barcodes never get
                // here, because the recursive call above returns.
                break;
            }
        }

        // Reached after every successful lookup. An exception leaves the receipt state as it was.
        if (!_curentReceipt.IsOpen)
        {
            // Opened only after a successful lookup, so a found card opens the receipt just as
            // goods do, and so does an empty list of barcodes.
            _curentReceipt.Open();
        }

        return result;
    }
}
