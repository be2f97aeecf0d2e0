using System;
using System.Collections.Generic;
using QuaneRen.Devices;
using System.Collections;
using QuaneRen.Globals;
using System.Threading;
using System.Runtime.CompilerServices;
using QuaneRen.Devices.Printers;
using QuaneRen.Devices.Scales;
using QuaneRen.Devices.InputDevices.CardReaders;
using QuaneRen.Devices.InputDevices.TMKeyReaders;
using QuaneRen.Devices.InputDevices.ProximityReaders;
using QuaneRen.Devices.OutputDevices;
using QuaneRen.Devices.InputDevices.RemoteDevices;
using QuaneRen.MP2003.ProcessingCashDesk.Entities.Profile;
using QuaneRen.MP2003.ProcessingCashDesk.Globals;
using System.Windows.Forms;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.Devices.InputDevices.Keyboards;
using QuaneRen.Devices.InputDevices.BarcodeScaners;
using QuaneRen.Devices.BankTerminals;

namespace QuaneRen.MP2003.ProcessingCashDesk.DeviceManagement
{
    #region пользовательские классы
    /// <summary>
    /// класс аргументов событий приходящих при срабатывании на устройстве события получения
    /// строки
    /// </summary> 
	public class StringMessageEventArgs : EventArgs
	{
		/// <summary> строка пришедшая при срабатывании на устройстве события получения строки </summary>
		private string message;
		/// <summary> если true то строка пришла по частям завершающий знак это LF</summary> 
        private bool pieceOfMessage;
		/// <summary>
		/// The configuration record of the sending device. Weight events carry null here.
		/// </summary>
		private Device device;
        /// <summary> флаг того что считыватель уже обрабатывает полученную информацию </summary> 
        private bool alreadyWorking;
        /// <summary> Дополнительные параметры</summary> 
        private object extData;
		/// <summary>
		/// конструктор
		/// </summary> 
		/// <param name="message">строка пришедшая при срабатывании на устройстве события получения строки</param>
		/// <param name="pieceOfMessage">если true то строка пришла по частям завершающий знак это LF</param> 
		/// <param name="device">устройство на котором сработало событие</param>
		public StringMessageEventArgs(string message,bool pieceOfMessage,Device device)
		{
			// Device is read-only after construction, while the other values can be changed by the
			// handlers that share this object.
			this.pieceOfMessage = pieceOfMessage;
			this.message = message;
            this.device = device;
		}
		/// <summary>
		/// строка пришедшая при срабатывании на устройстве события получения строки
		/// </summary> 
		/// <value>Строка</value>
		public string Message
		{
			get {return message;}
			set {message = value;}

		}
		/// <summary>
		/// если true то строка пришла по частям завершающий знак это LF
		/// </summary> 
		/// <value>true/false</value>
		public bool PieceOfMessage
		{
			get {return pieceOfMessage;}
			set {pieceOfMessage = value;}
		}
        /// <summary>
        /// устройство на котором сработало событие и которое послало строку
        /// </summary> 
        /// <value>Устройство</value>
        public Device Device
        {
            get { return device; }
        }
        /// <summary>
        /// флаг того что считыватель уже обрабатывает полученную информацию
        /// </summary>
        /// <value>Флаг</value>
        public bool AlreadyWorking
        {
            get { return alreadyWorking; }
            set { alreadyWorking = value; }
        }
        /// <summary>
        /// Дополнительные параметры
        /// </summary>
        public object ExtData
        {
            get { return extData; }
            set { extData = value; }
        }
	}

    /// <summary>
    /// класс аргументов события нажатия клавиши
    /// </summary> 
    public class KeyDownEventArgs : KeyEventArgs
    {
        /// <summary>
        /// Set by a handler to mark that a fast key was acted on. It stays on this args object
        /// only.
        /// </summary>
        bool fastKeyCommited;
        /// <summary>
        /// конструктор
        /// </summary> 
        /// <param name="keyData">Нажатая клавиша</param>
        public KeyDownEventArgs(Keys keyData)
            : base(keyData)
        {
           
        }
        /// <summary>
        /// Флаг, указывающий на то что фаст клавиша была обработана
        /// </summary> 
        /// <value>true/false</value>
        public bool FastKeyCommited
        {
            get { return fastKeyCommited; }
            set { fastKeyCommited = value; }
        }
    }
    #endregion
    #region Интерфейсы окна кассы
    /// <summary>
    /// интерфейс для работы с индикатором кассира
    /// </summary>
    interface IPrimaryPrinterIndicator
    {
        /// <summary>
        /// количество строк на индикаторе
        /// </summary>
        /// <value>количество строк</value> 
        int RowCount { get; }
        /// <summary>
        /// длина одной строки на индикаторе
        /// </summary>
        /// <value>длина строки</value> 
        int RowLength { get; }
        /// <summary>
        /// Вывод сообщения на индикатор с указанием строки вывода
        /// </summary>
        /// <param name="message">длинное сообщение</param>
        /// <param name="row">строка вывода сообщения</param>
        void ShowMessage(string message, int row);
        /// <summary>
        /// Вывод сообщения на индикатор
        /// </summary>
        /// <param name="message">длинное сообщение</param>
        void ShowMessage(string message);
        /// <summary>
        /// Очистка индикатора
        /// </summary>
        void Clear();
    }
    /// <summary>
    /// Окно совершения оплат через БКА
    /// </summary>
    public interface IShowBankTerminalPayment
    {
        /// <summary>
        /// Заполнить дополнительные атрибуты для совершения платежа если они заполняются вручную кассиром
        /// </summary> 
        /// <param name="extParameters">Массив атрибутов</param>
        /// <returns>true если были заполнены</returns> 
        bool FillExtParameters(TransactionInfoParameter[] extParameters);

        /// <summary>
        /// Показать ошибку
        /// </summary> 
        /// <param name="message">Сообщение</param>
        void ShowError(string message);
        /// <summary>
        /// Объект содержащий методы для работы с совершением оплат с помощью БКА
        /// </summary> 
        /// <value>Объект</value>
        IBankTerminalPaymentActions BankTerminalPaymentActions { set; }

        /// <summary>
        /// Показать состояние платежа
        /// </summary>
        /// <param name="message">Сообщение</param>
        void ShowPaymentStatus(string message);
    }
    /// <summary>
    /// Действия над процессом совершения оплаты
    /// </summary>
    public interface IBankTerminalPaymentActions
    {
        /// <summary>
        /// Прекращение совершения платежа
        /// </summary>
        void StopPayment();
        /// <summary>
        /// Подтверждение совершения платежа
        /// </summary> 
        /// <param name="confirmCode">Код подтверждения совершения платежа</param>
        void ConfirmPayment(string confirmCode);
    }
    /// <summary>
    /// интерфейс для работы с виртуальным портом (вводом с устройств символов в программу).
    /// </summary>
    interface IVirtualPort
    {
        /// <summary>
        /// идентификатор устройства для которого работает виртуальный порт
        /// </summary>
        int IODeviceId { get; }
        /// <summary>
        /// переменная частичного ввода некоторых устройств
        /// </summary>
        string MessageForVirtualPort { get; set; }
        /// <summary>
        /// событие срабатывающие при вводе информации с устройства
        /// </summary>
        /// <param name="message">информация введёная с устройства</param>
        void VirtualPort(string message);

    }
    #endregion
    /// <summary>
    /// класс менеджера устройств
    /// представляет собой сингтон
    /// </summary>
    public sealed class DeviceManager
    {
        /// <summary>
        /// статик ссылка на уникальный экземпляр класса DeviceManager
        /// </summary>
        private static DeviceManager uniqueInstance;
        /// <summary> Флаг, указывающий на то что команда уже выполнена </summary>
        private bool fastKeyCommited = false;
        /// <summary> устройство виртуальная клавиатура</summary>
        IDeviceMessage virtualKeyboard;
        /// <summary>
        /// Список устройств разрешённых на авторизацию
        /// </summary>
        private ArrayList autorizationDevices = new ArrayList();
        /// <summary>
        /// Список устройств разрешённых на чтение артикула
        /// </summary>
        private ArrayList articleDevices = new ArrayList();
        /// <summary>
        /// Список устройств разрешённых на весы
        /// </summary>
        private ArrayList scaleDevices = new ArrayList();
        /// <summary>
        /// Список устройств разрешённых на БКА
        /// </summary>
        private ArrayList bankTerminalDevices = new ArrayList();
        /// <summary>
        /// Список устройств разрешённых на первичный принтер
        /// </summary>
        private ArrayList primaryPrinterDevices = new ArrayList();
        /// <summary>
        /// Список устройств разрешённых на вторичный принтер
        /// </summary>
        private ArrayList secondaryPrinterDevices = new ArrayList();
        /// <summary>
        /// Список устройств разрешённых для печати заказа
        /// </summary>
        private ArrayList orderPrinterDevices = new ArrayList();
        /// <summary>
        /// Список устройств разрешённых для ввода суммы
        /// </summary>
        private ArrayList sumEnterDevices = new ArrayList();
        /// <summary>
        /// Список устройств разрешённых для ввода дис. карт
        /// </summary>
        private ArrayList discountDevices = new ArrayList();
        /// <summary>
        /// Список всех устройств
        /// </summary>
        private ArrayList allDevices = new ArrayList();
        /// <summary>
        /// Поток в котором опрашиваются входные устройства
        /// </summary>
        private Thread InputDevicesThread;
        /// <summary>
        /// Список всех входных устройств
        /// </summary>
        private ArrayList inputDevices = new ArrayList();
        /// <summary>
        /// профиль касса
        /// </summary>
        private PCashProfile profile;
        /// <summary> менеджер Банковских кард ридеров </summary>
        private BankTerminalManager bankTerminalManager = new BankTerminalManager();
        /// <summary>
        /// Печатающие устройства.
        /// </summary>
        private PrintManager printManager;
        /// <summary>
        /// Индикаторы.
        /// </summary>
        private IndicatorManager indicatorManager = new IndicatorManager();
        /// <summary>
        /// Флаг, указывающий на необходимость сбросить данные приходящие с
        /// устройства ввода
        /// </summary>
        private bool resetInputEvents;
        /// <summary>
        /// закрытый конструктор
        /// </summary>
        private DeviceManager()
        {
        }
        /// <summary>
        /// Событие, которое отслеживает регистратор авторизации
        /// </summary>
        public event EventHandler<StringMessageEventArgs> AutorizationMessage;
        /// <summary>
        /// Событие, которое отслеживает обработчик команд прихода
        /// </summary>
        public event EventHandler<StringMessageEventArgs> ArticleMessage;
        /// <summary>
        /// Событие, которое отслеживает обработчик команд весов
        /// </summary>
        public event EventHandler<StringMessageEventArgs> ScaleMessage;
        /// <summary>
        /// Событие, которое отслеживает обработчик  команд счета
        /// </summary>
        public event EventHandler<StringMessageEventArgs> SumEnterMessage;
        /// <summary>
        /// Событие, которое отслеживает обработчик команд клавиатуры
        /// </summary>
        public event EventHandler<StringMessageEventArgs> KeyBoardMessage;
        /// <summary>
        /// событие которое отслеживает обработчик команд нажатия на клавиши F1-F12
        /// </summary>
        public event EventHandler<KeyDownEventArgs> KeyDown;
        /// <summary>
        /// Событие, которое отслеживает обработчик карты скидки
        /// </summary>
        public event EventHandler<StringMessageEventArgs> DiscountMessage;
        /// <summary>
        /// Инициализация менеджера
        /// </summary>
        /// <param name="profile">профиль</param>
        public void Init(PCashProfile profile)
        {
            // The steps run in a fixed order. Old devices are closed and the role lists are
            // cleared and reloaded before InitDevices, because InitPrinter decides a printer's
            // roles by checking these lists.
            this.profile = profile;
            DevicesProfile devices = profile.CurrentLocalProfile.DevicesProfile;
            //инициализация менеджера банковских карт
            bankTerminalManager.Init(profile);
            //инициализация менеджера печати
            printManager = new PrintManager(profile);
            //закрываем устройства
            if (InputDevicesThread != null)
            {
                InputDevicesThread.Abort();
                InputDevicesThread.Join();
            }

            CloseDevices();
            //чистка карт
            bankTerminalManager.Clear();
            //чистка устройств работающих на приход, весы, первичный принтер, вторичный принтер, БКА, ввод суммы
            autorizationDevices.Clear();
            articleDevices.Clear();
            scaleDevices.Clear();
            bankTerminalDevices.Clear();
            primaryPrinterDevices.Clear();
            secondaryPrinterDevices.Clear();
            orderPrinterDevices.Clear();
            sumEnterDevices.Clear();
            discountDevices.Clear();
            inputDevices.Clear();

            //подгружаем устройства из конфигурационного файла
            autorizationDevices.AddRange(devices.GetDevices(DeviceSubsystems.Cashier));
            articleDevices.AddRange(devices.GetDevices(DeviceSubsystems.Article));
            scaleDevices.AddRange(devices.GetDevices(DeviceSubsystems.Scale));
            bankTerminalDevices.AddRange(devices.GetDevices(DeviceSubsystems.BankTerminal));
            primaryPrinterDevices.AddRange(devices.GetDevices(DeviceSubsystems.PrimaryPrinter));
            secondaryPrinterDevices.AddRange(devices.GetDevices(DeviceSubsystems.SecondaryPrinter));
            orderPrinterDevices.AddRange(devices.GetDevices(DeviceSubsystems.OrderPrinter));
            sumEnterDevices.AddRange(devices.GetDevices(DeviceSubsystems.SumEnter));
            discountDevices.AddRange(devices.GetDevices(DeviceSubsystems.DiscountEnter));
            //инициализация и открытие устройств
            InitDevices(devices.Devices);

            //запуск потока опроса устройств
            InputDevicesThread = new Thread(new ThreadStart(InputDevicesThreadFunction));
            // The UI culture is copied so that device messages formatted on this thread use the
            // cashier's language.
            InputDevicesThread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
            // A background thread does not keep the process alive after the register window
            // closes.
            InputDevicesThread.IsBackground = true;
            InputDevicesThread.Start();
            //прогоняем индикатор
            IndicatorManager.PrimaryPrinterIndicator = printManager;
            // The print manager is handed over as the cashier indicator before Run, so the
            // indicators start with a target.
            IndicatorManager.Run();
        }
        /// <summary>
        /// Получение информации по устройству
        /// </summary>
        /// <param name="deviceType">Тип устройства</param>
        /// <returns>Описание устройства</returns>
        public static DeviceInfo[] GetDeviceNames(Devices.DeviceType deviceType)
        {
            return DeviceInfo.GetDevices(deviceType);
        }
        /// <summary>
        /// Инициализация переданных устройств
        /// </summary>
        /// <param name="devices">Список устройств</param>
        private void InitDevices(ICollection<Device> devices)
        {
            try
            {
                inputDevices.Clear();
                //перебераем все устройства
                foreach (Device device in devices)
                {
                    //выбираем драйвер и инициализируем
                    IDevice deviceDriver = null;
                    // Device types not listed here get no driver and are skipped without error.
                    switch (device.DeviceType)
                    {
                        case DeviceType.Scale:
                            deviceDriver = DeviceInfo.GetDriver(device.DeviceType, device.DeviceName);
                            InitScale((IScaleInput)deviceDriver, device);
                            break;
                        case DeviceType.BankTerminal:
                            deviceDriver = DeviceInfo.GetDriver(device.DeviceType, device.DeviceName);
                            InitBankTerminal((IBankTerminal)deviceDriver, device);
                            break;
                        case DeviceType.Printer:
                            deviceDriver = DeviceInfo.GetDriver(device.DeviceType, device.DeviceName);
                            InitPrinter((IFiscalPrinter)deviceDriver, device); ;
                            break;
                        case DeviceType.BarcodeScaner:
                            deviceDriver = DeviceInfo.GetDriver(device.DeviceType, device.DeviceName);
                            InitBarcodeScaner((IBarcodeScaner)deviceDriver, device); ;
                            break;
                        case DeviceType.CardReader:
                            deviceDriver = DeviceInfo.GetDriver(device.DeviceType, device.DeviceName);
                            InitCardReader((ICardReader)deviceDriver, device); ;
                            break;
                        case DeviceType.TMKeyReader:
                            deviceDriver = DeviceInfo.GetDriver(device.DeviceType, device.DeviceName);
                            InitTMKeyReader((ITMKeyReader)deviceDriver, device); ;
                            break;
                        case DeviceType.Keyboard:
                            deviceDriver = DeviceInfo.GetDriver(device.DeviceType, device.DeviceName);
                            InitKeyboard((IKeyboard)deviceDriver, device); ;
                            break;
                        case DeviceType.ProximityReader:
                            deviceDriver = DeviceInfo.GetDriver(device.DeviceType, device.DeviceName);
                            InitProximityReader((IProximityReader)deviceDriver, device); ;
                            break;
                        case DeviceType.Indicator:
                            deviceDriver = DeviceInfo.GetDriver(device.DeviceType, device.DeviceName);
                            InitIndicator((IIndicator)deviceDriver, device); ;
                            break;
                        case DeviceType.RemoteDevice:
                            deviceDriver = DeviceInfo.GetDriver(device.DeviceType, device.DeviceName);
                            InitRemoteDevice((IRemoteDevice)deviceDriver, device);
                            break;
                    }
                    //если данное устройство может посылать сообщения то заносим его в соответсвующий список
                    //типа устройств
                    if (deviceDriver is IDeviceMessage)
                    {
                        AddInputDevice((IDeviceMessage)deviceDriver, device);
                    }
                }
            }
            catch (QuaneRen.Devices.DeviceException e)
            {
                Log.Write(e,this);
                // Driver errors raised outside the per-device try blocks are logged and wrapped,
                // so callers only need to catch device-management exceptions.
                throw new DeviceManagementException(e.Message,e);
            }
        }
        /// <summary>
        /// Закрытие всех устройств
        /// </summary>
        public void CloseDevices()
        {
            IndicatorManager.StopAndClear();
            //закрываем все устройства
            foreach (object device in allDevices)
            {
                // The checks are independent, not else-if. A driver implementing several of these
                // interfaces gets Close once for each of them.
                if (device is IBarcodeScaner)
                {
                    ((IBarcodeScaner)device).Close();
                }
                if (device is IBankTerminal)
                {
                    ((IBankTerminal)device).Close();
                }
                if (device is ICardReader)
                {
                    ((ICardReader)device).Close();
                }
                if (device is ITMKeyReader)
                {
                    ((ITMKeyReader)device).Close();

                }
                if (device is IKeyboard)
                {
                    ((IKeyboard)device).Close();

                }
                if (device is IScaleInput)
                {
                    ((IScaleInput)device).Close();
                }
                if (device is IFiscalPrinter)
                {
                    ((IFiscalPrinter)device).Close();
                }
                if (device is IProximityReader)
                {
                    ((IProximityReader)device).Close();
                }
                if (device is IIndicator)
                {
                    ((IIndicator)device).Close();
                }
                if (device is IRemoteDevice)
                {
                    ((IRemoteDevice)device).Close();
                }
            }
            // The list is cleared after closing, so a second call does not close the same drivers
            // again.
            allDevices.Clear();
        }
        /// <summary>
        /// Инициализация и открытие считывателя пропусков
        /// </summary>
        private void InitProximityReader(IProximityReader reader, Device device)
        {
            try
            {
                reader.Parameters = device.GetDeviceParameters(reader.Parameters);
                // The driver is added to allDevices before Open, so CloseDevices also closes a
                // device whose Open failed part way.
                allDevices.Add(reader);
                reader.Open(device.DevicePort);
            }
            catch (QuaneRen.Devices.DeviceException e)
            {
                Log.Write(e, this);
                string message = string.Format(CultureStrings.DeviceNotConnect, device.DeviceFriendlyName, e.Message);
                // The original exception is logged, and only its message goes into the text shown
                // to the user.
                throw new DeviceManagementNotConnectException(message);
            }
        }
        /// <summary>
        /// Инициализация и открытие сканера штрих кодов
        /// </summary>
        private void InitBarcodeScaner(IBarcodeScaner scaner, Device device)
        {
            try
            {
                scaner.Parameters = device.GetDeviceParameters(((IDevice)scaner).Parameters);
                allDevices.Add(scaner);
                // The scanner also gets the profile's barcode scanner parameter when it is opened.
                // Only scanners take this second argument.
                scaner.Open(device.DevicePort, profile.Parameters[CashSPvg.BarcodeScanerParameter]);
            }
            catch (QuaneRen.Devices.DeviceException e)
            {
                Log.Write(e, this);
                string message = string.Format(CultureStrings.DeviceNotConnect, device.DeviceFriendlyName, e.Message);
                throw new DeviceManagementNotConnectException(message);
            }
        }
        /// <summary>
        /// Инициализация и открытие банковского терминала
        /// </summary> 
        /// <param name="bankTerminal">Устройство</param>
        /// <param name="device">информация для открытия банковского терминала</param>
        private void InitBankTerminal(IBankTerminal bankTerminal, Device device)
        {
            // Bank terminals are not opened here. They are handed to the bank terminal manager,
            // which works with them.
            allDevices.Add(bankTerminal);
            bankTerminalManager.AddBankTerminal(bankTerminal, device);
        }
        /// <summary>
        /// Инициализация устройства индикации
        /// </summary>
        /// <param name="indicator">Индикатор</param>
        /// <param name="device">Устройство</param>
        private void InitIndicator(IIndicator indicator, Device device)
        {
            allDevices.Add(indicator);
            IndicatorManager.AddIndicator(indicator, device);
        }
        /// <summary>
        /// Инициализация и открытие считывателя карт
        /// </summary>
        private void InitCardReader(ICardReader cardReader, Device device)
        {
            try
            {
                cardReader.Parameters = device.GetDeviceParameters(((IDevice)cardReader).Parameters);
                allDevices.Add(cardReader);
                cardReader.Open(device.DevicePort);
            }
            catch (QuaneRen.Devices.DeviceException e)
            {
                Log.Write(e, this);
                string message = string.Format(CultureStrings.DeviceNotConnect, device.DeviceFriendlyName, e.Message);
                throw new DeviceManagementNotConnectException(message);
            }
        }

        /// <summary>
        /// Инициализация и открытие устройства считывания RFID-плашек
        /// </summary>
        private void InitRemoteDevice(IRemoteDevice remoteDevice, Device device)
        {
            try
            {
                remoteDevice.Parameters = device.GetDeviceParameters(((IDevice)remoteDevice).Parameters);
                allDevices.Add(remoteDevice);
                remoteDevice.Open(device.DevicePort);
            }
            catch (QuaneRen.Devices.DeviceException e)
            {
                Log.Write(e, this);
                string message = string.Format(CultureStrings.DeviceNotConnect, device.DeviceFriendlyName, e.Message);
                throw new DeviceManagementNotConnectException(message);
            }
        }
        /// <summary>
        /// Инициализация и открытие резервного считывателя ключей
        /// </summary>
        private void InitTMKeyReader(ITMKeyReader tMKeyReader, Device device)
        {
            try
            {
                tMKeyReader.Parameters = device.GetDeviceParameters(((IDevice)tMKeyReader).Parameters);
                allDevices.Add(tMKeyReader);
                tMKeyReader.Open(device.DevicePort);
            }
            catch (QuaneRen.Devices.DeviceException e)
            {
                Log.Write(e, this);
                string message = string.Format(CultureStrings.DeviceNotConnect, device.DeviceFriendlyName, e.Message);
                throw new DeviceManagementNotConnectException(message);
            }
        }
        /// <summary>
        /// Инициализация и открытие виртуальной клавиатуры
        /// </summary>
        private void InitKeyboard(IKeyboard keyboard, Device device)
        {
            try
            {
                keyboard.Parameters = device.GetDeviceParameters(((IDevice)keyboard).Parameters);
                allDevices.Add(keyboard);
                keyboard.Open(device.DevicePort);
                // The last keyboard opened becomes the sender used by VirtualKeyboardInput.
                virtualKeyboard = keyboard;

            }
            catch (QuaneRen.Devices.DeviceException e)
            {
                Log.Write(e, this);
                string message = string.Format(CultureStrings.DeviceNotConnect, device.DeviceFriendlyName, e.Message);
                throw new DeviceManagementNotConnectException(message);
            }
        }
        /// <summary>
        /// Инициализация и открытие весов
        /// </summary>
        private void InitScale(IScaleInput scale, Device device)
        {
            try
            {
                scale.Parameters = device.GetDeviceParameters(((IDevice)scale).Parameters);
                allDevices.Add(scale);
                scale.Open(device.DevicePort);
                // The weight handler is attached only after a successful Open. A scale that fails
                // to open is skipped without logging, and init goes on with the other devices.
                scale.WeightInputed += new WeightInputedEventHandler(scale_WeightInputed);
            }
            catch (QuaneRen.Devices.DeviceException)
            {
            }
        }
        /// <summary>
        /// Метод события изменения веса на весах. 
        /// Кидает его в форму кассы.
        /// </summary>
        /// <param name="sender">отправитель события</param>
        /// <param name="e">аргументы события</param>
        private void scale_WeightInputed(object sender, WeightInputedEventArgs e)
        {
            // Weight is raised straight to the ScaleMessage subscribers with a null device. It
            // does not go through the scale role list or the virtual ports.
            if (ScaleMessage != null)
            {
                // "F" uses the current culture's default number of decimals, for example 1.5
                // becomes "1.50" where that default is two.
                ScaleMessage(null, new StringMessageEventArgs(e.Weight.ToString("F"), false,null));
            }
        }
        /// <summary>
        /// Инициализация устройства печати
        /// </summary>
        /// <param name="printer">драйвер устройства печати</param>
        /// <param name="device">конфигурационное описание устройства печати</param>
        private void InitPrinter(IFiscalPrinter printer, Device device)
        {
            allDevices.Add(printer);
            // The checks are independent, so one printer configured for several roles is
            // registered with the print manager for each of them.
            if (primaryPrinterDevices.Contains(device))
                // устройства делятся на входные и выходные
                //входные подают сигналы для того чтобы спровоцировать действия в форме кассы
                //выходные устройства выполняют действия по команде
                //а принтер не входное устройство а выходное и следовательно незачем заносить его в входные
                //очередь инициализации
                printManager.Init(printer, device, PrintManager.PrinterType.Primary);
            if (secondaryPrinterDevices.Contains(device))
                // устройства делятся на входные и выходные
                //входные подают сигналы для того чтобы спровоцировать действия в форме кассы
                //выходные устройства выполняют действия по команде
                //а принтер не входное устройство а выходное и следовательно незачем заносить его в входные
                //очередь инициализации
                printManager.Init(printer, device, PrintManager.PrinterType.Secondary);
            if (orderPrinterDevices.Contains(device))
                // устройства делятся на входные и выходные
                //входные подают сигналы для того чтобы спровоцировать действия в форме кассы
                //выходные устройства выполняют действия по команде
                //а принтер не входное устройство а выходное и следовательно незачем заносить его в входные
                //очередь инициализации
                printManager.Init(printer, device, PrintManager.PrinterType.Order);
        }
        /// <summary> Добавление входного устроства </summary>
        private void AddInputDevice(IDeviceMessage driver, Device device)
        {
            //клавиатуру добавляем в конец списка, остальные устройства вставляем в начало
           if (device.DeviceType == DeviceType.Keyboard)
           {
               // Keyboards go to the end of the list and other devices to the front. As a result,
               // non-keyboard drivers are polled and offered key presses before keyboards.
               inputDevices.Add(new InputDeviceInfo(driver,device));
           }
          else
           {
               inputDevices.Insert(0,new InputDeviceInfo(driver, device));
           }
            // Every input driver reports through StringDataInputed. Its sender is what
            // StringDataInputed matches against this list.
            driver.StringDataInputed += new StringDataInputedEventHandler(StringDataInputed);
        }
        /// <summary>
        /// выбрасывает исключение DeviceManagementException в случае если драйвер устройства
        /// не был найден
        /// </summary>
        /// <param name="device">устройство для которого не был найден драйвер</param>
        private void DriverNotFound(Device device)
        {
            throw new DeviceManagementException(CultureStrings.DriverNotFound + " " + device.DeviceFriendlyName + " " + device.DevicePort.ToString());
        }
        /// <summary> Флаг, указывающий на то что фаст клавиша была обработана </summary>
        /// <value>true/false</value>
        public bool FastKeyCommited
        {
            // Write-only. It is read and cleared by OnKeyPress.
            set { fastKeyCommited = value; }
        }
        /// <summary>
        /// статический маетод получения уникального экземпляра этого класса
        /// </summary>
        /// <returns>экземпляр класса DeviceManager</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static DeviceManager GetUniqueInstance()
        {
            // Synchronized locks the method on the type, so two threads calling it at the same
            // time still get one instance.
            if (uniqueInstance == null)
            {
                uniqueInstance = new DeviceManager();
            }
            return uniqueInstance;
        }
        /// <summary>
        /// Метод обработки нажатия на клавиши управления фаст кнопками
        /// </summary>
        /// <param name="e">аргументы события нажатия клавиши передаётся по нажатию на 
        /// любую кнопку ввода в кассе то есть кроме фаст кнопок печатаемых(из списка из БД)
        /// </param>
        public void OnFormKeyDown(KeyEventArgs e)
        {
            OnKeyDown(e);
        }
      
        /// <summary>
        /// информировать списки слушателей("подписчиков") о том что была нажата клавиша
        /// </summary>
        /// <param name="keyArgs">аргументы события нажатия клавиши передаётся по нажатию на 
        /// любую кнопку ввода в кассе то есть кроме фаст кнопок печатаемых(из списка из БД)
        /// </param>
        private void OnKeyDown(KeyEventArgs keyArgs)
        {
            // The handlers get a new args object. Handled or FastKeyCommited set by a subscriber
            // is not copied back to the caller's KeyEventArgs.
            KeyDownEventArgs e = new KeyDownEventArgs(keyArgs.KeyData);
            if (KeyDown != null)
            {
                KeyDown(this,e);
            }
        }
        /// <summary>
        /// сброщан через клавиатруру введённая в программу команда(символ)
        /// сообщение передаётся дальше для выполнения клавишных команд
        /// </summary> 
        /// <param name="msg">команда (символ)</param>
        public void VirtualKeyboardInput(string msg)
        {
            // The string is routed as if the last opened keyboard had sent it, whole and not in
            // pieces.
            StringDataInputed(virtualKeyboard,new StringDataInputedEventArgs(msg,false));
        }
      
        /// <summary>
        /// сброщан через клавиатруру количество товарной позиции в программу введённое в программу текстовое значение числа
        /// сообщение передаётся дальше для выполнения клавишных команд
        /// </summary> 
        /// <param name="symbol">команда (символ)</param>
        public void OnKeyPress(char symbol)
        {
            foreach (InputDeviceInfo info in inputDevices)
            {
                // After a fast key has been committed, keyboard drivers are skipped for this one
                // key press so the same key does not also act as typed input.
                if (fastKeyCommited && info.Device.DeviceType == DeviceType.Keyboard)
                {
                    continue;
                }

                // The first driver that reports the key as handled stops the search.
                if (info.Driver.OnKeyDown(symbol))
                    break;
            }
            // The flag is cleared after every key press, so it only ever affects the next single
            // key.
            fastKeyCommited = false;
        }
        /// <summary>
        /// Функция потока опроса устройств
        /// </summary>
        private void InputDevicesThreadFunction()
        {
            try
            {
          
                // The loop only ends through a thread abort or an exception. It polls every input
                // device about every 20 ms plus the time the drivers take.
                while (true)
                {
                    // The list is read without a lock, so changing inputDevices while this thread
                    // runs is not guarded against.
                    foreach (InputDeviceInfo info in inputDevices)
                    {
                        info.Driver.CheckMessage();
                    }

                    Thread.Sleep(20);
                }
            }
            catch (ThreadAbortException)
            {
                //убьют
            }
            catch (Exception e)
            {
                Log.Write(e,this);
                // The rethrow leaves the exception unhandled on this thread, which ends the
                // process under the default .NET policy, after logging it.
                throw;
            }
        }
        /// <summary>
        /// менеджер печати
        /// </summary>
        public PrintManager PrintManager
        {
            get { return printManager; }
        }
        /// <summary>
        /// менеджер Банковских кард ридеров
        /// </summary>
        public BankTerminalManager BankTerminalManager
        {
            get { return bankTerminalManager; }
        }
        /// <summary>
        /// Индикаторы
        /// </summary>
        public IndicatorManager IndicatorManager
        {
            get { return indicatorManager; }
        }
        /// <summary>
        /// Сброс входных локаций событий
        /// </summary>
        public void ResetInputEvents()
        {
            // The flag only stops the routing step currently in progress. The next input clears it
            // again.
            resetInputEvents = true;
        }
        private object stringDataInputedLockObject = new object();
        /// <summary>
        /// Обработка события прихода строки
        /// </summary>
        private void StringDataInputed(object sender, StringDataInputedEventArgs e)
        {
            // One lock serialises routing, because strings arrive both from the polling thread and
            // from UI-thread calls such as VirtualKeyboardInput. A handler can therefore never see
            // two inputs interleaved.
            lock (stringDataInputedLockObject)
            {
                // The flag is cleared at the start of every input, so a ResetInputEvents call only
                // cancels the remaining routing of the input that is being handled now.
                resetInputEvents = false;
                InputDeviceInfo tempinfo = null;
                Device device = null;
                // The sending driver is matched by reference against the registered input devices
                // to recover its configuration record. Routing is decided by that record, not by
                // the driver.
                for (int i = 0; i < inputDevices.Count;i++)
                {
                   InputDeviceInfo info = (InputDeviceInfo)inputDevices[i];
                    if (info.Driver == (IDeviceMessage)sender)
                    {
                        tempinfo = info;
                        break;
                    }
                }

                if (tempinfo != null)
                {
                    device = tempinfo.Device;
                }
                if (device == null)
                    return;
                //проверяем них наодится ли устройство сейчас в режиме 
                //виртуального устройства ввода
                if (VirtualPortManager.GetUniqueInstance().VirtualPortEnter(e.Message, e.PieceOfMessage, device))
                    return;
                // These checks let a handler stop the later subsystems by calling
                // ResetInputEvents. For example, an article handler that consumed a barcode keeps
                // the discount and authorisation handlers from seeing it.
                if (resetInputEvents)
                    return;
                //проверяем -вдруг устойство весы
                OnScaleMessage(e.Message, e.PieceOfMessage, device);
                if (resetInputEvents)
                    return;
                //проверяем - вдруг  устройcтво приход
                OnArticleMessage(e.Message, e.PieceOfMessage, device);
                if (resetInputEvents)
                    return;
                //проверяем - вдруг устройство карта скидки
                OnDiscountMessage(e.Message, e.PieceOfMessage, device);
                if (resetInputEvents)
                    return;
                
                //проверяем - вдруг устройcтво виртуальная клавиатура
                OnKeyBoardMessage(e.Message, e.PieceOfMessage, device);

                if (resetInputEvents)
                    return;
                //проверяем - вдруг устройcтво ввод счета
                OnSumEnterMessage(e.Message, e.PieceOfMessage, device);
                if (resetInputEvents)
                    return;
                //проверяем - вдруг устройcтво авторизация
                OnAutorizationMessage(e.Message, e.PieceOfMessage, device);
            }
        }
        /// <summary>
        /// рассылка сообщения полученного при входном событии считывания строки
        /// если устройство разрешено на авторизацию
        /// </summary>
        /// <param name="message">строка передающаяся в событии</param>
        /// <param name="pieceOfMessage">была ли строка передана частями</param>
        /// <param name="device">устройство на котором сработало событие</param>
        private void OnAutorizationMessage(string message, bool pieceOfMessage, Device device)
        {
            if (autorizationDevices.Contains(device))
            {
                if (this.AutorizationMessage != null)
                {
                    StringMessageEventArgs e = new StringMessageEventArgs(message, pieceOfMessage, device);
                    // Handlers are called one by one from the invocation list, so a reset raised
                    // by one subscriber also skips the subscribers after it. All of them share the
                    // same args object, so AlreadyWorking and ExtData set by one are seen by the
                    // next.
                    foreach (EventHandler<StringMessageEventArgs> d in this.AutorizationMessage.GetInvocationList())
                    {
                        if (resetInputEvents)
                        {
                            return;
                        }
                        d(null, e);
                    }
                }
            }
        }

        /// <summary>
        /// рассылка сообщения полученного при входном событии считывания строки
        /// если устройство разрешено на приход
        /// </summary>
        /// <param name="message">строка передающаяся в событии</param>
        /// <param name="pieceOfMessage">была ли строка передана частями</param>
        /// <param name="device">устройство на котором сработало событие</param>
        private void OnArticleMessage(string message, bool pieceOfMessage, Device device)
        {
            if (articleDevices.Contains(device))
            {
                if (this.ArticleMessage != null)
                {
                    StringMessageEventArgs e = new StringMessageEventArgs(message, pieceOfMessage,device);
                    foreach (EventHandler<StringMessageEventArgs> d in this.ArticleMessage.GetInvocationList())
                    {
                        if (resetInputEvents)
                        {
                            return;
                        }
                        d(null, e);
                    }
                }
                
            }
           
        }
        /// <summary>
        /// рассылка сообщения полученного при входном событии считывания строки
        /// если устройство разрешено на весы
        /// </summary>
        /// <param name="message">строка передающаяся в событии</param>
        /// <param name="pieceOfMessage">была ли строка передана частями</param>
        /// <param name="device">устройство на котором сработало событие</param>
          private void OnScaleMessage(string message, bool pieceOfMessage, Device device)
          {
              if (scaleDevices.Contains(device))
              {
                  if (this.ScaleMessage != null)
                  {
                      StringMessageEventArgs e = new StringMessageEventArgs(message, pieceOfMessage,device);
                      foreach (EventHandler<StringMessageEventArgs> d in this.ScaleMessage.GetInvocationList())
                      {
                          if (resetInputEvents)
                          {
                              return;
                          }
                          d(null, e);
                      }
                  }
              }
          }
        /// <summary>
        /// рассылка сообщения полученного при входном событии считывания строки
        /// если устройство разрешено на ввод суммы
        /// </summary>
        /// <param name="message">строка передающаяся в событии</param>
        /// <param name="pieceOfMessage">была ли строка передана частями</param>
        /// <param name="device">устройство на котором сработало событие</param>
           private void OnSumEnterMessage(string message, bool pieceOfMessage, Device device)
          {
              if (sumEnterDevices.Contains(device))
              {
                  if (this.SumEnterMessage != null)
                  {
                      StringMessageEventArgs e = new StringMessageEventArgs(message, pieceOfMessage,device);
                      foreach (EventHandler<StringMessageEventArgs> d in this.SumEnterMessage.GetInvocationList())
                      {
                          if (resetInputEvents)
                          {
                              return;
                          }
                          d(null, e);
                      }
                  }
              }
          }
         /// <summary>
        /// рассылка сообщения полученного при входном событии считывания строки
       /// если устройство разрешено на ввод сообщений с клавиатуры
        /// </summary>
        /// <param name="message">строка передающаяся в событии</param>
        /// <param name="pieceOfMessage">была ли строка передана частями</param>
        /// <param name="device">устройство на котором сработало событие</param>
         private void OnKeyBoardMessage(string message, bool pieceOfMessage, Device device)
          {
              // The keyboard subsystem is chosen by device type rather than by a role list, so
              // every keyboard device feeds KeyBoardMessage.
              if (device.DeviceType == DeviceType.Keyboard)
              {
                  if (this.KeyBoardMessage != null)
                  {
                      StringMessageEventArgs e = new StringMessageEventArgs(message, pieceOfMessage,device);
                      foreach (EventHandler<StringMessageEventArgs> d in this.KeyBoardMessage.GetInvocationList())
                      {
                          if (resetInputEvents)
                          {
                              return;
                          }
                          d(null, e);
                      }
                  }
              }
          }
         /// <summary>
         /// рассылка сообщения полученного при входном событии считывания строки
         /// если устройство разрешено на ввод карт скидки
         /// </summary>
         /// <param name="message">строка передающаяся в событии</param>
         /// <param name="pieceOfMessage">была ли строка передана частями</param>
         /// <param name="device">устройство на котором сработало событие</param>
         private void OnDiscountMessage(string message, bool pieceOfMessage, Device device)
         {
             if (discountDevices.Contains(device))
             {
                 if (this.DiscountMessage != null)
                 {
                     StringMessageEventArgs e = new StringMessageEventArgs(message, pieceOfMessage, device);
                     foreach (EventHandler<StringMessageEventArgs> d in this.DiscountMessage.GetInvocationList())
                     {
                         if (resetInputEvents)
                         {
                             return;
                         }
                         d(null, e);
                     }
                 }
             }
         }
      
    }
    /// <summary>
    /// класс менеджера виртуальных устройств ввода
    /// (устройства которые могут вводить инфу, несмотря на то что их в данный момент могут и не быть в конфигурации кассы
    /// так же может регистрировать виртуальное устройство ввода любой класс)
    /// </summary>
    class VirtualPortManager
    {
        /// <summary>
        /// статик ссылка на уникальный экземпляр класса VirtualPortManager
        /// </summary>
        private static VirtualPortManager uniqueInstance;
        /// <summary>
        /// список виртуальных устройств
        /// </summary>
        private List<IVirtualPort> virtualPorts = new List<IVirtualPort>();
        /// <summary>
        /// закрытый конструктор
        /// </summary>
        private VirtualPortManager()
        {
        }
        /// <summary>
        /// статик метод получения экземпляра данного класса
        /// </summary>
        /// <returns>экземпляр класса</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static VirtualPortManager GetUniqueInstance()
        {
            if (uniqueInstance == null)
            {
                uniqueInstance = new VirtualPortManager();
            }
            return uniqueInstance;
        }
        /// <summary>
        /// проверяем обрабатывается виртуальным устройством ввода жанные или нет
        /// </summary>
        /// <param name="message">сообщение пришедшее с устройства обычно это его id</param>
        /// <param name="pieceOfMessage">сообщение пришло по частям да или нет</param>
        /// <param name="device">устройство пославшее сообщение</param>
        /// <returns>обрабатывается да или нет виртуальным устройством - да</returns>
        public bool VirtualPortEnter(string message, bool pieceOfMessage, Device device)
        {
            // The list is locked so that registering or removing a port from another thread cannot
            // change it while it is being enumerated here.
            lock (virtualPorts)
            {
                bool workWithVirtual = false;
                // перебераем список устройств и сравниваем по id устройства
                foreach (IVirtualPort virtualPort in virtualPorts)
                {
                    // Every registered port whose device id matches gets the input, not just the
                    // first one. The method returns true if at least one port matched.
                    if (virtualPort.IODeviceId == device.IdDevice)
                    {
                        //разборка строчек идущих по частям
                        if (pieceOfMessage)
                        {
                            //если строка идет по частям и пришел завершающий сигнал
                            if (message == "\r")
                            {
                                //передаем строку виртуальному устройству - вызовом его метода
                                virtualPort.VirtualPort(virtualPort.MessageForVirtualPort);
                                //используем переменную частичной передачи строки виртуальному устройству
                                //чтобы передать переменную в устройство в последний раз
                                //и обрубить пересылку строки от части строк
                                virtualPort.MessageForVirtualPort = "";
                            }
                            else
                            {
                                //если частичная пересылка строки и до сих пор не пришел отделяющий
                                //сигнал то складываем часть строки с переменной частичной строки виртуального
                                //устройства
                                virtualPort.MessageForVirtualPort = virtualPort.MessageForVirtualPort + message;
                            }
                        }
                        else
                        {
                            //если строка не пришла по частям то тотчас же посылаем её виртуальному устройству
                            virtualPort.VirtualPort(message);
                        }
                        // A match counts as handled even while pieces are still being collected,
                        // so partial pieces never leak to the normal subsystems.
                        workWithVirtual = true;

                    }
                }
                // If this returns false, the caller goes on with normal subsystem routing.
                return workWithVirtual;
            }
        }
        /// <summary>
        /// регестрация нового виртуального порта то есть устройства желающего получать информацию
        /// с транспортных устройств в обход остальных
        /// </summary>
        /// <param name="virtualPort">регестрируемый виртуал</param>
        public void AddVirtualPort(IVirtualPort virtualPort)
        {
            lock (virtualPorts)
            {
                // The buffer is cleared even when the port is already registered, so registering
                // again drops any half-collected input.
                virtualPort.MessageForVirtualPort = "";
                // The Contains check keeps a port from being registered twice, which would
                // otherwise deliver each input to it twice.
                if (!virtualPorts.Contains(virtualPort))
                {
                    virtualPorts.Add(virtualPort);
                }
            }
        }
        /// <summary>
        /// прекратить регестрацию данного устройства в виртуальных так как он уже более не нуждается в получении 
        /// информации перехваченной им с устройств
        /// </summary>
        /// <param name="virtualPort">убираемый виртуал</param>
        public void RemoveVirtualPort(IVirtualPort virtualPort)
        {
            lock (virtualPorts)
            {
                if (virtualPorts.Contains(virtualPort))
                {
                    // Removing a port that was never registered does nothing. Any half-collected
                    // buffer stays on the removed port.
                    virtualPorts.Remove(virtualPort);
                }
            }
        }
    }
}
