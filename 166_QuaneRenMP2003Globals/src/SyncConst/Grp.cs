namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица GRP: имя таблицы и имена её полей.
		/// </summary>
		public static class Grp
		{
			public const string TableName = "GRP";
			public const string GrpID = "GRPID";
			public const string GrpName = "GRPNAME";
			public const string GrpPicture = "GRPPICTURE";
			public const string OfferID = "OFFERID";
			public const string ParentGrpID = "PARENTGRPID";
		}
	}
}
