using System;
using System.Collections;
using System.Collections.Generic;

using QuaneRen.Globals;

using QuaneRen.Globals.Units;

using QuaneRen.MP2003.ProcessingCashDesk.Entities.Domain;

using QuaneRen.MP2003.ProcessingCashDesk.Gateways;

using QuaneRen.Devices.Printers;


using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Gateways;

using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.CashDesk;

using QuaneRen.MP2003.CommonUnits.SessionManagement;

using QuaneRen.MP2003.CashDesk.CashDeskSys;

using QuaneRen.MP2003.ProcessingCashDesk.DeviceManagement;
using PrintManager = QuaneRen.MP2003.ProcessingCashDesk.DeviceManagement.PrintManager;
using QuaneRen.MP2003.ProcessingCashDesk.SessionManagement;

using QuaneRen.MP2003.ProcessingCashDesk.Services;
using QuaneRen.MP2003.ProcessingCashDesk.WorkDayManagement;

using QuaneRen.MP2003.ProcessingCashDesk.Service;
using QuaneRen.MP2003.ProcessingCashDesk.Exceptions;

using QuaneRen.MP2003.CommonUnits.ControllerManagement;
using QuaneRen.MP2003.CommonUnits.Permissions;

namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.WorkDayManagement
{
    /// <summary>
    /// Controller for work shift and session opening and closing procedures.
    /// </summary>
    public class WorkDayController : CommonController
    {
        /// <summary>
        /// Handles every cash in and cash out this controller performs, including the automatic
        /// ones run while closing a session or day.
        /// </summary>
        private CashIOController cashIOController;

        /// <summary>
        /// Controller constructor.
        /// </summary>
        public WorkDayController(ISession session)
            : base(session)
        {
            cashIOController = new CashIOController(session);
        }

        /// <summary>
        /// Ends work day.
        /// </summary>
        public void EndWorkDay()
        {
            // The same table is carried through the begin, fail and success events, so the fail
            // event gets the denial message added to the payload the begin event already had.
            Hashtable hashtable = new Hashtable();
            hashtable.Add(CashDeskEventInfo.Cashier, SessionManager.Instance.CurrentSession.Cashier);
            EventCenter.SendEvent(CashDeskEvents.BeginEndWorkDay, hashtable);

            // The permission check runs after the begin event, so listeners always see a begin
            // event, even when the attempt is refused.
            if (!Session.PermissionChecker.Check(CashDeskPermissions.GetPermission(CashierPermissions.EndWorkDay)))
            {
                hashtable.Add(CashDeskEventInfo.Message, CultureStrings.LogPermissionsDenied);
                EventCenter.SendEvent(CashDeskEvents.FailEndWorkDay, hashtable);

                return;
            }

            // CloseWorkDay can return early when the user declines to close the open session;
            // SuccessEndWorkDay is still sent in that case.
            CloseWorkDay();

            EventCenter.SendEvent(CashDeskEvents.SuccessEndWorkDay, hashtable);
        }

        /// <summary>
        /// Ends Session.
        /// </summary>
        public void EndSession()
        {
            Hashtable hashtable = new Hashtable();
            hashtable.Add(CashDeskEventInfo.Cashier, SessionManager.Instance.CurrentSession.Cashier);
            EventCenter.SendEvent(CashDeskEvents.BeginEndSession, hashtable);

            if (!Session.PermissionChecker.Check(CashDeskPermissions.GetPermission(CashierPermissions.EndSession)))
            {
                hashtable.Add(CashDeskEventInfo.Message, CultureStrings.LogPermissionsDenied);
                EventCenter.SendEvent(CashDeskEvents.FailEndSession, hashtable);

                return;
            }
            // The session is closed under a wait screen; the success event follows, and if
            // CloseSession throws, the exception leaves this method before the success event is
            // sent.
            Presenter.ShowWait(CultureStrings.SessionClosing, delegate()
            {
                 CloseSession();
            });

            EventCenter.SendEvent(CashDeskEvents.SuccessEndSession, hashtable);
        }

        /// <summary>
        /// Begins Session.
        /// </summary>
        public void BeginSession()
        {
            Hashtable hashtable = new Hashtable();
            hashtable.Add(CashDeskEventInfo.Cashier, SessionManager.Instance.CurrentSession.Cashier);
            EventCenter.SendEvent(CashDeskEvents.BeginBeginSession, hashtable);

            // The licence warning is shown before login, so it appears even to a cashier who is
            // then refused the permission.
            ShowEndLic();

            // Login comes before the permission check, so the check applies to whoever has just
            // logged in; the Cashier in the event table was read before login.
            ApplicationConroller.Login();

            if (!Session.PermissionChecker.Check(CashDeskPermissions.GetPermission(CashierPermissions.BeginSession)))
            {
                hashtable.Add(CashDeskEventInfo.Message, CultureStrings.LogPermissionsDenied);
                EventCenter.SendEvent(CashDeskEvents.FailBeginSession, hashtable);

                return;
            }

            Presenter.ShowWait(string.Empty,
                delegate()
                {
                    // A day is opened only when none is open; otherwise only a new session is
                    // opened inside the day already running.
                    bool needOpenWorkDay = !WorkDayManager.GetUniqueInstance().IsWorkDayOpen;
                    // OpenWorkDay always returns zero, so OpenSession may still ask for a cash-in
                    // amount when the profile requires it.
                    Money cashInSum = new Money(0);

                    if (needOpenWorkDay)
                    {
                        Presenter.SetWaitText(CultureStrings.WorkDayOpening);
                        cashInSum = OpenWorkDay();
                    }

                    Presenter.SetWaitText(CultureStrings.SessionOpening);
                    OpenSession(cashInSum);
                }
            );

            EventCenter.SendEvent(CashDeskEvents.SuccessBeginSession, hashtable);
        }

        /// <summary>
        /// Loads work day to singleton manager.
        /// </summary>
        public void LoadWorkDay()
        {
            WorkDayManager workDayManager = WorkDayManager.GetUniqueInstance();
            WorkDay wd = Session.GetGateway<IWorkDayGateway>().LoadLast();

            // A closed or missing last day leaves the manager empty, so the next BeginSession
            // opens a new day.
            if (wd == null || wd.IsClosed) return;

            workDayManager.WorkDay = wd;

            Sess session = Session.GetGateway<ISessGateway>().LoadLast(wd);

            // A session is restored only if it belongs to the open day and is not closed.
            if (session != null && !session.IsClosed)
            {
                workDayManager.Session = session;
            }
        }

        /// <summary>
        /// Checks whether session is open.
        /// </summary>
        /// <returns>True, if session is open.False - otherwise.</returns>
        public bool CheckOpenSession()
        {
            try
            {
                WorkDayManager workDayManager = WorkDayManager.GetUniqueInstance();

                if (!workDayManager.IsSessionOpen)
                {
                    if (MessageService.ShowQuestion(
                        CultureStrings.SessionNotOpenedQuestion))
                    {
                        // After BeginSession, the result reflects whether a session is now open.
                        this.BeginSession();

                        return workDayManager.IsSessionOpen;
                    }
                    else
                    {
                        return false;
                    }
                }

                return true;
            }
            catch (Exception exception)
            {
                MessageService.ShowAndLogException(exception);

                return false;
            }
        }

        /// <summary>
        /// Closes session.
        /// </summary>
        private void CloseSession()
        {
            WorkDayManager workDayManager = WorkDayManager.GetUniqueInstance();

            if (!workDayManager.IsSessionOpen)
            {
                throw new MPControllerException(CultureStrings.SessionNotOpened);
            }

            try
            {
                // These steps run in a fixed order: an optional cash-out dialog, then an automatic
                // cash out of what the printer still reports, then an X report.
                if (this.Profile.Parameters[CashPvg.UseCashOut])
                {
                    ShowCashIO(CashIOMode.CashOut | CashIOMode.Cancel | CashIOMode.UseCashSum, true);
                }

                if (this.Profile.Parameters[CashPvg.CashInAutoInSessOn])
                {
                    // The drawer sum is read again after the cash-out dialog, so only what is left
                    // after it is withdrawn.
                    Money totalSum = this.SumInCashBox;

                    if (totalSum != new Money(0))
                    {
                        CashIO(totalSum, false, true);
                    }
                }

                if (this.Profile.Parameters[CashPvg.XReportTurnOn])
                {
                    Presenter.SetWaitText(CultureStrings.PrintXReport);
                    DeviceManager.PrintManager.PrintXReport();
                }
            }
            catch (Session24HoursException exception)
            {
                Log.Write(exception, this);
            }

            Cashier cashier = SessionManager.Instance.CurrentSession.Cashier;

            // The session is closed with two zero amounts.
            SessEnd sessEnd = workDayManager.Session.Close(cashier, new Money(0), new Money(0));

            Session.GetGateway<ISessEndGateway>().Save(sessEnd);

            // Clearing the session makes IsSessionOpen false, which CloseWorkDay and OpenSession
            // depend on.
            workDayManager.Session = null;
        }

        /// <summary>
        /// Closes work day.
        /// </summary>
        private void CloseWorkDay()
        {
            WorkDayManager workDayManager = WorkDayManager.GetUniqueInstance();

            if (!workDayManager.IsWorkDayOpen)
            {
                throw new MPControllerException(CultureStrings.WorkDayNotOpened);
            }

            try
            {
                if (workDayManager.IsSessionOpen)
                {
                    // Declining the warning returns before any cash out, Z report or day close.
                    if (!MessageService.ShowWarningConfirm(CultureStrings.CloseSessBeforeCloseWorkDay))
                    {
                        return;
                    }

                    Presenter.ShowWait(CultureStrings.SessionClosing, delegate()
                    {
                         CloseSession();
                    });
                }

                // Снятие наличных из кассового ящика на день закрытия.
                if (!Profile.Parameters[CashPvg.CashOutAutoOutNotOnDayClose])
                {
                    Money totalSum = this.SumInCashBox;

                    if (totalSum != new Money(0))
                    {
                        CashIO(totalSum, false, false);
                    }
                }

                // Z-отчет
                PrintZReport(workDayManager.WorkDay);
            }
            catch (Session24HoursException exception)
            {
                Log.Write(exception, this);
                // Z-отчет
                PrintZReport(workDayManager.WorkDay);
            }

            // The day record is closed and saved only after the Z report has been printed and its
            // record saved.
            Presenter.ShowWait(CultureStrings.WorkDayClosing, delegate()
            {
                 Cashier cashier = SessionManager.Instance.CurrentSession.Cashier;
                 // Закрытие дня
                 WorkDayEnd workDayEnd = workDayManager.WorkDay.Close(cashier);

                 Session.GetGateway<IWorkDayEndGateway>().Save(workDayEnd);

                 // Clearing the day lets the next BeginSession open a new one.
                 workDayManager.WorkDay = null;
            });
        }

        /// <summary>
        /// Opens session.
        /// </summary>
        /// <param name="cashInSum">Cash in sum</param>
        private void OpenSession(Money cashInSum)
        {
            WorkDayManager workDayManager = WorkDayManager.GetUniqueInstance();
            Cashier cashier = SessionManager.Instance.CurrentSession.Cashier;

            if (!workDayManager.IsWorkDayOpen)
            {
                throw new MPControllerException(CultureStrings.WorkDayNotOpened);
            }

            if (workDayManager.IsSessionOpen)
            {
                throw new MPControllerException(CultureStrings.SessionAlreadyOpened);
            }

            // The new session is created first but is only saved and registered at the end; if any
            // step before that throws, the manager state is left unchanged.
            Sess session = GetGateway<ISessGateway>().CreateNew(workDayManager.WorkDay);

            DeviceManager.PrintManager.SetCashierName(cashier.Name);

            // When the profile requires cash in and none has come from day opening, the cashier
            // must enter a non-zero amount or the session is refused.
            if (this.Profile.Parameters[CashPvg.CashInAutoInSessOff] && cashInSum == new Money(0))
            {
                cashInSum = this.ShowCashIO(CashIOMode.CashIn, false);

                if (cashInSum == new Money(0))
                {
                    throw new MPControllerException(CultureStrings.SessionNotOpenCashIn);
                }
            }

            session.SessionStart = DateTime.Now;
            session.SessCashIn = cashInSum;
            // The initial sum is always stored as zero; the entered amount goes to SessCashIn.
            session.SessCashInit = new Money(0);
            session.CashierID = cashier.Id;

            GetGateway<ISessGateway>().Save(session);

            workDayManager.Session = session;
        }

        /// <summary>
        /// Opens work day.
        /// </summary>
        /// <returns>Sum cash in.</returns>
        private Money OpenWorkDay()
        {
            WorkDayManager workDayManager = WorkDayManager.GetUniqueInstance();
            Cashier cashier = SessionManager.Instance.CurrentSession.Cashier;

            if (workDayManager.IsWorkDayOpen)
            {
                throw new MPControllerException(CultureStrings.WorkDayAlreadyOpened);
            }

            // Синхронизация времени
            SynchronizationPrinterTime();
            // Синхронизация ставок налогов.
            SynchronizationPrinterTax();
            // Открытие дня
            DeviceManager.PrintManager.OpenWorkDay();

            if (this.Profile.Parameters[CashPvg.NullRecTurnOn])
            {
                Presenter.SetWaitText(CultureStrings.PrintNullRecBeginWorkDay);

                // GetIntParameter can be null, as shown by the ?? below; in this loop a null count
                // compares false, so no zero receipts are printed.
                for (int i = 0; i < this.Profile.Parameters.GetIntParameter(CashPvg.NullRecCount); i++)
                {
                    DeviceManager.PrintManager.PrintNullRec();
                }
            }

            Money cashInSum = new Money(0);

            Presenter.SetWaitText(CultureStrings.WorkDayOpening);
            workDayManager.WorkDay = WorkDayService.OpenWorkDay(this.Profile.CashDeskId,
                this.Profile.SareaId, cashier.Id, 
                Session.GetGateway<IWorkDayGateway>(),
                Session.GetGateway<ICashReqGateway>(),
                Session.GetGateway<IRPArtDirGateway>());

            Presenter.SetWaitText(CultureStrings.CleanDataBase);
            // Old data is removed once per day opening; when the parameter is not set, 5 days of
            // data are kept.
            DataBaseService.GetUniqueInstance().CleanDataBase(
                Profile.Parameters.GetIntParameter(CashPvg.NDayClearBase) ?? 5); // Очистка базы

            return cashInSum;
        }

        /// <summary>
        /// Synchronization printer payment types with Data Base.
        /// </summary>
        private void SynchronizationPaymentTypes()
        {
            try
            {
                DeviceManager.PrintManager.SynchronizationPaymentTypes(DeviceManager.PrintManager.PrimaryPrinter);
            }
            catch (Exception exception)
            {
                Log.Write(exception, this);

                MessageService.ShowError(exception.Message);
            }
        }

        /// <summary>
        /// Синхронизация ставок налогов.
        /// </summary>
        private void SynchronizationPrinterTax()
        {
            Presenter.SetWaitText(CultureStrings.SynchronizationPrinterTax);

            Hashtable printerTaxGrp = new Hashtable();
            Hashtable workTaxGrp = new Hashtable();
            Hashtable hashtable = new Hashtable();

            try
            {
                if (!Profile.Parameters[CashPvg.TaxSyncOn])
                {
                    return;
                }

                if (!DeviceManager.PrintManager.GetPrinterFeatures(PrintManager.PrinterType.PrimaryPrinter).SetTaxes)
                {
                    return;
                }

                printerTaxGrp = DeviceManager.PrintManager.Taxes;
                workTaxGrp = LoadTaxesFromDataBase();

                bool needSync = false;

                foreach (DictionaryEntry entry in workTaxGrp)
                {
                    // The Null group is left out of the comparison, so differences in it alone
                    // never prompt a synchronisation.
                    if ((TaxGrp)entry.Key != TaxGrp.Null)
                    {
                        // Only groups in the database are compared; printer groups that are absent
                        // from the database do not trigger a synchronisation.
                        if (!printerTaxGrp.Contains(entry.Key)
                            || ((PrinterTaxGrp)printerTaxGrp[entry.Key]) != ((PrinterTaxGrp)entry.Value))
                        {
                            needSync = true;
                            break;
                        }
                    }
                }

                // The user is asked before the permission check, so a refused cashier can still be
                // prompted.
                if (!needSync || !MessageService.ShowQuestion(CultureStrings.NeedSynchronizationPrinterTax))
                {
                    return;
                }

                hashtable.Add(CashDeskEventInfo.PrinterTaxGrp, printerTaxGrp);
                hashtable.Add(CashDeskEventInfo.WorkTaxGrp, workTaxGrp);

                EventCenter.SendEvent(CashDeskEvents.BeginSynchronizationPrinterTax, hashtable);

                if (!Session.PermissionChecker.Check(CashDeskPermissions.GetPermission(CashierPermissions.SyncTax)))
                {
                    hashtable.Add(CashDeskEventInfo.Message, CultureStrings.LogPermissionsDenied);
                    EventCenter.SendEvent(CashDeskEvents.FailSynchronizationPrinterTax, hashtable);

                    return;
                }
    
                DeviceManager.PrintManager.Taxes = workTaxGrp;
                EventCenter.SendEvent(CashDeskEvents.SuccessSynchronizationPrinterTax, hashtable);
            }
            catch (Exception exception)
            {
                Log.Write(exception, this);

                hashtable.Add(CashDeskEventInfo.Message, exception.Message);
                EventCenter.SendEvent(CashDeskEvents.FailSynchronizationPrinterTax, hashtable);

                MessageService.ShowError(exception.Message);
            }
        }

        /// <summary>
        /// Loads taxes from data base.
        /// </summary>
        /// <returns>Array of taxes</returns>
        private Hashtable LoadTaxesFromDataBase()
        {
            Hashtable taxes = new Hashtable();

            TaxGroup[] taxGroups = GetGateway<ITaxGroupGateway>().LoadAll();

            foreach (TaxGroup taxGroup in taxGroups)
            {
                // An unknown group id stops the load with an exception; the caller's catch turns
                // it into a failed synchronisation.
                if (!Enum.IsDefined(typeof(TaxGrp), taxGroup.TaxGroupID))
                {
                    throw new MPControllerException(CultureStrings.CorruptTaxGrpId);
                }

                TaxGrp taxGrpId = (TaxGrp)taxGroup.TaxGroupID;
                List<Percent> ldecTaxRates = new List<Percent>();

                ldecTaxRates.Clear();

                foreach (Tax tax in taxGroup.Taxes)
                {
                    ldecTaxRates.Add(tax.TaxRate);
                }

                PrinterTaxGrp pptgPrinterTaxGrp = new PrinterTaxGrp(
                        (PrinterTaxGrp.TaxType)taxGroup.TaxGroupType, taxGroup.TaxGroupRate, ldecTaxRates.ToArray());

                taxes.Add(taxGrpId, pptgPrinterTaxGrp);
            }

            return taxes;
        }

        private void SynchronizationPrinterTime()
        {
            Presenter.SetWaitText(CultureStrings.SynchronizationPrinterTime);

            if (!Profile.Parameters[CashPvg.TimeSyncOn])
            {
                return;
            }

            Hashtable hashtable = new Hashtable();

            try
            {
                DateTime printerTime = DeviceManager.PrintManager.PrinterTime;
                DateTime now = DateTime.Now;

                // A drift of less than 60 seconds in either direction is tolerated. For example, a
                // printer at 10:00:30 against a system time of 10:01:20 differs by 50 s and is
                // left alone.
                if (Math.Abs((now - printerTime).TotalSeconds) < 60)
                {
                    return;
                }

                if (!MessageService.ShowQuestion(CultureStrings.NeedSynchronizationPrinterTime))
                {
                    return;
                }

                hashtable.Add(CashDeskEventInfo.PrinterTime, printerTime);
                hashtable.Add(CashDeskEventInfo.SystemTime, now);

                EventCenter.SendEvent(CashDeskEvents.BeginSynchronizationTime, hashtable);

                if (!Session.PermissionChecker.Check(CashDeskPermissions.GetPermission(CashierPermissions.SyncTime)))
                {
                    hashtable.Add(CashDeskEventInfo.Message, CultureStrings.LogPermissionsDenied);
                    EventCenter.SendEvent(CashDeskEvents.FailSynchronizationTime, hashtable);

                    return;
                }

                // The time is read again here, so the time spent waiting on the question is not
                // written to the printer.
                DeviceManager.PrintManager.PrinterTime = DateTime.Now;
                EventCenter.SendEvent(CashDeskEvents.SuccessSynchronizationTime, hashtable);
            }
            catch (Exception exception)
            {
                Log.Write(exception, this);

                hashtable.Add(CashDeskEventInfo.Message, exception.Message);
                EventCenter.SendEvent(CashDeskEvents.FailSynchronizationTime, hashtable);

                MessageService.ShowError(exception.Message);
            }
        }

        private void ShowEndLic()
        {
            int days = EndLicDay;

            // A value of zero or less means the licence has expired; a warning with the day count
            // is shown from 10 days before expiry.
            if (days <= 0)
            {
                MessageService.ShowWarning(CultureStrings.EndLic);
            }
            else if (days <= 10)
            {
                MessageService.ShowWarning(string.Format(CultureStrings.EndLic2, days));
            }
        }

        private int EndLicDay
        {
            get
            {
                string endDateString = this.GetGateway<IDataSyncClntGateway>().Load(SyncConst.DataSyncClients.LicExpiredDate);

                if (!string.IsNullOrEmpty(endDateString))
                {
                    try
                    {
                        DateTime endDate = DateTimeHelper.LogToDate(endDateString);
                        TimeSpan delta = endDate - DateTime.Now;

                        // The fraction is cut off and one is added, so the last day counts as 1.
                        // For example, 2.4 days left gives 3, and 0.5 gives 1.
                        return (int)delta.TotalDays + 1;
                    }
                    catch (Exception exception)
                    {
                        Log.Write(exception, this);
                    }
                }

                // A missing or unreadable date gives int.MaxValue, so no warning is shown.
                return int.MaxValue;
            }
        }

        /// <summary>
        /// Makes and prints Z-report.
        /// </summary>
        /// <param name="workDay">Work day</param>
        private void PrintZReport(WorkDay workDay)
        {
            Presenter.SetWaitText(CultureStrings.PrintZReport);

            ZRep zRep = GetGateway<IZRepGateway>().GreateNew(workDay);
            Cashier cashier = SessionManager.Instance.CurrentSession.Cashier;

            zRep.CashierID = cashier.Id;
            // The fiscal number and serial are read before the report is printed, so they belong
            // to this Z report.
            zRep.ZRepFiscNum = DeviceManager.PrintManager.NextZRepNum;
            zRep.ZRepFPSN = DeviceManager.PrintManager.SerialNum.Trim();

            // Each read from the printer is guarded separately, so a 24-hour session error leaves
            // that field unset without stopping the report; the time falls back to system time.
            try
            {
                zRep.ZRepSales = DeviceManager.PrintManager.SalesSumByTax;
            }
            catch (Session24HoursException exception)
            {
                Log.Write(exception, this);
            }

            try
            {
                zRep.ZRepRefs = DeviceManager.PrintManager.RefundSumByTax;
            }
            catch (Session24HoursException exception)
            {
                Log.Write(exception, this);
            }

            try
            {
                zRep.ZRepTime = DeviceManager.PrintManager.PrinterTime;
            }
            catch (Session24HoursException exception)
            {
                Log.Write(exception, this);
                zRep.ZRepTime = DateTime.Now;
            }

            // The record is saved only after the printer has printed, so a failed print leaves no
            // Z record.
            DeviceManager.PrintManager.PrintZReport();

            GetGateway<IZRepGateway>().Save(zRep);
        }

        /// <summary>
        /// Cash in or cash out.
        /// </summary>
        /// <param name="sum">Sum</param>
        /// <param name="cashIn">True - cash in.False - cash out.</param>
        /// <param name="saveToDb">True - save to DB.</param>
        private void CashIO(Money sum, bool cashIn, bool saveToDb)
        {
            Presenter.SetWaitText(cashIn ? CultureStrings.CashIn : CultureStrings.CashOut);

            // Cash in and cash out differ here only in the wait text; the same fixed flags and
            // null are always passed, and saveToDb is not used.
            cashIOController.CashIO(sum, false, false, null);
        }

        /// <summary>
        /// Shows cash io.
        /// </summary>
        /// <param name="cashIOMode">Cash Io mode</param>
        /// <param name="saveToDb">Save to DB</param>
        /// <returns>Result sum</returns>
        private Money ShowCashIO(CashIOMode cashIOMode, bool saveToDb)
        {
            // The wait screen is hidden during the modal dialog and then shown again with its
            // earlier text.
            Presenter.HideWait();

            Money result = cashIOController.ShowModal(cashIOMode, saveToDb);

            Presenter.ShowWaitAsync(Presenter.WaitText);

            return result;
        }

        private Money SumInCashBox
        {
            get
            {
                return DeviceManager.PrintManager.CashSum;
            }
        }
    }
}
