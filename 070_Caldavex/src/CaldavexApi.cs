/*
 * Wraps a remote HTTP JSON service that registers and authenticates a customer by phone number,
 * with one public method per endpoint and one shared bearer token held in _authToken. Each call
 * reapplies TLS, builds an HttpWebRequest from the normalized base address plus a relative path,
 * writes a JSON body (form fields for GetToken), and branches on the Result.State of the
 * deserialized reply. BeginRegistration, PhoneNumberConfirm, TryFinishRegistration and GetToken
 * replace the token; all other methods, plus PhoneNumberConfirm and TryFinishRegistration, send
 * whatever token is stored, even none. Every method sends its request when called, and
 * LoadException turns transport failures into exceptions.
 */
namespace Caldavex
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;

    using Caldavex.Dto;

    /// <summary>
    /// Api для интеграции с Caldavex
    /// </summary>
    [Serializable]
    public class CaldavexApi
    {
        /// <summary>
        /// Сервер авторизации
        /// </summary>
        private readonly string _url;
        
        /// <summary>
        /// Таймаут Http-запроса
        /// </summary>
        private readonly int _timeout;

        /// <summary>
        /// Токен-аутентификации
        /// </summary>
        private string _authToken;

        /// <summary>
        /// Признак - нужно ли отправлять запросы по протоколу TLS
        /// </summary>
        private readonly bool _isSetTls;

        /// <summary>
        /// Признак инициализации регистрации.
        /// </summary>
        public bool IsBeginRegistration { get; private set; }

        /// <summary>
        /// Признак отображения необязательных вопросов регистрации: false - нет, true - да
        /// </summary>
        public bool IsShowNotRequiredQuestion { get; private set; }
        
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="url">Сервер авторизации</param>
        /// <param name="timeout">Таймаут Http-запроса</param>
        /// <param name="isSetTls">Нужно ли отправлять запросы по протоколу Tls</param>
        /// <param name="isShowNotRequiredQuestion">Признак отображения необязательных вопросов регистрации: false - нет, true - да</param>
        public CaldavexApi(string url, int timeout, bool isSetTls, bool isShowNotRequiredQuestion)
        {
            // The arguments are stored first and _url is then rewritten in place; this is allowed
            // for a readonly field only because it happens inside the constructor.
            _url = url;
            // Used as both Timeout and ReadWriteTimeout on every request, and HttpWebRequest reads
            // both as milliseconds.
            _timeout = timeout;
            _isSetTls = isSetTls;
            IsShowNotRequiredQuestion = isShowNotRequiredQuestion;

            // Applied here and again before every request, because it sets the static
            // ServicePointManager state rather than anything owned by this instance.
            SetTls();

            // Guarantees a trailing slash, so relative paths such as v1/User/Actions can be
            // appended by plain concatenation. The url must be non-empty: for an empty string the
            // index is -1 and the indexer throws IndexOutOfRangeException, and a null url throws
            // NullReferenceException.
            if (_url[_url.Length - 1] != '/')
            {
                _url += "/";
            }

            if (_url.IndexOf("http", StringComparison.Ordinal) != 0)
            {
                _url = "https://" + _url;
            }
        }

        /// <summary>
        /// Начинает регистрацию пользователя по номеру телефона.
        /// </summary>
        /// <param name="phone">Номер телефона пользователя</param>
        /// <returns>true - регистрация начата, false - пользователь существует и требуется пароль</returns>
        public bool BeginRegistration(string phone)
        {
            // There are two normal outcomes. A Success state stores the returned token and gives
            // true. A PasswordRequired data state gives false and leaves the token as it was. Both
            // set IsBeginRegistration, and no code here ever sets it back to false. Every other
            // reply ends in an exception.
            string method;

            try
            {
                // Reapplied on each call because ServicePointManager.SecurityProtocol is
                // process-wide static state and is read when the connection is made.
                SetTls();
                method = "v1/Registration/BeginRegistration";

                // Joins the base address, which the constructor made end in a slash, with the
                // relative path. No Authorization header is added, so this request does not depend
                // on a stored token.
                var req = (HttpWebRequest)WebRequest.Create(this._url + method);
                req.Method = "POST";
                req.ContentType = "application/json";
                req.Accept = "application/json";
                // Both limits take the same value in milliseconds: Timeout covers getting the
                // response, and ReadWriteTimeout covers reading and writing the streams.
                req.Timeout = this._timeout;
                req.ReadWriteTimeout = this._timeout;

                var beginRegistration = new BeginRegistrationRequest { Login = phone };
                string jsonI = Newtonsoft.Json.JsonConvert.SerializeObject(beginRegistration);

                // Disposing the writer flushes the JSON and closes the request stream before
                // GetResponse is called to complete the exchange.
                using (var sw = new StreamWriter(req.GetRequestStream()))
                {
                    sw.Write(jsonI);
                }

                // HttpWebRequest throws WebException for 4xx and 5xx statuses and for transport
                // failures, so this block runs only for a reply that arrived. A status other than
                // 200 skips the body and reaches the final throw at the end of the method.
                using (var response = (HttpWebResponse)req.GetResponse())
                {
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        using (var sr = new StreamReader(response.GetResponseStream()))
                        {
                            BeginRegistrationResponse val = Newtonsoft.Json.JsonConvert.DeserializeObject<BeginRegistrationResponse>(sr.ReadToEnd());
                            // The state strings are compared exactly and case-sensitively, so any
                            // other spelling falls through to the later branches.
                            if (val.Result.State == "Success")
                            {
                                // Replaces any earlier token, and the later calls send this one as
                                // their bearer header.
                                _authToken = val.Data.AuthToken;
                                IsBeginRegistration = true;
                                return true;
                            }

                            if (val.Result.State == "ValidationError")
                            {
                                var validErrors = string.Empty;
                                // Each validation entry adds its messages joined by spaces,
                                // followed by one more space. For example, entries holding [A, B]
                                // and [C] produce the exception message A B C with a trailing
                                // space.
                                foreach (var itm in val.Result.ValidationErrors)
                                {
                                    validErrors += string.Join(" ", itm.ErrorMessages.ToArray()) + " ";
                                }

                                throw new Exception(validErrors);
                            }

                            // Checked only when Result.State is neither Success nor
                            // ValidationError. The caller gets false instead of an exception, and
                            // no token is stored.
                            if (val.Data.State == "PasswordRequired")
                            {
                                IsBeginRegistration = true;
                                return false;
                            }

                            // Any other state is raised as a plain Exception carrying the server's
                            // message, and the WebException catch below does not intercept it.
                            throw new Exception(val.Result.Message);
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                // LoadException always throws, so control never comes back from it to the
                // statement after this catch.
                LoadException(ex);
            }

            // Reached only when GetResponse returns a status other than 200 without throwing.
            throw new UnknownResultException("Не удалось получить результат!");
        }

        /// <summary>
        /// Получить список акций
        /// </summary>
        /// <returns>Список акций</returns>
        public List<UserActionModel> Actions()
        {
            // Follows the same request and reply pattern as BeginRegistration, but it is a GET
            // that sends the bearer token and writes no body.
            const string METHOD = "v1/User/Actions";

            try
            {
                SetTls();

                var req = (HttpWebRequest)WebRequest.Create(this._url + METHOD);
                req.Method = "GET";
                req.ContentType = "application/json";
                req.Accept = "application/json";
                // Built from the current _authToken. When no token is stored, concatenating null
                // gives an empty string, so the header value is Bearer followed only by a space.
                req.Headers.Add("Authorization", "Bearer " + this._authToken);
                req.Timeout = this._timeout;
                req.ReadWriteTimeout = this._timeout;

                using (var response = (HttpWebResponse)req.GetResponse())
                {
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        using (var sr = new StreamReader(response.GetResponseStream()))
                        {
                            var val = Newtonsoft.Json.JsonConvert.DeserializeObject<ActionsResponse>(sr.ReadToEnd());
                            if (val.Result.State == "Success")
                            {
                                // Returns the deserialized list exactly as the server sent it,
                                // with no copy or filtering.
                                return val.Data.Actions;
                            }

                            if (val.Result.State == "ValidationError")
                            {
                                var validErrors = string.Empty;
                                foreach (var itm in val.Result.ValidationErrors)
                                {
                                    validErrors += string.Join(" ", itm.ErrorMessages.ToArray()) + " ";
                                }

                                throw new Exception(validErrors);
                            }

                            throw new Exception(val.Result.Message);
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                LoadException(ex);
            }

            throw new UnknownResultException("Не удалось получить результат!");
        }

        /// <summary>
        /// Согласие пользователя на предложение об участии в Конкурсе от имени Оператора 
        /// </summary>
        public void AcceptTenderOffer()
        {
            // Posts with no body. Success is shown only by the method returning normally, and no
            // local state changes.
            const string METHOD = "v1/User/AcceptTenderOffer";

            try
            {
                SetTls();

                var req = (HttpWebRequest)WebRequest.Create(this._url + METHOD);
                req.Method = "POST";
                req.ContentType = "application/json";
                req.Accept = "application/json";
                // Declares an explicitly empty body because nothing is written to the request
                // stream before GetResponse.
                req.ContentLength = 0;
                req.Headers.Add("Authorization", "Bearer " + this._authToken);
                req.Timeout = this._timeout;
                req.ReadWriteTimeout = this._timeout;

                using (var response = (HttpWebResponse)req.GetResponse())
                {
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        using (var sr = new StreamReader(response.GetResponseStream()))
                        {
                            var val = Newtonsoft.Json.JsonConvert.DeserializeObject<AcceptTenderOfferResponse>(sr.ReadToEnd());
                            if (val.Result.State == "Success")
                            {
                                // Nothing from Data is read, so a successful reply leaves
                                // _authToken and both flags unchanged.
                                return;
                            }

                            if (val.Result.State == "ValidationError")
                            {
                                var validErrors = string.Empty;
                                foreach (var itm in val.Result.ValidationErrors)
                                {
                                    validErrors += string.Join(" ", itm.ErrorMessages.ToArray()) + " ";
                                }

                                throw new Exception(validErrors);
                            }

                            throw new Exception(val.Result.Message);
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                LoadException(ex);
            }

            throw new UnknownResultException("Не удалось получить результат!");
        }

        /// <summary>
        /// Дополнить регистрацию введенным номером телефона
        /// </summary>
        /// <param name="phone">Номер телефона пользователя</param>
        /// <returns>Длина кода подтверждения, полученного по смс</returns>
        public int SetPhoneNumber(string phone)
        {
            // Sends the phone in a JSON body and returns CodeLength from the reply data with no
            // range check, so a zero or negative value passes through unchanged.
            try
            {
                SetTls();

                var req = (HttpWebRequest)WebRequest.Create(this._url + "v1/User/PhoneNumber");
                req.Method = "POST";
                req.ContentType = "application/json";
                req.Accept = "application/json";
                // Sends the token stored by an earlier call, usually BeginRegistration, and this
                // call does not change it.
                req.Headers.Add("Authorization", "Bearer " + this._authToken);
                req.Timeout = this._timeout;
                req.ReadWriteTimeout = this._timeout;

                var phoneNumber = new PhoneNumberRequest { PhoneNumber = phone };
                string jsonI = Newtonsoft.Json.JsonConvert.SerializeObject(phoneNumber);

                using (var sw = new StreamWriter(req.GetRequestStream()))
                {
                    sw.Write(jsonI);
                }

                using (var response = (HttpWebResponse)req.GetResponse())
                {
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        using (var sr = new StreamReader(response.GetResponseStream()))
                        {
                            PhoneNumberResponse val = Newtonsoft.Json.JsonConvert.DeserializeObject<PhoneNumberResponse>(sr.ReadToEnd());
                            if (val.Result.State == "Success")
                            {
                                // The integer is handed straight to the caller and is not kept
                                // anywhere in this instance.
                                return val.Data.CodeLength;
                            }

                            if (val.Result.State == "ValidationError")
                            {
                                var validErrors = string.Empty;
                                foreach (var itm in val.Result.ValidationErrors)
                                {
                                    validErrors += string.Join(" ", itm.ErrorMessages.ToArray()) + " ";
                                }

                                throw new Exception(validErrors);
                            }

                            throw new Exception(val.Result.Message);
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                LoadException(ex);
            }

            throw new UnknownResultException("Не удалось получить результат!");
        }

        /// <summary>
        /// Подтверждает нового пользователя высланным кодом
        /// подтверждения.
        /// </summary>
        /// <param name="confirmCode">Код из смс</param>
        public void PhoneNumberConfirm(string confirmCode)
        {
            try
            {
                SetTls();

                var req = (HttpWebRequest)WebRequest.Create(this._url + "v1/User/PhoneNumber/Confirm");
                req.Method = "POST";
                req.ContentType = "application/json";
                req.Accept = "application/json";
                req.Headers.Add("Authorization", "Bearer " + this._authToken);
                req.Timeout = this._timeout;
                req.ReadWriteTimeout = this._timeout;

                // The same code string fills both ConfirmCode and Password in the request body.
                var phoneConfirmNumber = new PhoneNumberConfirmRequest { ConfirmCode = confirmCode, Password = confirmCode };
                string jsonI = Newtonsoft.Json.JsonConvert.SerializeObject(phoneConfirmNumber);

                using (var sw = new StreamWriter(req.GetRequestStream()))
                {
                    sw.Write(jsonI);
                }

                using (var response = (HttpWebResponse)req.GetResponse())
                {
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        using (var sr = new StreamReader(response.GetResponseStream()))
                        {
                            PhoneNumberConfirmResponse val = Newtonsoft.Json.JsonConvert.DeserializeObject<PhoneNumberConfirmResponse>(sr.ReadToEnd());
                            if (val.Result.State == "Success")
                            {
                                // Here Data itself is the token string, whereas BeginRegistration
                                // and TryFinishRegistration read an AuthToken field from Data. The
                                // new token replaces the one that authorized this call.
                                _authToken = val.Data;
                                return;
                            }

                            if (val.Result.State == "ValidationError")
                            {
                                var validErrors = string.Empty;
                                foreach (var itm in val.Result.ValidationErrors)
                                {
                                    validErrors += string.Join(" ", itm.ErrorMessages.ToArray()) + " ";
                                }

                                throw new Exception(validErrors);
                            }

                            throw new Exception(val.Result.Message);
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                LoadException(ex);
            }

            throw new UnknownResultException("Не удалось получить результат!");
        }

        /// <summary>
        /// Устанавливает дисконтную карту для подтвержденного пользователя.
        /// </summary>
        /// <param name="discountCard">Номер дисконтной карты</param>
        public void CardSet(string discountCard)
        {
            // Posts the card number. On success nothing is stored locally, so the only result is
            // that no exception is thrown.
            try
            {
                SetTls();

                var req = (HttpWebRequest)WebRequest.Create(this._url + "v1/Cards/Set");
                req.Method = "POST";
                req.ContentType = "application/json";
                req.Accept = "application/json";
                req.Headers.Add("Authorization", "Bearer " + this._authToken);
                req.Timeout = this._timeout;
                req.ReadWriteTimeout = this._timeout;

                // The card number is sent exactly as the caller gave it, with no local format or
                // null check.
                var cardSetRequest = new CardSetRequest { CardNumber = discountCard };
                string jsonI = Newtonsoft.Json.JsonConvert.SerializeObject(cardSetRequest);

                using (var sw = new StreamWriter(req.GetRequestStream()))
                {
                    sw.Write(jsonI);
                }

                using (var response = (HttpWebResponse)req.GetResponse())
                {
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        using (var sr = new StreamReader(response.GetResponseStream()))
                        {
                            CardSetResponse val = Newtonsoft.Json.JsonConvert.DeserializeObject<CardSetResponse>(sr.ReadToEnd());
                            if (val.Result.State == "Success")
                            {
                                return;
                            }

                            if (val.Result.State == "ValidationError")
                            {
                                var validErrors = string.Empty;
                                foreach (var itm in val.Result.ValidationErrors)
                                {
                                    validErrors += string.Join(" ", itm.ErrorMessages.ToArray()) + " ";
                                }

                                throw new Exception(validErrors);
                            }

                            throw new Exception(val.Result.Message);
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                LoadException(ex);
            }

            throw new UnknownResultException("Не удалось получить результат!");
        }

        /// <summary>
        /// Получить обязательные вопросы регистрации пользователя
        /// </summary>
        /// <returns>Список вопросов регистрации пользователя</returns>
        public List<QuestionItem> GetQuestions()
        {
            try
            {
                SetTls();

                // The query string is fixed to ask the server only for required questions.
                var req = (HttpWebRequest)WebRequest.Create(this._url + "v1/User/Questions?filter.onlyRequired=true");
                req.Method = "GET";
                req.ContentType = "application/json";
                req.Accept = "application/json";
                req.Headers.Add("Authorization", "Bearer " + this._authToken);
                req.Timeout = this._timeout;
                req.ReadWriteTimeout = this._timeout;

                using (var response = (HttpWebResponse)req.GetResponse())
                {
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        using (var sr = new StreamReader(response.GetResponseStream()))
                        {
                            QuestionsResponse val = Newtonsoft.Json.JsonConvert.DeserializeObject<QuestionsResponse>(sr.ReadToEnd());
                            if (val.Result.State == "Success")
                            {
                                // Returns the deserialized list as it is; the caller receives
                                // exactly what the server sent.
                                return val.Data.Questions;
                            }

                            if (val.Result.State == "ValidationError")
                            {
                                var validErrors = string.Empty;
                                foreach (var itm in val.Result.ValidationErrors)
                                {
                                    validErrors += string.Join(" ", itm.ErrorMessages.ToArray()) + " ";
                                }

                                throw new Exception(validErrors);
                            }

                            throw new Exception(val.Result.Message);
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                LoadException(ex);
            }

            throw new UnknownResultException("Не удалось получить результат!");
        }

        /// <summary>
        /// Отправить ответы пользователя по вопросам профайла
        /// </summary>
        /// <param name="answers">Ответы пользователя по вопросам профайла</param>
        public void SetQuestions(List<AnswerItem> answers)
        {
            try
            {
                SetTls();

                var req = (HttpWebRequest)WebRequest.Create(this._url + "v1/User/Answers");
                req.Method = "POST";
                req.ContentType = "application/json";
                req.Accept = "application/json";
                req.Headers.Add("Authorization", "Bearer " + this._authToken);
                req.Timeout = this._timeout;
                req.ReadWriteTimeout = this._timeout;

                // The caller's list is wrapped and serialized as it is, so a null or empty list is
                // sent without any local check.
                var answersRequest = new AnswersRequest { Answers = answers };
                string jsonI = Newtonsoft.Json.JsonConvert.SerializeObject(answersRequest);

                using (var sw = new StreamWriter(req.GetRequestStream()))
                {
                    sw.Write(jsonI);
                }

                using (var response = (HttpWebResponse)req.GetResponse())
                {
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        using (var sr = new StreamReader(response.GetResponseStream()))
                        {
                            AnswersResponse val = Newtonsoft.Json.JsonConvert.DeserializeObject<AnswersResponse>(sr.ReadToEnd());
                            if (val.Result.State == "Success")
                            {
                                // On success no local state changes, and the answers are not kept.
                                return;
                            }

                            if (val.Result.State == "ValidationError")
                            {
                                var validErrors = string.Empty;
                                foreach (var itm in val.Result.ValidationErrors)
                                {
                                    validErrors += string.Join(" ", itm.ErrorMessages.ToArray()) + " ";
                                }

                                throw new Exception(validErrors);
                            }

                            throw new Exception(val.Result.Message);
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                LoadException(ex);
            }

            throw new UnknownResultException("Не удалось получить результат!");
        }

        /// <summary>
        /// Пытается завершить регистрацию пользователя в Caldavex.
        /// </summary>
        public void TryFinishRegistration()
        {
            // Success alone is not enough: the reply must also report RegistrationCompleted, and
            // only then is the stored token replaced with the one returned.
            try
            {
                SetTls();

                var req = (HttpWebRequest)WebRequest.Create(this._url + "v1/Registration/TryFinishRegistration");
                req.Method = "POST";
                req.ContentType = "application/json";
                req.Accept = "application/json";
                // Declares an empty body for the same reason as in AcceptTenderOffer: no request
                // stream is written.
                req.ContentLength = 0;
                req.Headers.Add("Authorization", "Bearer " + this._authToken);
                req.Timeout = this._timeout;
                req.ReadWriteTimeout = this._timeout;

                using (var response = (HttpWebResponse)req.GetResponse())
                {
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        using (var sr = new StreamReader(response.GetResponseStream()))
                        {
                            var val = Newtonsoft.Json.JsonConvert.DeserializeObject<TryFinishRegistrationResponse>(sr.ReadToEnd());
                            if (val.Result.State == "Success")
                            {
                                if (val.Data.RegistrationCompleted)
                                {
                                    _authToken = val.Data.AuthToken;
                                    return;
                                }

                                // A Success reply with RegistrationCompleted false keeps the
                                // previous token and throws, so the caller cannot mistake it for
                                // completion.
                                throw new Exception("Не удалось завершить регистрацию клиента в Caldavex!");
                            }

                            if (val.Result.State == "ValidationError")
                            {
                                var validErrors = string.Empty;
                                foreach (var itm in val.Result.ValidationErrors)
                                {
                                    validErrors += string.Join(" ", itm.ErrorMessages.ToArray()) + " ";
                                }

                                throw new Exception(validErrors);
                            }

                            throw new Exception(val.Result.Message);
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                LoadException(ex);
            }

            throw new UnknownResultException("Не удалось получить результат!");
        }

        /// <summary>
        /// Запускает процесс смены пароля существующего пользователя.
        /// </summary>
        /// <param name="phone">Номер телефона</param>
        /// <returns>Длина кода, полученного по смс</returns>
        public int ResetPasswordStart(string phone)
        {
            // Sends the phone as NotifierIdentity and returns the server's CodeLength, as
            // SetPhoneNumber does. It carries the current bearer header, which may be empty at
            // this point.
            try
            {
                SetTls();

                var req = (HttpWebRequest)WebRequest.Create(this._url + "v1/ResetPassword/Start");
                req.Method = "POST";
                req.ContentType = "application/json";
                req.Accept = "application/json";
                req.Headers.Add("Authorization", "Bearer " + this._authToken);
                req.Timeout = this._timeout;
                req.ReadWriteTimeout = this._timeout;

                var resetPasswordStart = new ResetPasswordStartRequest { NotifierIdentity = phone };
                string jsonI = Newtonsoft.Json.JsonConvert.SerializeObject(resetPasswordStart);

                using (var sw = new StreamWriter(req.GetRequestStream()))
                {
                    sw.Write(jsonI);
                }

                using (var response = (HttpWebResponse)req.GetResponse())
                {
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        using (var sr = new StreamReader(response.GetResponseStream()))
                        {
                            ResetPasswordStartResponse val = Newtonsoft.Json.JsonConvert.DeserializeObject<ResetPasswordStartResponse>(sr.ReadToEnd());
                            if (val.Result.State == "Success")
                            {
                                // Passed through unchecked, the same way as the code length in
                                // SetPhoneNumber.
                                return val.Data.CodeLength;
                            }

                            if (val.Result.State == "ValidationError")
                            {
                                var validErrors = string.Empty;
                                foreach (var itm in val.Result.ValidationErrors)
                                {
                                    validErrors += string.Join(" ", itm.ErrorMessages.ToArray()) + " ";
                                }

                                throw new Exception(validErrors);
                            }

                            throw new Exception(val.Result.Message);
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                LoadException(ex);
            }

            throw new UnknownResultException("Не удалось получить результат!");
        }

        /// <summary>
        /// Подтверждает смену пароля высланным кодом подтверждения.
        /// </summary>
        /// <param name="phone">Номер телефона</param>
        /// <param name="confirmCode">Код из смс</param>
        public void ResetPasswordConfirm(string phone, string confirmCode)
        {
            try
            {
                SetTls();

                var req = (HttpWebRequest)WebRequest.Create(this._url + "v1/ResetPassword/Confirm");
                req.Method = "POST";
                req.ContentType = "application/json";
                req.Accept = "application/json";
                req.Headers.Add("Authorization", "Bearer " + this._authToken);
                req.Timeout = this._timeout;
                req.ReadWriteTimeout = this._timeout;

                // The code is sent both as ConfirmCode and as NewPassword. GetToken likewise sends
                // a code string in its password field.
                var resetPasswordConfirm = new ResetPasswordConfirmRequest { NotifierIdentity = phone, ConfirmCode = confirmCode, NewPassword = confirmCode };
                string jsonI = Newtonsoft.Json.JsonConvert.SerializeObject(resetPasswordConfirm);

                using (var sw = new StreamWriter(req.GetRequestStream()))
                {
                    sw.Write(jsonI);
                }

                using (var response = (HttpWebResponse)req.GetResponse())
                {
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        using (var sr = new StreamReader(response.GetResponseStream()))
                        {
                            ResetPasswordConfirmResponse val = Newtonsoft.Json.JsonConvert.DeserializeObject<ResetPasswordConfirmResponse>(sr.ReadToEnd());
                            if (val.Result.State == "Success")
                            {
                                // No token is read from this reply, so _authToken keeps whatever
                                // value it had before the call.
                                return;
                            }

                            if (val.Result.State == "ValidationError")
                            {
                                var validErrors = string.Empty;
                                foreach (var itm in val.Result.ValidationErrors)
                                {
                                    validErrors += string.Join(" ", itm.ErrorMessages.ToArray()) + " ";
                                }

                                throw new Exception(validErrors);
                            }

                            throw new Exception(val.Result.Message);
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                LoadException(ex);
            }

            throw new UnknownResultException("Не удалось получить результат!");
        }

        /// <summary>
        /// Obtains a token with a password grant on the token path, outside the v1 JSON envelope.
        /// The body is form-encoded, the phone goes in username and the code in password, and the
        /// AccessToken from the reply replaces _authToken.
        /// </summary>
        public void GetToken(string phone, string confirmCode)
        {
            try
            {
                SetTls();

                // No Authorization header is sent, so this request works with or without a stored
                // token.
                var req = (HttpWebRequest)WebRequest.Create(this._url + "token");
                req.Method = "POST";
                req.ContentType = "application/x-www-form-urlencoded";
                req.Accept = "application/json";
                req.Timeout = this._timeout;
                req.ReadWriteTimeout = this._timeout;

                // Client id and secret are sent as empty fields. The phone and code are URL-encoded
                // before they are inserted into the text.
                const string DATA = "grant_type=password&username=" + "{0}" + "&password=" + "{1}" + "&client_id=&client_secret=&";
                // Escaping example: a value a+b c becomes a%2Bb%20c, so the plus sign and the
                // space survive form decoding on the server.
                string jsonI = string.Format(DATA, Uri.EscapeDataString(phone), Uri.EscapeDataString(confirmCode));

                using (var sw = new StreamWriter(req.GetRequestStream()))
                {
                    sw.Write(jsonI);
                }

                using (var response = (HttpWebResponse)req.GetResponse())
                {
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        using (var sr = new StreamReader(response.GetResponseStream()))
                        {
                            // Unlike the other calls, no Result.State is checked: any 200 reply
                            // counts as success.
                            var val = Newtonsoft.Json.JsonConvert.DeserializeObject<GetTokenResponse>(sr.ReadToEnd());
                            // Whatever AccessToken holds, including null or empty, replaces the
                            // stored token, and IsSetToken then reports false for those values.
                            _authToken = val.AccessToken;
                            return;
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                LoadException(ex);
            }

            throw new UnknownResultException("Не удалось получить результат!");
        }

        /// <summary>
        /// Возвращает признак установленного токена-аутентификации
        /// </summary>
        /// <returns>false - токена нет, true - токен есть</returns>
        public bool IsSetToken => !string.IsNullOrEmpty(_authToken);

        /// <summary>
        /// Обрабатывает ошибку запроса к серверу авторизации
        /// </summary>
        /// <param name="ex">Возвращаемая ошибка</param>
        private void LoadException(WebException ex)
        {
            // Each of these transport statuses is reported as UnknownResultException, with the
            // original WebException kept as its inner exception.
            if (ex.Status == WebExceptionStatus.UnknownError ||
                ex.Status == WebExceptionStatus.Timeout ||
                ex.Status == WebExceptionStatus.MessageLengthLimitExceeded ||
                ex.Status == WebExceptionStatus.ServerProtocolViolation ||
                ex.Status == WebExceptionStatus.ReceiveFailure ||
                ex.Status == WebExceptionStatus.ConnectionClosed)
            {
                throw new UnknownResultException("Не удалось получить результат!", ex);
            }

            // A host name that cannot be resolved gets its own UnknownResultException, whose
            // message says the service is unavailable.
            if (ex.Status == WebExceptionStatus.NameResolutionFailure)
            {
                throw new UnknownResultException("Сервис регистрации клиентов Caldavex недоступен!", ex);
            }

            // Statuses not handled above arrive here, for example ProtocolError for 4xx and 5xx
            // replies, ConnectFailure or TrustFailure. Normally only ProtocolError carries a
            // Response.
            var response = ex.Response as HttpWebResponse;
            if (response != null)
            {
                // For 400 and 500 the body is read and parsed as JSON before the same WebException
                // is rethrown. A body that is not valid JSON makes the parse throw a Newtonsoft
                // JsonReaderException instead.
                if (response.StatusCode == HttpStatusCode.BadRequest || response.StatusCode == HttpStatusCode.InternalServerError)
                {
                    var stream = response.GetResponseStream();
                    if (stream != null)
                    {
                        using (var sr = new StreamReader(stream))
                        {
                            Newtonsoft.Json.JsonConvert.DeserializeObject<object>(sr.ReadToEnd());
                            throw ex;
                        }
                    }
                }
            }

            // Every path through this method ends in a throw, so it never returns normally to its
            // callers.
            throw ex;
        }

        /// <summary>
        /// Устанавливает TLS 1.2 из пространства имен Net
        /// </summary>
        private void SetTls()
        {
            // When the flag is false, the existing process-wide protocol setting is left as it is.
            if (_isSetTls)
            {
                // The assignment replaces the whole protocol set rather than adding to it, so
                // afterwards only TLS 1.2 is enabled, for every ServicePointManager-based
                // connection in the process and not only for this class.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;        // Поддержка протокола ТЛС, устранение ошибки: соединение закрыто исходной стороной при получении
            }
        }
    }
}
