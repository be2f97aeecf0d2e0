/*
 * Prints shift reports on the fiscal printer by building request objects and passing them to the
 * driver service in _driverManager. Each report-printing overload returns without doing anything
 * unless _masterMod is set, then works inside a lock on _sync and calls ClearInfo before sending
 * its request. The X_Z and Z requests both carry the stored headers before the report, and after
 * it a cashier line, an optional cash-desk line, a dash separator and the stored footers. When the
 * printer has no cutter, the thread sleeps for _cutterPause after printing. Errors that are not
 * FiscalPrinterException are wrapped into one whose message starts with a fixed prefix.
 */
using System;
using System.Collections.Generic;
using QuaneRen.Devices.Printers;
using QuaneRen.MP2003.CashDesk.CashDeskSys;
using JalveVik;
using JalveVik.Model;
using JalveVik.Model.Enum;
using JalveVik.Model.Request;

namespace DorraLio
{
    public partial class MidaRexFiscalPrinter : IPcsFiscalPrinter
    {
        #region Reports

        /// <summary>
        /// Sends an X report for ReportType.X_Z and closes the shift for ReportType.Z; any other
        /// type throws.
        /// </summary>
        public void PrintReport(ReportType reportType)
        {
            // When not in master mode the call returns quietly, with no report and no exception.
            if (!_masterMod) return;
            try
            {
                lock (_sync)
                {
                    // Called before ClearInfo and only in this overload; the number-range overload
                    // skips it.
                    CheckRestaurantNotSendInfo();
                    ClearInfo();

                    switch (reportType)
                    {
                        // X_Z is sent to the driver as an X report with PrintType.Commented.
                        case ReportType.X_Z:
                            {
                                var request = new XReportReqInfo()
                                {
                                    PrintType = PrintType.Commented,
                                    AfterComments = new List<CommentReqInfo>(),
                                    BeforeComments = new List<CommentReqInfo>()
                                };
                                // Headers go before the report body, footers after the added
                                // comment lines.
                                if (_headers.Count > 0)
                                    request.BeforeComments.AddRange(_headers);

                                // The label is a literal, so _cashierName follows it after a
                                // single space.
                                request.AfterComments.Add(new CommentReqInfo
                                {
                                    CommentType = CommentReqType.Common,
                                    Content = string.Format("{0} {1}", "Кассир:", _cashierName)
                                });
                                // The label for this line comes from CashDeskSysStrings by its
                                // number.
                                if (_isPrintCashDeskId)
                                    request.AfterComments.Add(new CommentReqInfo
                                    {
                                        CommentType = CommentReqType.Common,
                                        Content = string.Format("{0} {1}", CashDeskSysStrings.GetString(2937), _cashDeskId)
                                    });
                                // The separator is as wide as a printed line; with _qtyCharsInLine
                                // of 32 it is 32 dashes.
                                request.AfterComments.Add(new CommentReqInfo
                                {
                                    CommentType = CommentReqType.Common,
                                    Content = new string('-', _qtyCharsInLine)
                                });

                                if (_footers.Count > 0)
                                    request.AfterComments.AddRange(_footers);

                                _driverManager.Service.GetXReport(request);
                                break;
                            }
                        // The cashier name goes into the close-shift request itself as well as
                        // into the printed comment line.
                        case ReportType.Z:
                            {
                                var request = new CloseShiftReqInfo()
                                {
                                    Cashier = _cashierName,
                                    AfterComments = new List<CommentReqInfo>(),
                                    BeforeComments = new List<CommentReqInfo>()
                                };
                                if (_headers.Count > 0)
                                    request.BeforeComments.AddRange(_headers);

                                request.AfterComments.Add(new CommentReqInfo
                                {
                                    CommentType = CommentReqType.Common,
                                    Content = string.Format("{0} {1}", "Кассир:", _cashierName)
                                });
                                if (_isPrintCashDeskId)
                                    request.AfterComments.Add(new CommentReqInfo
                                    {
                                        CommentType = CommentReqType.Common,
                                        Content = string.Format("{0} {1}", CashDeskSysStrings.GetString(2937), _cashDeskId)
                                    });
                                request.AfterComments.Add(new CommentReqInfo
                                {
                                    CommentType = CommentReqType.Common,
                                    Content = new string('-', _qtyCharsInLine)
                                });

                                if (_footers.Count > 0)
                                    request.AfterComments.AddRange(_footers);

                                _driverManager.Service.CloseShift(request);
                                break;
                            }
                        default:
                            // The FiscalPrinterException catch rethrows this unchanged, so callers
                            // get this exact message.
                            throw new FiscalPrinterException("Отчет не поддерживается!");
                    }

                    // With no cutter, the sleep runs after the request returns and while _sync is
                    // still held.
                    if (!_isCutter)
                        System.Threading.Thread.Sleep(_cutterPause);
                }
            }
            catch (FiscalPrinterException)
            {
                // Lets report errors already raised as FiscalPrinterException through without a
                // second wrapping.
                throw;
            }
            catch (Exception x)
            {
                // The inner exception is kept and its message is added to the prefix text.
                throw new FiscalPrinterException("Ошибка печати отчета! " + x.Message, x);
            }
        }

        /// <summary>
        /// Only ReportType.Z is accepted, and it prints a copy of a Z report.
        /// </summary>
        public void PrintReport(ReportType reportType, int beginNum, int endNum)
        {
            if (!_masterMod) return;
            try
            {
                lock (_sync)
                {
                    // Unlike the first overload, CheckRestaurantNotSendInfo is not called here.
                    ClearInfo();

                    switch (reportType)
                    {
                        case ReportType.Z:
                            {
                                // Only _headersNotFiscal is passed, as ESC/POS headers; no
                                // cashier, cash-desk or footer lines are added.
                                _driverManager.Service.GetZReportCopy(new ZReportCopyReqInfo
                                {
                                    PrintType = PrintType.Commented,
                                    HeadersEscPos = _headersNotFiscal
                                });
                                break;
                            }
                        default:
                            throw new FiscalPrinterException("Отчет не поддерживается!");
                    }

                    if (!_isCutter)
                        System.Threading.Thread.Sleep(_cutterPause);
                }
            }
            catch (FiscalPrinterException)
            {
                throw;
            }
            catch (Exception x)
            {
                throw new FiscalPrinterException("Ошибка печати отчета! " + x.Message, x);
            }
        }

        public void PrintReport(ReportType reportType, DateTime beginDate, DateTime endDate)
        {
            // Throws for every argument, and does so even when master mode is off, because there
            // is no _masterMod check.
            throw new FiscalPrinterException("Отчет не поддерживается!");
        }

        #endregion
    }
}
