/*
 * Loads the cash desk profile from the local and online gateways and installs it as the shared
 * PCashProfile instance, falling back to a profile built in memory when data is missing or cannot
 * be read. Assigning the Profile property also sets the cursor visibility and the explorer-start
 * flag. The settings view edits a clone of the current local profile, taken in Show. The device
 * and subsystem methods change that clone, and SaveProfile writes it through the gateway and then
 * offers a restart or an exit.
 */
using System.Collections.Generic;
using QuaneRen.Devices;
using QuaneRen.Globals;
using QuaneRen.MP2003.CommonUnits.ControllerManagement;
using QuaneRen.MP2003.CommonUnits.SessionManagement;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Gateways;
using QuaneRen.MP2003.ProcessingCashDesk.Entities;
using QuaneRen.MP2003.ProcessingCashDesk.Entities.Profile;
using QuaneRen.MP2003.ProcessingCashDesk.Gateways;
using QuaneRen.MP2003.ProcessingCashDesk.Globals;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.CommonUnits.Permissions;
using QuaneRen.MP2003.CommonUnits.DataAccess;

namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.Profile
{
    /// <summary>
    /// Контроллер профиля кассы.
    /// </summary>
    public class PCashProfileController : GuiController<IPCashProfilePresenter>
    {
        public PCashProfileController( ISession session ) : base( session ) 
        {
        }

        /// <summary>
        /// Профиль кассы.
        /// </summary>
        public PCashProfile Profile
        {
            // Reads the process-wide instance, so whatever any caller installed earlier is
            // returned here, including before LoadProfile runs.
            get { return PCashProfile.UniqueInstance; }
            private set
            {
                // The instance is replaced before the cursor and explorer settings are applied, so
                // the value must be non-null: its Parameters and CurrentLocalProfile are read
                // right after.
                PCashProfile.InitUniqueInstance( value );

                // A true Capture parameter hides the cursor; any other value shows it.
                if ( value.Parameters[ QuaneRen.MP2003.Globals.CashDesk.CashPvg.Capture ] )
                    Presenter.HideCursor();
                else
                    Presenter.ShowCursor();

                LocalCompManagment.StartLikeExplorer = value.CurrentLocalProfile.AsExplorer;
            }
        }

        /// <summary>
        /// Загружает профиль кассы.
        /// </summary>
        /// <exception cref="MPControllerException">В случае ошибки выбрасывает это исключение.
        /// В этом случае профиль по умолчанию будет записан в UniqueInstance</exception>
        public void LoadProfile()
        {
            // The finally block below makes sure some profile is installed even when this method
            // throws.
            try
            {
                LocalProfile[] localProfiles;
                try
                {
                    // Both loads share one handler: a data access failure is logged and rethrown
                    // as a controller exception, and the finally block then installs the built-in
                    // default if no profile exists yet.
                    localProfiles = Session.GetGateway<ILocalProfileGateway>().LoadProfiles();
                    LocalProfile.OnlineProfilesInfo =
                        Session.GetGateway<IPCashProfileGateway>().LoadOnlineProfilesInfo();
                }
                catch ( MPDataAccessException ex )
                {
                    Log.Write( ex, this );
                    throw new MPControllerException( ex.Message, ex );
                }

                LocalProfile localProfile = null;

                // The first local profile marked active wins; any later active entries are
                // ignored.
                foreach ( LocalProfile item in localProfiles )
                    if ( item.IsActive )
                    {
                        localProfile = item;
                        break;
                    }

                if ( localProfile == null )
                {
                    // With no local profiles at all, the fully built-in default is used. Otherwise
                    // the first entry becomes current; for example, with three inactive entries,
                    // entry 0 is marked active in memory only and is not saved here.
                    if ( localProfiles.Length == 0 )
                        Profile = GetDefaultProfile();
                    else
                    {
                        localProfile = localProfiles[ 0 ];
                        localProfile.IsActive = true;
                        Profile = GetDefaultProfile( localProfiles, localProfile.ProfileId );
                    }

                    // Throws even though a fallback profile was just installed, so the caller
                    // learns that no active local profile existed.
                    throw new MPControllerException( CultureStrings.LocalProfileNotFound );
                }

                try
                {
                    // A linked online profile id selects the profile directly; without one, the
                    // profile is found through the local profile's SArea.
                    if ( localProfile.OnlineProfileId.HasValue )
                        Profile = Session.GetGateway<IPCashProfileGateway>().Load(
                            localProfile.OnlineProfileId.Value, localProfiles, localProfile.ProfileId );
                    else
                        Profile = Session.GetGateway<IPCashProfileGateway>().LoadBySarea(
                            localProfile.SareaId, localProfiles, localProfile.ProfileId );

                    // Reads the Profile getter, so the extended parameters go into the instance
                    // that was just installed.
                    LoadExtParameters( Profile, localProfile.SareaId );
                }
                catch ( MPDataAccessException ex )
                {
                    Log.Write( ex, this );

                    // An online load failure is not fatal: a default profile over the loaded local
                    // list is installed, a warning is shown, and loading continues to the device
                    // check.
                    Profile = GetDefaultProfile( localProfiles, localProfile.ProfileId );

                    Presenter.MessageService.ShowWarning( CultureStrings.OnlineProfileNotLoading );
                }

                // At least one device must serve the Cashier subsystem. The check reads the local
                // profile's devices, so it runs and may throw even after a fallback profile was
                // installed.
                if ( localProfile.DevicesProfile.GetDevices( DeviceSubsystems.Cashier ).Length == 0 )
                    throw new MPControllerException( CultureStrings.AutorizationSubsystemNotHaveDevices );
            }
            finally
            {
                // Only fills the gap when nothing was installed; a fallback chosen above is kept.
                if ( Profile == null )
                    Profile = GetDefaultProfile();
            }
        }

        /// <summary>
        /// Показывает представление.
        /// </summary>
        public override void Show()
        {
            // Without the profile-change permission the view is silently not shown.
            if ( !Session.PermissionChecker.Check( CashDeskPermissions.GetPermission( CashierPermissions.ProfileChange ) ) )
                return;

            // Edits go to this copy, not to the installed profile. When no profile is installed,
            // the previous copy (possibly null) is kept.
            if ( Profile != null )
                localProfile = Profile.CurrentLocalProfile.Clone();

            // The cursor is forced visible for the settings view even when the Capture parameter
            // hid it.
            Presenter.ShowCursor();

            base.Show();
        }

        /// <summary>
        /// Показывает представление на основе разрешений.
        /// </summary>
        /// <param name="useAdminPassword">Требуется ли административный пароль.</param>
        public void Show( bool useAdminPassword, bool confirmSave )
        {
            // Stored for SaveProfile, which asks about restart or exit only when this is true.
            this.confirmSave = confirmSave;

            // The password prompt repeats after a wrong entry until it matches or the presenter
            // reports cancel, which returns without showing the view. With no profile installed,
            // no password is asked.
            if ( useAdminPassword && Profile != null )
                while ( true )
                {
                    string password;
                    bool result = Presenter.ShowAdminPasswordView( out password );
                    if ( !result )
                        return;

                    // Compared against the AdministratorPassword string parameter of the installed
                    // profile.
                    if ( password ==
                         Profile.Parameters[ QuaneRen.MP2003.Globals.CashDesk.CashSPvg.AdministratorPassword ] )
                        break;
                }

            // Goes through the parameterless Show, so the permission check still applies after a
            // correct password.
            Show();
        }

        /// <summary>
        /// Defaults to true, so a direct Show() call leads to the restart-or-exit question on save.
        /// </summary>
        private bool confirmSave = true;
        private LocalProfile localProfile;

        /// <summary>
        /// Возвращает копию текущего профиля.
        /// </summary>
        public LocalProfile LocalProfileData
        {
            get { return localProfile; }
        }

        /// <summary>
        /// Сохраняет текущий профиль.
        /// </summary>
        /// <exception cref="QuaneRen.MP2003.CommonUnits.SessionManagement.SessionInvalidException">
        /// Активная сессия не найдена или является не действительной</exception>
        /// <exception cref="QuaneRen.MP2003.CommonUnits.DataAccess.MPDataAccessException">Ошибка при записи профиля</exception>
        public void SaveProfile()
        {
            // Saves the edited copy only if one exists; the view is hidden either way.
            if ( LocalProfileData != null )
                Session.GetGateway<ILocalProfileGateway>().SaveProfile( LocalProfileData );

            Hide();

            // A true answer restarts the application and a false one exits it. With confirmSave
            // false, saving just hides the view.
            if ( confirmSave )
                if ( Presenter.MessageService.ShowQuestion( CultureStrings.EndOrRestart,
                    CultureStrings.EndOrRestartCaption, CultureStrings.Restart, CultureStrings.ShotDown ) )
                    ApplicationConroller.Restart( false );
                else
                    ApplicationConroller.Exit( false );
        }

        /// <summary>
        /// Добавляет новое устройство.
        /// </summary>
        /// <exception cref="QuaneRen.MP2003.CommonUnits.SessionManagement.SessionInvalidException">
        /// Активная сессия не найдена или является не действительной</exception>
        /// <exception cref="QuaneRen.MP2003.CommonUnits.DataAccess.MPDataAccessException">Ошибка при записи профиля</exception>
        public void AddNewDevice( DeviceInfo deviceInfo )
        {
            // The gateway builds the device from the description, and it is added only to the
            // edited copy.
            Device device = Session.GetGateway<IDevicesProfileGateway>().CreateNewDevice( deviceInfo );

            LocalProfileData.DevicesProfile.Devices.Add( device );
        }

        /// <summary>
        /// Удаляет выделенное устройство.
        /// </summary>
        public void DeleteDevice( Device device )
        {
            LocalProfileData.DevicesProfile.Devices.Remove( device );
        }

        /// <summary>
        /// Удаляет выделенную подсистему устройства.
        /// </summary>
        public void DeleteDeviceSubsystem( Device device, DeviceSubsystems subsystem )
        {
            // Removing the DrawerBox subsystem drops the whole device, because AddDeviceSubsystem
            // gives DrawerBox a device of its own.
            if ( subsystem == DeviceSubsystems.DrawerBox )
            {
                DeleteDevice( device );

                return;
            }

            device.Sybsystems.Remove( subsystem );
        }

        /// <summary>
        /// Добавляет в выделнное устройство подсистему.
        /// </summary>
        /// <exception cref="QuaneRen.MP2003.CommonUnits.SessionManagement.SessionInvalidException">
        /// Активная сессия не найдена или является не действительной</exception>
        /// <exception cref="QuaneRen.MP2003.CommonUnits.DataAccess.MPDataAccessException">Ошибка при записи профиля</exception>
        public bool AddDeviceSubsystem( Device device, DeviceSubsystems subsystem )
        {
            // These four subsystems may be assigned to at most one device. For example, adding
            // FiscalRegistrar to a second device returns false and changes nothing.
            if ( ( subsystem == DeviceSubsystems.FrpSmart ||
                   subsystem == DeviceSubsystems.VtpClient ||
                   subsystem == DeviceSubsystems.FiscalRegistrar ||
                   subsystem == DeviceSubsystems.DrawerBox ) &&
                 LocalProfileData.DevicesProfile.GetDevices( subsystem ).Length != 0 )
                return false;

            // For DrawerBox, a new device is created from the selected one with a single parameter
            // and added to the list. The subsystem is then attached to that new device instead of
            // the selected one.
            if ( subsystem == DeviceSubsystems.DrawerBox )
            {
                Device[] drwervls = LocalProfileData.DevicesProfile.GetDevices( DeviceSubsystems.DrawerBox );

                foreach ( Device dev in drwervls )
                    DeleteDevice( dev );

                device = Session.GetGateway<IDevicesProfileGateway>().CreateNewDevice( device, new Parameter[] { new Parameter(
                    1, device.DeviceName, 0, 1024, "" ) } );

                LocalProfileData.DevicesProfile.Devices.Add( device );
            }

            // The variable holds the newly created device in the DrawerBox case, so the subsystem
            // lands there.
            device.Sybsystems.Add( subsystem );

            return true;
        }

        /// <summary>
        /// Загружает расширенные параметры кассового аппарата. 
        /// </summary>
        private void LoadExtParameters( PCashProfile profile, int sareaId )
        {
            // Currency is taken from the SArea first, then the firm, then the loyalty club. For
            // example, an SArea without a currency and a firm with currency 5 give 5, and the
            // club's currency is not used. Loyalty values come only from the club.
            int? currency = null;
            int? loyaltyClub = null;
            int? accumulateAccountType = null;
            int? bonusAccountType = null;

            SArea sarea = Session.GetGateway<ISAreaGateway>().Load( sareaId );

            if ( sarea != null )
            {
                if ( sarea.CurrencyID.HasValue )
                    currency = sarea.CurrencyID;

                Firm firm = Session.GetGateway<IFirmGateway>().Load( sarea.FirmID );

                if ( firm != null )
                {
                    if ( !currency.HasValue )
                        if ( firm.CurrencyID.HasValue )
                            currency = firm.CurrencyID;

                    if ( firm.LoyaltyClubID.HasValue )
                    {
                        LoyaltyClub club = Session.GetGateway<ILoyaltyClubGateway>().Load( firm.LoyaltyClubID.Value );

                        if ( club != null )
                        {
                            if ( !currency.HasValue )
                                currency = club.CurrencyID;

                            loyaltyClub = club.LoyaltyClubID;
                            accumulateAccountType = club.AccumAccountTypeID;
                            bonusAccountType = club.BonusAccountTypeID;
                        }
                    }
                }
            }

            // Always called, so a missing SArea, firm or club leaves the matching values null
            // rather than keeping older ones.
            profile.SetExtParameters( currency, loyaltyClub, accumulateAccountType, bonusAccountType );
        }

        /// <summary>
        /// Возвращает профиль по умолчанию.
        /// </summary>
        private PCashProfile GetDefaultProfile()
        {
            // The built-in default has one local profile with id 1, no devices, SArea 1, cash desk
            // 1 and a loopback data server path.
            DevicesProfile devices = new DevicesProfile( 1, new Device[ 0 ] );
            LocalProfile profile = new LocalProfile( 1, devices );

            profile.CashDeskName = "1";
            profile.DataServerPath = "127.0.0.1:2003";
            profile.IsActive = true;
            profile.ProfileName = profile.ProfileId.ToString();
            profile.SareaId = 1;
            profile.CashDeskId = 1;

            return GetDefaultProfile( new LocalProfile[] { profile }, 1 );
        }

        private PCashProfile GetDefaultProfile( ICollection<LocalProfile> localProfiles, int currentLocalProfileId )
        {
            // Colors, parameters and fast keys all start as empty dictionaries. The profile gets
            // id 1 and an empty name, wrapping the given local profiles with the given current id.
            CashColors colors = new CashColors( new Dictionary<UserColors, System.Drawing.Color>() );
            CashParameters parameters =
                new CashParameters( new Dictionary<QuaneRen.MP2003.Globals.CashDesk.CashPvg, int>(),
                    new Dictionary<QuaneRen.MP2003.Globals.CashDesk.CashSPvg, string>(),
                    new Dictionary<QuaneRen.MP2003.Globals.CashDesk.CashBPvg, byte[]>() );

            CashFastKeys fastKeys = new CashFastKeys( new Dictionary<QuaneRen.MP2003.Globals.CashDesk.FastKeys, int>() );

            return new PCashProfile( 1, "", parameters, colors, fastKeys, localProfiles, currentLocalProfileId );
        }
    }
}
