/*
 * Handles catalogue and test-receipt requests from the self-checkout client: it lists the
 * configured packages, builds the quick-search root group, describes chosen articles with the
 * extra inputs each needs, and prints a test receipt. Each handler reads through _domainCommon and
 * maps the returned article records into response objects. When a domain call reports failure, the
 * handler throws a ScoException carrying the text from GetErrorMessage. Two shared flags steer the
 * mapping: _isAddPackName chooses ArticleName over ArtName, and _isEndAgeLimitCheck suppresses
 * age-limit output.
 */
using System;
using System.Collections.Generic;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.CashDesk.Globals.Exceptions;
using QuaneRen.MP2003.Globals.CashDesk;
using static QuaneRen.MP2003.Globals.SyncConst;
using ScoPlugin.Common.BaseTypes.Enums;
using ScoPlugin.Common.BaseTypes.Requests;
using ScoPlugin.Common.BaseTypes.Requests.Parameters;
using ScoPlugin.Common.BaseTypes.Response.BaseTypes;
using ScoPlugin.Common.BaseTypes.Response.Results;
using ScoPlugin.Exceptions;
using ScoPlugin.ReceiptWrapper;
using ArtInfo = ScoPlugin.Common.BaseTypes.Response.BaseTypes.ArtInfo;

namespace ScoPlugin.TcpServer
{
    public partial class TcpServerManager 
    {
        /// <summary>
        /// Returns the articles of the group named by the ScoAlternativePackGroup cash parameter,
        /// each marked as ArtType.Package; fails if the shift is closed or the parameter is unset.
        /// </summary>
        private GetPackagesResult GetPackages()
        {
            if (!_domainCommon.IsOpenWorkDay)
                throw new ScoException(ErrorType.ShiftClosed, "Операция не допустима на закрытой смене!");

            // Applies the cashier stored in the session before any article lookup is made.
            _domainCommon.SetCashier(_domainCommon.SessionInfo.CashierId);
            
            // The parameter is checked here so that reading .Value further down cannot fail on a
            // missing value.
            if (!_domainCommon.CurrentCashProfile.Parameters.GetNumberParameter(CashPvg.ScoAlternativePackGroup).HasValue)
                throw new ScoException(ErrorType.Base, "Не задана альтернативная группа пакетов для КСО!");
            
            var response = new GetPackagesResult
            {
                ResultType = ResultType.Successful,
                Packages = new List<PackageInfo>()
            };

            var key = _domainCommon.CurrentCashProfile.Parameters.GetNumberParameter(CashPvg.ScoAlternativePackGroup).Value;
            // A false return becomes an exception carrying GetErrorMessage text; a true return
            // with null arts yields a successful but empty package list.
            if (_domainCommon.GetArtsFromExtGroup(key, out ArtFullScoInfo[] arts))
            {
                if (arts != null)
                    foreach (var art in arts)
                    {
                        response.Packages.Add(new PackageInfo
                        {
                            ArtCode = art.ArtCode,
                            PackId = art.PackId,
                            Image = art.ArtImageArray,
                            Name = _isAddPackName ? art.ArticleName : art.ArtName,
                            Price = art.Price.DecimalAmount / 100,
                            Barcode = art.BarCode,
                            IsPromotion = art.GetNumberProperty(NumProperty.PropertyKey.IsPromotion) != 0,
                            IsLightArt = art.GetNumberProperty(NumProperty.PropertyKey.PriceCalcByArtScale) != 0,
                            IsInaccurateControlWeight = art.GetNumberProperty(NumProperty.PropertyKey.PriceCalcByWeightControlDeviceAbsence) != 0,
                            IsNotArtControlScale = art.GetNumberProperty(NumProperty.PropertyKey.PriceCalcByArtScaleAbsence) != 0,
                            Type = ArtType.Package
                        });
                    }
            }
            else
                throw new ScoException(ErrorType.Base, GetErrorMessage());

            return response;
        }
        
        /// <summary>
        /// Returns only the root group; its key comes from the QuickSearchGroup cash parameter, and
        /// filling its articles and child groups is left to LoadGroupInfo.
        /// </summary>
        private GetQuickSearchResult GetQuickSearch()
        {
            if (!_domainCommon.IsOpenWorkDay)
                throw new ScoException(ErrorType.ShiftClosed, "Операция не допустима на закрытой смене!");

            _domainCommon.SetCashier(_domainCommon.SessionInfo.CashierId);

            var response = new GetQuickSearchResult
            {
                ResultType = ResultType.Successful,
                RootGroup = new ArtGroupInfo
                {
                    Key = 0,
                    Name = "Корневая группа",
                    Arts = new List<ArtQuickSearchInfo>(),
                    ChildGroups = new List<ArtGroupInfo>()
                }
            };
            
            // Overwrites the placeholder key 0 before LoadGroupInfo is called; when the parameter
            // is unset the key becomes -1.
            response.RootGroup.Key = _domainCommon.CurrentCashProfile.Parameters.GetNumberParameter(CashPvg.QuickSearchGroup) ?? -1;
            LoadGroupInfo(response.RootGroup);

            return response;
        }

        /// <summary>
        /// Looks up each requested article by code, pack and barcode, then lists the inputs the
        /// client must collect for it, such as mark scan, quantity, expiry date, tare choice or
        /// weight. Unlike the two handlers above, it performs no shift check and no SetCashier
        /// call.
        /// </summary>
        private GetQuickSearchArtInfoResult GetQuickSearchArtInfo(GetQuickSearchArtInfoParams artsParam)
        {
            var response = new GetQuickSearchArtInfoResult
            {
                ResultType = ResultType.Successful,
                ArtsInfo = new List<QuickSearchArtsInfo>()
            };
            
            // Copies only the identifying fields of each requested item; a null artsParam.Arts
            // would throw here.
            var artsId = new List<ArtIdInfo>();
            foreach (var art in artsParam.Arts)
            {
                artsId.Add(new ArtIdInfo
                {
                    ArtCode = art.ArtCode,
                    PackId = art.PackId,
                    Barcode = art.Barcode
                });
            }
            
            // A false return raises a ScoException with GetErrorMessage text; a null array still
            // produces a successful empty result.
            if (_domainCommon.GetArtsFromId(artsId, out ArtFullScoInfo[] arts))
            {
                if (arts != null)
                    foreach (var art in arts)
                    {
                        var artInfo = new QuickSearchArtsInfo
                        {
                            ArtInfo = new ArtInfo
                            {
                                ArtCode = art.ArtCode,
                                PackId = art.PackId,
                                Image = art.ArtImageArray,
                                Name = _isAddPackName ? art.ArticleName : art.ArtName,
                                Price = art.Price.DecimalAmount / 100,
                                Barcode = art.BarCode,
                                AddParameters = new List<AddParamArt>(),
                                IsPromotion = art.GetNumberProperty(NumProperty.PropertyKey.IsPromotion) != 0,
                                IsLightArt = art.GetNumberProperty(NumProperty.PropertyKey.PriceCalcByArtScale) != 0,
                                IsInaccurateControlWeight = art.GetNumberProperty(NumProperty.PropertyKey.PriceCalcByWeightControlDeviceAbsence) != 0,
                                IsNotArtControlScale = art.GetNumberProperty(NumProperty.PropertyKey.PriceCalcByArtScaleAbsence) != 0,
                                IsWeight = art.QuantityType == Quantity.QuantityTypes.Weight,
                                Type = ArtType.Art
                            },
                            AddGroupParameters = new List<AddParamArt>()
                        };
                        
                        // Age limits go into AddGroupParameters, not ArtInfo.AddParameters, and
                        // are skipped entirely once _isEndAgeLimitCheck is set.
                        if (!_isEndAgeLimitCheck)
                        {
                            var ageLimit = art.GetNumberProperty(NumProperty.PropertyKey.AgeLimitYears);
                            if (ageLimit > 0)
                                artInfo.AddGroupParameters.Add(new AddParamArt
                                {
                                    Type = AddParameterType.AgeLimit,
                                    Option = ageLimit
                                });            
                        }
                        
                        // The LabelTypeByStandard value is split into flags: 1 sets si, 2 sets
                        // ukz, 3 sets both, and 4 sets only siAndUkz. Any other value adds no mark
                        // parameter.
                        var receipt = art.GetNumberProperty(NumProperty.PropertyKey.LabelTypeByStandard);
                        var si = receipt == 1 || receipt == 3;
                        var ukz = receipt == 2 || receipt == 3;
                        var siAndUkz = receipt == 4;
                        // For value 3 the si branch is taken first, so only SiRegex is sent. A
                        // missing regex becomes a null entry in the option list rather than an
                        // omitted entry.
                        if (si)
                        {
                            artInfo.ArtInfo.AddParameters.Add(new AddParamArt
                            {
                                Type = AddParameterType.IsMark,
                                Option = new List<string> { _domainCommon.CurrentCashProfile.Parameters.SiRegex?.ToString() },
                                IsUser = true
                            });
                        }
                        else if (ukz)
                        {
                            artInfo.ArtInfo.AddParameters.Add(new AddParamArt
                            {
                                Type = AddParameterType.IsMark,
                                Option = new List<string>{ _domainCommon.CurrentCashProfile.Parameters.UkzRegex?.ToString() },
                                IsUser = true
                            });
                        }
                        else if (siAndUkz)
                        {
                            artInfo.ArtInfo.AddParameters.Add(new AddParamArt
                            {
                                Type = AddParameterType.IsMark,
                                Option = new List<string>{ _domainCommon.CurrentCashProfile.Parameters.SiRegex?.ToString(), _domainCommon.CurrentCashProfile.Parameters.UkzRegex?.ToString() },
                                IsUser = true
                            });
                        }
                        
                        // Only a property value of exactly 1 requests label printing.
                        if (art.GetNumberProperty(NumProperty.PropertyKey.IsPrintLabel) == 1)
                        {
                            artInfo.ArtInfo.AddParameters.Add(new AddParamArt
                            {
                                Type = AddParameterType.PrintLabel
                            });
                        }

                        // The property is cast to int, so any fraction is dropped. ToleranceRange
                        // is left unset unless the result is positive.
                        var toleranceRange = (int)art.GetNumberProperty(NumProperty.PropertyKey.ScaleErrorAbsolute);
                        if (toleranceRange > 0)
                            artInfo.ArtInfo.ToleranceRange = toleranceRange;
                        
                        // Quantity and expiry inputs are added only when neither si nor ukz is
                        // set. Value 4 leaves both false, so those articles still get them.
                        if (!ukz && !si)
                        {
                            // Weight articles never reach this branch; they get a Weight parameter
                            // further down instead.
                            if (art.QuantityType == Quantity.QuantityTypes.Absolute)
                            {
                                // Default for partial types not listed below, which send a
                                // quantity option of 0.
                                decimal count = 0;
                                switch (art.PartialType)
                                {
                                    case Quantity.PartialTypes.Integer:
                                        count = 1;
                                        break;
                                    case Quantity.PartialTypes.Gram:
                                        count = 0.5M;
                                        break;
                                    case Quantity.PartialTypes.Microgram:
                                        count = 0.25M;
                                        break;
                                    case Quantity.PartialTypes.Liter:
                                        count = 0.1M;
                                        break;
                                }

                                artInfo.ArtInfo.AddParameters.Add(new AddParamArt
                                {
                                    Type = AddParameterType.Quantity,
                                    Option = count,
                                    IsUser = true
                                });
                            }

                            //Добавление срока годности
                            if (art.GetNumberProperty(NumProperty.PropertyKey.IsExpDateFormSet) == 1)
                                artInfo.ArtInfo.AddParameters.Add(new AddParamArt
                                {
                                    Type = AddParameterType.ExpiryDate,
                                    IsUser = true
                                });
                        }
                        
                        // Reads the alternative pack list, for example "E12,34". A leading 'e' or
                        // 'E' adds a no-package entry first, and the rest is read as
                        // comma-separated article codes.
                        var packs = art.GetStringProperty(StrProperty.PropertyKey.AlternativePackList)?.Trim();
                        if (!string.IsNullOrEmpty(packs))
                        {
                            // tareList is placed in option now but keeps filling afterwards,
                            // because the option holds the list itself.
                            var tareList = new List<SelectedTareItem>();
                            var option = new AddParamArt
                            {
                                Type = AddParameterType.IsSelectedPakages,
                                IsUser = true,
                                Option = tareList
                            };
                            
                            // packs cannot be empty here, because the check above runs after Trim.
                            if (packs[0] == 'e' || packs[0] == 'E')
                            {
                                tareList.Add(new SelectedTareItem
                                {
                                    Key = 0,
                                    BarCode = "0",
                                    Name = "Без упаковки",
                                    Price = 0
                                });
                                
                                // Removes the prefix letter; a bare "E" leaves an empty string and
                                // therefore no codes.
                                packs = packs.Substring(1);
                            }
                        
                            // Empty entries are dropped, so "12,,34" yields two codes.
                            var packCodes = packs.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                            var codes = new List<int>();
                        
                            foreach (var packCode in packCodes)
                            {
                                try
                                {
                                    // Codes that int.Parse rejects are skipped silently, so
                                    // "12,x,34" yields [12, 34].
                                    codes.Add(int.Parse(packCode));
                                }
                                catch (Exception)
                                {
                                    // ignored
                                }
                            }

                            // Unlike the earlier lookups, a false return here is not an error; the
                            // tare option is simply not added.
                            if (_domainCommon.GetFullArticles(codes.ToArray(), out var artInfoArr))
                            {
                                foreach (var artitem in artInfoArr)
                                {
                                    tareList.Add(new SelectedTareItem
                                    {
                                        Key = artitem.ArtCode,
                                        BarCode = artitem.BarCode,
                                        Name = _isAddPackName ? artitem.ArticleName : artitem.ArtName,
                                        Price = artitem.Price.DecimalAmount / 100,
                                        WeightTare = artitem.WeightTare != null ? (decimal?)artitem.WeightTare.Value.Amount / 1000 : null,
                                        Image = artitem.ArtImageArray
                                    });
                                }

                                // The option is attached only when there are at least two choices.
                                // "E12" found gives two (no-package plus 12), while "12" alone
                                // gives one and is dropped.
                                if (tareList.Count > 1)
                                {
                                    artInfo.ArtInfo.AddParameters.Add(option);
                                }
                            }
                        }
                        
                        if (art.QuantityType == Quantity.QuantityTypes.Weight)
                            artInfo.ArtInfo.AddParameters.Add(new AddParamArt
                            {
                                Type = AddParameterType.Weight,
                                IsUser = true
                            });

                        response.ArtsInfo.Add(artInfo);
                    }
            }
            else
                throw new ScoException(ErrorType.Base, GetErrorMessage());
            
            return response;
        }

        /// <summary>
        /// Logs in the assistant by barcode, checks self-service rights and the open shift in that
        /// order, then prints a test receipt.
        /// </summary>
        private TestReceiptResult TestReceipt(TestReceiptParams param)
        {
            try
            {
                // Login runs first, so the permission check below applies to the assistant who
                // just logged in.
                _domainCommon.Login(param.AssistantBarcode);
            }
            catch (MPDomainException e)
            {
                // Only MPDomainException is turned into AssistantNotFound; any other exception
                // from Login passes through unchanged.
                throw new ScoException(ErrorType.AssistantNotFound, e.Message);
            }
            
            if (!_domainCommon.CheckPermission(CashierPermissions.SelfSacServices))
                throw new ScoException(ErrorType.Rights, "Кассир не имеет права работать на кассе самообслуживания!");

            if (!_domainCommon.IsOpenWorkDay)
                throw new ScoException(ErrorType.ShiftClosed, "Операция не допустима на закрытой смене!");
            
            if (_domainCommon.PrintTestReceipt())
            {
                var response = new TestReceiptResult
                {
                    ResultType = ResultType.Successful
                };
                return response;
            }
            
            // When printing fails, the domain error text is preferred; a null or empty message
            // falls back to the fixed text.
            var content = GetErrorMessage();
            
            throw new ScoException(ErrorType.Base, string.IsNullOrEmpty(content) ? "Не удается распечатать тестовый чек!" : content);
        }
    }
}
