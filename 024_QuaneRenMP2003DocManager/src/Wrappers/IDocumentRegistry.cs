/*
 * Describes a read-only registry view of a document: its name, number, date and firm, its totals
 * with and without VAT, and the names of its primary warehouse, company, owner and supplier
 * document.
 */
using System;

using QuaneRen.MP2003.Documents.Domain;

using QuaneRen.Globals.Units;

namespace QuaneRen.MP2003.DocManager.Wrappers
{
	internal interface IDocumentRegistry
	{
		Document Document{get;}
		
		string      DocName{get;}
		string      DocNumber{get;}
		DateTime    DocDate{get;}
		string		FirmName{get;}
		Money		SumTotal{get;}
		Money		SumTotalVAT{get;}

		string PrimaryWarehouseName{get;}
		string CompanyName{get;}
		string OwnerUserFullName{get;}
		string SupplierDocNumber{get;}
	}
}
