/*
 * A base panel for editing one discount condition. It holds an ExpressionObject that derived
 * panels read and replace, and it raises ExpressionObjectChanged when they report an edit. The
 * panel never loads articles, groups, clients, discounts, sales areas or price levels itself: each
 * Get or Add helper creates an event-args object, raises the matching Need event, and reads back
 * whatever the subscribed form wrote into that object. So the owning form should attach its
 * handlers before a derived panel calls these helpers.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality;
using QuaneRen.MP2003.CashDesk.Discount.DiscParser;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.DiscountEditor
{
    /// <summary>
    /// Derived condition panels inherit the lookup helpers and the ExpressionObject storage from
    /// this class.
    /// </summary>
    public class ConditionPanel : UserControl
    {
        #region Events

        /// <summary>
        /// Raised only through OnExpressionObjectChanged, which derived panels call after they
        /// change the condition.
        /// </summary>
        public event EventHandler ExpressionObjectChanged;

        /// <summary>
        /// Each Need...Info event works as a request and reply: the handler receives the requested
        /// ids in the args and puts its results into a property of the same args.
        /// </summary>
        public event EventHandler<NeedArticleInfoEventArgs> NeedArticleInfo;

        public event EventHandler<NeedArticleGroupInfoEventArgs> NeedArticleGroupInfo;

        public event EventHandler<NeedClientGroupInfoEventArgs> NeedClientGroupInfo;

        public event EventHandler<NeedDiscountClientInfoEventArgs> NeedDiscountClientInfo;

        public event EventHandler<NeedDiscountArtInfoEventArgs> NeedDiscountArtInfo;

        public event EventHandler<NeedSareaInfoListEventArgs> NeedSareaInfoList;

        /// <summary>
        /// Each NeedAdd event lets the host choose new items to add, and the handler returns the
        /// chosen items in the args.
        /// </summary>
        public event EventHandler<NeedAddArticleEventArgs> NeedAddArticle;

        public event EventHandler<NeedAddArticleGroupEventArgs> NeedAddArticleGroup;

        public event EventHandler<NeedAddClientGroupEventArgs> NeedAddClientGroup;

        public event EventHandler<NeedAddDiscountClientEventArgs> NeedAddDiscountClient;

        public event EventHandler<NeedAddDiscountArtEventArgs> NeedAddDiscountArt;

        public event EventHandler<NeedPriceLevelInfoListEventArgs> NeedPriceLevelList;

        public event EventHandler<NeedAddLoyExtValueEventArgs> NeedAddLoyExtValue;

        public event EventHandler<NeedAddOnlineCuponValueEventArgs> NeedAddOnlineCuponValue;
        #endregion

        #region Event handlers

        /// <summary>
        /// The null check means a panel with no subscriber can still report changes without
        /// throwing.
        /// </summary>
        protected virtual void OnExpressionObjectChanged()
        {
            if (ExpressionObjectChanged != null)
            {
                ExpressionObjectChanged(this, EventArgs.Empty);
            }
        }
        #endregion

        #region Event raisers

        /// <summary>
        /// If no handler fills ArtInfo, the result is an empty array, so callers can loop over it
        /// without checking for null. Nothing here makes its length or order match artCodes.
        /// </summary>
        protected ArticleInformation[] GetArticleInfo(int[] artCodes)
        {
            NeedArticleInfoEventArgs ev = new NeedArticleInfoEventArgs(artCodes);
            EventHelper.RaiseEvent(NeedArticleInfo, this, ev);

            if (ev.ArtInfo == null)
            {
                return new ArticleInformation[0];
            }

            return ev.ArtInfo;
        }

        /// <summary>
        /// Only a reply of exactly one entry is accepted. A null reply, or a reply of two entries
        /// for code 17, gives a new ArticleInformation built from 0, 17 and an empty string.
        /// </summary>
        protected ArticleInformation GetArticleInfo(int artCode)
        {
            NeedArticleInfoEventArgs ev = new NeedArticleInfoEventArgs(new int[] { artCode });
            EventHelper.RaiseEvent(NeedArticleInfo, this, ev);

            if (ev.ArtInfo != null && ev.ArtInfo.Length == 1)
            {
                return ev.ArtInfo[0];
            }

            return new ArticleInformation(0, artCode, string.Empty);
        }

        /// <summary>
        /// Same rule as the single-article lookup: any reply other than one entry gives a
        /// placeholder that keeps artGrpId and has an empty string.
        /// </summary>
        protected ArticleGroupInformation GetArticleGroupInfo(int artGrpId)
        {
            NeedArticleGroupInfoEventArgs ev = new NeedArticleGroupInfoEventArgs(new int[] { artGrpId });
            EventHelper.RaiseEvent(NeedArticleGroupInfo, this, ev);

            if (ev.ArtGroupInfo != null && ev.ArtGroupInfo.Length == 1)
            {
                return ev.ArtGroupInfo[0];
            }

            return new ArticleGroupInformation(artGrpId, string.Empty);
        }

        /// <summary>
        /// A null reply becomes an empty array, as in the array version of GetArticleInfo.
        /// </summary>
        protected ClientGroupInformation[] GetClientGroupInfo(int[] clntGroupsId)
        {
            NeedClientGroupInfoEventArgs ev = new NeedClientGroupInfoEventArgs(clntGroupsId);
            EventHelper.RaiseEvent(NeedClientGroupInfo, this, ev);

            if (ev.ClntGroupInfo == null)
            {
                return new ClientGroupInformation[0];
            }

            return ev.ClntGroupInfo;
        }

        /// <summary>
        /// Reads DiscsInfo from the args, and a null reply becomes an empty array.
        /// </summary>
        protected DiscViewInfo[] GetDiscountClientInfo(int[] discountId)
        {
            NeedDiscountClientInfoEventArgs ev = new NeedDiscountClientInfoEventArgs(discountId);
            EventHelper.RaiseEvent(NeedDiscountClientInfo, this, ev);

            if (ev.DiscsInfo == null)
            {
                return new DiscViewInfo[0];
            }

            return ev.DiscsInfo;
        }

        /// <summary>
        /// Uses the same args pattern as GetDiscountClientInfo but reads DiscOffersInfo.
        /// </summary>
        protected DiscViewInfo[] GetDiscountArtInfo(int[] discountId)
        {
            NeedDiscountArtInfoEventArgs ev = new NeedDiscountArtInfoEventArgs(discountId);
            EventHelper.RaiseEvent(NeedDiscountArtInfo, this, ev);

            if (ev.DiscOffersInfo == null)
            {
                return new DiscViewInfo[0];
            }

            return ev.DiscOffersInfo;
        }

        /// <summary>
        /// No ids are passed, because the handler supplies the full list. A null SariaList becomes
        /// an empty array.
        /// </summary>
        protected SareaInformation[] GetSareaInfoList()
        {
            NeedSareaInfoListEventArgs ev = new NeedSareaInfoListEventArgs();
            EventHelper.RaiseEvent(NeedSareaInfoList, this, ev);

            if (ev.SariaList == null)
            {
                return new SareaInformation[0];
            }

            return ev.SariaList;
        }

        /// <summary>
        /// Like GetSareaInfoList, a null reply becomes an empty array.
        /// </summary>
        protected PriceLevel[] GetPriceLevelList()
        {
            NeedPriceLevelInfoListEventArgs ev = new NeedPriceLevelInfoListEventArgs();
            EventHelper.RaiseEvent(NeedPriceLevelList, this, ev);

            if (ev.PriceLevelList == null)
            {
                return new PriceLevel[0];
            }

            return ev.PriceLevelList;
        }

        /// <summary>
        /// Unlike the Get helpers, the Add helpers return the args value as it is, with no
        /// empty-array substitution. Callers must handle whatever the handler left, including null
        /// when nothing was chosen.
        /// </summary>
        protected ArticleInformation[] AddArticle()
        {
            NeedAddArticleEventArgs ev = new NeedAddArticleEventArgs();
            EventHelper.RaiseEvent(NeedAddArticle, this, ev);

            return ev.ArtInfo;
        }

        protected ArticleGroupInformation[] AddArticleGroup()
        {
            NeedAddArticleGroupEventArgs ev = new NeedAddArticleGroupEventArgs();
            EventHelper.RaiseEvent(NeedAddArticleGroup, this, ev);

            return ev.ArtGroupInfo;
        }

        protected ClientGroupInformation[] AddClientGroup()
        {
            NeedAddClientGroupEventArgs ev = new NeedAddClientGroupEventArgs();
            EventHelper.RaiseEvent(NeedAddClientGroup, this, ev);

            return ev.ClntGroupInfo;
        }

        protected DiscViewInfo[] AddDiscountClient()
        {
            NeedAddDiscountClientEventArgs ev = new NeedAddDiscountClientEventArgs();
            EventHelper.RaiseEvent(NeedAddDiscountClient, this, ev);

            return ev.DiscountClientInfo;
        }

        protected DiscViewInfo[] AddDiscountArt()
        {
            NeedAddDiscountArtEventArgs ev = new NeedAddDiscountArtEventArgs();
            EventHelper.RaiseEvent(NeedAddDiscountArt, this, ev);

            return ev.DiscountArtInfo;
        }

        /// <summary>
        /// Returns the handler's LoyExtValues string unchanged.
        /// </summary>
        protected string AddLoyExtValues()
        {
            NeedAddLoyExtValueEventArgs ev = new NeedAddLoyExtValueEventArgs();
            EventHelper.RaiseEvent(NeedAddLoyExtValue, this, ev);

            return ev.LoyExtValues;
        }

        /// <summary>
        /// Returns the handler's OnlineCuponValues string unchanged.
        /// </summary>
        protected string AddOnlineCuponValues()
        {
            NeedAddOnlineCuponValueEventArgs ev = new NeedAddOnlineCuponValueEventArgs();
            EventHelper.RaiseEvent(NeedAddOnlineCuponValue, this, ev);

            return ev.OnlineCuponValues;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The base setter only stores the value and does not raise ExpressionObjectChanged.
        /// Derived panels may override it to fill their controls.
        /// </summary>
        public virtual ExpressionObject ExpressionObject
        {
            get { return expressionObject; }
            set { expressionObject = value; }
        }
        /// <summary>
        /// The backing field is protected so derived panels can update it directly, and that also
        /// skips the virtual setter.
        /// </summary>
        protected ExpressionObject expressionObject;

        #endregion

        #region Designer code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container only on explicit disposal, then lets UserControl
            // release its own resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        #endregion

        /// <summary>
        /// Builds the designer container. The events, and ExpressionObject, are assigned later by
        /// the owner.
        /// </summary>
        public ConditionPanel()
        {
            InitializeComponent();
        }
    }
}
