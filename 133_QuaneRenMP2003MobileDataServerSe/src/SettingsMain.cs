/*
 * Groups the service's settings over one database accessor and a shared DataSetSettings. The
 * constructor builds the receipt calculation section on that dataset, and Load and Save forward to
 * it. Callers in this service call Load before reading any values and call Save only after the
 * user has accepted the dialog.
 */
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.MobileDataServer.Service.Receipt
{
    internal class SettingsMain
    {
        private IMPDataBase baseAccessor;
        private DataSetSettings settDataset;
        private SettingsReceiptCalculation receiptCalculation;

        public SettingsMain(IMPDataBase baseAccessor)
        {
            this.baseAccessor = baseAccessor;
            settDataset = new DataSetSettings();

            receiptCalculation = new SettingsReceiptCalculation(baseAccessor, settDataset);
        }

        public void Load()
        {
            receiptCalculation.Load();
        }

        public void Save()
        {
            receiptCalculation.Save();
        }
        /// <summary>
        /// Настройки покупательской корзины.
        /// </summary>
        public SettingsReceiptCalculation ReceiptCalculation
        {
            get { return receiptCalculation; }
        }
    }
}
