/*
 * Connects two online-article services to the cash desk: attaching a gift certificate to a
 * receipt, and registering a client by phone number. The constructor reads regex masks from the
 * current cash profile. GetTransactionInfo supplies the first input parameter.
 * CheckTransactionInfo validates each round of input. For registration it runs a multi-step
 * dialogue: it adds a new parameter and throws OnlineArticleContinueException, and on the next
 * call the stored CaldavexApi flags and the filled parameters decide which step runs. The api
 * instance lives in ExtParameters under SyncHandlerManualObject, so its state survives between
 * calls. RunTransaction only builds the result object.
 */
using Caldavex.Dto;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.CashDesk.Globals.Exceptions;
using QuaneRen.MP2003.CashDesk.Globals.OnlineArticleServices;
using static QuaneRen.MP2003.Globals.SyncConst;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace Caldavex
{
    /// <summary>
    /// Implements IOnlineArticleService for two service ids from CaldavexHelper. Any other id makes
    /// RunTransaction throw, and makes GetTransactionInfo return info with no parameter list.
    /// </summary>
    public class CaldavexOnlineService : IOnlineArticleService
    {
        public string ServiceName
        {
            get { return "CaldavexOnlineService"; }
        }

        /// <summary>
        /// Patterns used to validate certificate numbers in CheckTransactionInfo. If this list is
        /// empty, every certificate number is rejected.
        /// </summary>
        private readonly List<Regex> _regExGiftCards = new List<Regex>();
        /// <summary>
        /// Patterns used to validate phone numbers. As with gift cards, an empty list rejects every
        /// phone.
        /// </summary>
        private readonly List<Regex> _regExPhones = new List<Regex>();
        /// <summary>
        /// Splits the profile's DiscountMask on ";" and trims each entry. An entry starting with
        /// the gift-card prefix is checked first, so it never also lands in the phone list. Entries
        /// with neither prefix are ignored. The prefix is removed and the rest is compiled as the
        /// pattern: the prefix followed by ^\d{13}$ yields the pattern ^\d{13}$. An invalid pattern
        /// makes the Regex constructor throw ArgumentException, which aborts construction.
        /// </summary>
        public CaldavexOnlineService()
        {
            // Получить регулярное выражение для кода дисконтной карты Caldavex
            foreach (string value in QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.CashDeskDomainService.GetUniqueInstance().CurrentCashProfile.Parameters.DiscountMask.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries))
            {
                // The prefix must sit at position 0 of the trimmed entry. An ordinal comparison
                // keeps culture rules out of the match.
                if (!string.IsNullOrEmpty(value) && value.Trim().IndexOf(CaldavexHelper.GiftCardMaskPrefix, StringComparison.Ordinal) == 0)
                {
                    // Remove works on the trimmed string, so leading spaces before the prefix do
                    // not shift the cut.
                    _regExGiftCards.Add(new Regex(value.Trim().Remove(0, CaldavexHelper.GiftCardMaskPrefix.Length), RegexOptions.Compiled));
                }
                else if (!string.IsNullOrEmpty(value) && value.Trim().IndexOf(CaldavexHelper.PhoneMaskPrefix, StringComparison.Ordinal) == 0)
                {
                    _regExPhones.Add(new Regex(value.Trim().Remove(0, CaldavexHelper.PhoneMaskPrefix.Length), RegexOptions.Compiled));
                }
            }
        }

        /// <summary>
        /// Makes no remote call. All validation and the registration dialogue have already happened
        /// in CheckTransactionInfo.
        /// </summary>
        public OnlineArticleTransactionResult RunTransaction(OnlineArticleTransactionInfo transactionInfo)
        {
            if (transactionInfo.ServiceId == CaldavexHelper.GiftCardServiceId)
            {
                // No barcodes are produced for either service, so the list is always empty.
                List<string> barcodes = new List<string>();
                // Вернуть результат транзакции подключения сертификата Caldavex.
                return new OnlineArticleTransactionResult(transactionInfo.ServiceId, transactionInfo.Parameters[0].Value as string,
                    barcodes);
            }
            else if (transactionInfo.ServiceId == CaldavexHelper.ClientRegistrationByPhoneServiceId)
            {
                // Registration has no certificate-like value to report, so null is passed where
                // the gift-card branch passes the certificate number.
                List<string> barcodes = new List<string>();
                // Вернуть результат транзакции регистрации клиента по номеру телефона в Caldavex.
                return new OnlineArticleTransactionResult(transactionInfo.ServiceId, null,
                    barcodes);
            }
            else
            {
                // Unknown service ids fail here, while GetTransactionInfo still returns an empty
                // info for them.
                throw new MPDomainException("Неизвестный сервис.");
            }
        }

        /// <summary>
        /// Does nothing for either service, even though IsServiceSupportCancelTransaction reports
        /// support.
        /// </summary>
        public void CancelTransaction(OnlineArticleTransactionResult transactionResult)
        {
        }

        /// <summary>
        /// Builds the first input for each service: a single parameter with Id 0.
        /// CheckTransactionInfo reads it back, by index 0 for gift cards and by Id 0 for phones.
        /// </summary>
        public OnlineArticleTransactionInfo GetTransactionInfo(string serviceId)
        {
            if (serviceId == CaldavexHelper.GiftCardServiceId)
            {
                List<OnlineArticleTransactionParameter> parametres = new List<OnlineArticleTransactionParameter>()
                {
                    new OnlineArticleTransactionParameter(0, "Номер сертификата", false, true)
                };
                // The dialogue for gift cards ends after this one parameter.
                return new OnlineArticleTransactionInfo(serviceId, parametres);
            }
            else if (serviceId == CaldavexHelper.ClientRegistrationByPhoneServiceId)
            {
                List<OnlineArticleTransactionParameter> parametres = new List<OnlineArticleTransactionParameter>()
                {
                    new OnlineArticleTransactionParameter(0, "Номер телефона", false, true)
                };
                // Later registration steps add parameters with Id 1 (code), Id 2 (card) and ids
                // above 1000 (questionnaire) to this list.
                return new OnlineArticleTransactionInfo(serviceId, parametres);
            }
            else
            {
                // Unknown services get an info with no parameters.
                return new OnlineArticleTransactionInfo(serviceId);
            }
        }

        /// <summary>
        /// Validates input and, for registration, advances the remote dialogue. A normal return
        /// means input is complete. OnlineArticleContinueException means new parameters were added
        /// and must be filled. MPDomainException means the input was rejected.
        /// </summary>
        public void CheckTransactionInfo(OnlineArticleTransactionInfo transactionInfo)
        {
            if (transactionInfo.ServiceId == CaldavexHelper.GiftCardServiceId)
            {
                // The certificate is read by list position, not by Id.
                string giftCard = transactionInfo.Parameters[0]?.Value as string;
                // Whitespace-only input counts as missing, but the untrimmed string is what gets
                // matched and compared below.
                if (string.IsNullOrEmpty(giftCard?.Trim()))
                {
                    throw new MPDomainException("Не указан номер сертификата.");
                }
                else
                {
                    // A number is valid when any one mask matches it. The loop stops at the first
                    // match.
                    bool isValid = false;
                    // Проверить что номер сертификата Caldavex пройдет по регулярному выражению для сертификата Caldavex 
                    foreach (Regex regEx in _regExGiftCards)
                    {
                        if (regEx.IsMatch(giftCard))
                        {
                            isValid = true;
                            break;
                        }
                    }

                    if (!isValid)
                    {
                        throw new MPDomainException("Неверно введен номер сертификата!");
                    }

                    // Проверить уже введенные сертификаты в чеке
                    Receipt receipt = CashDeskDomainService.GetUniqueInstance().Slots?.CurrentReceipt;
                    // The duplicate check runs only when a receipt exists and is open. Without an
                    // open receipt, there is nothing to compare against.
                    if (receipt?.IsOpen == true)
                    {
                        foreach (Receipt.ReceiptItem receiptItem in receipt.ReceiptItems)
                        {
                            if (receiptItem.IsOnlineArticle)
                            {
                                // A duplicate is an earlier online-article item of the same
                                // service whose first parameter holds the identical string.
                                // Ordinal equality means " 123" and "123" are treated as
                                // different.
                                if (receiptItem.OnlineArticleTransactionInfo?.ServiceId == CaldavexHelper.GiftCardServiceId &&
                                    receiptItem.OnlineArticleTransactionInfo?.Parameters[0]?.Value as string == giftCard)
                                {
                                    throw new MPDomainException("Номер сертификата уже введен в данном чеке!");
                                }
                            }
                        }
                    }

                    // The article's price is copied into ItemTotalAmount. If the value is not an
                    // Article, null is stored.
                    Article article = transactionInfo.ExtParameters[ExtParameterKey.CurrentServiceArticle] as Article;
                    // Add-or-overwrite, so repeated checks of the same info refresh the amount
                    // instead of failing on a duplicate key.
                    if (!transactionInfo.ExtParameters.ContainsKey(ExtParameterKey.ItemTotalAmount))
                    {
                        transactionInfo.ExtParameters.Add(ExtParameterKey.ItemTotalAmount, article?.Price);
                    }
                    else
                    {
                        transactionInfo.ExtParameters[ExtParameterKey.ItemTotalAmount] = article?.Price;
                    }
                }

                // The gift-card path ends here once all checks pass.
                return;
            }
            else if (transactionInfo.ServiceId == CaldavexHelper.ClientRegistrationByPhoneServiceId)
            {
                // A new list holding the same parameter objects. NeedFill changes made through it
                // reach transactionInfo. Parameters added with AddParametr during this call do not
                // appear in it until the next call.
                List<OnlineArticleTransactionParameter> parametres = new List<OnlineArticleTransactionParameter>(transactionInfo.Parameters);
                // The phone is looked up by Id 0, so its position in the list does not matter.
                string phone = parametres.Find(p => p.Id == 0)?.Value as string;
                if (string.IsNullOrEmpty(phone?.Trim()))
                {
                    throw new MPDomainException("Не введен номер телефона!");
                }
                else
                {
                    // Same any-match rule as for certificates, against the phone masks.
                    bool isValid = false;
                    // Проверить что номер телефона пройдет по регулярному выражению для номера телефон
                    foreach (Regex regEx in _regExPhones)
                    {
                        if (regEx.IsMatch(phone))
                        {
                            isValid = true;
                            break;
                        }
                    }

                    if (!isValid)
                    {
                        throw new MPDomainException("Неверно введен номер телефона!");
                    }

                    // Holds the api for this check, either reused from ExtParameters or newly
                    // built from the article's configuration.
                    CaldavexApi api = null;
                    {
                        Article article = transactionInfo.ExtParameters[ExtParameterKey.CurrentServiceArticle] as Article;

                        // Reusing the stored api carries IsBeginRegistration and IsSetToken from
                        // earlier rounds, which lets the steps below be skipped.
                        if (transactionInfo.ExtParameters.ContainsKey(ExtParameterKey.SyncHandlerManualObject))
                        {
                            api = transactionInfo.ExtParameters[ExtParameterKey.SyncHandlerManualObject] as CaldavexApi;
                        }
                        // A new api is built only on the first round, or when the stored object is
                        // not a CaldavexApi.
                        if (api == null)
                        {
                            // Получить конфигурацию для API Caldavex
                            byte[] config = article.Pack.GetBinaryProperty(BinaryProperty.PropertyKey.OnlineAPIConfig);
                            if (config == null)
                            {
                                // Registration cannot start without the OnlineAPIConfig binary
                                // property on the article's pack.
                                throw new MPDomainException("Не задан конфигурационный файл для подключения к сервису регистрации клиентов Caldavex!");
                            }

                            int configLength = config.Length;
                            int configStartIndex = 0;
                            // Strips a UTF-8 byte order mark so it does not reach the XML text. A
                            // 10-byte config starting EF BB BF is decoded from index 3 with length
                            // 7. A config of three bytes or fewer is decoded as is.
                            if (config.Length > 3)
                            {
                                // Пропускаем метку с кодировкой utf-8
                                if (config[0] == 0xEF && config[1] == 0xBB && config[2] == 0xBF)
                                {
                                    configStartIndex = 3;
                                    configLength -= 3;
                                }
                            }

                            // The config is always decoded as UTF-8, whatever encoding the XML
                            // declaration names.
                            string configString = Encoding.UTF8.GetString(config, configStartIndex, configLength);
                            CaldavexApiConfig configCaldavex;
                            // The XML must match the CaldavexApiConfig shape. Malformed XML makes
                            // Deserialize throw InvalidOperationException, which happens before
                            // the try block and is not rewrapped.
                            XmlSerializer serializer = new XmlSerializer(typeof(CaldavexApiConfig));
                            using (TextReader reader = new StringReader(configString))
                            {
                                configCaldavex = serializer.Deserialize(reader) as CaldavexApiConfig;
                                reader.Close();
                            }

                            // Only the URL is checked. Timeout, IsSetTls and
                            // IsShowNotRequiredQuestion are passed through as deserialized.
                            if (string.IsNullOrEmpty(configCaldavex?.Connection?.CaldavexUrl))
                            {
                                throw new MPDomainException("Не указан адрес подключения к сервису регистрации клиентов Caldavex!");
                            }

                            // Подключиться к Caldavex API
                            api = new CaldavexApi(configCaldavex.Connection.CaldavexUrl, configCaldavex.Connection.Timeout,
                                configCaldavex.Connection.IsSetTls, configCaldavex.IsShowNotRequiredQuestion);

                            // Stores the api so the next round of this dialogue continues with the
                            // same object and its flags.
                            if (transactionInfo.ExtParameters.ContainsKey(ExtParameterKey.SyncHandlerManualObject))
                            {
                                transactionInfo.ExtParameters[ExtParameterKey.SyncHandlerManualObject] = api;
                            }
                            else
                            {
                                transactionInfo.ExtParameters.Add(ExtParameterKey.SyncHandlerManualObject, api);
                            }
                        }

                        // Refreshed on every round, as in the gift-card branch.
                        if (!transactionInfo.ExtParameters.ContainsKey(ExtParameterKey.ItemTotalAmount))
                        {
                            transactionInfo.ExtParameters.Add(ExtParameterKey.ItemTotalAmount, article?.Price);
                        }
                        else
                        {
                            transactionInfo.ExtParameters[ExtParameterKey.ItemTotalAmount] = article?.Price;
                        }

                        // Начало регистрации
                        try
                        {
                            // IsBeginRegistration показывает что уже вызван метод BeginRegistration для транзакции.
                            if (!api.IsBeginRegistration)
                            {
                                // When BeginRegistration returns false, a confirmation code is
                                // requested (ResetPasswordStart) and a code parameter with Id 1 is
                                // added. The call then stops. When it returns true, the code steps
                                // below run in this same call.
                                if (!api.BeginRegistration(phone))
                                {
                                    // Marks the phone as no longer needing input once the dialogue
                                    // has started on it.
                                    parametres.Find(p => p.Id == 0).NeedFill = false;

                                    // Был отправлен код подтверждения
                                    api.ResetPasswordStart(phone);

                                    // Запросить код подтверждения
                                    ClearSelected(transactionInfo);
                                    // Selected so it is the active field. ClearSelected has just
                                    // unselected all the others.
                                    transactionInfo.AddParametr(new OnlineArticleTransactionParameter(1, "Код подтверждения", false, true) { IsSelected = true });
                                    throw new OnlineArticleContinueException("Введете код подтверждения!");
                                }
                                else
                                {
                                    parametres.Find(p => p.Id == 0).NeedFill = false;
                                }
                            }

                            // Получить токен по введенному коду подтверждения
                            // IsSetToken показывает что уже получен токен для регистрации пользователя.
                            if (api.IsBeginRegistration && !api.IsSetToken)
                            {
                                // Runs on the round after the code parameter was added, because
                                // only then does the copied list contain Id 1.
                                OnlineArticleTransactionParameter parameterPassword = parametres.Find(p => p.Id == 1);
                                if (string.IsNullOrEmpty((parameterPassword.Value as string)?.Trim()))
                                {
                                    throw new MPDomainException("Не введен код подтверждения!");
                                }

                                // The code is first confirmed with ResetPasswordConfirm and then
                                // used to obtain the token. Both calls use the same value.
                                api.ResetPasswordConfirm(phone,
                                    parameterPassword.Value as string);

                                api.GetToken(phone, parameterPassword.Value as string);
                                parameterPassword.NeedFill = false;
                            }

                            // Both flags must be set for the remaining actions. Otherwise the user
                            // is told to restart.
                            if (api.IsBeginRegistration && api.IsSetToken)
                            {
                                // Обработка оставшихся действий для пользователя
                                List<UserActionModel> actions = api.Actions();

                                // Согласиться с правилами ПЛ (все равно их был вынужден принять для регистрации)
                                if (actions.Exists((a => !a.IsDone && a.UserActionType == "AcceptTenderOffer")))
                                {
                                    // Done automatically, with no parameter asked of the user.
                                    api.AcceptTenderOffer();
                                }

                                // Reuses the Id 1 code parameter if it exists. A token is
                                // requested only when the api has none yet.
                                if (actions.Exists(a => !a.IsDone && a.UserActionType == "PasswordRequired"))
                                {
                                    if (parametres.Exists(a => a.Id == 1))
                                    {
                                        OnlineArticleTransactionParameter param = parametres.Find(p => p.Id == 1);
                                        if (string.IsNullOrEmpty((param.Value as string)?.Trim()))
                                        {
                                            throw new MPDomainException("Не введен код подтверждения!");
                                        }
                                        api.PhoneNumberConfirm(param.Value as string);
                                        if (!api.IsSetToken)
                                        {
                                            api.GetToken(phone,
                                                param.Value as string);
                                        }
                                        param.NeedFill = false;
                                    }
                                    else
                                    {
                                        // Запросить код подтверждения
                                        ClearSelected(transactionInfo);
                                        transactionInfo.AddParametr(new OnlineArticleTransactionParameter(1, "Код подтверждения", false, true) { IsSelected = true });
                                        throw new OnlineArticleContinueException("Введете код подтверждения!");
                                    }
                                }

                                // Предложить отсканировать код дисконтной карты
                                if (actions.Exists(a => !a.IsDone && a.UserActionType == "AssignCard"))
                                {
                                    // The card code is sent to CardSet as entered. It is not
                                    // matched against the gift-card or phone masks.
                                    if (parametres.Exists(a => a.Id == 2))
                                    {
                                        OnlineArticleTransactionParameter param = parametres.Find(p => p.Id == 2);
                                        if (string.IsNullOrEmpty((param.Value as string)?.Trim()))
                                        {
                                            throw new MPDomainException("Не введен код дисконтной карты!");
                                        }
                                        api.CardSet(param.Value as string);
                                        param.NeedFill = false;
                                    }
                                    else
                                    {
                                        // Запросить код дисконтной карты
                                        ClearSelected(transactionInfo);
                                        // Id 2 is what the Exists check above looks for on the
                                        // next round.
                                        transactionInfo.AddParametr(new OnlineArticleTransactionParameter(2, "Код дисконтной карты", false, true) { IsSelected = true });
                                        throw new OnlineArticleContinueException("Введете код дисконтной карты!");
                                    }
                                }

                                // Заполнить анкету
                                if (actions.Exists(a => !a.IsDone && a.UserActionType == "Questions"))
                                {
                                    // Questionnaire parameters carry ids offset by 1000 from
                                    // GetParametrs. Their presence means the questions were
                                    // already shown, so this round submits the answers.
                                    if (parametres.Exists(a => a.Id > 1000))
                                    {
                                        List<AnswerItem> answers = new List<AnswerItem>();
                                        List<OnlineArticleTransactionParameter> parametres2 = parametres.FindAll(p => p.Id > 1000);
                                        foreach (OnlineArticleTransactionParameter param in parametres2)
                                        {
                                            // Headlines have Id -1 and hold no answer.
                                            if (param.DataType == ParameterDataType.QuestionHeadLine)
                                            {
                                                continue;
                                            }

                                            AnswerItem answer = new AnswerItem();
                                            // For a choice, Value holds the selected option id and
                                            // the parameter Id encodes the group. Parameter 1007
                                            // with option 42 chosen sends Id 42, GroupId 7, Value
                                            // "true". An unanswered choice is skipped.
                                            if (param.DataType == ParameterDataType.ComboBox)
                                            {
                                                if (!(param.Value is int id))
                                                {
                                                    continue;
                                                }
                                                answer.Id = id;
                                                answer.Selected = true;
                                                answer.GroupId = param.Id - 1000;
                                                answer.Value = "true";
                                            }
                                            else if (param.DataType == ParameterDataType.String)
                                            {
                                                // Free text sends the question id with the raw
                                                // value, which may be null.
                                                answer.Id = param.Id - 1000;
                                                answer.Value = param.Value as string;
                                            }
                                            else if (param.DataType == ParameterDataType.DateTime)
                                            {
                                                // Dates go back in the same yyyy-MM-dd form that
                                                // GetParametrs parses. A value that is not a
                                                // DateTime is skipped.
                                                if (!(param.Value is DateTime dateTime))
                                                {
                                                    continue;
                                                }
                                                answer.Id = param.Id - 1000;
                                                answer.Value = dateTime.ToString("yyyy-MM-dd");
                                            }
                                            else if (param.DataType == ParameterDataType.Int)
                                            {
                                                // Int32 fields are held as decimal, because
                                                // GetParametrs parses them with decimal.TryParse. 25
                                                // is sent as "25".
                                                if (!(param.Value is decimal intValue))
                                                {
                                                    continue;
                                                }
                                                answer.Id = param.Id - 1000;
                                                answer.Value = intValue.ToString();
                                            }
                                            answers.Add(answer);
                                        }
                                        // After submitting, control falls through to
                                        // TryFinishRegistration in the same call.
                                        api.SetQuestions(answers);
                                    }
                                    else
                                    {
                                        // First visit to the questionnaire: the questions are
                                        // fetched and turned into parameters.
                                        List<QuestionItem> questions = api.GetQuestions();

                                        // Сформировать набор параметров на основе полей анкеты
                                        List<OnlineArticleTransactionParameter> questions2 = GetParametrs(questions, api.IsShowNotRequiredQuestion);

                                        // If filtering leaves no parameters (all questions
                                        // optional and hidden), nothing is asked and registration
                                        // proceeds to finish.
                                        if (questions2.Count > 0)
                                        {
                                            ClearSelected(transactionInfo);
                                            // The first parameter still needing input gets focus.
                                            // Headlines are built with NeedFill false.
                                            OnlineArticleTransactionParameter firstToFill = questions2.Find(p => p.NeedFill);
                                            if (firstToFill != null)
                                            {
                                                firstToFill.IsSelected = true;
                                            }

                                            // Запросить ввод данных для анкеты
                                            foreach (OnlineArticleTransactionParameter question in questions2)
                                            {
                                                transactionInfo.AddParametr(question);
                                            }
                                            throw new OnlineArticleContinueException("Заполните поля анкеты!");
                                        }
                                    }
                                }

                                // Reached only after every pending action found in this call's
                                // snapshot has been handled without asking for more input.
                                api.TryFinishRegistration();
                            }
                            else
                            {
                                // Neither flag pair allowed progress, so the dialogue cannot
                                // continue from here.
                                throw new MPDomainException("Не удается выполнить регистрацию! Повторите заново!");
                            }
                        }
                        catch (OnlineArticleContinueException)
                        {
                            // Continuation requests pass through untouched, so the caller can tell
                            // them apart from errors.
                            throw;
                        }
                        catch (MPDomainException)
                        {
                            // Domain errors keep their own messages.
                            throw;
                        }
                        catch (Exception e)
                        {
                            // Any other failure from the api, including network errors, is reduced
                            // to an MPDomainException carrying only the message.
                            throw new MPDomainException(e.Message ?? "");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unselects every parameter so that the one added next is the only selected field.
        /// </summary>
        private void ClearSelected(OnlineArticleTransactionInfo transactionInfo)
        {
            foreach (var parameter in transactionInfo.Parameters)
            {
                parameter.IsSelected = false;
            }
        }

        /// <summary>
        /// Turns the questionnaire tree into a flat parameter list, recursing into headers. Ids are
        /// offset by 1000 so CheckTransactionInfo can recognise answers by Id &gt; 1000. Headlines
        /// and unnamed combos keep Id -1.
        /// </summary>
        private List<OnlineArticleTransactionParameter> GetParametrs(List<QuestionItem> items, bool isShowNotRequiredQuestion)
        {
            List<OnlineArticleTransactionParameter> result = new List<OnlineArticleTransactionParameter>();

            foreach (QuestionItem item in items)
            {
                // A header holds children and becomes either a single choice or a titled section.
                if (item.NodeType == "Header")
                {
                    // Формирование шапки анкеты
                    if (item.Children != null)
                    {
                        // Any child with a GroupId makes the header a choice question, with those
                        // children as its options.
                        if (item.Children.Exists((i => i.GroupId != null)))
                        {
                            // Это вопрос для выбора варианта ответа
                            if (!isShowNotRequiredQuestion && (item.Required == null || !item.Required == true))
                            {
                                continue;
                            }

                            // Starts with Id -1. The id is set below from the options' GroupId. If
                            // no option has an Id, it stays -1 and the choice is never submitted.
                            OnlineArticleTransactionParameter combox = new OnlineArticleTransactionParameter(-1, item.DisplayName, false, true) { DataType = ParameterDataType.ComboBox };
                            foreach (QuestionItem item2 in item.Children.FindAll((i => i.GroupId != null)))
                            {
                                if (item2.Id != null)
                                {
                                    // An option id repeated under the same header keeps only its
                                    // first display name.
                                    if (!combox.Values.ContainsKey(item2.Id.Value))
                                    {
                                        // Set on every option added, so when options carry
                                        // different GroupIds the last one wins. Options with
                                        // GroupId 5 give Id 1005.
                                        combox.Id = item2.GroupId.Value +
                                                    1000;
                                        combox.Values.Add(item2.Id.Value, item2.DisplayName);
                                    }
                                }
                            }
                            result.Add(combox);

                            if (item.Children.Exists((i => i.GroupId == null)))
                            {
                                // Ungrouped children of a choice header are appended after the
                                // choice, without a headline.
                                result.AddRange(GetParametrs(item.Children.FindAll((i => i.GroupId == null)), isShowNotRequiredQuestion));
                            }
                        }
                        else
                        {
                            // A header with no grouped children is a section. Its headline is
                            // added only if the recursion produced at least one parameter, so
                            // empty sections vanish.
                            List<OnlineArticleTransactionParameter> result2 = GetParametrs(item.Children, isShowNotRequiredQuestion);
                            if (result2.Count > 0)
                            {
                                // Built with NeedFill false, so it never gets first focus.
                                result.Add(new OnlineArticleTransactionParameter(-1, item.DisplayName, false, false) { DataType = ParameterDataType.QuestionHeadLine });
                                result.AddRange(result2);
                            }
                        }
                    }
                }
                else if (item.Id != null)
                {
                    // Same required filter as for choice headers.
                    if (!isShowNotRequiredQuestion && (item.Required == null || !item.Required == true))
                    {
                        continue;
                    }

                    // A leaf with a GroupId outside a choice header produces nothing. Items with
                    // neither a header type nor an Id are skipped too.
                    if (item.GroupId == null)
                    {
                        // Это вопрос для ввода значения
                        OnlineArticleTransactionParameter param = new OnlineArticleTransactionParameter(item.Id.Value +
                                             1000, item.DisplayName, false, (item.ReadOnly == null || !item.ReadOnly == true));
                        switch (item.FieldType)
                        {
                            case "DateTime":
                                {
                                    param.DataType = ParameterDataType.DateTime;
                                    // A null provider means the current culture. An unparseable
                                    // value leaves Value unset, so CheckTransactionInfo skips it
                                    // when answering.
                                    if (DateTime.TryParseExact(item.Value, "yyyy-MM-dd", null, DateTimeStyles.None, out DateTime dateTime))
                                    {
                                        param.Value = dateTime;
                                    }
                                    break;
                                }
                            case "Int32":
                                {
                                    param.DataType = ParameterDataType.Int;
                                    // Parsed as decimal using the current culture. On failure
                                    // Value stays unset.
                                    if (decimal.TryParse(item.Value, out decimal intValue))
                                    {
                                        param.Value = intValue;
                                    }
                                    break;
                                }
                            default:
                                {
                                    param.DataType = ParameterDataType.String;
                                    // Any other field type is kept as text with the server's
                                    // current value prefilled.
                                    param.Value = item.Value;
                                    break;
                                }
                        }
                        result.Add(param);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns true for every service id, known or not.
        /// </summary>
        public bool IsServiceSupportCancelTransaction(string serviceId)
        {
            return true;
        }
    }
}
