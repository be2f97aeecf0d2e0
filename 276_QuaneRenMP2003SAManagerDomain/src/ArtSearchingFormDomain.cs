/*
 * Defines the article search contract and runs it as one parameterised query on ART. The chosen
 * field picks a WHERE fragment, only the parameters that fragment names are bound, and the result
 * replaces Source, whose row count is returned. The column name properties let a grid bind to
 * ARTID, ARTCODE and ARTNAME of whichever table Source holds at the moment.
 */
using System;
using System.Data;

namespace QuaneRen.MP2003.SAManager.Domain
{
	/// <summary>Поле, по которому окно поиска товара ищет.</summary>
	public enum ArtSearchField
	{
		ArtName = 0,
		ArtCode = 1,
		ExBarc = 2,
		All = 3
	}

	/// <summary>Поиск товара (окна номенклатуры, столика, скидок, профиля кассы).</summary>
	public interface IArtSearchingFormDomain
	{
		DataTable Source { get; }
		string ArtIdColumnName { get; }
		string ArtCodeColumnName { get; }
		string ArtNameColumnName { get; }
		/// <summary>Товары (действующие или удалённые), у которых поле field содержит text (код — равен).</summary>
		int Search(ArtSearchField field, string text, bool deleted);
	}

	/// <summary>
	/// Поиск товара по части имени, по коду, по штрихкоду упаковки (EXBARC) или по всему сразу.
	/// </summary>
	internal class ArtSearchingFormDomain : IArtSearchingFormDomain
	{
		private DataTable source = ExtGrpFormDomain.NewArtTable();

		public DataTable Source { get { return source; } }
		public string ArtIdColumnName { get { return "ARTID"; } }
		public string ArtCodeColumnName { get { return "ARTCODE"; } }
		public string ArtNameColumnName { get { return "ARTNAME"; } }

		public int Search(ArtSearchField field, string text, bool deleted)
		{
			text = (text ?? "").Trim();
			int code;
			// Code search needs a whole number; text such as "12a" fails the parse, and :ARTCODE
			// is then bound to -1.
			bool isCode = int.TryParse(text, out code);
			string byName = "UPPER(a.ARTNAME) LIKE UPPER(:ARTNAME)";
			string byCode = "a.ARTCODE = :ARTCODE";
			// Matches an exact, non-deleted EXBARC body on any pack of the article; EXISTS keeps
			// an article with several matching packs to a single row.
			string byBarc = "EXISTS (SELECT 1 FROM PACK p JOIN EXBARC e ON e.PACKID = p.PACKID WHERE p.ARTID = a.ARTID " +
				"AND e.DELFLAG = 0 AND e.EXBARCBODY = :EXBARCBODY)";
			string condition;
			switch (field)
			{
				case ArtSearchField.ArtCode:
					condition = byCode;
					break;
				case ArtSearchField.ExBarc:
					condition = byBarc;
					break;
				case ArtSearchField.All:
					condition = "(" + byName + " OR " + byCode + " OR " + byBarc + ")";
					break;
				// ArtName and any value outside the enum fall back to a name search.
				default:
					condition = byName;
					break;
			}
			System.Collections.Generic.List<QuaneRen.MP2003.DataProviders.QueryParam> pars =
				new System.Collections.Generic.List<QuaneRen.MP2003.DataProviders.QueryParam>();
			pars.Add(SADataBase.P("ART", "DELFLAG", deleted ? 1 : 0));
			// DELFLAG is always bound, and the rest are chosen by scanning the final condition, so
			// All binds all three and single-field searches bind only their own. Name text becomes
			// "%text%", so "cola" finds "Coca-Cola" in any case.
			if (condition.Contains(":ARTNAME"))
				pars.Add(SADataBase.P("ART", "ARTNAME", "%" + text + "%"));
			if (condition.Contains(":ARTCODE"))
				pars.Add(SADataBase.P("ART", "ARTCODE", isCode ? code : -1));
			if (condition.Contains(":EXBARCBODY"))
				pars.Add(SADataBase.P("EXBARC", "EXBARCBODY", text));
			DataTable table = SADataBase.Select(
				"SELECT a.ARTID, a.ARTCODE, a.ARTNAME FROM ART a WHERE a.DELFLAG = :DELFLAG AND " + condition + " ORDER BY a.ARTNAME, a.ARTID",
				pars.ToArray());
			source = ExtGrpFormDomain.Typed(table, "ART", "ARTID", "ARTCODE");
			return source.Rows.Count;
		}
	}
}
