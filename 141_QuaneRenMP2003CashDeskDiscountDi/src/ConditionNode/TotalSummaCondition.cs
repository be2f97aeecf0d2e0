#region Using namespaces

using System;
using System.Collections.Generic;

using QuaneRen.Globals.Units;

#endregion

namespace QuaneRen.MP2003.CashDesk.Discount.DiscParser.ConditionNode
{
	/// <summary>
	/// Содержит информацию. ограничиваящую применение скидки/наценки на общую сумму чека
	/// XML хранение значение T(0, 300, !, G1, 100)
	/// где
	/// T - тег TotalSummaCondition.ExpressionSymbol
	/// 0 (необязательно), 300 - нижний и верхний пределы суммы
	/// ! (необязательно) - нет, если пусто/отсутствует - да
	/// Gx - группа
	/// x - артикдул
	/// </summary>
	public class TotalSummaCondition : SummaConditionBase
	{
		#region Constructor

		/// <summary>
		/// Parses the expression body straight away, so a malformed string throws here rather than
		/// when the condition is first used.
		/// </summary>
		internal TotalSummaCondition(string condition)
		{
			Parse(condition);
		}

		public TotalSummaCondition()
		{
		}

		#endregion

		#region Members

		/// <summary>
		/// Список товарных групп и артикулов
		/// </summary>
		public List<ArticleOrGroupInfo> Arts { get; } = new List<ArticleOrGroupInfo>();

		/// <summary>
		/// True unless the expression carries a "!" in the third position; in that case the listed
		/// groups and articles are excluded.
		/// </summary>
		public bool IsInclude { get; set; } = true;

		#endregion

		#region ConditionNode Members

		/// <summary>
		/// Имя для отображения в дизайнере
		/// </summary>
		public override string Name => CultureStrings.TotalSummaConditionName;

		/// <summary>
		/// Получить строку DBData
		/// </summary>
		public override string DBData
		{
			get
			{
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
				sb.Append(ExpressionSymbol);
				sb.Append('(');
				// An unset limit is written as an empty field, keeping its position, so T(,300)
				// stays distinct from T(300,).
				sb.Append(BeginSumma == null ? string.Empty : BeginSumma.Value.ToString("S"));
				sb.Append(',');
				sb.Append(EndSumma == null ? string.Empty : EndSumma.Value.ToString("S"));

				// The "!" is written only for exclusion and must come right after the two limits,
				// because Parse looks for it in the third field alone.
				if (!IsInclude)
				{
					sb.Append(',');
					sb.Append('!');
				}

				foreach (ArticleOrGroupInfo item in Arts)
				{
					sb.Append(',');
					if (item.IsGroup)
						sb.Append('G');
					// Group codes get a "G" prefix. Group 1 and article 100 are written as
					// "G1,100".
					sb.Append(item.Code.ToString("0"));
				}

				sb.Append(')');

				return sb.ToString();
			}
		}

		/// <summary>
		/// Создает экземляр класса с условиями заданными в expression
		/// </summary>
		/// <param name="expression"></param>
		/// <returns></returns>
		protected internal override ExpressionObject CreateInstance(string expression)
		{
			// Rejects any expression that does not begin with this condition's tag before a new
			// instance is built.
			if (string.IsNullOrEmpty(expression) || expression[0] != ExpressionSymbol)
				throw new MPDiscountException(CultureStrings.CorruptDiscConditionExpression);

			return new TotalSummaCondition(expression);
		}

		/// <summary>
		/// Символ, которым начинается выражение данного условия
		/// </summary>
		protected internal override char ExpressionSymbol => 'T';

		/// <summary>
		/// Устанавливает условия по данной строке
		/// </summary>
		/// <param name="condition">Строка с условиями</param>
		protected override void Parse(string condition)
		{
			string strData = GetExperessionBody(condition);
			// Resets to inclusion first, so an expression without "!" never keeps an earlier
			// exclusion.
			IsInclude = true;

			if (string.IsNullOrEmpty(strData))
				return;

			Decimal teValue;

			string[] experDatas = strData.Split(',');

			// Минимальное значение
			if (experDatas.Length > 0 && !string.IsNullOrEmpty(experDatas[0]))
			{
				if (!decimal.TryParse(experDatas[0], out teValue))
					throw new MPDiscountException(CultureStrings.MoneyValueCorrupt);
				this.BeginSumma = new Money(teValue);
			}

			// Максимальное значение
			if (experDatas.Length > 1 && !string.IsNullOrEmpty(experDatas[1]))
			{
				if (!decimal.TryParse(experDatas[1], out teValue))
					throw new MPDiscountException(CultureStrings.MoneyValueCorrupt);
				this.EndSumma = new Money(teValue);
			}

			// List items start at field 2. If field 2 is "!", they start at field 3 instead.
			int startArtIndex = 2;
			// Не
			if (experDatas.Length > 2 && !string.IsNullOrEmpty(experDatas[2]) &&
				experDatas[2].Trim() == "!")
			{
				IsInclude = false;
				startArtIndex = 3;
			}


			// Теги для точных значений
			if (experDatas.Length > startArtIndex)
			{
				int tei;
				for (int i = startArtIndex; i < experDatas.Length; i++)
				{
					// An empty field such as "T(0,300,,5)" fails here on the index access, because
					// [0] is read after Trim.
					if (experDatas[i].Trim()[0] == 'G')
					{
						if (!int.TryParse(experDatas[i].Trim().Substring(1).Trim(),
							out tei))
							throw new MPDiscountException(string.Format(CultureStrings.ExpressionStringCorrupt, i));

						// Only the code is read from the expression. The name stays empty.
						Arts.Add(new ArticleOrGroupInfo(tei, "", true));
					}
					else
					{
						if (!int.TryParse(experDatas[i].Trim(), out tei))
							throw new MPDiscountException(string.Format(CultureStrings.ExpressionStringCorrupt, i));

						Arts.Add(new ArticleOrGroupInfo(tei, "", false));
					}
				}
			}
		}
		#endregion
	}
}
