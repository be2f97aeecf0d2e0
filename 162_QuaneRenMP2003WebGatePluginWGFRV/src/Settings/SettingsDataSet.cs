/*
 * Creates an empty, untyped DataSet with three tables whose names and column names come from the
 * ReportInfoTable, ReportParamTable and ConfigTable constants; the whole schema is built here, so
 * every new instance is ready to be filled.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.WGFRViewer.Settings {
    using System;
    using System.Data;
    using WGFRViewerSupport;

    /// <summary>
    /// Настройки плагина по умолчанию: пустые таблицы отчетов, их параметров и прочих настроек
    /// (строка подключения к БД отчетов под ключом 1).
    /// </summary>
    internal class SettingsDataSet : DataSet {

        public SettingsDataSet() {
            this.DataSetName = "SettingsDataSet";

            DataTable reports = this.Tables.Add(ReportInfoTable.TableName);
            reports.Columns.Add(ReportInfoTable.ReportID, typeof(string));
            reports.Columns.Add(ReportInfoTable.Alias, typeof(string));
            reports.Columns.Add(ReportInfoTable.FileName, typeof(string));
            reports.Columns.Add(ReportInfoTable.Description, typeof(string));

            // Parameter rows point to their report only through the shared ReportID text; no
            // relation or key is declared, so orphan or duplicate rows are not rejected.
            DataTable parameters = this.Tables.Add(ReportParamTable.TableName);
            parameters.Columns.Add(ReportParamTable.ReportID, typeof(string));
            parameters.Columns.Add(ReportParamTable.Name, typeof(string));
            parameters.Columns.Add(ReportParamTable.Description, typeof(string));

            DataTable config = this.Tables.Add(ConfigTable.TableName);
            // ConfigKey has no primary key, so Rows.Find cannot be used and a key may appear
            // twice.
            config.Columns.Add(ConfigTable.ConfigKey, typeof(int));
            config.Columns.Add(ConfigTable.ConfigValue, typeof(string));
        }
    }
}
