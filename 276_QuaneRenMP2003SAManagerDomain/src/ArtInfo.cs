/*
 * Holds one ART row as public fields and builds it from a DataRow through Read, converting each
 * column with the SADataBase helpers. A default instance has RecordWasFound false and ArtId -1,
 * which marks an article that was not read from a row.
 */
using System;
using System.Data;

namespace QuaneRen.MP2003.SAManager.Domain
{
	/// <summary>Товар (ART): запись окон номенклатуры и товарных кнопок.</summary>
	[Serializable]
	public class ArtInfo
	{
		public bool RecordWasFound;
		public bool Delflag;
		public int ArtId = -1;
		public int ArtCode;
		public string ArtName = "";
		public string ArtSName;
		public int GrpId;
		public int? OfferId;
		public int TaxGrpId;
		public int? ModGrpId;

		internal static ArtInfo Read(DataRow row)
		{
			ArtInfo info = new ArtInfo();
			info.RecordWasFound = true;
			info.ArtId = SADataBase.ToInt(row["ARTID"]);
			info.ArtCode = SADataBase.ToInt(row["ARTCODE"]);
			info.ArtName = SADataBase.ToStr(row["ARTNAME"]) ?? "";
			info.ArtSName = SADataBase.ToStr(row["ARTSNAME"]);
			info.GrpId = SADataBase.ToInt(row["GRPID"]);
			info.OfferId = SADataBase.ToNullableInt(row["OFFERID"]);
			info.TaxGrpId = SADataBase.ToInt(row["TAXGRPID"]);
			// MODGRPID is optional, so rows from queries without that column get null here instead
			// of failing; every other column read here must be present in the row.
			info.ModGrpId = row.Table.Columns.Contains("MODGRPID") ? SADataBase.ToNullableInt(row["MODGRPID"]) : null;
			info.Delflag = SADataBase.ToInt(row["DELFLAG"]) != 0;
			return info;
		}
	}
}
