using System;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel;

namespace QuaneRen.MP2003.SAManager.GUI
{
    /// <summary>
    /// A table style whose grid lines default to black.
    /// </summary>
    public class DataGridTableStyle : System.Windows.Forms.DataGridTableStyle
    {
        public DataGridTableStyle()
        {
            this.GridLineColor = System.Drawing.Color.Black;
        }

        /// <summary>
        /// Overridden only to attach the editor, so the designer offers the column types listed
        /// below.
        /// </summary>
        [Editor(typeof(DataGridColumnStylesCollectionEditor), typeof(UITypeEditor))]
        public override GridColumnStylesCollection GridColumnStyles {
            get {
                return base.GridColumnStyles;
            }
        }

        class DataGridColumnStylesCollectionEditor : CollectionEditor
        {
            public DataGridColumnStylesCollectionEditor(Type type) : base(type) { }
            protected override Type[] CreateNewItemTypes()
            {
                // These are the column types the designer can create. Any other type must be added
                // in code.
                return new Type[] { typeof(DataGridTextBoxColumn),
                                    typeof(DataGridBoolColumn),
                                    typeof(EnchancedColoredTextBoxColumn)};
            }
        }
    }
}
