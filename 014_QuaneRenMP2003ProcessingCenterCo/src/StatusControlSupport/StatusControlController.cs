using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.EventsSupport;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.StateSupport;

namespace QuaneRen.MP2003.ProcessingCenter.ConsoleBase.StatusControlSupport
{
    /// <summary>
    /// Класс автоматизирует работу с контролом <see cref="StatusControl"/>.
    /// Выполняет:
    /// 1) Инициализацию контрола.
    /// 2) Создание и присоединение к отрисовочным контролам обработчиков
    /// событий (внешний вид консоли интегрирован со внешним видом службы).
    /// 3) Контролирует визуальные изменения.
    /// </summary>
    public class StatusControlController : IDisposable
    {
        /// <summary>
        /// Родительский контрол.
        /// </summary>
        private Control parentControl;

        /// <summary>
        /// Контрол, отображающий состояния службы.
        /// </summary>
        private StatusControl statusControl;

        /// <summary>
        /// Каналы службы (событий).
        /// </summary>
        private List<IServiceEventChannel> eventChannels;

        /// <summary>
        /// Каналы службы (состояний).
        /// </summary>
        private List<IServiceStateChannel> stateChannels;

        /// <summary>
        /// Обработчик событий - метки.
        /// </summary>
        private List<ServiceEventLabelSink> serviceEventsSinks = new List<ServiceEventLabelSink>();

        /// <summary>
        /// Обработчик состояний.
        /// </summary>
        private List<ServiceStateSink> serviceStateSinks = new List<ServiceStateSink>();

        /// <summary>
        /// Контролы состояний.
        /// </summary>
        private List<ServiceStateImageConsumer> stateConsumers = new List<ServiceStateImageConsumer>();


        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="parentControl">Родительский контрол.</param>
        /// <param name="eventChannels">Каналы службы (события).</param>
        /// <param name="stateChannels">Каналы службы (состояния).</param>
        public StatusControlController(Control parentControl,
            IEnumerable<IServiceEventChannel> eventChannels,
            IEnumerable<IServiceStateChannel> stateChannels)
        {
            if (parentControl == null)
                throw new ArgumentNullException("parentControl");

            if (eventChannels == null)
                throw new ArgumentNullException("eventChannels");

            if (stateChannels == null)
                throw new ArgumentNullException("stateChannels");

            this.parentControl = parentControl;

            // Копируем списки
            this.eventChannels = new List<IServiceEventChannel>(eventChannels);
            // The lists are copied once, so channels added to or removed from the caller's
            // sequences later are never shown; rebuilds always use these copies.
            this.stateChannels = new List<IServiceStateChannel>(stateChannels);

            // Создаем обработчиков событий...
            foreach (IServiceEventChannel channel in eventChannels)
            {
                // Event sinks are created in channel order, and ReconnectEventSinks pairs them by
                // index with the event controls, so this order must match the order StatusControl
                // lays the controls out in.
                serviceEventsSinks.Add(new ServiceEventLabelSink(channel));

                // Отслеживаем нужные нам изменения
                // Это нужно для того, чтобы пересоздавать наш контрол
                channel.VisibleChanged += new EventHandler(channel_VisibleChanged);
            }

            // Создаем обработчиков состояний...
            foreach (ServiceStateChannel stateChannel in stateChannels)
            {
                // The loop variable is the concrete ServiceStateChannel, so any channel in the
                // sequence that is not of that class throws InvalidCastException here, after the
                // event handlers above are already subscribed.
                serviceStateSinks.Add(
                    new ServiceStateSink(stateChannel));
            }

            // Создаем контрол
            RebuildStatusControl();

            // Подключаем обработчики событий к контролам
            ReconnectEventSinks();

            // Подключаем обработчики состояний к контролам
            ReconnectStateSinks();

            // Добавляем созданный контрол в коллекцию управляющих элементов родительского контрола
            this.parentControl.Controls.Add(statusControl);

            // Позиционируем
            statusControl.Location = new System.Drawing.Point(
                this.parentControl.Padding.Left, this.parentControl.Padding.Top);

            // Устанавливаем максвидимый размер
            statusControl.Size = new System.Drawing.Size(
                this.parentControl.Width - this.parentControl.Padding.Left - this.parentControl.Padding.Right,
                statusControl.Size.Height);

            // Устанавливаем привязки
            statusControl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        }


        /// <summary>
        /// Вызывается, когда изменяется видимость канала.
        /// </summary>
        /// <param name="sender">Тот, кто вызвал событие.</param>
        /// <param name="e">Данные события.</param>
        private void channel_VisibleChanged(object sender, EventArgs e)
        {
            // Layout is suspended so that clearing and recreating every child control, and
            // resizing the parent, produce a single layout pass at ResumeLayout.
            statusControl.SuspendLayout();

            // Перестраиваем контрол
            RebuildStatusControl();

            // подключаем обработчики событий к контролам
            ReconnectEventSinks();

            // Подключаем обработчики состояний к контролам
            ReconnectStateSinks();

            statusControl.ResumeLayout();
        }

        /// <summary>
        /// Создает/перестраивает управляющий контрол.
        /// </summary>
        private void RebuildStatusControl()
        {
            // The existing control is reused rather than replaced, so it keeps its place in the
            // parent's Controls collection, its location and its anchoring set in the constructor.
            if (statusControl != null)
            {
                // Убираем из контрола все дочерние контролы
                statusControl.ClearControls();

                // Заново создаем контролы по каналам
                statusControl.Setcontrols(eventChannels, stateChannels);

                return;
            }

            // Создаем новый
            statusControl = new StatusControl(eventChannels, stateChannels);
        }

        /// <summary>
        /// Связывает обработчики событий службы и её метки.
        /// </summary>
        private void ReconnectEventSinks()
        {
            // Отключаем от "старого" контрола
            foreach (ServiceEventLabelSink _serviceEventsSink in serviceEventsSinks)
                _serviceEventsSink.DisconnectFromControl();

            // Подключаем обработчики событий к контролам
            int i = 0;
            // Sinks are matched to controls by position; if StatusControl creates more event
            // controls than there are channels, the indexer throws ArgumentOutOfRangeException.
            foreach (ChannelEventsControl _evControl in statusControl.EventChannelControls)
                serviceEventsSinks[i++].ConnectToControl(_evControl);

            // Устанавливаем размеры
            parentControl.Size = new System.Drawing.Size(
                parentControl.Size.Width, statusControl.Size.Height +
                parentControl.Padding.Top + parentControl.Padding.Bottom);
        }

        /// <summary>
        /// Создает состояния и их визуализацию на контрол.
        /// </summary>
        private void ReconnectStateSinks()
        {
            // Убиваем.
            foreach (ServiceStateImageConsumer consumer in stateConsumers)
                consumer.Dispose();

            // Пустим.
            stateConsumers.Clear();

            // Подключаем состояния.
            int i = 0;
            // State controls are also matched by position: the control at index 0 gets sink 0, and
            // so on, so the count of state controls must not exceed the number of state sinks.
            foreach (ServiceStateControl stateControl in statusControl.ServiceStateControls)
            {
                // Each rebuild creates a new consumer per control; the old ones were disposed
                // above, so a sink is not left driving a control that has already been cleared.
                ServiceStateImageConsumer newConsumer =
                    new ServiceStateImageConsumer(stateControl, serviceStateSinks[i]);
                serviceStateSinks[i].Attach(newConsumer);

                i++;
                stateConsumers.Add(newConsumer);
            }

            // Set on every state channel after reattaching so that the newly created controls are
            // given a state even if nothing changes on the service side.
            foreach (IServiceStateChannel stateChannel in stateChannels)
                stateChannel.ForcedProceedNextState = true;
        }

        /// <summary>
        /// Обработчики состояний.
        /// </summary>
        public IEnumerable<ServiceStateSink> ServiceStateSinks
        {
            get { return serviceStateSinks; }
        }

        /// <summary>
        /// Переводит всё в режим подключения.
        /// </summary>
        public void SetConnectedMode()
        {
            // Only the sinks change mode; the attached consumers follow through the sinks, and the
            // control itself is not rebuilt.
            foreach (ServiceStateSink sink in serviceStateSinks)
                sink.SetConnectedState();
        }

        /// <summary>
        /// Переводит всё в режим дисконнекта.
        /// </summary>
        public void SetDisconnectedMode()
        {
            foreach (ServiceStateSink sink in serviceStateSinks)
                sink.SetDisconnectedState();
        }


        #region Члены IDisposable

        /// <summary>
        /// Освобождает используемые ресурсы.
        /// </summary>
        public void Dispose()
        {
            // Чистим отображающий контрол
            statusControl.ClearControls();

             // Освобождаем обработчиков событий
            foreach (ServiceEventLabelSink _sesink in serviceEventsSinks)
                _sesink.Dispose();
            // Event sinks are disposed before the VisibleChanged handlers are removed; a
            // visibility change arriving in between would rebuild against an emptied sink list.
            serviceEventsSinks.Clear();

            // Удаляем обработчиков
            foreach (IServiceEventChannel m_eventChannel in eventChannels)
                m_eventChannel.VisibleChanged -= new EventHandler(channel_VisibleChanged);

            // Убиваем контролы
            foreach (ServiceStateImageConsumer consumer in stateConsumers)
                consumer.Dispose();

            // Пустим контролы.
            stateConsumers.Clear();

            // Убиваем обработчики
            foreach (ServiceStateSink serviceState in serviceStateSinks)
                serviceState.Dispose();

            // Пустим обработчики.
            serviceStateSinks.Clear();

            // Удаляем контрол компоновки
            parentControl.Controls.Remove(statusControl);

            // Освобождаем ресурсы контрола
            statusControl.Dispose();
            // The reference is cleared, so calling Dispose a second time throws
            // NullReferenceException at ClearControls rather than disposing twice.
            statusControl = null;
        }

        #endregion
    }
}
