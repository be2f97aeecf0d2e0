using System;

using QuaneRen.MP2003.Documents.Domain;

namespace QuaneRen.MP2003.DocManager
{
	//Класс-помощник для работы с генерацией списков групп документов
	internal class GrpHelper 
	{
		/// <summary>
		/// Only the two group kinds Grp and ExtGrp are handled; any other GrpBase subtype, or null,
		/// falls through to an ArgumentException.
		/// </summary>
		public static GrpBase[] LoadChildGrpList(GrpBase grp)
		{
			if(grp is Grp)
				return (grp as Grp).LoadChildGrpList();
			if(grp is ExtGrp)
				return (grp as ExtGrp).LoadChildGrpList();
			throw new ArgumentException("unknown grp-type");
		}
	}
}
