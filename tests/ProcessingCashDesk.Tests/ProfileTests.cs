/*
 * Builds till databases from sample rows and loads profiles through a guest session's gateways.
 * The first test reads local profiles, devices and the online profile's parameters, then saves an
 * edited profile back. The second checks which main-form sections a profile yields. The third runs
 * the start's profile check. Each test sets SessionManager.Instance.ContextManager to its own
 * database before opening the guest session. The last two tests restore
 * PCashProfile.UniqueInstance afterwards, because other code reads it.
 */
using System.Collections.Generic;
using QuaneRen.Devices;
using QuaneRen.MP2003.CommonUnits.ImplementationManagment;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.ClosedLoop;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.MainForm;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.Profile;
using QuaneRen.MP2003.ProcessingCashDesk.Entities.Profile;
using QuaneRen.MP2003.ProcessingCashDesk.Gateways;
using QuaneRen.MP2003.ProcessingCashDesk.SessionManagement;
using Xunit;
using DeviceSubsystems = QuaneRen.MP2003.ProcessingCashDesk.Globals.DeviceSubsystems;

namespace ProcessingCashDesk.Tests
{
	/// <summary>
	/// The profile as 095's PCashProfileController loads it at the start: the local profiles with their devices, the
	/// current one's online profile with its parameters.
	/// </summary>
	public class ProfileTests
	{
		[Fact]
		public void TheCurrentLocalProfileLoadsWithItsOnlineProfileAndDevices()
		{
			// Only profile 2 is current and linked to cash profile 7. Device 4 is bound to
			// subsystems 105 and 1. The later check that its subsystem list holds only
			// PrimaryPrinter shows that the row for 1 is dropped on load.
			TillDatabase db = new TillDatabase("profile",
				"INSERT INTO CASHPROFILE (CASHPROFILEID, CASHPROFILENAME) VALUES (7, 'Счета')",
				"INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (7, 448, 1)",
				"INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (7, 173, 2)",
				"INSERT INTO CASHPROFILESPVG (CASHPROFILEID, CASHPROFILESPVGKEY, CASHPROFILESPVGVALUE) VALUES (7, 10, 'admin')",
				"INSERT INTO LOCALPROFILE (PROFILEID, PROFILENAME, ISCURRENT, SAREAID, CASHDESKID, CASHDESKNAME, DATASERVERPATH, CASHPROFILEID) VALUES (1, 'Запасной', 0, 2, 3, 'Касса 3', '127.0.0.1:7070', NULL)",
				"INSERT INTO LOCALPROFILE (PROFILEID, PROFILENAME, ISCURRENT, SAREAID, CASHDESKID, CASHDESKNAME, DATASERVERPATH, CASHPROFILEID) VALUES (2, 'Основной', 1, 2, 3, 'Касса 3', '127.0.0.1:7070', 7)",
				"INSERT INTO LOCALDEVICE (PROFILEID, DEVICEID, DEVICETYPE, DEVICENAME, PORTTYPE, PORTNUMBER) VALUES (2, 4, 1, 'emulator', 0, 0)",
				"INSERT INTO LOCALDEVICEPARAM (PROFILEID, DEVICEID, PARAMKEY, PARAMVALUE) VALUES (2, 4, 1, '42')",
				"INSERT INTO LOCALSUBSYSTEM (PROFILEID, SUBSYSTEM, DEVICEID) VALUES (2, 105, 4)",
				// A subsystem of the other till (180 Const.Subsystems) is not this till's.
				"INSERT INTO LOCALSUBSYSTEM (PROFILEID, SUBSYSTEM, DEVICEID) VALUES (2, 1, 4)");
			// Set before the session opens, so that the gateways the session hands out work on
			// this database.
			SessionManager.Instance.ContextManager = db.ContextManager();
			PCashSession session = SessionManager.Instance.OpenGuestSession();

			LocalProfile[] locals = session.GetGateway<ILocalProfileGateway>().LoadProfiles();
			// Takes the first active local profile, here profile 2. OnlineProfileId is nullable,
			// and .Value throws if the current profile has no cash profile.
			LocalProfile current = System.Array.Find(locals, delegate(LocalProfile p) { return p.IsActive; });
			// Load takes the online profile id, every local profile and the current local one's
			// id. The result's SareaId, CashDeskId and CurrentLocalProfile are checked against
			// profile 2's row below.
			PCashProfile profile = session.GetGateway<IPCashProfileGateway>().Load(current.OnlineProfileId.Value, locals, current.ProfileId);

			Assert.Equal(2, locals.Length);
			Assert.Equal("Счета", profile.ProfileName);
			Assert.True(profile.Parameters[CashPvg.XReportTurnOn]);
			Assert.False(profile.Parameters[CashPvg.NullRecTurnOn]);
			Assert.Equal(2, profile.Parameters.GetIntParameter(CashPvg.NullRecCount));
			// A parameter with no integer value comes back as null from GetIntParameter, not as
			// zero.
			Assert.Null(profile.Parameters.GetIntParameter(CashPvg.NDayClearBase));
			Assert.Equal("admin", profile.Parameters[CashSPvg.AdministratorPassword]);
			Assert.Equal(2, profile.SareaId);
			Assert.Equal(3, profile.CashDeskId);
			Assert.Equal("127.0.0.1:7070", profile.CurrentLocalProfile.DataServerPath);
			Device[] printers = profile.CurrentLocalProfile.DevicesProfile.GetDevices(DeviceSubsystems.PrimaryPrinter);
			Assert.Single(printers);
			Assert.Equal("emulator", printers[0].DeviceName);
			Assert.Equal(new[] { DeviceSubsystems.PrimaryPrinter }, printers[0].Sybsystems.ToArray());
			Assert.Equal("42", printers[0].ParameterValues[1]);

			// The profile edited in the settings is saved back, devices and all.
			LocalProfile edited = profile.CurrentLocalProfile.Clone();
			// The new device is built from the printer, and the subsystems it is given here become
			// the drawer's.
			Device drawer = session.GetGateway<IDevicesProfileGateway>().CreateNewDevice(printers[0], null);
			drawer.Sybsystems.Add(DeviceSubsystems.DrawerBox);
			edited.DevicesProfile.Devices.Add(drawer);
			session.GetGateway<ILocalProfileGateway>().SaveProfile(edited);

			// The profile is read again from the database, so the asserts see what SaveProfile
			// wrote rather than the edited copy.
			LocalProfile reloaded = System.Array.Find(session.GetGateway<ILocalProfileGateway>().LoadProfiles(),
				delegate(LocalProfile p) { return p.ProfileId == 2; });
			Assert.True(reloaded.IsActive);
			// The only stored device has id 4, and the saved drawer gets 5. The id is written into
			// the same drawer object that was added to the edited profile.
			Assert.Equal(5, drawer.IdDevice);
			Assert.Single(reloaded.DevicesProfile.GetDevices(DeviceSubsystems.DrawerBox));
			Assert.Single(reloaded.DevicesProfile.GetDevices(DeviceSubsystems.PrimaryPrinter));
			SessionManager.Instance.CloseSession();
		}

		/// <summary>
		/// The pawning account type that the SA manager's cash profile editor writes under its number (119)
		/// leaves the main form's client section to that section's own key (ClientOperations): the closed loop shows, the
		/// clients don't.
		/// </summary>
		[Fact]
		public void APawningAccountTypeLeavesTheClientSectionToItsOwnKey()
		{
			// Key 119 holds account type 12 and key 121 is set to 1. No other key is stored, so
			// the main form is expected to build one section.
			TillDatabase db = new TillDatabase("profile_pawning",
				"INSERT INTO CASHPROFILE (CASHPROFILEID, CASHPROFILENAME) VALUES (7, 'Счета')",
				"INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (7, 119, 12)",
				"INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (7, 121, 1)",
				"INSERT INTO LOCALPROFILE (PROFILEID, PROFILENAME, ISCURRENT, SAREAID, CASHDESKID, CASHDESKNAME, DATASERVERPATH, CASHPROFILEID) VALUES (2, 'Основной', 1, 2, 3, 'Касса 3', '', 7)");
			SessionManager.Instance.ContextManager = db.ContextManager();
			PCashSession session = SessionManager.Instance.OpenGuestSession();
			// InitUniqueInstance replaces the process-wide profile, so the previous one is kept
			// here and put back in finally.
			PCashProfile before = PCashProfile.UniqueInstance;
			try
			{
				LocalProfile[] locals = session.GetGateway<ILocalProfileGateway>().LoadProfiles();
				// Installed before MainFormController is built, so that the controller's sections
				// come from this profile.
				PCashProfile.InitUniqueInstance(session.GetGateway<IPCashProfileGateway>().Load(7, locals, 2));

				Assert.Equal(12, PCashProfile.UniqueInstance.Parameters.GetIntParameter(CashPvg.PawningAccountType));
				IGuiController[] sections = new MainFormController(session).MenuControllers;
				// Assert.Single returns the only element, and IsType then checks that it is the
				// closed-loop controller.
				Assert.IsType<ClosedLoopController>(Assert.Single(sections));
			}
			finally
			{
				PCashProfile.InitUniqueInstance(before);
				SessionManager.Instance.CloseSession();
			}
		}

		/// <summary>
		/// The start's profile check («В подсистеме авторизации нет устройств») looks for the cashier's authorization
		/// device where 097 routes it to the login: a card reader in the cashier subsystem (101) passes it.
		/// </summary>
		[Fact]
		public void AReaderInTheCashierSubsystemPassesTheAuthorizationCheck()
		{
			// The reader, device type 13, is bound only to subsystem 101, with no printer or other
			// device.
			TillDatabase db = new TillDatabase("profile_reader",
				"INSERT INTO CASHPROFILE (CASHPROFILEID, CASHPROFILENAME) VALUES (7, 'Счета')",
				"INSERT INTO LOCALPROFILE (PROFILEID, PROFILENAME, ISCURRENT, SAREAID, CASHDESKID, CASHDESKNAME, DATASERVERPATH, CASHPROFILEID) VALUES (2, 'Основной', 1, 2, 3, 'Касса 3', '', 7)",
				"INSERT INTO LOCALDEVICE (PROFILEID, DEVICEID, DEVICETYPE, DEVICENAME, PORTTYPE, PORTNUMBER) VALUES (2, 5, 13, 'IntegralZ2Reader', 1, 0)",
				"INSERT INTO LOCALSUBSYSTEM (PROFILEID, SUBSYSTEM, DEVICEID) VALUES (2, 101, 5)");
			// Lets ImplementationManager find implementations in this test assembly, such as
			// PCashProfileWindow below.
			ImplementationManager.RegisterAssembly(typeof(ProfileTests).Assembly);
			SessionManager.Instance.ContextManager = db.ContextManager();
			PCashSession session = SessionManager.Instance.OpenGuestSession();
			PCashProfile before = PCashProfile.UniqueInstance;
			try
			{
				// The check passes when loading completes without an exception and the stored cash
				// profile becomes the unique instance.
				new PCashProfileController(session).LoadProfile();
				Assert.Equal("Счета", PCashProfile.UniqueInstance.ProfileName);
			}
			finally
			{
				PCashProfile.InitUniqueInstance(before);
				SessionManager.Instance.CloseSession();
			}
		}
	}

	/// <summary>
	/// A window-less profile presenter. Its constructor ignores both arguments.
	/// </summary>
	public class PCashProfileWindow : HeadlessPresenter, IPCashProfilePresenter
	{
		public PCashProfileWindow(object mainForm, PCashProfileController controller)
		{
		}

		/// <summary>
		/// Always declines the admin password prompt and gives back a null password.
		/// </summary>
		public bool ShowAdminPasswordView(out string password)
		{
			password = null;
			return false;
		}
	}
}
