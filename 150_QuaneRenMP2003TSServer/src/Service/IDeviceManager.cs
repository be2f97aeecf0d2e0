/*
 * Declares operations to reload or delete a device or virtual device by ID and to read
 * virtual-device state, one device or all, as a serializable snapshot struct.
 */
namespace QuaneRen.MP2003.TSServer.Service
{
	using System;

	public interface IDeviceManager
	{
	    void ReloadDevice(int deviceID);
		void DeleteDevice(int deviceID);
	    void ReloadVirtualDevice(int deviceID);
		void DeleteVirtualDevice(int deviceID);
		VirtualDeviceState GetVirtualDeviceState(int deviceID);
		VirtualDeviceState[] GetAllVirtualDeviceState();
	}

	[Serializable]
	public struct VirtualDeviceState
	{
		public int DeviceID;
		public bool IsErrorMessage;
		public string ErrorMessage;
		public DateTime? LastSyncTime;
		public int RequestCount;
		public bool IsConnected;
	}
}
