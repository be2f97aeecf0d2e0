using System;
using System.Data;
using QuaneRen.MP2003.DataProviders;
using Xunit;

namespace DataProviders.Tests
{
	/// <summary>
	/// How PrepQuery hands its parameters to the providers.
	/// </summary>
	public class PrepQueryTests
	{
		[Fact]
		public void ParametersAreGroupedByTableAndTypedOnesApart()
		{
			QueryParamCollection prms = new QueryParamCollection();
			prms.Add(new QueryParam("ART", "ARTID", "ARTID"));
			prms.Add(new QueryParam("SAREA", "SAREAID", "SAREAID"));
			prms.Add(new QueryParam("art", "UPDATENUM", "UPDATENUM"));
			QueryParam typed = new QueryParam(null, null, "MAXDATE", DateTime.Today);
			typed.DbType = DbType.DateTime;
			prms.Add(typed);
			PrepQuery query = new PrepQuery("select * from ART where ARTID=:ARTID", prms);

			Assert.Equal(new string[] { "ART", "SAREA" }, query.Parameters.GetDirsList());
			QueryParam[] art = query.Parameters.GetParamList("ART");
			Assert.Equal(new string[] { "ARTID", "UPDATENUM" }, new string[] { art[0].ParamName, art[1].ParamName });
			Assert.Same(typed, Assert.Single(query.Parameters.GetTypedParamList()));
		}

		[Fact]
		public void ValuesAreFoundByNameWhateverItsCaseAndAnUnknownNameThrows()
		{
			QueryParamCollection prms = new QueryParamCollection();
			prms.Add(new QueryParam("ART", "ARTID", "ArtId"));
			PrepQuery query = new PrepQuery("select * from ART where ARTID=:ArtId", prms);

			query.Parameters.SetValue("ARTID", 7);
			Assert.Equal(7, query.Parameters.GetValue("artid"));
			// the providers turn this ArgumentException into MPDbException
			Assert.Throws<ArgumentException>(() => query.Parameters.GetValue("PACKID"));
		}
	}
}
