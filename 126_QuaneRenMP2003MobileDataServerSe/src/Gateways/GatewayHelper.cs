/*
 * Supplies an empty typed LOCALDOCITEMS table whose columns callers can use as a scheme.
 */
using System.Data;
using QuaneRen.MP2003.Documents.Gateways;

namespace QuaneRen.MP2003.MobileDataServer.Service.Documents.Gateways
{
    public class GatewayHelper
    {
        public DataTable GetLocalDocItemsScheme()
        {
            return new DocumentDataSet.LOCALDOCITEMSDataTable();
        }
    }
}
