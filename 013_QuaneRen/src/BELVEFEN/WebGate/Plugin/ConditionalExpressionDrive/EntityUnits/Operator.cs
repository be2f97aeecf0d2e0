/*
 * Defines the comparison and joining operators as fixed shared instances, each with an XML name
 * and a SQL text. Comparisons such as Equals map to =, while AND and OR carry the same text in
 * both forms. AND and OR are the only ones flagged as expression operators, which is what
 * XmlBuilder.AddStatement and XmlParser.ParseExpressionStatement check.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.ConditionalExpressionDrive.EntityUnits
{
    /// <summary>
    /// Класс данных, описывающий позицию оператора (клаузы) в сложном выражении.
    /// </summary>
    public class Operator : DualClauseStatement
    {
        public static readonly string operatorNodeName = "Operator";

        /// <summary>
        /// False unless set by the three-argument constructor, so comparisons default to not being
        /// expression operators.
        /// </summary>
        bool isExpressionOperator;

        /// <summary>
        /// These seven are what ParserHelper registers by default. XmlParser matches them by
        /// XmlValue, so NOTMORE in XML becomes &lt;= in SQL.
        /// </summary>
        static readonly Operator equlity = new Operator(@"Equals", @"=");
        static readonly Operator or = new Operator(@"OR", @"OR", true);
        static readonly Operator and = new Operator(@"AND", @"AND", true);
        static readonly Operator less = new Operator(@"LESS", @"<");
        static readonly Operator notMore = new Operator(@"NOTMORE", @"<=");
        static readonly Operator more = new Operator(@"MORE", @">");
        static readonly Operator notLess = new Operator(@"NOTLESS", @">=");


        /// <summary>
        /// Both constructors are protected, so other operators can only come from subclasses, which
        /// may also override IsExpressionOperator.
        /// </summary>
        protected Operator(string eXmlValue, string eSqlValue) : base(Operator.operatorNodeName, eXmlValue, eSqlValue)
        {
        }

        protected Operator(string eXmlValue, string eSqlValue, bool eIsExpressionOperator) : base(Operator.operatorNodeName, eXmlValue, eSqlValue)
        {
            this.isExpressionOperator = eIsExpressionOperator;
        }

        /// <summary>
        /// Virtual, so a subclass can answer differently from the stored flag.
        /// </summary>
        public virtual bool IsExpressionOperator
        {
            get { return this.isExpressionOperator; }
        }

        /// <summary>
        /// Sinlgeton. Операторматственного равенства.
        /// </summary>
        public static Operator Equality
        {
            get
            {
                return equlity;
            }
        }

        /// <summary>
        /// Экземпляр логического ИЛИ.
        /// </summary>
        public static Operator OR
        {
            get
            {
                return or;
            }
        }

        /// <summary>
        /// Экземпляр логического И.
        /// </summary>
        public static Operator AND
        {
            get
            {
                return and;
            }
        }

        /// <summary>
        /// Синглтон логического &lt;
        /// </summary>
        public static Operator LESS
        {
            get
            {
                return less;
            }
        }

        /// <summary>
        /// Синглтон логического &lt;=
        /// </summary>
        public static Operator NOTMORE
        {
            get
            {
                return notMore;
            }
        }

        /// <summary>
        /// Синглтон логического &gt;
        /// </summary>
        public static Operator MORE
        {
            get
            {
                return more;
            }
        }

        /// <summary>
        /// Синглтон логического &gt;=
        /// </summary>
        public static Operator NOTLESS
        {
            get
            {
                return notLess;
            }
        }
    }
}
