/*
 * Moves device parameters between objects and PrinterParameters rows, where each row holds a
 * printer's Guid, a key and a text value. StoredDeviceMapper calls AddDeviceParameters while it
 * writes a printer row and calls LoadDeviceParameters when it rebuilds one, using the same Guid in
 * both calls.
 */
using System;
using System.Collections.Generic;
using QuaneRen.PrintService.Globals;
using QuaneRen.MP2003.DeviceSupport.Entities;

namespace QuaneRen.MP2003.PrintServer.PrintersSupport
{
    /// <summary>
    ///		Отображение данных об устройстве.
    /// </summary>
    internal sealed class StoredParameterMapper
    {		
        public StoredParameterMapper()
        { }

        public IEnumerable<StoredParameter> LoadDeviceParameters(Guid deviceGuid, SettingsDataSet.PrinterParametersDataTable table)
        {
            if (table == null)
                throw new ArgumentNullException("table");

            List<StoredParameter> parameters = new List<StoredParameter>();
            foreach (SettingsDataSet.PrinterParametersRow row in table.Rows)
            {
                // Only rows whose PrinterId matches are taken, so a device with no rows gets an
                // empty list rather than null.
                if (row.PrinterId == deviceGuid)
                {
                    parameters.Add(CreateParameterFromRow(row));
                }
            }
            return parameters;
        }

        public void AddDeviceParameters(Guid printerId, DeviceParameterCollection parameters, SettingsDataSet.PrinterParametersDataTable table)
        {    
            foreach (QuaneRen.Globals.Parameter parameter in parameters)
            {
                AddDeviceParameter(printerId, parameter, table);
            }
        }

        private void AddDeviceParameter(Guid printerId, QuaneRen.Globals.Parameter parameter, SettingsDataSet.PrinterParametersDataTable table)
        {
            SettingsDataSet.PrinterParametersRow row = table.NewPrinterParametersRow();
            row.PrinterId = printerId;
            row.PrinterParametersKey = parameter.Key;
            // The value is stored as the parameter's ToString() text, so loading returns a string
            // rather than the original parameter type.
            row.PrinterParametersValue = parameter.ToString();
            table.Rows.Add(row);
        }

        /// <summary>
        ///		Создание рабочего объекта из строки в наборе данных.
        /// </summary>
        private StoredParameter CreateParameterFromRow(SettingsDataSet.PrinterParametersRow row)
        {
            // The id is the hash of the owning printer's Guid and not one per parameter. Every
            // parameter of a device therefore shares the id that StoredDeviceMapper computes for
            // that device.
            int         id              = row.PrinterId.GetHashCode();

            return new StoredParameter(id, row.PrinterParametersKey, row.PrinterParametersValue);
        }
    }
}
