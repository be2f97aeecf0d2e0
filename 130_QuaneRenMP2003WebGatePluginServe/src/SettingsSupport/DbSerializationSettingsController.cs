/*
 * Binds the XML serialization settings controller to a database: settings strings are read and
 * written through a DbSettingsStorage built on the given database at construction.
 */
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.WebGate.Settings;

namespace QuaneRen.MP2003.WebGate.Plugin.ServerMonitorPlugin.SettingsSupport
{
    class DbSerializationSettingsController<T> : SerializationSettingsController<T>
    {
        DbSettingsStorage storage;

        public DbSerializationSettingsController(ISettingsConsumer<T> eSettingsConsumer, IMPDataBase eDataBase)
            : base(eSettingsConsumer)
        {
            storage = new DbSettingsStorage(eDataBase);
        }

        protected override ISettingsStorage SettingsStorage
        {
            get
            {
                return storage;
            }
        }
    }
}
