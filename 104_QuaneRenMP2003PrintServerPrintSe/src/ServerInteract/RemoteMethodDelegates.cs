/*
 * Declares the delegate signatures for the remote print-server calls: loading and saving settings
 * and devices, reading server state, templates and drivers, creating a device from a driver entry,
 * printing a message on a device with a template, and querying system-log events through a filter.
 */
using System.Collections.Generic;
using QuaneRen.MP2003.PrintServer.Settings;
using QuaneRen.MP2003.PrintServer.RemoteAccess;
using QuaneRen.MP2003.DeviceSupport.Entities;
using QuaneRen.MP2003.PrintServer.PrintersSupport;

namespace QuaneRen.MP2003.PrintServer.PrintServerPlugin.ServerInteract
{
	static class RemoteMethodDelegates
	{
		//спецификация делегатов
		public delegate CommonSettings LoadSettngsDelegate();
		public delegate void SaveSettngsDelegate(CommonSettings settings);
        public delegate IEnumerable<Device> LoadPrintersDelegate();
		public delegate void SaveDevicesDelegate(IEnumerable<Device> devices);

		public delegate ServerState GetStateDelegate();
		public delegate IEnumerable<PrintingTemplate> GetPrinterTemplatesDelegate();
		public delegate IEnumerable<DriverDevice> GetDriversDelegate();
		public delegate Device CreateNewDeviceDelegate(DriverDevice driverDevice);

		/// <summary>
		/// Shared signature for remote operations that take no arguments and return nothing.
		/// </summary>
		public delegate void SimpleMethod();
                
        public delegate void ProceedPrintingDelegate(
            Device device, PrintingTemplate template, string message);

        public delegate IEnumerable<SystemEvent> GetSysLogEventsDelegate(SystemEventFilter filter);
	}
}
