/*
 * Turns a module's result DataSet, or a bare integer code, into the XML string returned to the
 * client. Each public method opens a new XMLPluginDocument, writes a result-code section, writes
 * the result-table section when there is one, then closes the document and returns its text. The
 * two DataSet-based methods follow identical steps.
 */
using System.Data;

using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.ApplicationLayer;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.ResponseParsing;
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ExecutionSupport;

using QuaneRen.MP2003.WebGate;

namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ApplicationLayer
{
    /// <summary>
    /// Holds no state, so ServicesFactoryImplementation can create one per request.
    /// </summary>
    internal class ResponseBuilder : IResponseBuilder
    {
        public ResponseBuilder()
        {

        }

        #region IResponseBuilder Members

        /// <summary>
        /// ResponseParser pulls the result code and the optional result table out of the DataSet.
        /// The code section is always written first; the table section only when the parser reports
        /// a table.
        /// </summary>
        public string BuildGetResponse(DataSet resultDataSet, ParameterSet parameterSet, string moduleName)
        {
            XMLPluginDocument xmlDocument = new XMLPluginDocument();
            ResponseParser responseParser = ResponseParser.CreateDataSetResponseParser(resultDataSet);

            xmlDocument.Open(true);

            AddResultCode(responseParser.ResultCode, xmlDocument);

            if (responseParser.HasResultTable)
            {
                AddResultQuery(responseParser.ResultTable, xmlDocument);
            }

            xmlDocument.Close();

            return xmlDocument.XMLDocument;
        }

        /// <summary>
        /// Used when only a status code is returned, so the output carries the result-code section
        /// alone.
        /// </summary>
        public string BuildPostResponse(int responseCode, string moduleName)
        {
            XMLPluginDocument xmlDocument = new XMLPluginDocument();

            xmlDocument.Open(true);
            AddResultCode(responseCode, xmlDocument);
            xmlDocument.Close();

            return xmlDocument.XMLDocument;
        }

        public string BuildPostResponse(DataSet resultDataSet, string moduleName)
        {
            XMLPluginDocument xmlDocument = new XMLPluginDocument();
            ResponseParser responseParser = ResponseParser.CreateDataSetResponseParser(resultDataSet);

            xmlDocument.Open(true);

            AddResultCode(responseParser.ResultCode, xmlDocument);

            if (responseParser.HasResultTable)
            {
                AddResultQuery(responseParser.ResultTable, xmlDocument);
            }

            xmlDocument.Close();

            return xmlDocument.XMLDocument;
        }

        #endregion

        /// <summary>
        /// The code is wrapped in its own section, so every response shape starts with the same
        /// element.
        /// </summary>
        private void AddResultCode(int resultCode, XMLPluginDocument pluginDocument)
        {
            pluginDocument.OpenSection(ResponseConstants.resultCodeSectionName);
            pluginDocument.Write(ResponseConstants.resultCodeNodeName, resultCode);
            pluginDocument.CloseSection();
        }

        private void AddResultQuery(DataTable resultTable, XMLPluginDocument xmlDocument)
        {
            if (resultTable != null)
            {
                // The table is renamed in place before writing, so the caller's DataTable keeps
                // the new name afterwards. A null table writes nothing, even when HasResultTable
                // was true.
                resultTable.TableName = ResponseConstants.resultTableName;
                xmlDocument.OpenSection(ResponseConstants.resultTableSectionName);
                xmlDocument.Write(resultTable);
                xmlDocument.CloseSection();
            }
        }
    }
}
