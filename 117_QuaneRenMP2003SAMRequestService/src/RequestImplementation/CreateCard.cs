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
    /// Class is presented the interface for card creating
    /// </summary>
    internal class CreateCard : RequestExecutorBase
    {

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="CreateCard"/> class.
        /// </summary>
        /// <param name="request">The request.</param>
        public CreateCard(SAMRequest request)
            : base(request, RequestType.CreateCard)
        {
        }
        #endregion

        #region RequestExecutorBase Members

        /// <summary>
        /// Does all needed checks.
        /// </summary>
        public override void Execute()
        {
            // check an ability to create a card
            CheckAbilityToCreateRecordDueToProfile(SyncConst.DCard.TableName);

            // does check about primary key
            CheckPKRequestItemForCreating(1);

            // checking
            SAMRequestItem clIdItem = CheckNonPKREquestItemForCreating(2, true);
            // The owning client must exist before the card is created, so a card can never point
            // at an unknown client.
            int clId = ConvertToInt(clIdItem);
            CheckClientExistence(clId);

            // checking
            SAMRequestItem dCardDsItem = CheckNonPKREquestItemForCreating(3, false); // может не присутствовать
            // Item 3 is optional, so the description stays null when it is absent.
            string dCardDs = null;
            if (dCardDsItem != null)
            {
                dCardDs = dCardDsItem.Value;
            }

            // checking
            SAMRequestItem dCardIdItem = CheckNonPKREquestItemForCreating(4, true);
            string dCardId = dCardIdItem.Value;
            // Item 4 is the card code. It must not already exist, because it also becomes the
            // card's identifier below.
            CheckCardCodeExistance(dCardId);

            // checking
            SAMRequestItem employeeItem = CheckNonPKREquestItemForCreating(5, true);
            // Any positive number means true. Zero and negative numbers mean false.
            bool isEmployee = ConvertToInt(employeeItem) > 0;

            // checking
            SAMRequestItem peopleItem = CheckNonPKREquestItemForCreating(6, false);
            string person = null;
            if (peopleItem != null)
            {
                person = peopleItem.Value;
            }

            // checking
            SAMRequestItem lockedItem = CheckNonPKREquestItemForCreating(7, true);
            bool locked = ConvertToInt(lockedItem) > 0;

            // work with database
            IDbContextManager dbContextManager = ContextManager;
            // Every check above runs before a context is opened, so an aborted request writes
            // nothing to the database.
            using (IDbAccessContext context = dbContextManager.CreateContext())
            {
                // get next update num
                int updateNum = DataPumpManager.GetNextValue(SyncConst.DCard.TableName);

                // dCardId is passed twice, as the key and as the code, so a card's key always
                // equals its code.
                DCard card = new DCard(dCardId, clId, dCardId, dCardDs, person, isEmployee, locked, updateNum);
                // get card as data table
                DataTable dt = DCardMapper.CreateTable(card, 0);
                // save the card to database
                context.UpdateDir(dt);

                // delete request
                RequestManager.DeleteRequest(Request);


            }
        }
        #endregion
    }
}
