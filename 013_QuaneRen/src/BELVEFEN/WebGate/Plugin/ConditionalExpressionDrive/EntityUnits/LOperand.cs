/*
 * Left side of a clause, with separate XML and SQL texts, under the element name LOparand spelled
 * exactly so. XmlParser accepts only instances registered in ParserHelper, matched by XmlValue.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.ConditionalExpressionDrive.EntityUnits
{
    /// <summary>
    /// Описывает левый операнд сложного выражения в Аккорде.
    /// </summary>
    public class LOperand : DualClauseStatement
    {
        public static readonly string lOperandNodeName = "LOparand";

        public LOperand(string eXmlValue, string eSqlValue) : base(LOperand.lOperandNodeName, eXmlValue, eSqlValue)
        {
        }
    }
}
