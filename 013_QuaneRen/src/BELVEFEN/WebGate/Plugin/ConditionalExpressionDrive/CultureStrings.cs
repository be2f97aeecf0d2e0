/*
 * Exposes the localized message texts used by the parser and builders as static properties. Each
 * getter asks one shared ResourceManager for a fixed key and passes the Culture override, so
 * setting Culture once changes the language of every message. Left null, the lookup follows the
 * current thread's UI culture, and GetString gives null for a key the resources lack. Several
 * texts contain {0} or {1} placeholders, which these getters return unfilled.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.ConditionalExpressionDrive {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл ".ResX" и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class CultureStrings {
        
        /// <summary>
        /// Created lazily by the ResourceManager getter and then reused for every lookup.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Null unless Culture is set; passed as the culture argument of every GetString call.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal CultureStrings() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // The manager is built on first use from the resources embedded in this class's
                // assembly, under the base name given here, and cached afterwards.
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QuaneRen.BELVEFEN.WebGate.Plugin.ConditionalExpressionDrive.CultureStrings", typeof(CultureStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Переопределяет свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                // Returns only what was assigned here; it does not read the thread culture.
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Нельзя получить текст из {0}.
        /// </summary>
        internal static string CanNotGetTextFromExpressionOperatorNode {
            get {
                // Thrown by ParseExpressionStatement when an Operator element between two
                // conditions does not start with a text node.
                return ResourceManager.GetString("CanNotGetTextFromExpressionOperatorNode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Нельзя получить текст из {0}.
        /// </summary>
        internal static string CanNotGetTextFromLOperandNode {
            get {
                // Thrown by ParseClause when the first child, LOparand, does not start with text.
                return ResourceManager.GetString("CanNotGetTextFromLOperandNode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Нельзя получить текст из {0}.
        /// </summary>
        internal static string CanNotGetTextFromNegationNode {
            get {
                // Thrown by ParseClause when the fourth child, Negation, does not start with text.
                return ResourceManager.GetString("CanNotGetTextFromNegationNode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Нельзя получить текст из {0}.
        /// </summary>
        internal static string CanNotGetTextFromNode {
            get {
                // Thrown by XmlHelper.GetNodeValue, the one shared text reader, when the node's
                // first child is missing or is not a text node.
                return ResourceManager.GetString("CanNotGetTextFromNode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Нельзя получить текст из {0}.
        /// </summary>
        internal static string CanNotGetTextFromOperatorNode {
            get {
                // Thrown by ParseClause when the second child, Operator, does not start with text.
                return ResourceManager.GetString("CanNotGetTextFromOperatorNode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Нельзя получить текст из {0}.
        /// </summary>
        internal static string CanNotGetTextFromROperandNode {
            get {
                // Thrown by ParseClause when the third child, ROperand, does not start with text.
                return ResourceManager.GetString("CanNotGetTextFromROperandNode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Нельзя определить операнд на основе полученного значения узла {0}.
        /// </summary>
        internal static string CanNotParseExpressionOperatorFromText {
            get {
                // Thrown when the text of an Operator element between conditions matches no
                // registered operator.
                return ResourceManager.GetString("CanNotParseExpressionOperatorFromText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Нельзя определить левый операнд на основе полученного значения узла {0}.
        /// </summary>
        internal static string CanNotParseLOperandFromText {
            get {
                // Thrown when an LOparand text matches no left operand registered in ParserHelper.
                // The registry starts empty, so any clause hits this before registration.
                return ResourceManager.GetString("CanNotParseLOperandFromText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Нельзя определить оператор на основе полученного значения узла {0}.
        /// </summary>
        internal static string CanNotParseOperatorFromText {
            get {
                // Thrown when a clause's operator text matches no registered operator. This one is
                // raised as a plain Exception, so a handler for ArgumentException alone does not
                // catch it.
                return ResourceManager.GetString("CanNotParseOperatorFromText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Название узла {0} совпадает с имнем объекта сложного выражения, однако имя клаузы не верно. Присутствует имя {1}, а необходимо наборот {2}.
        /// </summary>
        internal static string ClauseNodeIncorrectName {
            get {
                // Thrown by ParseClause when the node passed in is not named Clause.
                return ResourceManager.GetString("ClauseNodeIncorrectName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Узел {0} должен содержать 4 дочерних узла (Левый операнд, оператор, правый операнд и тип сравнения).
        /// </summary>
        internal static string ClauseNodeShouldHaveFourSubnodes {
            get {
                // Thrown when a Clause has any number of child nodes other than four; comments or
                // other extra nodes count toward that total.
                return ResourceManager.GetString("ClauseNodeShouldHaveFourSubnodes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Название узла {0} совпадает с именем объекта условия, однако отсутствует требуемый клауза или выражения {1} согласно XML спецификации.
        /// </summary>
        internal static string ConditionNodeClauseAndExpressionAbsence {
            get {
                // Thrown when a Condition element has no child nodes at all.
                return ResourceManager.GetString("ConditionNodeClauseAndExpressionAbsence", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Узел {0} не содержит в названии имя объекта условия.
        /// </summary>
        internal static string ConditionNodeInvalidName {
            get {
                // Thrown when a child at a condition position of an Expression (index 0, 2, 4 and
                // so on) is not named Condition.
                return ResourceManager.GetString("ConditionNodeInvalidName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Название узла {0} не соответствует Xml спецификации {1}.
        /// </summary>
        internal static string ConditionSubnodeIncorrectName {
            get {
                // Thrown by ParseCondition when the first child of a Condition is neither Clause
                // nor Expression.
                return ResourceManager.GetString("ConditionSubnodeIncorrectName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Название: {0} не соответствует XML спецификацинной переменной имя сложного выречения {1}.
        /// </summary>
        internal static string ExpressionNodeInvalidName {
            get {
                // Thrown by ParseExpression when the element it gets, including the document root,
                // is not named Expression.
                return ResourceManager.GetString("ExpressionNodeInvalidName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Имя узла {0} совпадает с именем объекта сложного выражения, однако выражение не содержит подрежимов.
        /// </summary>
        internal static string ExpressionNodeSubnodesAbsence {
            get {
                // Thrown when an Expression has no children or only a single text child.
                return ResourceManager.GetString("ExpressionNodeSubnodesAbsence", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сложное выражение {0} не может иметь в качестве выражения оператора, который не является сложным выражением.
        /// </summary>
        internal static string ExpressionNodeUnexpectedEnd {
            get {
                // Thrown when an Expression's children end with an Operator, for example the pair
                // Condition, Operator with nothing after it.
                return ResourceManager.GetString("ExpressionNodeUnexpectedEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Оператор выражения {0} не является сложным выражением, требуемым при наличии дополнительных условий или выражений.
        /// </summary>
        internal static string ExpressionOperatorIsNotExpression {
            get {
                // Thrown when the operator between two conditions is a comparison such as Equals
                // rather than AND or OR.
                return ResourceManager.GetString("ExpressionOperatorIsNotExpression", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Название: {0} не соответствует XML спецификацинной переменной имя оператора сложного выре.
        /// </summary>
        internal static string ExpressionOperatorNodeInvalidName {
            get {
                // Thrown when the element between two conditions is not named Operator.
                return ResourceManager.GetString("ExpressionOperatorNodeInvalidName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Название: {0} не соответствует XML спецификацинной переменной имя левого операнда выречения {1}.
        /// </summary>
        internal static string LOperandNodeInvalidName {
            get {
                // Thrown when a clause's first child is not named LOparand.
                return ResourceManager.GetString("LOperandNodeInvalidName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Название: {0} не соответствует XML спецификацинной переменной узла негации {1}.
        /// </summary>
        internal static string NegationNodeInvalidName {
            get {
                // Thrown when a clause's fourth child is not named Negation.
                return ResourceManager.GetString("NegationNodeInvalidName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Значение узла негации {0} не является одним из значений 1 или 0, которые могут быть использованы согласно XML спецификации {1}.
        /// </summary>
        internal static string NegationNodeInvalidText {
            get {
                // Thrown as ArgumentOutOfRangeException when the Negation text is anything other
                // than exactly 0 or 1, so values such as true or a 1 with spaces around it are
                // refused.
                return ResourceManager.GetString("NegationNodeInvalidText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неподходящие значения в узлах для условий находящихся в предыдущих узлах. Так как это не последний узел и присутствуют дополнительные узлы, то у этого узла также должен быть заполнен узел оператора.
        /// </summary>
        internal static string NonLastConditionShouldHaveOperator {
            get {
                return ResourceManager.GetString("NonLastConditionShouldHaveOperator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Название: {0} не соответствует XML спецификацинной переменной имя оператора {1}.
        /// </summary>
        internal static string OperatorNodeInvalidName {
            get {
                // Thrown when a clause's second child is not named Operator.
                return ResourceManager.GetString("OperatorNodeInvalidName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Оператор {0} не может использоваться в качестве оператора выражения, так как не является таковым.
        /// </summary>
        internal static string OperatotIsNotStatemenOperator {
            get {
                // Thrown by XmlBuilder.AddStatement when it is given an operator that is not an
                // expression operator.
                return ResourceManager.GetString("OperatotIsNotStatemenOperator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Название: {0} не соответствует XML спецификацинной переменной имя правого операнда выречения {1}.
        /// </summary>
        internal static string ROperandInvalidnodeName {
            get {
                // Thrown when a clause's third child is not named ROperand.
                return ResourceManager.GetString("ROperandInvalidnodeName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Это выражение не было создано для SQL.
        /// </summary>
        internal static string SqlExpressionWasNotBuild {
            get {
                // Thrown by SqlBuilder.ResultSqlStatement when it is read before CloseDocument has
                // run.
                return ResourceManager.GetString("SqlExpressionWasNotBuild", resourceCulture);
            }
        }
    }
}
