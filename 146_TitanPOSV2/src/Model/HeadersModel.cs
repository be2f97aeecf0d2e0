/*
 * Three Comment lists, for the header, the footer and the organization name, built from the same
 * Comment type CheckModel uses.
 */
using System;
using System.Collections.Generic;

namespace TitanPOS_V2.Model
{
    [Serializable]
    public class HeadersModel
    {
        public List<Comment> Header { get; set; }
        public List<Comment> Footer { get; set; }
        public List<Comment> OrganizationName { get; set; }
    }
}
