/*
 * Turns a create-client request into a new client row. After the profile check it reads the
 * request's items by position, checking each one and converting its value, then reserves a new
 * primary key, writes the row and deletes the request. All checks and conversions run before the
 * database context is opened, so any check that throws does so before a key is reserved or
 * anything is written.
 */
using System;

using QuaneRen.MP2003.DbMappers;
using QuaneRen.MP2003.Entities.RequestEntities;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.SAMRequestService.RequestEntities;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.CommonUnits.DataAccess;




namespace QuaneRen.MP2003.SAMRequestService.RequestImplementation
{
    /// <summary>
    /// ????????? ???? ???????? ??????.
    /// </summary>
    /// <remarks>
    /// ??????? ?????? ????????? ?? ??? ????????? ?????? ?? ????????? Execute, 
    /// ?????? ????? ????? ??????? ? ????????? CheckXXX(??????? ???????? ?? 
    /// ?????????? ??????) ? CheckNonPkRequestItemForCreating(??????? ?????????
    /// ?????????? ????????? ???????, ??? None - ???? ??? Create.)
    /// </remarks>

    class CreateClient : RequestExecutorBase
    {

        /// <summary>
        /// ????????? ?????? ?????????? ???? ?? ????? ???-???
        /// </summary>
        /// <param name="request"></param>
        public CreateClient(SAMRequest request)
            : base(request, RequestType.CreateClient)
        {
        }

        /// <summary>
        /// ????????? ?????.
        /// </summary>
        public override void Execute()
        {

            
            //??????? - 
            //??? ?????? ??? ????????? PK
            //?????? ??? ??????????? PK
            //? 1, 2 ????????? ?????????? ? ?? 3 - ??? ? ??????? ?????? ???? ? ????????????.
            
            CheckAbilityToCreateRecordDueToProfile(SyncConst.Clnt.TableName);


            // Position 1 is checked with the PK variant, but its value is never read, because the
            // new key comes from ReservePK below.
            CheckPKRequestItemForCreating(1);
            // The second argument is true for positions 2, 3 and 5 and false for 4, 6 and 7; the
            // code treats the false ones as optional and tests their result for null before use.
            SAMRequestItem clntGroupItem = CheckNonPKREquestItemForCreating(2, true);
            Int32 clntGrpId = ConvertToInt(clntGroupItem);
            // The group id is checked against existing groups before the client that refers to it
            // is built.
            CheckGroupExistence(clntGrpId);
            

            SAMRequestItem clntCodeItem = CheckNonPKREquestItemForCreating(3, true);
            string clntCode = clntCodeItem.Value;

            SAMRequestItem clntLastOrderItem = CheckNonPKREquestItemForCreating(4, false);
            Nullable<DateTime> clntLastOrder = null;

            if (clntLastOrderItem != null)
            {
                clntLastOrder = ConvertToDateTime(clntLastOrderItem);
            }

            SAMRequestItem clntIsLockedItem = CheckNonPKREquestItemForCreating(5, true);
            // Any positive integer locks the client: 1 gives true, while 0 or a negative value
            // gives false.
            bool clntIsLocked = ConvertToInt(clntIsLockedItem) > 0;

            SAMRequestItem clntCommentsItem = CheckNonPKREquestItemForCreating(6, false);
            string clntComments = null;

            if (clntCommentsItem != null)
            {
                clntComments = clntCommentsItem.Value;
            }

            SAMRequestItem clntNameItem = CheckNonPKREquestItemForCreating(7, false);
            string clntName = null;

            if (clntNameItem != null)
            {
                clntName = clntNameItem.Value;
            }

            using (IDbAccessContext context = ContextManager.CreateContext())
            {
                //????? ???, ?? ????? ?? ??? PK... 
                int newClntId = context.ReservePK(SyncConst.Clnt.TableName, SyncConst.Clnt.ClntID);
                // The reserved key and this value are both obtained inside the context, before the
                // Client is built from them.
                int updateValue = DataPumpManager.GetNextValue(SyncConst.Clnt.TableName);

                Client client = new Client(newClntId, clntGrpId, null, clntCode, clntLastOrder,
                    clntIsLocked, updateValue, clntComments, clntName, null);


                System.Data.DataTable table = ClientMapper.CreateTable(client, 0);
                context.UpdateDir(table);
                // Deletion comes after UpdateDir, so if writing the row throws, the request is not
                // deleted.
                RequestManager.DeleteRequest(Request);
            }



        }

    }
}
