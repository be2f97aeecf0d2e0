using System;

namespace QuaneRen.MP2003.WebGate.Plugin.ConditionalExpressionDrive.EntityUnits
{
	/// <summary>
	/// Represents an Expression consisting of n number of conditions separated by
	/// logical operators of form
	/// Condition1 LogOp1 Condition2 LogOp2.....LogOp(n-1)  Condition(n)
	/// represents a single clause and a logical operator.
	/// Invariants: ExpressionOperator if not null should be a LogicalOperator.
	/// </summary>
	public class ExpressionStatement
	{
		//Private Data Members.
		private Condition  condition;
		private Operator expressionOperator;

		/// <summary>
		/// Public Constructor.
		/// </summary>
		/// <param name="eCondition">
		/// Condition on which the expression has to operate.
		/// </param>
		public ExpressionStatement(Condition eCondition) : this(eCondition,null){}

		/// <summary>
		/// Public Constructor. The logical operator specifies that next set of
		/// clauses that should be combined with this clause using this logical
		/// operator.
		/// </summary>
		/// <param name="eCondition">
		/// Condition on which the expression has to operate.
		/// </param>
		///<param name="eExpressionOperator">
		///Logical Operator that should be used while combining clauses
		///</param>
		public ExpressionStatement(Condition eCondition,Operator eExpressionOperator)
		{
			if(eCondition == null)
				throw new ArgumentNullException("eClause");
			// A null operator is allowed and marks this entry as the last condition.
			if(eExpressionOperator != null)
			{
				// A non-null operator must join this condition to the next one logically.
				if(!eExpressionOperator.IsExpressionOperator)
					throw new ArgumentException(
						"Operator shoeld be an expression operator");
			}
			condition      = eCondition;
			expressionOperator  = eExpressionOperator;
		}

		/// <summary>
		/// Property to Get/Set Condition.
		/// </summary>
		public Condition Condition
		{
			get{return condition;}
			set{condition=value;}
		}
		/// <summary>
		/// Property to Get/set ExpressionOperator. And expression Operator LogicalOperator.
		/// </summary>
		public Operator ExpressionOperator
		{
			get{return expressionOperator;}
			set{expressionOperator=value;}
		}

		/// <summary>
		/// Property to Get/Set whether the following clause is last clause or not.
		/// </summary>
		public bool IsLastCondition
		{
			get
			{
				// Being last is not stored separately; it is read from whether an operator is
				// present.
				return expressionOperator==null;
			}
			set
			{
				if(value==true)
				{
					// Setting true discards any existing operator, so the entry then ends the
					// expression.
					expressionOperator = null;
				}
				else
				{
					// Setting false never supplies an operator, so ExpressionOperator must be
					// assigned first or this throws.
					if(expressionOperator==null)
						throw new InvalidOperationException(
							CultureStrings.NonLastConditionShouldHaveOperator);
				}
			}
		}
	}
}
