/*
 * Describes a device (name, full name, port and a settings string) and converts it to and from
 * bytes with BinaryFormatter. The Base64 methods wrap the byte methods, so a device fits into a
 * single string setting value. Reading goes through a nested SerializationBinder, which rejects
 * every type whose assembly is not this one or the one that declares Port.
 */
using System;

using System.Reflection;
using System.Runtime.Serialization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.Settings
{
    /// <summary>
    /// Описывает информацию относительно устройства,
    /// такую как тип, настройки и порт устройства.
    /// </summary>
    [Serializable]
    public class DeviceSettingsInfo
    {
        #region public props
        public string DeviceName { get; set; }

        public string DeviceFullName { get; set; }

        public QuaneRen.Devices.Port Port { get; set; }

        public string Settings { get; set; }
        #endregion

        #region public static methods 
        public static byte[] ToBytes(DeviceSettingsInfo info)
        {
            BinaryFormatter formatter = new BinaryFormatter();

            using (MemoryStream ms = new MemoryStream())
            {
                formatter.Serialize(ms, info);
                // ToArray copies the whole stream, regardless of its current position, before the
                // using block disposes it.
                return ms.ToArray();
            }
        }

        public static DeviceSettingsInfo FromBytes(byte[] data)
        {
            BinaryFormatter formatter = new BinaryFormatter();
            // With the binder set, every type named in the stream is checked against the two
            // permitted assemblies before it is created.
            formatter.Binder = new DeviceSettingsBinder();
            using (MemoryStream ms = new MemoryStream(data))
            {
                return (DeviceSettingsInfo)formatter.Deserialize(ms);
            }
        }

        public static string ToBase64String(DeviceSettingsInfo info)
        {
            return Convert.ToBase64String(ToBytes(info));
        }

        public static DeviceSettingsInfo FromBase64String(string base64)
        {
            // Malformed Base64 text throws FormatException before deserialization starts.
            return FromBytes(Convert.FromBase64String(base64));
        }
        #endregion

        #region private classes
        /// <summary>
        /// Допускает при чтении только типы из сборок
        /// настроек и описания портов.
        /// </summary>
        private sealed class DeviceSettingsBinder : SerializationBinder
        {
            /// <summary>
            /// Only the simple assembly name is compared, so a different version or public key of
            /// the same assembly is still accepted. Returning null lets the formatter resolve the
            /// type itself. Any other assembly throws SerializationException carrying the type
            /// name, which aborts Deserialize.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                string name = new AssemblyName(assemblyName).Name;
                if (name == typeof(DeviceSettingsInfo).Assembly.GetName().Name ||
                    name == typeof(QuaneRen.Devices.Port).Assembly.GetName().Name)
                {
                    return null;
                }
                throw new SerializationException(typeName);
            }
        }
        #endregion
    }
}
