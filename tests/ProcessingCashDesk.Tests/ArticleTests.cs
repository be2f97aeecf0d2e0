/*
 * Loads an article by its code through the till's article gateway, from a database seeded with one
 * article, one unit and one pack. The article arrives with its name, code and single pack, and an
 * unknown code yields null instead of an exception.
 */
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.ProcessingCashDesk.Gateways;
using QuaneRen.MP2003.ProcessingCashDesk.SessionManagement;
using Xunit;

namespace ProcessingCashDesk.Tests
{
	/// <summary>
	/// The article a receipt's service line is printed under (095 PrintController: the profile's article code).
	/// </summary>
	public class ArticleTests
	{
		[Fact]
		public void TheArticleOfACodeLoadsWithItsPacks()
		{
			TillDatabase db = new TillDatabase("article",
				"INSERT INTO ART (ARTCODE, ARTID, ARTNAME, ARTSNAME, GRPID, TAXGRPID) VALUES (501, 11, 'Открытие счёта', 'Счёт', 1, 1)",
				"INSERT INTO UNIT (UNITID, UNITNAME, UNITFULLNAME) VALUES (1, 'шт', 'штука')",
				"INSERT INTO PACK (ARTID, BARCID, ISDEFAULT, PACKDTYPE, PACKID, PACKNAME, PACKQUANT, PACKSHELFLIFE, PROPERTYGRPID, QUANTMASK, TAREID, UNITID) VALUES (11, 0, 1, 0, 21, 'шт', 1000, 0, 0, 0, 0, 1)");
			SessionManager.Instance.ContextManager = db.ContextManager();
			PCashSession session = SessionManager.Instance.OpenGuestSession();

			// The lookup is by ARTCODE 501, not by ARTID 11.
			Article article = session.GetGateway<IArticleGateway>().LoadFullArticle(501);

			Assert.Equal("Открытие счёта", article.Name);
			Assert.Equal(501, article.Code);
			Assert.Single(article.Packs);
			Assert.Null(session.GetGateway<IArticleGateway>().LoadFullArticle(502));
			SessionManager.Instance.CloseSession();
		}
	}
}
