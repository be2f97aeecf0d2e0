/*
 * Opens and sets up one fiscal printer from the plugin settings and a cash profile, then passes
 * order calls through to it. Start turns off the restaurant printer check, makes the profile
 * current, applies the stored settings to the driver's parameters, opens the printer and calls
 * Init, and finally records the printer, settings and parameters in fiscalData. SetOrder,
 * BillOrder and CancelOrder first reopen and reinitialize the printer if it is closed, then
 * forward the call. Start must succeed before any other method is called, since all of them read
 * fiscalData. Stop closes the printer and turns the restaurant printer check back on.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ApplicationLayer
{
    using QuaneRen.Devices;
    using QuaneRen.Devices.Printers;
    using QuaneRen.Globals;
    using QuaneRen.MP2003.CashDesk.CashDeskSys;
    using QuaneRen.MP2003.CashDesk.Globals;
    using QuaneRen.MP2003.DataProviders;
    using QuaneRen.MP2003.ProcessingCashDesk.Entities.Profile;
    using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.Settings;
    using QuaneRen.MP2003.Wrappers;
    using System;
    using System.Collections.Generic;

    internal class FiscalService
    {
        /// <summary>
        /// Assigned only at the very end of a successful Start, and null until then.
        /// </summary>
        private FiscalData fiscalData;

        public void Start( MPCashDeskPluginSettings pluginSettings, CashParameters cashProfileParameters )
        {
            if ( pluginSettings == null )
            {
                throw new ArgumentNullException( "pluginSettings" );
            }

            if ( cashProfileParameters == null )
            {
                throw new ArgumentNullException( "cashProfileParameters" );
            }

            // Any failure below, including a failed cast or a failed profile load, reaches the
            // caller as an InvalidOperationException carrying InitPrinterError.
            try
            {
                // CheckRestaurantPrinters - если этого не делать, то во время инициализации происходит ошибка
                // в таком случае даже если печатать чек через ассистент, то XML не будет сформирован 
                // без кухонных и барных принтеров
                DeviceManager.GetUniqueInstance().CheckRestaurantPrinters = false;

                DeviceSettingsInfo printerInfo = pluginSettings.Printer;

                // The driver is found by the device name in the settings, and the cast throws if
                // that driver is not an IFiscalPrinter.
                IFiscalPrinter printer = ( IFiscalPrinter )DeviceInfo.GetDevice( DeviceType.FiscalPrinter, printerInfo.DeviceName ).DeviceDriver;

                // устанавливаем локальный профиль
                System.Collections.Hashtable connectionParams = RDMSCommon.LoadConnectionParams();

                // Это костыль
                if ( SharedDataHolder.Instance.DataHolder == null )
                {
                    // The shared data holder is set up only once, from the loaded connection
                    // parameters; later calls reuse whatever holder already exists.
                    SharedDataHolder.Instance.InitDataHolder( connectionParams );
                }

                // The profile is built from the configured profile id and area using the shared
                // holder's local database, and SetProfile makes it the current profile.
                CashProfile currentProfile = ReceiptProfileFactory.GetProfile(
                    pluginSettings.CashProfileId,
                    pluginSettings.SAreaId,
                    SharedDataHolder.Instance.DataHolder.LocalDB,
                    true );

                CashProfile.SetProfile( currentProfile );

                // The license flag is true only when the driver also implements IPcsFiscalPrinter.
                currentProfile.IsRunLicensePks = printer is IPcsFiscalPrinter;

                // The stored settings string is laid over the driver's current parameters, and the
                // merged copies are assigned back to the driver.
                printer.Parameters = DeviceHelper.GetDeviceParameters( new List<Parameter>( printer.Parameters ), printerInfo.Settings ).ToArray();

                try
                {
                    // An open failure is only logged, so Start can still finish with a closed
                    // printer; Init is then skipped, and the first order call retries through
                    // InitializePrinterIfNeed.
                    printer.Open( printerInfo.Port );
                }
                catch ( Exception ex )
                {
                    QuaneRen.Globals.Log.Write( new InvalidOperationException( CultureStrings.OpenPrinterError, ex ), QuaneRen.Globals.Log.MessageType.Normal, this );
                }

                if ( printer.IsOpened )
                {
                    // Init receives the profile's receipt header and footer texts and printer
                    // options; the same argument list is repeated in InitializePrinterIfNeed.
                    printer.Init(
                        cashProfileParameters.ReceiptHeader,
                        cashProfileParameters.ReceiptFooter,
                        cashProfileParameters.ReceiptFirstHeader,
                        cashProfileParameters.ReceiptEndFooter,
                        null,
                        null,
                        cashProfileParameters.GetPrinterOptions() );
                }

                // This is reached even when the printer failed to open, so the later reopen has
                // the port and profile parameters it needs.
                this.fiscalData = new FiscalData
                {
                    Printer = printer,
                    PluginSettings = pluginSettings,
                    CashProfileParameters = cashProfileParameters
                };
            }
            catch ( Exception ex )
            {
                throw new InvalidOperationException( CultureStrings.InitPrinterError, ex );
            }
        }

        public void SetOrder( PrinterOrderInfo order )
        {
            // Each order call makes sure the printer is open first; a failed reopen throws before
            // the order reaches the driver.
            InitializePrinterIfNeed();

            this.fiscalData.Printer.SetOrder( order );
        }

        public void BillOrder( string orderNum )
        {
            InitializePrinterIfNeed();

            this.fiscalData.Printer.BillOrder( orderNum );
        }

        public void CancelOrder( string orderNum )
        {
            InitializePrinterIfNeed();

            this.fiscalData.Printer.CancelOrder( orderNum );
        }

        public void Stop()
        {
            try
            {
                // The printer is closed only if it is open, so Stop also works after an open that
                // failed.
                if ( this.fiscalData.Printer.IsOpened )
                {
                    this.fiscalData.Printer.Close();
                }

                // Restores the check that Start turned off.
                DeviceManager.GetUniqueInstance().CheckRestaurantPrinters = true;
            }
            catch ( Exception ex )
            {
                throw new InvalidOperationException( CultureStrings.ClosePrinterError, ex );
            }
        }

        private void InitializePrinterIfNeed()
        {
            try
            {
                // The printer is reopened on the configured port and Init runs again with the same
                // profile texts, because Init was skipped or lost while the printer was closed.
                if ( !this.fiscalData.Printer.IsOpened )
                {
                    // переинициализируем принтер
                    this.fiscalData.Printer.Open( this.fiscalData.PluginSettings.Printer.Port );

                    this.fiscalData.Printer.Init( this.fiscalData.CashProfileParameters.ReceiptHeader,
                        this.fiscalData.CashProfileParameters.ReceiptFooter,
                        this.fiscalData.CashProfileParameters.ReceiptFirstHeader,
                        this.fiscalData.CashProfileParameters.ReceiptEndFooter, null, null,
                        this.fiscalData.CashProfileParameters.GetPrinterOptions() );
                }
            }
            catch ( Exception ex )
            {
                throw new InvalidOperationException( CultureStrings.InitPrinterError, ex );
            }
        }

        /// <summary>
        /// Holds everything InitializePrinterIfNeed needs to reopen the printer without going back
        /// to the settings or profile sources.
        /// </summary>
        private class FiscalData
        {
            public IFiscalPrinter Printer { get; set; }

            public MPCashDeskPluginSettings PluginSettings { get; set; }

            public CashParameters CashProfileParameters { get; set; }
        }
    }
}
