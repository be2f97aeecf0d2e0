using System;
using System.Collections.Generic;
using System.IO;
using QuaneRen.MP2003.DeviceSupport.Entities;
using QuaneRen.MP2003.DeviceSupport.Support;
using QuaneRen.PrintService.Globals;
using QuaneRen.Globals;


namespace QuaneRen.MP2003.PrintServer.PrintersSupport
{
    /// <summary>
    ///		Провайдер данных для списка принтеров, сохраняющий настройки в заданный
    ///		файл.
    ///		Данный класс не поддерживает автоматическую синхронизацию объектов устройств, 
    ///		создаваемых функцией LoadDevices, и объектов устройств, сохранямых функцией 
    ///		SaveDevices. Необходимо самостоятельно синхронизировать состояния устройств
    ///		в данных устройствах, а так же вновь получать объектов устройств
    ///		после сохранения данных, дабы избежать рассинхронизаций.
    /// </summary>
    public sealed class PrintersGateway
    {
        #region constructor

        /// <summary>
        ///		Класс для работы с настройками устройств.
        /// </summary>
        /// <param name="filePath">
        ///		Полный путь к файлу, в котором содержаться сведения о настройках устройств.
        ///		Файл доложен быть доступным.
        /// </param>
        /// <param name="synchronizer">
        ///		Провайдер базы данных устройств.
        /// </param>
        public PrintersGateway(string filePath, DeviceSynchronizer synchronizer)
        {            
            // Both arguments are checked before any field is set, so a failed constructor never
            // leaves a half-built gateway.
            if (filePath == null)
                throw new ArgumentNullException("filePath");
            if (synchronizer == null)
                throw new ArgumentNullException("synchronizer");

            this.filePath				= filePath;
            this.synchronizer			= synchronizer;
            this.storedDeviceMapper	= new StoredDeviceMapper();
        }

        #endregion

        #region interface

        /// <summary>
        ///		Загрузка списка устройств из внешнего хранилища.
        /// </summary>
        public IEnumerable<Device> LoadPrinters()
        {
            // A missing file is not an error: it means no printers are configured yet, and an
            // empty list is returned.
            if (File.Exists(filePath))
            {
                SettingsDataSet dataSet = new SettingsDataSet();
                try
                {
                    dataSet.ReadXml(filePath);
                }
                catch (Exception exception)
                {
                    // The read failure is wrapped with a localized message and logged here before
                    // rethrowing, so the caller sees the settings-file error with the parser error
                    // kept as the inner exception.
                    Exception ex = new Exception(CultureStrings.SettingsFileLoadingError, exception);

                    Log.Write(ex, this);
                    throw ex;
                }

                // Загрузка данных об устройствах:
                IEnumerable<StoredDevice> storedDevices = storedDeviceMapper.LoadStoredDevices(dataSet);

                // Синхронизация устройств, и создание окончательных объектов:
                return this.synchronizer.CreateDevices(storedDevices);
            }
            else
                return new List<Device>();		
        }
        
        /// <summary>
        ///		Сохранить список устройств во внешнем источнике.
        /// </summary>
        public void SaveDevices(IEnumerable<Device> devices)
        {
            if (devices == null)
                throw new ArgumentNullException("devices");

            // Загрузка данных о сохраненных устройствах:
            SettingsDataSet	dataSet	= new SettingsDataSet();
            
            // The existing file is read first so that the other tables in the same settings file,
            // such as application parameters, survive the rewrite; only the printer tables are
            // replaced by the mapper.
            if (File.Exists(filePath))
                dataSet.ReadXml(filePath);

            // Формирование нового представления списка устройств:
            this.storedDeviceMapper.SaveDevices(devices, dataSet);

            // Запись данных о устройствах:
            dataSet.WriteXml(filePath);
        }
        #endregion

        #region private

        private string						filePath;
        private StoredDeviceMapper			storedDeviceMapper;
        private DeviceSynchronizer	synchronizer;

        #endregion
    }
}
