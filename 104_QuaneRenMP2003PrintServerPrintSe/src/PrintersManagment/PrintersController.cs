/*
 * Runs the print-server plugin's printer management dialogs. It loads devices, printing templates
 * and drivers through the remote server controller, shows forms through the shell interface, and
 * sends edits or print requests back to the server. PrintersController needs its remote controller
 * at construction and then a shell interface from SetShellInterface before any dialog or error
 * path runs, because every form and message uses it. Each remote call catches its own failures: a
 * timeout shows a localized message and any other exception shows its own message, after which the
 * method returns false or returns early instead of rethrowing. EditPrinters keeps a
 * DeviceStateHelper snapshot of the loaded devices so it saves only when something changed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.Globals.Forms;
using QuaneRen.MP2003.DeviceSupport.Entities;
using QuaneRen.MP2003.PrintServer.PrintersSupport;
using QuaneRen.MP2003.PrintServer.PrintServerPlugin.ServerInteract;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase;

namespace QuaneRen.MP2003.PrintServer.PrintServerPlugin.PrintersManagment
{
    internal sealed class PrintersController
    {
        /// <summary>
        /// Set only by SetShellInterface and null until then, so a dialog or an error message shown
        /// before that call has no shell to use.
        /// </summary>
        IShellInterface shellInterface;

        RemoteServerController remoteController;

        /// <summary>
        /// Replaced on every EditPrinters call with a snapshot of the devices just loaded from the
        /// server.
        /// </summary>
        DeviceStateHelper deviceStateHelper;


        public PrintersController(RemoteServerController remoteController)
        {
            if (remoteController == null)
            {
                throw new ArgumentNullException("remoteController");
            }

            this.remoteController = remoteController;
        }


        public void SetShellInterface(IShellInterface shellInterface)
        {
            if (shellInterface == null)
            {
                throw new ArgumentNullException("shellInterface");
            }

            this.shellInterface = shellInterface;
        }


        public bool EditPrinters()
        {
            IEnumerable<Device> devices;

            try
            {
                devices = this.remoteController.LoadPrinters();
            }
            catch (RemoteServerTimeoutException)
            {
                MPMessage.ShowError(this.shellInterface.TopControl, CultureStrings.RemoteServerTimeout);
                return false;
            }
            catch (Exception e)
            {
                MPMessage.ShowErrorEx(this.shellInterface.TopControl, e.Message, e);
                return false;
            }

            // The snapshot is taken before the form can alter anything, so HasChanges can compare
            // the user's result with what the server returned.
            this.deviceStateHelper = new DeviceStateHelper(devices);

            IEnumerable<Device> editedDevices;
            using (DeviceListForm deviceListForm = new DeviceListForm(this, devices, this.shellInterface))
            {
                DialogResult result = this.shellInterface.ShowDialog(deviceListForm);
                if (result != DialogResult.OK)
                {
                    return false;
                }

                // Read inside the using block, before the form is disposed.
                editedDevices = deviceListForm.Devices;
            }

            // A true result means the dialog was accepted, the list changed and the server save
            // did not throw. A cancelled dialog or an unchanged list returns false without any
            // save round trip.
            if (!this.deviceStateHelper.HasChanges(editedDevices))
            {
                return false;
            }

            try
            {
                this.remoteController.SaveDevices(editedDevices);
            }
            catch (RemoteServerTimeoutException)
            {
                MPMessage.ShowError(this.shellInterface.TopControl, CultureStrings.RemoteServerTimeout);
                return false;
            }
            catch (Exception e)
            {
                MPMessage.ShowErrorEx(this.shellInterface.TopControl, e.Message, e);
                return false;
            }

            return true;
        }


        public void PrintTestPage()
        {
            IEnumerable<Device> devices;

            IEnumerable<PrintingTemplate> templates;

            try
            {
                devices = this.remoteController.LoadPrinters();
                // Both loads share one try block, so a failure in either shows a single message
                // and the test-print form is never opened.
                templates = this.remoteController.GetPrinterTemplates();
            }
            catch (RemoteServerTimeoutException)
            {
                MPMessage.ShowError(this.shellInterface.TopControl, CultureStrings.RemoteServerTimeout);
                return;
            }
            catch (Exception e)
            {
                MPMessage.ShowErrorEx(this.shellInterface.TopControl, e.Message, e);
                return;
            }

            using (TestPrintingForm form = new TestPrintingForm(this, devices, templates, this.shellInterface))
            {
                this.shellInterface.ShowDialog(form);
            }
        }


        /// <summary>
        /// The test-print form is given this controller. Failures here are shown to the user but
        /// not returned, so the caller cannot tell whether printing succeeded.
        /// </summary>
        public void ProceedPrinting(Device device, PrintingTemplate template, string message)
        {
            if (template == null)
            {
                throw new ArgumentNullException("template");
            }

            if (message == null)
            {
                throw new ArgumentNullException("message");
            }

            try
            {
                this.remoteController.ProceedPrinting(device, template, message);
            }
            catch (RemoteServerTimeoutException)
            {
                MPMessage.ShowError(this.shellInterface.TopControl, CultureStrings.RemoteServerTimeout);
            }
            catch (Exception e)
            {
                MPMessage.ShowErrorEx(this.shellInterface.TopControl, e.Message, e);
            }
        }


        /// <summary>
        /// Offers only receipt-printer drivers. The device is non-null only when CreateNewDevice
        /// returned one and the method returns true. A cancelled dialog or any error leaves it
        /// null.
        /// </summary>
        public bool AddDevice(out Device device)
        {
            device = null;

            try
            {
                // The driver fetch, the selection dialog and device creation share one try block,
                // so an exception from any of them is shown and yields false.
                IEnumerable<DriverDevice> driverDevices = remoteController.GetDrivers();

                using (DriverSelectionForm driverSelectionForm = new DriverSelectionForm(
                    driverDevices, DeviceGroupType.ReceiptPrinter))
                {
                    DialogResult result = shellInterface.ShowDialog(driverSelectionForm);
                    if (result != DialogResult.OK)
                    {
                        return false;
                    }

                    DriverDevice driverDevice = driverSelectionForm.DriverDevice;

                    device = remoteController.CreateNewDevice(driverDevice);
                }

                return true;
            }
            catch (RemoteServerTimeoutException)
            {
                MPMessage.ShowError(this.shellInterface.TopControl, CultureStrings.RemoteServerTimeout);
                return false;
            }
            catch (Exception e)
            {
                MPMessage.ShowErrorEx(this.shellInterface.TopControl, e.Message, e);
                return false;
            }
        }
    }
}
