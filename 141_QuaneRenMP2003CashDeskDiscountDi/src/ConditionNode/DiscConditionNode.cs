/*
 * Builds one node of a linked tree of discount condition expressions and turns a condition string
 * into the matching condition object. Every node fills its own list of blank condition prototypes
 * in its constructor. CreateExpressionObject asks each prototype, in list order, whether it
 * accepts the first character, and lets the first that does build the real object from the whole
 * string. CreateChildNode and CreateNextNode create fresh nodes and set the back link to this
 * node.
 */
using System.Collections.Generic;
using QuaneRen.MP2003.CashDesk;
using QuaneRen.MP2003.CashDesk.Discount.DiscParser; 
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.Globals;

namespace QuaneRen.MP2003.CashDesk.Discount.DiscParser.ConditionNode
{
  public class DiscConditionNode : ExpressionNode
  {
    /// <summary>
    /// Объекты условий
    /// </summary>
    private List<ExpressionObject> expressionObjects = new List<ExpressionObject>();
    
    #region Methods
    public DiscConditionNode()
    {
      InitExpressionObjects();
    }

    public override ExpressionNode CreateChildNode()
    {
      // The new node replaces any earlier child and gets this node as ParentNode; CreateNextNode
      // below does the same for the sibling link through PreviousNode.
      ChildNode = new DiscConditionNode();
      ChildNode.ParentNode = this;
      return ChildNode; 
    }

    public override ExpressionNode CreateNextNode()
    {
      NextNode = new DiscConditionNode();
      NextNode.PreviousNode = this;
      return NextNode;
    }
    
    public override void CreateExpressionObject(string expression)
    {
      if (string.IsNullOrEmpty(expression))
      {
        throw new MPDiscountException(CultureStrings.CorruptDiscConditionExpression);
      }
      foreach(ExpressionObject eo in expressionObjects)
      {
        // Only the first prototype whose IsCorrect accepts the leading character is used, so list
        // order decides which class is built if two prototypes accept the same character.
        if(eo.IsCorrect(expression[0]))
        {
          this.ExpressionObject = eo.CreateInstance(expression);
          return;
        }
      }      
      // No prototype accepted the leading character, so the expression is rejected rather than
      // left without an object.
      throw new MPDiscountException(CultureStrings.CorruptDiscConditionExpression);
    }

    private void InitExpressionObjects()
    {
      this.expressionObjects.Add(new ArticleSetCondition());
      this.expressionObjects.Add(new ArticleSetLoyExtValueCondition());
      this.expressionObjects.Add(new ClientGroupCondition());
      this.expressionObjects.Add(new ClientSummaCondition());
      this.expressionObjects.Add(new QuantityCondition());
      this.expressionObjects.Add(new RandomCondition());
      this.expressionObjects.Add(new SummaCondition());
      this.expressionObjects.Add(new TotalSummaCondition());
      this.expressionObjects.Add(new TotalSummaLoyExtCondition());
      this.expressionObjects.Add(new HappyBirthdayCondition());
      this.expressionObjects.Add(new CashDeskCondition());
      this.expressionObjects.Add(new GamesCountCondition());
      this.expressionObjects.Add(new ClientFormPropertyCondition());
      this.expressionObjects.Add(new BarcExtDataCondition());
      this.expressionObjects.Add(new MbyNCondition());
      this.expressionObjects.Add(new DiscountArtIdCondition());
      this.expressionObjects.Add(new DiscountClientIdCondition());
      this.expressionObjects.Add(new LoyExtValueCondition());
      this.expressionObjects.Add(new OnlineCuponValueCondition());
      this.expressionObjects.Add(new AirportCodeToCondition());
      this.expressionObjects.Add(new QuantityArtFromReceiptCondition());
      this.expressionObjects.Add(new DirectionToCondition());
    }
    #endregion
  }
}
