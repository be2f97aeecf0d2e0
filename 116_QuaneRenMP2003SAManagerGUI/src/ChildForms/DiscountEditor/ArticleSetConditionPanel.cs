/*
 * Edits a discount condition built from article subsets: a list of subsets, each holding article
 * or article-group entries, plus one whole-number article count. Assigning ExpressionObject fills
 * in display names and binds the subsets to subSetBindingSource, and articlesBindingSource follows
 * the current subset through its "Articles" member. The button, combo, text box and group-box
 * handlers change the shared condition object in place, refresh the bindings, then call
 * OnExpressionObjectChanged. Most handlers act only when a subset is selected in
 * subSetBindingSource.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.Domain;
using QuaneRen.MP2003.CashDesk.Discount.DiscParser.ConditionNode;
using QuaneRen.MP2003.CashDesk.Discount.DiscParser;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.Globals.Forms;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.DiscountEditor
{
    public partial class ArticleSetConditionPanel : ConditionPanel
    {
        #region Constructor

        public ArticleSetConditionPanel()
        {            
            InitializeComponent();

            // Each radio button carries the ArticleSubSetType it stands for. groupBox1.Tag is
            // bound to the current entry's CodeType, and bindingGroupBox_PropertyChanged casts
            // bindingGroupBox.Tag back to that same enum.
            rbTypeArt.Tag = ArticleSubSetType.Article;
            rbTypeGroup.Tag = ArticleSubSetType.Group;

            // Wraps groupBox1 so that a change of the entry type chosen in the box is raised as
            // PropertyChanged and written back to the current entry.
            bindingGroupBox = new BindingGroupBox(groupBox1);
            bindingGroupBox.PropertyChanged += new PropertyChangedEventHandler(bindingGroupBox_PropertyChanged);     

            // With ValueMember "Type", SelectedValue is a subset type. SetCurrentSubSet writes it
            // and cbSubSetType_SelectionChangeCommitted reads it as ArticleSetType.
            cbSubSetType.ValueMember = "Type";
            cbSubSetType.DisplayMember = "Name";
            cbSubSetType.DataSource = ArticleSubSet.SupportedTypes;          
            
        }

        #endregion   
     
        #region Private properties

        /// <summary>
        /// структурированное представление условия скидки
        /// </summary>
        private ArticleSetCondition ArticleSetExpressionObject
        {
            get
            {
                // The ExpressionObject setter refuses anything but ArticleSetCondition, so this
                // cast holds for any value that went through it.
                return (ArticleSetCondition)ExpressionObject;
            }
        }

        #endregion

        #region Public properties

        /// <summary>
        /// структурированное представление условия скидки
        /// </summary>
        public override ExpressionObject ExpressionObject
        {
            get
            {
                return base.ExpressionObject;
            }
            set
            {
                // A null value also fails the type test and throws, so the panel never holds a
                // null condition through this setter.
                if (!(value is ArticleSetCondition))
                {
                    throw new SaManagerException(UIResourceManager.GetString(UIResourceManager.StringTags.ReportArtSetCouponExpectedErr));
                }

                // The base value must be stored first, because SetExpressionObject reads it back
                // through ArticleSetExpressionObject.
                base.ExpressionObject = value;

                SetExpressionObject();
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// отображение структурированного представления условия в элементах управления
        /// </summary>
        private void SetExpressionObject()
        {
            // ArtCount is shown as a quantity in units.
            tbArtSetCoeffitient.Quantity = new Quantity(ArticleSetExpressionObject.ArtCount, Quantity.QuantityTypes.Unit);

            foreach (ArticleSubSet articleSubSet in ArticleSetExpressionObject.SubSets)                
            {
                foreach (ArticleSubSetInfo articleEntry in articleSubSet.Articles)
                {
                    // Every entry's QuantityForConvert is reset to zero units on load, the same
                    // value that btnAddArt_Click gives new entries.
                    articleEntry.QuantityForConvert = new Quantity(0, Quantity.QuantityTypes.Unit);

                    // The code is resolved by its kind: Article codes go through GetArticleInfo,
                    // and every other kind goes through GetArticleGroupInfo.
                    if (articleEntry.CodeType == ArticleSubSetType.Article)
                    {                        
                        articleEntry.ArtName = GetArticleInfo(articleEntry.Code).Name;
                    }
                    else
                    {
                        articleEntry.ArtName= GetArticleGroupInfo(articleEntry.Code).Name;
                    }                                        
                }
            }      

            // Both sources are reset, because articlesBindingSource reads its list from the
            // current item of subSetBindingSource.
            subSetBindingSource.DataSource = ArticleSetExpressionObject.SubSets;
            subSetBindingSource.ResetBindings(false);
            articlesBindingSource.ResetBindings(false);
        }

        /// <summary>
        /// установка блока элементов управления для отображения подмножества артикулов
        /// </summary>
        /// <param name="articleSubSet">подмножество артикулов</param>
        private void SetCurrentSubSet(ArticleSubSet articleSubSet) 
        {            
            // Setting SelectedValue from code does not raise SelectionChangeCommitted, so showing
            // a subset does not mark the condition as changed.
            cbSubSetType.SelectedValue = articleSubSet.Type;
        }

        #endregion 

        #region Handlers

        private void btnAddSubSet_Click(object sender, EventArgs e)
        {
            // The new subset is built with the current count, so with two subsets present the new
            // one gets 2.
            ArticleSetExpressionObject.SubSets.Add(new ArticleSubSet(ArticleSetExpressionObject.SubSets.Count));
            subSetBindingSource.ResetBindings(false);

            OnExpressionObjectChanged();
        }

        private void btnDeleteSubSet_Click(object sender, EventArgs e)
        {
            // Position is -1 when the list is empty, so nothing is removed and no change is
            // reported.
            if (subSetBindingSource.Position > -1 && subSetBindingSource.Current is ArticleSubSet)
            {
                ArticleSetExpressionObject.SubSets.Remove((ArticleSubSet)subSetBindingSource.Current);
                subSetBindingSource.ResetBindings(false);

                OnExpressionObjectChanged();
            }
        }

        private void tbArtSetCoeffitient_TextChanged(object sender, EventArgs e)
        {
            // Only text that passes validation is written back. The cast to uint drops any
            // fraction, so an amount of 2.5 becomes ArtCount 2.
            if (tbArtSetCoeffitient.ValidateValue())
            {
                ArticleSetExpressionObject.ArtCount = (uint)tbArtSetCoeffitient.Quantity.Amount;

                OnExpressionObjectChanged();
            }
        }

        private void subSetBindingSource_CurrentChanged(object sender, EventArgs e)
        {
            if (subSetBindingSource.Position > -1 && subSetBindingSource.Current is ArticleSubSet)
            {
                SetCurrentSubSet((ArticleSubSet)subSetBindingSource.Current);
            }
        }

        private void cbSubSetType_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // The type is changed only when a subset is selected and the combo holds an
            // ArticleSetType value.
            if (subSetBindingSource.Position > -1 && subSetBindingSource.Current is ArticleSubSet && cbSubSetType.SelectedValue is ArticleSetType)
            {
                ((ArticleSubSet)subSetBindingSource.Current).Type = (ArticleSetType) cbSubSetType.SelectedValue;

                OnExpressionObjectChanged();
            }
        }

        private void btnAddArt_Click(object sender, EventArgs e)
        {
            if (subSetBindingSource.Position > -1 && subSetBindingSource.Current is ArticleSubSet)
            {
                ArticleSubSet articleSubSet = (ArticleSubSet)subSetBindingSource.Current;

                // If the article radio button is not checked, the group branch runs, including
                // when neither button is checked.
                if (rbTypeArt.Checked)
                {
                    foreach (ArticleInformation articleInformationElement in AddArticle())
                    {
                        // Article entries are keyed by the article Code. Each new entry gets 1000
                        // as its second argument and a zero-unit QuantityForConvert.
                        ArticleSubSetInfo articleEntry = new ArticleSubSetInfo(articleInformationElement.Code,
                            (uint)1000, ArticleSubSetType.Article); 
                
                        articleEntry.ArtName = articleInformationElement.Name;
                        articleEntry.QuantityForConvert = new Quantity(0, Quantity.QuantityTypes.Unit);

                        articleSubSet.Articles.Add(articleEntry);
                    }
                }
                else
                {
                    foreach (ArticleGroupInformation articleGroupInformationElement in AddArticleGroup())
                    {
                        // Group entries are keyed by the group Id instead of a code.
                        ArticleSubSetInfo articleEntry = new ArticleSubSetInfo(articleGroupInformationElement.Id,
                            (uint)1000, ArticleSubSetType.Group);

                        articleEntry.ArtName = articleGroupInformationElement.Name;
                        articleEntry.QuantityForConvert = new Quantity(0, Quantity.QuantityTypes.Unit);

                        articleSubSet.Articles.Add(articleEntry);
                    }
                }  

                // Both grids are rebound so that the new entries and their names appear for the
                // current subset.
                subSetBindingSource.ResetBindings(false);
                articlesBindingSource.ResetBindings(false);

                OnExpressionObjectChanged();
            }
        }

        /// <summary>
        /// Fires when the current entry is replaced or one of its properties changes, such as a
        /// coefficient edited in dgvArt. Each such edit is reported as a change to the condition.
        /// </summary>
        private void articlesBindingSource_CurrentItemChanged(object sender, EventArgs e)
        {
            OnExpressionObjectChanged();
        }

        private void btnDeleteArt_Click(object sender, EventArgs e)
        {
            // Both a subset and an entry in it must be selected. The entry is removed from the
            // subset that is current right now.
            if (subSetBindingSource.Position > -1 && subSetBindingSource.Current is ArticleSubSet
                && articlesBindingSource.Position > -1 && articlesBindingSource.Current is ArticleSubSetInfo)
            {
                ArticleSubSet articleSubSet = (ArticleSubSet)subSetBindingSource.Current;

                articleSubSet.Articles.Remove((ArticleSubSetInfo)articlesBindingSource.Current);
                subSetBindingSource.ResetBindings(false);
                articlesBindingSource.ResetBindings(false);

                OnExpressionObjectChanged();
            }
        }

        /// <summary>
        /// Applies the type chosen in the group box to the current entry and looks its name up
        /// again with that type's lookup. Only IndexOutOfRangeException is caught and logged, so
        /// the entry may stay half updated; any other exception propagates.
        /// </summary>
        private void bindingGroupBox_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                if (articlesBindingSource.Position > -1 &&
                    articlesBindingSource.Current is ArticleSubSetInfo)
                {
                    ArticleSubSetInfo articleEntry =
                        (ArticleSubSetInfo)articlesBindingSource.Current;

                    articleEntry.CodeType =
                        (ArticleSubSetType)bindingGroupBox.Tag;

                    if (articleEntry.CodeType ==
                        ArticleSubSetType.Article)
                    {
                        articleEntry.ArtName = GetArticleInfo(articleEntry.Code).Name;
                    }
                    else
                    {
                        articleEntry.ArtName =
                            GetArticleGroupInfo(articleEntry.Code).Name;
                    }

                    // Refreshes only the current row, so its new ArtName shows without rebinding
                    // the whole list.
                    articlesBindingSource.ResetCurrentItem();

                    OnExpressionObjectChanged();
                }
            }
            catch (IndexOutOfRangeException ex)
            {
                Log.Write(ex, this);
            }
        }
        #endregion        
    }
}
