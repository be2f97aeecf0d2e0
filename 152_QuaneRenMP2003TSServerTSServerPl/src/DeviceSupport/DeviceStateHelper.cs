/*
 * Tracks a baseline copy of served devices and compares later device lists against it. The
 * constructor fills the baseline with clones of the initial devices. GetDeviceState and
 * CreateChangesPack then judge devices against that baseline. The static methods need no baseline:
 * they merge stored devices with an edited list into one list for constraint checks.
 */
using System;
using System.Collections.Generic;
using QuaneRen.MP2003.DeviceSupport.Entities;
using QuaneRen.MP2003.TSServer.DeviceSupport;

namespace QuaneRen.MP2003.TSServer.TSServerPlugin.DeviceSupport {
	internal sealed class DeviceStateHelper {
		/// <summary>
		/// Baseline that every comparison is made against; it is filled only in the constructor.
		/// </summary>
		private List<ServedDevice> devices;
		public enum State {
			Current,
			Edited,
			Created,
			Deleted
		}
		/// <summary>
		/// A null argument gives an empty baseline, so every device then reads as Created.
		/// </summary>
		public DeviceStateHelper(IEnumerable<ServedDevice> intialDevices) {
			this.devices = new List<ServedDevice>();
			if (intialDevices != null) {
				foreach (ServedDevice device in intialDevices) {
					this.devices.Add((ServedDevice)device.Clone());
				}
			}
		}
		/// <summary>
		/// Looks the device up using the list's equality, then compares content with the baseline
		/// copy.
		/// </summary>
		public State GetDeviceState(ServedDevice device) {
			int index = this.devices.IndexOf(device);
			if (index >= 0) {
				if (this.devices[index].EqualsByContent(device)) {
					return State.Current;
				} else {
					return State.Edited;
				}
			} else {
				return State.Created;
			}
		}

		/// <summary>
		/// Matches devices by DbId. Example: baseline DbIds {1,2} and current {2,3}, with 2
		/// unchanged, give deleted [1] (baseline copy), added [3] and changed [], so the result is
		/// true.
		/// </summary>
		public bool CreateChangesPack(IEnumerable<ServedDevice> currentDevices, out IEnumerable<Device> addedDevices, out IEnumerable<Device> changedDevices, out IEnumerable<Device> deletedDevices) {
			List<ServedDevice> currentDevicesList = new List<ServedDevice>(currentDevices);
			addedDevices = new List<Device>();
			changedDevices = new List<Device>();
			deletedDevices = new List<Device>();
			foreach (ServedDevice etalonDevice in this.devices) {
				Device device = currentDevicesList.Find(delegate(ServedDevice match) {
					if (match.DbId == etalonDevice.DbId) {
						return true;
					} else {
						return false;
					}
				});
				if (device != null) {
					bool equals = device.EqualsByContent(etalonDevice);
					if (!equals) {
						((List<Device>)changedDevices).Add(device);
					}
				} else {
					((List<Device>)deletedDevices).Add(etalonDevice);
				}
			}
			foreach (Device device in currentDevicesList) {
				Device found = devices.Find(delegate(ServedDevice match) {
					// Each current device is cast to StoredDevice to read its DbId.
					if (match.DbId == ((StoredDevice)device).DbId) {
						return true;
					} else {
						return false;
					}
				});
				if (found == null) {
					((List<Device>)addedDevices).Add(device);
				}
			}
			return ((List<Device>)addedDevices).Count > 0
				|| ((List<Device>)changedDevices).Count > 0
				|| ((List<Device>)deletedDevices).Count > 0;
		}

		/// <summary>
		/// Wraps each device with no virtual device, choosing the constructor by whether its driver
		/// was loaded.
		/// </summary>
		public static IEnumerable<ServedDevice> CreateDeviceListToCheckConstraints(IEnumerable<Device> dbDevices, IEnumerable<ServedDevice> editedList) {
			List<ServedDevice> converted = new List<ServedDevice>();
			foreach (Device device in dbDevices) {
				if (device.WasDriverLoaded) {
					converted.Add(new ServedDevice(device, (VirtualDevice)null));
				} else {
					converted.Add(new ServedDevice((StoredDevice)device, (VirtualDevice)null));
				}
			}
			return CreateDeviceListToCheckConstraints(converted, editedList);
		}
		/// <summary>
		/// Example: db [A,B] and edited [B',C], where B' equals B, give [A,B',C].
		/// </summary>
		public static IEnumerable<ServedDevice> CreateDeviceListToCheckConstraints(IEnumerable<ServedDevice> dbDevices,IEnumerable<ServedDevice> editedList) {
			if (dbDevices == null) {
				throw new ArgumentNullException("dbDevicese");
			}
			if (editedList == null) {
				throw new ArgumentNullException("editedList");
			}
			List<ServedDevice> list = new List<ServedDevice>(dbDevices);
			List<ServedDevice> editedDevices = new List<ServedDevice>(editedList);
			List<ServedDevice> result = new List<ServedDevice>();
			foreach (ServedDevice device in list) {
				int index = editedDevices.IndexOf(device);
				if (index >= 0) {
					result.Add(editedDevices[index]);
					// Removing the match means it is not appended again by AddRange.
					editedDevices.RemoveAt(index);
				} else {
					result.Add(device);
				}
			}
			result.AddRange(editedDevices);
			return result;
		}
	}
}
