/*
 * Plugin division for virtual devices: it hosts a VirtualDeviceControl, gets virtual devices and
 * their states from the remote storage, and hands viewing, adding and editing to a
 * VirtualDeviceEditor that it creates with the same storage and controller. Deletion happens here
 * after a Yes answer to a confirmation question. GetControl creates the control, and the run-mode,
 * connection, refresh and Dispose methods expect that control to exist. SetShellInterface must be
 * called before any error can be shown. The virtual device list is cached in devices;
 * AddVirtualDevice and EditDevice fetch it only when the cache is still null.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.Globals.Forms;
using QuaneRen.MP2003.DeviceSupport.Entities;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.DivisionSupport;
using QuaneRen.MP2003.TSServer.DeviceSupport;
using QuaneRen.MP2003.TSServer.Service;
using QuaneRen.MP2003.TSServer.TSServerPlugin.DeviceSupport;
using QuaneRen.MP2003.TSServer.TSServerPlugin.ServerInteract;

namespace QuaneRen.MP2003.TSServer.TSServerPlugin.VirtualDevicesDivisionUnits
{
    /// <summary>
    /// Компонент плагина, отвечающий за работу с виртуальными устройствами.
    /// </summary>
    sealed class VirtualDevicesDivision : Division
    {
        #region Поля.
        /// <summary>
        /// Created in GetControl; it stays null until then.
        /// </summary>
        private VirtualDeviceControl virtualDevicesControl = null;
        private RemoteServerDeviceStorage deviceStorage;
        private IShellInterface shellInterface;
        private VirtualDeviceEditor editor;

        /// <summary>
        /// Cached result of the last GetVirtualDevices call, passed to the editor so add and edit
        /// dialogs can see the existing virtual devices.
        /// </summary>
        private IEnumerable<VirtualDevice> devices;
        #endregion

        #region Конструктор.

        /// <summary>
        /// The controller is not stored here; only the editor keeps it.
        /// </summary>
        public VirtualDevicesDivision(RemoteServerDeviceStorage deviceStorage, DeviceController deviceController)
            :base(CultureStrings.VirtualDevicesDivisionName,  CultureStrings.VirtualDevicesDivisionName, Images.VirtualDevice16x16, true)
        {
            if(deviceStorage == null){
                throw new ArgumentNullException("deviceStorage");
            }

            if(deviceController == null ){
                throw new ArgumentNullException("deviceController");
            }
            
            this.deviceStorage = deviceStorage;

            editor = new VirtualDeviceEditor(deviceStorage, deviceController);
        }

        #endregion

        #region Методы.

        /// <summary>
        /// Switches the control between run and stop modes; it requires GetControl to have run.
        /// </summary>
        public void ProceedRunningState( bool isRunning )
        {
            if( isRunning ) {
                virtualDevicesControl.SetRunMode();
            }
            else {
                virtualDevicesControl.SetStopMode();
            }
        }

        public void RefreshDeviceList()
        {
            virtualDevicesControl.RefreshEventsList(this, EventArgs.Empty);
        }
        
        /// <summary>
        /// Отображает информацию о виртуальном устройстве.
        /// </summary>
        public void ShowVirtualDeviceInfo( VirtualDevice device )
        {
            editor.ShowDeviceInfo(device);
        }

        /// <summary>
        /// Получает список виртуальных устройств.
        /// </summary>
        public IEnumerable<VirtualDevice> GetVirtualDevices()
        {
            // Both catches show the message and then rethrow, so callers get the exception as
            // well; AddVirtualDevice and EditDevice catch it and return false.
            try {
                devices = deviceStorage.GetVirtualDevices(); ;
                return devices;
            }
            catch( RemoteServerTimeoutException ) {
                MPMessage.ShowError(shellInterface.TopControl, CultureStrings.RemoteServerTimeout);
                throw;
            }
            catch( Exception exception ) {
                MPMessage.ShowErrorEx(shellInterface.TopControl, exception.Message, exception);
                throw;
            }
        }

        /// <summary>
        /// Получает состояния виртуальных устройств.
        /// </summary>
        public IEnumerable<VirtualDeviceState> GetVirtualDevicesStates()
        {
            try {
                return deviceStorage.GetVirtualDeviceStates();
            }
            catch( RemoteServerTimeoutException ) {
                MPMessage.ShowError(shellInterface.TopControl, CultureStrings.RemoteServerTimeout);
                throw;
            }
            catch( Exception exception ) {
                MPMessage.ShowErrorEx(shellInterface.TopControl, exception.Message, exception);
                throw;
            }
        }
        
        /// <summary>
        /// Отображает окно добавления нового виртуального устройства.
        /// </summary>
        /// <returns>true для успешного сохранения, false в противном случае.</returns>
        public bool AddVirtualDevice()
        {
            try {
                // The list is fetched only once; later adds reuse the cached list until
                // GetVirtualDevices is called again.
                if( devices == null ) {
                    GetVirtualDevices();
                }
            }
            catch {
                // The error was already shown inside GetVirtualDevices, so it is only turned into
                // false here.
                return false;
            }

            return editor.AddDevice(devices);
        }

        /// <summary>
        /// Отображает окно редактирования виртуального устройства.
        /// </summary>
        /// <param name="device">Отредактированное связанное виртуальное устройство.</param>
        public bool EditDevice( VirtualDevice device )
        {
            if( device == null ) {
                throw new ArgumentNullException("device");
            }

            try {
                if( devices == null ) {
                    GetVirtualDevices();
                }
            }
            catch {
                return false;
            }

            return editor.EditDevice(device, devices);
        }

        /// <summary>
        /// Удаляет виртуальное устройство.
        /// </summary>
        public bool DeleteDevice( VirtualDevice device )
        {
            if( device == null ) {
                throw new ArgumentNullException("device");
            }

            try {
                // Only a Yes answer deletes; No and Cancel both return false. The cached devices
                // list is not changed here.
                if( MPMessage.YesNoCancelQuestion(CultureStrings.DeleteVirtualDeviceQuestion) == DialogResult.Yes ) {
                    deviceStorage.DeleteVirtualDevice(device);

                    return true;
                }
                else {
                    return false;
                }
            }
            catch( RemoteServerTimeoutException ) {
                MPMessage.ShowError(shellInterface.TopControl, CultureStrings.RemoteServerTimeout);
                return false;
            }
            catch( Exception exception ) {
                MPMessage.ShowErrorEx(shellInterface.TopControl, exception.Message, exception);
                return false;
            }
        }
        
        /// <summary>
        /// Переходит в состояние подключения.
        /// </summary>
        public void SetConnectedState()
        {
            virtualDevicesControl.SetConnectedState();
        }

        /// <summary>
        /// Переходит в состояние отключения.
        /// </summary>
        public void SetDisconnectedState()
        {
            // Open modal dialogs are closed before the control switches to the disconnected state,
            // so no editor dialog is left open.
            editor.CloseActiveForms();
            virtualDevicesControl.SetDisonnectedState();
        }

        public void SetShellInterface( IShellInterface shellInterface )
        {
            if( shellInterface == null ) {
                throw new ArgumentNullException("shellInterface");
            }

            this.shellInterface = shellInterface;
            // Each call adds another handler, so calling this twice makes F5 refresh twice.
            shellInterface.KeyDown += new KeyEventHandler(shellInterface_KeyDown);
            editor.SetShellInterface(shellInterface);
        }
        
        private void shellInterface_KeyDown( object sender, KeyEventArgs e )
        {
            // При нажатии F5 обновляем список устройств.
            if( e.KeyCode == Keys.F5 ) {
                virtualDevicesControl.RefreshEventsList(this, EventArgs.Empty);
            }
        }
        #endregion

        #region Переопределение методов Division.

        protected override Control GetControl()
        {
            // Each call creates a new control and replaces the field, and the division's methods
            // then act on the latest control.
            virtualDevicesControl = new VirtualDeviceControl(this);
            return virtualDevicesControl;
        }
        #endregion

        #region Реализация IDispose.

        public override void Dispose()
        {
            deviceStorage = null;

            // A new delegate instance still removes the handler, since delegates with the same
            // target and method are equal; this needs SetShellInterface and GetControl to have
            // run, otherwise it throws NullReferenceException.
            shellInterface.KeyDown -= new KeyEventHandler(shellInterface_KeyDown);
            shellInterface = null;

            virtualDevicesControl.Dispose();
            virtualDevicesControl = null;

            editor.Dispose();
            editor = null;
        }
        
        #endregion
    }
}
