/*
 * Exposes a self-service checkout's shift operations over the TCP server: it sets up the cash-desk
 * domain, checks assistants, opens and closes the work day, prints X reports and reports the desk
 * settings. Init must run first. It builds _domainCommon, registers it with the shared
 * CashDeskDomainService singleton, and fills _paymentTypes and the cached flags. Every later
 * method reads that shared state. The shift methods all follow the same order: log the assistant
 * in by barcode, check their self-service permission, check the shift state, and only then call
 * the domain operation. A false result from the domain is turned into a ScoException carrying
 * GetErrorMessage().
 */
using System;
using System.Net.Sockets;
using ScoPlugin.Common.BaseTypes;
using ScoPlugin.Common.BaseTypes.Enums;
using ScoPlugin.Common.BaseTypes.Requests;
using ScoPlugin.Common.BaseTypes.Requests.Parameters;
using ScoPlugin.Common.BaseTypes.Response;
using ScoPlugin.Common.BaseTypes.Response.BaseTypes;
using ScoPlugin.Common.BaseTypes.Response.Results;
using ScoPlugin.Exceptions;
using ScoPlugin.ReceiptWrapper;
using ScoPlugin.Settings;
using QuaneRen.MP2003.CashDesk.CashDeskSys;
using QuaneRen.MP2003.CashDesk.Globals.Exceptions;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.Devices.BankTerminals;
using static QuaneRen.MP2003.CashDesk.CashDeskSys.DataBaseGateway;
using Newtonsoft.Json;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using System.Collections.Generic;
using DomainCommon = ScoPlugin.ReceiptWrapper.DomainCommon;

namespace ScoPlugin.TcpServer
{
    public partial class TcpServerManager
    {
        /// <summary>
        /// Rebuilds the domain state from _settingsMain and can be called again. Each call replaces
        /// _domainCommon, re-subscribes the singleton's events and rebuilds the payment list. If a
        /// payment device is in a mode that isn't allowed, a plain Exception escapes. By then
        /// _domainCommon has already been replaced and _paymentTypes is only partly filled.
        /// </summary>
        private void Init()
        {
            // Detaches the previous instance's handlers before it is replaced. Without this, every
            // Init would add another OnShowMessage/OnRunAction subscription, and the old object
            // would keep receiving events. Any failure here is ignored so that re-initialisation
            // still goes ahead.
            try
            {
                if (_domainCommon != null)
                {
                    CashDeskDomainService.GetUniqueInstance().OnShowMessage -=
                        _domainCommon.OnShowMessage;
                    CashDeskDomainService.GetUniqueInstance().OnRunAction -=
                        _domainCommon.OnRunAction;
                }
            }
            catch (Exception)
            {
            }
            var devicesSettingInfo = _settingsMain.DevicesSetting;
            // CashProfileId is read through .Value, so an unset profile id throws
            // InvalidOperationException here, before any state is registered.
            _domainCommon = new DomainCommon(_settingsMain.SareaId, _settingsMain.SystemId,
                _settingsMain.CashProfileId.Value, _settingsMain.DataServerAdress, false, devicesSettingInfo);
            // The flag is set both on the new object's profile and on the singleton's
            // CurrentCashProfile, and again after SetDomainCommon. As a result, the singleton's
            // profile carries it once registration is done.
            _domainCommon.CurrentCashProfile.IsRunLicensePks = true;
            CashDeskDomainService.GetUniqueInstance().CurrentCashProfile.IsRunLicensePks = true;
            CashDeskDomainService.GetUniqueInstance()
                .SetDomainCommon(_domainCommon, DataHolder.GetUniqueInstance());
            CashDeskDomainService.GetUniqueInstance().OnShowMessage += _domainCommon.OnShowMessage;
            CashDeskDomainService.GetUniqueInstance().OnRunAction += _domainCommon.OnRunAction;
            CashDeskDomainService.GetUniqueInstance()
                .SetDomainCommon(_domainCommon, DataHolder.GetUniqueInstance());
            CashDeskDomainService.GetUniqueInstance().CurrentCashProfile.IsRunLicensePks = true;

            // The list is cleared so that a repeated Init does not duplicate entries. Each block
            // below appends at most one entry per payment source.
            _paymentTypes.Clear();

            // Cash has no device, so its PaymentId is 0. It is added only when the profile enables
            // showing cash payment.
            if (_domainCommon.CurrentCashProfile.Parameters[CashPvg.CashDeskcheckIsShowCashPayment])
                _paymentTypes.Add(new PaymentTypeInfo
                {
                    Name = _domainCommon.CurrentCashProfile.Parameters.GetStringParameter(CashSPvg.CashDeskNameCash),
                    PaymentId = 0,
                    CashDeskPaymentType = CashDeskPaymentType.CASH,
                    PaymentType = PaymentType.Cash,
                    IsCancelable = false,
                    TimeOut = null
                });

            // A bonus terminal counts only if it exists and the profile enables bonus payment. Its
            // transaction mode must then be Bonus, or Init fails with a message about an invalid
            // device mode for bonus payment.
            if (_domainCommon.BonusTerminal != null &&
                _domainCommon.CurrentCashProfile.Parameters[CashPvg.CashDeskMultipayIsBonusPayment])
            {
                if (_domainCommon.BonusTerminal.TransactionMode !=
                    BankTerminalTransactionMode.Bonus)
                    throw new Exception("Указан недопустимый режим работы устройства для оплаты бонусами!");
                _paymentTypes.Add(new PaymentTypeInfo
                {
                    Name = _domainCommon.CurrentCashProfile.Parameters.GetStringParameter(
                        CashSPvg.CashDeskMPBonusPaymentName),
                    PaymentId = _domainCommon.BonusTerminal.Device.IdDevice,
                    CashDeskPaymentType = CashDeskPaymentType.BONUSCARD,
                    PaymentType = PaymentType.Bonus,
                    IsCancelable = false,
                    TimeOut = null
                });
            }

            // Card payment needs the bank terminal to be in Sale mode. Any other mode aborts Init
            // with a message about an invalid device mode for bank card payment.
            if (_domainCommon.BankTerminal != null &&
                _domainCommon.CurrentCashProfile.Parameters[CashPvg.CashDeskMultipayIsCard])
            {
                if (_domainCommon.BankTerminal.TransactionMode !=
                    BankTerminalTransactionMode.Sale)
                    throw new Exception("Указан недопустимый режим работы устройства для оплаты банковской картой!");
                _paymentTypes.Add(new PaymentTypeInfo
                {
                    Name = _domainCommon.CurrentCashProfile.Parameters.GetStringParameter(
                        CashSPvg.CashDeskMultipayNameCard),
                    PaymentId = _domainCommon.BankTerminal.Device.IdDevice,
                    CashDeskPaymentType = CashDeskPaymentType.CARD,
                    PaymentType = PaymentType.Card,
                    IsCancelable = false,
                    TimeOut = null
                });
            }
            
            if (_domainCommon.PhoneQrTerminal != null)
            {
                var phoneQrPayName = string.Empty;
                var phoneQrPayType = CashDeskPaymentType.OTHER;
                var isPhoneQrPayType = false;
                // The device mode picks which of the three profile slots to use. OtherMode1 gives
                // DYNAMIC_QR, OtherMode2 gives FAST_QR and OtherMode3 gives MB_QR, and each slot
                // has its own name and enable flag. Any other mode throws before the enable flag
                // is read, so a terminal with an unsupported mode fails Init even if its payment
                // would be switched off.
                switch (_domainCommon.PhoneQrTerminal.TransactionMode)
                {
                    case BankTerminalTransactionMode.OtherMode1:
                        phoneQrPayName =
                            _domainCommon.CurrentCashProfile.Parameters.GetStringParameter(
                                CashSPvg.CashDeskPhoneQrPayment1Name);
                        phoneQrPayType = CashDeskPaymentType.DYNAMIC_QR;
                        _domainCommon.CurrentCashProfile.Parameters.GetBinaryParameter(
                            CashBPvg.CashDeskPhoneQrPayment1Icon);
                        isPhoneQrPayType = _domainCommon.CurrentCashProfile.Parameters[
                            CashPvg.CashDeskMultipayIsPhoneQrPayment1];
                        break;
                    case BankTerminalTransactionMode.OtherMode2:
                        phoneQrPayName =
                            _domainCommon.CurrentCashProfile.Parameters.GetStringParameter(
                                CashSPvg.CashDeskPhoneQrPayment2Name);
                        phoneQrPayType = CashDeskPaymentType.FAST_QR;
                        _domainCommon.CurrentCashProfile.Parameters.GetBinaryParameter(
                            CashBPvg.CashDeskPhoneQrPayment2Icon);
                        isPhoneQrPayType = _domainCommon.CurrentCashProfile.Parameters[
                            CashPvg.CashDeskMultipayIsPhoneQrPayment2];
                        break;
                    case BankTerminalTransactionMode.OtherMode3:
                        phoneQrPayName =
                            _domainCommon.CurrentCashProfile.Parameters.GetStringParameter(
                                CashSPvg.CashDeskPhoneQrPayment3Name);
                        phoneQrPayType = CashDeskPaymentType.MB_QR;
                        _domainCommon.CurrentCashProfile.Parameters.GetBinaryParameter(
                            CashBPvg.CashDeskPhoneQrPayment3Icon);
                        isPhoneQrPayType = _domainCommon.CurrentCashProfile.Parameters[
                            CashPvg.CashDeskMultipayIsPhoneQrPayment3];
                        break;
                    default:
                        throw new Exception(
                            "Указан неверный режим работы устройства для оплаты с помощью отображения QR на телефоне!");
                }

                // Phone QR entries can be cancelled by the client and have no timeout. PaymentId
                // is the terminal device's id.
                if (isPhoneQrPayType)
                    _paymentTypes.Add(new PaymentTypeInfo
                    {
                        Name = phoneQrPayName,
                        PaymentId = _domainCommon.PhoneQrTerminal.Device.IdDevice,
                        CashDeskPaymentType = phoneQrPayType,
                        PaymentType = PaymentType.QrPhone,
                        IsCancelable = true,
                        TimeOut = null
                    });
            }

            if (_domainCommon.CashQrTerminal != null)
            {
                var cashQrPayName = string.Empty;
                var cashQrPayType = CashDeskPaymentType.OTHER;
                var isCashQrPayType = false;
                // Uses the same three profile slots as the phone QR block, so the name, payment
                // type and enable flag come from those same slot settings. Only PaymentType, the
                // device id and the timeout differ.
                switch (_domainCommon.CashQrTerminal.TransactionMode)
                {
                    case BankTerminalTransactionMode.OtherMode1:
                        cashQrPayName =
                            _domainCommon.CurrentCashProfile.Parameters.GetStringParameter(
                                CashSPvg.CashDeskPhoneQrPayment1Name);
                        cashQrPayType = CashDeskPaymentType.DYNAMIC_QR;
                        _domainCommon.CurrentCashProfile.Parameters.GetBinaryParameter(
                            CashBPvg.CashDeskPhoneQrPayment1Icon);
                        isCashQrPayType = _domainCommon.CurrentCashProfile.Parameters[
                            CashPvg.CashDeskMultipayIsPhoneQrPayment1];
                        break;
                    case BankTerminalTransactionMode.OtherMode2:
                        cashQrPayName =
                            _domainCommon.CurrentCashProfile.Parameters.GetStringParameter(
                                CashSPvg.CashDeskPhoneQrPayment2Name);
                        cashQrPayType = CashDeskPaymentType.FAST_QR;
                        _domainCommon.CurrentCashProfile.Parameters.GetBinaryParameter(
                            CashBPvg.CashDeskPhoneQrPayment2Icon);
                        isCashQrPayType = _domainCommon.CurrentCashProfile.Parameters[
                            CashPvg.CashDeskMultipayIsPhoneQrPayment2];
                        break;
                    case BankTerminalTransactionMode.OtherMode3:
                        cashQrPayName =
                            _domainCommon.CurrentCashProfile.Parameters.GetStringParameter(
                                CashSPvg.CashDeskPhoneQrPayment3Name);
                        cashQrPayType = CashDeskPaymentType.MB_QR;
                        _domainCommon.CurrentCashProfile.Parameters.GetBinaryParameter(
                            CashBPvg.CashDeskPhoneQrPayment3Icon);
                        isCashQrPayType = _domainCommon.CurrentCashProfile.Parameters[
                            CashPvg.CashDeskMultipayIsPhoneQrPayment3];
                        break;
                    default:
                        throw new Exception(
                            "Указан неверный режим работы устройства для оплаты с помощью отображения QR на кассе!");
                }

                // The cash-desk QR entry is the only one with a timeout, set to 65. It is passed
                // unchanged to clients through GetCashDeskSettings.
                if (isCashQrPayType)
                    _paymentTypes.Add(new PaymentTypeInfo
                    {
                        Name = cashQrPayName,
                        PaymentId = _domainCommon.CashQrTerminal.Device.IdDevice,
                        CashDeskPaymentType = cashQrPayType,
                        PaymentType = PaymentType.QrCashDesk,
                        IsCancelable = true,
                        TimeOut = 65
                    });
            }
            
            if (_domainCommon.CertificateTerminal != null)
            {
                var certificatePayName = string.Empty;
                var certificatePayType = CashDeskPaymentType.OTHER;
                var isCertificatePayType = false;
                // Certificate payment uses the same mode-to-slot mapping. An unsupported mode
                // throws with a message about gift certificate payment.
                switch (_domainCommon.CertificateTerminal.TransactionMode)
                {
                    case BankTerminalTransactionMode.OtherMode1:
                        certificatePayName =
                            _domainCommon.CurrentCashProfile.Parameters.GetStringParameter(
                                CashSPvg.CashDeskPhoneQrPayment1Name);
                        certificatePayType = CashDeskPaymentType.DYNAMIC_QR;
                        _domainCommon.CurrentCashProfile.Parameters.GetBinaryParameter(
                            CashBPvg.CashDeskPhoneQrPayment1Icon);
                        isCertificatePayType = _domainCommon.CurrentCashProfile.Parameters[
                            CashPvg.CashDeskMultipayIsPhoneQrPayment1];
                        break;
                    case BankTerminalTransactionMode.OtherMode2:
                        certificatePayName =
                            _domainCommon.CurrentCashProfile.Parameters.GetStringParameter(
                                CashSPvg.CashDeskPhoneQrPayment2Name);
                        certificatePayType = CashDeskPaymentType.FAST_QR;
                        _domainCommon.CurrentCashProfile.Parameters.GetBinaryParameter(
                            CashBPvg.CashDeskPhoneQrPayment2Icon);
                        isCertificatePayType = _domainCommon.CurrentCashProfile.Parameters[
                            CashPvg.CashDeskMultipayIsPhoneQrPayment2];
                        break;
                    case BankTerminalTransactionMode.OtherMode3:
                        certificatePayName =
                            _domainCommon.CurrentCashProfile.Parameters.GetStringParameter(
                                CashSPvg.CashDeskPhoneQrPayment3Name);
                        certificatePayType = CashDeskPaymentType.MB_QR;
                        _domainCommon.CurrentCashProfile.Parameters.GetBinaryParameter(
                            CashBPvg.CashDeskPhoneQrPayment3Icon);
                        isCertificatePayType = _domainCommon.CurrentCashProfile.Parameters[
                            CashPvg.CashDeskMultipayIsPhoneQrPayment3];
                        break;
                    default:
                        throw new Exception(
                            "Указан неверный режим работы устройства для оплаты с помощью подарочных сертификатов!");
                }

                if (isCertificatePayType)
                    _paymentTypes.Add(new PaymentTypeInfo
                    {
                        Name = certificatePayName,
                        PaymentId = _domainCommon.CertificateTerminal.Device.IdDevice,
                        CashDeskPaymentType = certificatePayType,
                        PaymentType = PaymentType.GiftCertificate,
                        IsCancelable = true,
                        TimeOut = null
                    });
            }

            // Sorting by name with string.CompareTo sets the order in which GetCashDeskSettings
            // lists payments. For example, entries named "Карта" and "Наличные" end up in that
            // order. A null Name on the left side of a comparison would throw
            // NullReferenceException.
            _paymentTypes.Sort((x, y) => x.Name.CompareTo(y.Name));

            // These flags are cached when Init runs. A later change to the profile takes effect
            // only after Init is called again.
            _isEndAgeLimitCheck = _domainCommon.CurrentCashProfile.Parameters[CashPvg.ScoIsEndAgeLimitCheck];
            _isPrintReceiptToQrLink =
                _domainCommon.CurrentCashProfile.Parameters[CashPvg.ScoIsSendReceiptToPhone];
            _isAddPackName = _domainCommon.CurrentCashProfile.Parameters[CashPvg.ScoIsAddBatchesName];

            // Runs last, so the sales receipt check sees the freshly registered _domainCommon.
            ReceiptStateValidate(new ReceiptStateValidateParams
            {
                ReceiptType = ReceiptType.Sales
            });
        }

        /// <summary>
        /// Reports the shift state as the domain holds it, with no login or permission check. It
        /// always returns Successful.
        /// </summary>
        private WorkDayStateResult GetWorkDayState()
        {
            var result = new WorkDayStateResult();

            result.ResultType = ResultType.Successful;
            result.IsOpen = _domainCommon.IsOpenWorkDay;
            result.WorkDayStatus = _domainCommon.WorkDayStatusString;
            
            return result;
        }
        
        /// <summary>
        /// Only looks up the cashier by barcode and does not log them in, unlike the shift
        /// operations below. It therefore leaves the domain's current cashier unchanged.
        /// </summary>
        private CheckAssistantResult CheckAssistant(CheckAssistantParams param)
        {
            SimpleCashier cashier = null;
            try
            {
                cashier = _domainCommon.GetCashier(param.AssistantBarcode);
            }
            catch (MPDomainException ex)
            {
                throw new ScoException(ErrorType.AssistantNotFound, ex.Message);
            }

            // The cashier must hold the self-service permission. Otherwise the request fails with
            // Rights and a message saying the cashier may not work on a self-service checkout.
            if (!cashier.CheckPermission(CashierPermissions.Pvg217CashDeskForOwnService))
                throw new ScoException(ErrorType.Rights,
                    "Кассир не имеет права работать на кассе самообслуживания!");

            var result = new CheckAssistantResult();
            result.ResultType = ResultType.Successful;
            result.AssistantName = cashier.Name;
            return result;
        }

        private CloseWorkDayResult CloseWorkDay(CloseWorkDayParams param)
        {
            try
            {
                // Login comes first because the CheckPermission call that follows is made on
                // _domainCommon and applies to the cashier just logged in. The login stays in
                // effect even if the permission check then fails.
                _domainCommon.Login(param.AssistantBarcode);
            }
            catch (MPDomainException ex)
            {
                throw new ScoException(ErrorType.AssistantNotFound, ex.Message);
            }

            if (!_domainCommon.CheckPermission(CashierPermissions.Pvg217CashDeskForOwnService))
                throw new ScoException(ErrorType.Rights,
                    "Кассир не имеет права работать на кассе самообслуживания!");

            // Closing an already closed shift is rejected with ShiftClosed and the message that
            // the shift is already closed.
            if (!_domainCommon.IsOpenWorkDay)
            {
                throw new ScoException(ErrorType.ShiftClosed, "Смена уже закрыта!");
            }

            // Before closing, the sales receipt state must check as empty. A Question result
            // carries a message that must be resolved first, and that message becomes the error
            // text, so the shift stays open.
            var stateResult = ReceiptStateValidateEmpty(new ReceiptStateValidateParams
            {
                ReceiptType = ReceiptType.Sales
            });

            if (stateResult.ResultType == ResultType.Question)
            {
                throw new ScoException(ErrorType.Base, stateResult.QuestionMessage);
            }

            // A false return from the domain means the close failed. The reason is taken from
            // GetErrorMessage() instead of being built here.
            if (!_domainCommon.CloseWorkDay())
                throw new ScoException(ErrorType.Base, GetErrorMessage());

            var result = new CloseWorkDayResult();
            result.ResultType = ResultType.Successful;

            return result;
        }

        /// <summary>
        /// Same guard order as CloseWorkDay, except the shift must be closed. Opening an open shift
        /// fails with ShiftOpen and the message that the shift is already open.
        /// </summary>
        private OpenWorkDayResult OpenWorkDay(OpenWorkDayParams param)
        {
            try
            {
                _domainCommon.Login(param.AssistantBarcode);
            }
            catch (MPDomainException ex)
            {
                throw new ScoException(ErrorType.AssistantNotFound, ex.Message);
            }

            if (!_domainCommon.CheckPermission(CashierPermissions.Pvg217CashDeskForOwnService))
                throw new ScoException(ErrorType.Rights,
                    "Кассир не имеет права работать на кассе самообслуживания!");

            if (_domainCommon.IsOpenWorkDay)
            {
                throw new ScoException(ErrorType.ShiftOpen, "Смена уже открыта!");
            }

            // Passes the client-supplied param.Time to the domain as the open time.
            if (!_domainCommon.OpenWorkDay(param.Time))
                throw new ScoException(ErrorType.Base, GetErrorMessage());

            // Re-validates the sales receipt state after a successful open, the same check Init
            // performs.
            ReceiptStateValidate(new ReceiptStateValidateParams
            {
                ReceiptType = ReceiptType.Sales
            });

            var result = new OpenWorkDayResult();
            result.ResultType = ResultType.Successful;

            return result;
        }

        /// <summary>
        /// Builds the client-facing settings from the current profile and from _paymentTypes, which
        /// holds whatever the last Init produced. If Init added no payment types, Payments is an
        /// empty list.
        /// </summary>
        private CashDeskSettingsResult GetCashDeskSettings()
        {
            var cashProfile = _domainCommon.CurrentCashProfile;
            var splitterArtCodesQr = _domainCommon.CurrentCashProfile.Parameters.GetNumberParameter(CashPvg.CashDeskSplitterArtCodesQr);
            var isAssistantConfirmation = cashProfile.Parameters[CashPvg.CashDeskIsPaymentAssistantConfirmation];

            // Keeps the sorted order of _paymentTypes and copies each entry's id, name, type,
            // timeout and cancel flag.
            var payments = new List<PaymentInfo>();

            foreach (var paymentTypeInfo in _paymentTypes)
            {
                // Only cash can require assistant confirmation, and only when the profile's
                // assistant-confirmation parameter is off. With the parameter false, cash gets
                // IsConfirmaAssistant = true. With it true, cash gets false. Card and QR entries
                // are always false.
                payments.Add(new PaymentInfo
                {
                    PaymentId = paymentTypeInfo.PaymentId,
                    Name = paymentTypeInfo.Name,
                    PaymetType = paymentTypeInfo.PaymentType,
                    TimeOut = paymentTypeInfo.TimeOut,
                    IsCancelable = paymentTypeInfo.IsCancelable,
                    IsConfirmaAssistant = paymentTypeInfo.CashDeskPaymentType == CashDeskPaymentType.CASH
                        ? !isAssistantConfirmation
                        : false
                });
            }

            // Most fields are copied straight from boolean profile parameters. The string fields
            // come from GetStringParameter, and CashDeskId comes from the profile itself.
            var result = new CashDeskSettingsResult
            {
                ResultType = ResultType.Successful,
                IsShowPackageInStart = cashProfile.Parameters[CashPvg.ScoIsShowKitsInStart],
                IsRequestDiscountBeforePayment =
                    cashProfile.Parameters[CashPvg.ScoIsRequestDiscountBeforePayment],
                Password = cashProfile.Parameters.AdminPassword,
                IsConfirmationArt = cashProfile.Parameters[CashPvg.ScoIsEnableArtConfirmation],
                SplitArtCodesQr = splitterArtCodesQr.HasValue
                    ? new string(new[] { (char)splitterArtCodesQr.Value })
                    : null,
                IsConfirmationWeight = cashProfile.Parameters[CashPvg.ScoIsEnableWeightConfirmation],
                MediaUrl = cashProfile.Parameters.GetStringParameter(CashSPvg.ScoMediaUrl),
                MainMediaUrl = cashProfile.Parameters.GetStringParameter(CashSPvg.ScoMainUrlPicture),
                IsEditBonusSum = cashProfile.Parameters[CashPvg.ScoIsEditMpSum],
                FindArtSymbol = cashProfile.Parameters.GetNumberParameter(CashPvg.MoveDefaultSearchArtCodeByBarCode) ??
                                1,
                Payments = payments,
                IsSearchEntireCatalog = cashProfile.Parameters[CashPvg.ScoIsSearchEntireCatalog],
                IsShowPackagesBeforePayment = cashProfile.Parameters[CashPvg.ScoIsShowKitsBeforePayment],
                IsHideLanguage = cashProfile.Parameters[CashPvg.ScoIsHideLanguage],
                IsRefundOnePosition = cashProfile.Parameters[CashPvg.DoesNotAllowRollbackMultipleOrderLines],
                CashDeskId = cashProfile.CashDeskId
            };

            return result;
        }

        /// <summary>
        /// Prints an X report using the same guards as the shift operations: log in, check
        /// permission, then require an open shift. A closed shift fails with ShiftClosed and a
        /// message that the operation is not allowed on a closed shift.
        /// </summary>
        private XReportResult XReport(XReportParams param)
        {
            try
            {
                _domainCommon.Login(param.AssistantBarcode);
            }
            catch (MPDomainException ex)
            {
                throw new ScoException(ErrorType.AssistantNotFound, ex.Message);
            }

            if (!_domainCommon.CheckPermission(CashierPermissions.Pvg217CashDeskForOwnService))
                throw new ScoException(ErrorType.Rights,
                    "Кассир не имеет права работать на кассе самообслуживания!");

            if (!_domainCommon.IsOpenWorkDay)
            {
                throw new ScoException(ErrorType.ShiftClosed, "Операция не допустима на закрытой смене!");
            }

            // A false return from PrintXReport is reported with the domain's last error message.
            if (!_domainCommon.PrintXReport())
                throw new ScoException(ErrorType.Base, GetErrorMessage());

            var result = new XReportResult();
            result.ResultType = ResultType.Successful;

            return result;
        }
    }
}
