using System;
using System.Collections.Generic;

using QuaneRen.MP2003.DeviceSupport.Entities;
using QuaneRen.MP2003.DeviceSupport;

namespace QuaneRen.MP2003.PrintServer.PrintServerPlugin.PrintersManagment
{
    /// <summary>
    /// Содержит информацию об изменении коллекции устройств и состоянии отдельных устройств. 
    /// </summary>
    /// <remarks>Состояние устройств зависит от того,
    /// в каком состоянии было устройство на момент вызова конструктора и как оно изменилось за время редактирования.</remarks>
    internal sealed class DeviceStateHelper
    {
        /// <summary>
        /// Состояния устройства. <remarks>Состояние вычисляется на момент вызова конечной функции, например <see cref="DeviceStateHelper.HasChanges"/> </remarks>
        /// </summary>
        public enum State
        {
            /// <summary>
            /// Устройство в текущим. Т.е. приличается только занятостью -  <see cref="Device.IsInUse"/>
            /// </summary>
            Current,
            /// <summary>
            /// Устройство имело другие свойства
            /// </summary>
            Edited,
            /// <summary>
            /// Устройство было создано, его не было
            /// </summary>
            Created,
            /// <summary>
            /// устройство было удалено.
            /// </summary>
            Deleted
        };

        private List<Device> devices;
        /// <summary>
        /// Создает объект, хранящий состояния устройств. 
        /// </summary>
        /// <param name="intialDevices">
        /// Коллекция устройст. Если передать пустой список или null - то считается, что устройств не было 
        /// и их нужно будет всех добавить, как новые.
        /// </param>
        public DeviceStateHelper(IEnumerable<Device> intialDevices)
        {
            devices = new List<Device>();
            // With a null or empty input the baseline is empty, so every device passed in later
            // counts as added.
            if (intialDevices != null)
            {
                foreach (var device in intialDevices)
                {
                    // Every initial item must be a StoredDevice, or the cast throws. Each one is
                    // cloned so the baseline stays as it was when the helper was created, even if
                    // the caller later edits the same objects.
                    devices.Add((Device)((StoredDevice)device).Clone());
                }
            }
        }


        /// <summary>
        /// Проверяет выходной список на наличие изменений по сравнению с входным списком.
        /// </summary>
        /// <param name="currentDevices">Список устройств, полученных после внесения пользователем изменений</param>
        public bool HasChanges(IEnumerable<Device> currentDevices)
        {
            IEnumerable<Device> addedDevices;
            IEnumerable<Device> deletedDevices;
            IEnumerable<Device> changedDevices;
            CreateChangesPack(currentDevices, out addedDevices, out changedDevices, out deletedDevices);
            // The out values are built as lists, so copying them here only serves to count them.
            return new List<Device>(addedDevices).Count > 0
                || new List<Device>(deletedDevices).Count > 0
                || new List<Device>(changedDevices).Count > 0;
        }
        /// <summary>
        /// Возвращает состояние устройства на момент вызова. 
        /// </summary>
        /// <param name="device">Устройство, состояние которого хотим узнать</param>
        public State GetDeviceState(Device device)
        {
            // IndexOf matches through Device.Equals, not EqualsByContent. The content is compared
            // only after a match is found.
            var index = devices.IndexOf(device);
            if (index >= 0)
            {
                if (devices[index].EqualsByContent(device))
                    return State.Current;
                else
                    return State.Edited;
            }
            // An absent device always counts as Created. This method never returns Deleted,
            // because removed devices are not passed to it.
            return State.Created;
        }


        /// <summary>
        /// Создает три списка устройства на основе списка были и списка стали.
        /// </summary>
        /// <remarks>
        /// <para>Основное применение - когда нужно определить какое количество устройств удалено, какое - добавлено и редактировать</para>
        /// </remarks>
        /// <param name="currentDevices">Список устройств, полученных после внесения пользователем изменений</param>
        public void CreateChangesPack(IEnumerable<Device> currentDevices,
            out IEnumerable<Device> addedDevices,
            out IEnumerable<Device> changedDevices,
            out IEnumerable<Device> deletedDevices)
        {
            // копирую на всякий случай
            List<Device> newDevices = new List<Device>(currentDevices);
            // All three outputs are fresh lists, even when nothing changed. The casts to
            // List<Device> further down depend on this.
            addedDevices = new List<Device>();
            changedDevices = new List<Device>();
            deletedDevices = new List<Device>();
            // ищем среди новых, те, что были изменены
            foreach (Device etalonDevice in devices)
            {
                // Devices are paired by DbId, so both sides must be StoredDevice. If several new
                // devices share a DbId, only the first one found is paired.
                Device newDevice = newDevices.Find(
                    delegate(Device match)
                    {
                        if (((StoredDevice)match).DbId == ((StoredDevice)etalonDevice).DbId)
                            return true;
                        return false;
                    });
                if (newDevice != null)
                {
                    // A device paired with an identical one lands in no output, so unchanged
                    // devices are left out.
                    bool equals = newDevice.EqualsByContent(etalonDevice);
                    // если они не только не равны, но и этот объект есть среди вновь созданных  
                    if (!equals)
                        ((List<Device>)(changedDevices)).Add(newDevice);
                    // Skip the deletion step, because a paired device still exists.
                    continue;
                }
                // если мы тут - значит объект остался без пары, т.е. его удалили
                ((List<Device>)(deletedDevices)).Add(etalonDevice);
            }
            // ищем устройство, у которых нет "дублей" 
            foreach (Device device in newDevices)
            {
                // A new device whose DbId is not in the baseline is reported as added. Devices
                // already paired in the first loop are found here too and are skipped.
                Device foundDevice = devices.Find(delegate(Device match)
                {
                    if (((StoredDevice)match).DbId == ((StoredDevice)device).DbId)
                        return true;
                    return false;
                });
                if (foundDevice == null)
                    ((List<Device>)(addedDevices)).Add(device);
            }
        }

        /// <summary>
        /// Объединяет два списка устройств - тех, что были изначально в системе (dbDevices)и тех, которые пользователь сформировал в результате тестирования (editedDevices).
        /// </summary>
        /// <param name="editedList">список устройств отредактированные пользователем</param>
        /// <returns>объединенный список устройств: берет из <paramref name="editedList"/> если объект там имеется, если нет, то берет старый объект</returns>
        public static IEnumerable<Device> CreateDeviceListToCheckConstraints(
            IEnumerable<Device> dbDevices,
            IEnumerable<Device> editedList)
        {
            // The message names "dbDevicese", not the parameter "dbDevices".
            if (dbDevices == null)
                throw new ArgumentNullException("dbDevicese");

            if (editedList == null)
                throw new ArgumentNullException("editedList");

            // Both inputs are copied, so removing matched items below never changes the caller's
            // collections.
            List<Device> list = new List<Device>(dbDevices);
            List<Device> newDevices = new List<Device>(editedList);
            List<Device> newDeviceCopy = new List<Device>();

            foreach (Device device in list)
            {
                // если найдено новое устройство - то нам нужно добавить его в список, а не существующее. 
                int foundIndex = newDevices.IndexOf(device);
                if (foundIndex < 0)
                {
                    // если это устройство не отредактировано - то нужно добавить старое... 
                    newDeviceCopy.Add(device);
                    continue;
                }
                else
                {
                    // The edited version replaces the stored one and keeps the stored list's
                    // order. For example, stored [A, B] and edited [B', C] with B' equal to B give
                    // [A, B', C].
                    newDeviceCopy.Add(newDevices[foundIndex]);
                    // A matched item is removed so it is not appended again as an added device,
                    // and so duplicates pair one to one.
                    newDevices.RemoveAt(foundIndex);
                }
            }

            // остались только добавленные устройства, копируем их
            newDeviceCopy.AddRange(newDevices);
            // The result is the stored devices in their order, then the unmatched edited devices
            // in their order.
            return newDeviceCopy;
        }

    }
}
