/*
 * Turns an XML response, or a DataSet already built by the caller, into a result code plus an
 * optional result table. The string factory loads the XML with DTD processing prohibited and no
 * external resolver. Both factories then pass the DataSet to the constructor, which checks its
 * shape and extracts the values. Structural problems are logged as fatal and raised as
 * ArgumentException, so a constructed parser always holds a parsed result code.
 */
using System;
using System.Data;
using System.IO;
using System.Xml;

using Log = QuaneRen.Globals.Log;

namespace QuaneRen.MP2003.WebGate.Plugin.WebPartCore.ResponseParsing
{
    /// <summary>
    /// Table and column names the parser looks for in the DataSet.
    /// </summary>
    public static class ResponseConstants
    {
        public static readonly String resultCodeSectionName = "ResultCodeSection";
        public static readonly String resultCodeNodeName = "ResultCode";

        public static readonly String resultTableSectionName = "ResultTableSection";
        public static readonly String resultTableName = "ResultTable";
    }

    public class ResponseParser
    {
        public static ResponseParser CreateStringResponseParser(string responseString)
        {
            // Parse string
            DataSet eDataSet = new DataSet();
            // A null response makes StringReader throw here, outside the try, so that case is
            // neither logged nor wrapped.
            TextReader eTextReader = new StringReader(responseString);
            try
            {
                XmlReaderSettings eReaderSettings = new XmlReaderSettings();
                // With Prohibit, a DOCTYPE makes the read fail, and the null resolver means no
                // external resources are fetched. Such failures end in the catch below.
                eReaderSettings.DtdProcessing = DtdProcessing.Prohibit;
                eReaderSettings.XmlResolver = null;

                eDataSet.ReadXml(XmlReader.Create(eTextReader, eReaderSettings));
            }
            catch (Exception eException)
            {
                Log.Write(CultureStrings.DataSetLoadingError, Log.MessageType.Fatal, typeof(ResponseParser));
                throw new ArgumentException(CultureStrings.DataSetLoadingError, eException);
            }

            return new ResponseParser(eDataSet);
        }

        public static ResponseParser CreateDataSetResponseParser(DataSet eDataSet)
        {
            return new ResponseParser(eDataSet);
        }

        protected ResponseParser(DataSet eDataSet)
        {
            dataSet = eDataSet;

            // Check data set integrity
            if (dataSet.Tables.Count < 1)
            {
                throw new ArgumentException(CultureStrings.DataSetNoTables);
            }

            // Check, if result code table exists
            if (!dataSet.Tables.Contains(ResponseConstants.resultCodeSectionName))
            {
                Log.Write(CultureStrings.ResultCodeSectionAbsence, Log.MessageType.Fatal, typeof(ResponseParser));
                throw new ArgumentException(CultureStrings.ResultCodeSectionAbsence);
            }

            // Check, if result code column exists in result code table
            if (!dataSet.Tables[ResponseConstants.resultCodeSectionName].Columns.Contains(ResponseConstants.resultCodeNodeName))
            {
                Log.Write(CultureStrings.ResultCodeFieldAbsence, Log.MessageType.Fatal, typeof(ResponseParser));
                throw new ArgumentException(CultureStrings.ResultCodeFieldAbsence);
            }

            // Check, if result code table has single row
            if (dataSet.Tables[ResponseConstants.resultCodeSectionName].Rows.Count != 1)
            {
                Log.Write(CultureStrings.ResultCodeTableRowAbsence, Log.MessageType.Fatal, typeof(ResponseParser));
                throw new ArgumentException(CultureStrings.ResultCodeTableRowAbsence);
            }

            // Try to parse result code and initialize it to object state
            try
            {
                // The cell is read as text and parsed as int. For example, "0" gives 0, while an
                // empty cell (DBNull's text is empty) or a non-numeric value is reported as a
                // parsing error.
                resultCode = int.Parse(dataSet.Tables[ResponseConstants.resultCodeSectionName]
                        .Rows[0][ResponseConstants.resultCodeNodeName].ToString());
            }
            catch (Exception eException)
            {
                Log.Write(CultureStrings.ResultCodeParsingError, Log.MessageType.Fatal, typeof(ResponseParser));
                throw new ArgumentException(CultureStrings.ResultCodeParsingError, eException);
            }

            // Check, if result section exist and initialize it to object state
            if (dataSet.Tables.Contains(ResponseConstants.resultTableName))
            {
                // A missing result table is not an error. HasResultTable then returns false and
                // ResultTable returns null.
                resultTable = dataSet.Tables[ResponseConstants.resultTableName];
            }
        }

        private DataSet dataSet;
        private int resultCode;
        private DataTable resultTable;


        public int ResultCode 
        {
            get { return resultCode; }
        }
        
        public bool HasResultTable
        {
            get { return resultTable != null; }
        }
        
        public DataTable ResultTable 
        {
            get { return resultTable; }
        }
        
        /// <summary>
        /// The whole DataSet, including the result code table and any other tables in it.
        /// </summary>
        public DataSet ResultDataSet
        {
            get { return dataSet; }
        }
    }
}
