/*
 * Edits a condition made of article subsets, each with a type and a list of article entries, plus
 * one overall count. The ExpressionObject setter accepts only that condition type, then loads the
 * count into the quantity box and binds the subsets to the left grid. The right grid follows the
 * current subset's Articles through the chained binding source. Handlers that add, remove or
 * change items edit the bound condition in place, reset the binding sources so the grids reread
 * the lists, and raise OnExpressionObjectChanged.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

using QuaneRen.MP2003.CashDesk.Discount.DiscParser.ConditionNode;
using QuaneRen.Globals.Units;



namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.DiscountEditor
{
    public partial class ArticleSetLoyExtValueConditionPanel : ConditionPanel
    {
        public ArticleSetLoyExtValueConditionPanel()
        {
            InitializeComponent();

            // The combo lists SupportedTypes, showing Name and holding Type as its value, so
            // SelectedValue can be set from a subset's Type and cast back to ArticleSetType.
            cbSubSetType.ValueMember = "Type";
            cbSubSetType.DisplayMember = "Name";

            cbSubSetType.DataSource = ArticleSubSetLoyExtValue.SupportedTypes;
        }

        private ArticleSetLoyExtValueCondition ArticleSetLoyExtValueExpressionObject
        {
            get
            {
                return (ArticleSetLoyExtValueCondition)this.ExpressionObject;
            }
        }

        public override QuaneRen.MP2003.CashDesk.Discount.DiscParser.ExpressionObject ExpressionObject
        {
            get
            {
                return base.ExpressionObject;
            }
            set
            {
                // The type check runs before the base assignment, so a wrong type throws without
                // replacing the stored object, and the cast in the private property cannot fail
                // for values set here.
                if (!(value is ArticleSetLoyExtValueCondition))
                {
                    throw new SaManagerException(UIResourceManager.GetString(7502));
                }
                base.ExpressionObject = value;

                // Runs only after base holds the new value, because SetExpressionObject reads it
                // back through the casting property.
                this.SetExpressionObject();
            }
        }
        
        private void SetExpressionObject()
        {
            tbArtSetCoeffitient.Quantity = new Quantity(this.ArticleSetLoyExtValueExpressionObject.ArtCount, Quantity.QuantityTypes.qtInt);
            foreach (ArticleSubSetLoyExtValue article in this.ArticleSetLoyExtValueExpressionObject.SubSets )
            {
                foreach( ArticleSubSetLoyExtValueInfo articleInfo in article.Articles)
                {
                    // Every loaded article entry gets a zero integer QuantityForConvert, the same
                    // value btnAddArt_Click gives new entries.
                    articleInfo.QuantityForConvert = new Quantity(0, Quantity.QuantityTypes.qtInt);
                }
            }
            subSetBindingSource.DataSource = this.ArticleSetLoyExtValueExpressionObject.SubSets;

            // The articles source takes its list from subSetBindingSource through the "Articles"
            // member, so both are reset to show the new subsets and the current subset's articles.
            subSetBindingSource.ResetBindings(false);
            articlesBindingSource.ResetBindings(false);
        }


        private void SetCurrentSubSet(ArticleSubSetLoyExtValue articleSubSet)
        {
            // Called on each change of the current subset, so the combo shows that subset's type.
            cbSubSetType.SelectedValue = articleSubSet.Type;
        }

        #region handlers

        private void btnAddSubSet_Click(object sender, EventArgs e)
        {
           
            // The new subset is built from the current count, e.g. with 2 subsets it gets 2.
            this.ArticleSetLoyExtValueExpressionObject.SubSets.Add( new ArticleSubSetLoyExtValue(this.ArticleSetLoyExtValueExpressionObject.SubSets.Count ));
           
            this.subSetBindingSource.ResetBindings(false);
            this.OnExpressionObjectChanged();
        }

        private void btnDeleteSubSet_Click(object sender, EventArgs e)
        {
            // Position is -1 when the list is empty or has no current item, so nothing is removed
            // then.
            if (this.subSetBindingSource.Position > -1
                && this.subSetBindingSource.Current is ArticleSubSetLoyExtValue)
            {
               

                ArticleSetLoyExtValueExpressionObject.SubSets.Remove( (ArticleSubSetLoyExtValue)this.subSetBindingSource.Current);
               

                this.subSetBindingSource.ResetBindings(false);
                this.OnExpressionObjectChanged();
            }
        }

        private void tbArtSetCoeffitient_TextChanged(object sender, EventArgs e)
        {
            // ArtCount changes only when the text passes validation, so invalid input leaves the
            // previous count in place.
            if (tbArtSetCoeffitient.ValidateValue())
            {
                this.ArticleSetLoyExtValueExpressionObject.ArtCount = (uint)tbArtSetCoeffitient.Quantity.Amount;
                this.OnExpressionObjectChanged();
            }
        }

        private void subSetBindingSource_CurrentChanged(object sender, EventArgs e)
        {
            if (this.subSetBindingSource.Position > -1
                && this.subSetBindingSource.Current is ArticleSubSetLoyExtValue)
            {
                SetCurrentSubSet((ArticleSubSetLoyExtValue)this.subSetBindingSource.Current);
            }
        }

        private void cbSubSetType_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // SelectionChangeCommitted fires only on a user choice, not when SetCurrentSubSet sets
            // SelectedValue in code, so syncing the combo does not mark the condition changed.
            if (this.subSetBindingSource.Position > -1
                && this.subSetBindingSource.Current is ArticleSubSetLoyExtValue
                && cbSubSetType.SelectedValue is ArticleSetType)
            {
                ((ArticleSubSetLoyExtValue)this.subSetBindingSource.Current).Type = (ArticleSetType)cbSubSetType.SelectedValue;

                this.OnExpressionObjectChanged();
            }
        }


        private void btnAddArt_Click(object sender, EventArgs e)
        {
            if (this.subSetBindingSource.Position > -1
                && this.subSetBindingSource.Current is ArticleSubSetLoyExtValue)
            {
                ArticleSubSetLoyExtValue current = (ArticleSubSetLoyExtValue)this.subSetBindingSource.Current;

                // An entry is added only when the returned text is not blank after trimming; the
                // bindings are reset and the change is raised either way.
                string prop = AddLoyExtValues();
                if (!string.IsNullOrEmpty(prop.Trim()))
                {
                    ArticleSubSetLoyExtValueInfo articleInfo = new ArticleSubSetLoyExtValueInfo(prop, 1000);
                    articleInfo.QuantityForConvert = new Quantity(0, Quantity.QuantityTypes.qtInt);
                    current.Articles.Add(articleInfo);
                }

                this.subSetBindingSource.ResetBindings(false);
                this.articlesBindingSource.ResetBindings(false);
                this.OnExpressionObjectChanged();
            }
        }

        private void articlesBindingSource_CurrentItemChanged(object sender, EventArgs e)
        {
            // CurrentItemChanged also fires when the current article's properties change, such as
            // a coefficient edited in the grid, so those edits raise the change event.
            OnExpressionObjectChanged();
            
        }

        private void btnDeleteArt_Click(object sender, EventArgs e)
        {
            if (this.subSetBindingSource.Position > -1
                && this.subSetBindingSource.Current is ArticleSubSetLoyExtValue
                && this.articlesBindingSource.Position > -1
                && this.articlesBindingSource.Current is ArticleSubSetLoyExtValueInfo)
            {
                ArticleSubSetLoyExtValue currentSubSet = (ArticleSubSetLoyExtValue)this.subSetBindingSource.Current;
                // Removes the selected entry from the current subset only.
                currentSubSet.Articles.Remove((ArticleSubSetLoyExtValueInfo)this.articlesBindingSource.Current);

                this.subSetBindingSource.ResetBindings(false);
                this.articlesBindingSource.ResetBindings(false);
                this.OnExpressionObjectChanged();
            }

        }

        #endregion

    }
}
