namespace QuaneRen.MP2003.DataProviders
{
	/// <summary>
	/// Dialect-neutral parametrized query: SQL text whose parameters are written as
	/// QueryParam.ParamsPref followed by the parameter name, and the parameters themselves.
	/// Providers translate the placeholders into their own markers.
	/// </summary>
	public class PrepQuery
	{
		/// <summary>
		/// Creates a query.
		/// </summary>
		/// <param name="queryText">SQL text with prefixed parameter placeholders.</param>
		/// <param name="parameters">Parameters the text uses; null for none.</param>
		public PrepQuery(string queryText, QueryParamCollection parameters)
		{
			this.queryText = queryText;
			this.parameters = parameters != null ? parameters : new QueryParamCollection();
		}

		/// <summary>
		/// SQL text with prefixed parameter placeholders.
		/// </summary>
		public string QueryText
		{
			get
			{
				return queryText;
			}
		}

		/// <summary>
		/// Parameters of the query. Values set here are used at the next execution.
		/// </summary>
		public QueryParamCollection Parameters
		{
			get
			{
				return parameters;
			}
		}

		private string queryText;
		private QueryParamCollection parameters;
	}
}
