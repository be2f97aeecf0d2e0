/*
 * Checks that CashProfile.LoadSettings reads a till's online parameters and its subsystem devices,
 * on a database made by the script on each DBMS. It also checks the path where no local profile
 * exists: LoadSettings throws, the settings-dialog calls build a profile, SaveSettings stores it,
 * and a new CashProfile loads it back. Tills caches one database per DBMS, so every theory case on
 * that DBMS shares the one built by NewTill. The rows use helpers that turn a parameter key enum
 * into its integer column value.
 */
using System;
using QuaneRen.Devices;
using QuaneRen.MP2003.CashDesk.CashDeskSys;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.CashDesk.Globals.Exceptions;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals.CashDesk;
using Xunit;

namespace CashDesk.Tests
{
	/// <summary>
	/// The cash profile read from a till's database made by the script (the gateway on each DBMS).
	/// </summary>
	public class CashProfileTests
	{
		/// <summary>038's fiscal printer emulator.</summary>
		const string Emulator = "BDA1C227-3FE0-4156-8929-00B5AF8CC025";

		/// <summary>
		/// Builds one numeric parameter row; a delFlag of 1 marks the row as deleted, which
		/// LoadSettings must ignore.
		/// </summary>
		static string Pvg(int profile, CashPvg key, int value, int delFlag)
		{
			return "INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE, DELFLAG) VALUES ("
				+ profile + ", " + (int)key + ", " + value + ", " + delFlag + ")";
		}

		/// <summary>
		/// Builds one string parameter row, with the value written between single quotes as given.
		/// </summary>
		static string SPvg(int profile, CashSPvg key, string value)
		{
			return "INSERT INTO CASHPROFILESPVG (CASHPROFILEID, CASHPROFILESPVGKEY, CASHPROFILESPVGVALUE) VALUES ("
				+ profile + ", " + (int)key + ", '" + value + "')";
		}

		static readonly System.Collections.Generic.Dictionary<Dbms, CashDeskDatabase> Tills = new System.Collections.Generic.Dictionary<Dbms, CashDeskDatabase>();

		/// <summary>
		/// Builds the DBMS's database on first use and returns the same instance afterwards.
		/// </summary>
		static CashDeskDatabase Till(Dbms dbms)
		{
			CashDeskDatabase till;
			if (!Tills.TryGetValue(dbms, out till))
			{
				Tills[dbms] = till = NewTill(dbms);
			}
			return till;
		}

		static CashDeskDatabase NewTill(Dbms dbms)
		{
			// Profile 1 is the current local profile with SAREA 7, desk 3 and the Simple GUI. Its
			// UsePaymentCard row is deleted, and UseCashOut belongs to profile 2. The printer is
			// on COM port 1 and the external display on a device path.
			return new CashDeskDatabase(dbms, dbms == Dbms.Firebird ? "qr_tillcore_cashdesk" : "qr_till_profile",
			"INSERT INTO CASHPROFILE (CASHPROFILEID, CASHPROFILENAME) VALUES (1, 'Касса зала')",
			"INSERT INTO CASHPROFILE (CASHPROFILEID, CASHPROFILENAME) VALUES (2, 'Касса склада')",
			Pvg(1, CashPvg.UsePaymentCash, 1, 0),
			Pvg(1, CashPvg.CashMaxPositionsInCheque, 50, 0),
			Pvg(1, CashPvg.UsePaymentCard, 1, 1),
			Pvg(2, CashPvg.UseCashOut, 1, 0),
			SPvg(1, CashSPvg.AdminPassword, "4321"),
			SPvg(1, CashSPvg.DiscountName, "StdDiscount"),
			"INSERT INTO LOCALPROFILE (PROFILEID, PROFILENAME, ISCURRENT, SAREAID, CASHDESKID, CASHDESKNAME, CASHPROFILEID, GUINAME) "
				+ "VALUES (1, 'Основной', 1, 7, 3, 'Касса 3', 1, 'Simple')",
			"INSERT INTO LOCALDEVICE (PROFILEID, DEVICEID, DEVICETYPE, DEVICENAME, PORTTYPE, PORTNUMBER, PORTADDRESS) "
				+ "VALUES (1, 1, " + (int)DeviceType.Printer + ", '" + Emulator + "', " + (int)PortType.COM + ", 1, '')",
			"INSERT INTO LOCALDEVICE (PROFILEID, DEVICEID, DEVICETYPE, DEVICENAME, PORTTYPE, PORTNUMBER, PORTADDRESS) "
				+ "VALUES (1, 2, " + (int)DeviceType.ExtDisplay + ", 'Стандартный дисплей', " + (int)PortType.COM + ", 0, '/dev/pts/9')",
			"INSERT INTO LOCALSUBSYSTEM (PROFILEID, SUBSYSTEM, DEVICEID) VALUES (1, " + (int)Const.Subsystems.Printer + ", 1)",
			"INSERT INTO LOCALSUBSYSTEM (PROFILEID, SUBSYSTEM, DEVICEID) VALUES (1, " + (int)Const.Subsystems.ExtDisplay + ", 2)");
		}

		[Theory]
		[InlineData(Dbms.Firebird)]
		[InlineData(Dbms.PostgreSQL)]
		[InlineData(Dbms.MySql)]
		public void LoadSettingsReadsTheOnlineParametersAndTheDevicesOfASubsystem(Dbms dbms)
		{
			DataBaseGateway.DataHolder holder = DataBaseGateway.DataHolder.GetUniqueInstance();
			// The holder singleton is connected to the DBMS's till and disconnected in finally, so
			// the next theory case can connect again.
			holder.Connect(Till(dbms).ConParam());
			try
			{
				// The profile comes from the domain service singleton, so the values loaded here
				// replace what it held before.
				CashProfile profile = CashDeskDomainService.GetUniqueInstance().CurrentCashProfile;
				profile.LoadSettings(holder.LocalDB);

				Assert.True(profile.IsOnlineProfileLoad);
				Assert.Equal(3, profile.CashDeskId);
				Assert.Equal(7, profile.SareaId);
				Assert.Equal("Simple", profile.GUIName);
				Assert.True(profile.Parameters[CashPvg.UsePaymentCash]);
				Assert.Equal(50, profile.Parameters.GetNumberParameter(CashPvg.CashMaxPositionsInCheque));
				Assert.Equal("4321", profile.Parameters.AdminPassword);
				Assert.Equal("StdDiscount", profile.Parameters.DiscountName);
				// a deleted row and another profile's row are not this profile's parameters
				Assert.False(profile.Parameters[CashPvg.UsePaymentCard]);
				Assert.Null(profile.Parameters.GetNumberParameter(CashPvg.UseCashOut));

				CashProfile.Device[] printers = profile.Subsystems.GetDevices(Const.Subsystems.Printer);
				Assert.Single(printers);
				Assert.Equal(Emulator, printers[0].DeviceName);
				Assert.Equal(DeviceType.Printer, printers[0].DeviceType);
				// A COM port with number 1 prints as COM1.
				Assert.Equal("COM1", printers[0].DevicePort.ToString());
				CashProfile.Device display = Assert.Single(profile.Subsystems.GetDevices(Const.Subsystems.ExtDisplay));
				Assert.Equal("/dev/pts/9", display.DevicePort.ToString());
				// the whole till: the devices of all its subsystems
				Assert.Equal(2, profile.Subsystems.GetDevices(Const.Subsystems.CashDesk).Length);
				Assert.Empty(profile.Subsystems.GetDevices(Const.Subsystems.Scale));
			}
			finally
			{
				holder.Disconnect();
			}
		}

		[Fact]
		public void WithoutALocalProfileLoadSettingsAsksForOneAndSavedSettingsLoadAgain()
		{
			// This database has only cash profile 5 and no LOCALPROFILE row.
			CashDeskDatabase till = new CashDeskDatabase("qr_tillcore_cashdesk_new",
				"INSERT INTO CASHPROFILE (CASHPROFILEID, CASHPROFILENAME) VALUES (5, 'Касса')",
				Pvg(5, CashPvg.UsePaymentCash, 1, 0));
			IMPDataBase db = till.Open();
			try
			{
				CashProfile profile = new CashProfile();
				// LoadSettings throws, but leaves the local profile initialized with ProfileId -1
				// and no online profile loaded.
				MPProfileException e = Assert.Throws<MPProfileException>(() => profile.LoadSettings(db));
				Assert.Equal(MPProfileException.ProfileExceptionType.LocalProfly, e.ExceptionType);
				Assert.Equal("Локальный профиль кассы не задан.", e.Message);
				Assert.True(profile.IsLocalProfileInit);
				Assert.False(profile.IsOnlineProfileLoad);
				Assert.Equal(-1, profile.ProfileId);

				// what 033's settings dialog does with it
				profile.AddNewProfile();
				profile.CashDeskId = 12;
				profile.GUIName = "Simple";
				// After AddNewProfile the profile's online profile is 5, the only one in the
				// database.
				Assert.Equal(5, profile.OnlineProfileLocalValue.ProfileId);
				CashProfile.Device printer = profile.Devices.AddDevice(DeviceType.Printer, Emulator, new Port(PortType.COM, 2));
				CashProfile.Device scale = profile.Devices.AddDevice(DeviceType.Scale, "Tiger", new Port(PortType.COM, 3));
				profile.Subsystems.AddDevice(printer.IdDevice, Const.Subsystems.Printer);
				profile.Subsystems.AddDevice(scale.IdDevice, Const.Subsystems.Scale);
				// Deleting the scale leaves only the printer, both in Devices and in the subsystem
				// lists after reloading.
				profile.Devices.DeleteDevice(scale.IdDevice);
				// Saves to the database the profile was loaded from, which the second CashProfile
				// then reads.
				profile.SaveSettings();

				CashProfile again = new CashProfile();
				again.LoadSettings(db);
				Assert.Equal(12, again.CashDeskId);
				Assert.True(again.Parameters[CashPvg.UsePaymentCash]);
				Assert.Single(again.Devices.Devices);
				CashProfile.Device saved = Assert.Single(again.Subsystems.GetDevices(Const.Subsystems.CashDesk));
				Assert.Equal(Emulator, saved.DeviceName);
				Assert.Equal("COM2", saved.DevicePort.ToString());
			}
			finally
			{
				db.Close();
			}
		}
	}
}
