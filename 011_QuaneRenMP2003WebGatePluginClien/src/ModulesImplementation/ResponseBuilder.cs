/*
 * Turns module results into the plugin's XML replies. Each reply is an opened XMLPluginDocument
 * that holds a result code section, followed for data results by a result table section. The
 * document is closed before its text is returned. The DataSet overload of BuildPostResponse reuses
 * the GET path, while the int overload writes only a code.
 */
using System.Data;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.ApplicationLayer;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.ResponseParsing;

namespace QuaneRen.MP2003.WebGate.Plugin.ClientFormsPlugin.ModulesImplementation
{
	/// <summary>
	/// Реализация ResponseBuilderа для плагина клиентских анкет
	/// </summary>
	internal sealed class ResponseBuilder : IResponseBuilder
	{
		public ResponseBuilder()
		{

		}

		#region IResponseBuilder Members

		public string BuildGetResponse(DataSet resultDataSet, ParameterSet parameterSet, string moduleName)
		{

			XMLPluginDocument xmlDocument = new XMLPluginDocument();
			var parser = ResponseParser.CreateDataSetResponseParser(resultDataSet);
			xmlDocument.Open(true);

			AddResultCode(parser.ResultCode, xmlDocument);
			// A result set that carries only a code produces a reply with the code section alone.
			if (parser.HasResultTable)
			{
				AddResultQuery(parser.ResultTable, xmlDocument);
			}
			xmlDocument.Close();
			return xmlDocument.XMLDocument;
		}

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
			return BuildGetResponse(resultDataSet, null, moduleName);
		}

		#endregion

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
				// The caller's table is renamed in place, so the written XML always uses the same
				// table name whichever query produced it.
				resultTable.TableName = ResponseConstants.resultTableName;
				xmlDocument.OpenSection(ResponseConstants.resultTableSectionName);
				xmlDocument.Write(resultTable);
				xmlDocument.CloseSection();
			}
		}
	}
}
