/*
 * Resolves the settings a cash point runs with. Load reads the point (SArea) record by ID and
 * settles which cash desk profile to use. It then checks that the profile exists, reads the
 * profile's cash parameters and finally works out the point's currency. Every gateway in one Load
 * shares the single context manager and permission checker built at its start. The constructor
 * only stores IDs, so CurrencyID stays 0 and CashParameters stays null until Load has succeeded.
 */
using System;

using QuaneRen.Globals;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.CommonUnits.Permissions;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DbAccess;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.ProcessingCashDesk.DBAccess;
using QuaneRen.MP2003.ProcessingCashDesk.Entities.Profile;

namespace QuaneRen.MP2003.TSServer.Service
{
    internal sealed class Profile
    {
        private int systemID;
        private int sareaID;
        private int currencyID;
        /// <summary>
        /// Stays null when the constructor got none and Load has not yet filled it.
        /// CashDeskProfileID reads .Value, which throws InvalidOperationException while it is null.
        /// </summary>
        private int? cashDeskProfileID;
        private CashParameters cashParameters;

        public Profile(int systemID, int sareaID, int? cashDeskProfileID)
        {
            this.systemID = systemID;
            this.sareaID = sareaID;
            this.cashDeskProfileID = cashDeskProfileID;
        }
        

        /// <summary>
        /// Загружает данные профиля
        /// </summary>
        public void Load()
        {
            try
            {
                DbDataProvider dataProvider = new DbDataProvider();
                DbPrimaryKeyHolder primaryKeyHolder = new DbPrimaryKeyHolder(null);
                DbContextManager contextManager = new DbContextManager(dataProvider, primaryKeyHolder);

                AllowAllPermissionChecker permissionChecker = new AllowAllPermissionChecker();

                SAreaGateway sareaGateway = new SAreaGateway(contextManager, permissionChecker);
                SArea sarea = sareaGateway.Load(sareaID);
                if (sarea == null)
                {
                    throw new TSException(String.Format(CultureStrings.SAreaNotFound, sareaID));
                }

                // A profile ID passed to the constructor overrides the point's default, and the
                // point's CashProfileID is used only when none was given.
                if (!cashDeskProfileID.HasValue)
                {
                    cashDeskProfileID = sarea.CashProfileID;
                }

                CashProfileGateway cashProfileGateway = new CashProfileGateway(contextManager, permissionChecker);
                CashProfile cashProfile = cashProfileGateway.LoadByID(cashDeskProfileID.Value);
                if (cashProfile == null)
                {
                    throw new TSException(String.Format(CultureStrings.CashDeskProfileNotFound, cashDeskProfileID));
                }

                CashParametersGateway cashParametersGateway = new CashParametersGateway(contextManager, permissionChecker);
                cashParameters = cashParametersGateway.Load(cashDeskProfileID.Value);

                // Currency is resolved last, after the profile is known to exist, so a missing
                // profile is reported before any firm or loyalty club lookup.
                currencyID = LoadCurrency(sarea, contextManager, permissionChecker);
            }
            catch (Exception ex)
            {
                Log.Write(ex, MPLogInfoHolder.GetLogInfo(LogEventCodes.TSServer.ProfileSettingsLoadingError));
                // Every failure is rewrapped here, including the not-found TSExceptions thrown
                // above. Callers see one profile-load error, with the specific cause, such as a
                // missing point, kept as the inner exception.
                throw new TSException(CultureStrings.ProfileLoadError, ex);
            }
        }


        public int SystemID
        {
            get { return systemID; }
        }


        public int SareaID
        {
            get { return sareaID; }
        }

        public int CurrencyID
        {
            get { return currencyID; }
        }

        public int CashDeskProfileID
        {
            get { return cashDeskProfileID.Value; }
        }

        public CashParameters CashParameters
        {
            get { return cashParameters; }
        }


        /// <summary>
        /// Возвращает ID валюты, используемой на точке
        /// </summary>
        /// <param name="sarea">SArea точки</param>
        /// <param name="contextManager">контекст</param>
        /// <param name="permissionChecker">права на чтение данных</param>
        /// <returns>ID валюты, используемой на точке</returns>
        private static int LoadCurrency(SArea sarea, IDbContextManager contextManager, IPermissionChecker permissionChecker)
        {
            // Falls back through three sources, and the first non-null one wins: the point's
            // currency, then its firm's, then the firm's loyalty club's. Example: the point and
            // the firm both have a null CurrencyID and firm.LoyaltyClubID is 5, so club 5 is
            // loaded and its CurrencyID is returned.
            if (sarea.CurrencyID != null)
            {
                return sarea.CurrencyID.Value;
            }

            FirmGateway firmGateway = new FirmGateway(contextManager, permissionChecker);
            Firm firm = firmGateway.Load(sarea.FirmID);
            if (firm == null)
            {
                throw new TSException(String.Format(CultureStrings.FirmNotFound, sarea.FirmID));
            }
            if (firm.CurrencyID != null)
            {
                return firm.CurrencyID.Value;
            }

            // A firm with neither a currency nor a loyalty club leaves no source to fall back on,
            // so this is an error rather than a default.
            if (firm.LoyaltyClubID == null)
            {
                throw new TSException(String.Format(CultureStrings.FirmCurrencyAndLoyaltyEmpty, firm.FirmName));
            }

            LoyaltyClubGateway loyaltyClubGateway = new LoyaltyClubGateway(contextManager, permissionChecker);
            LoyaltyClub loyaltyClub = loyaltyClubGateway.Load(firm.LoyaltyClubID.Value);
            if (loyaltyClub == null)
            {
                throw new TSException(String.Format(CultureStrings.LoyaltyClubNotFound, firm.LoyaltyClubID));
            }

            return loyaltyClub.CurrencyID;
        }
    }
}
