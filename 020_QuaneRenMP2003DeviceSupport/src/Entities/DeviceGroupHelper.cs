/*
 * Turns a driver object into the device groups it can serve, by checking which device interfaces
 * it implements, and packs those groups into an int bitmask and back. Storing the mask (as
 * StoredDevice does) lets group support be read without loading the driver. Decoding reads the
 * fixed bits 1, 2, 4, 8, 16 and 32, while encoding ORs the enum values, so the two match only
 * while those values are the same bits.
 */
using System;
using System.Collections.Generic;
using QuaneRen.Devices;

namespace QuaneRen.MP2003.DeviceSupport.Entities {
	/// <summary>
	/// Класс-хэлпер для работы с группами драйвера
	/// </summary>
	public static class DeviceGroupHelper {
		/// <summary>
		/// Возвращает поддерживаемые драйвером группы
		/// </summary>
		public static IEnumerable<DeviceGroupType> GetSupportedTypes(IDevice driver) {
			if (driver == null) throw new ArgumentNullException("driver");
			List<DeviceGroupType> retVal = new List<DeviceGroupType>();
			// The checks are separate ifs because one driver can implement several interfaces, so
			// the list can hold several groups.
			if (driver is IDeviceMessage) {
				retVal.Add(DeviceGroupType.InputDevice);
			}
			if (driver is QuaneRen.Devices.ActionDevices.IGateDevice) {
				retVal.Add(DeviceGroupType.ActionDevice);
			}
			if (driver is QuaneRen.Devices.OutputDevices.IOutputDevice) {
				retVal.Add(DeviceGroupType.OutputDevice);
			}
			if (driver is QuaneRen.Devices.BankTerminals.IBankTerminal) {
				retVal.Add(DeviceGroupType.PaymentDevice);
			}
			// A fiscal printer counts as both a receipt printer and a ticket printer.
			if (driver is QuaneRen.Devices.Printers.IFiscalPrinter) {
				retVal.Add(DeviceGroupType.ReceiptPrinter);
				retVal.Add(DeviceGroupType.TicketPrinter);
			}
			return retVal;
		}


		/// <summary>
		/// Проверит, может ли устройство работать хоть с каким-нибудь типом устройств
		/// </summary>
		public static Boolean IsSupportsAnyType(IDevice device) {
			if (device == null) throw new ArgumentNullException("device");
			List<DeviceGroupType> list = new List<DeviceGroupType>(GetSupportedTypes(device));
			// An empty list means the driver implements none of the checked interfaces.
			return list.Count > 0;
		}

		/// <summary>
		/// Создает битовую маску для драйвера
		/// </summary>
		public static int CreateGroupMask(IDevice driver) {
			if (driver == null) throw new ArgumentNullException("driver");
			IEnumerable<DeviceGroupType> types = GetSupportedTypes(driver);
			return CreateGroupMask(types);
		}

		/// <summary>
		/// Создает битовую маск для типов
		/// </summary>
		public static int CreateGroupMask(IEnumerable<DeviceGroupType> types) {
			int temp = 0;
			foreach (var current in types) {
				// OR merges the groups, so a repeated type changes nothing and an empty sequence
				// gives 0.
				temp |= (int)current;
			}
			return temp;
		}

		/// <summary>
		/// Возвращает поддерживаемые драйвером группы
		/// </summary>
		public static IEnumerable<DeviceGroupType> GetSupportedTypes(int mask) {
			List<DeviceGroupType> retVal = new List<DeviceGroupType>();
			// Each bit is tested on its own: mask 5 (1|4) yields InputDevice then ActionDevice,
			// and mask 0 yields an empty list.
			if ((mask & 1) != 0) {
				retVal.Add(DeviceGroupType.InputDevice);
			}
			if ((mask & 2) != 0) {
				retVal.Add(DeviceGroupType.OutputDevice);
			}
			if ((mask & 4) != 0) {
				retVal.Add(DeviceGroupType.ActionDevice);
			}
			if ((mask & 8) != 0) {
				retVal.Add(DeviceGroupType.PaymentDevice);
			}
			if ((mask & 16) != 0) {
				retVal.Add(DeviceGroupType.ReceiptPrinter);
			}
			if ((mask & 32) != 0) {
				retVal.Add(DeviceGroupType.TicketPrinter);
			}
			return retVal;
		}
	}
}
