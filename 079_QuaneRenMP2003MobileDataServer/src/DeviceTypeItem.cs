namespace QuaneRen.MP2003.MobileDataServer
{
	/// <summary>
	/// An item of the device type list of ManageDeviceForm: the type's number and its name, the
	/// combo box shows Value.
	/// </summary>
	internal sealed class DeviceTypeItem
	{
		private readonly int key;
		private readonly string value;

		internal DeviceTypeItem(int key, string value)
		{
			this.key = key;
			this.value = value;
		}

		public int Key
		{
			get { return key; }
		}

		public string Value
		{
			get { return value; }
		}
	}
}
