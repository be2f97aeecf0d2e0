/*
 * Runs a kiosk server that answers barcode scans from kiosk stations with text for their displays,
 * and ties its life to the host service. Start opens a guest session to read the host station id,
 * opens the database, loads settings (a cash profile is required) and takes the kiosk server from
 * them. It then attaches the event handlers and opens the server. On each scan, the handler maps
 * the station to its sale area and first tries a goods lookup through a temporary receipt. If that
 * finds nothing, it tries a discount-card lookup. Replies are rows separated by '\r' and cut to
 * the kiosk's column and line counts. Stop undoes Start, a server shutdown is passed on to
 * EndService subscribers, and startStopGuard serialises Start and Stop.
 */
using System;
using QuaneRen.Globals;
using QuaneRen.Globals.Threads;
using QuaneRen.Globals.Units;
using QuaneRen.Devices;
using QuaneRen.Devices.Kiosks;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Documents.Services;
using QuaneRen.MP2003.Documents.Domain;
using QuaneRen.MP2003.Wrappers;

namespace QuaneRen.MP2003.MobileDataServer.Service.iCheck
{
	using CashDesk = QuaneRen.MP2003.Globals.CashDesk;

	/// <summary>
	/// менеджер управляет жизнью сервиса
	/// </summary>
	sealed class ServiceManager : IRunableService
	{	
		/// <summary>
		/// One database mediator per instance, opened by each Start and closed by Stop or by a
		/// failed Start, so it is reused across restart cycles.
		/// </summary>
		private MPBaseMediator dataBase = new MPBaseMediator();
		/// <summary>
		/// Held by Start and Stop so the IsRunning check and the open or close steps of one call
		/// cannot interleave with another.
		/// </summary>
		private object startStopGuard = new object();

		/// <summary>
		/// Private, so the only instance comes from GetUniqueInstance.
		/// </summary>
		private ServiceManager()
		{
		}

		/// <summary>
		/// An explicit static constructor makes the static fields kioskServiceMgr and guard
		/// initialise just before the class is first used.
		/// </summary>
		static ServiceManager()
		{
		}
		
		/// <summary>
		/// получить ссылку на единственный экземпляр класса менеджера
		/// </summary>
		internal static ServiceManager GetUniqueInstance()
		{
			// Locking the static guard makes concurrent first callers share one instance: the
			// first one creates it and later ones get the cached reference.
			lock (guard)
			{
                if (kioskServiceMgr == null)
                {
                    kioskServiceMgr = new ServiceManager();
                }

                return kioskServiceMgr;
			}
		}

        /// <summary>
        /// запустить службу
        /// </summary>
        public void Start()
        {
            // Declared outside the try so the finally block can close it whether setup succeeds or
            // throws.
            Session session = null;

            lock (startStopGuard)
            {
                // Starting twice is an error, while Stop on a stopped service just returns.
                if (IsRunning)
                {
                    throw new DeviceException(CultureStrings.ServiceAlreadyRunning);
                }

                try
                {
                    // The guest session is used only to read the station id and is closed in the
                    // finally block.
                    session = ManagementService.GetUniqueInstance().OpenGuestSession(true);
                    // Kept for FindGoodInfo, which passes it to every temporary receipt.
                    hostStationId = session.EnviromentSettings.SystemID;
                    dataBase.Open(null, false, false);
                    settingsMain = new SettingsMain(dataBase);
                    settingsMain.Load();

                    // FindGoodInfo reads CashProfileID.Value on every scan, so startup is refused
                    // without a profile instead of failing on each scan.
                    if (!settingsMain.CashProfileID.HasValue)
                    {
                        throw new MPException(CultureStrings.CashProfileNotSelected);
                    }

                    // kioskServer is assigned only here, and IsRunning depends on it.
                    kioskServer = settingsMain.KioskServer;
                }
                catch (System.Exception exp)
                {
                    // The setup error is logged and the database is closed. Then the bare throw
                    // passes the original exception on with its stack trace.
                    Log.Write(exp, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.Error));
                    if (dataBase != null)
                    {
                        dataBase.Close();
                    }

                    throw;
                }
                finally
                {
                    if (session != null)
                    {
                        session.Close();
                    }
                }

                try
                {
                    // Handlers are attached before Open so they are in place once the server is
                    // running.
                    SubscribeKioskServerEvents();
                    kioskServer.Open(new Port(PortType.Tcp, settingsMain.ServerPort, "127.0.0.1"));
                    Log.Write(CultureStrings.ServerStarted, Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.Informational));
                }
                catch (System.Exception exp)
                {
                    // If the server fails to open, the database is closed and the handlers are
                    // removed before rethrowing, leaving the manager ready for another Start.
                    Log.Write(exp, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.Error));
                    if (dataBase != null)
                    {
                        dataBase.Close();
                    }

                    // If a later Start gets the same server object, this keeps the handlers from
                    // being attached to it twice.
                    UnsubscribeKioskServerEvents();
                    throw;
                }
            }
        }

        /// <summary>
        /// остановить службу
        /// </summary>
        public void Stop()
        {
            lock (startStopGuard)
            {
                // Stop on a service that is not running does nothing.
                if (!IsRunning)
                {
                    return;
                }

                // Teardown runs in the reverse order of Start: server, then handlers, then
                // database.
                kioskServer.Close();
                UnsubscribeKioskServerEvents();
                if (dataBase != null)
                {
                    dataBase.Close();
                }
            }
        }
        
        /// <summary>
        /// запущена ли служба
        /// </summary>
		public bool IsRunning
		{
			get
            {
                // True only after Start has assigned a server and that server reports itself open.
                // Both Start and Stop rely on this check.
                return kioskServer != null && kioskServer.IsOpened;
            }
		}

        /// <summary>
        /// Forwards subscriptions to the private serviceEndEvent, which OnServerShutdown raises.
        /// </summary>
        public event EventHandler<SafeThread.EndEventArgs> EndService
        {
            add
            {
                serviceEndEvent += value;
            }
            remove
            {
                serviceEndEvent -= value;
            }
        }

        private void SubscribeKioskServerEvents()
        {
            kioskServer.ServerShutdown += new EventHandler<KioskServerShutdownEventArgs>(OnServerShutdown);
            kioskServer.Connected += new EventHandler<KioskConnectedEventArgs>(OnKioskConnected);
            kioskServer.Disconnected += new EventHandler<KioskDisconnectedEventArgs>(OnKioskDisconnected);
            kioskServer.Scanned += new EventHandler<KioskScannedEventArgs>(OnKioskScanned);
            kioskServer.Error += new EventHandler<KioskErrorEventArgs>(OnServerError);
        }

        private void UnsubscribeKioskServerEvents()
        {
            // Removing a newly created delegate works because delegate removal matches on target
            // object and method, not on the delegate instance.
            kioskServer.ServerShutdown -= new EventHandler<KioskServerShutdownEventArgs>(OnServerShutdown);
            kioskServer.Connected -= new EventHandler<KioskConnectedEventArgs>(OnKioskConnected);
            kioskServer.Disconnected -= new EventHandler<KioskDisconnectedEventArgs>(OnKioskDisconnected);
            kioskServer.Scanned -= new EventHandler<KioskScannedEventArgs>(OnKioskScanned);
            kioskServer.Error -= new EventHandler<KioskErrorEventArgs>(OnServerError);
        }
    
        private void OnKioskConnected(object sender, KioskConnectedEventArgs args)
        {
            // Connections are logged at Information level and disconnections at Detail level.
            string szLog = String.Format(CultureStrings.KioskConnected, args.StationID);
            Log.Write(szLog, Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.Informational));
        }

        private void OnKioskDisconnected(object sender, KioskDisconnectedEventArgs args)
        {
            string szLog = String.Format(CultureStrings.KioskDisconnected, args.StationID);
            Log.Write(szLog, Log.MessageType.Detail, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.Detail));
        }
        
        private void OnServerShutdown(object sender, KioskServerShutdownEventArgs args)
        {
            // Logs one of three messages: an error shutdown with the exception message, an error
            // shutdown with no exception, or a normal stop.
            if (args.IsError)
            {
                if (args.Exception != null)
                {
                    Log.Write(CultureStrings.ServerErrorShutdown + args.Exception.Message, Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.Error));
                }
                else
                {
                    Log.Write(CultureStrings.ServerErrorShutdownUnknown, Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.Error));
                }
            }
            else
            {
                Log.Write(CultureStrings.ServerStopped, Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.Informational));
            }

            // The event field is null when nobody has subscribed. Otherwise the error flag and
            // exception are passed on unchanged.
            if (serviceEndEvent != null)
            {
                serviceEndEvent(this, new SafeThread.EndEventArgs(args.IsError, args.Exception));
            }
        }

        private void OnServerError(object sender, KioskErrorEventArgs args)
        {
            Log.Write(args.Exception, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.Error));
        }

        private void OnKioskScanned(object sender, KioskScannedEventArgs args)
        {
            // The reply is set on the event args before the handler returns. NumColumns and
            // NumLines must be set, because Value on an empty nullable throws, and that happens
            // outside GetBarcodeInfo's error handling.
            args.HostResponse = GetBarcodeInfo(args.StationID, args.Barcode, args.NumColumns.Value, args.NumLines.Value);
        }

        /// <summary>
        /// Each failure is turned into a display string, so the kiosk always gets a reply. The
        /// steps are: station to sale area, then goods lookup, then discount-card lookup, then
        /// InfoNotFound. Any exception gives ServiceErrorResponse.
        /// </summary>
        private string GetBarcodeInfo(string stationID, string barcode, int numColumns, int numLines)
        {
            Session session = null;

            try
            {
                int? deviceSArea = settingsMain.GetDeviceSArea(stationID);

                if (!deviceSArea.HasValue)
                {
                    string szLog = String.Format(CultureStrings.DeviceIsAbsent, stationID);
                    Log.Write(szLog, Log.MessageType.Detail, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.Detail));
                    return CultureStrings.OutOfService;
                }
                else if (deviceSArea.Value == 0)
                {
                    string szLog = String.Format(CultureStrings.DeviceSAreaIsZero, stationID);
                    Log.Write(szLog, Log.MessageType.Detail, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.Detail));
                    return CultureStrings.OutOfService;
                }

                string response = FindGoodInfo(deviceSArea.Value, barcode, numColumns, numLines);

                // FindGoodInfo returns "" only when the barcode matched no goods. Its error text
                // is non-empty, so after an error the card lookup is skipped.
                if (response.Length != 0)
                {
                    return response;
                }

                // The session is opened only when a card lookup is needed, and the finally block
                // closes it.
                session = ManagementService.GetUniqueInstance().OpenGuestSession(true);
                SArea sarea = SArea.FindAlive(deviceSArea.Value, session);

                if (sarea == null)
                {
                    string szLog = String.Format(CultureStrings.SAreaNotFound, deviceSArea.Value);
                    Log.Write(szLog, Log.MessageType.Detail, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.Detail));
                    return CultureStrings.OutOfService;
                }

                response = FindDCardInfo(session, sarea, barcode, numColumns, numLines);

                // An empty card result means no card has this code.
                if (response.Length != 0)
                {
                    return response;
                }
                else
                {
                    return CultureStrings.InfoNotFound;
                }
            }
            catch (System.Exception exp)
            {
                Log.Write(exp, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.Error));
                return CultureStrings.ServiceErrorResponse;
            }
            finally
            {
                if (session != null)
                {
                    session.Close();
                }
            }
        }

        /// <summary>
        /// Looks up the barcode by adding it to a throwaway receipt for the area and cash profile,
        /// then reading back the resulting items. The finally block always cancels the receipt.
        /// Returns "" when nothing matched, a fixed text for several matches, GoodFindError on any
        /// exception, or otherwise rows for the display.
        /// </summary>
        private string FindGoodInfo(int sareaID, string barcode, int numColumns, int numLines)
        {
			SimpleReceipt receipt = null;

			try
			{
                receipt = new SimpleReceipt(0, sareaID, hostStationId, 0, "", 0, SystemType.Intellect, settingsMain.CashProfileID.Value);
				receipt.Open();
				receipt.AddReceiptItem(barcode);
				SimpleReceiptItem[] items = receipt.GetReceiptItems();
				
				if (items.Length == 0)
				{
					return "";
				}
                else if (items.Length > 1)
                {
                    Log.Write(CultureStrings.FoundSeveralPacks, Log.MessageType.Detail, null);
                    return CultureStrings.FoundSeveralPacks;
                }

                Boolean bDetailed = true;
                Quantity quantity = items[0].Quantity;
                // Unit price is derived from the line total. For example, a total of 30.00 for
                // quantity 2 gives a price of 15.00.
                Money price = items[0].TotalCost / quantity;
                Money cost = items[0].TotalCost;

                // Exactly one piece shows only the price. Any other quantity, such as 0.5 of a
                // weight unit, gets the detailed quantity × price = cost label.
                if (quantity.Amount == 1 && quantity.PartialType == QuaneRen.Globals.Units.Quantity.PartialTypes.Piece)
                {
                    bDetailed =  false;
                }

                string response = "";
                string showArticleName = "";
                string priceLabel = CultureStrings.PriceRespondLabel + price.ToString();
                string detailedResponseLabel = String.Format(CultureStrings.SumRespondLabel, quantity.ToString(), price.ToString(), cost.ToString());

                // On a two-line display, row 1 is the short article name (falling back to the full
                // name) cut to numColumns. Row 2 is the price label or the detailed label, which
                // is not cut.
                if (numLines == 2)
                {
                    showArticleName = items[0].ShortArticleName.Trim();

                    if (showArticleName.Length == 0)
                    {
                        showArticleName = items[0].ArticleName.Trim();
                    }

                    if (showArticleName.Length > numColumns)
                    {
                        showArticleName = showArticleName.Substring(0, numColumns);
                    }

                    if (bDetailed)
                    {
                        response = showArticleName + rowsDelimiter + detailedResponseLabel;
                    }
                    else
                    {
                        response = showArticleName + rowsDelimiter + priceLabel;
                    }
                }
                else
                {
                    // One line is kept for the price. Detailed output uses one more line, and
                    // another if its label would wrap. The name may fill the remaining lines. For
                    // example, with numLines 4, numColumns 20 and a 25-character detailed label,
                    // 4-1-1-1 = 1 line is left, so the name is cut to 20 characters.
                    int availLineCounter = numLines - 1;

                    if (bDetailed)
                    {
                        availLineCounter--;

                        if (detailedResponseLabel.Length > numColumns)
                        {
                            availLineCounter--;
                        }
                    }

                    showArticleName = items[0].ArticleName.Trim();

                    // If the budget is 0, the name becomes empty. If it is negative, Substring
                    // throws and the catch returns GoodFindError.
                    if (showArticleName.Length > (availLineCounter * numColumns))
                    {
                        showArticleName = showArticleName.Substring(0, (availLineCounter * numColumns));
                    }

                    if (bDetailed)
                    {
                        // Multi-line detailed output has three rows: name, per-unit price with the
                        // unit name, and the detailed sum.
                        priceLabel = String.Format(CultureStrings.PriceDetailedRespondLabel, items[0].UnitName.Trim(), price.ToString());
                        response = showArticleName + rowsDelimiter + priceLabel + rowsDelimiter + detailedResponseLabel;
                    }
                    else
                    {
                        response = showArticleName + rowsDelimiter + priceLabel;
                    }
                }

				return response;
			}
			catch (System.Exception exp)
			{
                Log.Write(exp, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.Error));
				return CultureStrings.GoodFindError;
			}
			finally
			{
				if (receipt != null)
				{
					// Runs on every exit path, including the early returns.
					receipt.CancelReceipt();
				}
			}
        }

        /// <summary>
        /// Builds card rows from the receipt profile's display flags in a fixed order: client name,
        /// card code, client group, bonus, discount, bonus balance, turnover. Text fields are cut
        /// to numColumns. After each row from the code onward, the method returns once lineCounter
        /// reaches numLines. For example, with numLines 2 and only the name and code flags set, it
        /// returns "name\rcode".
        /// </summary>
        private string FindDCardInfo(Session session, SArea sarea, string barcode, int numColumns, int numLines)
        {
            try
            {
                DCard dCard = DCard.FindByCode(barcode, session);

                if (dCard == null)
                {
                    // "" tells GetBarcodeInfo to answer InfoNotFound.
                    return "";
                }

                // The card view uses ReceiptProfileInfo.ProfileID, not the CashProfileID used for
                // goods.
                CashProfile cashProfile = CashProfile.Load(settingsMain.ReceiptProfileInfo.ProfileID, session);

                if (cashProfile == null)
                {
                    Log.Write(CultureStrings.ProfileNotFound, Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.Detail));
                    // Without a profile, the client name is returned as the whole reply, without
                    // cutting.
                    return dCard.Client.ClientName;
                }

                int lineCounter = 0;
                string discCardInfo = "";

                if (cashProfile.CashProfilePvg.GetBoolParameter(CashDesk.CashPvg.ShowClientName))
                {
                    // The client name is the first row, so no delimiter comes before it.
                    if (numColumns >= dCard.Client.ClientName.Length)
                    {
                        discCardInfo += dCard.Client.ClientName;
                    }
                    else
                    {
                        discCardInfo += dCard.Client.ClientName.Substring(0, numColumns);
                    }

                    lineCounter++;
                }

                if (cashProfile.CashProfilePvg.GetBoolParameter(CashDesk.CashPvg.ShowDCardCode))
                {
                    discCardInfo += rowsDelimiter + barcode;
                    lineCounter++;

                    if (lineCounter == numLines)
                    {
                        return discCardInfo;
                    }
                }

                if (cashProfile.CashProfilePvg.GetBoolParameter(CashDesk.CashPvg.ShowClientGroup))
                {
                    discCardInfo += rowsDelimiter;

                    if (numColumns >= dCard.Client.ClientGrp.ClientGrpName.Length)
                    {
                        discCardInfo += dCard.Client.ClientGrp.ClientGrpName;
                    }
                    else
                    {
                        discCardInfo += dCard.Client.ClientGrp.ClientGrpName.Substring(0, numColumns);
                    }

                    lineCounter++;

                    if (lineCounter == numLines)
                    {
                        return discCardInfo;
                    }
                }

                // A bonus set for the sale area takes priority, with the client group's default as
                // fallback. The bonus row appears only if one of them exists and the flag is set.
                Bonus bonus = dCard.Client.ClientGrp.FindBonus(sarea);

                if (bonus == null)
                {
                    bonus = dCard.Client.ClientGrp.DefaultBonus;
                }

                if (bonus != null && cashProfile.CashProfilePvg.GetBoolParameter(CashDesk.CashPvg.ShowBonusName))
                {
                    discCardInfo += rowsDelimiter;

                    if (numColumns >= bonus.BonusName.Length)
                    {
                        discCardInfo += bonus.BonusName;
                    }
                    else
                    {
                        discCardInfo += bonus.BonusName.Substring(0, numColumns);
                    }

                    lineCounter++;

                    if (lineCounter == numLines)
                    {
                        return discCardInfo;
                    }
                }

                // Discount selection follows the same rules as the bonus: area first, then the
                // group default.
                Disc disc = dCard.Client.ClientGrp.FindDisc(sarea);

                if (disc == null)
                {
                    disc = dCard.Client.ClientGrp.DefaultDisc;
                }

                if (disc != null && cashProfile.CashProfilePvg.GetBoolParameter(CashDesk.CashPvg.ShowDiscName))
                {
                    discCardInfo += rowsDelimiter;

                    if (numColumns >= disc.DiscName.Length)
                    {
                        discCardInfo += disc.DiscName;
                    }
                    else
                    {
                        discCardInfo += disc.DiscName.Substring(0, numColumns);
                    }

                    lineCounter++;

                    if (lineCounter == numLines)
                    {
                        return discCardInfo;
                    }
                }

                // Balances need the firm's loyalty club. Without one, the collected rows are
                // returned, or SAreaNotInLoyaltyClub if none were collected.
                if (sarea.Firm.LoyaltyClub == null && discCardInfo.Length > 0)
                {
                    return discCardInfo;
                }
                else if (sarea.Firm.LoyaltyClub == null && discCardInfo.Length == 0)
                {
                    return CultureStrings.SAreaNotInLoyaltyClub;
                }

                // If the client has no sum record for the club, the balance rows show a bare "0"
                // with no label.
                string turnoverLabel = "0";
                string bonusLabel = "0";
                ClientSum clientSum = dCard.Client.LoadClientSum(sarea.Firm.LoyaltyClub);

                if (clientSum != null)
                {
                    turnoverLabel = CultureStrings.TurnoverLabel + clientSum.Sum.ToString();
                    bonusLabel = CultureStrings.BonusLabel + clientSum.BonusSum.ToString();
                }

                if (cashProfile.CashProfilePvg.GetBoolParameter(CashDesk.CashPvg.ShowBonusBalance))
                {
                    discCardInfo += rowsDelimiter + bonusLabel;
                    lineCounter++;

                    if (lineCounter == numLines)
                    {
                        return discCardInfo;
                    }
                }

                if (cashProfile.CashProfilePvg.GetBoolParameter(CashDesk.CashPvg.ShowDiscSum))
                {
                    discCardInfo += rowsDelimiter + turnoverLabel;
                    lineCounter++;

                    if (lineCounter == numLines)
                    {
                        return discCardInfo;
                    }
                }

                // When all flags leave the reply empty, the client name cut to numColumns is used.
                if (discCardInfo.Length == 0)
                {
                    if (numColumns >= dCard.Client.ClientName.Length)
                    {
                        discCardInfo = dCard.Client.ClientName;
                    }
                    else
                    {
                        discCardInfo = dCard.Client.ClientName.Substring(0, numColumns);
                    }
                }

                return discCardInfo;
            }
            catch (System.Exception exp)
            {
                Log.Write(exp, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.Error));
                // Card errors return DiscFindError, which is non-empty, so GetBarcodeInfo passes
                // it to the kiosk.
                return CultureStrings.DiscFindError;
            }
        }

        /// <summary>
        /// разделитель строк
        /// </summary>
        const char rowsDelimiter = '\r';
		/// <summary>
		/// единственный экземпляр класса	
		/// </summary>
		private static ServiceManager kioskServiceMgr = null;
		/// <summary>
		/// Lock object for GetUniqueInstance, separate from the per-instance startStopGuard.
		/// </summary>
		private static Object guard = new Object();
		/// <summary>
		/// событие завершения работы сервиса
		/// </summary>
        private event EventHandler<SafeThread.EndEventArgs> serviceEndEvent;
        /// <summary>
        /// kiosk-сервер
        /// </summary>
        private IKioskServer kioskServer = null;
        /// <summary>
        /// мейн-настройки
        /// </summary>
        private SettingsMain settingsMain = null;
        /// <summary>
        /// код станции, на которой запущен сервис
        /// </summary>
        private int hostStationId;
    }
}
