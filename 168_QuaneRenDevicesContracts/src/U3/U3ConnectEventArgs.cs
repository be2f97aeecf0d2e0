using System;

namespace QuaneRen.Devices.U3
{
	/// <summary>
	/// Подключение или отключение устройства U3.
	/// </summary>
	public class U3ConnectEventArgs : EventArgs
	{
		private readonly string ipAddress;

		public U3ConnectEventArgs(string ipAddress)
		{
			this.ipAddress = ipAddress;
		}

		public string IPAddress
		{
			get { return ipAddress; }
		}
	}
}
