using System;
using System.Collections.Generic;
using QuaneRen.MP2003.DeviceSupport.Entities;
using QuaneRen.MP2003.PrintServer.PrintersSupport;
using QuaneRen.MP2003.PrintServer.Settings;
using QuaneRen.MP2003.ProcessingCenter.RemoteServiceBase;
namespace QuaneRen.MP2003.PrintServer.RemoteAccess
{
    /// <summary>
    ///		Интерфейс удаленного объекта.
    /// </summary>
    public interface IRemoteServer : IRemoteServiceBase
    {
        #region server control

        /// <summary>
        ///		Запуск сервера.
        /// </summary>
        /// <exception cref="System.Exception"/>
        void Start();

        /// <summary>
        ///		Остановка сервера.
        /// </summary>
        /// <exception cref="System.Exception"/>
        void Stop();

        /// <summary>
        ///		Состояние сервера печати.
        /// </summary>
        ServerState GetState();
        #endregion

        #region settings

        /// <summary>
        ///		Загрузка настроек.
        /// </summary>
        CommonSettings LoadSettings();

        /// <summary>
        ///		Сохранение настроек.
        /// </summary>
        void SaveSettings(CommonSettings settings);
        #endregion

        #region devices

        /// <summary>
        ///		Загрузка сведений об устройствах.
        /// </summary>
        IEnumerable<Device> LoadPrinters();

        /// <summary>
        ///		Загрузка списка драйверов устройств.
        /// </summary>
        IEnumerable<DriverDevice> GetDrivers();
                
        /// <summary>
        ///     Создание нового устройства.
        /// </summary>
        Device CreateNewDevice(DriverDevice driverDevice);
        /// <summary>
        ///		Сохранение настроек.
        /// </summary>
        void SaveDevices(IEnumerable<Device> devices);
        #endregion

        #region system logging

        /// <summary>
        ///		Загрузка системных событий.
        /// </summary>
        IEnumerable<SystemEvent> GetSysLogEvents(SystemEventFilter filter);
        #endregion

        #region printing control

        /// <summary>
        ///		Загрузка доступных шаблонов печати.
        /// </summary>
        IEnumerable<PrintingTemplate> GetPrinterTemplates();

        /// <summary>
        ///		Выполнение печати с использованием заданного шаблона.
        /// </summary>
        void ProceedPrinting(Device device, PrintingTemplate template, String message);
 
        #endregion
    }
}
