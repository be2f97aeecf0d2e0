/*
 * Wraps a virtual device for display in a binding list and exposes its name, its article name and
 * formatted synchronization state. The state is optional. Until State is assigned or StateExists
 * is set to true, the string properties return empty strings and IsOpened is false. Setting
 * StateExists to false hides the stored state without clearing it.
 */
using System;
using QuaneRen.MP2003.TSServer.DeviceSupport;
using QuaneRen.MP2003.TSServer.Service;

namespace QuaneRen.MP2003.TSServer.TSServerPlugin.VirtualDevicesDivisionUnits {
	sealed class BindingItem {
		#region Fields

		private VirtualDevice device;

		private VirtualDeviceState state;
		private bool stateExists;

		#endregion Fields

		#region Constructors

		public BindingItem(VirtualDevice device) {
			if(device==null) {
				throw new ArgumentNullException("device");
			}

			this.device=device;
		}

		#endregion Constructors

		#region Properties

		public VirtualDevice Device {
			get { return device; }
		}

		public string Name {
			// Only a StoredVirtualDevice has a name here; any other device type makes the cast
			// throw InvalidCastException.
			get { return ((StoredVirtualDevice)device).Name; }
		}

		public string ArticleName {
			get { return device.Article.Name; }
		}

		public bool StateExists {
			get { return stateExists; }
			set { stateExists=value; }
		}

		public VirtualDeviceState State {
			get { return state; }
			set {
				state=value;
				stateExists=true;
			}
		}

		public string SyncTimeString {
			get {
				// "G" formats the time as the current culture's short date plus long time. The
				// result is empty when there is no state or no sync has happened yet.
				return stateExists&&state.LastSyncTime.HasValue ?
					state.LastSyncTime.Value.ToString("G") : string.Empty;
			}
		}

		public string RequestCountString {
			get {
				return stateExists ? state.RequestCount.ToString() : string.Empty;
			}
		}

		public bool IsOpened {
			get { return stateExists&&state.IsConnected; }
		}

		#endregion Properties
	}
}
