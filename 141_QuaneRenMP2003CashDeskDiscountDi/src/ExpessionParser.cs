/*
 * Turns a condition expression such as "G(1,2)&(D(3)|F(A))" into a tree of ExpressionNode objects
 * and later evaluates or prints that tree. All parsing happens in the constructor: Parse reads one
 * term and then any chain of '|' or '&' followed by further terms, while GetTerm either opens a
 * child node for a bracketed group or cuts out one letter(...) condition and has the current node
 * create its object. CalculateExpression walks the tree asking a caller's delegate for each
 * condition's result, and ToString rebuilds the text from each condition's DBData.
 */
using System;
using System.Text;

namespace QuaneRen.MP2003.CashDesk.Discount.DiscParser
{
    public class ExpessionParser
    {
        /// <summary>
        /// data holds the trimmed text, dataPosition indexes the current symbol, and isEndData
        /// turns true once a move would pass the end.
        /// </summary>
        private string data;
        private int dataPosition;
        private bool isEndData;

        private ExpressionNode rootNode;
        private ExpressionNode currentNode;
        private CalcExpressionObjectDelegate сalcExpressionObject;

        private class Symbols
        {
            public const char BeginBracket = '(';
            public const char EndBracket = ')';
            public const char LogicalOr = '|';
            public const char LogicalAnd = '&';

            public const char Space = ' ';

            public const char TermBeginBracket = '(';
            public const char TermEndBracket = ')';
        }

        public ExpessionParser(ExpressionNode rootNode, string expessionData)
        {
            this.rootNode = rootNode;
            currentNode = rootNode;

            Data = expessionData;
            DataPosition = 0;

            // Empty or all-space text leaves the root node empty; CalculateExpression then returns
            // true and ToString returns an empty string.
            if (!isEndData)
            {
                Parse();
                // A ')' with no matching '(' stops the top-level parse before the end of the text.
                if (!isEndData)
                    throw new MPDiscountException(ErrorString);
            }
        }
        
        public delegate bool CalcExpressionObjectDelegate(ExpressionObject expressionObject);
        public bool CalculateExpression(CalcExpressionObjectDelegate сalcExpressionObject)
        {
            // Kept in a field so the recursive CalculateNode calls can reach it.
            this.сalcExpressionObject = сalcExpressionObject;
            if (rootNode.ExpressionObject == null && rootNode.ChildNode == null)
                return true;

            return CalculateNode(rootNode);
        }

        public override string ToString()
        {
            if (rootNode.ExpressionObject == null && rootNode.ChildNode == null)
                return string.Empty;
            
            return NodeToString(rootNode);
        }

        private string NodeToString(ExpressionNode node)
        {
            System.Text.StringBuilder outText = new System.Text.StringBuilder();

            if (node.ExpressionObject == null && node.ChildNode == null)
                throw new MPDiscountException(CultureStrings.ExpessionCorrupt);

            // The output has no spaces: a child group goes in brackets, a leaf gives its DBData,
            // and an operator symbol joins it to the rest of the chain.
            if (node.ChildNode != null)
            {
                outText.Append(Symbols.BeginBracket);
                outText.Append(NodeToString(node.ChildNode));
                outText.Append(Symbols.EndBracket);
            }
            else
                outText.Append(node.ExpressionObject.DBData);

            if (node.NextNode != null)
            {
                switch (node.NextNode.PreviousNode.LogicalOperator)
                {
                    case LogicalOperators.OR:
                        outText.Append(Symbols.LogicalOr);
                        outText.Append(NodeToString(node.NextNode));
                        break;
                    case LogicalOperators.AND:
                        outText.Append(Symbols.LogicalAnd);
                        outText.Append(NodeToString(node.NextNode));
                        break;
                    default:
                        throw new MPDiscountException(CultureStrings.ExpessionCorrupt);
                }
            }

            return outText.ToString();
        }

        private bool CalculateNode(ExpressionNode node)
        {
            if (node.ExpressionObject == null && node.ChildNode == null)
                throw new MPDiscountException(CultureStrings.ExpessionCorrupt);

            bool res = false;
            if (node.ChildNode != null)
                res = CalculateNode(node.ChildNode);
            else
                res = сalcExpressionObject(node.ExpressionObject);

            // The result of this node is joined with the value of the whole rest of the chain,
            // computed in one recursive call, so operators group from the right with no precedence
            // of '&' over '|'. In "A&B|C", B|C is computed as one value first. Once || or &&
            // settles the result, the rest of the chain is not evaluated and the delegate is not
            // called for it.
            if (node.NextNode != null)
            {
                switch (node.NextNode.PreviousNode.LogicalOperator)
                {
                    case LogicalOperators.OR:
                        res = res || CalculateNode(node.NextNode);
                        break;
                    case LogicalOperators.AND:
                        res = res && CalculateNode(node.NextNode);
                        break;
                    default:
                        throw new MPDiscountException(CultureStrings.ExpessionCorrupt);
                }
            }

            return res;
        }

        private int DataPosition
        {
            get	{ return dataPosition; }
            set
            {
                // Moving past the end sets isEndData but leaves the position on the last index, so
                // CurrentSymbol keeps returning the last character instead of failing; the end
                // checks in GetTerm rely on this. In "A(1)|", a move past '|' leaves CurrentSymbol
                // on '|'.
                if (value >= Data.Length)
                {
                    isEndData = true;
                    return;
                }
                dataPosition = value;
            }
        }

        private string Data
        {
            get	{ return data; }
            set
            {
                data = value.Trim();
                isEndData = data.Length == 0; 
            }
        }

        private string ErrorString
        {
            // One-based position in the trimmed text; at the end of the text it points at the last
            // character.
            get { return string.Format(CultureStrings.ExpressionStringCorrupt, DataPosition + 1); }
        }

        private char CurrentSymbol
        {
            get { return Data[DataPosition]; }
        }

        private bool GoToNextSymbol()
        {
            // Moves at least one step and skips plain spaces, which also removes spaces inside
            // condition bodies; returns false at the end of the text.
            do
            {
                DataPosition++;
            } while (!isEndData && Data[DataPosition] == Symbols.Space);
            return !isEndData;
        }

        private void Parse()
        {
            GetTerm();
            while (GoToNextSymbol())
            {
                // A ')' ends the current bracketed group and is checked by GetTerm, a '(' straight
                // after a term is passed over, and any other symbol is an error.
                switch (CurrentSymbol)
                {
                    case Symbols.LogicalOr:
                        OR();
                        break;
                    case Symbols.LogicalAnd:
                        AND();
                        break;
                    case Symbols.EndBracket:
                        return;
                    case Symbols.BeginBracket:
                        break;
                    default:
                        throw new MPDiscountException(ErrorString);
                }
            }
        }

        private void OR()
        {
            // The operator is stored on the node before it, and a new next node receives the
            // following term. If the text ends right after the operator, CurrentSymbol is still
            // the operator and GetTerm throws.
            currentNode.LogicalOperator = LogicalOperators.OR;
            currentNode = currentNode.CreateNextNode();
            GoToNextSymbol();
            GetTerm();
        }

        private void AND()
        {
            currentNode.LogicalOperator = LogicalOperators.AND;
            currentNode = currentNode.CreateNextNode();
            GoToNextSymbol();
            GetTerm();
        }

        //обрабатывает подвыражение в скобках или элемент выражения
        private void GetTerm()
        {
            if (CurrentSymbol == Symbols.BeginBracket)
            {
                // The outer node is restored after the group, so an operator that follows ')' is
                // stored on the node that owns the group, not on the last node inside it.
                ExpressionNode tempNode = currentNode;
                currentNode = currentNode.CreateChildNode();
                GoToNextSymbol();
                Parse();
                if (CurrentSymbol != Symbols.EndBracket)
                    throw new MPDiscountException(ErrorString);
                currentNode = tempNode;
                return;
            }

            //выражение выглядит так M(...) 
            if (char.IsLetter(CurrentSymbol))
            {
                string conditional = string.Empty;
                conditional += CurrentSymbol;
                GoToNextSymbol();

                // A letter must be followed by '(', with optional spaces between; a letter at the
                // very end fails here because CurrentSymbol stays on it.
                if (CurrentSymbol != Symbols.BeginBracket || isEndData)
                    throw new CashDesk.Globals.Exceptions.MPDomainException(ErrorString);

                conditional += CurrentSymbol;
                // Symbols are copied up to and including the first ')', so a condition body cannot
                // hold ')' or nested brackets, and its spaces are dropped: "F(a b)" becomes
                // "F(ab)".
                while (GoToNextSymbol())
                {
                    conditional += CurrentSymbol;
                    if (CurrentSymbol == Symbols.EndBracket)
                        break;
                }

                if (CurrentSymbol != Symbols.EndBracket)
                    throw new CashDesk.Globals.Exceptions.MPDomainException(ErrorString);

                currentNode.CreateExpressionObject(conditional);
                return;
            }

            // Term errors are raised as MPDomainException, while operator and bracket errors use
            // MPDiscountException, so callers must handle both types.
            throw new CashDesk.Globals.Exceptions.MPDomainException(ErrorString);
        }
    }
}
