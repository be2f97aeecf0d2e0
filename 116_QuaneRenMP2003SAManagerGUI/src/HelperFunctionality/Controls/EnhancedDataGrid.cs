using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel;
using System;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;

namespace QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls
{
    public class EnhancedDataGrid : DataGrid
    {
        /// <summary>
        /// Re-exposes TableStyles only to attach a custom collection editor in the designer.
        /// </summary>
        [Editor(typeof(TableStylesCollectionEditor), typeof(UITypeEditor))]
        public new GridTableStylesCollection TableStyles
        {
            get
            {
                return base.TableStyles;
            }
        }

        /// <summary>  
        /// The editor of the TableStyles collection of the DataGrid  
        /// </summary>  
        // Mono's DataGrid starts editing the current cell on Enter and ends the edit of its list on Leave; a grid
        // without rows (or without a list) fails there, when there is nothing to edit.
        protected override void OnEnter(EventArgs e)
        {
            try { base.OnEnter(e); } catch (IndexOutOfRangeException) { } catch (NullReferenceException) { }
        }

        protected override void OnLeave(EventArgs e)
        {
            try { base.OnLeave(e); } catch (IndexOutOfRangeException) { } catch (NullReferenceException) { }
        }

        private class TableStylesCollectionEditor : CollectionEditor
        {
            public TableStylesCollectionEditor(Type type)
                : base(type)
            {
            }

            /// <summary>
            /// Restricts the designer so it only adds DataGridTableStyle entries to the collection.
            /// </summary>
            protected override Type[] CreateNewItemTypes()
            {
                return new Type[] { typeof(DataGridTableStyle) };
            }
        }
    }

}
