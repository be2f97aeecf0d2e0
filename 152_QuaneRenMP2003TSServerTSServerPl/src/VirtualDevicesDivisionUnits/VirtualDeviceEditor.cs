/*
 * Runs the dialogs for viewing, creating and editing virtual devices and for picking the packs and
 * physical devices bound to them, and sends the results to the remote device storage.
 * SetShellInterface must run before any dialog or error message is shown, because every message
 * and form goes through the shell. When an add or an edit starts, the editor records the virtual
 * device in currentDevice and wraps its bound devices in initialDevices. GetTypedDevices then
 * merges those into the server lists, and ApplyChanges puts updated device instances back into
 * currentDevice. Remote failures show a message and produce false or an empty result instead of an
 * exception.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.MP2003.DeviceSupport;
using QuaneRen.MP2003.DeviceSupport.Entities;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase;
using QuaneRen.MP2003.TSServer.DeviceSupport;
using QuaneRen.MP2003.TSServer.Settings;
using QuaneRen.MP2003.TSServer.TSServerPlugin.DeviceSupport;
using QuaneRen.MP2003.TSServer.TSServerPlugin.ServerInteract;

namespace QuaneRen.MP2003.TSServer.TSServerPlugin.VirtualDevicesDivisionUnits
{
    /// <summary>
    /// Компонент, управляющий диалогами создания, редактирования виртуальных устройств.
    /// </summary>
    sealed class VirtualDeviceEditor : IDisposable
    {       
        #region Поля.

        // Интерфейс оболочки dll.
        IShellInterface shellInterface = null;

        /// <summary>
        /// Remote storage used for settings, groups, articles, device lists and for saving virtual
        /// devices.
        /// </summary>
        RemoteServerDeviceStorage deviceStorage;
        /// <summary>
        /// Handles creating, editing and showing single physical devices; the editor only passes
        /// those calls on.
        /// </summary>
        DeviceController deviceController;
        /// <summary>
        /// Virtual device of the current add or edit dialog, set by UpdateInitialDevicesList and
        /// updated in place by ApplyChanges.
        /// </summary>
        VirtualDevice currentDevice = null;

        /// <summary>
        /// Devices already bound to currentDevice, wrapped as ServedDevice; it is rebuilt each time
        /// a dialog starts.
        /// </summary>
        List<ServedDevice> initialDevices = new List<ServedDevice>();
        #endregion

        #region Конструкторы.

        public VirtualDeviceEditor( RemoteServerDeviceStorage deviceStorage, DeviceController deviceController )
        {
            // Both collaborators are required, because every public method reaches the server or
            // the controller through them.
            if( deviceStorage == null ) {
                throw new ArgumentNullException("deviceStorage");
            }
            if( deviceController == null ) {
                throw new ArgumentNullException("deviceController");
            }

            this.deviceStorage = deviceStorage;
            this.deviceController = deviceController;
        }

        #endregion

        #region Методы.

        /// <summary>
        /// Устанавливает interface shell'a dll.
        /// </summary>
        public void SetShellInterface( IShellInterface shellInterface )
        {
            if( shellInterface == null ) {
                throw new ArgumentNullException("shellInterface");
            }

            this.shellInterface = shellInterface;
        }

        /// <summary>
        /// Expects SetShellInterface to have run; otherwise shellInterface is null here.
        /// </summary>
        public void CloseActiveForms()
        {
            shellInterface.CloseAllModalForms();
        }

        /// <summary>
        /// Показывает окно просмотра информации о виртуальном устройстве.
        /// </summary>
        /// <param name="deviceToShow">Виртуальное устройство для показа информации.</param>
        public void ShowDeviceInfo( VirtualDevice deviceToShow )
        {
            // Builds the form without a FormState, unlike AddDevice and EditDevice, which pass
            // Creating or Editing.
            VirtualDeviceEditForm editForm = null;
            editForm = new VirtualDeviceEditForm(deviceToShow, this, shellInterface);

            shellInterface.ShowDialog(editForm);
        }

        /// <summary>
        /// Отображает диалоговое окно для добавления нового виртуального устройства.
        /// </summary>
        public bool AddDevice( IEnumerable<VirtualDevice> devices )
        {
            if( devices == null ) {
                throw new ArgumentNullException("devices");
            }

            // Resetting the initial list with a blank device clears the devices left from the
            // previous dialog and makes the new device the target of ApplyChanges.
            VirtualDevice newDevice = new VirtualDevice();
            UpdateInitialDevicesList(newDevice);
            newDevice.Name = CultureStrings.NewVirtualDeviceDefaultName;

            // The default blocking time is taken from the server CardCodeTimeout setting, so the
            // dialog opens only if the settings can be read; on failure a message is shown and
            // false is returned.
            try {
                SettingsContainer settings = deviceStorage.LoadSettings();
                newDevice.BlockingTime = settings.ServiceSettings.CardCodeTimeout;
            }
            catch( RemoteServerTimeoutException ) {
                QuaneRen.Globals.Forms.MPMessage.ShowError(shellInterface.TopControl, CultureStrings.RemoteServerTimeout);
                return false;
            }
            catch( Exception exception ) {
                QuaneRen.Globals.Forms.MPMessage.ShowErrorEx(shellInterface.TopControl, exception.Message, exception);
                return false;
            }

            // The devices argument goes to the form together with the new device, so the form can
            // check the new device against the existing ones.
            VirtualDeviceEditForm editForm = new VirtualDeviceEditForm(VirtualDeviceEditForm.FormState.Creating, newDevice, this, shellInterface, devices);
            DialogResult result = shellInterface.ShowDialog(editForm);
            // Returns true only when the user pressed OK and the server accepted the device;
            // cancel and save errors both give false.
            if( result == DialogResult.OK ) {
                try {
                    deviceStorage.AddVirtualDevice(newDevice);
                    return true;
                }
                catch( RemoteServerTimeoutException ) {
                    QuaneRen.Globals.Forms.MPMessage.ShowError(shellInterface.TopControl, CultureStrings.RemoteServerTimeout);
                    return false;
                }
                catch( Exception exception ) {
                    QuaneRen.Globals.Forms.MPMessage.ShowErrorEx(shellInterface.TopControl, exception.Message, exception);
                    return false;
                }
            }
            else {
                return false;
            }
        }

        /// <summary>
        /// Отображает диалоговое окно для редактирования виртуального устройства.
        /// </summary>
        public bool EditDevice( VirtualDevice device, IEnumerable<VirtualDevice> devices )
        {
            if( device == null ) {
                throw new ArgumentNullException("device");
            }

            if( devices == null ) {
                throw new ArgumentNullException("devices");
            }

            // The form edits a clone, so cancelling or a failed save leaves the caller's device as
            // it was.
            VirtualDevice newDevice = (VirtualDevice) device.Clone();
            DialogResult result;
            using( VirtualDeviceEditForm editForm = new VirtualDeviceEditForm(VirtualDeviceEditForm.FormState.Editing, newDevice, this, shellInterface, devices)) {               
                // Must run before ShowDialog: the form gets this editor, and device choices made
                // through it read initialDevices via GetTypedDevices.
                UpdateInitialDevicesList(newDevice);
                result = shellInterface.ShowDialog(editForm);
            }
                    
            if( result == DialogResult.OK ) {
                try {
                    // Saves only when the content has changed, then copies the clone back into the
                    // caller's object, so false also covers the case of OK with no changes.
                    if( !newDevice.EqualsByContent(device) ) {
                        deviceStorage.SaveVirtualDevice(newDevice);
                        newDevice.CloneTo(device);
                        return true;
                    }
                    else {
                        return false;
                    }
                }
                catch( RemoteServerTimeoutException ) {
                    QuaneRen.Globals.Forms.MPMessage.ShowError(shellInterface.TopControl, CultureStrings.RemoteServerTimeout);
                    return false;
                }
                catch( Exception exception ) {
                    QuaneRen.Globals.Forms.MPMessage.ShowErrorEx(shellInterface.TopControl, exception.Message, exception);
                    return false;
                }
            }
            else {
                return false;
            }
        }

        /// <summary>
        /// Отображает диалоговое окно для выбора пакета.
        /// </summary>
        public bool ChoosePack( out PackedArticle pack, PackedArticle initialPack )
        {
            // pack stays null on every path that returns false.
            pack = null;

            IEnumerable<Group> groups;
            try {
                // Groups are loaded before the form opens, so a server failure shows a message and
                // no dialog appears.
                groups = deviceStorage.LoadGroups();
            }
            catch( RemoteServerTimeoutException ) {
                QuaneRen.Globals.Forms.MPMessage.ShowError(shellInterface.TopControl, CultureStrings.RemoteServerTimeout);
                return false;
            }
            catch( Exception exception ) {
                QuaneRen.Globals.Forms.MPMessage.ShowErrorEx(shellInterface.TopControl, exception.Message, exception);
                return false;
            }

            using( PackSelectionForm packSelectionForm = new PackSelectionForm(this, initialPack, groups) ) {
                DialogResult dialogResult = shellInterface.ShowDialog(packSelectionForm);
                if( dialogResult != DialogResult.OK ) {
                    return false;
                }

                pack = packSelectionForm.SelectedPack;
            }
            return true;
        }

        /// <summary>
        /// Загружает товары, в группе с соответствующим идентификатором.
        /// </summary>
        public IEnumerable<Article> LoadGroupArticles(int groupDbId)
        {
            try {
                // On failure an empty list is returned after the message, so callers can bind the
                // result without checking for null.
                return deviceStorage.LoadGroupArticles(groupDbId);
            }
            catch( RemoteServerTimeoutException ) {
                QuaneRen.Globals.Forms.MPMessage.ShowError(shellInterface.TopControl, CultureStrings.RemoteServerTimeout);
                return new List<Article>();
            }
            catch( Exception exception ) {
                QuaneRen.Globals.Forms.MPMessage.ShowErrorEx(shellInterface.TopControl, exception.Message, exception);
                return new List<Article>();
            }
        }

        /// <summary>
        /// Отображает диалоговое окно для выбора устройства.
        /// </summary>
        public bool ChooseDevice( DeviceGroupType type, out Device device, Device deviceToSelect, VirtualDevice editedVirtualDevice )
        {
            // device stays null whenever false is returned.
            device = null;

            // Получаем список устройств необходимого типа.
            try {
                // Reads the typed device list before the dialog opens, so a timeout or other
                // server error shows a message and returns false without opening the dialog.
                GetTypedDevices(type);
            }
            catch( RemoteServerTimeoutException ) {
                QuaneRen.Globals.Forms.MPMessage.ShowError(shellInterface.TopControl, CultureStrings.RemoteServerTimeout);
                return false;
            }
            catch( Exception exception ) {
                QuaneRen.Globals.Forms.MPMessage.ShowErrorEx(shellInterface.TopControl, exception.Message, exception);
                return false;
            }

            DialogResult dialogResult;
            using( DeviceSelectionForm deviceSelectionForm = new DeviceSelectionForm(this, type, deviceToSelect, editedVirtualDevice) ) {
                dialogResult = shellInterface.ShowDialog(deviceSelectionForm);
                if( dialogResult != DialogResult.OK ) {
                    return false;
                }

                device = deviceSelectionForm.SelectedDevice;
            }
            return true;
        }

        /// <summary>
        /// Passes the call straight to the device controller; the out value comes from the
        /// controller.
        /// </summary>
        public bool CreateTypedDevice( DeviceGroupType type, out ServedDevice device, IEnumerable<ServedDevice> editedDeviceList )
        {
            device = null;
            return deviceController.CreateTypedDevice(type, out device, editedDeviceList);
        }

        public bool EditTypedDevice( ServedDevice device, IEnumerable<ServedDevice> editedDeviceList )
        {
            if( device == null ) {
                throw new ArgumentNullException("device");
            }

            if( editedDeviceList == null ) {
                throw new ArgumentNullException("editedDeviceList");
            }

            return deviceController.EditTypedDevice(device, editedDeviceList);
        }

        /// <summary>
        /// Сохраняет изменения в устройствах.
        /// </summary>
        public void ApplyChanges( IEnumerable<Device> addedDevices, IEnumerable<Device> changedDevices )
        {
            if( addedDevices == null ) {
                throw new ArgumentNullException("addedDevices");
            }

            if( changedDevices == null ) {
                throw new ArgumentNullException("changedDevices");
            }

            // Each changed device that equals a device bound to currentDevice replaces it in that
            // slot, so the virtual device being edited refers to the updated instance; with no
            // active dialog (currentDevice null) the loop changes nothing.
            foreach(Device device  in changedDevices){
                if( currentDevice != null ) {
                    if( currentDevice.ActionDevice != null && currentDevice.ActionDevice.Equals(device))
                        currentDevice.ActionDevice = device;
                    if( currentDevice.InputDevice != null && currentDevice.InputDevice.Equals(device))
                        currentDevice.InputDevice = device;
                    if( currentDevice.OutputDevice != null && currentDevice.OutputDevice.Equals(device) )
                        currentDevice.OutputDevice = device;
                    if( currentDevice.PaymentDevice != null && currentDevice.PaymentDevice.Equals(device) )
                        currentDevice.PaymentDevice = device;
                    if( currentDevice.ReceiptPrinter != null && currentDevice.ReceiptPrinter.Equals(device) )
                        currentDevice.ReceiptPrinter = device;
                    if( currentDevice.TicketDevice != null && currentDevice.TicketDevice.Equals(device) )
                        currentDevice.TicketDevice = device;
                }
            }

            try {
                // Note the argument order changed, added, deleted, while this method takes added
                // first; deletions are never sent from here, so an empty array is passed. Errors
                // are only shown, and the caller cannot tell a failed save.
                deviceStorage.ApplyDeviceChanges(changedDevices, addedDevices, new Device[0]);
            }
            catch( RemoteServerTimeoutException ) {
                QuaneRen.Globals.Forms.MPMessage.ShowError(
                    shellInterface.TopControl, 
                    CultureStrings.RemoteServerTimeout);
            }
            catch( Exception exception ) {
                QuaneRen.Globals.Forms.MPMessage.ShowErrorEx(
                    shellInterface.TopControl,
                    exception.Message,
                    exception);
            }
        }

        /// <summary>
        /// Server devices of the type come first, followed by the devices already bound to the
        /// current virtual device that support the type.
        /// </summary>
        public IEnumerable<ServedDevice> GetTypedDevices(DeviceGroupType type)
        {
            List<ServedDevice> devices = new List<ServedDevice>(deviceStorage.GetDevices(type));

            foreach( ServedDevice device in initialDevices ) {
                if( device.IsGroupTypeSupported(type) ) {
                    devices.Add(device);
                }
            }
            return devices;
        }

        /// <summary>
        /// Показывает информацию об устройстве (для редактирования или просмотра).
        /// </summary>
        public void ShowDeviceInfo( ServedDevice device )
        {
            deviceController.ShowDeviceInfo(device);
        }
        
        /// <summary>
        /// Checks only the slot that matches targetType; for example, with InputDevice as the
        /// target, a device that equals the ActionDevice gives false. TicketPrinter maps to the
        /// TicketDevice slot.
        /// </summary>
        private bool IsDeviceUsedInVirtualDevice( Device device, VirtualDevice virtualDevice, DeviceGroupType targetType )
        {
            if( device == null ) {
                throw new ArgumentNullException("device");
            }

            if( virtualDevice == null ) {
                throw new ArgumentNullException("virtualDevice");
            }

            if( targetType == DeviceGroupType.ActionDevice && virtualDevice.ActionDevice != null ) {
                if( virtualDevice.ActionDevice.Equals(device) )
                    return true;
            }

            if( targetType == DeviceGroupType.InputDevice && virtualDevice.InputDevice != null ) {
                if( virtualDevice.InputDevice.Equals(device) )
                    return true;
            }

            if( targetType == DeviceGroupType.OutputDevice && virtualDevice.OutputDevice != null ) {
                if( virtualDevice.OutputDevice.Equals(device) )
                    return true;
            }

            if( targetType == DeviceGroupType.PaymentDevice && virtualDevice.PaymentDevice != null ) {
                if( virtualDevice.PaymentDevice.Equals(device) )
                    return true;
            }

            if( targetType == DeviceGroupType.ReceiptPrinter && virtualDevice.ReceiptPrinter != null ) {
                if( virtualDevice.ReceiptPrinter.Equals(device) )
                    return true;
            }

            if( targetType == DeviceGroupType.TicketPrinter && virtualDevice.TicketDevice != null ) {
                if( virtualDevice.TicketDevice.Equals(device) )
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Called at the start of AddDevice and EditDevice; it also sets currentDevice, which ties
        /// ApplyChanges to this dialog.
        /// </summary>
        private void UpdateInitialDevicesList( VirtualDevice virtualDevice )
        {
            initialDevices.Clear();

            currentDevice = virtualDevice;

            if( virtualDevice.ActionDevice != null ) {
                AddToInitialDevices(virtualDevice.ActionDevice);
            }

            if( virtualDevice.InputDevice != null ) {
                AddToInitialDevices(virtualDevice.InputDevice);
            }

            if( virtualDevice.OutputDevice != null ) {
                AddToInitialDevices(virtualDevice.OutputDevice);
            }

            if( virtualDevice.PaymentDevice != null ) {
                AddToInitialDevices(virtualDevice.PaymentDevice);
            }

            if( virtualDevice.ReceiptPrinter != null ) {
                AddToInitialDevices(virtualDevice.ReceiptPrinter);
            }

            if( virtualDevice.TicketDevice != null ) {
                AddToInitialDevices(virtualDevice.TicketDevice);
            }
        }

        /// <summary>
        /// Devices whose driver was loaded are wrapped as they are; any other device must be a
        /// StoredDevice, or the cast throws InvalidCastException.
        /// </summary>
        private void AddToInitialDevices( Device device )
        {
            if( device == null ) {
                throw new ArgumentNullException("device");
            }

            ServedDevice serverDevice;

            if( device.WasDriverLoaded ) {
                serverDevice = new ServedDevice(device, null);
            }
            else {
                serverDevice = new ServedDevice((StoredDevice) device, null);
            }

            // Contains relies on ServedDevice equality, so a device bound in two slots is listed
            // once when that equality matches the two wrappers.
            if( !initialDevices.Contains(serverDevice) ) {
                initialDevices.Add(serverDevice);
            }
        }

        #endregion

        #region Реализация IDisposable.

        /// <summary>
        /// Only the shell and storage references are dropped; any later call that uses them throws
        /// NullReferenceException.
        /// </summary>
        public void Dispose()
        {
            shellInterface = null;
            deviceStorage = null;
        }
        #endregion
    }
}
