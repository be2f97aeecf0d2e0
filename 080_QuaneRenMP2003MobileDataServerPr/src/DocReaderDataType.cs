/*
 * Lists the numeric type codes that mobile data server packets carry in their data-type field; the
 * task-writer operation casts the 32-bit value it reads from a packet to this enum to choose a
 * handler. Request kinds occupy a low block and result kinds a separate block starting at 50.
 */
namespace QuaneRen.MP2003.MobileDataServer.Proxy.DocServiceProxy
{
    internal enum DocReaderDataType
    {
        /// <summary>
        /// Implicit values: Error is 0 and Confirm is 1.
        /// </summary>
        Error,
        Confirm,
        /// <summary>
        /// The explicit 3 leaves value 2 without a member; the request members after it count up
        /// one by one, so PostponeTaskPrepareQuery is 22 and CreateInvoiceByDeliveryOrderQuery is
        /// 31.
        /// </summary>
        GetSAUserByUserPswQuery = 3,
        GetSAUserProfileByUserPswQuery,
        GetSAUserPvgByUserPswQuery,
        GetOpenedTasksByUserIDQuery,
        GetDocByDocIDsQuery,
        GetDocHeaderByDocIDsQuery,
        GetDocItemsByDocIDQuery,
        GetDocFirmsByDocIDsQuery,
        GetAllCompanyGrpQuery,
        GetCompanyByDocIDsQuery,
        GetWarehouseByDocIDsQuery,
        PrepareTaskForPDTQuery,
        GetAllGrpQuery,
        GetAllTaxGrpQuery,
        GetAllBarcQuery,
        GetArtByDocIDQuery,
        GetUnitByDocIDQuery,
        GetPackByDocIDQuery,
        GetExbarcByDocIDQuery,
        PostponeTaskPrepareQuery,
        FinishTaskPrepareQuery,
        /// <summary>
        /// PostponeTaskData (24) and FinishTaskData (25) are the chunked upload packets that follow
        /// a prepare query; no result member corresponds to them or to the two prepare queries.
        /// </summary>
        PostponeTaskData,
        FinishTaskData,
        GetDocByDocNumQuery,
        GetDocSAreaByDocIDsQuery,
        GetSAreaWarehouseByDocIDsQuery,
        CreateUserTaskQuery,
        GetTaskByIDQuery,
        CreateInvoiceByDeliveryOrderQuery,
        /// <summary>
        /// Results restart at 50 and also count up, but no fixed offset links a query to its
        /// result: GetExbarcByDocIDQuery 21 maps to 68, while GetDocByDocNumQuery 26 maps to 69.
        /// Since the values are implicit and appear in packets, inserting a member mid-list
        /// renumbers everything after it.
        /// </summary>
        GetSAUserByUserPswQueryResult = 50,
        GetSAUserProfileByUserPswQueryResult,
        GetSAUserPvgByUserPswQueryResult,
        GetOpenedTasksByUserIDQueryResult,
        GetDocByDocIDsQueryResult,
        GetDocHeaderByDocIDsQueryResult,
        GetDocItemsByDocIDQueryResult,
        GetDocFirmsByDocIDsQueryResult,
        GetAllCompanyGrpQueryResult,
        GetCompanyByDocIDsQueryResult,
        GetWarehouseByDocIDsQueryResult,
        PrepareTaskForPDTQueryResult,
        GetAllGrpQueryResult,
        GetAllTaxGrpQueryResult,
        GetAllBarcQueryResult,
        GetArtByDocIDQueryResult,
        GetUnitByDocIDQueryResult,
        GetPackByDocIDQueryResult,
        GetExbarcByDocIDQueryResult,
        GetDocByDocNumQueryResult,
        GetDocSAreaByDocIDsQueryResult,
        GetSAreaWarehouseByDocIDsQueryResult,
        CreateUserTaskQueryResult,
        GetTaskByIDQueryResult,
        CreateInvoiceQueryResult
    }
}
