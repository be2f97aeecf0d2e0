/*
 * Holds a message string for input-device events and models a device as an integer ID and a Port
 * paired with a DeviceInfo, from which its type and driver are read. Equality, hashing and the
 * ==/!= operators depend on the ID alone.
 */
using System;
using System.Net.Sockets;

using Microsoft.Win32;


using QuaneRen.Devices;


namespace QuaneRen.MP2003.DocManager.Enviroment
{
	public class InputDeviceManagerEventArgs : EventArgs
	{
		string message;
		
		public InputDeviceManagerEventArgs(string message)
		{
			this.message = message;
		}

		public string Message 
		{
			get { return message; }
		}
	}

	public class Device
	{
		private int deviceID;
		private Port port = null;
		private DeviceInfo deviceInfo = null;

		public Device(int deviceID, Port port, DeviceInfo deviceInfo)
		{
			this.deviceID = deviceID;
			this.port = port;
			this.deviceInfo = deviceInfo;
		}

		public int DeviceID
		{
			get { return deviceID; }
		}

		/// <summary>
		/// DeviceType, DeviceDriver and ToString all read through deviceInfo, so they need a
		/// non-null DeviceInfo from the constructor.
		/// </summary>
		public DeviceType DeviceType
		{
			get { return deviceInfo.DeviceType; }
		}

		public Port Port
		{
			get 
			{ 
				return port; 
			}
			// Changing the port does not affect equality or hashing.
			set
			{
				port = value;
			}
		}

		public IDevice DeviceDriver
		{
			get { return deviceInfo.DeviceDriver; }
		}

		public override bool Equals(object obj)
		{
			// Comparing exact runtime types means a subclass instance never equals a plain Device,
			// even with the same ID.
			if (obj == null || this.GetType() != obj.GetType()) return false;
			Device entity = (Device)obj;
			if (this.DeviceID != entity.DeviceID) return false;
			
			return true;
		}
		
		public static bool operator == (Device obj1, Device obj2)
		{
			// The static object.Equals gives true when both are null and false when only one is,
			// so neither operator throws on null.
			return Device.Equals(obj1, obj2);
		}
		
		public static bool operator != (Device obj1, Device obj2)
		{
			return !(obj1 == obj2);
		}

		public override int GetHashCode() 
		{
			return deviceID.GetHashCode();
		}

		public override string ToString()
		{
			return deviceInfo.DeviceDriver.DeviceFriendlyName;
		}
	}
}
