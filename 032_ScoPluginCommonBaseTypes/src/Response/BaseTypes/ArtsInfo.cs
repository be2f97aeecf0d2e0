/*
 * Groups ArtInfo entries with AddParamArt parameters shared by the whole group; GetInfoResult
 * returns it.
 */
using System.Collections.Generic;

namespace ScoPlugin.Common.BaseTypes.Response.BaseTypes
{
    public class ArtsInfo
    {
		public List<ArtInfo> ArtInfo { get; set; }
        public List<AddParamArt> AddGroupParameters { get; set; }
    }
}
