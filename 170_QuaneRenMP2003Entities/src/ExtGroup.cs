using System;
using System.Collections.Generic;

namespace QuaneRen.MP2003.Entities
{
	/// <summary>
	/// Дополнительная (витринная) группа товаров торговой точки.
	/// </summary>
	[Serializable]
	public class ExtGroup
	{
		private List<Article> articles = new List<Article>();

		public ExtGroup(int extGrpID)
		{
			ExtGrpID = extGrpID;
		}

		public int ExtGrpID { get; private set; }

		public int SAreaID { get; set; }

		public string ExtGrpName { get; set; }

		public int? ParentExtGrpID { get; set; }

		/// <summary>
		/// Картинка группы как она лежит в базе (массив байт или DBNull).
		/// </summary>
		public object ExtGrpPicture { get; set; }

		public Article[] Articles
		{
			get { return articles.ToArray(); }
		}

		/// <summary>
		/// Заменяет товары группы.
		/// </summary>
		public void ReplaceAllArticles(IEnumerable<Article> newArticles)
		{
			articles = new List<Article>(newArticles);
		}
	}
}
