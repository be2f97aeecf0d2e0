/*
 * Answers the discount add/modify view's requests for lookup data (sales areas, client groups,
 * articles, article groups, discounts, price levels) by querying two gates. The constructor
 * creates the gates and attaches one handler per view event. Each handler runs its query through
 * PerformDbOperationSynchronously and writes the result into a property of the event args, so the
 * view can read it as soon as the event returns. OnStart separately loads the price level list
 * asynchronously and assigns it to the view.
 */
using System.Windows.Forms;

using QuaneRen.MP2003.SAManager.Domain.Gates;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Presenters;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.DiscountEditor
{
    /// <summary>
    /// presenter for <see cref="AddModifyDiscount"/> form
    /// </summary>
    public sealed class AddModifyDiscountPresenter : BasePresenter<IAddModifyDiscountView>
    {
        /// <summary>
        /// Both gates are created once in the constructor and shared by every handler and by
        /// LoadData.
        /// </summary>
        private readonly DiscountEditorGate discountEditorGate;
        private readonly PriceLevelGate priceLevelGate;

        /// <summary>
        /// standart constructor
        /// </summary>
        /// <param name="view"></param>
        public AddModifyDiscountPresenter(IAddModifyDiscountView view) : base(view) {
            discountEditorGate = new DiscountEditorGate();
            priceLevelGate = new PriceLevelGate();

            // Handlers are attached here in the constructor rather than in OnSubscribeEvents,
            // which is empty, so they are in place before OnStart runs.
            View.NeedArticleInfo += View_NeedArticleInfo;
            View.NeedArticleGroupInfo += View_NeedArticleGroupInfo;

            View.NeedClientGroupInfo += View_NeedClientGroupInfo;
            View.NeedSareaInfoList += View_NeedSareaInfoList;
            View.NeedPriceLevelList += View_NeedPriceLevelList;

            View.NeedDiscountArtInfo += View_NeedDiscountArtInfo;
            View.NeedDiscountClientInfo += View_NeedDiscountClientInfo;
        }

        /// <summary>
        /// overrided from base
        /// </summary>
        protected override void OnSubscribeEvents()
        {}

        /// <summary>
        /// overrided from base
        /// </summary>
        protected override void OnUnsubscribeEvents()
        {}

        /// <summary>
        /// overrided from base
        /// </summary>
        protected override void OnStart()
        {
            // data loading message
            string loadDataMessage = UIResourceManager.GetString(MessageCode.LoadData);
            // LoadData runs through the asynchronous helper with the load-data message, unlike the
            // event handlers, which wait for their query.
            PerformDbOperationAnisochronously(LoadData, loadDataMessage);
        }

        #region View event handlers

        private void View_NeedSareaInfoList(object sender, NeedSareaInfoListEventArgs e)
		{
            // synchronously
            MethodInvoker loader = delegate()
            {
                // The result goes back through the event args, so the view sees it only after
                // PerformDbOperationSynchronously has run this delegate.
                e.SariaList = discountEditorGate.GetSareaList();
            };

            PerformDbOperationSynchronously(loader);
		}

		private void View_NeedClientGroupInfo(object sender, NeedClientGroupInfoEventArgs e)
		{
            // synchronously
            MethodInvoker loader = delegate()
            {
                // The group ids come from the view in the event args, and the lookup result is
                // written back into the same args object.
                e.ClntGroupInfo = discountEditorGate.GetClientGroupInformation(e.ClntGroupsId);
            };

            PerformDbOperationSynchronously(loader);
		}

		private void View_NeedDiscountArtInfo(object sender, NeedDiscountArtInfoEventArgs e)
		{
            // synchronously
            MethodInvoker loader = delegate()
            {
                // The same DiscountsId drives this query and the one in
                // View_NeedDiscountClientInfo, but they fill different args properties from
                // different gate calls.
                e.DiscOffersInfo = discountEditorGate.GetDiscOfferInformation(e.DiscountsId);
            };

            PerformDbOperationSynchronously(loader);
		}

		private void View_NeedDiscountClientInfo(object sender, NeedDiscountClientInfoEventArgs e)
		{
            // synchronously
            MethodInvoker loader = delegate()
            {
                e.DiscsInfo = discountEditorGate.GetDiscInformation(e.DiscountsId);
            };

            PerformDbOperationSynchronously(loader);
		}

		private void View_NeedArticleInfo(object sender, NeedArticleInfoEventArgs e)
		{
            // synchronously
            MethodInvoker loader = delegate()
            {
                // Takes the set of article codes the view supplied and returns their information
                // in one gate call.
                e.ArtInfo = discountEditorGate.GetArticleInformation(e.ArtCodes);
            };

            PerformDbOperationSynchronously(loader);
		}

		private void View_NeedArticleGroupInfo(object sender, NeedArticleGroupInfoEventArgs e)
		{
            // synchronously
            MethodInvoker loader = delegate()
            {
                e.ArtGroupInfo = discountEditorGate.GetArticleGroupInformation(e.ArtGroupCodes);
            };

            PerformDbOperationSynchronously(loader);
		}

		private void View_NeedPriceLevelList(object sender, NeedPriceLevelInfoListEventArgs e)
		{
            // synchronously
            MethodInvoker loader = delegate()
            {
                // Makes the same GetPriceLevelList(null) call as LoadData, so the view can fetch
                // the list on demand and get what OnStart loads.
                e.PriceLevelList = priceLevelGate.GetPriceLevelList(null);
            };

            PerformDbOperationSynchronously(loader);
		}

		#endregion

        #region private methods

        // load price levels asynchronously
        private void LoadData()
        {
            // Runs on the asynchronous path started in OnStart and assigns the list straight to
            // the view.
            View.PriceLevelList = priceLevelGate.GetPriceLevelList(null);
        }

        #endregion
    }
}
