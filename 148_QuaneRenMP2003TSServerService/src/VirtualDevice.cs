using System;
using QuaneRen.Globals;
using QuaneRen.Devices;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.CashDesk;

namespace QuaneRen.MP2003.TSServer.Service
{
	/// <summary>
	/// Класс - контейнер для устройств.
	/// Для каждой кассы.
	/// </summary>
    internal sealed class VirtualDevice
    {
        #region Драйвера

        /// <summary>
        /// One set of four device wrappers per checkout point; the constructor requires all four to
        /// be non-null.
        /// </summary>
        public struct Drivers
        {
            public MessageDeviceWrapper MessageDevice;
            public GateDeviceWrapper GateDevice;
            public BankTerminalWrapper PaymentDevice;
            public OutputDeviceWrapper OutputDevice;
        }

        #endregion
        #region Переменные и константы

        //  идентификатор устройства
        private int deviceID;

        //  идентфикатор пакета, в котором находится данное устройство
        private int packID;

        //  данные об устройствах
        private Drivers drivers;

        //  флаг возникновения ошибки - необходим для определения формы сообщений клиенту
        //  (чтобы можно было распознать исчезла ошибка или нет)
        private bool isErrorMessage;

        //  ошибка, которая произошла при работе указаного устройства
        private string errorMessage = "";
       
        //  количество запросов от устройства (таймаутов)
        private int requestCount;

        //  время последней синхронизации
        private DateTime? lastSyncTime = null;

        //  блокировка данных (событий)
        private int eventBlockTime;

        //  признак активности данного виртуального устройства
        //  (пользователем присвоено, что обрабатывать данную связку не нужно)
        private bool isActive;

        //	тип оплаты виртуального устройства
        private CashDeskPaymentType paymentType;

        /// <summary>
        /// Receives complete messages from the message reader; it is required and never replaced
        /// after construction.
        /// </summary>
        private IDeviceEventsConsumer deviceEventsConsumer;

        #endregion
        #region Конструкторы

        /// <summary>
        /// Инициализиркет все параметры 
        /// </summary>
        /// <param name="deviceID">ID кассы</param>
        /// <param name="packID">ID упаковки</param>
        /// <param name="paymentType">тип оплаты виртуального устройства</param>
        /// <param name="drivers">Device-ы связанные с данной кассой</param>
        /// <param name="eventBlockTime">время, позволяющее избежать дублирования событий</param>
        /// <param name="isActive">признак включения\выключения</param>
        /// <param name="deviceEventsConsumer">объект для отправки событий на сервер</param>
        public VirtualDevice(int deviceID, int packID, CashDeskPaymentType paymentType, int eventBlockTime, bool isActive, Drivers drivers, IDeviceEventsConsumer deviceEventsConsumer)
        {
            // Every wrapper is checked up front because IsConnected, InUse and the event
            // subscription below dereference all of them without null checks.
            if (drivers.MessageDevice == null)
            {
                throw new ArgumentNullException("MessageDevice");
            }
            if (drivers.GateDevice == null)
            {
                throw new ArgumentNullException("GateDevice");
            }
            if (drivers.PaymentDevice == null)
            {
                throw new ArgumentNullException("PaymentDevice");
            }
            if (drivers.OutputDevice == null)
            {
                throw new ArgumentNullException("OutputDevice");
            }
            if (deviceEventsConsumer == null)
            {
                throw new ArgumentNullException("deviceEventsConsumer");
            }

            this.deviceID = deviceID;
            this.packID = packID;
            this.paymentType = paymentType;
            this.drivers = drivers;
            this.eventBlockTime = eventBlockTime;
            this.isActive = isActive;
            this.deviceEventsConsumer = deviceEventsConsumer;

            // Subscribes to reader input here; Detach must remove this handler, or the reader
            // keeps a reference to this object and keeps delivering messages after it is
            // discarded.
            drivers.MessageDevice.MessageDevice.StringDataInputed += new StringDataInputedEventHandler(OnDeviceMessage);
        }

        #endregion

        #region Свойства
		
        //  ID устройства
		public int DeviceID
		{
			get {return deviceID;}
		}

        //  ID Упаковки
		public int PackID
		{
			get {return packID;}
		}

        //	тип оплаты виртуального устройства
        public CashDeskPaymentType PaymentType
        {
            get {return this.paymentType;}
        }

        //  время, позволяющее избежать дублирования
        public int EventBlockTime
        {
            get {return eventBlockTime;}
        }

        //  все устройства подключены
		public bool IsConnected
		{
			// True only when all four devices report connected; one offline device makes the whole
			// checkout point count as disconnected.
			get 
			{
                if (!drivers.GateDevice.IsConnected)
                {
                    return false;
                }
                if (!drivers.MessageDevice.IsConnected)
                {
                    return false;
                }
                if (!drivers.OutputDevice.IsConnected)
                {
                    return false;
                }
                if (!drivers.PaymentDevice.IsConnected)
                {
                    return false;
                }
                return true;
            }
		}

        //  освобождает устройства
		public void Detach()
		{
            // The handler is removed before the reader is closed, so no message can arrive through
            // a detached object. Only the message device is closed here; the other three are left
            // open.
            drivers.MessageDevice.MessageDevice.StringDataInputed -= new StringDataInputedEventHandler(OnDeviceMessage);
            drivers.MessageDevice.Close();
		}

        //  признак активности
        public bool IsActive
        {
			get {return isActive;}
			set {isActive = value;}
        }

		public MessageDeviceWrapper MessageDevice
		{
			get {return this.drivers.MessageDevice;}
		}

		public GateDeviceWrapper GateDevice
		{
			get {return this.drivers.GateDevice;}
		}

		public BankTerminalWrapper PaymentDevice
		{
			get {return this.drivers.PaymentDevice;}
		}

		public OutputDeviceWrapper OutputDevice
		{
			get {return this.drivers.OutputDevice;}
		}

		#endregion

		#region Публичные методы

		//  проверяет - данное устройство относится к данному виртуальному устройству
		public bool InUse(IDevice device)
		{
			// A null device is rejected instead of being reported as not in use.
			if(device == null)
			{
				throw new ArgumentNullException("device");
			}
			// True if any of the four wrappers owns the device; the order of the checks only
			// affects which wrapper answers first.
			if (drivers.GateDevice.InUse(device))
			{
				return true;
			}
			if (drivers.MessageDevice.InUse(device))
			{
				return true;
			}
			if (drivers.OutputDevice.InUse(device))
			{
				return true;
			}
			if (drivers.PaymentDevice.InUse(device))
			{
				return true;
			}
			return false;
		}

        public string ErrorMessage
        {
            get {return errorMessage;}
			set {errorMessage = value;}
        }

        public bool IsErrorMessage
        {
			get {return isErrorMessage;}
			set {isErrorMessage = value;}
        }

        public DateTime? LastSyncTime
        {
			get {return lastSyncTime;}
			set {lastSyncTime = value;}
        }

        public int RequestCount
        {
            get {return requestCount;}
            set {requestCount = value;}
        }

        /// <summary>
        /// Takes a snapshot; IsConnected is evaluated at call time, so the returned state reflects
        /// the devices at that moment.
        /// </summary>
        public VirtualDeviceState CreateVirtualDeviceState()
		{
            return new VirtualDeviceState()
            {
                DeviceID = this.DeviceID,
                ErrorMessage = this.ErrorMessage,
                IsErrorMessage = this.IsErrorMessage,
                IsConnected = this.IsConnected,
                LastSyncTime = this.LastSyncTime,
                RequestCount = this.RequestCount,
            };
		}

        //  сбрасывает ошибки на устройстве
		public void ClearErrorState()
		{
			// Resets both the flag and the text together, so IsErrorMessage and ErrorMessage stay
			// consistent.
			this.isErrorMessage = false;
			this.errorMessage = "";
		}

        //  включает ошибку на устройстве
		public void SetErrorState(string message)
		{
			this.isErrorMessage = true;
			this.errorMessage = message;
		}

		#endregion

		#region Приватные методы

        /// <summary>
        /// Runs on the thread that raises the reader event, which may differ from the caller of
        /// CheckMessage.
        /// </summary>
        private void OnDeviceMessage(object sender, StringDataInputedEventArgs args)
        {
            // A partial message is only logged and then dropped; it is never forwarded to the
            // consumer.
            if (args.PieceOfMessage)
            {
                //  т.к. приходит непонятная строка - запишем предупреждение в лог
                string pieceOfMessage = string.Format(
                    CultureStrings.ReceivedPartOfMessage, deviceID);
                
                Log.Write(pieceOfMessage, Log.MessageType.Warning, MPLogInfoHolder.GetLogInfo(LogEventCodes.TSServer.MPTSDevApparatException));
            }
            else
            {
                //  если сообщение не склеено Device-м - анализируем
                deviceEventsConsumer.OnInputDeviceMessage(new InputDeviceMessage(args.Message, this, DateTime.UtcNow));
            }
        }

		#endregion
    }
}
