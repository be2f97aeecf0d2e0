/*
 * Lets a user view, add and edit server devices through modal dialogs shown by the shell
 * interface, and sends the confirmed changes to the remote device storage. The controller needs
 * the storage at construction; SetShellInterface must be called before any dialog or error path,
 * and Initialize before ShowVirtualDeviceInfo. EditDevices loads the devices, keeps cloned copies
 * as a baseline in a DeviceStateHelper, and opens the list form with this controller. If the user
 * confirms, ApplyChanges compares the edited list with the baseline and sends deletions, creations
 * and edits to storage. Storage errors are shown to the user and turned into false or an empty
 * list rather than rethrown.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase;
using QuaneRen.MP2003.DeviceSupport.Entities;
using QuaneRen.MP2003.TSServer.DeviceSupport;
using QuaneRen.MP2003.TSServer.TSServerPlugin.ServerInteract;
using QuaneRen.MP2003.TSServer.TSServerPlugin.VirtualDevicesDivisionUnits;

namespace QuaneRen.MP2003.TSServer.TSServerPlugin.DeviceSupport
{
    internal sealed class DeviceController : IDisposable
    {
        private IShellInterface shellInterface;
        private RemoteServerDeviceStorage deviceStorage;
        /// <summary>
        /// Clones taken in EditDevices before the list form opens, so edits made through the form
        /// do not change this baseline.
        /// </summary>
        private List<ServedDevice> originDevices;
        /// <summary>
        /// Built by EditDevices over originDevices; ApplyChanges depends on it, so changes can only
        /// be applied after EditDevices has run.
        /// </summary>
        private DeviceStateHelper deviceStateHelper;
        private VirtualDevicesDivision virtualDevicesDivision;

        public DeviceController(RemoteServerDeviceStorage deviceStorage)
        {
            if (deviceStorage == null)
            {
                throw new ArgumentNullException("deviceStorage");
            }

            this.deviceStorage = deviceStorage;
        }

        /// <summary>
        /// Stores the division with no null check; ShowVirtualDeviceInfo passes calls straight to
        /// it.
        /// </summary>
        public void Initialize(VirtualDevicesDivision virtualDevicesDivision)
        {
            this.virtualDevicesDivision = virtualDevicesDivision;
        }

        public void SetShellInterface(IShellInterface shellInterface)
        {
            if (shellInterface == null)
            {
                throw new ArgumentNullException("shellInterface");
            }
            this.shellInterface = shellInterface;
        }


        /// <summary>
        /// Returns true only when the user confirms the list form and the storage accepts the
        /// change pack; a cancel or a failed apply returns false.
        /// </summary>
        public bool EditDevices()
        {
            IEnumerable<ServedDevice> devices = GetDevices();

            // Each call replaces the baseline, so changes are always measured against the devices
            // as they were when this dialog opened.
            originDevices = new List<ServedDevice>();
            foreach (ServedDevice device in devices)
            {
                originDevices.Add((ServedDevice)device.Clone());
            }

            deviceStateHelper = new DeviceStateHelper(originDevices);

            // The form gets the live device objects and this controller, while the clones stay
            // untouched for comparison.
            using (DeviceListForm deviceListForm = new DeviceListForm(this, devices, shellInterface))
            {
                if (shellInterface.ShowDialog(deviceListForm) == DialogResult.OK)
                {
                    // Devices is read inside the using block, before the form is disposed.
                    return ApplyChanges(deviceListForm.Devices);
                }
            }

            return false;
        }

        public void ShowVirtualDeviceInfo(VirtualDevice virtualDevice)
        {
            virtualDevicesDivision.ShowVirtualDeviceInfo(virtualDevice);
        }

        public void ShowDeviceInfo(ServedDevice device)
        {
            // Opens the device in View state with an empty array of other devices.
            using (DeviceEditForm deviceEditForm = new DeviceEditForm(DeviceEditForm.FormState.View, device, new ServedDevice[] { }, true))
            {
                shellInterface.ShowDialog(deviceEditForm);
            }
        }

        /// <summary>
        /// Private, and called only from EditDevices after the user confirms; an empty change pack
        /// makes no storage call.
        /// </summary>
        private bool ApplyChanges(List<ServedDevice> devices)
        {
            if (devices == null)
            {
                throw new ArgumentNullException("devices");
            }

            IEnumerable<Device> deviceForCreation, deviceForDeletion, deviceForEditing;

            // A false result from CreateChangesPack returns false without contacting storage.
            if (deviceStateHelper.CreateChangesPack(devices, out deviceForCreation, out deviceForDeletion,
                out deviceForEditing))
            {
                try
                {
                    // Storage receives deletions first in its argument list, then creations, then
                    // edits, which is a different order from the out parameters above.
                    deviceStorage.ApplyDeviceChanges(deviceForDeletion, deviceForCreation, deviceForEditing);
                    return true;
                }
                catch (RemoteServerTimeoutException)
                {
                    QuaneRen.Globals.Forms.MPMessage.ShowError(shellInterface.TopControl, CultureStrings.RemoteServerTimeout);

                    return false;
                }
                catch (Exception exception)
                {
                    QuaneRen.Globals.Forms.MPMessage.ShowErrorEx(shellInterface.TopControl, exception.Message, exception);

                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// On any failure the error is shown and an empty list is returned, so EditDevices still
        /// opens the list form, with no devices.
        /// </summary>
        public IEnumerable<ServedDevice> GetDevices()
        {
            try
            {
                return deviceStorage.GetServedDevice();
            }
            catch (RemoteServerTimeoutException)
            {
                QuaneRen.Globals.Forms.MPMessage.ShowError(shellInterface.TopControl, CultureStrings.RemoteServerTimeout);

                return new List<ServedDevice>();
            }
            catch (Exception exception)
            {
                QuaneRen.Globals.Forms.MPMessage.ShowErrorEx(shellInterface.TopControl, exception.Message, exception);

                return new List<ServedDevice>();
            }
        }

        /// <summary>
        /// device stays null on every false result; it is set only after the driver dialog returns
        /// OK and storage creates the device.
        /// </summary>
        public bool AddDevice(out ServedDevice device)
        {
            device = null;

            try
            {
                IEnumerable<DriverDevice> driverDevices = deviceStorage.GetDrivers();

                using (DriverSelectionForm driverSelectionForm = new DriverSelectionForm(driverDevices))
                {
                    DialogResult driverDialogResult = shellInterface.ShowDialog(driverSelectionForm);

                    if (driverDialogResult != DialogResult.OK)
                    {
                        return false;
                    }
                    DriverDevice driverDevice = driverSelectionForm.DriverDevice;

                    device = deviceStorage.CreateNewDevice(driverDevice);
                }

                return true;
            }
            catch (RemoteServerTimeoutException)
            {
                QuaneRen.Globals.Forms.MPMessage.ShowError(shellInterface.TopControl, CultureStrings.RemoteServerTimeout);

                return false;
            }
            catch (Exception exception)
            {
                QuaneRen.Globals.Forms.MPMessage.ShowErrorEx(shellInterface.TopControl, exception.Message, exception);

                return false;
            }
        }

        /// <summary>
        /// Like AddDevice, but it passes the group type to the driver form and then makes the user
        /// fill in the new device in a creation form before it returns true.
        /// </summary>
        public bool CreateTypedDevice(DeviceGroupType type, out ServedDevice device, IEnumerable<ServedDevice> editedDevicesList)
        {
            device = null;

            try
            {
                IEnumerable<DriverDevice> driverDevices = deviceStorage.GetDrivers();

                using (DriverSelectionForm driverSelectionForm = new DriverSelectionForm(driverDevices, type))
                {
                    DialogResult driverDialogResult = shellInterface.ShowDialog(driverSelectionForm);

                    if (driverDialogResult != DialogResult.OK)
                    {
                        return false;
                    }
                    DriverDevice driverDevice = driverSelectionForm.DriverDevice;

                    device = deviceStorage.CreateNewDevice(driverDevice);

                    // The new device's description starts out as its friendly name.
                    device.Description = device.FriendlyName;
                }

                // Server devices are merged with the caller's edited list so the edit form can
                // check constraints against changes that are not yet saved.
                IEnumerable<Device> deviceList = deviceStorage.GetDevices();
                IEnumerable<ServedDevice> resultList = DeviceStateHelper.CreateDeviceListToCheckConstraints(deviceList, editedDevicesList);

                using (DeviceEditForm deviceEditForm = new DeviceEditForm(DeviceEditForm.FormState.Creation, device, resultList))
                {
                    DialogResult dialogResult = shellInterface.ShowDialog(deviceEditForm);

                    // If the creation form is cancelled, false is returned even though device has
                    // already been created and assigned.
                    if (dialogResult != DialogResult.OK)
                    {
                        return false;
                    }
                }

                return true;
            }
            catch (RemoteServerTimeoutException)
            {
                QuaneRen.Globals.Forms.MPMessage.ShowError(shellInterface.TopControl, CultureStrings.RemoteServerTimeout);

                return false;
            }
            catch (Exception exception)
            {
                QuaneRen.Globals.Forms.MPMessage.ShowErrorEx(shellInterface.TopControl, exception.Message, exception);

                return false;
            }
        }

        /// <summary>
        /// Edits the given device in place through the edit form; true means the user confirmed,
        /// and nothing is sent to storage here.
        /// </summary>
        public bool EditTypedDevice(ServedDevice device, IEnumerable<ServedDevice> editedDevicesList)
        {
            try
            {
                IEnumerable<Device> deviceList = deviceStorage.GetDevices();
                IEnumerable<ServedDevice> resultList = DeviceStateHelper.CreateDeviceListToCheckConstraints(deviceList, editedDevicesList);

                using (DeviceEditForm deviceEditForm = new DeviceEditForm(DeviceEditForm.FormState.Edit, device, resultList))
                {
                    DialogResult dialogResult = shellInterface.ShowDialog(deviceEditForm);

                    if (dialogResult != DialogResult.OK)
                    {
                        return false;
                    }
                }

                return true;
            }
            catch (RemoteServerTimeoutException)
            {
                QuaneRen.Globals.Forms.MPMessage.ShowError(shellInterface.TopControl, CultureStrings.RemoteServerTimeout);

                return false;
            }
            catch (Exception exception)
            {
                QuaneRen.Globals.Forms.MPMessage.ShowErrorEx(shellInterface.TopControl, exception.Message, exception);

                return false;
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Only drops references; originDevices and deviceStateHelper are kept, and any later call
        /// that reaches storage or the shell will dereference null.
        /// </summary>
        public void Dispose()
        {
            deviceStorage = null;
            shellInterface = null;
            virtualDevicesDivision = null;
        }

        #endregion
    }
}
