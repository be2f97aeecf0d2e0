using System.Collections;
using QuaneRen.MP2003.SAManager.Domain;


namespace QuaneRen.MP2003.SAManager.GUI{
    /// <summary>
    /// Класс предназначен для управления подсистемами ввода
    /// </summary>
    internal class DeviceManager{
        /// <summary>
        /// Ресивер событий устройтв ввода
        /// </summary>
        private static SubSistemEventsHolder eventHolder;

        #region Ctor

        /// <summary>
        /// Статический конструктор (вызывается раньше обычного конструктора)
        /// </summary>
        static DeviceManager(){
            // One holder is shared by every DeviceManager instance, so all of them expose the same
            // Events object.
            eventHolder = new SubSistemEventsHolder();
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        public DeviceManager(){
        }
        #endregion Ctor

        public void Initialise(Hashtable t1, Hashtable t2){
        }

        public void StartScanning(){
        }

        public void StopScanning(){
        }

        #region Events
        /// <summary>
        /// Событие возникающее во время ошибок устройтв считывания
        /// </summary>
        public event InfoEventHandler ErrorOccured;
        /// <summary>
        /// The null check skips raising the event when nothing is subscribed.
        /// </summary>
        private void OnErrorOccured(InfoEventArgs e){
            if (ErrorOccured != null){
                ErrorOccured(this, e);
            }
        }
        #endregion Events

        /// <summary>
        /// Возвращает ресивер событий для подсситем ввода
        /// </summary>
        public InputSubSistemEvents Events{
            // Always returns the static holder, so subscriptions made through one instance are
            // seen through all others.
            get { return eventHolder; }
        }

        /// <summary>
        /// Класс ресивера событий для подсистем ввода
        /// </summary>
        private class SubSistemEventsHolder : InputSubSistemEvents{
            /// <summary>
            /// Генерирует событие получения штрих-кода от подсистемы считывания штрих-кодов
            /// </summary>
            /// <param name="message">Сообщение</param>
            public void RiseBarcCodeSubSystemEvent(string message){
                // The raw message is wrapped in InfoEventArgs. The sender seen by subscribers is
                // the holder, not the DeviceManager.
                InfoEventArgs e = new InfoEventArgs(message);
                this.OnBarcCodeSubSystemGotMessage(e);
            }

            /// <summary>
            /// Генерирует событие получения штрих-кода от подсистемы считывания дисконтных карт
            /// </summary>
            /// <param name="message">Сообщение</param>
            public void RiseDCardCodeSubSystemEvent(string message){
                InfoEventArgs e = new InfoEventArgs(message);
                this.OnDCardCodeSubSystemGotMessage(e);
            }

            /// <summary>
            /// Генерирует событие получения данных от подсистемы потверждения личности
            /// </summary>
            /// <param name="message">Сообщение </param>
            public void RiseAutorizationSubSystemEvent(string message){
                InfoEventArgs e = new InfoEventArgs(message);
                this.OnAutorizationSubSystemGotMessage(e);
            }

            #region Events
            /// <summary>
            /// Событие возникающее во время получения штрихкода от подсисемы считывания штрих-кодов
            /// </summary>
            public event InfoEventHandler BarcCodeSubSystemGotMessage;
            /// <summary>
            /// Each Rise method maps to exactly one event. Input with no subscriber is dropped
            /// silently.
            /// </summary>
            protected void OnBarcCodeSubSystemGotMessage(InfoEventArgs e){
                if (BarcCodeSubSystemGotMessage != null){
                    BarcCodeSubSystemGotMessage(this, e);
                }
            }

            /// <summary>
            /// Событие возникающее во время получения штрихкода от подсисемы считывания дисконтных карт
            /// </summary>
            public event InfoEventHandler DCardCodeSubSystemGotMessage;
            protected void OnDCardCodeSubSystemGotMessage(InfoEventArgs e){
                if (DCardCodeSubSystemGotMessage != null){
                    DCardCodeSubSystemGotMessage(this, e);
                }
            }

            /// <summary>
            /// Событие возникающее во время получения данных от подсистемы подтверждения личности
            /// </summary>
            public event InfoEventHandler AutorizationSubSystemGotMessage;
            protected void OnAutorizationSubSystemGotMessage(InfoEventArgs e){
                if (AutorizationSubSystemGotMessage != null){
                    AutorizationSubSystemGotMessage(this, e);
                }
            }
            #endregion Events
        }
    }
}
