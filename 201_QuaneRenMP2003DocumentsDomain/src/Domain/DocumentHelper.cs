using System;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.Documents.Services;

namespace QuaneRen.MP2003.Documents.Domain
{
	/// <summary>
	/// Общее для документов: объект прав по виду документа.
	/// </summary>
	public static class DocumentHelper
	{
		/// <summary>
		/// Объект прав, на который выдаются права на документы этого вида (ключ SAUSERPVG -
		/// Session.GetPermissionKey: у задания - вид документа, для которого оно дано).
		/// </summary>
		public static PermissionObject ConvertToPermissionObject(DocumentType docType)
		{
			return (PermissionObject)Session.GetPermissionKey(docType);
		}
	}
}
