/*
 * A conditional-expression operand that also carries a database type and size. The constructor
 * joins the table and column into one dotted reference for the base class. ParseValue uses the
 * stored type to turn request text into a typed value. The DbType and Size properties expose the
 * type and size unchanged.
 */
using System;
using QuaneRen.MP2003.WebGate.Plugin.ConditionalExpressionDrive.EntityUnits;

namespace QuaneRen.MP2003.WebGate.Plugin.ServerMonitorConstants
{
    public class ServerMonitorLOperand : LOperand
    {
        private readonly System.Data.DbType dbType;
        private readonly int size;

        public ServerMonitorLOperand(string eXmlValue, string tableName, string fieldsName, System.Data.DbType eDbType, int eSize)
            : base(eXmlValue, tableName + "." + fieldsName)
        {
            this.dbType = eDbType;
            this.size = eSize;
        }

        public object ParseValue(string stringValue)
        {
            // Int32 is the only type that is converted here; every other type, including String,
            // falls through to default.
            switch(this.dbType)
            {
                case System.Data.DbType.Int32:
                    // Int32.Parse throws on null, on non-numeric text, or on values outside the
                    // Int32 range.
                    return Int32.Parse(stringValue);
                default:
                    return stringValue;
            }
        }

        public System.Data.DbType DbType
        {
            get
            {
                return this.dbType;
            }
        }

        /// <summary>
        /// Only stored and returned; ParseValue does not check the value against this size.
        /// </summary>
        public int Size
        {
            get
            {
                return this.size;
            }
        }
    }
}
