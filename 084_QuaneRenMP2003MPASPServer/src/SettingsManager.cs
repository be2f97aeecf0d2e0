/*
 * SettingsManager stores server settings and URL aliases in an XML file in the application's base
 * directory, using the typed SettingsDataSet as the in-memory form. Each public method makes a new
 * dataset, reads the whole file into it, reads or changes rows, and the saving methods then write
 * the whole dataset back, so no state is kept between calls apart from the file path. Server
 * settings are key/value rows in SettingParam under integer keys 1 to 9. Each alias is a row in
 * Alias plus AliasParam rows keyed by alias ID and parameter key 1 to 5. The constructor makes
 * sure the file exists before any of these methods run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using QuaneRen.MP2003.MPASPServer.SettingsSupport;
using System.IO;

namespace QuaneRen.MP2003.MPASPServer
{
    internal sealed class SettingsManager
    {
        /// <summary>
        /// Full path of the XML file, fixed in the constructor; every load, save and delete reads
        /// this file and writes back to it.
        /// </summary>
        string settingFileName;
        /// <summary>
        /// Joins DefaultIndexes into one stored value on save and splits it on load. An entry that
        /// itself contains ';' comes back as two entries, e.g. "a;b" saved alone loads as "a" and
        /// "b".
        /// </summary>
        const char sepatator = ';';

        public SettingsManager()
        {
            string appDir = AppDomain.CurrentDomain.BaseDirectory;
            string dirSep = Path.DirectorySeparatorChar.ToString();
            
            // BaseDirectory may or may not end with a separator; adding one keeps the
            // concatenation below from gluing the folder name to the file name.
            if (!appDir.EndsWith(dirSep))
            {
                appDir += dirSep;
            }

            settingFileName = appDir + "MPASPServerSettings.xml";

            // Runs before any method can call ReadXml, so a first start without a settings file
            // gets an empty document instead of a read failure.
            CheckSettingFile();
        }

        public Settings LoadSettings()
        {
            Settings settings = new Settings();
            SettingsDataSet dataSet = new SettingsDataSet();

            // IgnoreSchema reads the data into the tables the typed dataset already defines and
            // ignores any inline schema in the file.
            dataSet.ReadXml(settingFileName,XmlReadMode.IgnoreSchema);
            
            // Keys 1 to 9 map to fixed Settings properties; a key with no row leaves that property
            // at the value Settings starts with.
            if (dataSet.SettingParam.FindByParamKey(1)!=null)
            {
                string strPort = dataSet.SettingParam.FindByParamKey(1).ParamValue;
                int port;
                // TryParse yields 0 when the text is not a number, so "abc" or "-5" fail the
                // positive check and the default port is kept.
                int.TryParse(strPort, out port);
                if (port > 0)
                {
                    settings.Port = port;
                }
            }
            
            if (dataSet.SettingParam.FindByParamKey(2)!=null)
            {
                string strIsStartup = dataSet.SettingParam.FindByParamKey(2).ParamValue;
                int isStartup;

                int.TryParse(strIsStartup, out isStartup);

                // Only text that parses to exactly 1 means true; "0", "2", "yes" or an empty value
                // all give false.
                settings.IsStartupWithService = isStartup==1;
            }
            
            if (dataSet.SettingParam.FindByParamKey(3)!=null)
            {
                string strIndexes = 
                    dataSet.SettingParam.FindByParamKey(3).ParamValue;
                // Split keeps empty entries: a stored empty string gives one empty entry, and
                // "a;;b" gives "a", "", "b".
                string[] indexes = 
                    strIndexes.Split(sepatator);
                // AddRange appends to whatever DefaultIndexes already holds rather than replacing
                // it.
                settings.DefaultIndexes.AddRange(indexes);
            }
            
            if (dataSet.SettingParam.FindByParamKey(4)!=null)
            {
                settings.ServerRootDir = 
                    dataSet.SettingParam.FindByParamKey(4).ParamValue;
            }
            
            if (dataSet.SettingParam.FindByParamKey(5)!=null)
            {
                settings.ServerStartPage = 
                    dataSet.SettingParam.FindByParamKey(5).ParamValue;
            }

            if (dataSet.SettingParam.FindByParamKey(6)!=null)
            {
                string strSSL = dataSet.SettingParam.FindByParamKey(6).ParamValue;
                int isSSLSupported;
                int.TryParse(strSSL, out isSSLSupported);
                settings.IsSSLSupported = isSSLSupported == 1;
            }

            if (dataSet.SettingParam.FindByParamKey(7)!=null)
            {
                settings.CertificateFile = 
                    dataSet.SettingParam.FindByParamKey(7).ParamValue;
            }
            
            if (dataSet.SettingParam.FindByParamKey(8)!=null)
            {
                settings.KeyPassword = dataSet.SettingParam.FindByParamKey(8).ParamValue;
            }

            if (dataSet.SettingParam.FindByParamKey(9)!=null)
            {
                string strSSLPort = dataSet.SettingParam.FindByParamKey(9).ParamValue;;
                int sslPort;
                int.TryParse(strSSLPort, out sslPort);
                // Same rule as the main port: only a parsed value above zero replaces the default.
                if (sslPort > 0)
                {
                    settings.SSLPort = sslPort;
                }
            }

            return settings;
        }

        public void SaveSettings(Settings settings)
        {
            if (settings == null)
            {
                throw new ArgumentNullException("ServerSettings");
            }

            SettingsDataSet dataSet = new SettingsDataSet();

            // The existing file is read first so that the alias tables and any other rows survive
            // when the dataset is written back below.
            dataSet.ReadXml(settingFileName, XmlReadMode.IgnoreSchema);

            // Each key follows the same find-or-add pattern: update the value when the row exists,
            // otherwise add a new row with that key.
            SettingsDataSet.SettingParamRow row = dataSet.SettingParam.FindByParamKey(1);
            if (row == null)
            {
                dataSet.SettingParam.AddSettingParamRow(1, settings.Port.ToString());
            }
            else
            {
                row.ParamValue = settings.Port.ToString();
            }
            
            row = dataSet.SettingParam.FindByParamKey(2);
            if (row == null)
            {
                dataSet.SettingParam.AddSettingParamRow(2,
                    settings.IsStartupWithService ? "1" : "0");
            }
            else
            {
                row.ParamValue = settings.IsStartupWithService ? "1" : "0";
            }

            // An empty DefaultIndexes list joins to "", which LoadSettings splits back into a
            // single empty entry.
            string indexes = string.Join(sepatator.ToString(),
                settings.DefaultIndexes.ToArray());
            row = dataSet.SettingParam.FindByParamKey(3);
            if (row == null)
            {
                dataSet.SettingParam.AddSettingParamRow(3, indexes);
            }
            else
            {
                row.ParamValue = indexes;
            }

            row = dataSet.SettingParam.FindByParamKey(4);
            if (row == null)
            {
                dataSet.SettingParam.AddSettingParamRow(4,
                    settings.ServerRootDir);
            }
            else
            {
                row.ParamValue = settings.ServerRootDir;
            }

            row = dataSet.SettingParam.FindByParamKey(5);
            if (row == null)
            {
                dataSet.SettingParam.AddSettingParamRow(5,
                    settings.ServerStartPage);
            }
            else
            {
                row.ParamValue = settings.ServerStartPage;
            }
            
            row = dataSet.SettingParam.FindByParamKey(6);
            if (row == null)
            {
                dataSet.SettingParam.AddSettingParamRow(6,
                    settings.IsSSLSupported ? "1" : "0");
            }
            else
            {
                row.ParamValue = settings.IsSSLSupported ? "1" : "0";
            }

            row = dataSet.SettingParam.FindByParamKey(7);
            if (row == null)
            {
                dataSet.SettingParam.AddSettingParamRow(7,
                    settings.CertificateFile);
            }
            else
            {
                row.ParamValue = settings.CertificateFile;
            }
            
            row = dataSet.SettingParam.FindByParamKey(8);
            if (row == null)
            {
                dataSet.SettingParam.AddSettingParamRow(8,
                    settings.KeyPassword);
            }
            else
            {
                row.ParamValue = settings.KeyPassword;
            }

            row = dataSet.SettingParam.FindByParamKey(9);
            if (row == null)
            {
                dataSet.SettingParam.AddSettingParamRow(9,
                    settings.SSLPort.ToString());
            }
            else
            {
                row.ParamValue = settings.SSLPort.ToString();
            }
            
            // Rewrites the whole file from the dataset, including the alias rows read in above.
            dataSet.WriteXml(settingFileName, XmlWriteMode.IgnoreSchema);
        }

        /// <summary>
        /// Builds one Alias per Alias row, in row order. Parameter keys 1 to 5 fill Path, Enabled,
        /// Description, StartupFile and NotFoundPagePath, and a missing parameter row leaves that
        /// property as the Alias constructor set it.
        /// </summary>
        public List<Alias> LoadAliases()
        {
            SettingsDataSet dataSet = new SettingsDataSet();

            dataSet.ReadXml(settingFileName, XmlReadMode.IgnoreSchema);

            List<Alias> aliases = new List<Alias>();
            foreach (SettingsDataSet.AliasRow aliasRow in dataSet.Alias.Rows)
            {
                Alias alias = 
                    new Alias(aliasRow.AliasID, aliasRow.AliasName);

                SettingsDataSet.AliasParamRow paramRow;
                paramRow = dataSet.AliasParam.FindByAliasIDParamKey(
                    aliasRow.AliasID, 1);
                if (paramRow != null)
                {
                    alias.Path = paramRow.ParamValue;
                }

                paramRow = dataSet.AliasParam.FindByAliasIDParamKey(
                    aliasRow.AliasID, 2);
                if (paramRow!=null)
                {
                    // Unlike the server settings, this is a plain string comparison, so only the
                    // exact text "1" enables the alias.
                    alias.Enabled = paramRow.ParamValue=="1";
                }

                paramRow = dataSet.AliasParam.FindByAliasIDParamKey(
                    aliasRow.AliasID, 3);
                if (paramRow != null)
                {
                    alias.Description = paramRow.ParamValue;
                }
                
                paramRow = dataSet.AliasParam.FindByAliasIDParamKey(
                    aliasRow.AliasID, 4);
                if (paramRow != null)
                {
                    alias.StartupFile = paramRow.ParamValue;
                }

                paramRow = dataSet.AliasParam.FindByAliasIDParamKey(
                    aliasRow.AliasID, 5);
                if (paramRow != null)
                {
                    alias.NotFoundPagePath = paramRow.ParamValue;
                }
                
                aliases.Add(alias);
            }
            return aliases;
        }

        /// <summary>
        /// Looks up the alias by ID only; the Name and other fields of the passed object are not
        /// compared.
        /// </summary>
        public void DeleteAlias(Alias alias)
        {
            if (alias == null)
            {
                throw new ArgumentNullException("Alias");
            }

            SettingsDataSet dataSet = new SettingsDataSet();

            dataSet.ReadXml(settingFileName, XmlReadMode.IgnoreSchema);

            SettingsDataSet.AliasRow aliasRow = dataSet.Alias.FindByAliasID(alias.ID);
            if (aliasRow != null)
            {
                // Only the Alias row is removed explicitly here; AliasParam rows for the ID are
                // not touched by this method.
                dataSet.Alias.RemoveAliasRow(aliasRow);
                // The file is written only when a matching row was found, so deleting an unknown
                // ID leaves the file unchanged.
                dataSet.WriteXml(settingFileName, XmlWriteMode.IgnoreSchema);
            }
        }

        /// <summary>
        /// Inserts or updates an alias keyed by alias.ID, which the caller must supply; this method
        /// does not generate IDs.
        /// </summary>
        public void SaveAlias(Alias alias)
        {
             if (alias == null)
            {
                throw new ArgumentNullException("Alias");
            }

            SettingsDataSet dataSet = new SettingsDataSet();

            dataSet.ReadXml(settingFileName, XmlReadMode.IgnoreSchema);

            SettingsDataSet.AliasRow row = dataSet.Alias.FindByAliasID(alias.ID);
            if (row == null)
            {
                // A new alias always gets all five parameter rows, so a later update finds each of
                // them.
                dataSet.Alias.AddAliasRow(alias.ID, alias.Name);
                dataSet.AliasParam.AddAliasParamRow(alias.ID, 1, alias.Path);
                dataSet.AliasParam.AddAliasParamRow(alias.ID, 2, alias.Enabled ? "1" : "0");
                dataSet.AliasParam.AddAliasParamRow(alias.ID, 3, alias.Description);
                dataSet.AliasParam.AddAliasParamRow(alias.ID, 4, alias.StartupFile);
                dataSet.AliasParam.AddAliasParamRow(alias.ID, 5, alias.NotFoundPagePath);
            }
            else
            {
                // For an existing alias the name and the parameter rows that exist are updated; a
                // parameter key with no row gets no new row in this branch.
                row.AliasName = alias.Name;
                SettingsDataSet.AliasParamRow paramRow = null;
                paramRow = dataSet.AliasParam.FindByAliasIDParamKey(alias.ID, 1);
                if (paramRow != null)
                {
                    paramRow.ParamValue = alias.Path;
                }
                paramRow = dataSet.AliasParam.FindByAliasIDParamKey(alias.ID, 2);
                if (paramRow != null)
                {
                    paramRow.ParamValue = alias.Enabled ? "1" : "0";
                }
                paramRow = dataSet.AliasParam.FindByAliasIDParamKey(alias.ID, 3);
                if (paramRow != null)
                {
                    paramRow.ParamValue = alias.Description;
                }
                paramRow = dataSet.AliasParam.FindByAliasIDParamKey(alias.ID, 4);
                if (paramRow != null)
                {
                    paramRow.ParamValue = alias.StartupFile;
                }
                paramRow = dataSet.AliasParam.FindByAliasIDParamKey(alias.ID, 5);
                if (paramRow != null)
                {
                    paramRow.ParamValue = alias.NotFoundPagePath;
                }
            }

            // The file is rewritten on every call, even when the values match what was stored.
            dataSet.WriteXml(settingFileName, XmlWriteMode.IgnoreSchema);
        }

        /// <summary>
        /// Writes a minimal document, an XML declaration and an empty SettingsDataSet root element,
        /// so ReadXml has something to load. A file that already exists is left as it is and its
        /// content is not checked.
        /// </summary>
        private void CheckSettingFile()
        {
            if (!File.Exists(settingFileName))
            {
                FileStream fs = null;
                try
                {
                    fs = File.Create(settingFileName);
                    string content = "<?xml version=\"1.0\" encoding=\"utf-8\"?>"
                        + Environment.NewLine + "<SettingsDataSet>"
                        + Environment.NewLine + "</SettingsDataSet>";
                    // UTF8.GetBytes returns no byte order mark, so the file starts directly with
                    // the XML declaration.
                    byte[] buffer = Encoding.UTF8.GetBytes(content);
                    fs.Write(buffer, 0, buffer.Length);
                    fs.Flush();
                }
                catch (Exception ex)
                {
                    string message = 
                        string.Format(CultureStrings.CannotCreateSettingFile,settingFileName);
                    // Any failure, such as a missing folder or denied access, is rethrown as an
                    // IOException whose message includes the path, with the original exception as
                    // inner. Since this runs from the constructor, no SettingsManager is created.
                    throw new IOException(message, ex);
                }
                finally
                {
                    // fs stays null when File.Create itself threw, so there is nothing to close in
                    // that case.
                    if (fs != null)
                    {
                        fs.Close();
                    }
                }
            }
        }
    }
}
