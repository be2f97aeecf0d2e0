using System;
using System.Drawing.Drawing2D;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.StateSupport;

namespace QuaneRen.MP2003.TSServer.TSServerPlugin.ServerInteract
{
    /// <summary>
    /// Вспомогательный класс, для подготовки индикаторов основывающихся на службе TSServer.
    /// </summary>
    internal static class StatesHelper
    {
        /// <summary>
        /// Состояние остановленной службы.
        /// </summary>
        private static ServiceState stoppedState;

        /// <summary>
        /// Состояние синхронизации запущенной службы.
        /// </summary>
        private static ServiceState launchedState;

        /// <summary>
        /// Статический конструктор.
        /// </summary>
        static StatesHelper()
        {
            // Both indicators are created once and shared, so every call returns the same instance
            // and callers must not modify them.
            stoppedState = new ServiceState(CultureStrings.SynchronizationStopped,
                                            false,
                                            Images.SynchronizationStopped16x16,
                                            Images.SynchronizationStopped32x32,
                                            Images.SynchronizationStoppedIcon);
            launchedState = new ServiceState(CultureStrings.SynchronizationLaunched,
                                            false,
                                            Images.SynchronizationLaunched16x16,
                                            Images.SynchronizationLaunched32x32,
                                            Images.SynchronizationLaunchedIcon);
        }

        /// <summary>
        /// Возвращает состояние остановленной службы.
        /// </summary>
        /// <returns>Состояние остановленного TSServer-а.</returns>
        public static ServiceState GetStoppedState()
        {
            return stoppedState;
        }

        /// <summary>
        /// Возвращает состояне синхронизации запущенной службы.
        /// </summary>
        /// <returns>Состояние синхронизации запущенного TSServer-а.</returns>
        public static ServiceState GetLaunchedState()
        {
            return launchedState;
        }

        /// <summary>
        /// Возвращает индиикатор ошибки.
        /// </summary>
        /// <param name="errorString">Описание ошибки.</param>
        /// <returns>Индикатор ошибки.</returns>
        public static ServiceState GetErrorState(String errorString)
        {
            // A null description is rejected, while an empty one is accepted and produces an
            // indicator with empty text.
            if (errorString == null)
                throw new ArgumentNullException("errorString");
            // A new indicator is created on every call, so each poll that sees an error publishes
            // a new object.
            return new ServiceState(errorString,
                                    true,
                                    Images.SynchronizationError16x16,
                                    Images.SynchronizationError32x32,
                                    Images.SynchronizationErrorIcon);
        }
    }
}
