/*
 * Brings up the till's singletons against a test CashDeskDatabase and implements IDomainCommon, so
 * domain code can reach the cashier, profile, devices and message sink. Rows puts the base
 * profile, printer and cashier rows ahead of a test's own rows. Start writes the settings file,
 * connects the DataHolder, loads the profile, opens its devices and logs in, in that order; Stop
 * logs out and closes the devices. Most IDomainCommon members call
 * CashDeskDomainService.GetUniqueInstance() each time, so a Till itself holds only the DataHolder
 * it connected.
 */
using System;
using System.Collections.Generic;
using System.IO;
using QuaneRen.Devices;
using QuaneRen.Globals;
using QuaneRen.MP2003.CashDesk.CashDeskSys;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.Globals.CashDesk;

namespace CashDeskPlugins.Tests
{
	/// <summary>
	/// The till as the program starts it on a test database: the profile loaded, the devices (038's emulator as the
	/// printer) opened, the cashier logged in; the domain's messages kept.
	/// </summary>
	public class Till : IDomainCommon
	{
		public const string Emulator = "BDA1C227-3FE0-4156-8929-00B5AF8CC025";
		/// <summary>
		/// Every domain message, with its type, in the order it was shown.
		/// </summary>
		public readonly List<KeyValuePair<MessageType, string>> Messages = new List<KeyValuePair<MessageType, string>>();
		readonly DataBaseGateway.DataHolder holder;

		/// <summary>A profile with the emulator as printer and a cashier of password "111"; rows follow.</summary>
		public static string[] Rows(params string[] rows)
		{
			// Profile 1 is current, with SAREAID 7 and CASHDESKID 3. Device 1, the Emulator
			// printer on COM 1, is bound to the printer subsystem, and cashier 10 has key "111",
			// which Start logs in with.
			List<string> all = new List<string>
			{
				"INSERT INTO CASHPROFILE (CASHPROFILEID, CASHPROFILENAME) VALUES (1, 'Касса')",
				"INSERT INTO LOCALPROFILE (PROFILEID, PROFILENAME, ISCURRENT, SAREAID, CASHDESKID, CASHDESKNAME, CASHPROFILEID, GUINAME) "
					+ "VALUES (1, 'Основной', 1, 7, 3, 'Касса 3', 1, 'Simple')",
				"INSERT INTO LOCALDEVICE (PROFILEID, DEVICEID, DEVICETYPE, DEVICENAME, PORTTYPE, PORTNUMBER, PORTADDRESS) "
					+ "VALUES (1, 1, " + (int)DeviceType.Printer + ", '" + Emulator + "', " + (int)PortType.COM + ", 1, '')",
				"INSERT INTO LOCALSUBSYSTEM (PROFILEID, SUBSYSTEM, DEVICEID) VALUES (1, " + (int)Const.Subsystems.Printer + ", 1)",
				"INSERT INTO CASHIERGRP (CASHIERGRPID, CASHIERGRPNAME, CASHIERGRPDISABLED) VALUES (1, 'Кассиры', 0)",
				"INSERT INTO CASHIER (CASHIERID, CASHIERGRPID, CASHIERNAME, CASHIERKEY, CASHIERDISABLED, CASHIERSAREACONTROL) VALUES (10, 1, 'Иванова', '111', 0, 0)",
			};
			// Test rows come after the base rows, so they can refer to cash profile 1.
			all.AddRange(rows);
			return all.ToArray();
		}

		Till(DataBaseGateway.DataHolder holder)
		{
			this.holder = holder;
		}

		public static Till Start(CashDeskDatabase database)
		{
			// the till's settings file as 033 writes it at its first start: discounts in the folder read its DBMS
			if (!FileSettings.IsInitialized)
				FileSettings.Init(Path.Combine(Path.GetTempPath(), "qr_till_" + Guid.NewGuid().ToString("N") + ".xml"));
			// The settings file is created once per process in the temp folder under a unique
			// name. Keys already present, here and in the loop below, are left as they are.
			if (!FileSettings.IsParameterExist("dbTypeCashDesk"))
				FileSettings.SetParameter("dbTypeCashDesk", "dbFirebird");
			foreach (System.Collections.DictionaryEntry parameter in database.ConParam())
				if (!FileSettings.IsParameterExist((string)parameter.Key))
					FileSettings.SetParameter((string)parameter.Key, (string)parameter.Value);
			DataBaseGateway.DataHolder holder = DataBaseGateway.DataHolder.GetUniqueInstance();
			// Connect must come before LoadSettings, which reads LocalDB, and the profile must be
			// loaded before DeviceManager.Init opens its devices.
			holder.Connect(database.ConParam());
			CashProfile profile = CashDeskDomainService.GetUniqueInstance().CurrentCashProfile;
			profile.LoadSettings(holder.LocalDB);
			DeviceManager.GetUniqueInstance().Init(profile);
			// "111" is the key of the cashier written by Rows.
			CashDeskDomainService.GetUniqueInstance().Login("111", null);
			return new Till(holder);
		}

		public void Stop()
		{
			// Logs out before closing the devices, the reverse of the order in Start.
			CashDeskDomainService.GetUniqueInstance().Logout();
			DeviceManager.GetUniqueInstance().Close();
		}

		CashDeskDomainService Domain { get { return CashDeskDomainService.GetUniqueInstance(); } }
		public int CurrentCashierId { get { return Domain.CurrentCashier.CashierId; } }
		public string CurrentCashierName { get { return Domain.CurrentCashier.CashierName; } }
		public bool CheckPermission(CashierPermissions pvg) { return Domain.CheckPermission(pvg); }
		/// <summary>
		/// Checks the permission the same way as CheckPermission.
		/// </summary>
		public bool CheckPermissionNotRisePermissions(CashierPermissions pvg) { return Domain.CheckPermission(pvg); }
		/// <summary>
		/// Records the message and returns false; nothing is displayed.
		/// </summary>
		public bool ShowDomainMessage(MessageType msgType, string message) { Messages.Add(new KeyValuePair<MessageType, string>(msgType, message)); return false; }
		public bool ShowDomainMessage(MessageType msgType, bool useStackMsg, string message) { return ShowDomainMessage(msgType, message); }
		public void CloseAllMessageForm() { }
		public void RunDomainAction(DomainActions action) { }
		/// <summary>
		/// No action is run, and this form returns null.
		/// </summary>
		public object[] RunDomainAction(DomainActions action, object extData) { return null; }
		public void ShowWait(string message) { }
		public void HideWait() { }
		public SessionInfo SessionInfo { get { return Domain.SessionInfo; } }
		public IDiscount DiscountLib { get { return Domain.DiscountLib; } }
		public DataBaseGateway.DataHolder DataHolder { get { return holder; } }
		public DeviceManager DeviceManager { get { return DeviceManager.GetUniqueInstance(); } }
		public CashProfile CurrentCashProfile { get { return Domain.CurrentCashProfile; } }
	}
}
