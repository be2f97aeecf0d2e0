using System;
using System.Data;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DbExecutors;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Entities.RequestEntities;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.SAMRequestService.RequestEntities;
using QuaneRen.MP2003.DbMappers;

namespace QuaneRen.MP2003.SAMRequestService.RequestImplementation
{
    /// <summary>
    /// Class executes client with card creating
    /// </summary>
    internal class CreateClientWithCard : RequestExecutorBase
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="CreateClientWithCard"/> class.
        /// </summary>
        /// <param name="request">The request.</param>
        public CreateClientWithCard(SAMRequest request)
            : base(request, RequestType.CreateClientWithCard)
        {
        }
        #endregion

        #region RequestExecutorBase Members
        /// <summary>
        /// Does all needed checks.
        /// </summary>
        public override void Execute()
        {
            // check an ability to create a client
            CheckAbilityToCreateRecordDueToProfile(SyncConst.Clnt.TableName);

            // checking
            SAMRequestItem clGroupItem = CheckNonPKREquestItemForCreating(2, true);
            // Item 1 is not looked up for the client, because its key is reserved in the database
            // below. Client item keys run from 2 to 7.
            int clGroup = ConvertToInt(clGroupItem);
            CheckGroupExistence(clGroup);

            // checking
            SAMRequestItem regNumItem = CheckNonPKREquestItemForCreating(3, true);
            // The client checks run first, then the card checks from item 8. The checks for both
            // records finish before any write, so a failing card item leaves no orphan client.
            string regNum = regNumItem.Value as string;

            // checking
            SAMRequestItem regDateItem = CheckNonPKREquestItemForCreating(4, false);
            DateTime? regDate = null;
            if (regDateItem != null)
            {
                regDate = ConvertToDateTime(regDateItem);
            }

            // checking
            SAMRequestItem isNoMoryItem = CheckNonPKREquestItemForCreating(5, true);
            bool isNoMore = ConvertToInt(isNoMoryItem) > 0;

            // do checks for Surname
            SAMRequestItem sNameItem = CheckNonPKREquestItemForCreating(6, false);
            string sName = null;
            if (sNameItem != null)
            {
                sName = sNameItem.Value as string;
            }

            // do checks for Resp field
            SAMRequestItem respItem = CheckNonPKREquestItemForCreating(7, false);
            string resp = null;
            if (respItem != null)
            {
                resp = respItem.Value as string;
            }

            // checks for the card
            CheckAbilityToCreateRecordDueToProfile(SyncConst.DCard.TableName);

            // check pk request item for card
            CheckPKRequestItemForCreating(8);

            // do checks for the card's description
            SAMRequestItem dCardDsItem = CheckNonPKREquestItemForCreating(10, false);
            string dCardDs = null;
            if (dCardDsItem != null)
            {
                dCardDs = dCardDsItem.Value;
            }

            // checking
            SAMRequestItem dCardIdItem = CheckNonPKREquestItemForCreating(11, true);
            string dCardId = dCardIdItem.Value;
            // The card code must be new. Item 9 is never read, because the card takes the client
            // id reserved below.
            CheckCardCodeExistance(dCardId);

            // checking
            SAMRequestItem employeeItem = CheckNonPKREquestItemForCreating(12, true);
            bool isEmployee = ConvertToInt(employeeItem) > 0;

            // checking
            SAMRequestItem peopleItem = CheckNonPKREquestItemForCreating(13, false);
            string person = null;
            if (peopleItem != null)
            {
                person = peopleItem.Value;
            }

            // checking
            SAMRequestItem lockedItem = CheckNonPKREquestItemForCreating(14, true);
            bool locked = ConvertToInt(lockedItem) > 0;

            // do database work
            using (IDbAccessContext context = ContextManager.CreateContext())
            {
                // get primary key
                int clsId = context.ReservePK(SyncConst.Clnt.TableName, SyncConst.Clnt.ClntID);

                // get next update num for a client
                int updateNum = DataPumpManager.GetNextValue(SyncConst.Clnt.TableName);

                // create client
                Client client = new Client(clsId, clGroup, null, regNum, regDate, isNoMore, updateNum, sName,
                    resp, null);

                // get client as data table
                DataTable dt = ClientMapper.CreateTable(client, 0);

                // save client into database
                context.UpdateDir(dt);

                // get next update num for a card
                int dCardUpdateNum = DataPumpManager.GetNextValue(SyncConst.DCard.TableName);

                // create card
                DCard card = new DCard(dCardId, clsId, dCardId, dCardDs, person, isEmployee, locked, dCardUpdateNum);

                // get card as data table
                DataTable ddt = DCardMapper.CreateTable(card, 0);

                // save card into database
                context.UpdateDir(ddt);

                // delete request
                RequestManager.DeleteRequest(Request);
            }
        }
        #endregion
    }
}
