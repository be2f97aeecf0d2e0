/*
 * Settings controller that keeps the XML-serialized plugin settings in the database. The
 * serializing base does the XML work, and this class only supplies a DbSettingsStorage built on
 * the given database.
 */
using System.Xml.Serialization;
using QuaneRen.MP2003.WebGate.Settings;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.WebGate.Plugin.ClientFormsPlugin.SettingsSupport
{
    /// <summary>
    /// контроллер, использующий механизм сериализации
    /// (c использованием класса <typeref>System.Xml.Serialization.XmlSerializer</typeref>)
    /// для сохранения и загрузки настроек плагина. Для хранения
    /// используется база данных.
    /// </summary>
    internal sealed class DbSerializationSettingsController<T> : SerializationSettingsController<T>
    {
        private DbSettingsStorage storage;

        public DbSerializationSettingsController(ISettingsConsumer<T> eSettingsConsumer, IMPDataBase eDataBase)
            :
            base(eSettingsConsumer)
        {
            // Created once per controller and returned on every SettingsStorage read.
            storage = new DbSettingsStorage(eDataBase);
        }

        protected override ISettingsStorage SettingsStorage
        {
            get { return storage; }
        }
    }
}
