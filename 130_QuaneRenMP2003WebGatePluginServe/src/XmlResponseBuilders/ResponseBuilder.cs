/*
 * Builds the XML reply for monitor modules: each response opens a plugin document, writes a
 * result-code section and, when the DataSet carries a result table, a section holding that table,
 * then closes the document and returns its text. The DataSet overload of BuildPostResponse reuses
 * the GET path, while the code-only overload writes just the result code.
 */
using System.Data;

using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.ApplicationLayer;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.ResponseParsing;

namespace QuaneRen.MP2003.WebGate.Plugin.ServerMonitorPlugin.XmlResponseBuilders
{
    class ResponseBuilder : IResponseBuilder
	{
        #region IResponseBuilder Members

        public ResponseBuilder()
		{}

        public string BuildGetResponse(
                                        DataSet resultDataSet, 
                                        ParameterSet parameterSet,
                                        string moduleName
                                      )
        {
            XMLPluginDocument pluginDocument = new XMLPluginDocument();
            // The parser pulls the result code and the optional result table out of the DataSet;
            // parameterSet and moduleName are not used in building the reply.
            ResponseParser responseParser = ResponseParser.CreateDataSetResponseParser(resultDataSet);
                
            pluginDocument.Open(true);
            AddResultCode(responseParser.ResultCode, pluginDocument);
            if ( responseParser.HasResultTable )
                AddResultQuery(responseParser.ResultTable, pluginDocument);
            pluginDocument.Close();
            return pluginDocument.XMLDocument;
        }

        public string BuildPostResponse(
                                        int responseCode,
                                        string moduleName
                                       )
        {
            XMLPluginDocument pluginDocument = new XMLPluginDocument();
            
            pluginDocument.Open(true);
            AddResultCode( responseCode, pluginDocument );
            pluginDocument.Close();
            return pluginDocument.XMLDocument;
        }

        public string BuildPostResponse(
                                        DataSet resultDataSet, 
                                        string moduleName
                                       )
        {
            // Passing null for the parameter set has no effect because BuildGetResponse never
            // reads it.
            return BuildGetResponse( resultDataSet, null, moduleName );
        }

        #endregion

        #region Private Routines

        private void AddResultCode(
                                        int resultCode,
                                        XMLPluginDocument pluginDocument
                                  )
        {
            // Both builders write this section first after opening the document, so the code comes
            // before any data.
            pluginDocument.OpenSection(ResponseConstants.resultCodeSectionName);
            pluginDocument.Write(ResponseConstants.resultCodeNodeName, resultCode);
            pluginDocument.CloseSection();
        }

        private void AddResultQuery(
                                        DataTable resultTable,
                                        XMLPluginDocument xmlDocument
                                   )
        {
            // A null table is skipped, so no empty table section is written.
            if ( resultTable != null )
            {
                // Renaming the table, which changes the caller's DataTable object itself, gives it
                // a fixed name before it is written.
                resultTable.TableName = ResponseConstants.resultTableName;
                xmlDocument.OpenSection(ResponseConstants.resultTableSectionName);
                xmlDocument.Write(resultTable);
                xmlDocument.CloseSection();
            }
        }

        #endregion
	}
}
