/*
 * Provides the shared state and helpers for query classes: identity, connection ID, declared
 * parameters, an initialization flag and the base SQL text that subclasses build. GetResultDataset
 * runs one or more prepared queries through a DataProvider and collects the tables into a DataSet
 * named after the query. Small helpers convert request strings to nullable integers and pad
 * integers into 14-character log timestamps. For XML request bodies, CreateXmlDocument attaches a
 * schema and registers the validation handler. LoadAndValidateData then parses the bytes,
 * normalizes decimal separators and validates the document, returning the collected error text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Xml;
using QuaneRen.MP2003.DataProviders;
using System.Threading;
using System.IO;
using QuaneRen.MP2003.Globals;
using System.Data.SqlClient;
using QuaneRen.MP2003.WebGate;
using System.Xml.Schema;
using QuaneRen.MP2003.WebGate.Plugin.WGMPState.Service;

namespace QuaneRen.MP2003.WebGate.Plugin.WGMPState.Query
{
    /// <summary>
    /// Represents base query.
    /// </summary>
    public abstract class QueryBase : IDisposable
    {
        #region Private fields

        /// <summary>
        /// Captured when the instance is created, so it reflects the culture of the constructing
        /// thread rather than the thread that later loads data.
        /// </summary>
        readonly string systemDecimalSeparator = Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;

        private string queryID;
        private string queryName;
        private string description;
        private int connectionID;
        /// <summary>
        /// Queries start active. The setter is public, so callers outside the hierarchy can switch
        /// it off.
        /// </summary>
        private bool isActive = true;
        private string[] markers;
        /// <summary>
        /// Set by subclasses in Iniialize and cleared again by Dispose, which re-enables
        /// initialization.
        /// </summary>
        private bool isInitialized = false;

        private ValidationEventHandler validationEventHandler;
        private string errorMessage = string.Empty;

        /// <summary>
        /// Empty until a subclass builds it. ExecuteQuery in subclasses refuses to run before that.
        /// </summary>
        protected string baseQueryText = string.Empty;
        /// <summary>
        /// Every query's list starts with the access marker parameter added by this constructor.
        /// Subclass constructors append their own parameters after it.
        /// </summary>
        protected List<WGMPStateQueryParam> queryParamList = new List<WGMPStateQueryParam>();

        #endregion

        #region Constructors

        /// <summary>
        /// Ctor.
        /// </summary>
        public QueryBase()
        {
            // Marked with true, so every query declares the access marker alongside its own
            // parameters.
            queryParamList.Add(new WGMPStateQueryParam(Service.PluginConst.AccessMarker, true));
        }

        #endregion

        #region Protected members

        /// <summary>
        /// Query ID.
        /// </summary>
        public string ID
        {
            get { return queryID; }
            protected set { queryID = value; }
        }

        /// <summary>
        /// Query name.
        /// </summary>
        public string Name
        {
            get { return queryName; }
            protected set { queryName = value; }
        }

        /// <summary>
        /// Query description.
        /// </summary>
        public string Description
        {
            get { return description; }
            protected set { description = value; }
        }

        /// <summary>
        /// Identifier for call <see cref="Service.DbManager.GetConnectionStringByID"/>.
        /// </summary>
        public int ConnectionID
        {
            get { return connectionID; }
            protected set { connectionID = value; }
        }

        /// <summary>
        /// Is active query and need its query text for available method/xml
        /// </summary>
        public bool IsActive
        {
            get { return isActive; }
            set { isActive = value; }
        }

        /// <summary>
        /// Access markers.
        /// </summary>
        public string[] Markers
        {
            get { return markers; }
            set { markers = value; }
        }

        public bool IsInitialized
        {
            get { return isInitialized; }
            protected set { isInitialized = value; }
        }

        #region Query params
        public WGMPStateQueryParam[] QueryParams
        {
            // Returns a new array on each call, so callers cannot add to the internal list through
            // it.
            get { return queryParamList.ToArray(); }
        }
        #endregion

        /// <summary>
        /// Free resources.
        /// </summary>
        public void Dispose()
        {
            // Only resets the flag, which lets the same object run Iniialize again.
            IsInitialized = false;
        }

        /// <summary>
        /// Parses with the current culture. Null, an empty string, text such as 12a, and values
        /// outside the int range all give null.
        /// </summary>
        protected int? ConvertToInt32(object val)
        {
            if (val == null)
                return null;
            int res;
            if (!int.TryParse(val.ToString(), out res))
                return null;
            return res;
        }

        protected DataTable GetDirByName(string dirName, DataProvider dataProvider)
        {
            if (dataProvider == null)
                throw new ArgumentNullException("DataProvider");
            if (string.IsNullOrEmpty(dirName))
                throw new ArgumentNullException("DirName");

            return dataProvider.GetDir(dirName);
        }

        /// <summary>
        /// A null or empty array returns an empty DataSet before the provider is checked. A null
        /// provider throws only when there is work to do.
        /// </summary>
        protected DataSet GetResultDataset(PrepQuery[] queries, DataProvider dataProvider)
        {
            DataSet res = new DataSet();
            if (queries == null)
                return res;
            if (queries.Length == 0)
                return res;
            if (dataProvider == null)
                throw new ArgumentNullException("DataProvider");
            for (int i = 0; i < queries.Length; i++)
            {
                DataTable dt = dataProvider.GetDir(queries[i]);
                // Tables are named Name, Name1, Name2, and so on. For example, two queries on
                // GroupTree give GroupTree and GroupTree1.
                if (i == 0)
                    dt.TableName = Name;
                else
                    dt.TableName = Name + i.ToString();
                res.Tables.Add(dt);
            }
            return res;
        }

        /// <summary>
        /// Wraps the single query in a one-element array so that both overloads share the same
        /// naming and provider logic.
        /// </summary>
        protected DataSet GetResultDataset(PrepQuery query, DataProvider dataProvider)
        {
            if (query == null)
                throw new ArgumentNullException("PrepQuery");
            return GetResultDataset(new PrepQuery[] { query }, dataProvider);
        }

        /// <summary>
        /// Keeps at most the first 8 digits and pads with zeros to 14 characters. For example,
        /// 123456789 becomes 12345678 followed by six zeros.
        /// </summary>
        protected string ConvertToLogDate(int val)
        {
            string str = val.ToString();
            if (str.Length > 8)
                str = str.Substring(0, 8);

            return str + new string('0', 14 - str.Length);
        }

        /// <summary>
        /// Pads without truncating. For example, 1234567890 becomes 1234567890 followed by four
        /// zeros.
        /// </summary>
        protected string ConvertToLogDateTime(int val)
        {
            string str = val.ToString();
            return str + new string('0', 14 - str.Length);
        }

        /// <summary>
        /// Any failure, including an empty or null schema or schema text that cannot be read,
        /// returns null instead of throwing.
        /// </summary>
        protected XmlDocument CreateXmlDocument(string documentSchema)
        {
            try
            {
                if (documentSchema == string.Empty)
                    throw new ArgumentNullException("DocumentSchema");

                errorMessage = string.Empty;
                // The handler is assigned here and used by LoadAndValidateData, so this method
                // must run first. Otherwise Validate receives no handler.
                validationEventHandler = new ValidationEventHandler(OnValidation);
                XmlReader schemaReader = XmlReader.Create(new StringReader(documentSchema));
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.Schemas.Add(null, schemaReader);
                return xmlDocument;
            }
            catch (Exception)
            {
                return null;

            }
        }

        protected string LoadAndValidateData(XmlDocument xmlDocument, byte[] data, List<string> tagList)
        {
            if (xmlDocument == null)
                throw new ArgumentNullException("XmlDocument");
            if (data == null)
                throw new ArgumentNullException("DataArray");
            errorMessage = string.Empty;
            try
            {
                string xmlStr = string.Empty;
                // Skips a UTF-8 byte order mark (EF BB BF) so that LoadXml does not receive it as
                // a leading character.
                if (data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF)
                    xmlStr = Encoding.UTF8.GetString(data, 3, data.Length - 3);
                else
                    xmlStr = Encoding.UTF8.GetString(data);
                // Cleared so that loading does not fetch resources that the XML references.
                xmlDocument.XmlResolver = null;
                xmlDocument.LoadXml(xmlStr);
                if (tagList != null)
                {
                    //Замена разделителей в числовых полях.
                    foreach (string tag in tagList)
                    {
                        XmlNodeList nl = xmlDocument.GetElementsByTagName(tag);
                        foreach (XmlNode nd in nl)
                        {
                            if (nd.NodeType != XmlNodeType.Element)
                                continue;
                            // Both commas and dots become the culture separator. Under a comma
                            // culture, 1.5 and 1,5 both become 1,5, but 1,234.5 becomes 1,234,5.
                            nd.InnerText = nd.InnerText.Replace(",", systemDecimalSeparator);
                            nd.InnerText = nd.InnerText.Replace(".", systemDecimalSeparator);
                        }
                    }
                }
                // Schema errors are reported through OnValidation and collected in errorMessage
                // rather than thrown.
                xmlDocument.Validate(validationEventHandler);
            }
            catch (XmlException ex)
            {
                // XML that is not well formed does not throw: its message is returned as error
                // text, preceded by a newline.
                errorMessage += Environment.NewLine + ex.Message;
            }
            catch (XmlSchemaValidationException vex)
            {
                // A validation exception that escapes the handler is rethrown wrapped in a
                // WebGateException.
                throw new WebGateException(CultureStrings.IncorrectSettingsSchema, vex);
            }
            catch (Exception)
            {
                throw;
            }
            // An empty string means the data parsed and validated without errors.
            return errorMessage;
        }

        /// <summary>
        /// Only errors are collected. Warnings do not make the returned text non-empty.
        /// </summary>
        private void OnValidation(object sender, ValidationEventArgs e)
        {
            if (e.Severity == XmlSeverityType.Error)
                errorMessage += string.Format("Error: {0}{1}", e.Message, Environment.NewLine);
        }

        #endregion
    }
}
